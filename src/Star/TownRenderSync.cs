/*
 * Points a camera at external colour and depth buffers. After the first frame it renders while
 * m_Sync is false, it detaches the camera's target and resets the active render target, so the
 * camera draws into those buffers for that one pass only.
 */
using UnityEngine;

namespace Star
{
	//上で使われているクラス
	//スクロールで見切れる処理のレンダーのテクスチャに当たっているキャラは描写しないし、
	//2パス以上しないことを保証するクラス
	public class TownRenderSync : MonoBehaviour
	{
		Camera m_Camera;	//自分のカメラ

		public bool m_Sync = false;

		//設定
		public void SetLinkRender(Camera pcamera, RenderTexture prender, RenderTexture pdepth)
		{
			m_Camera = pcamera;
			m_Camera.SetTargetBuffers(prender.colorBuffer, pdepth.depthBuffer);
		}

		//おなじか確認
		private void OnPostRender()
		{
			if(m_Sync == false)
			{
				m_Camera.targetTexture = null;
				Graphics.SetRenderTarget(null);
				m_Sync = true;
				m_Camera = null;
			}
		}
	}
}
