/*
 * POST request whose four public fields are each added by reflection under their own names, such
 * as managedPartyMemberId and amount, with the reply read as FieldPartyMemberResponseTypes.Itemup.
 */
namespace Star
{
    public class FieldPartyAPIItemUp : INetComHandle
    {
        public long managedPartyMemberId;   // マネージドパーティメンバー
        public int  touchItemResultNo;      // 返却されたもの
        public int  amount;                 // 拾った数
        public int  flag;                   // フラグの状態

        /// <summary>
        /// 初期化
        /// </summary>
        public FieldPartyAPIItemUp()
        {
            ApiName = "player/field_party/member/item_up";
            Request = true;
            ResponseType      = typeof(FieldPartyMemberResponseTypes.Itemup);
        }
    }
}
