/*
 * A dialog window assembled from serialized parts: a title, a content parent, footer buttons
 * instantiated from a prefab, and a dark background kept one sort step below the window. Open and
 * Close play the in and out animations on every AnimUIPlayer, and IsPlayingAnim stays true until
 * all have ended. Each footer button carries an int id, and its click stores that id in
 * LastPressedFooterButtonID before raising OnClickFooterButton. On Android, pressing Escape clicks
 * a back button. That button is either the one chosen by a SetFooter helper or the first active
 * child CustomButton whose label equals one of the listed database texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Star.UI;
using System;
using System.Collections.Generic;

namespace Star.UI.Window
{ 
/// <summary>
/// 指定の枠パーツで構成されるウインドウ
/// Parent指定
/// </summary>
public class CustomWindow : MonoBehaviour {

/// <summary>
/// SetTitle hides m_GameObject for a null or empty title; otherwise it shows the object and writes
/// the text.
/// </summary>
[Serializable] public class WindowTitle {
    public GameObject m_GameObject;
    public Text m_TextObj;
}

/// <summary>
/// SetContent reparents supplied content under m_ContentParent.
/// </summary>
[Serializable] public class WindowContent {
    public GameObject m_GameObject;
    public RectTransform m_ContentParent;
}

/// <summary>
/// AddFooterButton instantiates one prefab copy per button under m_FooterButtonParent.
/// </summary>
[Serializable] public class WindowFooter {
    public FooterButton m_FooterButtonPrefab;
    public RectTransform m_FooterButtonParent;
}

/// <summary>
/// YES, OK and CLOSE all share id 0 and only NO is 1, so an id of 0 alone does not say which label
/// was pressed.
/// </summary>
public const int FOOTER_YES   = 0;
public const int FOOTER_NO    = 1;
public const int FOOTER_OK    = 0;
public const int FOOTER_CLOSE = 0;

/// <summary>
/// Added to the label's preferred width before it is checked against the button width in
/// AddFooterButton.
/// </summary>
private const float FOOTER_EXTEND_MARGIN = 32.0f;

[SerializeField] protected AnimUIPlayer[] m_Anims;
[SerializeField] private VerticalLayoutGroup m_VerticalLayoutGroup;
[SerializeField] private RectTransform m_WindowRectTransform;
[SerializeField] private GameObject m_BGDark;

[SerializeField] protected WindowTitle m_Title;
[SerializeField] protected WindowContent m_Content;
[SerializeField] protected WindowFooter m_Footer;

public event System.Action OnClickFooterButton;

protected RectTransform m_RectTransform;
public RectTransform RectTransform {
    get {
        if (m_RectTransform == null) {
            m_RectTransform = GetComponent<RectTransform>();
        }
        return m_RectTransform;
    }
}

public RectTransform WindowRectTransform {
    get { return m_WindowRectTransform; }
}

public GameObject BGDark {
    get { return m_BGDark; }
}

/// <summary>
/// Set by SetFooterClose, SetFooterYesNo and SetFooterCancel, cleared by ClearFooterButton, and
/// otherwise filled lazily by the text search in UpdateAndroidBackKey.
/// </summary>
public CustomButton m_TargetBackButton;
/// <summary>
/// Labels that mark a button as the back button; CompareTargetBackButtonText looks each one up
/// through DbMng and compares it with the button's text.
/// </summary>
private eText_CommonDB[] TARGET_BACK_BUTTON_ENUMS_Common = {
    eText_CommonDB.CommonOK,
    eText_CommonDB.CommonNo,
    eText_CommonDB.CommonCancel,
    eText_CommonDB.CommonClose,
    eText_CommonDB.CommonGoBack,
    eText_CommonDB.BattleResultNext,
    eText_CommonDB.ADVSkipCancelButton,
    eText_CommonDB.GachaPlayResultWindowCloseButton,
    eText_CommonDB.MissionButtonChancel,
    eText_CommonDB.TitleTitleMainAgreeNoAgreeButton,
    eText_CommonDB.StoreReviewNo,
};
private eText_MessageDB[] TARGET_BACK_BUTTON_ENUMS_Message = {
    eText_MessageDB.GachaPlayReplayCheck,
    eText_MessageDB.MovieSkipNo,
};
/// <summary>
/// Per-window switch that makes UpdateAndroidBackKey ignore the Escape key.
/// </summary>
[SerializeField] protected bool m_IsAvailableAndroidBackKey = true;

protected List<FooterButton> m_FooterButtonList = new List<FooterButton>();

/// <summary>
/// A value of -1 means no footer button has been pressed since the last Open.
/// </summary>
protected int m_LastPressedFooterButtonID = -1;
public int LastPressedFooterButtonID {
    get { return m_LastPressedFooterButtonID; }
}

protected virtual void Update()
{
    UpdateAndroidBackKey();
}

/// <summary>
/// Resets the pressed id. It needs a FixSortOrder on both the window and BGDark, and places BGDark
/// at the window's offset minus one.
/// </summary>
public void Open() {
    m_LastPressedFooterButtonID = -1;
    for(int i = 0; i < m_Anims.Length; i++) {
        m_Anims[i].PlayIn();
    }
    if(m_BGDark != null) {
        FixSortOrder dialogFixSortOrder = this.RectTransform.GetComponent<FixSortOrder>();
        m_BGDark.GetComponent<FixSortOrder>().SetSortOrder(dialogFixSortOrder.GetSortOrderID(), dialogFixSortOrder.GetOffset() - 1);
    }
}

public void Close() {
    for(int i = 0; i < m_Anims.Length; i++) {
        m_Anims[i].PlayOut();
    }
}

/// <summary>
/// True while any animation has not ended; an empty array gives false.
/// </summary>
public bool IsPlayingAnim() {
    for(int i = 0; i < m_Anims.Length; i++) {
        if (m_Anims[i].IsEnd == false) {
            return true;
        }
    }
    return false;
}

/// <summary>
/// Keeps BGDark one offset below the window; an offset of 10 puts BGDark at 9.
/// </summary>
public void SetSortOrder(UIDefine.eSortOrderTypeID sortOrderType, int offset)
{
    this.RectTransform.GetComponent<FixSortOrder>().SetSortOrder(sortOrderType, offset);
    if(m_BGDark != null) {
        m_BGDark.GetComponent<FixSortOrder>().SetSortOrder(sortOrderType, offset - 1);
    }
}

public void SetTitle(string titleText) {
    if(m_Title.m_GameObject == null) {
        return;
    }
    if(string.IsNullOrEmpty(titleText)) {
        if(m_Title.m_GameObject.activeSelf == true) {
            m_Title.m_GameObject.SetActive(false);
        }
    } else {
        m_Title.m_GameObject.SetActive(true);
        m_Title.m_TextObj.text = titleText;
    }
}

/// <summary>
/// Anchors the content to the top centre, so it hangs down from the top of the content parent.
/// Passing false to SetParent keeps its local values rather than its world position.
/// </summary>
public void SetContent(RectTransform contentObj) {
    if(contentObj == null) {
        return;
    }

	contentObj.SetParent(m_Content.m_ContentParent, false);
	contentObj.anchorMin = new Vector2(0.5f, 1f);
	contentObj.anchorMax = new Vector2(0.5f, 1f);
	contentObj.pivot = new Vector2(0.5f, 1f);
    contentObj.anchoredPosition = new Vector2(0.0f, 0.0f);
	contentObj.localScale = Vector3.one;
}

/// <summary>
/// Empties the list straight away even though the objects are destroyed through Destroy, so
/// GetFooterButton stops finding them at once.
/// </summary>
public void ClearFooterButton() {
    for(int i = 0; i < m_FooterButtonList.Count; i++) {
        GameObject.Destroy(m_FooterButtonList[i].gameObject);
    }
    m_FooterButtonList.Clear();

    m_TargetBackButton = null;
}

/// <summary>
/// Shrinks the first Text under the button when it would overflow. A preferred width of 200 plus 32
/// gives 232; against a 174-wide button the label is scaled by 0.75.
/// </summary>
public FooterButton AddFooterButton(int id, string text) {
    FooterButton btn = GameObject.Instantiate(m_Footer.m_FooterButtonPrefab, m_Footer.m_FooterButtonParent);
    btn.Create(id);

    Text textObj = btn.GetComponentsInChildren<Text>(true)[0];
    textObj.text = text;
    float textWidth = textObj.preferredWidth + FOOTER_EXTEND_MARGIN;
    float buttonWidth = btn.CustomButton.GetComponent<RectTransform>().rect.width;
    if (textWidth > buttonWidth) {
        float ratio = buttonWidth / textWidth;
        textObj.rectTransform.localScale = new Vector3(ratio, ratio);
    }

    btn.OnClick += OnClickFooterButtonCallBack;

    m_FooterButtonList.Add(btn);
    return btn;
}
/// <summary>
/// Records the id before raising the event, so handlers can read LastPressedFooterButtonID.
/// </summary>
public void OnClickFooterButtonCallBack(int buttonID) {
    m_LastPressedFooterButtonID = buttonID;
    OnClickFooterButton.Call();
}
/// <summary>
/// Sets no back button, so the back key falls back to the text search, which lists CommonOK.
/// </summary>
public void SetFooterOK() {
    this.ClearFooterButton();
    this.AddFooterButton(CustomWindow.FOOTER_OK, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonOK));
}

public void SetFooterClose() {
    this.ClearFooterButton();
    FooterButton btn = this.AddFooterButton(CustomWindow.FOOTER_CLOSE, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonClose));
    if(btn != null) {
        m_TargetBackButton = btn.CustomButton;
    }
}

/// <summary>
/// NO is added first and becomes the back button, and YES follows it in the parent's child order.
/// </summary>
public void SetFooterYesNo() {
    this.ClearFooterButton();

    FooterButton backBtn = this.AddFooterButton(CustomWindow.FOOTER_NO, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonNo));
    if(backBtn != null) {
        m_TargetBackButton = backBtn.CustomButton;
    }
    this.AddFooterButton(CustomWindow.FOOTER_YES, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonYES));
}

/// <summary>
/// Uses the FOOTER_CLOSE id of 0 with the cancel label.
/// </summary>
public void SetFooterCancel() {
    this.ClearFooterButton();
    FooterButton btn = this.AddFooterButton(CustomWindow.FOOTER_CLOSE, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonCancel));
    if(btn != null) {
        m_TargetBackButton = btn.CustomButton;
    }
}

/// <summary>
/// Returns the first button with a matching id, or null.
/// </summary>
public FooterButton GetFooterButton(int id) {
    for(int i = 0; i < m_FooterButtonList.Count; i++) {
        if(m_FooterButtonList[i].GetID() == id) {
            return m_FooterButtonList[i];
        }
    }
    return null;
}

/// <summary>
/// Each guard returns early. It needs Android, an Escape press this frame, no active touches, the
/// per-window switch on, and no animation playing. It also needs a back button that accepts input,
/// is interactable and passes Utility.CheckTapUI.
/// </summary>
private void UpdateAndroidBackKey()
{
    if (Application.platform != RuntimePlatform.Android) {
        return;
    }

    bool isHit = Input.GetKeyDown(KeyCode.Escape);
    if (isHit == false) {
        return;
    }

    // タップ中なら無視
    if (InputTouch.Inst.GetAvailableTouchCnt() > 0) {
        return;
    }

    // ボタンを無効にしたものは無視
    if(m_IsAvailableAndroidBackKey == false) {
        return;
    }

    // メッセージウィンドウ出現中など
    if (this.IsPlayingAnim() == true) {
        return;
    }

    // ターゲットボタンが未設定なら探す
    if(m_TargetBackButton == null) {
        // Once found, the button stays cached until ClearFooterButton or a SetFooter helper
        // replaces it.
        m_TargetBackButton = FindTargetBackButton();
    }
    if(m_TargetBackButton == null) {
        return;
    }
    if(m_TargetBackButton.IsEnableInput == false) {
        return;
    }
    if(m_TargetBackButton.Interactable == false) {
        return;
    }
    bool isTaped = Utility.CheckTapUI(m_TargetBackButton.gameObject);
    if(isTaped == false) {
        return;
    }
    m_TargetBackButton.ExecuteClick();
}

/// <summary>
/// Walks child buttons in hierarchy order and returns the first whose Text matches, so when two
/// buttons match, the earlier one in the hierarchy wins.
/// </summary>
private CustomButton FindTargetBackButton()
{
    // 子供から取得
    CustomButton[] buttonAry = this.GetComponentsInChildren<CustomButton>();
    if(buttonAry != null) {
        for(int button_i = 0; button_i < buttonAry.Length; button_i++) {
            // ボタンの子供からテキストを取得
            Text[] textAry = buttonAry[button_i].GetComponentsInChildren<Text>();
            if (textAry != null) {
                for(int text_i = 0; text_i < textAry.Length; text_i++) {
                    // テキストを評価
                    if(this.CompareTargetBackButtonText(textAry[text_i].text) == true) {
                        // ヒット
                        return buttonAry[button_i];
                    }
                }
            }
        }
    }
    // ヒットしない
    return null;
}
/// <summary>
/// Exact string equality against each listed common text, then each listed message text.
/// </summary>
private bool CompareTargetBackButtonText(string text) {
    DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
    for(int i = 0; i < TARGET_BACK_BUTTON_ENUMS_Common.Length; i++) {
        if(text == dbMng.GetTextCommon(TARGET_BACK_BUTTON_ENUMS_Common[i])) {
            return true;
        }
    }
    for(int i = 0; i < TARGET_BACK_BUTTON_ENUMS_Message.Length; i++) {
        if (text == dbMng.GetTextMessage(TARGET_BACK_BUTTON_ENUMS_Message[i])) {
            return true;
        }
    }
    return false;
}
}
} // Star.UI.Window
