/*
 * Story is 0 and Event is 1, the same numbers as in eADVCategory.
 */
namespace Star
{
	public enum eADVLibraryCategory
	{
		Story = 0,
		Event,
	}
}
