/*
 * POST request sending the managedPartyMemberIds array as a parameter; the reply is deserialized
 * as FieldPartyMemberResponseTypes.RemoveAll.
 */
namespace Star
{
    /// <summary>
    /// フィールド用のパーティメンバー削除
    /// </summary>
    public class FieldPartyAPIRemoveAll : INetComHandle
    {
        public long[] managedPartyMemberIds;

        public FieldPartyAPIRemoveAll()
        {
            ApiName = "player/field_party/member/remove_all";
            Request = true;
            ResponseType      = typeof(FieldPartyMemberResponseTypes.RemoveAll);
        }
    }
}
