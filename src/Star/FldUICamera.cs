/*
 * Builds an orthographic camera for the FldUI layer and maps world or screen positions into its
 * canvas space. That space is 1334 units wide, and its height is scaled to the screen's shape.
 */
using UnityEngine;

namespace Star
{
	public class FldUICamera : MonoBehaviour
	{
		//UIキャンバス用カメラを作る//
		private const float WD_KEY = 1334.0f;
		private const float HI_KEY = 750.0f;
		public static void CreateUICamera()
		{
			GameObject obj;
			Camera	cobj;
			// Width stays at 1334 and the height follows the screen. A 1334x750 screen gives 750
			// and a 4:3 screen gives about 1000, and orthographicSize is half of that.
			float sizef = ( WD_KEY / HI_KEY );
			float screenasp = (float)Screen.width / (float)Screen.height;
			float high;
			high = sizef / screenasp * HI_KEY;

			obj = new GameObject( "UI_Camera" );
			cobj = obj.AddComponent<Camera>();
			cobj.orthographic = true;
			cobj.orthographicSize = high * 0.5f;
			cobj.cullingMask = LayerMask.GetMask( "FldUI" );
			cobj.depth = 100.0f;
			cobj.nearClipPlane = 0.0f;
			cobj.farClipPlane = 100.0f;
			// With depth 100 and nothing cleared, the camera draws on top of the other cameras'
			// output.
			cobj.clearFlags = CameraClearFlags.Nothing;
		}

		//キャンバス上のポジション演算
		public static Vector3 CalcCanvasPos( Camera pcamera , Vector3 pworldpos)
		{
			Vector3 pos, retpos;
			float rate;
			float sizef = ( WD_KEY / HI_KEY );
			float screenasp = (float)Screen.width / (float)Screen.height;
			rate = sizef / screenasp * HI_KEY;
			
			pos = pcamera.WorldToViewportPoint( pworldpos );
			retpos = Vector3.zero;
			// 667 is half of 1334, so viewport x from 0 to 1 maps to -667 to 667, and y is centred
			// on the same way.
			retpos.x = WD_KEY * pos.x - 667.0f;
			retpos.y = rate * pos.y - rate * 0.5f;
			return	retpos;
		}

		public static Vector3 CalcScreenCanvasPos( Vector2 pscreen )
		{
			Vector2 pos;
			Vector3 retpos;
			float rate;
			float sizef = ( WD_KEY / HI_KEY );
			float screenasp = (float)Screen.width / (float)Screen.height;
			rate = sizef / screenasp * HI_KEY;
			
			pos = Vector2.zero;
			pos.x = pscreen.x / Screen.width;
			pos.y = pscreen.y / Screen.height;
			retpos = Vector3.zero;
			retpos.x = WD_KEY * pos.x - 667.0f;
			retpos.y = rate * pos.y - rate * 0.5f;
			return	retpos;
		}

	}
}
