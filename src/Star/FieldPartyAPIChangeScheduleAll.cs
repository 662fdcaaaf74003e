/*
 * POST request sending changeScheduleMembers as its one parameter, with the reply deserialized as
 * FieldPartyMemberResponseTypes.ChangescheduleAll.
 */
namespace Star
{
    public class FieldPartyAPIChangeScheduleAll : INetComHandle
    {
        public WWWTypes.ChangeScheduleMember[] changeScheduleMembers;

        // 初期化
        public FieldPartyAPIChangeScheduleAll ( )
        {
            ApiName = "player/field_party/member/change_schedule_all";
            Request = true;
            ResponseType      = typeof(FieldPartyMemberResponseTypes.ChangescheduleAll);
        }
    }
}
