/*
 * Shows one building effect as a label and a percentage: Apply writes the effect type text and
 * formats the value, and SetActive shows or hides the whole panel object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace Star
{
	namespace UI
	{
		namespace Town
		{
            /// <summary>
            /// 建物の効果を表示するパネル.
            /// </summary>
			public class BuildBufPanel : MonoBehaviour
			{

#region パラメータ
				[SerializeField]
				private Text m_TypeTextObj;
				[SerializeField]
				private Text m_ValueTextObj;
#endregion パラメータ
               
#region パブリック関数
				//----------------------------------------
				// 表示状態設定
				//----------------------------------------
				public void SetActive(bool flg)
				{
					this.gameObject.SetActive(flg);
				}

                //----------------------------------------
                // データを反映する.
                //----------------------------------------
                public void Apply(string type, float value)
				{

                    StringBuilder sb = new StringBuilder();

                    m_TypeTextObj.text = type;

                    sb.Append("+");
                    // The float is cast to int, which drops the fraction toward zero, so a value
                    // of 12.9 is shown as "+12%".
                    sb.Append((int)(value));
                    sb.Append("%");
                    m_ValueTextObj.text = sb.ToString();
                }
#endregion パブリック関数

            }
        }
	}
}
