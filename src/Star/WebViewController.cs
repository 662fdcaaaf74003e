/*
 * Shows a native web view over part of the screen through a WebViewObject component, positioned by
 * pixel margins from each screen edge. LoadURL destroys any previous control object and creates a
 * new one on its own GameObject. It initialises that object with message, error and load callbacks
 * and a user agent, then applies the margins, shows the view and loads the URL, keeping the URL,
 * margins and callback for later. LateUpdate hides the view while the common message window is
 * open and rebuilds it from the kept values once that window closes. Whether the view appears
 * depends on both the caller's m_Visibility and the system-controlled m_SystemVisible.
 */
using UnityEngine;
using System;

namespace Star
{
	// マージンの設定
	public class WebViewMargins
	{
		public WebViewMargins( int left, int top, int right, int bottom )
		{
			m_Left = left;
			m_Top = top;
			m_Right = right;
			m_Bottom = bottom;
		}

		public WebViewMargins()
		{
		}

		// 左
		public int m_Left;

		// 上
		public int m_Top;

		// 右
		public int m_Right;

		// 下
		public int m_Bottom;
	}
	////////////////////////////////////////////////////////////////////////////////////////////////////
	// WebViewコントローラ
	// Starアセット上で動かすためのラッパークラス
	// インスペクタから各種パラメータを変更したり、本スクリプトから各種パラメータを変更できたりするラッパー
	// WebView の Javascript から(MonoBehaviour の SendMessage()経由で)呼び出されたメソッドをラップして、
	// MonoBehaviour のメソッドに変換して呼び出すようにする
	public class WebViewController : MonoBehaviour
	{
		// WebView制御オブジェクト生成有無判定
		public bool IsActiveWebViewObj()
		{
			// True while a WebViewObject exists, that is, between a successful LoadURL and
			// DestroyWebViewObject.
			return (m_WebViewObject != null);
		}

		// キャンバス上のRectTransformをスクリーン座標系の矩形に変換する
		private Rect TranslateCMRectToMargin(RectTransform target, Camera uiCamera )
		{
			// The element's centre is taken in screen pixels and y is flipped to count from the
			// top. sizeDelta is scaled by Screen.width / 1334.
			Vector2 pos	= uiCamera.WorldToScreenPoint( target.position );
			pos.y = uiCamera.pixelHeight - pos.y;
			Vector2 size = target.sizeDelta;
			float ratio = (float)Screen.width / 1334.0f;
			size.x *= ratio;
			size.y *= ratio;
			Rect margin = new Rect();
			margin.xMin = pos.x - (size.x / 2.0f);
			// The Rect only carries four margins: xMin is left, xMax is right, yMin is top and
			// yMax is bottom. For example, a 1334 by 750 screen with centre (667, 375) and size
			// 800 by 400 gives 267, 267, 175, 175.
			margin.xMax = Screen.width - (margin.xMin + size.x);
			margin.yMin = pos.y - (size.y / 2.0f);
			margin.yMax = Screen.height - (margin.yMin + size.y);
			return margin;
		}

		public void LoadURL( string url, RectTransform rect, Action<string> callback = null )
		{
			// Places the view over a UI element, using the UI camera for the conversion.
			Rect margin = TranslateCMRectToMargin( rect, GameSystem.Inst.UICamera );
			LoadURL( url, (int)margin.xMin, (int)margin.yMin, (int)margin.xMax, (int)margin.yMax, callback );
		}
		//////////////////////////////////////////////////
		// 指定URLをブラウズする 
		// ※AndroidのWebViewが半透明にできない問題は
		//  AndroidManifest.xml の android:hardwareAccelerated="false" でハードウェアレンダリングを
		//  オフにして回避している。
		// 引数
		//	url				URL
		//  marginLeft		画面左端から WebView 左端までのドット数
		//  marginTop		画面上端から WebView 上端までのドット数
		//  marginRight		画面右端から WebView 右端までのドット数
		//  marginBottom	画面下端から WebView 下端までのドット数
		//  callback 	WebView の JavaScript 内から、callFromJS("...") にて SendMessageが飛んできたとき
		//  			(WebViewが呼び出してきたとき)に実行するコールバック
		public void LoadURL(
				string	url,
				int		marginLeft,
				int		marginTop,
				int		marginRight,
				int		marginBottom,
				Action<string>	callback = null )
		{
			// WebView制御オブジェクトを作り直す。
			if( !CreateAndOldDestroyWebViewObject() )
			{
				// WebViewオブジェクトが生成できなかったので終了
				return;
			}

			// Reached only when a WebViewObject exists. The URL, margins and callback are kept so
			// that SetSystemVisibility can rebuild the same view.
			m_URL		= url;
			m_Margin	= new Rect();
			m_Margin.xMin = marginLeft;
			m_Margin.yMin = marginTop;
			m_Margin.xMax = marginRight;
			m_Margin.yMax = marginBottom;
			m_CallBack	= callback;

			// WebView の初期化
			m_WebViewObject.Init(
				(msg) =>
				{
					// Messages from the page are logged and passed to the caller's callback when
					// one was given.
					Debug.Log(string.Format("CallFromJS[{0}]", msg));
					if( callback != null )
					{
						callback( msg );
					}
				},
				false,
				UserAgent(),
				(msg) =>
				{
					Debug.Log(string.Format("CallOnError[{0}]", msg));
				},
				(msg) =>
				{
					Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
				},
				true	// Androidで「file://」経由で素材を読み込むのに必要
						// 　　→StreamingAssetsで素材を扱おうと思うと、
						//     　Windowsローカルならば「file://」が動けばいいのだが、
						//      　 AndroidではAPKの中に画像素材を保管しているためアクセスできない。
						//      　 そのためWebView.javaを改造し、「file://」でのアクセスもjarの中にある場合のみ可
						//        ローカルにコピーし、そちらを再生すると書き換えた。
						//        このフラグが有効だと、jarの中にあるかどうか調査後、APKの中にある場合、ローカルにコピーして表示するようにしているためオンにしている。
			);
			// Margins and visibility are applied after Init and before the load. SetVisibility
			// sets m_Visibility, but the view shows only while m_SystemVisible is also true.
			SetMargins( marginLeft, marginTop, marginRight, marginBottom );
			SetVisibility( true );

			Load( url );
		}

