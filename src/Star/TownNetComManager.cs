/*
 * A Unity component that brings the town's network data up in a fixed order before normal updates:
 * first the default-object database, then the default facilities, then the town layout.
 * SetNextStep skips each stage whose data is already set up and adds one module for the first
 * stage that is not. Update runs the shared communication and the modules. When no module is left
 * running, Update moves to the next stage. IsSetUp reports whether the Update stage has been
 * reached.
 */
using UnityEngine;

namespace Star
{
	public class TownNetComManager : IFldNetComManager
	{
		public enum eComStep{
			ListIn = 0,
			DefObjSetUp,
			DefSetUp,
			Update,
		};
		
		private eComStep m_Step;
		
		/// <summary>
		/// Set by SetUpManager and cleared in OnDestroy. IsSetUp reads it without a null check, so
		/// SetUpManager must run first.
		/// </summary>
		private static TownNetComManager Inst = null;
		

		private void SetNextStep( eComStep fnextup ){
			bool bsetup = true;
			while( bsetup != false ){
				switch( fnextup ){
					case eComStep.ListIn:
						if( FldComDefaultDB.IsSetUp() == false ){
							AddModule( new FldComDefaultDB() );
							bsetup = false;
						}else{
							fnextup = eComStep.DefObjSetUp;
						}
						break;

					case eComStep.DefObjSetUp:
						if( UserTownObjectData.IsSetUpConnect() == false ){
							AddModule( new TownComObjSetUp() );
							bsetup = false;
						}else{
							fnextup = eComStep.DefSetUp;
						}
						
						break;
						
					case eComStep.DefSetUp:
						if( SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.IsSetUpConnect() == false ){
							AddModule(new TownComSetUp());
							bsetup = false;
						}else{
							fnextup = eComStep.Update;
						}
						break;

					default:
						bsetup = false;
						break;
				}
			}
			
			// For example, starting at ListIn with the database and the facilities already set up,
			// the loop adds TownComSetUp and stores DefSetUp.
			m_Step = fnextup;
		}

		public static void SetUpManager( GameObject ptarget, bool resetnet )
		{
			Inst = ptarget.AddComponent<TownNetComManager>();
			
			Inst.AwakeCom();
			
			Inst.SetNextStep(eComStep.ListIn);
		}
		
		void OnDestroy()
		{
			if( Inst != null ){
				Inst.DestroyCom();
				Inst = null;
			}
		}

		public static bool IsSetUp()
		{
			return Inst.m_Step==eComStep.Update;
		}

		void Update()
		{
			//共有部分
			UpCom();

			if( UpModule() == false ){
				if( m_Step != eComStep.Update ){
					// Moves to the next stage value, and SetNextStep checks again whether that
					// stage still needs a module.
					SetNextStep( (eComStep)(m_Step+1) );
				}
			}
		}
	}
}
