/*
 * Shows a web view inside a UIGroup. Open stores the converted URL and the callback, and Update
 * loads the URL whenever the group is idle, no web view is active and the common message window is
 * closed. Hiding, closing or destroying the group removes the web view.
 */
using System;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// WebViewを管理するクラス
	/// </summary>
	public class WebViewGroup : UIGroup
	{
		[SerializeField]
		private WebViewController m_WVCtrl = null;

		[SerializeField]
		private RectTransform m_TargetRect = null;
		public RectTransform targetRect
		{
			get{ return m_TargetRect; }
			set{ m_TargetRect = value; }
		}

		private System.Action<string> m_Callback;
		private string m_Url;

		public void Open( string url, System.Action<string> callback = null )
		{
			m_Url = Utility.ConvertKrrURL( url );
			m_Callback = callback;
			base.Open();
		}

		public override void Hide()
		{
			base.Hide();
			m_WVCtrl.DestroyWebViewObject();
		}

		public override void Close()
		{
			base.Close();
			m_WVCtrl.DestroyWebViewObject();
		}

		public override void Update()
		{
			base.Update();

			// Because this runs each frame, a web view removed while the group stays idle is
			// loaded again.
			if ( this.IsIdle() && !m_WVCtrl.IsActiveWebViewObj() && !SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.IsActive ) {
				if ( m_Url != null ) {
					m_WVCtrl.LoadURL( m_Url, m_TargetRect, WVCallBack );
				}
			}
		}

		private void OnDestroy()
		{
			m_WVCtrl.DestroyWebViewObject();
		}

		private void WVCallBack( string msg )
		{
			// Messages of the form <key>body are split; for <x>abc, begin 0 and end 2 give key x
			// and body abc. Key browser opens the body with Application.OpenURL; anything else
			// goes to the callback unchanged.
			int beginIndex = msg.IndexOf( "<" );
			int endIndex = msg.IndexOf( ">" );
			// メッセージから文字列を切り出す
			if ( beginIndex != -1 && endIndex != -1 ) {
				string key = msg.Substring( beginIndex + 1, endIndex - beginIndex - 1 );
				string msgBody = msg.Substring( endIndex + 1 );

				switch( key ) {
					case "browser" : {
						Application.OpenURL( msgBody );
					}
					break;
					default :
						m_Callback.Call( msg );
						break;
				}
			} else {
				m_Callback.Call( msg );
			}
		}
	}
}
