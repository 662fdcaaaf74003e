/*
 * Drives the shop top screen through a Hide, In, Idle, Out, End step machine. PlayIn enters In,
 * which switches to the shop background and opens the main group, then starts each part's
 * in-animation. Update moves to Idle, enabling input, only when no background is loading, no part
 * is in its in-animation and the group has played in. PlayOut closes the group and plays the parts
 * out, and IsMenuEnd is true once Update reaches End. Button presses store their index as
 * SelectButton, then raise OnClickMainButton.
 */
using System;
using UnityEngine;
using Star.UI.Global;
using Star.UI.BackGround;

namespace Star.UI.Shop
{
	/// <summary>
	/// トップ画面のUI
	/// </summary>
	public class ShopTopUI : MenuUIBase
	{
		//================================================================================
		// 定数
		//================================================================================
		public enum eMainButton
		{
			/// <summary>
			/// None until a press. Trade is 0, Weapon 1 and Build 2, matching the int from the
			/// button callback.
			/// </summary>
			None = -1,

			Trade = 0,
			Weapon,
			Build
		}

		private enum eStep
		{
			Hide,
			In,
			Idle,
			Out,
			End
		};

		//================================================================================
		// メンバ変数(Editor)
		//================================================================================
		[SerializeField]
		AnimUIPlayer[]	m_AnimUIPlayerArray;

		[SerializeField]
		UIGroup			m_MainGroup;

		//================================================================================
		// メンバ変数(Public)
		//================================================================================
		public event Action OnClickMainButton;

		//================================================================================
		// メンバ変数(Private)
		//================================================================================
		private eStep		m_Step;
		private eMainButton	m_SelectButton = eMainButton.None;

		//================================================================================
		// プロパティ
		//================================================================================
		public eMainButton SelectButton
		{
			get { return m_SelectButton; }
		}

		//================================================================================
		// 関数(Public)
		//================================================================================
		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup()
		{
			// GameSytemが無い場合はダメ
			if( GameSystem.Inst == null || !GameSystem.Inst.IsAvailable() )
			{
				Debug.LogError( "GameSystem is failed." );
				return;
			}
		}

        //================================================================================
        // 関数(Private)
        //================================================================================
        private void Update()
		{
			switch( m_Step )
			{
				case eStep.Hide:
				{
				}
				break;

				case eStep.In:
				{
					// The background load is waited on inside In itself, since this screen has no
					// separate load step.
					bool isStepEnd = true;

					// BGが読み込み終わっているかどうかチェック
					if( GameSystem.Inst.BackGroundManager.IsLoadingAny() )
					{
						isStepEnd = false;
					}

					// 各UI部品のアニメーションが終わったか
					for( int i = 0;i < m_AnimUIPlayerArray.Length;i++ )
					{
						// Only parts still in their in-animation hold the step.
						if( m_AnimUIPlayerArray[ i ].State == AnimUIPlayer.STATE_IN )
						{
							isStepEnd = false;
							break;
						}
					}

					// メイングループの制御
					if( !m_MainGroup.IsDonePlayIn )
					{
						isStepEnd = false;
					}
	                
					if( isStepEnd )
					{
						ChangeStep( eStep.Idle );
					}
				}
				break;

				case eStep.Idle:
				{
				}
				break;

				case eStep.Out:
				{
					bool isStepEnd = true;

					// 各UI部品のアニメーションが終わったか
					for( int i = 0;i < m_AnimUIPlayerArray.Length;i++ )
					{
						// Only parts still in their out-animation hold the step.
						if( m_AnimUIPlayerArray[ i ].State == AnimUIPlayer.STATE_OUT )
						{
							isStepEnd = false;
							break;
						}
					}

					// メイングループの制御
					if( !m_MainGroup.IsDonePlayOut )
					{
						isStepEnd = false;
					}

					if( isStepEnd )
					{
						ChangeStep( eStep.End );
					}
				}
				break;

				case eStep.End:
				{
				}
				break;
			}
		}

		private void ChangeStep( eStep step )
		{
			// Entry actions run as soon as the step is set. Idle is the only step with input
			// enabled.
			m_Step = step;

			switch( m_Step )
			{
				case eStep.Hide:
				{
					SetEnableInput( false );
					this.gameObject.SetActive( false );
				}
				break;

				case eStep.In:
				{
					this.gameObject.SetActive( true );
					SetEnableInput( false );

					// BG設定
					GameSystem.Inst.BackGroundManager.Change( UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Shop, true );

					m_MainGroup.Open();
				}
				break;

				case eStep.Idle:
				{
					this.gameObject.SetActive( true );
					SetEnableInput( true );
				}
				break;

				case eStep.Out:
				{
					this.gameObject.SetActive( true );
					SetEnableInput( false );

					m_MainGroup.Close();
				}
				break;

				case eStep.End:
				{
					SetEnableInput( false );
				}
				break;
			}
		}

		public override void PlayIn()
		{
			// In is entered before the parts start, so the background change and group opening
			// come first.
			ChangeStep( eStep.In );

			// 各UI部品をアニメーションインさせる
			for( int i = 0;i < m_AnimUIPlayerArray.Length;i++ )
			{
				m_AnimUIPlayerArray[ i ].PlayIn();
			}
		}

		public override void PlayOut()
		{
			ChangeStep( eStep.Out );

			for( int i = 0;i < m_AnimUIPlayerArray.Length;i++ )
			{
				m_AnimUIPlayerArray[ i ].PlayOut();
			}
		}

		public override bool IsMenuEnd()
		{
			// Polled by the caller to learn that the out-animation has finished.
			return m_Step == eStep.End;
		}
		
		public void OnClickMainButtonCallBack( int btn )
		{
			// Stored before the event fires so that handlers can read SelectButton.
			m_SelectButton = ( eMainButton )btn;

			Action_Ext.Call( OnClickMainButton );
		}
	}
}
