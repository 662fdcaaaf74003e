/*
 * Shows a town facility icon keyed on facility ID and level, loading the sprite asynchronously.
 * The level reaches the sprite manager only for facilities whose master data category is Room. An
 * ID of -1 releases the icon through Destroy.
 */
namespace Star.UI
{
	/// <summary>
	/// 拠点施設アイコン.
	/// </summary>
	public class TownObjectIcon : ASyncImage
	{
		//=============================================================================
		// 変数.
		//=============================================================================
		protected int m_TownObjectLv = 0;		// 現在適用しているオブジェクトLv.
		protected int m_TownObjectId = -1;		// 現在適用しているオブジェクトID.

		//=============================================================================
		// アイコンリソースの適用処理
		//=============================================================================
		/// <summary>
		/// アイコンを適用.
		/// </summary>
		public void Apply(int townObjectId, int townObjectLv = 1)
		{
			// The stored level starts at 0 while the default argument is 1, so even Apply(-1) on a
			// fresh instance counts as a change.
			if(m_TownObjectId != townObjectId || m_TownObjectLv != townObjectLv)
			{
				// 変更あり.
				Apply();

				if(townObjectId != -1)
				{
					if(TownObjectListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB, townObjectId).m_Category == (int)eTownObjectCategory.Room)
					{
						m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncTownObjectIcon(townObjectId, townObjectLv);
					}
					else
					{
						// The caller's level is still cached here: Apply(10, 3) on a facility that
						// is not Room loads level 1 but stores 3, so a later Apply(10, 4) loads
						// again.
						m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncTownObjectIcon(townObjectId, 1);
					}
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}

				m_TownObjectId = townObjectId;
				m_TownObjectLv = townObjectLv;
			}
		}

		public override void Destroy()
		{
			base.Destroy ();
			m_TownObjectId = -1;
			m_TownObjectLv = 0;
		}
	}
}
