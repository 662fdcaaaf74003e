/*
 * Holds one animation entry to load. It is an action key plus either a standalone resource, whose
 * object name is its file name, or a named object inside a pack resource, which sets m_IsPack.
 */
using System.IO;

namespace Star
{
	/// <summary>
	/// 読み込むアニメーション一つ分. アクションキーと, それを持つリソースのパス.
	/// </summary>
	public class AnimSettings
	{
		public string m_ActionKey;
		public string m_ResoucePath;
		public string m_ObjectNameWithoutExt;
		/// <summary>一つのリソースに複数のアニメーションをまとめたもの.</summary>
		public bool m_IsPack;

		public AnimSettings(string actionKey, string resourcePath)
		{
			m_ActionKey = actionKey;
			m_ResoucePath = resourcePath;
			// Drops both the directory and the extension, so "Anim/run.anim" gives "run".
			m_ObjectNameWithoutExt = Path.GetFileNameWithoutExtension(resourcePath);
			m_IsPack = false;
		}

		/// <summary>
		/// packPath のリソースの中の objectName.
		/// </summary>
		public AnimSettings(string actionKey, string packPath, string objectName)
		{
			m_ActionKey = actionKey;
			m_ResoucePath = packPath;
			m_ObjectNameWithoutExt = objectName;
			m_IsPack = true;
		}
	}
}
