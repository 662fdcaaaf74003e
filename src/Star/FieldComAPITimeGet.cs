/*
 * GET request with no fields of its own, read back as AppResponseTypes.Health.
 */
namespace Star
{
    public class FieldComAPITimeGet : INetComHandle
    {
        public FieldComAPITimeGet()
        {
            ApiName = "api/app/health";
            Request = false;
            ResponseType      = typeof(AppResponseTypes.Health);
        }
    }
}
