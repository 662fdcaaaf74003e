/*
 * Holds the screen size and the largest centred rectangle of the base aspect that fits inside it.
 * Every Instance access recomputes both from the current Screen size, so callers always see
 * resizes and rotations.
 */
using UnityEngine;

///////////////////////////////////
/// 画面の大きさと、基準アスペクト(1334x750)を保って画面に収めた領域
public class GameScreen {

	public class ScreenSpace {
		// 画面全体の大きさ
		public Vector2 size;
		// 基準アスペクトの領域の左上位置
		public Vector2 fixedAspectPos;
		// 基準アスペクトの領域の大きさ
		public Vector2 fixedAspectSize;
	}

	const float BASE_WIDTH = 1334.0f;
	const float BASE_HEIGHT = 750.0f;

	static GameScreen	m_Instance = null;

	public ScreenSpace	screenSpace = new ScreenSpace();

	// インスタンスを取得する(その時の画面サイズで計算し直す)
	//////////////////////////////////////
	static public GameScreen Instance
	{
		get {
			if( m_Instance == null )
			{
				m_Instance = new GameScreen();
			}
			m_Instance.Calc();
			return m_Instance;
		}
	}

	void Calc()
	{
		screenSpace.size = new Vector2( Screen.width, Screen.height );
		// The smaller scale wins so the rectangle fits both ways; a 2436x1125 screen gives
		// min(1.826, 1.5) = 1.5, a 2001x1125 rectangle placed at (217.5, 0).
		float scale = Mathf.Min( screenSpace.size.x / BASE_WIDTH, screenSpace.size.y / BASE_HEIGHT );
		screenSpace.fixedAspectSize = new Vector2( BASE_WIDTH * scale, BASE_HEIGHT * scale );
		screenSpace.fixedAspectPos = ( screenSpace.size - screenSpace.fixedAspectSize ) * 0.5f;
	}
}
