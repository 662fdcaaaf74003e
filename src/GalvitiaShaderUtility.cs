/*
 * Writes model and render settings into a Material's shader properties under fixed names, turning
 * enums into floats and booleans into 1 or 0. Texture-specific names all come from
 * GetTexturePrefix, so the texture, UV matrix and layer blend setters for one type and layer share
 * a prefix. No method reads anything back or checks its arguments.
 */
using UnityEngine;
using Galvitia;

/// <summary>
/// シェーダーパラメータ設定(マテリアルのプロパティに値を書くのみ)
/// </summary>
public static class GalvitiaShaderUtility
{
	// 例: (eTextureType_Albedo, 0) -> "_Albedo0"
	private static string GetTexturePrefix(eTextureType texType, int layerIdx)
	{
		// Works for any member named eTextureType_X: (Specular, 2) gives "_Specular2", and callers
		// append a suffix such as "Tex" or "UVMatrix0".
		return "_" + texType.ToString().Replace("eTextureType_", string.Empty) + layerIdx;
	}

	public static void SetTexture(Material mat, Texture tex, eTextureType texType = eTextureType.eTextureType_Albedo, int layerIdx = 0)
	{
		// 1枚目のアルベドはメインテクスチャ
		bool isMain = texType == eTextureType.eTextureType_Albedo && layerIdx == 0;
		// Every other texture gets its prefix plus "Tex", e.g. (Albedo, 1) becomes "_Albedo1Tex".
		mat.SetTexture(isMain ? "_MainTex" : GetTexturePrefix(texType, layerIdx) + "Tex", tex);
	}

	// UV行列は2Dのアフィン変換なので上2行だけ渡す
	public static void SetUVMatrix(Material mat, Matrix4x4 m, eTextureType texType, int layerIdx)
	{
		// The prefix is built even for the first albedo, so its matrix goes to "_Albedo0UVMatrix0"
		// rather than to a "_MainTex" name.
		string prefix = GetTexturePrefix(texType, layerIdx);
		// Row 0 yields the new u and row 1 the new v from (u, v, 0, 1), with the translation held
		// in column 3.
		mat.SetVector(prefix + "UVMatrix0", m.GetRow(0));
		mat.SetVector(prefix + "UVMatrix1", m.GetRow(1));
	}

	public static void SetLayerBlendMode(Material mat, eLayerBlendMode blendMode, eLayerBlendMode blendModeAlpha, eTextureType texType)
	{
		// Always uses layer 1, e.g. Albedo gives "_Albedo1LayerBlendMode".
		string prefix = GetTexturePrefix(texType, 1);
		// Enum values are sent unchanged: Std 0, Add 1, Sub 2, Mul 3, and Invalid as -1.
		mat.SetFloat(prefix + "LayerBlendMode", (float)blendMode);
		mat.SetFloat(prefix + "LayerBlendModeAlpha", (float)blendModeAlpha);
	}

	public static void SetMeshColor(Material mat, Color color)
	{
		mat.SetColor("_MeshColor", color);
	}

	public static void SetHDRFactor(Material mat, float factor)
	{
		mat.SetFloat("_HDRFactor", factor);
	}

	public static void SetUsingFog(Material mat, bool b)
	{
		mat.SetFloat("_UsingFog", b ? 1.0f : 0.0f);
	}

	public static void SetAlphaBlendMode(Material mat, eBlendMode blendMode)
	{
		mat.SetFloat("_BlendMode", (float)blendMode);
	}

	public static void SetAlphaTestRefValue(Material mat, float value)
	{
		mat.SetFloat("_AlphaTestRefValue", value);
	}

	public static void SetEnableAlphaTest(Material mat, bool b)
	{
		mat.SetFloat("_AlphaTest", b ? 1.0f : 0.0f);
	}

	public static void SetDepthTest(Material mat, eCompareFunc func)
	{
		// eCompareFunc counts from Disabled at 0, so LessEqual is written as 4.
		mat.SetFloat("_ZTest", (float)func);
	}

	public static void SetEnableDepthWrite(Material mat, bool b)
	{
		mat.SetFloat("_ZWrite", b ? 1.0f : 0.0f);
	}

	public static void SetOutlineType(Material mat, eOutlineType type)
	{
		mat.SetFloat("_OutlineType", (float)type);
	}

	public static void SetOutlineColor(Material mat, Color color)
	{
		mat.SetColor("_OutlineColor", color);
	}

	public static void SetOutlineWidth(Material mat, float width)
	{
		mat.SetFloat("_OutlineWidth", width);
	}

	public static void SetOutlineDepthOffset(Material mat, float offset)
	{
		mat.SetFloat("_OutlineDepthOffset", offset);
	}

	public static void SetStencilID(Material mat, byte id)
	{
		// A byte always converts to float exactly, over the whole 0 to 255 range.
		mat.SetFloat("_StencilID", id);
	}

	public static void SetStencilCompare(Material mat, eCompareFunc func)
	{
		mat.SetFloat("_StencilComp", (float)func);
	}

	public static void SetStencilOp(Material mat, eStencilOp op)
	{
		mat.SetFloat("_StencilOp", (float)op);
	}

	public static void SetOutlineStencilID(Material mat, byte id)
	{
		mat.SetFloat("_OutlineStencilID", id);
	}

	public static void SetOutlineStencilCompare(Material mat, eCompareFunc func)
	{
		mat.SetFloat("_OutlineStencilComp", (float)func);
	}

	public static void SetOutlineStencilOp(Material mat, eStencilOp op)
	{
		mat.SetFloat("_OutlineStencilOp", (float)op);
	}
}
