/*
 * Shows a unique skill's name, ruby and level, and hides itself after a fixed time. Setup must run
 * before SetText and before the first Update, because both use the objects it caches.
 */
using Star.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Star {
	namespace UI {
		namespace Battle{
			public class UniqueSkillNameWindow : MonoBehaviour {
				// 消えるまで待つ時間
				private const float DISPLAY_TIME_MAX = 2.0f;
					
				// 名前
				[SerializeField]
					UnityEngine.UI.Text m_NameTextObj;
				// ルビ
				[SerializeField]
					UnityEngine.UI.Text m_RubyTextObj;
				// レベル
				[SerializeField]
					UnityEngine.UI.Text m_LvTextObj;

				// 名前とルビのGameObject
				GameObject m_NameTextGameObj;
				GameObject m_RubyTextGameObj;

				GameObject m_GameObject = null;

				// 表示経過時間
				float m_DisplayTimeCount = 0;

				// セットアップ処理
				public void Setup(){
					m_NameTextGameObj = m_NameTextObj.gameObject;
					m_RubyTextGameObj = m_RubyTextObj.gameObject;
					m_GameObject = this.gameObject;
				}

				void Update(){
					// The timer is reset only when the window hides itself. A SetText call while
					// the window is visible does not restart the two seconds.
					m_DisplayTimeCount += Time.deltaTime;
					if( m_DisplayTimeCount > DISPLAY_TIME_MAX ) {
						// １定時間以上たったら勝手に消える
						m_DisplayTimeCount = 0;
						m_GameObject.SetActive( false );
					} 
				}

				/// <summary>
				/// 表示の設定処理.
				/// </summary>
				public void SetText( string name, string ruby, int Lv ) {
					m_GameObject.SetActive(true);
					// 名前セットと表示
					if (string.IsNullOrEmpty( name ) == false) {
						m_NameTextGameObj.SetActive( true );
						m_NameTextObj.text = name;
					} else {
						m_NameTextGameObj.SetActive( false );
					}
					// ルビセットと表示
					if (string.IsNullOrEmpty( ruby ) == false) {
						m_RubyTextGameObj.SetActive( true );
						m_RubyTextObj.text = ruby;
					} else {
						m_RubyTextGameObj.SetActive( false );
					}
					// Lvセット
					m_LvTextObj.text = GameSystem.Inst.DbMng.GetTextCommon( eText_CommonDB.Lv ) + Lv;
				}

			}
		}
	}
}
