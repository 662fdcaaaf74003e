/*
 * POST request whose one public field, fieldPartyMember, is sent as a parameter; the reply is read
 * as FieldPartyMemberResponseTypes.Add.
 */
namespace Star
{
    // フィールドで呼び出す時に使用想定。
    // 一人分パーティメンバを加える時に使用。
    public class FieldPartyAPIAdd : INetComHandle
    {
        public WWWTypes.PlayerFieldPartyMember  fieldPartyMember;

        public FieldPartyAPIAdd( )
        {
            ApiName = "player/field_party/member/add";
            Request = true;
            ResponseType      = typeof(FieldPartyMemberResponseTypes.Add);
        }
    }
}
