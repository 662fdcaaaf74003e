// Stand-in for the AWS SDK's Amazon.SimpleNotificationService.IAmazonSimpleNotificationService: the push endpoint calls the game makes.
using Amazon.Runtime;
using Amazon.SimpleNotificationService.Model;

namespace Amazon.SimpleNotificationService
{
	public interface IAmazonSimpleNotificationService
	{
		void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback);
		void DeleteEndpointAsync(DeleteEndpointRequest request, AmazonServiceCallback<DeleteEndpointRequest, DeleteEndpointResponse> callback);
	}
}
