/*
 * Holds a banner list and a sprite cache keyed by image ID. Prepare clears both,
 * Request_InfoBanner queues a getall request and calls the caller back on a non-null response, and
 * each UpdatePrepare call sets readiness once every listed banner's image is in the cache.
 */
using System;
using System.Collections.Generic;
using Galvitia;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// お知らせのバナー一覧をサーバーから取得し, その画像を用意する.
	/// </summary>
	public class InfoBannerLoader
	{
		public enum eBannerType
		{
			Large,
		}

		public class BannerData
		{
			public int m_ID;
			public string m_Url;
			public int m_ImgID;
			public DateTime m_StartTime;
			public DateTime m_EndTime;
		}

		/// <summary>
		/// Sent as the platform argument of the getall request.
		/// </summary>
		private const int PLATFORM = 1;

		private List<BannerData> m_List = new List<BannerData>();
		private Dictionary<int, Sprite> m_Sprites = new Dictionary<int, Sprite>();
		private Action m_OnDoneRequest;
		private bool m_IsDonePrepare;

		/// <summary>
		/// 前回の内容を捨てて取得をやり直せる状態にする.
		/// </summary>
		public void Prepare(eBannerType bannerType)
		{
			m_List.Clear();
			m_Sprites.Clear();
			m_IsDonePrepare = false;
		}

		public void Request_InfoBanner(Action onDone)
		{
			m_OnDoneRequest = onDone;
			NetworkQueueManager.Request(InformationRequest.Getall(PLATFORM, OnResponse_InfoBanner));
		}

		private void OnResponse_InfoBanner(MeigewwwParam wwwParam)
		{
			// 一覧の応答(InformationResponseTypes.Getall)にはバナーの項目がないので, 一覧は空のまま.
			if (InformationResponse.Getall(wwwParam) == null)
			{
				// A null parsed response returns without calling onDone, so the caller's callback
				// never fires for that request.
				return;
			}
			if (m_OnDoneRequest != null)
			{
				m_OnDoneRequest();
			}
		}

		/// <summary>
		/// 一覧の全てのバナーの画像が揃ったら準備完了.
		/// </summary>
		public void UpdatePrepare()
		{
			// With an empty list the loop passes at once, and readiness is set on the first call.
			for (int i = 0; i < m_List.Count; i++)
			{
				if (!m_Sprites.ContainsKey(m_List[i].m_ImgID))
				{
					return;
				}
			}
			m_IsDonePrepare = true;
		}

		public bool IsDonePrepare()
		{
			return m_IsDonePrepare;
		}

		public List<BannerData> GetList()
		{
			return m_List;
		}

		public Sprite GetSprite(int imgID)
		{
			Sprite sprite;
			// A missing ID returns null, because TryGetValue leaves the out value at its default.
			m_Sprites.TryGetValue(imgID, out sprite);
			return sprite;
		}

		public void Destroy()
		{
			m_List.Clear();
			m_Sprites.Clear();
			// Unlike Prepare, this also drops the callback, but it leaves m_IsDonePrepare as it
			// was.
			m_OnDoneRequest = null;
		}
	}
}
