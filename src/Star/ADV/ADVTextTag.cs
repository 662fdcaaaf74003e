/*
 * Base of every text tag. Subclasses fix an event type and a range kind, then either keep the
 * default Analyze, which strips the tag and runs Exec with the parsed arguments, or override it to
 * stop or rewrite the text.
 */
using System.Collections.Generic;
using Star.UI.ADV;

namespace Star.ADV
{
	/// <summary>
	/// 会話文中のタグ1つ. Analyzeでタグを文章から取り除き(idxはタグの後ろの文字を指したまま),
	/// execTagなら効果を実行する. 戻り値が真なら文章送りをそこで止める.
	/// 引数は &lt;tag=a,b,c&gt; の a,b,c.
	/// </summary>
	public class ADVTextTag
	{
		/// <summary>
		/// Start and end tags of one range share an event type, such as event_voice for both voice
		/// tags.
		/// </summary>
		public enum eTagType
		{
			Single,
			RangeStart,
			RangeEnd,
		}

		protected ADVPlayer m_Player;
		protected ADVParser m_Parser;
		protected bool m_IsTapWaitWithTap;
		private ADVParser.EventType m_EventType;
		private eTagType m_TagType;

		public ADVTextTag(ADVPlayer player, ADVParser parser, ADVParser.EventType eventType, eTagType tagType)
		{
			m_Player = player;
			m_Parser = parser;
			m_EventType = eventType;
			m_TagType = tagType;
		}

		public eTagType GetTagType()
		{
			return m_TagType;
		}

		public ADVParser.EventType GetEventType()
		{
			return m_EventType;
		}

		public void SetTapWaitWithTapFlag(bool flag)
		{
			m_IsTapWaitWithTap = flag;
		}

		public virtual bool Analyze(ref string text, ref int idx, ref List<ADVParser.EventType> evList, string tag, bool execTag, ADVCalcText calcTextObj, ref List<ADVParser.RubyData> rubyList)
		{
			RemoveTag(ref text, ref idx, tag);
			if (execTag)
			{
				Exec(GetArgs(tag));
			}
			return false;
		}

		protected virtual void Exec(string[] args)
		{
		}

		/// <summary>
		/// Expects idx just past the tag: for text "ab&lt;x&gt;cd", idx 5 and tag "&lt;x&gt;", the
		/// result is "abcd" with idx 2.
		/// </summary>
		protected static void RemoveTag(ref string text, ref int idx, string tag)
		{
			text = text.Remove(idx - tag.Length, tag.Length);
			idx -= tag.Length;
		}

		/// <summary>
		/// Continuing that example with "&lt;/size&gt;" gives "ab&lt;/size&gt;cd" with idx 9, just
		/// past the inserted text.
		/// </summary>
		protected static void ReplaceTag(ref string text, ref int idx, string tag, string replacement)
		{
			RemoveTag(ref text, ref idx, tag);
			text = text.Insert(idx, replacement);
			idx += replacement.Length;
		}

		protected static string[] GetArgs(string tag)
		{
			// For "<wait=1.5>", eq is 5 and Substring(6, 3) gives the single argument "1.5";
			// without '=' or a closing '>' the result is an empty array.
			int eq = tag.IndexOf('=');
			if (eq < 0 || !tag.EndsWith(">"))
			{
				return new string[0];
			}
			return tag.Substring(eq + 1, tag.Length - eq - 2).Split(',');
		}

		protected static float ToFloat(string[] args, int i, float defaultValue)
		{
			// A missing index or unparsable text yields defaultValue; invariant culture always
			// reads '.' as the decimal point.
			float value;
			return args.Length > i && float.TryParse(args[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}
	}
}
