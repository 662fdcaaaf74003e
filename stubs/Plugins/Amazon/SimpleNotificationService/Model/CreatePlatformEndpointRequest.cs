// Stand-in for the AWS SDK's Amazon.SimpleNotificationService.Model.CreatePlatformEndpointRequest.
namespace Amazon.SimpleNotificationService.Model
{
	public class CreatePlatformEndpointRequest
	{
		public string Token { get; set; }
		public string PlatformApplicationArn { get; set; }
	}
}
