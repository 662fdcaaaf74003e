/*
 * Defines two tutorial responses. Add carries nothing beyond the common response. SetParty appends
 * its battle party array, then its field party member array, skipping either when null.
 */
namespace TUTORIALResponseTypes
{
    public class Add : CommonResponseTypes.CommonResponse { 

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			return tmp_str;
		}
		#endregion
	}
	public class SetParty : CommonResponseTypes.CommonResponse { 
    public WWWTypes.PlayerBattleParty[] managedBattleParties;
    public WWWTypes.PlayerFieldPartyMember[] managedFieldPartyMembers;

		#region CsvConversionData //メッセージ化
		public override string ToMessage() {
			string tmp_str = base.ToMessage();
			tmp_str += (managedBattleParties != null)? managedBattleParties.ToString() : string.Empty;
			tmp_str += (managedFieldPartyMembers != null)? managedFieldPartyMembers.ToString() : string.Empty;
			return tmp_str;
		}
		#endregion
	}
}
