// Stand-in for Unity's UnityEngine.UI.Text: keeps its string and settings; the preferred size is
// estimated from the characters, one font size square each.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		private string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public int fontSize { get; set; } = 14;

		public float lineSpacing { get; set; } = 1.0f;

		public bool supportRichText { get; set; } = true;

		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					longest = Mathf.Max(longest, line.Length);
				}
				return longest * fontSize;
			}
		}

		public virtual float preferredHeight
		{
			get { return m_Text.Split('\n').Length * fontSize * lineSpacing; }
		}
	}
}
