/*
 * Names double as shader property prefixes once the "eTextureType_" part is stripped.
 */
namespace Galvitia
{
	// テクスチャの用途
	public enum eTextureType
	{
		eTextureType_Albedo,
		eTextureType_Normal,
		eTextureType_Specular,
	}
}
