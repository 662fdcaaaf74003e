// Stand-in for the AWS SDK's Amazon.SimpleNotificationService.AmazonSimpleNotificationServiceClient: no push service is reached, so every call answers with an exception.
using System;
using Amazon.Runtime;
using Amazon.SimpleNotificationService.Model;

namespace Amazon.SimpleNotificationService
{
	public class AmazonSimpleNotificationServiceClient : IAmazonSimpleNotificationService
	{
		private readonly AWSCredentials m_Credentials;
		private readonly RegionEndpoint m_Region;

		public AmazonSimpleNotificationServiceClient(AWSCredentials credentials, RegionEndpoint region)
		{
			m_Credentials = credentials;
			m_Region = region;
		}

		public void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback)
		{
			callback(new AmazonServiceResult<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse>(request, null, Unreachable()));
		}

		public void DeleteEndpointAsync(DeleteEndpointRequest request, AmazonServiceCallback<DeleteEndpointRequest, DeleteEndpointResponse> callback)
		{
			callback(new AmazonServiceResult<DeleteEndpointRequest, DeleteEndpointResponse>(request, null, Unreachable()));
		}

		private static Exception Unreachable()
		{
			return new InvalidOperationException("No push notification service is available.");
		}
	}
}
