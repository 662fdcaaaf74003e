/*
 * Background is 0 and the opaque stages start at 10, each later member counting up by one:
 * OpaqueDoFog5 is 15, BlendNoFog3 16, AlphaNoFog3 22 and AlphaDoFog5 27, leaving a gap before
 * Overlay at 32.
 */
namespace Galvitia
{
	// 描画ステージ(1ステージ125キュー。22以上は半透明)
	public enum eRenderStage
	{
		eRenderStage_Background = 0,
		eRenderStage_OpaqueNoFog3 = 10,
		eRenderStage_OpaqueDoFog3,
		eRenderStage_OpaqueNoFog4,
		eRenderStage_OpaqueDoFog4,
		eRenderStage_OpaqueNoFog5,
		eRenderStage_OpaqueDoFog5,
		eRenderStage_BlendNoFog3,
		eRenderStage_BlendDoFog3,
		eRenderStage_BlendNoFog4,
		eRenderStage_BlendDoFog4,
		eRenderStage_BlendNoFog5,
		eRenderStage_BlendDoFog5,
		eRenderStage_AlphaNoFog3,
		eRenderStage_AlphaDoFog3,
		eRenderStage_AlphaNoFog4,
		eRenderStage_AlphaDoFog4,
		eRenderStage_AlphaNoFog5,
		eRenderStage_AlphaDoFog5,
		eRenderStage_Overlay = 32,
	}
}
