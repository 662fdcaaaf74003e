// Stand-in for UnityEngine.TouchScreenKeyboard: no software keyboard here; it keeps its text and is never done.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default
	}

	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return new TouchScreenKeyboard { text = text };
		}
	}
}
