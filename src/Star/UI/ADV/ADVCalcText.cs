/*
 * Measures where a string's last line ends by writing its lines into a fixed set of Text objects,
 * sizing them with their ContentSizeFitter and reading back their rects. The result is offset by
 * RUBY_OFFSET_Y, and the Text objects' enabled flags are restored before returning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.ADV
{
	public class ADVCalcText : MonoBehaviour
	{ 

		/// <summary>
		/// Added to the returned y after measuring.
		/// </summary>
		private const float RUBY_OFFSET_Y = 8.0f;

		[SerializeField] private Text[] m_TextObjs;

		private GameObject m_GameObject = null;

		public GameObject GameObject {
			get
			{
				if( m_GameObject == null )
					m_GameObject = this.gameObject;

				return m_GameObject;
			}
		}

		/// <summary>
		/// 最期の１文字の位置を求める.
		/// </summary>
		/// <returns>The last position.</returns>
		/// <param name="text">Text.</param>
		public Vector2 CalcLastPosition( string text )
		{
			Text parentObj;
			return CalcLastPosition( text, out parentObj );
		}

		/// <summary>
		/// 最期の１文字の位置を求める
		/// </summary>
		/// <returns>The last position.</returns>
		/// <param name="text">Text.</param>
		/// <param name="parentObj">Parent object.</param>
		public Vector2 CalcLastPosition( string text, out Text parentObj )
		{
			// 元が表示か非表示か記録す
			bool[] originalEnableTbl = new bool[m_TextObjs.Length];
			
			// Every Text is enabled while measuring, and the original flags are put back at the
			// end.
			for( int i = 0; i < m_TextObjs.Length; i++ )
			{
				originalEnableTbl[i] = m_TextObjs[i].enabled;
				m_TextObjs[i].enabled = true;
			}

			Vector2 pos = new Vector2( 0.0f, 0.0f );
			string[] separator = new string[] { "\n" };
			string[] texts = text.Split( separator, System.StringSplitOptions.None );
			
			//複数行ある場合、位置を求める為に行分の文字列を設定しにおく
			float width = 0.0f;
			float height = 0.0f;
			// Example with "ab\ncd" and three Text objects: object 0 gets "ab" and object 1 gets
			// "cd". Height and width both come from object 1, giving (width, -height + 8). A
			// single line leaves height at 0, so only the width and the offset apply.
			if( texts.Length > 1 )
			{
				for( int i = 0; i < m_TextObjs.Length && i < texts.Length; i++ )
				{
					m_TextObjs[i].text = texts[i];
					m_TextObjs[i].GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
					m_TextObjs[i].GetComponent<ContentSizeFitter>().SetLayoutVertical();
					
					height = m_TextObjs[i].rectTransform.rect.height;
				}
			}

			// With more lines than Text objects, object 0 is reused for the last line, while
			// height keeps the value from the last object filled.
			Text lastTextObj = m_TextObjs[0];
			if( m_TextObjs.Length >= texts.Length )
			{
				lastTextObj = m_TextObjs[texts.Length - 1];
			}
			
			// 最終行をセットする
			lastTextObj.text = texts[texts.Length - 1];
			lastTextObj.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
			lastTextObj.GetComponent<ContentSizeFitter>().SetLayoutVertical();
			
			width = lastTextObj.rectTransform.rect.width;

			pos = new Vector2( width, -height );

			// 表示状態を戻す
			for( int i = 0; i < m_TextObjs.Length; i++ )
			{
				m_TextObjs[i].enabled = originalEnableTbl[i];
			}

			parentObj = lastTextObj;

			pos.y += RUBY_OFFSET_Y;
			return pos;
		}

	}
}
