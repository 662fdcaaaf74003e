// Stand-in for the AWS SDK's Amazon.SimpleNotificationService.Model.DeleteEndpointResponse.
namespace Amazon.SimpleNotificationService.Model
{
	public class DeleteEndpointResponse
	{
	}
}