		//////////////////////////////////////////////////
		// URLを読み込む(毎回初期化処理を呼ばずにURLだけを書き変えたいとき用に処理を抜き出した)
		private void Load( string url )
		{
			if( m_WebViewObject == null ) return;

			// Only spaces are encoded, so "a b.html" becomes "a%20b.html"; all other characters
			// pass through unchanged.
			m_WebViewObject.LoadURL( url.Replace(" ", "%20") );
			SetVisibility( true );
		}


		private bool m_SystemVisible = true;
		////////////////////////////////////////////////////////////////////////////////////////////////////
		// 更新) WebView は OnGUI でしか描画できない & FPS 60 を上回ることもできない & OnGUI = 2倍実行される仕様から
		//       OnGUI で毎回 SetSystemVisibility() やっていると、電力がかかって、FPS が 30 しか出なくて激重なので
		//       LateUpdateでちょっと遅延させるが毎回チェックにする。
		void LateUpdate()
		{
			if(	m_WebViewObject != null &&
				GameSystem.Inst != null && GameSystem.Inst.IsAvailable() )
			{
				// The view is toggled only when the message window's state differs from
				// m_SystemVisible, so the rebuild in SetSystemVisibility runs once per close
				// rather than every frame.
				if( GameSystem.Inst.CmnMsgWindow.IsActive )	// WebView は他のUIの前面には出せないので、一時的に不可視にしておく
				{
					if( m_SystemVisible )
					{
						SetSystemVisibility( false );
					}
				}
				else
				{
					if( !m_SystemVisible )
					{
						SetSystemVisibility( true );
					}
				}
			}
		}

		private void SetSystemVisibility( bool flg )
		{
			if( m_WebViewObject != null )
			{
				// Showing again rebuilds the web view from the stored URL, margins and callback,
				// so the page loads afresh. The flag is set first so that the SetVisibility call
				// inside LoadURL actually shows the view.
				if( flg && !m_SystemVisible )
				{
					// WebView制御オブジェクトを作り直す。
					m_SystemVisible = flg;
					CreateAndOldDestroyWebViewObject();
					LoadURL( m_URL, (int) m_Margin.xMin, (int) m_Margin.yMin, (int) m_Margin.xMax, (int) m_Margin.yMax, m_CallBack );
				}
				else if( !flg && m_SystemVisible )
				{
					// Hiding only updates the native view; m_Visibility is left as it is.
					m_SystemVisible = flg;
					if( m_WebViewObject != null )
					{
						m_WebViewObject.SetVisibility( m_SystemVisible && m_Visibility );
					}
				}
			}
		}

		/// <summary>
		/// Visibility requested by callers; the view is shown only when this flag and
		/// m_SystemVisible are both true.
		/// </summary>
		private		bool	m_Visibility = false;
		private		string	m_URL;
		private		Rect	m_Margin;
		private		System.Action<string> m_CallBack;
		////////////////////////////////////////////////////////////////////////////////////////////////////
		// 可視状態の設定
		public void SetVisibility( bool flg )
		{
			// With no WebViewObject, the call does nothing and m_Visibility is not updated.
			if( m_WebViewObject != null )
			{
				m_Visibility = flg;
				m_WebViewObject.SetVisibility( m_SystemVisible && m_Visibility );
			}
		}

