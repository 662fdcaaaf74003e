/*
 * Base for stat panels that show preformatted strings in six labels in eStatus order; subclasses
 * call the protected Apply. A null string hides its label. An array whose length isn't exactly six
 * hides the first labels up to its length and writes no text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class CharaStatusBase : MonoBehaviour
	{
		[SerializeField]
		private Text[] m_ValueText;
		
		public enum eStatus
		{
			Hp = 0,
			Atk,
			Mgc,
			Def,
			MDef,
			Spd,
			Num,
		}

		protected void Apply(string[] values)
		{
			Apply(m_ValueText,values);
		}

		protected void Apply(Text[] targets, string[] values)
		{
			if(values == null || values.Length != 6)
			{
				if(values != null)
				{
					for(int i = 0;i < values.Length;i++)
					{
						if(targets[i] != null)
						{
							targets[i].gameObject.SetActive(false);
						}
					}
				}
				return;
			}

			// ステータス
			for(int i = 0;i < (int)eStatus.Num;i++)
			{
				if(targets[i] != null)
				{
					string text = values[i];

					if(text != null)
					{
						targets[i].gameObject.SetActive(true);
						targets[i].text = text;
					}
					else
					{
						targets[i].gameObject.SetActive(false);
					}
					
				}
			}
		}

	}
}
