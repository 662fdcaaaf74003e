/*
 * Fades the "_Color" of every Renderer under a target object in a straight line from a start color
 * to an end color over a set time, one step per PartsUpdate call. PartsUpdate returns false once
 * the end color is reached.
 */
using UnityEngine;

namespace Star
{
	public class RoomPartsSpMdlFade : IRoomPartsAction
	{
		private Renderer[] m_Render;
		private Color m_Base;			//	最初の色･透明度を保存
		private Color m_Target;			//	変えたい色･透明度
		private float m_Time;			//	変化にかかる時間
		private float m_MaxTime;		//	変化にかかる時間（カウント用）

		/**
		 * 	構築処理
		 * 
		 * 	ptarget	:	対象モデルオブジェクト
		 * 	fincolor	:	モデルカラーの最初の値
		 * 	foutcolor	:	モデルカラーの変更値
		 * 	ftime	:	スカラーを変えるにかかる時間
		 * 
		 * 	モデルの色を切り替えるアクションを生成
		 * 	ハンドラには主にウォークスルースプリクト類が入ります
		 */
		public RoomPartsSpMdlFade( GameObject ptarget , Color fincolor , Color foutcolor , float ftime )
		{
			m_Time = 0.0f;
			m_MaxTime = ftime;
			m_Base = fincolor;
			m_Target = foutcolor;

			// Renderer.material gives each renderer its own material instance, so the fade does
			// not touch shared materials.
			m_Render = ptarget.GetComponentsInChildren<Renderer>();
			// Applies the start color at once, so the object shows it before the first update.
			this.UpModelColor( m_Base );
			m_Active = true;
		}

		/**
		 * 	パーツをアップデートする
		 * 
		 * 	精製と同時にm_Activeをonにして毎フレームアップデートする。
		 * 	それをfalseにすると削除される。
		 * 
		 * 	毎フレーム実行してほしいアクションは
		 * 	それぞれを読み込むほうでStartを呼んであげていない限りここに記述してください
		 */
		public override bool PartsUpdate()
		{
			float rate = 0.0f;
			Color color = m_Target;

			m_Time += Time.deltaTime;

			// With ftime 2, the rate is 0.25 after 0.5 s; a time of 0 or less finishes on the
			// first update and snaps to the target.
			if ( m_Time >= m_MaxTime ) {
				m_Time = m_MaxTime;
				m_Active = false;
				this.UpModelColor( color );
				m_Render = null;
			} else {
				rate = m_Time / m_MaxTime;
				color = ( m_Target - m_Base) * rate + m_Base;
				this.UpModelColor( color );
			}

			return m_Active;
		}

		public void UpModelColor( Color fcolor )
		{
			int i , max;

			max = m_Render.Length;
			for ( i=0;i<max;i++ ) {
				m_Render[i].material.SetColor("_Color", fcolor );
			}
		}
	}
}
