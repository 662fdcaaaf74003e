/*
 * Shows a character's town tweet as an icon that flies from a start point set by the caller into a
 * fixed slot, then flies back on close. Setup caches the icon and hides it, and SetStartPosition
 * fixes where the icon starts and how large it is. Open picks the tweet table and character icon
 * and resets the prepare flag, so the next Update runs OpenLoaded once to fill the text and start
 * the inward tweens. Close starts the reverse tweens. m_IsMoving is cleared by the iTween
 * completion callbacks and holds CheckOutEnd until the icon stops, and OnFinishPlayOut then
 * releases the table and the icon.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
	/// <summary>
	/// タウンのつぶやき
	/// </summary>
	public class TownTweet : UIGroup
	{
		[SerializeField] private GameObject m_IconGameObject;

		[SerializeField] private CharaIcon	m_CharaIcon;
		[SerializeField] private Text		m_TweetTextObj;

		[SerializeField] private RectTransform	m_IconPlace;

		[SerializeField] private float			m_MoveTimeSec;

		[SerializeField] private GameObject	m_Button;

		/// <summary>
		/// Cleared by Open so that the next Update runs OpenLoaded once for that open.
		/// </summary>
		private bool		m_IsDonePrepare = false;
		private TweetListDB	m_TweetListDB;

		/// <summary>
		/// True from the start of either tween pair until its move completion callback runs;
		/// CheckOutEnd waits on it.
		/// </summary>
		private bool		m_IsMoving = false;

		/// <summary>
		/// Captured by SetStartPosition and reused as the Close tween target, so the icon returns
		/// to where it came from at its original size.
		/// </summary>
		private Vector2		m_StartPosition;
		private Vector2		m_StartScale;

		private int			m_CharaID;
		private int			m_TweetID;

		private RectTransform m_IconRectTransform;

		private GameObject	m_GameObject;

		//=========================================================================
		// 制御
		//=========================================================================
		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup()
		{
			m_GameObject = this.gameObject;

			m_IconRectTransform = m_IconGameObject.GetComponent<RectTransform>();
			m_IconGameObject.SetActive(false);
		}

		/// <summary>
		/// 開始位置と大きさの設定
		/// </summary>
		/// <param name="pos">開始位置</param>
		/// <param name="size">開始時の大きさ</param>
		public void SetStartPosition(Vector2 pos, float size)
		{
			m_StartPosition = pos;
			// The scale maps the icon's own height to the requested size: a size of 64 with a
			// sizeDelta height of 128 gives a scale of (0.5, 0.5). A zero height yields a
			// non-finite scale.
			m_StartScale = Vector2.one * (size / m_IconRectTransform.sizeDelta.y);
			m_IconRectTransform.localPosition = pos;
			m_IconRectTransform.localScale = m_StartScale;
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			base.Update();

			UpdatePrepare();
		}

		private void UpdatePrepare()
		{
			if (!m_IsDonePrepare)
			{
				m_IsDonePrepare = true;
				OpenLoaded();
			}
		}

		/// <summary>
		/// 開く
		/// </summary>
		public void Open(int charaID, int tweetID)
		{
			m_IsDonePrepare = false;

			// 名前置換対象キャラか
			eCharaNamedType charaNamedType = (eCharaNamedType)CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID).m_NamedType;
			m_TweetListDB = GameSystem.Inst.DbMng.GetTweetListDB(charaNamedType);

			m_CharaID = charaID;
			m_TweetID = tweetID;

			m_CharaIcon.Apply(m_CharaID);

			base.Open();
		}

		private string CalcTweetText(int charaID, int tweetID)
		{
			string ret = string.Empty;
			if (m_TweetListDB != null)
			{
				// 表現違い(0 or 1)
				int difference = UnityEngine.Random.Range(0, 2);
				// Random.Range with int bounds excludes the upper bound, so this reads either
				// tweetID or tweetID + 1; a tweetID of 10 shows the text of 10 or 11 at random.
				ret = TweetListDB_Ext.GetText(m_TweetListDB, tweetID + difference);
			}

			return ret;
		}

		private void OpenLoaded()
		{
			m_IconGameObject.SetActive(true);

			// 表示テキスト
			m_TweetTextObj.text = CalcTweetText(m_CharaID, m_TweetID);

			base.Open();

			// 移動
			iTween.Stop(m_IconGameObject, "move");
			// Running move tweens are stopped first so the new one does not compete with a
			// leftover from an earlier open or close. iTween calls the method named by oncomplete
			// on oncompletetarget by its name, so OnCompleteInMove must keep that exact name.
			Hashtable ht_MoveTo = new Hashtable
			{
				{ "isLocal", true },
				{ "x", m_IconPlace.localPosition.x },
				{ "y", m_IconPlace.localPosition.y },
				{ "time", m_MoveTimeSec },
				{ "easeType", iTween.EaseType.easeOutQuad },
				{ "delay", 0.001f },
				{ "oncomplete", "OnCompleteInMove" },
				{ "oncompletetarget", m_GameObject }
			};
			iTween.MoveTo(m_IconGameObject, ht_MoveTo);

			// 大きさ変更
			iTween.Stop(m_IconGameObject, "scale");
			Hashtable ht_ScaleTo = new Hashtable
			{
				{ "isLocal", true },
				{ "x", m_IconPlace.localScale.x },
				{ "y", m_IconPlace.localScale.y },
				{ "time", m_MoveTimeSec },
				{ "easeType", iTween.EaseType.easeOutQuad },
				{ "delay", 0.001f }
			};
			// Only the move tween has a completion callback; the scale tween uses the same time
			// and easing, so both finish together.
			iTween.ScaleTo(m_IconGameObject, ht_ScaleTo);

			m_IsMoving = true;
		}

		/// <summary>
		/// Ballon移動終了コールバック
		/// </summary>
		public void OnCompleteInMove()
		{
			// 移動終了
			m_IsMoving = false;

			// "はい"ボタン出します
			m_Button.SetActive(true);
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			// The icon is activated in case Setup or OnCompleteOutMove left it hidden, so the
			// return tween has a visible object to move.
			m_IconGameObject.SetActive(true);

			base.Close();

			// 移動
			iTween.Stop(m_IconGameObject, "move");
			Hashtable ht_MoveTo = new Hashtable
			{
				{ "isLocal", true },
				{ "x", m_StartPosition.x },
				{ "y", m_StartPosition.y },
				{ "time", m_MoveTimeSec },
				{ "easeType", iTween.EaseType.easeOutQuad },
				{ "delay", 0.001f },
				{ "oncomplete", "OnCompleteOutMove" },
				{ "oncompletetarget", m_GameObject }
			};
			iTween.MoveTo(m_IconGameObject, ht_MoveTo);

			// 大きさ変更
			iTween.Stop(m_IconGameObject, "scale");
			Hashtable ht_ScaleTo = new Hashtable
			{
				{ "isLocal", true },
				{ "x", m_StartScale.x },
				{ "y", m_StartScale.y },
				{ "time", m_MoveTimeSec },
				{ "easeType", iTween.EaseType.easeOutQuad },
				{ "delay", 0.001f }
			};
			iTween.ScaleTo(m_IconGameObject, ht_ScaleTo);

			m_IsMoving = true;
		}

		/// <summary>
		/// アウト終了時
		/// </summary>
		public override void OnFinishPlayOut()
		{
			base.OnFinishPlayOut();

			// Runs once the out play finishes, releasing the tweet table reference and the
			// character icon.
			Destroy();
		}

		/// <summary>
		/// 終わったら
		/// </summary>
		public void Destroy()
		{
			m_TweetListDB = null;

			m_CharaIcon.Destroy();
		}

		/// <summary>
		/// Ballon移動終了コールバック
		/// </summary>
		public void OnCompleteOutMove()
		{
			// UI表示OFF
			m_IconGameObject.SetActive(false);

			// 移動終了
			m_IsMoving = false;

			// "はい"ボタン隠します
			m_Button.SetActive(false);
		}

		//=========================================================================
		// UIコールバック
		//=========================================================================
		/// <summary>
		/// "はい"とか"次へ"タッチしたら発動
		/// </summary>
		public void OnCancelButtonCallBack()
		{
			Close();
		}

		protected override bool CheckOutEnd()
		{
			bool ret = base.CheckOutEnd();
			// Out only ends when the base group reports it is done and no tween is still moving
			// the icon.
			ret = ret && !m_IsMoving;
			return ret;
		}
	}
}
