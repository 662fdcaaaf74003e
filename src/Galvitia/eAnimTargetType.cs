/*
 * Targets are numbered from 0 in declaration order, each whole target followed by its
 * single-channel parts, e.g. MeshColor is 1 and its R to A channels are 2 to 5; inserting a member
 * shifts every later value.
 */
namespace Galvitia
{
	// アニメーションの対象
	public enum eAnimTargetType
	{
		eAnimTarget_MeshVisibility,
		eAnimTarget_MeshColor,
		eAnimTarget_MeshColor_R,
		eAnimTarget_MeshColor_G,
		eAnimTarget_MeshColor_B,
		eAnimTarget_MeshColor_A,
		eAnimTarget_MatColor,
		eAnimTarget_MatColor_R,
		eAnimTarget_MatColor_G,
		eAnimTarget_MatColor_B,
		eAnimTarget_MatColor_A,
		eAnimTarget_TexCoverageUV,
		eAnimTarget_TexCoverageUV_U,
		eAnimTarget_TexCoverageUV_V,
		eAnimTarget_TexTranslationUV,
		eAnimTarget_TexTranslationUV_U,
		eAnimTarget_TexTranslationUV_V,
		eAnimTarget_TexOffsetUV,
		eAnimTarget_TexOffsetUV_U,
		eAnimTarget_TexOffsetUV_V,
		eAnimTarget_TexRotateUV,
		eAnimTarget_FocalLength,
		eAnimTarget_CamOrthographicSize,
		eAnimTarget_PEActive,
	}
}
