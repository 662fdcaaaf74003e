/*
 * Root of a character's room HUD. Awake caches the RectTransform exposed by CacheTransform and
 * hides the CharaTweet so it starts closed. GetCharaTweet hands that widget to callers to open or
 * close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Room
{
	/// <summary>
	/// 部屋の中で表示される、キャラ用に属するUIの根本クラス
	/// </summary>
	public class RoomCharaHud : MonoBehaviour
	{
		//===================================================================================
		// メンバ変数＆プロパティ
		//===================================================================================

		[SerializeField] CharaTweet		m_CharaTweet	= null;

		private RectTransform			m_Transform = null;
		/// <summary>
		/// Null until Awake has run.
		/// </summary>
		public	RectTransform			CacheTransform { get { return m_Transform;} }

		//===================================================================================
		// 実装
		//===================================================================================

		void Awake()
		{
			m_Transform	= this.gameObject.GetComponent<RectTransform>();

			m_CharaTweet.gameObject.SetActive(false);
		}

		/// <summary>
		/// つぶやきWidgetを取得する
		/// </summary>
		/// <returns></returns>
		public CharaTweet GetCharaTweet()
		{
			return m_CharaTweet;
		}
	}
}