		//////////////////////////////////////////////////
		// インスペクタから上下左右四辺すべてのマージンを再設定するとき用
		public void SetMargins( WebViewMargins margins )
		{
			// 四辺すべてのマージンを再設定
			SetMargins( 
				margins.m_Left,
				margins.m_Top,
				margins.m_Right,
				margins.m_Bottom );
		}

		//////////////////////////////////////////////////
		// 注意） 設定するマージンは画面左下が原点であることに注意
		// 外部から上下左右四辺すべてのマージンを再設定するとき用
		public void SetMargins( int left, int top, int right, int bottom )
		{
			// Does nothing until a WebViewObject exists.
			if( m_WebViewObject == null ) return;

			m_WebViewObject.SetMargins( left, top, right, bottom );
		}

		//////////////////////////////////////////////////
		// WebView制御オブジェクトをすでに持っていたら、削除してから新札につくる
		// オブジェクトがなかったら新規作成する
		private bool CreateAndOldDestroyWebViewObject()
		{
			// 以前生成したWebView制御オブジェクトがあったら削除する
			DestroyWebViewObject();
			// Destroying first matters because AcquireWebViewObject reuses any existing object.
			// Together the two calls always yield either a new object or false.
			return AcquireWebViewObject();
		}

		//////////////////////////////////////////////////
		// Webview制御オブジェクト生成
		private WebViewObject CreateWebViewObject()
		{
			// Each control object lives on its own new GameObject, so DestroyWebViewObject can
			// remove the whole GameObject.
			GameObject go = new GameObject( "WebViewObject" );
			if( go != null )
			{
				// WebView制御オブジェクトを作成
				return go.AddComponent<WebViewObject>();
			}
			return null;
		}
		//////////////////////////////////////////////////
		// WebView制御オブジェクトの破棄
		public bool DestroyWebViewObject()
		{
			// Returns true on every path. Object.Destroy takes effect at the end of the frame, but
			// the reference is cleared at once so a new object can be acquired immediately.
			if( m_WebViewObject == null )
			{
				// すでにWebViewが保持しているWebView制御オブジェクトがなかったので、終了
				return true;
			}

			// WebView制御オブジェクトの破壊
			// 注意） WebView制御オブジェクトが WebView(オブジェクト）と別のゲームオブジェクトにある場合は
			//       WebView制御オブジェクトを入れてたゲームオブジェクトごと破壊する
			if( m_WebViewObject.gameObject != null )
			{
				GameObject.Destroy( m_WebViewObject.gameObject );
			}
			else
			{
				GameObject.Destroy( m_WebViewObject );
			}
			m_WebViewObject = null;
	
			return true;
		}

		////////////////////////////////////////////////////////////////////////
		// 上下左右からのマージンを指定して矩形化

		// インスペクタから上下左右四辺すべてのマージンを再設定して矩形を得るとき用
		public Rect MarginToRect( WebViewMargins margins ) 
		{
			// Converts margins to a rectangle whose y runs negative downward from the top edge.
			// For example, a 1334 by 750 screen with left 10, top 20, right 30 and bottom 40 gives
			// x from 10 to 1304 and y from −710 to −20.
			Rect rt = new Rect();
			rt.xMin = margins.m_Left;
			rt.yMin = -(Screen.height - margins.m_Bottom);
			rt.xMax = Screen.width - margins.m_Right;
			rt.yMax = -margins.m_Top;
			return rt;
		}

		////////////////////////////////////////////////////////////////////////
		// WebView制御オブジェクト
		WebViewObject m_WebViewObject;

		//////////////////////////////////////////////////
		// WebView制御オブジェクトを確保
		// m_WebViewObject を Null チェックして必要に応じて生成する
		// 戻り値
		//	true  : なにが起ころう（ある可能性が0に近かろうが）とも、WebViewの生成には成功が約束された
		//	false : だめかも知れない
		private bool AcquireWebViewObject()
		{
			// WebView制御オブジェクトがあるか？
			if( m_WebViewObject != null )
			{
				// ある。
				return true;
			}

			// WebView制御オブジェクトを作る
			m_WebViewObject = CreateWebViewObject();
			if( m_WebViewObject == null )
			{
				// WebView制御オブジェクトを作れなかった
				return false;
			}
			return true;
		}
		private string UserAgent()
		{
			string userAgent = string.Empty;

			// The prefix is the fixed text "Android/" on every platform, followed by
			// SystemInfo.deviceModel.
			userAgent += "Android" + "/";
			userAgent += SystemInfo.deviceModel;

			return userAgent;
		}
	}
}
