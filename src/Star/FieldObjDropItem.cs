/*
 * Gathers the items a building produced, one entry per result number, together with the timing
 * data that decides how many units have built up.
 */
namespace Star{
//*********************************************
//Information class
//*********************************************
	public class FieldObjDropItem
	{
		public int m_OptionKey;
		public DropItemState[] m_List = null;
		public DropItemInfo m_Info;

		public FieldObjDropItem(){
		}

		//ビルド施設(アイテム)の確認登録処理
		public void CheckDropItem(int fresno,int fadd){
			if(m_List == null){
				m_List = new DropItemState[1];
				
				m_List[0].m_ResultNo	= fresno;
				m_List[0].m_AddNum		= fadd;
			}
			else{
				int i;
				bool fcheck = false;
				
				for(i = 0;i < m_List.Length;i++){
					if(m_List[i].m_ResultNo == fresno){
						m_List[i].m_AddNum += fadd;
						fcheck = true;
						break;
					}
				}
				
				//新規追加
				if(fcheck == false){
					DropItemState[] fnewstate = new DropItemState[m_List.Length+1];
					
					for(i = 0;i < m_List.Length;i++){
						fnewstate[i].m_ResultNo		= m_List[i].m_ResultNo;
						fnewstate[i].m_AddNum		= m_List[i].m_AddNum;
					}
					
					fnewstate[m_List.Length].m_ResultNo	= fresno;
					fnewstate[m_List.Length].m_AddNum	= fadd;
					
					m_List = null;
					m_List = fnewstate;
				}
			}
		}

		//ドロップアイテムの情報管理
		public struct DropItemInfo{
			public int m_CalcNum;					//実数値
			public bool m_Max;						//制限値に到達しているか
			public long m_UpTime;					//１アップする時間

			public int m_LimitNum;					//最大何までカウントが上がるか
			public int m_TableID;					//使用テーブルID
			public int m_FirstDropID;				//最初の一体目

			/// <summary>
			/// The count is the number of whole m_UpTime intervals in ftime, capped at m_LimitNum
			/// with m_Max set. For example, ftime 250 with m_UpTime 100 gives 2, while ftime 900
			/// with a limit of 5 gives 5 and m_Max true. m_UpTime must not be zero.
			/// </summary>
			public void CalcTimeToUp(long ftime){
				int fcalc = (int)(ftime/m_UpTime);
				m_CalcNum = fcalc;
				m_Max = false;
				
				if(fcalc >= m_LimitNum){
					m_CalcNum = m_LimitNum;
					m_Max = true;
				}
			}

		}

		//生産物の集計管理
		public struct DropItemState{
			public int m_ResultNo;
			public int m_AddNum;
		}		
	}
} //Star end
