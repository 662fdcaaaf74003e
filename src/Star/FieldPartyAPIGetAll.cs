/*
 * GET request with no fields of its own; the reply is deserialized as
 * FieldPartyMemberResponseTypes.GetAll.
 */
namespace Star
{
    // 編成用の呼び出し
    public class FieldPartyAPIGetAll : INetComHandle
    {
        public FieldPartyAPIGetAll ( )
        {
            ApiName = "player/field_party/member/get_all";
            Request = false;
            ResponseType      = typeof(FieldPartyMemberResponseTypes.GetAll);
        }
    }
}
