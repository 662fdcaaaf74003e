/*
 * Downloads sound and movie files one at a time into a folder under persistentDataPath, driven by
 * calls to Update. Install and InstallAcf build the list of missing or forced files and set
 * IsInstalling. Each Update then starts a request, waits for it, and either writes the file and
 * advances or stops with IsError, so that RetryInstall can resume from the same file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// CRIのファイル (ACF、ムービー) をサーバーからインストール先へダウンロードする
	/// </summary>
	public class CRIFileInstaller
	{
		private string m_BaseURL;

		private List<string> m_Files = new List<string>();
		private int m_FileIndex;
		private WWW m_WWW;

		public static string InstallPath
		{
			get { return Path.Combine(Application.persistentDataPath, "CRI"); }
		}

		public bool IsInstalling { get; private set; }

		public bool IsError { get; private set; }

		/// <summary>インストールの進捗 (0～1)</summary>
		public float Ratio
		{
			// With 4 files and 1 written this gives 0.25; an empty list counts as done.
			get { return (m_Files.Count > 0) ? (float)m_FileIndex / m_Files.Count : 1f; }
		}

		/// <summary>ダウンロード元のURL (末尾は"/")</summary>
		public void Setup(string baseURL)
		{
			m_BaseURL = baseURL;
		}

		public void Destroy()
		{
			if (m_WWW != null)
			{
				m_WWW.Dispose();
				m_WWW = null;
			}
			IsInstalling = false;
		}

		/// <summary>サウンドのACFをインストールする</summary>
		public void InstallAcf(CRIFileVersionDB db)
		{
			Begin(new string[] { SoundDefine.ACF_FILE_NAME }, false);
		}

		/// <summary>ムービーファイルをインストールする (isForceで既存も取り直す)</summary>
		public void Install(CRIFileVersionDB db, bool isForce, string movieFileNameWithoutExt)
		{
			Begin(new string[] { movieFileNameWithoutExt + ".usm" }, isForce);
		}

		/// <summary>ムービーファイルがまだインストールされていなければtrue</summary>
		public bool CheckVersionUpdate(CRIFileVersionDB db, string movieFileNameWithoutExt)
		{
			return !File.Exists(Path.Combine(InstallPath, movieFileNameWithoutExt + ".usm"));
		}

		/// <summary>エラーになったファイルから再開する</summary>
		public void RetryInstall()
		{
			if (IsError)
			{
				IsError = false;
				IsInstalling = true;
			}
		}

		public void CleanCache()
		{
			if (Directory.Exists(InstallPath))
			{
				Directory.Delete(InstallPath, true);
			}
		}

		private void Begin(string[] files, bool isForce)
		{
			// Any request still running is dropped before the new list is built.
			Destroy();
			m_Files.Clear();
			foreach (string file in files)
			{
				if (isForce || !File.Exists(Path.Combine(InstallPath, file)))
				{
					m_Files.Add(file);
				}
			}
			m_FileIndex = 0;
			IsError = false;
			// If every file already exists, nothing is installed.
			IsInstalling = m_Files.Count > 0;
		}

		public void Update()
		{
			if (!IsInstalling)
			{
				return;
			}
			if (m_WWW == null)
			{
				// The URL is the base plus the file name, so the base must end with a slash.
				m_WWW = new WWW(m_BaseURL + m_Files[m_FileIndex]);
				return;
			}
			if (!m_WWW.isDone)
			{
				return;
			}
			if (string.IsNullOrEmpty(m_WWW.error))
			{
				// Creates the folder on the first write; existing files are overwritten.
				Directory.CreateDirectory(InstallPath);
				File.WriteAllBytes(Path.Combine(InstallPath, m_Files[m_FileIndex]), m_WWW.bytes);
				m_FileIndex++;
				IsInstalling = m_FileIndex < m_Files.Count;
			}
			else
			{
				Debug.LogWarning("CRIFileInstaller: " + m_WWW.error);
				IsError = true;
				IsInstalling = false;
			}
			// Disposing in both branches lets the next Update start a fresh request.
			m_WWW.Dispose();
			m_WWW = null;
		}
	}
}
