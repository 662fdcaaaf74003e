using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// Builds a button through PrefabCloner and passes m_Arg back to the registered callback when
	/// it is clicked.
	/// </summary>
	public class ButtonPrefabClonerAdapter<ArgType> : MonoBehaviour {
		[SerializeField]
		private PrefabCloner	m_Cloner = null;
		public GameObject Inst
		{
			get
			{
				if(m_Cloner != null){ return m_Cloner.Inst; }
				return null;
			}
		}
		public T GetInst<T>() where T : MonoBehaviour
		{
			if(m_Cloner != null){ return m_Cloner.GetInst<T>(); }
			return null;
		}
		public bool IsExistPrefab()
		{
			if(m_Cloner != null)
				return m_Cloner.IsExistPrefab();
			return false;
		}
		/// <summary>
		/// Each call adds another click listener, so calling Setup twice invokes the callback twice
		/// per click.
		/// </summary>
		public void Setup(bool force=true)
		{
			if(m_Cloner != null){ 
				m_Cloner.Setup(force);
				m_Button = this.GetInst<global::Star.UI.CustomButton>();
				if(m_Button != null){
					// The label is read from the common text table, looked up by casting the
					// serialized id. The button may be set up while its window is still hidden.
					m_Button.gameObject.GetComponentInChildren<Text>(true).text = GameSystem.Inst.DbMng.GetTextCommon( (eText_CommonDB)m_ButtonTextCommonId );
					m_Button.gameObject.GetComponentInChildren<Text>(true).fontSize = m_ButtonTextFontSize;
					m_Button.m_OnClick.AddListener( OnClickButton );
				}
			}
		}

		private global::Star.UI.CustomButton	m_Button = null;
		[SerializeField]
		private int								m_ButtonTextCommonId = 0;
		[SerializeField]
		private int								m_ButtonTextFontSize;

		private Action<ArgType>				m_OnClickCallback = null;

		/// <summary>
		/// 外部登録用クリックコールバック
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetOnClickButtonCallback(Action<ArgType> callback)
		{
			m_OnClickCallback = callback;
		}

		// Argの格納（型があるのでインスペクタでイジる用）
		[SerializeField]
		private	ArgType						m_Arg;

		/// <summary>
		/// クリックコールバック
		/// </summary>
		public void OnClickButton()
		{
			if(m_OnClickCallback != null){
				m_OnClickCallback(m_Arg);
			}
		}
	}

	/// <summary>
	/// 生成したボタンの制御クラス（int引数版）
	/// </summary>
	public class ButtonPrefabClonerAdapterInt : ButtonPrefabClonerAdapter<int> {}
}
