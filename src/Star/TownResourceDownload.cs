/*
 * Pre-downloads town asset files. AddResource registers names with a .muast suffix, skips
 * duplicates, and must be called before Start, which opens a download-only handler for each entry.
 * Update releases each handler once it is done and counts it, and retries handlers that report an
 * error. IsDownloadEnd turns true when the count reaches the number of entries.
 */
using System;
using System.Collections.Generic;
using Galvitia;
using UnityEngine;

namespace Star
{
	public class TownResourceDownload : MonoBehaviour
	{

		public class ResDownloadState
		{	//muastファイル
			public Galvitia.GalvitiaResource.Handler	m_Handle;
			public string						m_Filename;
		}

		int								m_BuildUpNum = 0;
		float							m_DebugTime = 0.0f;
		List<ResDownloadState> 			m_ListUp = new List<ResDownloadState>();

		void Awake()
		{
			Debug.Log("Town PreLoad Start = 0.0f");
		}

		void Start()
		{
			int zi;
			int zsize = m_ListUp.Count;
			for (zi = 0; zi < zsize; zi++)
			{
				//実際に読みこみ開始して、Handlerを渡す
				m_ListUp[zi].m_Handle = GalvitiaResourceManager.LoadHandler(m_ListUp[zi].m_Filename, Galvitia.GalvitiaResource.Option.DownloadOnly);
			}
		}

		void Update()
		{
			m_DebugTime += Time.deltaTime;
			int zi;
			int zsize = m_ListUp.Count;
			for (zi = 0; zi < zsize; zi++)
			{
				if (m_ListUp[zi].m_Handle != null)
				{
					//終了していたら、
					if (m_ListUp[zi].m_Handle.IsDone)
					{
						//中でPauseしてあって、DoneからPauseに変更して、切る
						GalvitiaResourceManager.UnloadHandler(m_ListUp[zi].m_Handle, false);
						m_ListUp[zi].m_Handle = null;
						// Each entry is counted only once because its handle is set to null right
						// after. With an empty list, IsDownloadEnd is true from the start.
						m_BuildUpNum++;
					}
					else if (m_ListUp[zi].m_Handle.IsError)
					{
						//エラーが起こってたら何度か読み込んで見る
						GalvitiaResourceManager.RetryHandler(m_ListUp[zi].m_Handle);
					}
				}
			}
			if (m_BuildUpNum >= m_ListUp.Count)
			{
				Debug.Log("Town PreLoad End = " + m_DebugTime);
			}
		}
		//リソースの追加
		public void AddResource(string ffilename)
		{
			// Names are compared after the suffix is added, so calling this twice with "town"
			// registers a single "town.muast" entry.
			ffilename += ".muast";
			int zi;
			bool zexist = false;
			for (zi = 0; zi < m_ListUp.Count; zi++)
			{
				//登録済みか
				if (m_ListUp[zi].m_Filename == ffilename)
				{
					zexist = true;
					break;
				}
			}
			//ダブりがなかったら、登録
			if (zexist == false)
			{
				ResDownloadState zp = new ResDownloadState();
				zp.m_Filename = ffilename;
				m_ListUp.Add(zp);
			}
		}
		//ダウンロードが終わったかどうか(外部のダウンロード待ち用)
		public bool IsDownloadEnd()
		{
			return m_BuildUpNum >= m_ListUp.Count;
		}
	}
}
