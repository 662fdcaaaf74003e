/*
 * Keeps one controlling handler per build slot and switches it through a small request queue
 * processed in Update. SetLinkHandle, BackBuildMode and DestroyBuildMode queue a request and
 * enable the component; Update takes one request whenever no step is running, moves the old
 * controlling handler into m_BackNode, finishes the step, and disables itself once idle. A change
 * step waits until the new handler reports IsAvailable before sending StepOut to the old handler
 * and StepIn to the new one.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// ハンドル移動の操作クラスです
	/// こいつの子供にハンドルを配置し、ハンドルを切り替えるだけで、親のハンドルを開放して、
	/// キャラがでしたら、勝手にやってくれます
	/// </summary>
	public class TownBuildPakage : MonoBehaviour {
		/// <summary>
		/// 処理内容
		/// </summary>
		public struct HandleChangeReq {
			public TownBuildPakage.eStep m_NextMode;	
			public ITownObjectHandler 	 m_Handle;		
			public void Clear( ) {m_Handle=null;}
		}
		
		/// 処理系情報
		public enum eStep {
			Non =0,		
			ChangeHandle,	// ハンドラの変更要求
			BackHandle,		// ハンドラ元に戻す
			DestroyQue,		// 家具を廃棄しての建物の建設
		}
		
		/// 制御ハンドル
        public ITownObjectHandler m_CtrlHandle;

		/// 一時保管領域(作業の保留に利用します)
		public ITownObjectHandler m_BackNode = null;

		public int 	m_Index;			//!< 配置しているインデックスの場所 
		public int 	m_Group;			//!< タッチする判定のグループIDを格納する
		public int 	m_Layer;			//!< ソートツール
		/// <summary>
		/// At most four requests can wait; StackReq drops any further request without notice.
		/// </summary>
		private const short MAX_TABLE = 4;

		//処理系情報
		private TownBuildPakage.eStep m_Mode = 0;                                            
		public HandleChangeReq[] 	  m_ReqTable;		
		public short        		  m_ReqNum;			// 処理系が詰まっている数

		void Awake()
		{
			// The component stays disabled until a request arrives, so Update does not run while
			// idle.
			enabled = false;
			m_ReqTable = new HandleChangeReq[MAX_TABLE];
			m_ReqNum = 0;
		}
		
		private void StackReq( TownBuildPakage.eStep fmode, ITownObjectHandler phandle )
		{
			if( m_ReqNum < MAX_TABLE ){
				m_ReqTable[m_ReqNum].m_NextMode = fmode;
				m_ReqTable[m_ReqNum].m_Handle = phandle;
				m_ReqNum++;
			}
		}
		
		//ハンドルを渡す。
		public void SetLinkHandle( ITownObjectHandler plink )
		{
			StackReq( TownBuildPakage.eStep.ChangeHandle, plink );
			enabled = true;
		}

        //不要なハンドルを削除して、（設置点）ハンドルに戻す
		void Update()
		{
			if( m_Mode == TownBuildPakage.eStep.Non ){
				// 読み込み処理
				if( m_ReqNum > 0 ){
					
					m_Mode = m_ReqTable[0].m_NextMode;
					
					// Back and destroy requests carry a null handle, so they leave both handler
					// fields as they are and only set the mode.
					if( m_ReqTable[0].m_Handle != null ){
						
						if( m_CtrlHandle != null ){
							m_BackNode = m_CtrlHandle;
							m_BackNode.RecvEvent( ITownHandleAction.CreateAction( eTownEventAct.StateChange ) );
						}
						
						m_CtrlHandle = m_ReqTable[0].m_Handle;
					}
					
					m_ReqTable[0].Clear();
					
					// ﾘｽﾄの処理（ﾊﾝﾄﾞﾙを先頭に移動）
					for( int i=1; i<m_ReqNum; i++ ){
						m_ReqTable[i-1] = m_ReqTable[i];
					}
					m_ReqNum--;
					m_ReqTable[m_ReqNum].Clear();
				}
			}
			
			switch( m_Mode ){
			case TownBuildPakage.eStep.Non:
				enabled=false;
				break;
				
			case TownBuildPakage.eStep.ChangeHandle:
				// Checked every frame until the new handler finishes preparing; no other request
				// is taken until then.
				if( m_CtrlHandle.IsAvailable() )
				{
					if( m_BackNode != null )
					{
						m_BackNode.RecvEvent( ITownHandleAction.CreateAction( eTownEventAct.StepOut ) );
					}
					
					m_CtrlHandle.RecvEvent( ITownHandleAction.CreateAction( eTownEventAct.StepIn ) );

					m_Mode = TownBuildPakage.eStep.Non;
				}
				break;
				
			case TownBuildPakage.eStep.BackHandle:
				m_CtrlHandle = m_BackNode;
					
				if( m_CtrlHandle != null )
				{
					m_CtrlHandle.RecvEvent( ITownHandleAction.CreateAction( eTownEventAct.StepIn ) );
				}
                    
				m_BackNode = null;
				m_Mode = TownBuildPakage.eStep.Non;
				break;
				
			// Each handler is enabled again and sent DestroyRequest, current one first, then both
			// fields are cleared so IsFreeArea returns true.
			case TownBuildPakage.eStep.DestroyQue:
				// 戻すとき
				if( m_CtrlHandle )
				{
					m_CtrlHandle.enabled = true;
				
					m_CtrlHandle.DestroyRequest();
				}	
					
				m_CtrlHandle = m_BackNode;
					
				if( m_CtrlHandle != null )
				{
					m_CtrlHandle.enabled = true;
				
					m_CtrlHandle.DestroyRequest();
				}
				
				m_BackNode = null;
				m_CtrlHandle = null;
					
				m_Mode = TownBuildPakage.eStep.Non;
				break;
			}
		}

        //制御しているオブジェクトハンドルを取る
		public ITownObjectHandler GetHandle()
		{
			return m_CtrlHandle;
		}
		
        //ここに、建築できる状態の何かがある
		public bool IsFreeArea()
		{
			return (m_CtrlHandle == null);
		}

        //バイバイ元の位置へ（設置点）
		public void BackBuildMode()
		{
			// DestroyRequest goes to the current handler at once, not when the queued step runs;
			// that BackHandle step then makes m_BackNode current and sends it StepIn.
			if( m_CtrlHandle ){
				m_CtrlHandle.DestroyRequest();
			}
			StackReq( eStep.BackHandle, null );
			enabled=true;
		}
		
        //さよなら建物
		public void DestroyBuildMode()
		{
			StackReq( TownBuildPakage.eStep.DestroyQue, null );
			enabled = true;
		}
		
        //指定のハンドルが、ここを使っているか。
		public bool IsSetUpHandle( long ptargetmngid )
		{
			if( m_CtrlHandle != null )
			if( ptargetmngid == m_CtrlHandle.GetManageID() ){
				// A matching manage ID is not enough; the handler must also have finished
				// preparing.
				return m_CtrlHandle.IsAvailable();
			}
			
			return false;
		}
		
        //操作を渡したハンドル(元含め)のみ解放
		public void Release()
		{
			// Unlike DestroyBuildMode, this frees both handlers at once without waiting for Update
			// and resets the mode; requests already queued stay in the table.
			if( m_CtrlHandle != null )
			{
				m_CtrlHandle.Destroy();
				Destroy( m_CtrlHandle );
				m_CtrlHandle = null;
			}
			
			if( m_BackNode != null )
			{
				m_BackNode.Destroy();
				Destroy( m_BackNode );
				m_BackNode = null;
			}
			
			m_Mode = TownBuildPakage.eStep.Non;
		}
	}
}
