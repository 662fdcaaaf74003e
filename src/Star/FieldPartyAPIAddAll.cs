/*
 * POST request sending the fieldPartyMembers array as its one parameter; the reply is deserialized
 * as FieldPartyMemberResponseTypes.AddAll.
 */
namespace Star
{
    /// <summary>
    /// フィールド用のパーティメンバー追加
    /// </summary>
    public class FieldPartyAPIAddAll : INetComHandle
    {
        public WWWTypes.PlayerFieldPartyMember[]  fieldPartyMembers;

        public FieldPartyAPIAddAll( )
        {
            ApiName = "player/field_party/member/add_all";
            Request = true;
            ResponseType      = typeof(FieldPartyMemberResponseTypes.AddAll);
        }
    }
}
