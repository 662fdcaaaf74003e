// Stand-in for the AWS SDK's Amazon.SimpleNotificationService.Model.CreatePlatformEndpointResponse.
namespace Amazon.SimpleNotificationService.Model
{
	public class CreatePlatformEndpointResponse
	{
		public string EndpointArn { get; set; }
	}
}
