namespace Star.UI
{
	using System;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	/// <summary>
	/// ページシグナルボタンコンポーネント.
	/// </summary>
	public class PageSignalButton : MonoBehaviour
	{
		/// <summary>
		/// ボタンイメージコンポーネント.
		/// </summary>
		[SerializeField]
		private Image m_Image = null;

		/// <summary>
		/// インデックス.
		/// </summary>
		public int Idx { get; set; }
		
		/// <summary>
		/// シグナル.
		/// </summary>
		public event Action<int> OnClick;


		/// <summary>
		/// Spriteの変更
		/// </summary>
		public void SetSprite( Sprite sprite)
		{

			m_Image.sprite = sprite;
		}

		/// <summary>
		/// ボタンがクリックされたとき呼ばれるコールバック(ボタンイベント).
		/// </summary>
		public void OnClickButtonCallBack()
		{
			// Sends the dot's own index to PageSignal, which relays it to the scroll.
			OnClick.Call(Idx);
		}
	}
}
