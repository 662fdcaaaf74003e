/*
 * Exposes the most recently awakened scene instance as Instance, and clears it on destroy only
 * while it still points at this object; both tracking calls only write a log line.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 計測SDKへのイベント送信口. SDKは入っていないので送る内容をログに出すだけ.
	/// シーンに置かれた時だけInstanceが立つ.
	/// </summary>
	public class AppsFlyersHandler : MonoBehaviour
	{
		public static AppsFlyersHandler Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public void TrackEvent_Purchase(long price, string sku, int quantity, string currency)
		{
			Debug.Log("AppsFlyers purchase " + sku + " " + price + " " + currency + " x" + quantity);
		}

		public void TrackEvent_TutorialClear()
		{
			Debug.Log("AppsFlyers tutorial clear");
		}
	}
}
