// Stand-in for the AWS SDK's Amazon.Runtime.AmazonServiceResult and its callback: the outcome of a call, its response or its exception.
using System;

namespace Amazon.Runtime
{
	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);

	public class AmazonServiceResult<TRequest, TResponse>
	{
		public TRequest Request { get; private set; }
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		public AmazonServiceResult(TRequest request, TResponse response, Exception exception)
		{
			Request = request;
			Response = response;
			Exception = exception;
		}
	}
}
