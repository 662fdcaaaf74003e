/*
 * Shows a weapon icon by asynchronously loading the sprite for a weapon ID through the sprite
 * manager, caching the ID so that repeated calls with the same value skip the reload. Passing -1
 * releases the icon through Destroy instead.
 */
namespace Star.UI
{
	/// <summary>
	/// 武器アイコン.
	/// </summary>
	public class WeaponIcon : ASyncImage
	{
		//=============================================================================
		// 変数.
		//=============================================================================
		protected int m_WeaponID = -1;		// 現在適用している武器ID.
		
		//=============================================================================
		// 武器アイコンリソースの適用処理
		//=============================================================================
		/// <summary>
		/// 武器アイコンを適用.
		/// </summary>
		public void Apply(int weaponID)
		{
			if(m_WeaponID != weaponID)
			{
				// 変更あり.
				Apply();
				if(weaponID != -1)
				{
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncWeaponIcon(weaponID);
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}

				m_WeaponID = weaponID;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			// Resetting the cached ID after the base release lets any real weapon ID reload next
			// time.
			m_WeaponID = -1;
		}
	}
}
