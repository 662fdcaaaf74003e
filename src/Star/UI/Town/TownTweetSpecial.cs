/*
 * Shows a tweet with a character bust, a text window and a background, each with its own in and
 * out animation. Open applies the bust image and the tweet table, and the next Update runs
 * OpenLoaded once to set the text. Once the group's in play is done, Update starts the bust and
 * window animations after the bust has loaded, and starts the background animation on its own.
 * Close plays all three out, and CheckOutEnd waits until each is hidden before OnFinishPlayOut
 * frees the bust.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
	/// <summary>
	/// タウンツイート(特殊UI:着替え後)
	/// </summary>
	public class TownTweetSpecial : UIGroup
	{
		[SerializeField]
		private Image m_BackGround;
		[SerializeField]
		private AnimUIPlayer m_BGAnim;
		[SerializeField]
		private BustImage m_BustImage;
		[SerializeField]
		private AnimUIPlayer m_TweetWindowAnim;

		private AnimUIPlayer m_BustAnim;

		[SerializeField] private Text		m_TweetTextObj;

		private bool		m_IsDonePrepare = false;
		private TweetListDB	m_TweetListDB;

		private int			m_CharaID;
		private int			m_TweetID;

		private RectTransform m_IconRectTransform;

		//=========================================================================
		// 制御
		//=========================================================================
		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup()
		{
			// Must run before Update or Close, which both use m_BustAnim.
			m_BustAnim = m_BustImage.GetComponent<AnimUIPlayer>();
		}

		/// <summary>
		/// 毎Update
		/// </summary>
		public override void Update()
		{
			base.Update();

			if (!m_IsDonePrepare)
			{
				UpdatePrepare();
			}
			else
			{
				if(this.IsDonePlayIn)
				{
					// 立ち絵のロードが終わったら吹き出しと立ち絵をアニメーション
					if(m_BustAnim.State == AnimUIPlayer.STATE_HIDE && m_BustImage.IsDoneLoad())
					{
						// Checking STATE_HIDE makes each PlayIn fire once per hidden cycle even
						// though Update runs every frame; bust and window start together so the
						// text window appears along with the bust.
						m_BustAnim.PlayIn();
						m_TweetWindowAnim.PlayIn();
					}
					if(m_BGAnim.State == AnimUIPlayer.STATE_HIDE)
					{
						m_BGAnim.PlayIn();
					}
				}
			}
		}

		/// <summary>
		/// 表示準備
		/// </summary>
		private void UpdatePrepare()
		{
			m_IsDonePrepare = true;
			OpenLoaded();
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

			// 立ち絵をつける
			m_BustImage.Apply(charaID, BustImage.eBustImageType.Chara);

			base.Open();
		}

		private string CalcTweetText(int charaID, int tweetID)
		{
			string ret = string.Empty;
			if (m_TweetListDB != null)
			{
				// Unlike the plain tweet, the id is used as given, with no random variant.
				ret = TweetListDB_Ext.GetText(m_TweetListDB, tweetID);
			}
			return ret;
		}

		/// <summary>
		/// 開き終わり
		/// </summary>
		private void OpenLoaded()
		{
			// 表示テキスト
			m_TweetTextObj.text = CalcTweetText(m_CharaID, m_TweetID);

			base.Open();

			// The table is released right after the text is read from it, so any later
			// CalcTweetText call returns an empty string.
			Destroy();
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public override void Close()
		{
			m_BustAnim.PlayOut();
			m_TweetWindowAnim.PlayOut();
			m_BGAnim.PlayOut();

			base.Close();
		}


		/// <summary>
		/// 終わったら
		/// </summary>
		public void Destroy()
		{
			m_TweetListDB = null;
		}

		/// <summary>
		/// Outが終了しているかのチェック
		/// </summary>
		/// <returns></returns>
		protected override bool CheckOutEnd()
		{
			bool ret = base.CheckOutEnd();
			// All three animations must be back in STATE_HIDE; any one still playing out keeps the
			// group open.
			ret = ret && m_BustAnim.State == AnimUIPlayer.STATE_HIDE;
			ret = ret && m_TweetWindowAnim.State == AnimUIPlayer.STATE_HIDE;
			ret = ret && m_BGAnim.State == AnimUIPlayer.STATE_HIDE;
			return ret;
		}

		//=========================================================================
		// UIコールバック
		//=========================================================================
		/// <summary>
		/// "次へ"で呼ばれる
		/// </summary>
		public void OnCancelButtonCallBack()
		{
			Close();
		}
		public override void OnFinishPlayOut()
		{
			// 立ち絵破棄
			m_BustImage.Destroy();
			base.OnFinishPlayOut();
		}
	}
}
