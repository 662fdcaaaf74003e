/*
 * Two commands: BuildArea is 0 and BuildBuf is 1.
 */
namespace Star
{
	public enum eTownCommand
	{
		BuildArea,
		BuildBuf,
	}
}
