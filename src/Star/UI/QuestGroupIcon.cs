/*
 * Shows a quest group icon by asynchronously loading the sprite for a group ID, caching that ID so
 * the same value is not loaded twice in a row. A value of -1 releases the icon through Destroy.
 */
namespace Star.UI
{
	/// <summary>
	/// クエストグループアイコン.
	/// </summary>
	public class QuestGroupIcon : ASyncImage
	{
		//=============================================================================
		// 変数.
		//=============================================================================
		protected int m_GroupID = -1;		// 現在適用しているグループID.

		//=============================================================================
		// アイコンリソースの適用処理
		//=============================================================================
		/// <summary>
		/// クエストグループアイコンを適用.
		/// </summary>
		public void Apply(int groupID)
		{
			if(m_GroupID != groupID)
			{
				// 変更あり.
				Apply();

				if(groupID != -1)
				{
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncQuestGroupIcon(groupID);
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}

				m_GroupID = groupID;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			// Clearing the cached ID after the base release lets the next Apply with any real
			// group ID reload.
			m_GroupID = -1;
		}
	}
}
