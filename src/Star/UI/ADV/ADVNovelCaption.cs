/*
 * Lays out one multi-line caption across a fixed set of Text rows, one row per newline-separated
 * line. CalcSize measures each line by briefly placing it in its row and forcing a resize, then
 * restores the row's text. Position, anchor and size changes only set a dirty flag, and Update
 * applies the layout at most once per frame. Ruby labels are borrowed from a shared pool and
 * returned by ClearRuby. Setup must run first because it allocates the size arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Star.ADV;

namespace Star.UI.ADV{
public class ADVNovelCaption:MonoBehaviour
{
	[SerializeField]
	private Text[] m_TextObj;

	[SerializeField]
	private RectTransform m_RectTransform;

	private ADVCalcText m_CalcText;

	private ADVRubyPool m_RubyPool;

	private Vector2 m_Pivot;

	/// <summary>
	/// Measured size per row from the last CalcSize; a zero height marks the end of the used rows.
	/// </summary>
	private float[] m_Width;
	private float[] m_Height;

	private List<Star.ADV.ADVParser.RubyData> m_RubyList = new List<Star.ADV.ADVParser.RubyData>();

	// このセリフオブジェクトについているルビのルビオブジェクトたち
	private List<Text> m_RubyObjList = new List<Text>();

	private bool m_Dirty;

	/// <summary>
	/// Base position recorded by SetPosition; UpdatePosition applies it again, plus the optional
	/// lift.
	/// </summary>
	private Vector2 m_Pos;

	private bool m_IsNeedPositionAdjust;

	public RectTransform RectTransform
	{
		get { return m_RectTransform; }
	}

	public bool IsNeedPositionAdjust
	{
		get { return m_IsNeedPositionAdjust; }	
		set { m_IsNeedPositionAdjust = value; }
	}

	public ADVCalcText CalcTextObj{
		get{ return m_CalcText; }
	}

	public void Setup(ADVRubyPool rubyPool)
	{
		m_RectTransform = GetComponent<RectTransform>();
		m_Width = new float[m_TextObj.Length];
		m_Height = new float[m_TextObj.Length];
		m_RubyPool = rubyPool;
		m_CalcText = GetComponent<ADVCalcText> ();
	}
	
	void Update()
	{
		if(m_Dirty){
			UpdatePosition();
			m_Dirty = false;
		}
	}
	
	void UpdatePosition()
	{
		Vector2 off = m_Pos;
		if(m_IsNeedPositionAdjust){
			// Lifts by pivot.y times the first row height: with a middle anchor and a row 40 high,
			// the caption moves up 20.
			off += new Vector2(0.0f, m_Height[0] * m_Pivot.y); // ギリギリ一行目が見えてたから上にあげる
		}
		m_RectTransform.anchoredPosition = off;
		
		Vector2 pos = Vector2.zero;
		for(int i=0; i<m_TextObj.Length; i++){
			if(m_Height[i] == 0.0f) break;
			// Aligns each row to the pivot: pivot.x 0.5 and width 200 place the row at x -100,
			// which centres it.
			pos.x = -m_Pivot.x * m_Width[i];
			m_TextObj[i].rectTransform.localPosition = pos;
			pos.y -= m_Height[i];
		}
		
		// The height becomes the sum of the measured rows; for example, two rows 30 high give 60.
		m_RectTransform.sizeDelta = new Vector2(m_RectTransform.sizeDelta.x, -pos.y);
	}
	
	public void SetText(string text)
	{
		for(int i=0; i<m_TextObj.Length; i++){
			m_TextObj[i].text = string.Empty;
		}
		
		string targetText = text;
		// Lines beyond the number of rows are dropped: with three rows, "a\nb\nc\nd" shows a, b
		// and c.
		for(int i=0; i<m_TextObj.Length; i++){
			int index = targetText.IndexOf('\n');
			if(index == -1){
				m_TextObj[i].text = targetText;
				break;
			}
			
			m_TextObj[i].text = targetText.Substring(0, index);
			targetText = targetText.Remove(0, index+1);
		}
	}

	public void CalcSize(string text)
	{
		string[] backup = new string[m_TextObj.Length];
		for(int i = 0; i<m_TextObj.Length; i++)
		{
			backup[i] = m_TextObj[i].text;
			
			m_Width[i] = 0.0f;
			m_Height[i] = 0.0f;
		}
		
		string targetText = text;
		for(int i=0; i<m_TextObj.Length; i++){
			int index = targetText.IndexOf('\n');
			string txt = null;
			if(index == -1){
				txt = targetText;
			}
			else{
				txt = targetText.Substring(0, index);
			}
			
			// An empty line stops measuring, so that row and any later ones keep zero height and
			// are left out of the layout.
			if(string.IsNullOrEmpty(txt)){
				break;
			}
			m_TextObj[i].text = txt;
			// Forces an immediate resize so the rect read next reflects the new text; each row
			// needs a ContentSizeFitter.
			m_TextObj[i].GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
			m_TextObj[i].GetComponent<ContentSizeFitter>().SetLayoutVertical();
			
			m_Width[i] = m_TextObj[i].rectTransform.rect.width;
			m_Height[i] = m_TextObj[i].rectTransform.rect.height;
			// Restores the text SetText had shown, so measuring does not change what is visible.
			m_TextObj[i].text = backup[i];
			
			if(index == -1)	break;
			targetText = targetText.Remove(0, index+1);
		}
		
		m_Dirty = true;
	}
	
	public void SetPosition(Vector2 position)
	{
		m_Pos = position;
		m_RectTransform.anchoredPosition = position;
		m_Dirty = true;
	}
	
	/// <summary>
	/// Anchors not listed here leave the pivot unchanged.
	/// </summary>
	public void SetAnchor(eADVAnchor anchor)
	{
		switch(anchor){
		case eADVAnchor.UpperLeft:   m_Pivot.x = 0.0f; m_Pivot.y = 1.0f; break;
		case eADVAnchor.UpperCenter: m_Pivot.x = 0.5f; m_Pivot.y = 1.0f; break;
		case eADVAnchor.UpperRight:  m_Pivot.x = 1.0f; m_Pivot.y = 1.0f; break;
			
		case eADVAnchor.MiddleLeft:   m_Pivot.x = 0.0f; m_Pivot.y = 0.5f; break;
		case eADVAnchor.MiddleCenter: m_Pivot.x = 0.5f; m_Pivot.y = 0.5f; break;
		case eADVAnchor.MiddleRight:  m_Pivot.x = 1.0f; m_Pivot.y = 0.5f; break;
			
		case eADVAnchor.LowerLeft:   m_Pivot.x = 0.0f; m_Pivot.y = 0.0f; break;
		case eADVAnchor.LowerCenter: m_Pivot.x = 0.5f; m_Pivot.y = 0.0f; break;
		case eADVAnchor.LowerRight:  m_Pivot.x = 1.0f; m_Pivot.y = 0.0f; break;
		}
		
		m_Dirty = true;
	}

	public void AddRuby(Star.ADV.ADVParser.RubyData rubyData)
	{
		m_RubyList.Add (rubyData);

		Text rubyObj = m_RubyPool.ScoopRuby ();
		rubyObj.text = rubyData.m_Text;
		rubyObj.color = Color.white;

		RectTransform rtf = rubyObj.rectTransform;
		// worldPositionStays false keeps the ruby in the line's local space, so the midpoint is
		// applied relative to that Text.
		rtf.SetParent (rubyData.m_TextObj.rectTransform, false);
		rtf.anchoredPosition = (rubyData.m_StartPos + rubyData.m_EndPos) * 0.5f;

		m_RubyObjList.Add (rubyObj);
	}

	public void ClearRuby()
	{
		m_RubyList.Clear ();
		
		// Every borrowed object goes back to the pool before the list is emptied.
		for(int i=0; i<m_RubyObjList.Count; ++i) {
			m_RubyPool.SinkRuby (m_RubyObjList [i]);
		}
		m_RubyObjList.Clear ();
	}

	public List<Star.ADV.ADVParser.RubyData> GetRubyList()
	{
		return m_RubyList;
	}
}
}
