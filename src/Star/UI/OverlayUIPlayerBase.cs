/*
 * Runs one overlay menu as a child scene through a step machine that UpdateStep advances each
 * frame. Open swaps in this player's back-button handler, stores the argument and callbacks, and
 * sets the Load step. UpdateStep then loads the scene additively behind the loading screen,
 * activates it, finds its MenuUIBase, lets the subclass Setup it and plays it in. When the menu
 * reports IsMenuEnd, the scene is unloaded, the saved back-button handler is restored, OnEnd runs
 * and the step returns to None. Subclasses supply only the scene ID and Setup.
 */
using System;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// Over画面
	/// 
	/// 特徴
	/// カメラオーバーにて上から処理を行うもの 
	/// MenuManeger.csに管理を委任する。
	///
	/// 子シーンを追加ロード→終了時にアンロードを行う
	/// 
	/// </summary>
	public abstract class OverlayUIPlayerBase
	{
		/// <summary>
		/// 処理のspete
		/// </summary>
		public enum eLoadStep
		{
			None,
			Load,       // Sceneロード開始
			LoadWait,   // Sceneロード待ち
			Setup,      // ロードしたSceneの情報参照しSetUpを行う
			Loaded,     // ロードが完了し再生中
			Unload,     // Sceneアンロード開始
			UnloadWait, // Sceneアンロード待ち
		}

		protected eLoadStep m_OverlayStep = eLoadStep.None;
		protected MenuUIBase m_UI = null;
		protected OverlayUIArgBase m_Arg = null;
		/// <summary>
		/// Back-button handler that was active before Open; Destroy puts it back once the scene has
		/// unloaded.
		/// </summary>
		private Action<bool> m_SavedBackButtonCallBack = null;

		//外から設定できるパラメータ たまに追加し杉注意！！
		private Action m_OnClose = null;	// 閉じるときに呼ばれる
		private Action m_OnEnd = null;      // 呼び出し元にて破棄時に呼ばれる

		/// <summary>
		/// 開いてるかどうか
		/// </summary>
		public virtual bool IsOpen()
		{
			// True from Open until the unload has finished and OnEnd has run, including while
			// loading or unloading.
			return (m_OverlayStep != eLoadStep.None);	
		}

		public bool IsDoneLoad()
		{
			return (m_OverlayStep == eLoadStep.Loaded);
		}

		public virtual T GetUI<T>() where T : MenuUIBase
		{
			// Returns null before the Setup step has found the menu, and throws if the menu is not
			// of type T.
			return (T)m_UI;
		}

		public virtual void Open(OverlayUIArgBase arg, Action OnClose, Action OnEnd)
		{
			m_SavedBackButtonCallBack = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.GetBackButtonCallBack();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButtonCallBack);
			m_Arg = arg;
			// Setting Load here is all that starts loading; nothing happens until the owner calls
			// UpdateStep.
			m_OverlayStep = eLoadStep.Load;
			m_OnClose = OnClose;
			m_OnEnd = OnEnd;
		}

		/// <summary>
		/// 各UISceneを実装
		/// </summary>
		public abstract SceneDefine.eChildSceneID GetUISceneID();

		public void Unload()
		{
			SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(GetUISceneID());
			m_OverlayStep = eLoadStep.Unload;
		}

		protected virtual void Destroy()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);
		}

		public virtual void UpdateStep()
		{
			switch (m_OverlayStep)
			{
				case eLoadStep.None:
					break;
				//ロード
				case eLoadStep.Load:
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(GetUISceneID(), true);
                    SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Open(LoadingUI.eDisplayMode.NowLoadingOnly, eTipsCategory.None);
                    m_OverlayStep = eLoadStep.LoadWait;
					break;
				case eLoadStep.LoadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(GetUISceneID()))
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(GetUISceneID());  //UISceneを追加してるのでこれにて
                        SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Close();
                        m_OverlayStep = eLoadStep.Setup;
					}
					break;
				case eLoadStep.Setup:
					// SetupAndPlayIn returns false while the menu component is not yet found, so
					// this step repeats on following frames until it succeeds.
					bool isEnd = SetupAndPlayIn();
					if (isEnd)
					{
						m_OverlayStep = eLoadStep.Loaded;
					}
					break;
				//メインループ
				case eLoadStep.Loaded:
					//終わったか判定し次のステップへ
					if (m_UI.IsMenuEnd())
					{
						Unload();
					}
					break;
				//破棄
				case eLoadStep.Unload:
					SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(GetUISceneID());
					m_OverlayStep = eLoadStep.UnloadWait;
					break;
				case eLoadStep.UnloadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(GetUISceneID()))
					{
						// The back button is restored before OnEnd runs, and IsOpen stays true
						// until the step is reset just after.
						Destroy();
						Action_Ext.Call(m_OnEnd);
						m_OverlayStep = eLoadStep.None;
					}
					break;
			}
		}

		//====================================================================================
		//UpdateStepをカスタマイズしたい場合はここをオーバーライドして処理を行う
		//====================================================================================
		protected virtual bool SetupAndPlayIn()
		{
			// 子シーンに生成された各CanvasMenuを取得する
			m_UI = UIUtility.GetMenuComponent<MenuUIBase>(SceneDefine.CHILD_SCENE_INFOS[GetUISceneID()].m_SceneName);
			if (m_UI == null)
			{
				// UIが取得できていなかった場合は処理中断
				return false;
			}
			m_UI.GetComponent<Canvas>().planeDistance = 95f;
			// Subclass Setup runs after m_UI is set, so its GetUI calls return this menu, and
			// before PlayIn starts the animation.
			Setup(m_Arg);  //オーバーライドしてそこにセットアップを書いてね
			m_UI.PlayIn();
			return true;
		}

        //====================================================================================
        //UIで設定されたセットアップ
        //====================================================================================
        protected abstract void Setup(OverlayUIArgBase arg);
		
		//端末の戻るボタンが押された
		protected virtual void OnClickBackButtonCallBack(bool isShortCut)
		{
			GoToMenuEnd();
		}

		//メニューの終了を確認する デフォルトのものが呼んでスクリプト側でUIのPlayOutを呼んで終了として画面を閉じる
		protected virtual void GoToMenuEnd()
		{
			// Before the menu is found this does nothing, so a back press during loading is
			// ignored. OnClose fires when the menu starts playing out, while OnEnd fires only
			// later, after the scene unloads.
			if (m_UI != null)
			{
				m_UI.PlayOut();
				Action_Ext.Call(m_OnClose);
			}
		}	
	}
}
