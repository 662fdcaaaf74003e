/*
 * Debug window for trying out account linking. OpenCheck loads the window prefab and instantiates
 * it with this component. Start wires two buttons that start a link or a link move through
 * AccountLinker. After either button is pressed, Update shows the account controller's user name
 * and state. The loaded handle is static and released when the window is destroyed, so OpenCheck
 * can load it again.
 */
using Galvitia;
using UnityEngine;
using UnityEngine.UI;

namespace Star {
	public class AcountLinkDebugCmdWindow : DebugWindowBase {

		private static GalvitiaResource.Handler ms_Handle;
		/// <summary>
		/// Set by each OpenCheck call and consumed by the next Update to reset the window position.
		/// </summary>
		private static bool ms_ResetPos = false;

		private bool m_TimeStep = false;
		private Text m_TimeUp;

		private Text m_AcountName;
		private Text m_AcountState;

		//
		public static void OpenCheck()
		{
			// Loads only while no handle is held, so a repeat call just resets the position of the
			// open window.
			if( ms_Handle == null )
			{
				GalvitiaResourceManager.LoadHandler( "Prefab/UI/AcountLinkDebugCmdWindow.muast",
							CallbackWindowMake, GalvitiaResource.Option.ResourceKeep );
			}
			ms_ResetPos = true;
		}

		private static void CallbackWindowMake( GalvitiaResource.Handler phandle )
		{
			ms_Handle = phandle;

			var origin = phandle.GetAsset<GameObject>();
			var joinobj = Instantiate( origin ) as GameObject;

			var wnd = joinobj.AddComponent<AcountLinkDebugCmdWindow>();
		}

		//! 初期化.
		private void Start()
		{
			this.WindowSetUp();
			// Ensures the AccountLinker exists before either button can use it.
			AccountLinker.CheckCreate();

			var button = FindHrcObject( this.transform, "AcountLink", typeof( Button ) ) as Button;
			if( button != null )
			{
				button.onClick.AddListener( this.CallbackAcountLink );

			}

			button = FindHrcObject( this.transform, "LinkMove", typeof( Button ) ) as Button;
			if( button != null )
			{
				button.onClick.AddListener( this.CallbackLinkMove );

			}

			this.m_AcountName = FindHrcObject( this.transform, "AcountText/Text", typeof( Text ) ) as Text;
			this.m_AcountState = FindHrcObject( this.transform, "AcountState/Text", typeof( Text ) ) as Text;
		}

		//! 更新.
		private void Update()
		{
			this.WindowUpdata();
			if( ms_ResetPos )
			{
				this.ResetWindowPos();
				ms_ResetPos = false;
			}

			 
			// The display updates only after a button press, and only while the controller is set
			// up.
			if( this.m_TimeStep )
			{
				if( IAcountController.IsSetup() )
				{

					if( this.m_AcountName != null )
					{
						this.m_AcountName.text = IAcountController.GetUserName();
					}
					if( this.m_AcountState != null )
					{
						this.m_AcountState.text = IAcountController.GetState().ToString();
					}
				}

			}
		}

		//! リンクの実行.
		public void CallbackAcountLink()
		{
			this.m_TimeStep = true;
			AccountLinker.SetAcountLinkData();
		}

		//! リンクセットに移動.
		public void CallbackLinkMove()
		{
			this.m_TimeStep = true;
			AccountLinker.BuildUpAcountLinkPlayer();
		}

		//! 消滅.
		private void OnDestroy()
		{
			if( ms_Handle != null )
			{
				if( GalvitiaResourceManager.Instance != null )
				{
					GalvitiaResourceManager.UnloadHandler( ms_Handle );
				}
				// Cleared even when the manager is gone, so the next OpenCheck loads the prefab
				// again.
				ms_Handle = null;
			}
		}

	}   // class AcountLinkDebugCmdWindow
}   // namespace Star
