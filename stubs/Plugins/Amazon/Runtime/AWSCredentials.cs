// Stand-in for the AWS SDK's Amazon.Runtime.AWSCredentials: the base of the credentials a client signs in with.
namespace Amazon.Runtime
{
	public abstract class AWSCredentials
	{
	}
}
