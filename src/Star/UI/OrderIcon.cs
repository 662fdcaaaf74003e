/*
 * Shows a special-move icon for either a player character or an enemy, loading the sprite
 * asynchronously through the matching sprite manager call. The cached key is the pair of icon type
 * and ID, so the same number switched between player and enemy still reloads. An ID of -1 clears
 * the icon through Destroy.
 */
namespace Star.UI
{
	/// <summary>
	/// 討伐完了画面の必殺技アイコン.
	/// </summary>
	public class OrderIcon : ASyncImage
	{
		//=============================================================================
		// 変数.
		//=============================================================================
		protected eType m_Type = eType.PL;	// 現在適用しているアイコンタイプ.
		protected int m_ID = -1;		// 現在適用しているアイコンID.

		//=============================================================================
		// アイコンリソースの適用処理
		//=============================================================================
		/// <summary>
		/// プレイヤー必殺技アイコンを適用.
		/// </summary>
		public void ApplyPL(int charaID)
		{
			// A new instance starts as PL with ID -1, so a first call of ApplyPL(-1) finds no
			// change and does nothing.
			if(m_Type != eType.PL || charaID != m_ID)
			{
				// 変更あり.
				Apply();

				if(charaID != -1)
				{
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncPLOrderIcon(charaID);
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}
				m_Type = eType.PL;
				m_ID = charaID;
			}
		}

		/// <summary>
		/// エネミー必殺技アイコンを適用 EnemyResourceList.
		/// </summary>
		public void ApplyEN(int resourceID)
		{
			// After ApplyPL(5), a call of ApplyEN(5) still counts as a change because the type
			// part of the key differs.
			if(m_Type != eType.EN || resourceID != m_ID)
			{
				// 変更あり.
				Apply();

				// イメージコンポーネント取得.
				m_Image = GetComponent<UnityEngine.UI.Image>();

				if(resourceID != -1)
				{
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncENOrderIcon(resourceID);
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}

				m_Type = eType.EN;
				m_ID = resourceID;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			// Only the ID is reset here; m_Type keeps its last value, so ApplyEN(-1) right after
			// an enemy icon is destroyed does nothing.
			m_ID = -1;
		}

		protected enum eType
		{
			PL = 0,	// プレイヤー.
			EN,		// エネミー.
		}
	}
}
