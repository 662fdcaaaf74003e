// Stand-in for the AWS SDK's Amazon.CognitoIdentity.CognitoAWSCredentials: credentials of an identity pool; nobody is signed in here.
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
	public class CognitoAWSCredentials : AWSCredentials
	{
		private readonly string m_IdentityPoolId;
		private readonly RegionEndpoint m_Region;

		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
			m_IdentityPoolId = identityPoolId;
			m_Region = region;
		}
	}
}
