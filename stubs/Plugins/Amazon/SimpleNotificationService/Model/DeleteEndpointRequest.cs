// Stand-in for the AWS SDK's Amazon.SimpleNotificationService.Model.DeleteEndpointRequest.
namespace Amazon.SimpleNotificationService.Model
{
	public class DeleteEndpointRequest
	{
		public string EndpointArn { get; set; }
	}
}
