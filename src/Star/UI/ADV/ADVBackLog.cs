/*
 * Conversation log panel for ADV scenes. Lines are appended as scroll items through AddText and
 * cleared with RemoveText, and the window opens and closes through its animation player. Open and
 * Close are gated on the animation state, so calls made during the wrong transition are ignored.
 * Update holds the scroll at the start position while the open animation plays.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Star.ADV;

namespace Star.UI.ADV
{
	/// <summary>
	/// 会話ログ.
	/// </summary>
	public class ADVBackLog : UIGroup
	{
		/// <summary>
		/// Values compared with m_WindowAnim.State; the gates in Open, Close and Update rely on
		/// this mapping.
		/// </summary>
		private const int ANIM_STATE_HIDE = 0;
		private const int ANIM_STATE_IN = 1;
		private const int ANIM_STATE_WAIT = 2;
		private const int ANIM_STATE_OUT = 3;

		[SerializeField] private ADVBackLogScroll	m_Scroll = null;
		[SerializeField]
		private AnimUIPlayer m_WindowAnim = null;			// ウィンドウアニメ
		[SerializeField]
		private CustomButton m_CloseButton = null;

		/// <summary>
		/// Normalized scroll position applied on every frame of the IN animation; defaults to 0.
		/// </summary>
		private float m_StartScrollPosition = 0.0f;

		/// <summary>
		/// 開始スクロールポジション
		/// </summary>
		/// <value>The start scroll position.</value>
		public float StartScrollPosition
		{ 
			set
			{
				m_StartScrollPosition = value;
			}
		}

		//---------------------------------------------

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Setup()
		{
			m_Scroll.Setup();
		}

		/// <summary>
		/// 開く.
		/// </summary>
		public override void Open()
		{
			if( m_WindowAnim.State == ANIM_STATE_HIDE || m_WindowAnim.State == ANIM_STATE_OUT )
			{
				base.Open();
				// Scroll items are refreshed only when the window actually opens.
				m_Scroll.Refresh();
			}
		}

		/// <summary>
		/// 閉じる.
		/// </summary>
		public override void Close()
		{
			if( m_WindowAnim.State == ANIM_STATE_WAIT || m_WindowAnim.State == ANIM_STATE_IN )
			{
				base.Close();
			}
		}

		public void Destroy()
		{
			m_Scroll.Destroy();
		}

		public override void Update()
		{
			base.Update();

			if( m_WindowAnim != null && m_WindowAnim.State == ANIM_STATE_IN )
			{
				// Repeated on each frame of the IN state, so a value set through
				// StartScrollPosition before Open takes effect as the window animates in.
				m_Scroll.SetScrollNormalizedPosition( m_StartScrollPosition );
			}

			// Back-key presses act through m_CloseButton only while IsIdle holds, so they are
			// ignored during transitions.
			this.UpdateAndroidBackKey();
		}
		
		//================================================================================
		// アンドロイドの物理バックキー関連.
		//================================================================================
		/// <summary>
		/// アンドロイドの物理バックキー関連の更新.
		/// </summary>
		private void UpdateAndroidBackKey()
		{
			// アンドロイドの物理バックキー処理を更新.
			UIUtility.UpdateAndroidBackKey( m_CloseButton, this.CheckUpdateAndroidBackKey );
		}

		/// <summary>
		/// アンドロイドの物理バックキー処理を更新できるか.
		/// </summary>
		private bool CheckUpdateAndroidBackKey()
		{
			// アイドル状態か.
			if( !this.IsIdle() )
			{
				return false;
			}

			return true;
		}
		

		/// <summary>
		/// Stores the given ruby list reference in the item data as is, without copying it.
		/// </summary>
		public void AddText( string ADVCharaID, string talker, string str, List<Star.ADV.ADVParser.RubyData> rubyList )
		{
			ADVBackLogScrollItemData data = new ADVBackLogScrollItemData();
			data.ADVCharaID = ADVCharaID;
			data.Talker = talker;
			data.Text = str;
			data.RubyList = rubyList;
			m_Scroll.AddItem( data );
		}
		public void RemoveText()
		{
			m_Scroll.RemoveAll();
		}
		//---------------------------------------------
	}
}
