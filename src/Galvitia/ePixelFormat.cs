/*
 * Invalid is -1, then RGBA8888 0, RGB888 1, A8 2.
 */
namespace Galvitia
{
	// テクスチャのピクセルフォーマット
	public enum ePixelFormat
	{
		ePixelFormat_Invalid = -1,
		ePixelFormat_RGBA8888,
		ePixelFormat_RGB888,
		ePixelFormat_A8,
	}
}
