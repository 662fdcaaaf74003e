/*
 * Shows a quest event type icon, loading its sprite asynchronously and remembering the applied
 * event type so that repeated calls with the same value skip the reload. Passing -1 releases the
 * icon through Destroy.
 */
namespace Star.UI
{
	/// <summary>
	/// クエストイベント種別アイコン.
	/// </summary>
	public class QuestEventTypeIcon : ASyncImage
	{
		//=============================================================================
		// 変数.
		//=============================================================================
		protected int m_EventType = -1;		// 現在適用しているイベント種別.

		//=============================================================================
		// アイコンリソースの適用処理
		//=============================================================================
		/// <summary>
		/// クエストイベント種別アイコンを適用.
		/// </summary>
		public void Apply(int eventType)
		{
			if(m_EventType != eventType)
			{
				// 変更あり.
				Apply();

				if(eventType != -1)
				{
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncQuestEventTypeIcon(eventType);
					m_Image.enabled = false;	// ロード完了まではOffしておく
					m_Image.sprite = null;
				}
				else
				{
					Destroy();
				}

				// This is stored even on the -1 path, where Destroy has already set the same
				// value.
				m_EventType = eventType;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			m_EventType = -1;
		}
	}
}
