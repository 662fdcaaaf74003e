/*
 * Owns the title screen's UI and maps the title state IDs to new state objects. Start begins in
 * the init state, which hands over to the logo state and then to the title menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Star.UI.Title;
using Galvitia;

namespace Star
{
	/// <summary>
	/// タイトルシステム本体
	/// </summary>
	public class TitleMain : GameStateMain
	{
		/// <summary>
		/// These IDs are returned by the title states' OnStateUpdate to request a switch, and
		/// ChangeState turns them into state objects.
		/// </summary>
		public const int STATE_INIT		= 0;		// 初期化.

		public const int STATE_LOGO		= 1;		// ロゴ.

		public const int STATE_TITLE	= 2;		// タイトル.

		//=========================================
		// メンバ変数

        [SerializeField]
        private TitleUI m_UI = null;

		#region PROPERTY
		public TitleUI TitleUI
		{
			get { return this.m_UI; }
		}

		#endregion

		// 初期化
		private void Start()
		{
			// All resource handlers are unloaded only when coming back to the title from the game;
			// this happens before the UI is set up.
			if(GameSystem.Inst.GlobalParam.IsRequestedReturnTitle)
			{
				// テクスチャ等のアセットを破棄する.
				GalvitiaResourceManager.UnloadHandlerAll();
			}

			this.m_UI.Setup();

			// 初期化状態
			this.SetNextState(STATE_INIT);
		}

		// 破棄
		private void OnDestroy()
		{
			this.m_UI = null;
		}

		/// <summary>
		/// 更新
		/// </summary>
		protected override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// ステートを切り替える
		/// </summary>
		public override GameStateBase ChangeState(int stateID)
		{
			// MEMO:列挙されていない独自のステートを作る場合はここをオーバーライド可能
			switch( this.m_NextStateID )
			{
				// 初期化.
				case STATE_INIT:	return new TitleState_Init(this);

				// ロゴ.
				case STATE_LOGO:	return new TitleState_Logo(this);

				// タイトル.
				case STATE_TITLE:	return new TitleState_Title(this);
			}

			// 遷移無し
			return null;
		}

	}
}
