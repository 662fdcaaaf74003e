/*
 * Keep is 0 through DecrementWrap 7; these values reach shaders as floats.
 */
namespace Galvitia
{
	// ステンシル操作(UnityEngine.Rendering.StencilOp と同じ値)
	public enum eStencilOp
	{
		Keep,
		Zero,
		Replace,
		IncrementSaturate,
		DecrementSaturate,
		Invert,
		IncrementWrap,
		DecrementWrap,
	}
}
