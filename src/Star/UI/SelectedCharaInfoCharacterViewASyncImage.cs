/*
 * Base for character views that show an image loaded asynchronously through an ASyncImageAdapter,
 * which the subclass supplies during Setup. Each override first checks the view's state and
 * returns early outside the allowed states. It then drives the adapter or its AnimUIPlayer before
 * deferring to the base class. IsPreparing reports loading until the adapter says the image is
 * done.
 */
using UnityEngine;
using UnityEngine.UI;
using Star.UI;

namespace Star.UI
{
	/// <summary>
	/// 選択したキャラのASyncImage表示処理(抽象クラス)
	/// </summary>
	public  abstract class SelectedCharaInfoCharacterViewASyncImage : SelectedCharaInfoCharacterViewBase
	{
		#region プロパティ

		protected ASyncImageAdapter m_ASyncImage; //!< キャライメージ

		protected AnimUIPlayer m_AnimPlayer; // !< イメージアニメーション

		#endregion

		/// <summary>
		/// ASyncImageの画像を生成処理を外部に委譲する
		/// </summary>
		/// <returns></returns>
		protected abstract ASyncImageAdapter CreateASyncImageAdapter();

		#region 処理

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Setup()
		{
			base.Setup();
			// Created after the base setup, so the adapter exists before RequestLoad or PlayIn
			// uses it.
			m_ASyncImage = CreateASyncImageAdapter();
		}

		/// <summary>
		/// 破棄処理
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();

			ASyncImageAdapter img = this.GetASyncImageAdapter();
			if( img != null )
			{
				img.Destroy();
			}
		}

		/// <summary>
		/// 必要なデータをロードするようにリクエスト
		/// </summary>
		/// <param name="charaID"></param>
		/// <param name="weaponID"></param>
		/// <param name="toStateAutomaticallyAdvance"></param>
		public override void RequestLoad( int charaID, int weaponID, eState toStateAutomaticallyAdvance = eState.Idle)
		{
			eState state = this.GetState();
			if(       state != eState.Wait
			       && state != eState.Prepared ) {
				return;
			}

			// Drops the previous image's player so that PlayIn fetches the one from the newly
			// applied image.
			m_AnimPlayer = null;
			
			ASyncImageAdapter img = this.GetASyncImageAdapter();
			if( img != null ) {
				// Starts loading the image for this character and weapon; IsPreparing stays true
				// until the load finishes.
				img.Apply( charaID, weaponID );
			}

			base.RequestLoad( charaID, weaponID, toStateAutomaticallyAdvance);
		}

		/// <summary>
		/// 登場演出を再生開始
		/// @note いわゆるIN
		/// </summary>
		public override void PlayIn( eState toStateAutomaticallyAdvance = eState.Idle )
		{
			// Accepted in Prepare or Prepared. The player is fetched lazily here because it comes
			// from the loaded image.
			if(       GetState() != eState.Prepare 
				   && GetState() != eState.Prepared ){
				return;
			}
			
			if( m_AnimPlayer == null ){
				ASyncImageAdapter img = this.GetASyncImageAdapter();
				if( img != null ){
					m_AnimPlayer = img.GetAnimUIPlayer();
				}
			}
			
			if( m_AnimPlayer != null ){
				m_AnimPlayer.PlayIn();
			}
		
			base.PlayIn( toStateAutomaticallyAdvance );
		}

		/// <summary>
		/// 退場演出を再生開始
		/// </summary>
		/// <param name="toStateAutomaticallyAdvance"></param>
		public override void PlayOut( eState toStateAutomaticallyAdvance = eState.Wait )
		{
			if( GetState() != eState.Idle ) {
				return;
			}

			if( m_AnimPlayer != null ) {
				m_AnimPlayer.PlayOut();
			}
			
			base.PlayOut( toStateAutomaticallyAdvance );
		}

		public override void FinishWait()
		{
			if( this.GetState() != eState.Out ) {
				return;
			}

			base.FinishWait();
		}

		public override bool IsPreparing()
		{
			ASyncImageAdapter img = this.GetASyncImageAdapter();
			if( img == null ) {
				// A missing adapter counts as ready, so it never holds up the controller's PlayIn.
				return false;
			}

			return !img.IsDoneLoad();
		}

		public override bool IsAnimStateIn()
		{
			return(this.GetState() == eState.In
				  && this.GetAnimState() == 1 );
		}	
		
		public override bool IsAnimStateOut()
		{
			return(this.GetState() == eState.Out
				  && this.GetAnimState() == 3 );
		}	
		
		public int GetAnimState()
		{
			if( m_AnimPlayer != null )
			{
				return m_AnimPlayer.State;
			}
			
			// Returns -1 when no player exists, so IsAnimStateIn and IsAnimStateOut both return
			// false.
			return -1;
		}
		#endregion

		protected ASyncImageAdapter GetASyncImageAdapter()
		{
			return m_ASyncImage;
		}
	}
}
