/*
 * Animates the mesh colors of every MsbObjectHandler under a model. Each object's own color is
 * captured at construction and multiplied by a color interpolated between a base and a target.
 * Step 0 ramps from base to target over m_MaxTime; steps 1 and 2 then bounce between the two
 * without end. SetEndStep moves to step 3, which ramps back down and then restores the captured
 * colors and returns false.
 */
using UnityEngine;

namespace Star
{
	/**
	 * 	サンプルアクションクラス
	 * 	カラーを変化させる
	 */
	public class RoomPartsTweenColor : IRoomPartsAction
	{
		/// <summary>
		/// Per-handler snapshot: the object count and each object's original color, used as
		/// multipliers and as restore values.
		/// </summary>
		struct ModelHandle
		{
			public MsbHandler			m_Handle;
			public int					m_Num;
			public Color[]				m_Color;
		}
		private ModelHandle[] m_MsbHandle;
		private Color m_Base;			//	最初の色･透明度を保存
		private Color m_Target;			//	変えたい色･透明度
		/// <summary>
		/// Starts at 0 by default; only SetEndStep jumps to 3.
		/// </summary>
		private byte m_Step;			//	ステップ数
		private float m_Time;			//	変化にかかる時間
		private float m_MaxTime;		//	変化にかかる時間（カウント用）

		/**
		 * 	構築処理
		 * 
		 * 	prender	:	対象モデルオブジェクト
		 * 	fincolor	:	モデルカラーの最初の値
		 * 	foutcolor	:	モデルカラーの変更値
		 * 	ftime	:	スカラーを変えるにかかる時間
		 * 
		 * 	モデルの色を切り替えるアクションを生成
		 * 	ハンドラには主にウォークスルースプリクト類が入ります
		 */
		public RoomPartsTweenColor( GameObject prender , Color fincolor , Color foutcolor , float ftime )
		{
			m_Time = 0.0f;
			m_MaxTime = ftime;
			m_Base = fincolor;
			m_Target = foutcolor;

			MsbHandler[]	handlectrl = prender.GetComponentsInChildren<MsbHandler>();
			m_MsbHandle = new ModelHandle[handlectrl.Length];
			for ( int i=0;i<handlectrl.Length;i++ ) {
				m_MsbHandle[i].m_Handle = handlectrl[i];
				int j,max;
				MsbObjectHandler	objhandle;

				m_MsbHandle[i].m_Num = max = handlectrl[i].GetMsbObjectHandlerNum();
				m_MsbHandle[i].m_Color = new Color[max];
				for ( j=0;j<max;j++ ) {
					objhandle = handlectrl[i].GetMsbObjectHandler(j);
					m_MsbHandle[i].m_Color[j] = objhandle.GetWork().m_MeshColor;
				}
			}
			m_Active = true;
		}

		/**
		 *	色の設定変更
		 */
		public void ChangeColor( Color fin , Color fout )
		{
			// Takes effect on the next update without resetting the time or step.
			m_Base = fin;
			m_Target = fout;
		}

		/**
		 *	終了命令
		 * 
		 */
		public void SetEndStep()
		{
			// Step 3 counts down from the current time, so the closing fade lasts at most
			// m_MaxTime.
			m_Step = 3;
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
			Color color = new Color( 1.0f , 1.0f , 1.0f );

			switch ( m_Step ) {
				/**
				 * 	一定時間たったら次にレベル下げるステップに変更
				 */
			case 0:
				m_Time += Time.deltaTime;
				if ( m_Time >= m_MaxTime ) {
					// Reflects the overshoot to keep motion continuous: with max 1 and time 1.02
					// the time becomes 0.98.
					m_Time = m_MaxTime - ( m_Time - m_MaxTime );
					m_Step = 1;
				}
				break;
			case 1:
				m_Time -= Time.deltaTime;
				if ( m_Time <= 0.0f ) {
					// Reflects below zero the same way: -0.03 becomes 0.03.
					m_Time = -m_Time;
					m_Step = 2;
				}
				break;
			case 2:
				m_Time += Time.deltaTime;
				if ( m_Time >= m_MaxTime ) {
					m_Time = m_MaxTime - ( m_Time - m_MaxTime );
					m_Step = 1;
				}
				break;
			case 3:
				m_Time -= Time.deltaTime;
				if ( m_Time <= 0.0f ) {
					m_Time = m_MaxTime;
					// Once inactive, BackModelColor restores the captured colors instead of the
					// base-scaled ones.
					m_Active = false;
				}
				break;
			}

			if ( m_Active ) {
				rate = m_Time / m_MaxTime;
				// Halfway through, a white target and black base give mid-grey, which then scales
				// each captured color.
				color = ( m_Target - m_Base) * rate + m_Base;
				this.UpModelColor( color );
			} else {
				this.BackModelColor();
			}

			return m_Active;
		}

		private void UpModelColor( Color fcolor )
		{
			int i , j;

			for ( i=0;i<m_MsbHandle.Length;i++ ) {
				int max = m_MsbHandle[i].m_Num;
				for ( j=0;j<max;j++ ) {
					MsbObjectHandler	objhandle = m_MsbHandle[i].m_Handle.GetMsbObjectHandler(j);
					// Color multiplication is per channel, so a white result keeps the original
					// color.
					objhandle.GetWork().m_MeshColor = fcolor * m_MsbHandle[i].m_Color[j];

				}
			}
		}

		private void BackModelColor()
		{
			int i , j;

			for ( i=0;i<m_MsbHandle.Length;i++ ) {
				int max = m_MsbHandle[i].m_Num;
				for ( j=0;j<max;j++ ) {
					MsbObjectHandler	objhandle = m_MsbHandle[i].m_Handle.GetMsbObjectHandler(j);
					objhandle.GetWork().m_MeshColor = m_MsbHandle[i].m_Color[j];

				}
			}
		}
	}
}
