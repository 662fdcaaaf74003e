/*
 * Decides whether to ask the player for a store review after a rank-up or a quest. It then asks
 * either through the native request or through m_Window, whose Yes button opens the store page.
 * CheckConditionFull combines a once-per-version check with the rank and quest checks. Review
 * records the version only on the native path, and IsOpenWindow tells callers when the prompt is
 * over.
 */
using UnityEngine;

namespace Star
{
	public class NativeReviewRequest
	{
		public NativeReviewRequest()
		{
		}

		public static void RequestReview()
		{
		}
	}

	public class StoreReviewController : MonoBehaviour
	{
		/// <summary>
		/// ウィンドウ
		/// </summary>
		[SerializeField]
		private UI.Window.CustomWindow m_Window;

		/// <summary>
		/// Review sets this; the window buttons clear it, and so does Update three seconds after a
		/// native request.
		/// </summary>
		private bool m_IsOpenWindow = false;
		private bool m_IsNativeOpen = false;
		private float m_WorkTimer = 0f;

		//-------------------------------------------------------------------
		// MasterRankDB:
		private const int STORE_REIVEW_ON = 1;
		//-------------------------------------------------------------------

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			if (m_IsOpenWindow == true &&
			    m_IsNativeOpen == true)
			{
				m_WorkTimer += Time.deltaTime;

				// After a native request the open state is cleared once three seconds have passed.
				if (m_WorkTimer >= 3)
				{
					m_IsOpenWindow = false;
				}
			}
		}

		/// <summary>
		/// レビューしてもよいかチェックする（すべてチェックする）
		/// </summary>
		/// <returns></returns>
		public bool CheckConditionFull(int prevLv, int currentLv, int questID)
		{
			// 全レビューバージョンがすでにレビューしている
			if (CheckCondition_ReviewVersion() == false)
			{
				return false;
			}
			
			// The version check must pass first; after that, either a rank crossed during this
			// level-up or the quest itself can enable the review.
			if (CheckCondition_UserLv(prevLv, currentLv) == true ||
			    CheckCondition_Quest(questID) == true)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// レビューしてもよいかチェックする（レビューバージョンチェック）
		/// </summary>
		/// <returns></returns>
		public bool CheckCondition_ReviewVersion()
		{
			// Stays true until SaveStoreReviewAppVersion has written this same string, so the two
			// literals must stay equal.
			if (LocalSaveData.Inst.StoreReviewAppVersion != "1.0.3")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// ランクレビューチェック
		/// </summary>
		/// <param name="prevLv"></param>
		/// <param name="currentLv"></param>
		/// <returns></returns>
		public bool CheckCondition_UserLv(int prevLv, int currentLv)
		{
			// ユーザーレベルが上がっていない場合
			if (currentLv <= prevLv)
			{
				return false;
			}

			MasterRankDB masterRankDB = GameSystem.Inst.DbMng.MasterRankDB;

			// レベルアップした間のランクをチェック
			for (int i = prevLv; i <= currentLv; ++i)
			{
				// The range includes both ends: going from 4 to 6 checks ranks 4, 5 and 6, so a
				// flag on the starting rank also counts.
				if (masterRankDB.GetParam(i).m_StoreReview == STORE_REIVEW_ON)
				{
					// どれかのレベルアップに合致したらOK
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// クエストレビューチェック
		/// </summary>
		/// <param name="questID"></param>
		/// <returns></returns>
		public bool CheckCondition_Quest(int questID)
		{
			QuestManager.QuestData questData = GameSystem.Inst.QuestMng.GetQuestData(questID);

			// An unknown quest ID gives no data, and so no review.
			if (questData != null)
			{
				if (questData.m_Param.m_StoreReview == STORE_REIVEW_ON)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// 外部URLでストアレビュー学習する
		/// </summary>
		/// <returns>ネイティブ呼び出し成功フラグ</returns>
		public bool Review()
		{
			m_IsOpenWindow = true;
			m_WorkTimer = 0f;

			// Only the native branch saves the version; the window path leaves
			// CheckCondition_ReviewVersion true, so the prompt can come again.
			if (IsNativeCall() == true)
			{
				m_IsNativeOpen = true;
				NativeReviewRequest.RequestReview();

				SaveStoreReviewAppVersion();
				
				return true;
			}
			else
			{
				m_IsNativeOpen = false;
				m_Window.Open();
			}
			
			return false;
		}

		/// <summary>
		/// ウィンドウ開いているかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsOpenWindow()
		{
			return m_IsOpenWindow;
		}
		/// <summary>
		/// ストアいく
		/// </summary>
		public void OnWindowYes()
		{
			OpenStoreReviewURL();

			m_IsOpenWindow = false;
			m_Window.Close();
		}

		/// <summary>
		/// ストアいかない
		/// </summary>
		public void OnWindowNo()
		{
			m_IsOpenWindow = false;
			m_Window.Close();
		}

		/// <summary>
		/// ネイティブ呼び出しするか
		/// </summary>
		/// <returns></returns>
		private bool IsNativeCall()
		{
			return false;
		}

		/// <summary>
		/// URLに飛ばす
		/// </summary>
		private void OpenStoreReviewURL()
		{
			// Linkからレビュー用のアドレスを取ってくる
			Application.OpenURL(WebDataListUtil.GetIDToAdress(1015));
		}

		/// <summary>
		/// セーブする
		/// </summary>
		private void SaveStoreReviewAppVersion()
		{
			// バージョンを書き込む
			LocalSaveData.Inst.StoreReviewAppVersion = "1.0.3";
			LocalSaveData.Inst.Save();
		}
	}
}
