/*
 * Shows a master orb icon by starting an async sprite load through the game system's sprite
 * manager, keyed on the orb ID so that repeat calls with the same ID do nothing. An ID of -1 skips
 * loading and releases the icon through Destroy.
 */
namespace Star.UI
{
	/// <summary>
	/// オーブアイコン.
	/// </summary>
	public class OrbIcon : ASyncImage
	{
		//=============================================================================
		// 変数.
		//=============================================================================
		protected int m_OrbID = -1;		// 現在適用しているオーブID.
		
		//=============================================================================
		// オーブアイコンリソースの適用処理
		//=============================================================================

		/// <summary>
		/// オーブアイコンを適用.
		/// </summary>
		public void Apply(int orbID)
		{
			if(m_OrbID != orbID)
			{
				// 変更あり.
				Apply();
				if(orbID != -1)
				{
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncOrbIcon(orbID);
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}

				// This is written after Destroy, so the cached ID always equals the last argument,
				// including -1.
				m_OrbID = orbID;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			m_OrbID = -1;
		}
	}
}
