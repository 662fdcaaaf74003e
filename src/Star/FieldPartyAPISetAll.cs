/*
 * POST request sending fieldPartyMembers as its one parameter, read back as
 * FieldPartyMemberResponseTypes.SetAll.
 */
namespace Star
{
    // 編成用の呼び出し
    public class FieldPartyAPISetAll : INetComHandle
    {
        public WWWTypes.PlayerFieldPartyMember[]  fieldPartyMembers;

        public FieldPartyAPISetAll ( )
        {
            ApiName = "player/field_party/member/set_all";
            Request = true;
            ResponseType      = typeof(FieldPartyMemberResponseTypes.SetAll);
        }
    }
}
