/*
 * Wraps a CustomButton instantiated from a prefab and stretched to fill this object, and passes
 * the button's int id to OnClick subscribers. Create must run before CustomButton returns anything
 * or clicks reach OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace Star.UI.Window
{ 
public class FooterButton : MonoBehaviour {
    
    [SerializeField] private CustomButton m_ButtonPrefab;
    private CustomButton m_Button;

    public System.Action<int> OnClick;

    /// <summary>
    /// Stays -1 until Create assigns the caller's id.
    /// </summary>
    private int m_ID = -1;

    public CustomButton CustomButton {
        get { return m_Button; }
    }

    /// <summary>
    /// ボタンを作成する
    /// </summary>
    /// <param name="id">ボタンを識別するのに使用するID.</param>
    public void Create(int id) {
        m_ID = id;

        // Passing false keeps the prefab's local values. The zero sizeDelta with full-stretch
        // anchors then makes the button fill this rect exactly.
        m_Button = GameObject.Instantiate(m_ButtonPrefab, this.GetComponent<RectTransform>(), false);
        RectTransform rect = m_Button.GetComponent<RectTransform>();
        rect.localPosition = Vector2.zero;
        rect.anchorMin = new Vector2(0.0f, 0.0f);
        rect.anchorMax = new Vector2(1.0f, 1.0f);
        rect.sizeDelta = new Vector2(0.0f, 0.0f);

        m_Button.m_OnClick.AddListener(OnClickCallBack);
    }

    public int GetID() {
        return m_ID;
    }

    /// <summary>
    /// Called through the button's m_OnClick listener and forwards the stored id.
    /// </summary>
    public void OnClickCallBack() {
        OnClick.Call(m_ID);
    }

}
} // Star.UI.Window
