/*
 * Values run from 0 in order: Constant 0, Linear 1, then Bool 2.
 */
namespace Galvitia
{
	// キーの補間方法
	public enum eAnimControlType
	{
		eAnimControl_Constant,
		eAnimControl_Linear,
		eAnimControl_Bool,
	}
}
