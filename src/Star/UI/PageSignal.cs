using System;
namespace Star.UI
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// ページシグナル.
	/// </summary>
	public class PageSignal : MonoBehaviour
	{
		/// <summary>
		/// 非選択ページのスプライト.
		/// </summary>
		[SerializeField]
		private Sprite m_SpriteOff = null;

		/// <summary>
		/// 選択ページのスプライト.
		/// </summary>
		[SerializeField]
		private Sprite m_SpriteOn = null;

		/// <summary>
		/// シグナルオブジェクトのプレハブ.
		/// </summary>
		[SerializeField]
		private PageSignalButton m_Signal = null;

		private List<PageSignalButton> m_SignalList = new List<PageSignalButton>();

		private int m_Max = 0;
		private int m_Current = 0;

		//ページシグナルが押された時のイベントを登録
		public event Action<int> OnClickButton;

		/// <summary>
		/// The prefab is a scene child used as a template; hiding it keeps it out of the row of
		/// dots.
		/// </summary>
		private void Start()
		{
			//プレハブ非表示
			m_Signal.gameObject.SetActive(false);
		}

		/// <summary>
		/// ページを最大値に設定.
		/// </summary>
		public void SetPageMax(int max)
		{
			m_Max = max;
			// Existing dots are shown or hidden to match max; new dots are created in Update.
			if(m_SignalList.Count > 0)
			{
				for(int i=0;i<m_SignalList.Count;i++)
				{
					m_SignalList[i].gameObject.SetActive((i < max));
				}
			}
		}
		/// <summary>
		/// ページを設定.
		/// </summary>
		public void SetPage(int currentPage)
		{
			m_Current = currentPage;

			for(int idx = 0; idx < m_SignalList.Count ; idx ++)
			{
				if(currentPage != idx){	m_SignalList[idx].SetSprite(m_SpriteOff); }
				else{	m_SignalList[idx].SetSprite(m_SpriteOn);	}
			}
		}


		/// <summary>
		/// 毎フレーム.
		/// </summary>
		private void Update()
		{
			if(m_SignalList.Count < m_Max)
			{
				//生成時にプレハブを親オブジェクト下に表示
				RectTransform ownTransform = GetComponent<RectTransform>();

				//生成してマスに足りるまでゲームオブジェクトを増加
				while(m_SignalList.Count < m_Max)
				{
					PageSignalButton tmpButton = Instantiate(m_Signal,ownTransform);
					m_SignalList.Add(tmpButton);
					tmpButton.gameObject.SetActive(true);
					// The index is the dot's position, which is what the scroll's dot callback
					// receives as the target data index.
					tmpButton.Idx = m_SignalList.Count-1;
					tmpButton.OnClick += OnClickSignalButton;
					// A page set before the dots existed is applied here when its dot is created.
					if(m_Current == m_SignalList.Count-1)
					{
						tmpButton.SetSprite(m_SpriteOn);
					}
					else
					{
						tmpButton.SetSprite(m_SpriteOff);
					}
				}
			}
		}

		/// <summary>
		/// シグナルボタンが押されたとき.
		/// </summary>
		public void OnClickSignalButton(int idx)
		{
			OnClickButton.Call(idx);
		}
	}
}
