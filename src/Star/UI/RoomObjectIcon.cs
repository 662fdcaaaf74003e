/*
 * Shows a room object icon keyed on the pair of category and object ID, loading the sprite
 * asynchronously whenever either part changes. An object ID of -1 releases the icon through
 * Destroy, which also puts the category back to Appliances.
 */
namespace Star.UI
{
	/// <summary>
	/// 拠点オブジェクトアイコン.
	/// </summary>
	public class RoomObjectIcon : ASyncImage
	{
		//=============================================================================
		// 変数.
		//=============================================================================
		protected eRoomObjectCategory m_RoomObjectCategory = eRoomObjectCategory.Appliances;		// 現在適用しているオブジェクトCategory.
		protected int m_RoomObjectId = -1;		// 現在適用しているオブジェクトID.

		//=============================================================================
		// アイコンリソースの適用処理
		//=============================================================================
		/// <summary>
		/// アイコンを適用.
		/// </summary>
		public void Apply(eRoomObjectCategory category, int roomObjectId)
		{
			if(category != m_RoomObjectCategory || m_RoomObjectId != roomObjectId)
			{
				// 変更あり.
				Apply();

				if(roomObjectId != -1)
				{
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncRoomObjectIcon(category, roomObjectId);
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}

				// This is set after Destroy, so Apply(category, -1) with a category other than
				// Appliances leaves that category cached rather than Appliances.
				m_RoomObjectCategory = category;
				m_RoomObjectId = roomObjectId;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			m_RoomObjectCategory = eRoomObjectCategory.Appliances;
			m_RoomObjectId = -1;
		}
	}
}
