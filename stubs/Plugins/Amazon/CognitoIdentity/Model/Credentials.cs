// Stand-in for the AWS SDK's namespace Amazon.CognitoIdentity.Model, which eTitleTypeConverter names in a using directive and takes nothing from.
namespace Amazon.CognitoIdentity.Model
{
	public class Credentials
	{
	}
}
