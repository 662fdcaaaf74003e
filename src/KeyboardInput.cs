using UnityEngine;


/* ja
 @file	KeyboardInput.cs
 @date	2013/12/06
 @brief	スマホ文字入力用キーボード表示処理
 */
/* en
 @file	KeyboardInput.cs
 @date	2013/12/06
 @brief	For input from smart phone keyboard display processing
 */
public class KeyboardInput	:	SingletonMonoBehaviour<KeyboardInput>
{
	TouchScreenKeyboard		m_keyboard;
	bool					m_active		=	false;
	string					m_text			=	string.Empty;

	/*
	 @fun	Open
	 @brief	キーボード表示
	 @date	2013/12/06
	 */
	/*
	 @fun	Open
	 @brief	For keyboard display
	 @date	2013/12/06
	 */
	public void	Open( string placeHolder )
	{
		m_active	=	true;
		m_text		=	string.Empty;
		// Parameters are initial text, keyboard type, autocorrection, multiline, secure and alert,
		// then the placeholder.
		m_keyboard	=	TouchScreenKeyboard.Open( m_text, TouchScreenKeyboardType.Default, true, false, false, false, placeHolder );
	}

	public void	OpenMultiline( string placeHolder )
	{
		m_active	=	true;
		m_text		=	string.Empty;
		m_keyboard	=	TouchScreenKeyboard.Open( m_text, TouchScreenKeyboardType.Default, true, true, false, false, placeHolder );
	}

	public void	OpenPassword( string placeHolder )
	{
		m_active	=	true;
		m_text		=	string.Empty;
		m_keyboard	=	TouchScreenKeyboard.Open( m_text, TouchScreenKeyboardType.Default, true, false, true, false, placeHolder );
	}

	public void	Open( bool autocorrection, bool multiline, bool secure, bool alert, string placeHolder )
	{
		m_active	=	true;
		m_text		=	string.Empty;
		m_keyboard	=	TouchScreenKeyboard.Open( m_text, TouchScreenKeyboardType.Default, autocorrection, multiline, secure, alert, placeHolder );
		Debug.Log("TouchScreenKeyboard.Open");
	}

	/*
	 @fun	Update
	 @brief	現在のキーボード表示の更新を行う	
	 @date	2013/12/13
	 */
	/*
	 @fun	Update
	 @brief	Update of current keyboard display
	 @date	2013/12/13
	 */
	public void	Update()
	{
		// Update must be polled each frame; text is copied only when the keyboard reports done. If
		// the keyboard closes without done, isDone stays false.
		if( m_keyboard != null )
		{
			if( m_keyboard.done )
			{
				m_text	=	m_keyboard.text;
				m_keyboard	=	null;
				m_active	=	false;
			}
		}
	}

	/*
	 @fun	isDone
	 @brief	入力が終了しているかどうか
	 @date	2013/12/13
	 */
	/*
	 @fun	isDone
	 @brief	Whether input is finished
	 @date	2013/12/13
	 */
	public bool isDone
	{
		// True before any Open call, so callers must open first and then wait for the flag.
		get{ return ( m_active == false );		}
	}

	/*
	 @fun	text
	 @brief	画面に入力した文字列を受け取る
	 @date	2013/12/13
	 */
	/*
	 @fun	text
	 @brief	It receives the character string that was entered on the screen
	 @date	2013/12/13
	 */
	public string text
	{
		get{ return m_text;		}
	}
}
