/*
 * Disabled is 0 and Always is 8; the material setters pass these numbers to shaders as floats.
 */
namespace Galvitia
{
	// 深度・ステンシルの比較関数(UnityEngine.Rendering.CompareFunction と同じ値)
	public enum eCompareFunc
	{
		Disabled,
		Never,
		Less,
		Equal,
		LessEqual,
		Greater,
		NotEqual,
		GreaterEqual,
		Always,
	}
}
