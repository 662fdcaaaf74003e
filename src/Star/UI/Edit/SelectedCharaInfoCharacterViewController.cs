/*
 * Groups four character views (model area, illustration, bust image and face icon) under one
 * controller that loads them for a chosen character and plays their in and out animations
 * together. Setup builds the pair array in eViewType order and hides each view. A load request
 * stores the character data and per-view flags, then starts PlayOut. Update watches the aggregate
 * state that GetState derives from all views; once it is Wait or Prepared while data is stored,
 * RequestLoadAll sends loads to the flagged views, shows them, hides the rest and clears the
 * stored request. PlayIn and FinishIn advance the views only after none is still loading or still
 * reporting its in animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Star.UI;

namespace Star.UI.Edit
{
	using eState = SelectedCharaInfoCharacterViewBase.eState;

	/// <summary>
	/// 選択したキャラのパーツを包含するためのマネージャ
	/// </summary>
	public class SelectedCharaInfoCharacterViewController : MonoBehaviour
	{
		[SerializeField]
		private Image m_ViewFrame; // !< 隠し表示されている状態の顔枠

		[SerializeField]
		SelectedCharaInfoModelArea m_ModelArea = null;
		[SerializeField]
		private SelectedCharaInfoCharacterIllust m_CharacterIllust = null;
		[SerializeField]
		private SelectedCharaInfoCharacterBustImage m_BustImage = null;
		[SerializeField]
		private SelectedCharaInfoCharacterIcon m_CharacterIcon = null;

		/// <summary>
		/// Pending request data. RequestLoadAll uses only one source per request, in this order of
		/// priority: m_Ewcdc, then m_Cdc, then m_CharaID and m_WeaponID. ResetNextRequestFlags
		/// clears all of them.
		/// </summary>
		private EquipWeaponCharacterDataController m_Ewcdc = null; // !< 持ち主のデータ
		private CharacterDataController m_Cdc = null; // !< 持ち主のデータ

		/// <summary>
		/// -1 means no character ID request is stored; Update treats any other value as a pending
		/// request.
		/// </summary>
		private int m_CharaID = -1; //!< キャラクターID
		private int m_WeaponID = -1; //!< 武器ID


		/// <summary>
		/// Indexed by eViewType value. It stays null until Setup runs, and the public methods that
		/// check it fall back to Invalid or return early while it is null.
		/// </summary>
		private ViewRequestFlagPair[] m_ViewRequestFlagPairs = null;


		/// <summary>
		/// Chooses the state each view moves to on its own after loading: true gives Idle, false
		/// gives Wait.
		/// </summary>
		private bool m_AutomaticStateAdvance = false; //!< ステートを自動で進めるか

		#region プロパティ

		/// <summary>
		/// 見た目ビューの種類
		/// </summary>
		public enum eViewType
		{
			/// <summary>
			/// Begin and Model share 0, so eViewType.Begin addresses the model area. End equals the
			/// pair count, so the bounds check in GetViewRequestFlagPair rejects it.
			/// </summary>
			Begin = 0, //!< 開始
			Model = 0, //!< モデル ※非推奨(意味わからん)
			Illust = 1, //!< イラスト
			Bust = 2,  //!< バスト
			Icon = 3,  //!< 顔アイコン
			End = 4,   //!< 終了
		}


		/// <summary>
		/// 上記の表示とリクエストのフラグ情報のペア情報
		/// </summary>
		class ViewRequestFlagPair
		{
			/// <summary>
			/// m_NextRequestFlag marks this view to be loaded and shown at the next RequestLoadAll;
			/// views left unflagged are hidden there.
			/// </summary>
			public SelectedCharaInfoCharacterViewBase m_CharaView;
			public bool m_NextRequestFlag;

			public ViewRequestFlagPair()
			{
				m_CharaView = null;
				m_NextRequestFlag = false;
			}

			public ViewRequestFlagPair( SelectedCharaInfoCharacterViewBase charaView )
			{
				m_CharaView = charaView;
				m_NextRequestFlag = false;
			}
		}
		#endregion

		#region ライフサイクル
		// =========================================================
		//ここからライフサイクル関係
		// =========================================================
		/// <summary>
		/// 初期化
		/// </summary>
		public void Setup()
		{
			// The order must match the eViewType values, because views are looked up by casting
			// the enum to an array index.
			m_ViewRequestFlagPairs = new ViewRequestFlagPair[]{
				new ViewRequestFlagPair( m_ModelArea ),       // eViewType.Model
				new ViewRequestFlagPair( m_CharacterIllust ), // eViewType.Illust
				new ViewRequestFlagPair( m_BustImage ),       // eViewType.Bust
				new ViewRequestFlagPair( m_CharacterIcon ),   // eViewType.Icon
			};
			
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ )
			{
				SelectedCharaInfoCharacterViewBase charaView = GetView( i );
				
				// A missing serialized view leaves a null entry; the loops skip it and GetState
				// does not count it.
				if( charaView != null ) {
					charaView.Setup();
					charaView.gameObject.SetActive( false );
				}
			}

			// Clears any pending request so the controller starts with no data. The group state is
			// then derived from the views' own states after their Setup.
			ResetNextRequestFlags();

			//ステートを更新
			this.SetState( SelectedCharaInfoCharacterViewBase.eState.Wait );

		}
		
		/// <summary>
		/// 破棄処理
		/// </summary>
		public void Destroy()
		{
			// Forwards destruction to each existing view; the controller's own fields are left as
			// they are.
			if( m_ViewRequestFlagPairs != null )
			{
				for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ )
				{
					if( m_ViewRequestFlagPairs[i] != null
					   && m_ViewRequestFlagPairs[i].m_CharaView != null )
					{
						m_ViewRequestFlagPairs[i].m_CharaView.Destroy();
					}
				}
			}
		}

	
		void Update()
		{
			// Before Setup there is nothing to poll.
			if( m_ViewRequestFlagPairs == null) {
				return;
			}

			// Polling the aggregate state lets a request made during an out animation wait until
			// all views have settled into Wait or Prepared before anything loads.
			switch( this.GetState() ) {
				case SelectedCharaInfoCharacterViewBase.eState.Wait: // フラグ反映
				case SelectedCharaInfoCharacterViewBase.eState.Prepared: // データを反映
				{
					// Any stored request data counts as pending. RequestLoadAll clears it after
					// sending, so this fires once per request rather than on every frame.
					if( m_Ewcdc != null
					   || m_Cdc != null
					   || m_CharaID != -1 )
					{
						this.RequestLoadAll();
					}
				} break;
			}
		}
		#endregion

		#region 外部からの入出

		/// <summary>
		/// 登場演出を再生開始
		/// </summary>
		/// <param name="autoIdle"></param>
		public virtual void PlayIn( bool autoIdle, EquipWeaponCharacterDataController ewcdc, eViewType[] viewTypes ){

			// In Wait no load is in flight, so the data is queued through RequestLoadView. In any
			// other state the call only tries to play the in animation, and the passed data and
			// viewTypes go unused.
			if( this.GetState() == SelectedCharaInfoCharacterViewBase.eState.Wait ) {
				// stateがWaitの時はリクエストを送らないので送ってやる
				this.RequestLoadView( viewTypes, ewcdc );
			}else{
				this.PlayIn( autoIdle );
			}
		}

		/// <summary>
		/// 登場演出を再生開始
		/// </summary>
		public virtual void PlayIn( bool autoIdle, CharacterDataController cdc, eViewType[] viewTypes ){
			
			if( this.GetState() == SelectedCharaInfoCharacterViewBase.eState.Wait ) {
				// stateがWaitの時はリクエストを送らないので送ってやる
				this.RequestLoadView( viewTypes, cdc );
			}else{
				this.PlayIn( autoIdle );
			}
		}

		public virtual void PlayIn( bool autoIdle = true )
		{
			// autoIdle picks the state each view advances to after its in animation: Idle when
			// true, Wait when false.
			this.PlayIn( autoIdle?eState.Idle:eState.Wait );
		}

		public virtual void PlayIn( SelectedCharaInfoCharacterViewBase.eState toStateAutomaticallyAdvance )
		{
			if( m_ViewRequestFlagPairs == null ) {
				this.SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}

			// Runs only once RequestLoadAll has moved the group to Prepare. It can be called
			// repeatedly, because it returns without effect until every view reports its content
			// loaded.
			if( this.GetState() != SelectedCharaInfoCharacterViewBase.eState.Prepare )
				return;
			
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ )
			{
				if( m_ViewRequestFlagPairs[i] != null
					&& m_ViewRequestFlagPairs[i].m_CharaView != null
				    && m_ViewRequestFlagPairs[i].m_CharaView.IsPreparing()){
					
					//一つでもInしていないやつがいたら、待機。
					return;
				}
			}
			
			// All views start together only after the loop above found none still preparing, so
			// the pieces appear in sync.
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ )
			{
				if( m_ViewRequestFlagPairs[i] != null
					&& m_ViewRequestFlagPairs[i].m_CharaView != null )
				{
					m_ViewRequestFlagPairs[i].m_CharaView.PlayIn( toStateAutomaticallyAdvance);
				}
			}
		}
		
		public virtual void FinishIn(){

			if( m_ViewRequestFlagPairs == null ) {
				this.SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}

			// Like PlayIn, this waits on all views. It returns early while any view still reports
			// IsAnimStateIn, and forwards FinishIn only once none does.
			if( this.GetState() != SelectedCharaInfoCharacterViewBase.eState.In ) {
				return;
			}

			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ ) {
				if( m_ViewRequestFlagPairs[i] != null
				   && m_ViewRequestFlagPairs[i].m_CharaView != null
				   && m_ViewRequestFlagPairs[i].m_CharaView.IsAnimStateIn() ) {

					//一つでもInしていないやつがいたら、待機。
					return;
				}
			}

			for(int i = 0; i < m_ViewRequestFlagPairs.Length; i++) {
				if( m_ViewRequestFlagPairs[i] != null
				   && m_ViewRequestFlagPairs[i].m_CharaView != null ) {
					m_ViewRequestFlagPairs[i].m_CharaView.FinishIn();
				}
			}
		}

		/// <summary>
		/// 退場演出を再生開始
		/// </summary>
		public void PlayOut(){
			
			if( m_ViewRequestFlagPairs == null ) {
				this.SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}
			
			// The out animation starts only from Idle. From other states this does nothing, so
			// RequestLoadView issued in Wait just stores the request and leaves Update to send it.
			if( this.GetState() != eState.Idle ) {
				return;
			}
			
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ )
			{
				if( m_ViewRequestFlagPairs[i] != null
				   && m_ViewRequestFlagPairs[i].m_CharaView != null )
				{
					// Every view receives eState.Num as its target state for the out animation.
					m_ViewRequestFlagPairs[i].m_CharaView.PlayOut( SelectedCharaInfoCharacterViewBase.eState.Num);
				}
			}

			//ステートを更新
			this.SetState( SelectedCharaInfoCharacterViewBase.eState.Out );
		}		

		#endregion

		#region 複数のビューをおさめていてそれらの状態を一括で調べるため処理

		/// <summary>
		/// 自身のステートを取得
		/// @note 個別に登録しているキャラの
		/// </summary>
		/// <returns></returns>
		public SelectedCharaInfoCharacterViewBase.eState GetState()		{

			// Aggregate state: counts how many non-null views are in each state, then picks one
			// state to represent them all.
			if( m_ViewRequestFlagPairs == null ) {
				return SelectedCharaInfoCharacterViewBase.eState.Invalid;
			}

			int[] elementNum = new int[(int)eState.Num];

			//　@note それぞれのステートの登録数を調べるため配列の初期化
			for( int i = 0; i < elementNum.Length; i++ ) {
				elementNum[i] = 0;
			}

			//カウント取る
			int pairNum = 0;
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ ) {
				SelectedCharaInfoCharacterViewBase view = this.GetView( i );
				if( view != null ) {

					//登録数をカウント
					pairNum += 1;

					elementNum[(int)view.GetState()] += 1;
				}
			}

			//ステートを算出。
			eState state = eState.Invalid;

			// @note Wait判定
			{
				// Takes the state right after Invalid (the Wait check). If every counted view is
				// in it, or no view was counted at all, that state is returned; otherwise those
				// views drop out of pairNum.
				int noNum = 0;

				state++;
				noNum = elementNum[(int)state];
				if( pairNum <= noNum ) {
					return state;
				}
				pairNum -= noNum;
			}		

			// @note Prepared判定
			{
				//Prepared
				state = eState.Prepared;
				// If all remaining views are Prepared, the group is Prepared. Example: with 2 Wait
				// and 2 Prepared out of 4, pairNum is 2 after the Wait step, and 2 <= 2 returns
				// Prepared.
				int noNum = elementNum[(int)state];
				if( pairNum <= noNum ) {
					return state;
				}
				pairNum -= noNum;
			}

			// For the rest, states are walked from the highest value down, skipping Wait and
			// Prepared and subtracting each count. pairNum reaches zero at the lowest-valued state
			// any remaining view is in, and that state is returned. Example: 4 views, 1 in Wait, 2
			// in a state valued 5 and 1 in a state valued 3. After the Wait step pairNum is 3 and
			// Prepared does not match; subtracting 2 at value 5 leaves 1, and subtracting 1 at
			// value 3 leaves 0, so the state valued 3 is returned.
			for( int i = (int)eState.Num - 1; 0 <= i; i-- ) {

				state = (eState)i;
				if( state == eState.Wait || state == eState.Prepared ) {
					continue;
				}

				int num = elementNum[i];
				pairNum -= num;
				if( pairNum <= 0 ) {
					return state;
				}
			}

			return eState.Invalid;
		}

		#endregion

		#region SetState

		protected void SetState( eState state )
		{
		}
		#endregion

		/// <summary>
		/// Viewのステートを取得する処理
		/// </summary>
		/// <param name="viewType"></param>
		/// <returns></returns>
		public eState GetViewState( eViewType viewType )
		{
			// An out-of-range type (including End) and a missing view both give null and are
			// reported as Invalid.
			SelectedCharaInfoCharacterViewBase view = this.GetView( viewType );
			if( view == null ) {
				return eState.Invalid;
			}

			return view.GetState();
		}

		/// <summary>
		/// モデルエリアのステートを取得する処理
		/// </summary>
		/// <returns></returns>
		public eState GetModelAreaState()
		{
			// Begin shares value 0 with Model, so this reads the model area.
			return this.GetViewState( eViewType.Begin );
		}

		/// <summary>
		/// キャラクターイラストのステートを取得する処理
		/// </summary>
		/// <returns></returns>
		public eState GetCharacterIllustState()
		{
			return this.GetViewState( eViewType.Illust );
		}

		/// <summary>
		/// ViewRequestFlagPairを取得する処理
		/// </summary>
		/// <param name="viewType"></param>
		/// <returns></returns>
		private ViewRequestFlagPair GetViewRequestFlagPair( eViewType viewType )
		{
			return GetViewRequestFlagPair( (int)viewType );
		}
		private ViewRequestFlagPair GetViewRequestFlagPair( int nViewType )
		{
			if( m_ViewRequestFlagPairs == null ) {
				return null;
			}

			// The index comes straight from the enum value; negative or too-large values give null
			// instead of throwing.
			int index = nViewType;
			if( index < 0 ||
				m_ViewRequestFlagPairs.Length <= index  ) {

				return null;
			}

			return m_ViewRequestFlagPairs[index];
		}

		/// <summary>
		/// SelectedCharaInfoCharacterViewBaseを取得する処理
		/// </summary>
		/// <param name="viewType"></param>
		/// <returns></returns>
		private SelectedCharaInfoCharacterViewBase GetView( eViewType viewType )
		{
			return GetView( (int)viewType );
		}
		private SelectedCharaInfoCharacterViewBase GetView( int nViewType )
		{
			ViewRequestFlagPair v = GetViewRequestFlagPair( nViewType );
			if( v == null ) {
				return null;
			}

			return v.m_CharaView;
		}

		#region データを受け取って反映

		#region モデルのデータ取得(おそらく不要)

		[Obsolete]
		public void RequestLoadModelOnly( EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true )
		{
			// Passes the equipped weapon ID along with the character ID.
			this.RequestLoadModelOnly( partyMember.GetCharaId(), partyMember.GetWeaponId(), automaticDisplay );
		}

		[Obsolete]
		public void RequestLoadModelOnly( long charaMngID, bool automaticDisplay = true )
		{
			//キャラ情報を取得する
			UserCharacterData data = GameSystem.Inst.UserDataMng.GetUserCharaData( charaMngID );
			
			//武器を決める
			int weaponID = -1;
			UserWeaponData weapoData = null;
			
			if( weapoData != null ) {
				weaponID = weapoData.Param.WeaponID;
			} else { //所持していないなら、固有武器かな。
				WeaponParam param = new WeaponParam();
				CharacterUtility.SetupDefaultWeaponParam( param, data.Param.ClassType );
				weaponID = param.WeaponID;
			}
			
			this.RequestLoadModelOnly( data.Param.CharaID, weaponID, automaticDisplay );
		}
		
		[Obsolete]
		public void RequestLoadModelOnly( int charaID, int weaponID,  bool automaticDisplay = true )
		{
			// Each ...Only method funnels into RequestLoadView with a single view type, so the
			// other views are hidden when the request is sent.
			this.RequestLoadView( eViewType.Begin, charaID, weaponID, automaticDisplay );
		}
		
		#endregion

		#region イラスト
		[Obsolete]
		public void RequestLoadCharacterIllustOnly( CharacterDataController partyMember, bool automaticDisplay = true )
		{
			// A CharacterDataController supplies no weapon here, so -1 is passed as the weapon ID.
			this.RequestLoadCharacterIllustOnly( partyMember.GetCharaId(), -1, automaticDisplay );
		}

		[Obsolete]
		public void RequestLoadCharacterIllustOnly( EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true )
		{
			this.RequestLoadCharacterIllustOnly( partyMember.GetCharaId(), partyMember.GetWeaponId(), automaticDisplay );
		}

		[Obsolete]
		public void RequestLoadCharacterIllustOnly( long charaMngID, bool automaticDisplay = true )
		{
			//キャラ情報を取得する
			UserCharacterData data = GameSystem.Inst.UserDataMng.GetUserCharaData( charaMngID );
			
			//武器を決める
			int weaponID = -1;
			UserWeaponData weapoData = null;
			
			if( weapoData != null ) {
				weaponID = weapoData.Param.WeaponID;
			} else { //所持していないなら、固有武器かな。
				WeaponParam param = new WeaponParam();
				CharacterUtility.SetupDefaultWeaponParam( param, data.Param.ClassType );
				weaponID = param.WeaponID;
			}
			
			this.RequestLoadCharacterIllustOnly( data.Param.CharaID, weaponID, automaticDisplay );
		}

		[Obsolete]
		public void RequestLoadCharacterIllustOnly( int charaID, int weaponID,  bool automaticDisplay = true )
		{
			this.RequestLoadView( eViewType.Illust, charaID, weaponID, automaticDisplay );
		}

		#endregion

		#region バスト
		[Obsolete]
		public void RequestLoadCharacterBustImageOnly( EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true )
		{
			this.RequestLoadCharacterBustImageOnly( partyMember.GetCharaId(), partyMember.GetWeaponId(), automaticDisplay );
		}
		
		[Obsolete]
		public void RequestLoadCharacterBustImageOnly( long charaMngID, bool automaticDisplay = true )
		{
			//キャラ情報を取得する
			UserCharacterData data = GameSystem.Inst.UserDataMng.GetUserCharaData( charaMngID );
			
			//武器を決める
			int weaponID = -1;
			UserWeaponData weapoData = null;
			
			if( weapoData != null ) {
				weaponID = weapoData.Param.WeaponID;
			} else { //所持していないなら、固有武器かな。
				WeaponParam param = new WeaponParam();
				CharacterUtility.SetupDefaultWeaponParam( param, data.Param.ClassType );
				weaponID = param.WeaponID;
			}
			
			this.RequestLoadCharacterBustImageOnly( data.Param.CharaID, weaponID, automaticDisplay );
		}
		
		[Obsolete]
		public void RequestLoadCharacterBustImageOnly( int charaID, int weaponID, bool automaticDisplay = true )
		{
			this.RequestLoadView( eViewType.Bust, charaID, weaponID, automaticDisplay );
		}

		#endregion

		#region アイコン
		[Obsolete]
		public void RequestLoadCharacterIconOnly( EquipWeaponCharacterDataController partyMember, bool automaticDisplay = true )
		{
			this.RequestLoadCharacterIconOnly( partyMember.GetCharaId(), partyMember.GetWeaponId(), automaticDisplay );
		}
		
		[Obsolete]
		public void RequestLoadCharacterIconOnly( long charaMngID, bool automaticDisplay = true )
		{
			//キャラ情報を取得する
			UserCharacterData data = GameSystem.Inst.UserDataMng.GetUserCharaData( charaMngID );
			
			//武器を決める
			int weaponID = -1;
			UserWeaponData weapoData = null;
			
			if( weapoData != null ) {
				weaponID = weapoData.Param.WeaponID;
			} else { //所持していないなら、固有武器かな。
				WeaponParam param = new WeaponParam();
				CharacterUtility.SetupDefaultWeaponParam( param, data.Param.ClassType );
				weaponID = param.WeaponID;
			}
			
			this.RequestLoadCharacterIconOnly( data.Param.CharaID, weaponID, automaticDisplay );
		}
		
		[Obsolete]
		public void RequestLoadCharacterIconOnly( int charaID, int weaponID, bool automaticDisplay = true )
		{
			this.RequestLoadView( eViewType.Icon, charaID, weaponID, automaticDisplay );
		}

		#endregion
		#endregion

		#region データを受け取って反映(リクエスト方式)
		
		/// <summary>
		/// 表示するビューをリクエストする
		/// </summary>
		/// <param name="viewType"></param>
		/// <param name="charaID"></param>
		/// <param name="weaponID"></param>
		/// <param name="automaticDisplay"></param>
		public void RequestLoadView( eViewType viewType, int charaID, int weaponID, bool automaticDisplay = true )
		{
			// The single-type overloads wrap the type in a one-element array and share the
			// array-based path.
			this.RequestLoadView( new eViewType[]{ viewType }, charaID, weaponID, automaticDisplay );
		}

		public void RequestLoadView( eViewType viewType, EquipWeaponCharacterDataController ewcdc, bool automaticDisplay = true )
        {
			this.RequestLoadView( new eViewType[] { viewType }, ewcdc, automaticDisplay );
		}

		public void RequestLoadView( eViewType viewType, CharacterDataController cdc, bool automaticDisplay = true )
		{
			this.RequestLoadView( new eViewType[] { viewType }, cdc, automaticDisplay );
		}
		
		/// <summary>
		/// 表示するビューをリクエストする
		/// </summary>
		/// <param name="viewTypes"></param>
		/// <param name="charaID"></param>
		/// <param name="weaponID"></param>
		/// <param name="automaticDisplay"></param>
		public void RequestLoadView( eViewType[] viewTypes, int charaID, int weaponID, bool automaticDisplay = true )
		{
			// Passes null controllers so that RequestLoadAll falls back to the character and
			// weapon IDs.
			this.RequestLoadView( viewTypes, null, null, charaID, weaponID, automaticDisplay );
		}

		public void RequestLoadView( eViewType[] viewTypes, EquipWeaponCharacterDataController ewcdc, bool automaticDisplay = true )
        {
			// The -1 IDs are not used when ewcdc is non-null, because RequestLoadAll prefers a
			// non-null controller.
			this.RequestLoadView( viewTypes, ewcdc, null, -1, -1, automaticDisplay );
		}

		public void RequestLoadView( eViewType[] viewTypes, CharacterDataController cdc, bool automaticDisplay = true )
		{
			this.RequestLoadView( viewTypes, null, cdc, -1, -1, automaticDisplay );
		}

		/// <summary>
		/// 表示するビューのリクエストをまとめた処理
		/// </summary>
		/// <param name="viewTypes"></param>
		/// <param name="ewcdc"></param>
		/// <param name="cdc"></param>
		/// <param name="charaID"></param>
		/// <param name="weaponID"></param>
		/// <param name="automaticDisplay"></param>
		protected void RequestLoadView( eViewType[] viewTypes, EquipWeaponCharacterDataController ewcdc, CharacterDataController cdc, int charaID, int weaponID, bool automaticDisplay = true )
		{
			if( m_ViewRequestFlagPairs == null ) {
				this.SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}

			// Must run before the assignments below. It clears m_Ewcdc, m_Cdc and the IDs, and
			// also drops the flags of any earlier request that was not yet sent.
			ResetNextRequestFlags();

			m_Ewcdc = ewcdc;
			m_Cdc = cdc;
			m_CharaID = charaID;
			m_WeaponID = weaponID;
			m_AutomaticStateAdvance = automaticDisplay;

			// Duplicate types just set the same flag again; out-of-range types are skipped.
			for( int i = 0; i < viewTypes.Length; i++ ) {
				ViewRequestFlagPair pair = GetViewRequestFlagPair( viewTypes[i] );
				if( pair != null ) {
					pair.m_NextRequestFlag = true;
				}
			}

			// Starts the out animation if the group is Idle. The load itself is sent later by
			// Update, once the group returns to Wait or Prepared.
			this.PlayOut();
		}
		
		[Obsolete]
		/// <summary>
		/// 表示するビューをリクエストする(非推奨)
		/// エンジンとして使用することを推奨
		/// </summary>
		/// <param name="requestFlags"></param>
		/// <param name="charaMngID"></param>
		/// <param name="automaticDisplay"></param>
		public void RequestLoadAll( bool[] requestFlags, long charaMngID, bool automaticDisplay = true )
		{
			if( m_ViewRequestFlagPairs == null ) {
				this.SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}

			// Resetting also clears any stored controllers, so the load goes through the character
			// and weapon ID path.
			ResetNextRequestFlags();

			// Flags are taken by position in eViewType order. Missing entries and a null array
			// leave the view unflagged.
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ ) {
				bool flag = false;
				if(		requestFlags != null
				   && i < requestFlags.Length )
				{
					flag = requestFlags[i];
				}

				m_ViewRequestFlagPairs[i].m_NextRequestFlag = flag;
			}
			
			//キャラ情報を取得する
			UserCharacterData data = GameSystem.Inst.UserDataMng.GetUserCharaData( charaMngID );
			WeaponParam param = new WeaponParam();
			// The weapon ID comes from the default weapon for the character's class type.
			CharacterUtility.SetupDefaultWeaponParam( param, data.Param.ClassType );
			m_CharaID = data.Param.CharaID;
			m_WeaponID = param.WeaponID;

			//情報更新予約
			m_AutomaticStateAdvance = automaticDisplay;

			// Sends at once rather than through PlayOut, so it takes effect only if the group is
			// already Wait or Prepared.
			RequestLoadAll();
		}

		#region 即時リクエスト
		public void ForceRequestLoadView( eViewType viewType, EquipWeaponCharacterDataController ewcdc, bool automaticDisplay = true )
		{
			this.ForceRequestLoadView( new eViewType[] { viewType }, ewcdc, automaticDisplay );
		}

		public void ForceRequestLoadView( eViewType viewType, CharacterDataController cdc, bool automaticDisplay = true )
		{
			this.ForceRequestLoadView( new eViewType[] { viewType }, cdc, automaticDisplay );
		}
		
		public void ForceRequestLoadView( eViewType[] viewTypes, EquipWeaponCharacterDataController ewcdc, bool automaticDisplay = true )
		{
			this.ForceRequestLoadView( viewTypes, ewcdc, null, automaticDisplay );
		}

		public void ForceRequestLoadView( eViewType[] viewTypes, CharacterDataController cdc, bool automaticDisplay = true )
		{
			this.ForceRequestLoadView( viewTypes, null, cdc, automaticDisplay );
		}

		protected void ForceRequestLoadView( eViewType[] viewTypes, EquipWeaponCharacterDataController ewcdc, CharacterDataController cdc, bool automaticDisplay = true )
		{
			if( m_ViewRequestFlagPairs == null )
			{
				SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}

			// Unlike RequestLoadView, this does no reset and no state check; each flagged view is
			// loaded at once with ForceRequestLoad.
			m_Ewcdc = ewcdc;
			m_Cdc = cdc;

			for( int i = 0; i < viewTypes.Length; i++ )
			{
				ViewRequestFlagPair pair = GetViewRequestFlagPair( viewTypes[i] );
				if( pair != null )
				{
					// The flag and the stored controller stay set here. When the group next
					// reaches Wait or Prepared, Update therefore also routes them through
					// RequestLoadAll.
					pair.m_NextRequestFlag = true;

					SelectedCharaInfoCharacterViewBase view = pair.m_CharaView;
					if( view != null )
					{
						bool active = false;
						// ewcdc wins over cdc; with both null the view is deactivated instead of
						// loaded.
						if( ewcdc != null )
						{
							active = true;
							pair.m_CharaView.ForceRequestLoad( ewcdc, automaticDisplay ? eState.Idle : eState.Wait );
						}
						else if( cdc != null )
						{
							active = true;
							pair.m_CharaView.ForceRequestLoad( cdc, automaticDisplay ? eState.Idle : eState.Wait );
						}

						view.gameObject.SetActive( active );
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// すべてのビューに対して更新をリクエストする
		/// </summary>
		protected void RequestLoadAll()
		{
			if( m_ViewRequestFlagPairs == null ) {
				this.SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}

			if(    m_Ewcdc != null
			    && m_Cdc != null
			    && m_CharaID == -1){
				return;
			}
			
			//再度リクエストを受け付けるかどうか判定する
			if( this.GetState() != SelectedCharaInfoCharacterViewBase.eState.Wait
			   &&
			    this.GetState() != SelectedCharaInfoCharacterViewBase.eState.Prepared) {
				
				return;
			}
			
			
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ ) {
				ViewRequestFlagPair pair = GetViewRequestFlagPair( i );
				if( pair != null ) {
					SelectedCharaInfoCharacterViewBase view = pair.m_CharaView;
					if( view != null ) {
						//表示される
						if( pair.m_NextRequestFlag ) {
							
							// m_AutomaticStateAdvance picks Idle or Wait as the state the view
							// moves to on its own once loaded.
							SelectedCharaInfoCharacterViewBase.eState advanceState = m_AutomaticStateAdvance ? eState.Idle : eState.Wait;
							// Source priority: the equipped-weapon controller first, then the
							// character controller, then the stored IDs.
							if( m_Ewcdc != null )
							{
								//ロードリクエスト
								view.RequestLoad( m_Ewcdc, advanceState );
							}
							else if( m_Cdc != null )
							{
								view.RequestLoad( m_Cdc, advanceState );
							}
							else
							{
								view.RequestLoad( m_CharaID, m_WeaponID, advanceState );
							}

							view.gameObject.SetActive( true );
						}
						else
						{
							// Views not requested this time are hidden, so only the chosen pieces
							// appear.
							view.gameObject.SetActive( false );
						}
					}
				}
			}
			
			//次回のリクエスト予約情報をクリアする
			ResetNextRequestFlags();
			
			
			this.SetState( SelectedCharaInfoCharacterViewBase.eState.Prepare );
		}
		
		/// <summary>
		/// 次回のリクエスト予約情報をクリアする
		/// </summary>
		public void ResetNextRequestFlags()
		{
			if( m_ViewRequestFlagPairs == null ) {
				this.SetState( SelectedCharaInfoCharacterViewBase.eState.Invalid );
				return;
			}

			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ ) {
				if( m_ViewRequestFlagPairs[i] != null ) {
					m_ViewRequestFlagPairs[i].m_NextRequestFlag = false;
				}
			}

			// Clearing the data as well as the flags makes Update's pending-request check false
			// until a new request arrives.
			m_Ewcdc = null;
			m_Cdc = null;
			m_CharaID = -1;
			m_WeaponID = -1;
		}
		
		#endregion

		#region リミットブレイク
		/// <summary>
		/// Requires Setup to have run first, because the pair array is read directly; the value is
		/// forwarded to every existing view.
		/// </summary>
		public void SetLimitBreak( int lb )
		{
			for( int i = 0; i < m_ViewRequestFlagPairs.Length; i++ )
			{
				if( m_ViewRequestFlagPairs[i] != null
				   && m_ViewRequestFlagPairs[i].m_CharaView != null )
				{
					m_ViewRequestFlagPairs[i].m_CharaView.SetLimitBreak( lb );
				}
			}
		}
		
		#endregion
	}
}
