/*
 * Turns tagged dialogue text into display text while running the tags. ParseAll calls Parse
 * repeatedly. Parse walks the string one character at a time and, at each '<', cuts out the tag up
 * to '>' and passes it to AnalyzeTag. AnalyzeTag maps the tag to an ADVTextTag object, which acts
 * on the shared text, index, active-event list and ruby list. Parse returns the text consumed so
 * far, with closing markup added for every decoration still open in the event list. Setup must run
 * first so tag objects receive the player and talk window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Star.UI.ADV;

namespace Star.ADV{
/// <summary>
/// ADVパーサー
/// </summary>
public class ADVParser
{
	/// <summary>
	/// The ordinal of each value is the index of its command string in m_TagCommand, so the enum
	/// and the array must keep the same order.
	/// </summary>
	public enum EventType
	{
		event_none,					// なし
		event_se,					// SE再生タグ
		event_voice,				// 音声再生タグ
		event_motion,				// モーション再生
		event_wait_motion,			// モーション終了チェック
		event_move,					// 立ち絵移動
		event_wait_move,			// 立ち絵移動終了チェック
		event_emo,					// 感情顔再生
		event_face,					// 表情再生
		event_pose,					// ポーズ再生
		event_shake,				// 画面シェイク再生
		event_color,				// 文字色テキスト演出
		event_size,					// サイズ指定演出
		event_strong,				// 強調演出
		event_ruby,					// ルビ
		event_wait,					// ウエイト演出
		event_bold,					// 太字表示
		event_italic,				// 斜体表示
		event_page,					// テキスト演出待ち
		event_shift,				// テキスト演出待ち
		event_Max
	};

	private ADVPlayer m_Player;
	private ADVTalkCustomWindow m_TalkCustomWindow;
	/// <summary>
	/// Copied into each tag object just before it analyzes, so a change through
	/// SetTapWaitWithTapFlag affects only tags parsed afterwards; Setup resets it to false.
	/// </summary>
	private bool m_IsTapWaitWithTap;

	/// <summary>
	/// Commands are matched as tag prefixes in this order, so a longer command must come before a
	/// shorter one it starts with: "&lt;waitmot&gt;" is taken by waitmot at index 4 before wait at
	/// index 15, which would also match it.
	/// </summary>
	private string[] m_TagCommand = new string[]
	{
		string.Empty,
		"se",
		"voice",
		"mot",
		"waitmot",
		"mov",
		"waitmov",
		"emo",
		"face",
		"pose",
		"shake",
		"color",
		"size",
		"strong",
		"ruby",
		"wait",
		"b",
		"i",
		"page",
		"shift"
	};

	public string GetTagCommand(EventType eventType){
		return m_TagCommand[(int)eventType];
	}

	/// <summary>
	/// Counts the empty placeholder for event_none, so the result is one more than the number of
	/// real commands.
	/// </summary>
	public int GetCommandsCount(){
		return m_TagCommand.Length;
	}
	
	// <summary>
	// ADV自体のデータを設定する
	// </summary>
	public void Setup(ADVPlayer player, ADVTalkCustomWindow talkCustomWindow)
	{
		m_Player = player;
		m_TalkCustomWindow = talkCustomWindow;
		m_IsTapWaitWithTap = false;
	}
	
	// <summary>
	// Parse関数の基底．
	// text            : 処理する文字列
	// </summary>
	public string ParseAll(string text, bool execTag,
	                       bool execBreak, 
	                       ADVCalcText calcTextObj, 
	                       ref List<RubyData> rubyList)
	{
		int idx = 0;
		List<EventType> evList = new List<EventType>();
		bool breakFlag = false;
		string resText = text;
		// Each Parse call moves idx past one character or past a run of tags, and may rewrite text
		// through ref. Only the last result is kept, and by then idx has reached the end of the
		// text. A tag run stopped early by execBreak simply resumes on the next call.
		while(idx < text.Length){
			resText = Parse(ref text, ref idx, ref evList, 
			                execTag, execBreak, out breakFlag, calcTextObj, ref rubyList);

		}
		return resText;
	}
	
	// <summary>
	// タグ付き文章を解析して、文字表示とタグ実行を行う
	// 
	// text            : 処理する文字列
	// idx             : Parse開始位置、この関数から脱出する直前の位置に自身で更新を行がかかる
	// evList          : Update中に実行中のタグを設定するリスト
	// execTag         : タグの実行を行うかのフラグ
	// execBreak       : 処理の第一段落処理を行うかのフラグ
	// breakFlag       : 処理の第一段落処理を行ったかの結果
	// return          : 整形後の文字列
	//
	// 処理最適化のため文字列の分割を避け，文字列head位置を移動していく
	// </summary>
	public string Parse(ref string text, ref int idx,
	                    ref List<EventType> evList,
	                    bool execTag, bool execBreak,
	                    out bool breakFlag, 
	                    ADVCalcText calcTextObj, 
	                    ref List<RubyData> rubyList)
	{
		breakFlag = false;
		int start = 0, length = 0;
		
		//強制終了
		if(idx < 0)
		{
			UnityEngine.Debug.LogError("error ParseText" + text + " , idx=" + idx);
			return text;
		}
		// An out-of-range idx returns the text unchanged without advancing idx.
		if(idx + 1 > text.Length)
		{
			UnityEngine.Debug.LogError("error ParseText" + text + " , idx=" + idx);
			return text;
		}
		// Same as text[idx]; a character other than '<' is consumed as plain text by stepping past
		// it.
		char chr = text.Substring(0, idx+1)[idx];
		if(chr != '<')
		{
			idx = idx + 1;
		}
		else
		{
			// Consecutive tags such as "<b><color=red>" are handled in one call; the loop ends at
			// the first plain character.
			while(chr == '<')
			{
				start = idx;
				char c = ' ';
				// Scans up to and including '>' so idx ends just past the tag; if there is no '>',
				// the error is logged and the tag runs to the end of the text.
				while(c != '>')
				{
					if(idx >= text.Length)
					{
						UnityEngine.Debug.LogError("not Found EndTag.");
						break;
					}
					c = text.Substring(0, idx+1)[idx];
					idx = idx + 1;
				}
				
				length = idx - start;
				string s = text.Substring(start, length);
				// The tag object may edit text and move idx through ref, so the next character is
				// read only after this call returns.
				breakFlag = AnalyzeTag(ref text, ref idx, ref evList, s, execTag, calcTextObj, ref rubyList);
				
				// Reads back from the text that may have changed; at idx 0 or at the end, the
				// space ends the loop.
				if(idx > 0 && idx < text.Length)
				{
					chr = text[idx];
				}
				else
				{
					chr = ' ';
				}
				
				// With execBreak set, a tag that reports a break stops the run, so the caller can
				// act before later tags execute.
				if(execBreak && breakFlag)	break;
			}
		}
		
		//解析中の特殊タグは削除されているので、それ用に装飾終了追加
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// Only the prefix up to idx is returned, which is the part of the text revealed so far.
		sb.Append(text.Substring(0, idx));
		// Closers are added innermost first: with evList holding event_color then event_bold, the
		// suffix is "</b></color>", which keeps partial rich text balanced. Strong and size both
		// close with </size>.
		for(int i = evList.Count - 1; i >= 0; --i)
		{
			if(evList[i] == EventType.event_color)          sb.Append("</color>");
			else if(evList[i] == EventType.event_strong)    sb.Append("</size>");
			else if(evList[i] == EventType.event_size)      sb.Append("</size>");
			else if(evList[i] == EventType.event_bold)      sb.Append("</b>");
			else if(evList[i] == EventType.event_italic)    sb.Append("</i>");
		}
		
		return sb.ToString();
	}

	// <summary>
	// 文字列中に混じったタグを登録されているタグか調べて、エラータグでないなら
	// 各タグに合った処理を行い、そのインデックスを進めて通常文を解析させる
	// text            : 処理文字列
	// idx             : Parse開始位置、この関数から脱出する直前の位置に自身で更新を行がかかる
	// evList          : Update中に実行中のタグを設定するリスト
	// tag             : Tag文字列
	// execTag         : タグの実行を行うかのフラグ
	// return          : 処理の第一段落処理を行ったかの結果
	// 
	// </summary>
	private bool AnalyzeTag(ref string text,
	                        ref int idx,
	                        ref List<EventType> evList,
	                        string tag,
	                        bool execTag,
	                        ADVCalcText calcTextObj, 
	                        ref List<RubyData> rubyList)
	{
		// An unrecognised tag yields null and false; its characters stay in text because nothing
		// removes them.
		ADVTextTag advText = ConvertTagStringToADVTextTag(tag);
		if(advText == null)
		{
			return false;
		}
		
		// A closing tag drops the first matching entry from evList before analysis, so Parse no
		// longer adds a closer for it.
		if(advText.GetTagType() == ADVTextTag.eTagType.RangeEnd)
		{//</charColor><strong>対策
			evList.Remove(advText.GetEventType());
		}
		advText.SetTapWaitWithTapFlag (m_IsTapWaitWithTap);
		return advText.Analyze(ref text, ref idx, ref evList, tag, execTag, calcTextObj, ref rubyList);
	}
	
	// <summary>
	// 文字列中に混じったタグを文字列から登録されているタグか調べ、あったら
	// それに応じたADVTextTagを返す
	// tagString          : tag文字列
	// </summary>
	private ADVTextTag ConvertTagStringToADVTextTag(string tagString)
	{
		//比較用に含んではいるものの実質NONEは使用不可でのループ開始となってる
		for(int i = 1; i < m_TagCommand.Length; i++)
		{
			// A command counts as found only when it starts right after '<' (index 1) or right
			// after "</" (index 2). For example, "</color>" gives index 2 for color and becomes a
			// closing tag.
			int ii = tagString.IndexOf(m_TagCommand[i]);
			bool isEndTag = false;
			bool isValid = false;
			if(ii == 1) {//<を含まない条件付のIdxは=1
				isEndTag = false;
				isValid = true;
			}
			else if(tagString.Substring(0, 2) == "</" && ii == 2) {//</付き
				// タグが</から始まっていたら閉じタグ 
				isEndTag = true; 
				isValid = true;
			}
			
			if(isValid == true)
			{
				// Color, size, bold and italic fall to the default branch, which creates a generic
				// tag object that carries the event type and whether it closes.
				switch((ADVParser.EventType)i)
				{
				case EventType.event_se:
					if(isEndTag == true) return new ADVTextSeTagEnd(m_Player, this);
					else                 return new ADVTextSeTag(m_Player, this);                
					
				case EventType.event_voice:
					if(isEndTag == true) return new ADVTextVoiceTagEnd(m_Player, this);
					else                 return new ADVTextVoiceTag(m_Player, this);                

				case EventType.event_motion:
					if(isEndTag == true) return new ADVTextMotionTagEnd(m_Player, this);
					else                 return new ADVTextMotionTag(m_Player, this);                
					
				case EventType.event_wait_motion:
					if(isEndTag == true) return new ADVTextWaitMotionTagEnd(m_Player, this);
					else                 return new ADVTextWaitMotionTag(m_Player, this);                   
					
				case EventType.event_emo:
					if(isEndTag == true) return new ADVTextEmotionTagEnd(m_Player, this);
					else                 return new ADVTextEmotionTag(m_Player, this);            
					
				case EventType.event_face:
					if(isEndTag == true) return new ADVTextFaceTagEnd(m_Player, this);
					else                 return new ADVTextFaceTag(m_Player, this);            
					
				case EventType.event_pose:
					if(isEndTag == true) return new ADVTextPoseTagEnd(m_Player, this);
					else                 return new ADVTextPoseTag(m_Player, this);         
					
				case EventType.event_shake:
					if(isEndTag == true) return new ADVTextShakeTagEnd(m_Player, this);
					else                 return new ADVTextShakeTag(m_Player, this);            
					
				case EventType.event_strong:
					if(isEndTag == true) return new ADVTextStrongTagEnd(m_Player, this);
					else                 return new ADVTextStrongTag(m_Player, this);     
				case EventType.event_ruby:
					if(isEndTag == true) return new ADVTextRubyTagEnd(m_Player, this);
					else                 return new ADVTextRubyTag(m_Player, this); 
				case EventType.event_wait:
					if(isEndTag == true) return new ADVTextWaitTagEnd(m_Player, this);
					else                 return new ADVTextWaitTag(m_Player, this);
				// Move, move-wait, page and shift have one class each, so their closing form
				// builds the same object as the opening form.
				case EventType.event_move:
					return new ADVTextMoveTag(m_Player, this);
				case EventType.event_wait_move:
					return new ADVTextWaitMoveTag(m_Player, this);
					
				case EventType.event_page:
					return new ADVTextPageTag(m_Player, this);
				case EventType.event_shift:
					return new ADVTextShiftTag(m_Player, this);
				case EventType.event_none:
					return new ADVTextOtherTag(m_Player, this, (EventType)i, isEndTag);
				default:
					return new ADVTextOtherTag(m_Player, this, (EventType)i, isEndTag);
				}
			}
		}
		// No command matched at index 1 or 2.
		return null;
	}

	// char数読み飛ばす、idxも合わせて変更
	private void DeleteTag(ref string text, ref int idx, int charNum)
	{
		// Removes the charNum characters just before idx and moves idx back over them: text
		// "ab<x>cd" with idx 5 and charNum 3 becomes "abcd" with idx 2.
		text = text.Remove(idx - charNum, charNum);
		idx = idx - charNum;
		if(idx > text.Length)	idx = text.Length;
	}

	public ADVPlayer GetADVPlayer()
	{
		return m_Player;
	}

	public ADVTalkCustomWindow GetTalkWindow()
	{
		return m_TalkCustomWindow;
	}

	public void SetTapWaitWithTapFlag(bool flag)
	{
		m_IsTapWaitWithTap = flag;
	}
	
	public class TagInformation
	{

	}
	/// <summary>
	/// Ruby placement for one span: the start and end positions are local to m_TextObj, and the
	/// caption draws the ruby at their midpoint.
	/// </summary>
	public class RubyData
	{
		public string m_Text;
		public Vector2 m_StartPos;
		public Vector2 m_EndPos;
		public Text m_TextObj;
		
		public void Set(string text, Vector2 start, Vector2 end, Text obj)
		{
			m_Text = text;
			m_StartPos = start;
			m_EndPos = end;
			m_TextObj = obj;
		}
		
	}
}
}
