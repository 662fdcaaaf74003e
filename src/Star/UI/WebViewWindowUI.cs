/*
 * Runs a tabbed web view window. AddTab collects tab titles and URLs into a list created by Setup,
 * Open sets up the tab group and opens the UIGroup, and Update steps through In, Idle and Out. In
 * waits for the open animation, then loads either the URL given to OpenInfoWindow or the selected
 * tab's URL into the area of m_RectSamples. Close closes the group and removes the web view, and
 * Out waits for the close animation before returning to None. Tab switches reload the selected
 * tab's URL while the window is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	[System.Serializable]
	public class WebViewWindowTabInformation
	{
		public string	m_Title;
		public string	m_URL;				
		public WebViewWindowTabInformation( string title, string URL )
		{
			m_Title					= title;
			m_URL					= URL;
		}
		public WebViewWindowTabInformation()
		{}
	}


	#region WebViewWindowUI

	//=============================
	//	WebViewWindowUI
	//=============================
	//	WebViewによるウィンドウのクラス
	//	タブUIが出る
	public class WebViewWindowUI : MonoBehaviour
	{
		public enum eStep
		{
			None = -1,
			In,			//	ウィンドウを表示するステップ
			Idle,		//	ウィンドウを表示中のステップ
			Out,		//	ウィンドウを非表示にするステップ
		}
		/// <summary>
		/// With None, Update does nothing; Open sets In and Close sets Out.
		/// </summary>
		private eStep m_Step = eStep.None;


		protected virtual void Start()
		{
			Setup();
		}


		//=========================================================
		//	ウィンドウの初期設定を行う
		//=========================================================
		public void Setup()
		{
			// Runs once; later calls keep the existing tab list.
			if ( m_Setuped ) {
				return;
			}

			m_TabInformations = new List<WebViewWindowTabInformation>();

			m_Setuped = true;
		}

		public void Destroy()
		{
			DestroyWebView();
			// Clears the reference after destroying the controller object, so later DestroyWebView
			// calls return early.
			GameObject.Destroy( this.m_Controller );
			this.m_Controller	= null;
		}

		//=========================================================
		//	info用のWebViewWindowにSetupを行う
		//=========================================================
		public void OpenInfoWindow( string url )
		{
			//	タブの設定
			AddTab(new WebViewWindowTabInformation( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon( eText_CommonDB.InfoUpdate ), WebDataListUtil.GetIDToAdress( 1010 ) ) );
			// Tabs are appended, so each call adds three more after any already in the list.
			AddTab(new WebViewWindowTabInformation( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon( eText_CommonDB.InfoEvent ),  WebDataListUtil.GetIDToAdress( 1011 ) ) );
			AddTab(new WebViewWindowTabInformation( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon( eText_CommonDB.InfoBug ),    WebDataListUtil.GetIDToAdress( 1012 ) ) );
			//	ウィンドウを開く処理
			Open();
			//	ウィンドウのタイトル
			SetWindowTitle( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon( eText_CommonDB.Info ) );
			//	表示するタブの設定
			if( url.Contains( URL_UPDATE ) ) {
				// The tab is chosen by the first of update, event or bug that the URL contains;
				// with none, the tab group keeps its selection. SetSelectedTab loads only if
				// IsOpenWindow is already true after Open.
				SetSelectedTab(0);
			} else if( url.Contains( URL_EVENT ) ) {
				SetSelectedTab(1);
			} else if( url.Contains( URL_BUG ) ) {
				SetSelectedTab(2);
			}
			// Saved so UpdateIn loads this exact URL instead of the selected tab's URL once the
			// open animation finishes.
			m_OpenURL = url;
		}

		//=========================================================
		//	ウィンドウを開くフェーズ
		//=========================================================
		public virtual void Open()
		{
			// An already built tab group is reused; two or more tabs show and set up the group,
			// exactly one hides it, and none returns without opening or changing the step.
			if( 0 < m_TabGroup.GetButtonNum() ) {
				//	何もしない
			} else if( 1 < m_TabInformations.Count ) {
				//	タグを見えるように
				if( m_TabGroup != null ) {
					m_TabGroup.gameObject.SetActive( true );
					m_TabGroup.Setup( GetTabTitleArray( m_TabInformations ), -1.0f );
				}
			} else if( 0 < m_TabInformations.Count ) {
				//	タグを非表示に
				if( m_TabGroup != null ) {
					m_TabGroup.gameObject.SetActive( false );
				}
			} else {
				//	なにもタグの情報がないとき
				return;
			}
			//	WindowのOpen
			m_Group.Open();
			//	ステップの設定
			m_Step = eStep.In;
		}

		//=========================================================
		//	ウィンドウを閉じるフェーズ
		//=========================================================
		public virtual void Close()
		{
			//	WindowのClose
			m_Group.Close();
			//	WebViewのDestroy
			m_Controller.DestroyWebViewObject();
			//	ステップの設定
			m_Step = eStep.Out;
		}

		//=========================================================
		//	ウィンドウの表示アップデート
		//=========================================================
		private void Update()
		{
			switch( m_Step ) {
			case eStep.None:
				break;
			case eStep.In:
				UpdateIn();
				break;
			case eStep.Idle:
				UpdateIdle();
				break;
			case eStep.Out:
				UpdateOut();
				break;
			}

			return;
		}

		//=========================================================
		//	ウィンドウを開くフェーズのアップデート
		//=========================================================
		protected virtual void UpdateIn()
		{
			// Loading waits for the open animation; until then the step stays In.
			if( !m_Group.IsDonePlayIn ) {
				return;
			}
			if( m_OpenURL != null ) {
				m_Controller.LoadURL( m_OpenURL, m_RectSamples, null );
			} else {
				m_Controller.LoadURL( m_TabInformations[ m_TabGroup.SelectIdx ].m_URL, m_RectSamples, null );
			}
			m_Step = eStep.Idle;
		}

		//=========================================================
		//	ウィンドウを表示しているフェーズのアップデート
		//=========================================================
		protected virtual void UpdateIdle()
		{
		}

		//=========================================================
		//	ウィンドウを閉じるフェーズのアップデート
		//=========================================================
		protected virtual void UpdateOut()
		{
			// The step returns to None only after the close animation has finished.
			if( !m_Group.IsDonePlayOut ) {
				return;
			}
			m_Step = eStep.None;
		}


		private void OnGUI()
		{
		}

		//======================
		//	WebViewの削除処理
		//======================
		private void DestroyWebView()
		{
			// Lets Destroy run after the controller reference has already been cleared.
			if( m_Controller == null ) {
				return;
			}

			m_Controller.DestroyWebViewObject();
		}


		//==============================
		//
		//	Tabの情報を加える
		//
		//==============================
		public void AddTab(  WebViewWindowTabInformation tabInformation )
		{
			m_TabInformations.Add( tabInformation );
		}


		//==============================
		//
		//	Tabの情報をString型の配列に書き出す
		//
		//==============================
		public string[] GetTabTitleArray( List<WebViewWindowTabInformation> tabInformations )
		{
			// Null yields null; otherwise titles come in tab order, one per entry.
			if( tabInformations == null ) {
				return null;
			}
			string[] derivationArray = new string[tabInformations.Count];
			for( int count = 0; count < tabInformations.Count; ++count ) {
				derivationArray[ count ] = tabInformations[count].m_Title;
			}
			return derivationArray;
		}


		//============================
		//	選択したタブのデータをWebViewに渡す
		//============================
		public void SetSelectedTab( int index )
		{
			// Outside an open window the index is ignored and the tab group keeps its selection.
			if( IsOpenWindow() ) {
				m_TabGroup.SelectIdx = index;
				m_Controller.LoadURL( m_TabInformations[m_TabGroup.SelectIdx].m_URL, m_RectSamples, null );
			}
		}


		//===============================
		//	WebViewの表示マージンを変更する処理
		//===============================
		public void SetViewMargin( int marginLeft, int marginTop, int marginRight, int marginBottom )
		{
			if( m_RectSamples == null || m_Controller == null ) {
				return;
			}

			//	表示マージンの測定
			Rect margins = m_Controller.MarginToRect( new WebViewMargins( marginLeft, marginTop, marginRight, marginBottom ) );
			m_RectSamples.anchoredPosition = new Vector2( margins.x, margins.yMax );
			m_RectSamples.sizeDelta = new Vector2( margins.width, margins.height );
		}

		//================
		//	webViewWindowのタイトル設定
		//================
		public void SetWindowTitle( string title )
		{
			if( m_WindowTitle != null ) {
				m_WindowTitle.text = title;
			}
		}


		//====================
		//	ウィンドウを開いているか　return if openwindow true
		//====================
		public bool IsOpenWindow()
		{
			// Any state other than Hide, Prepare and WaitFinalize counts as open.
			return m_Group.State != UIGroup.eState.Hide &&
					m_Group.State != UIGroup.eState.Prepare &&
					m_Group.State != UIGroup.eState.WaitFinalize;
		}



		//==================
		//	タブボタンを選んだ時呼ばれる処理
		//==================
		public void OnClickTabButton( int index )
		{
			// The index argument is not used; the tab group's current selection is loaded.
			this.SetSelectedTab( m_TabGroup.SelectIdx );
		}



		//	変数
		//	シリアライズ
		private const string URL_UPDATE = "update";
		private const string URL_EVENT = "event";
		private const string URL_BUG = "bug";


		[SerializeField]
		private UIGroup						m_Group			= null;	// 表示非表示の実装元ウィンドウオブジェクト
		[SerializeField]
		private Text						m_WindowTitle	= null;	// ウィンドウのタイトル
		[SerializeField]
		private TabGroup					m_TabGroup		= null;	// ウィンドウのタブ
		[SerializeField]
		private WebViewController			m_Controller	= null;	// WebView表示用オブジェクトのコントローラ
		[SerializeField]
		private RectTransform				m_RectSamples	= null;	// WebView表示位置同期用オブジェクト
		//	非シリアライズ
		//============================================
		//	内部情報
		//============================================
		private List<WebViewWindowTabInformation>	m_TabInformations;		// タブに表示しているもの
		private bool								m_Setuped;				// 初期設定ができたかどうか

		/// <summary>
		/// Null means UpdateIn loads the selected tab's URL.
		/// </summary>
		private string m_OpenURL = null;
	}
	#endregion
}
