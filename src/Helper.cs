using UnityEngine;
using System;
using System.Reflection;

public static class Helper
{
	// カーブのタンジェント系
	public enum eTangentMode
	{
		eTangentMode_Editable	= 0,
		eTangentMode_Smooth		= 1,
		eTangentMode_Linear		= 2,
		eTangentMode_Stepped	= 3,
	};

	//////////////////////////////////////
	public static void ShowUsingMemory()
	{
	}
	
	//////////////////////////////////////
	public static void Break(bool b, string msg)
	{
		#if DEBUG
		if(!b)
		{
			Debug.LogError("##########@@@@@@@@@@@@@@@@@@@@@##########");
			Debug.LogError(msg);
			Debug.LogError("##########@@@@@@@@@@@@@@@@@@@@@##########");
		}
		#endif
	}
	
	//////////////////////////////////////
	public static void Log(string msg)
	{
		#if DEBUG
		Debug.Log(msg);
		#endif
	}

	///////////////////////////////////
	/// タンジェント計算
	static public float CalculateLinearTangent( AnimationCurve curve, int index, int toIndex )
	{
		return 	( curve[ index ].value - curve[ toIndex ].value ) / ( curve[ index ].time - curve[ toIndex ].time );
	}
	
	//////////////////////////////////////
	/// 乱数の初期化
	public static void RandomInit()
	{
		MathFunc.InitRandom();
	}

	//////////////////////////////////////
	/// float乱数を取得する
	public static float GetFRandom(float min, float max)
	{
		return	UnityEngine.Random.Range(min,max);
	}
	
	//////////////////////////////////////
	/// float乱数を取得する
	public static float GetFRandom()
	{
		return	UnityEngine.Random.value;
	}


	//////////////////////////////////////
	/// int乱数を取得する
	public static int GetIRandom(int min, int max)
	{
		if(min > max)
		{
			int temp = min;
			min = max;
			max = temp;
		}
		return	GetIRandom() % (max-min+1) + min;
	}
	
	//////////////////////////////////////
	/// int乱数を取得する
	public static int GetIRandom()
	{
		return	(int)(UnityEngine.Random.value * 8388607.0f);
	}

	//////////////////////////////////////
	/// -180.0f〜180.0fの乱数を取得
	public static float GetDegreeRandom()
	{
		return GetFRandom(-180.0f,180.0f);
	}

	//////////////////////////////////////
	/// アニメーションのブレンドニンド
	public static AnimationState InterpolateAnimationByFrame( Animation anim, string nextAnimName, float blendFrame, WrapMode wrap)
	{
		return InterpolateAnimation(anim, nextAnimName, Frame.Instance.FrameToSecond(blendFrame), wrap);
	}

	//////////////////////////////////////
	/// アニメーションのブレンドニンド
	public static AnimationState InterpolateAnimation( Animation anim, string nextAnimName, float blendSec, WrapMode wrap)
	{
		AnimationState	nextAnimState = anim[nextAnimName];
		Break( nextAnimState != null , "[InterpolateAnimation]not found " + nextAnimName );
		if(nextAnimState == null)
		{
			return null;
		}
		nextAnimState.wrapMode = ( wrap == WrapMode.Once ) ? WrapMode.ClampForever : wrap;
		anim.CrossFade( nextAnimName, blendSec, PlayMode.StopSameLayer );
		nextAnimState.time = 0f;
		
		return	nextAnimState;
	}

	//////////////////////////////////////
	/// アニメーションが再生中かどうか
	public static bool IsAnimationPlaying( AnimationState animState )
	{
		if(animState == null)
		{
			return false;
		}

		if( animState.wrapMode == WrapMode.Loop )
		{
			return	true;
		}
		if( animState.enabled == false )
		{
			return	false;
		}
		if( animState.time >= animState.length )
		{
			return	false;
		}
		return	true;
	}


	//////////////////////////////////////
	/// アニメーションを全部一時停止する。
	public static void PauseAnimation(Animation anim, bool bPause)
	{
		float speed = (bPause)? 0.0f: 1.0f;
		foreach(AnimationState animState in anim){
			animState.speed = speed;
		}
	}


	//////////////////////////////////////
	/// ShapeAnimationとDifferential用のアニメーションを取得する
	public static DifferentialAnimHandler GetShapeAndDifferentialAnimation(out Animation shapeAnim, out Animation differentialAnim, GameObject go)
	{
		shapeAnim 			= null;
		differentialAnim	= null;

		DifferentialAnimHandler	diffHandler = go.GetComponentInChildren<DifferentialAnimHandler>();
		if(diffHandler != null)
		{
			differentialAnim = diffHandler.GetAnimation();
		}

		foreach(Animation wkAnim in go.GetComponentsInChildren<Animation>())
		{
			if(wkAnim.Equals(differentialAnim))	continue;
			shapeAnim = wkAnim;
			break;
		}

		return	diffHandler;
	}

	//////////////////////////////
	/// 描画対象オブジェクトの名前を取得する
	public static string GetMeshNameByRenderer(Renderer rd)
	{
		MeshFilter	mf = rd.gameObject.GetComponent<MeshFilter>();
		if(mf != null)
		{
			if(mf.sharedMesh == null)	return	null;
			return	mf.sharedMesh.name;
		}
		
		SkinnedMeshRenderer smr = rd as SkinnedMeshRenderer;
		if(smr != null)
		{
			if(smr.sharedMesh == null)	return	null;
			return	smr.sharedMesh.name;
		}
		
		return	null;
	}

	//////////////////////////////
	/// 指定の描画対象オブジェクト以下のマテリアルから指定のマテリアル名前で探す
	public static Material SearchMaterial(Renderer[] rdArray, string matName)
	{
		return	SearchMaterial(rdArray, null, matName);
	}

	//////////////////////////////
	/// 指定の描画対象オブジェクト以下のマテリアルから指定のマテリアル名前で探す
	public static Material SearchMaterial(Renderer[] rdArray, string goName, string matName)
	{
		foreach(Renderer wkRd in rdArray)
		{
			if(goName != null && wkRd.gameObject.name.Equals(goName) == false)	continue;

			foreach(Material wkMat in wkRd.materials)
			{
				if(matName == wkMat.name)	return	wkMat;

				string wkName = new string(wkMat.name.ToCharArray());
				if(wkName.Contains(" (Instance)"))
				{
					wkName = wkName.Replace(" (Instance)", string.Empty);
				}
				if(wkName == matName)	return	wkMat;
			}
		}
		return	null;
	}

	//////////////////////////////
	/// マテリアルのRenderOrderを指定する
	public static void SetRenderOrder(GameObject go, int renderOrder)
	{
		SetRenderOrder(go.GetComponentsInChildren<Renderer>(), renderOrder);
	}
	
	//////////////////////////////
	/// マテリアルのRenderOrderを指定する
	public static void SetRenderOrder(Renderer[] mrArray, int renderOrder)
	{
		foreach(Renderer mr in mrArray)
		{
			foreach(Material mat in mr.materials){
				SetRenderOrder(mat, renderOrder);
			}
		}
	}
	
	//////////////////////////////
	/// マテリアルのRenderOrderを指定する
	public static void SetRenderOrder(Renderer mr, int renderOrder)
	{
		foreach(Material mat in mr.materials){
			SetRenderOrder(mat, renderOrder);
		}
	}
	
	//////////////////////////////
	/// マテリアルのRenderOrderを指定する
	public static void SetRenderOrder(Material mat, int renderOrder)
	{
		mat.renderQueue = renderOrder;
	}

	//////////////////////////////
	/// マテリアルのRenderColorを指定する
	public static void SetRenderColor(Renderer[] mrArray, Color color)
	{
		foreach(Renderer mr in mrArray)
		{
			foreach(Material mat in mr.materials){
				mat.SetColor("_Color", color);
			}
		}
	}
	
	//////////////////////////////
	/// マテリアルのRenderColorを指定する
	public static void SetRenderColor(Renderer mr, Color color)
	{
		foreach(Material mat in mr.materials){
			SetMaterialColor(mat, color);
		}
	}

	//////////////////////////////
	/// マテリアルのRenderColorを指定する
	public static void SetMaterialColor(Material mat, Color color)
	{
		mat.SetColor("_Color", color);
	}
	
	//////////////////////////////
	public static void SetTextureOffset(Renderer[] mrArray, Vector2 offs)
	{
		foreach(Renderer mr in mrArray)
		{
			foreach(Material mat in mr.materials){
				mat.SetTextureOffset("_MainTex", offs);
			}
		}
	}
	
	//////////////////////////////
	/// オブジェクトの描画ON／OFF
	public static void EnableRender(Renderer[] mrArray, bool bEnable)
	{
		if(mrArray == null) return;
		foreach(Renderer mr in mrArray)
		{
			if(mr != null){
				mr.enabled = bEnable;
			}
		}
	}

	//////////////////////////////
	public static void EnableRender(Renderer mr, bool bEnable)
	{
		if(mr != null){
			mr.enabled = bEnable;
		}
	}



	///////////////////////////////////
	/// 確率系
	
	///////////////////////////////////
	/// 確率計算
	public static bool CalcProbability( float freq )
	{
		if(freq <= 0.0f)	return	false;
		return GetFRandom() <= freq ? true : false;
	}
	
	
	
	//////////////////////////////////////
	/// コンポーネントコピー
	public static T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		
		// フィールド分だけ回してSet
		System.Reflection.FieldInfo[] fields = type.GetFields();
		foreach (System.Reflection.FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy as T;
	}
	
	//////////////////////////////////////
	/// 全部破棄
	public static void DestroyAll(GameObject go)
	{
		DestroyAll(go, 1.0f);
	}

	//////////////////////////////////////
	/// 全部破棄
	public static void DestroyAll(GameObject go, float frame)
	{
		DestroyAll(go, frame, true);
	}

	//////////////////////////////////////
	/// 全部破棄
	public static void DestroyAll(GameObject go, float frame, bool unloadAssets)
	{
		if(go == null) return;

		Transform[] wkTrfmArray = go.GetComponentsInChildren<Transform>();
		foreach(Transform wkTrfm in wkTrfmArray)
		{
			GameObject	wkGo = wkTrfm.gameObject;
			
			// 個別の削除処理が必要なやつ

			// Compornents
			if(wkGo.GetComponent<Rigidbody>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<Rigidbody>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<Camera>() != null){
				UnityEngine.Object.Destroy(wkGo.GetComponent<Camera>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<Light>() != null){
				UnityEngine.Object.Destroy(wkGo.GetComponent<Light>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<Animation>() != null)
			{
				foreach(AnimationState animState in wkGo.GetComponent<Animation>()){
					wkGo.GetComponent<Animation>().RemoveClip(animState.clip);
				}
				
				UnityEngine.Object.Destroy(wkGo.GetComponent<Animation>(), Frame.Instance.FrameToSecond(frame));
			}

			if(wkGo.GetComponent<ConstantForce>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<ConstantForce>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<Renderer>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<Renderer>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<AudioSource>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<AudioSource>(), Frame.Instance.FrameToSecond(frame));
			}

			if(wkGo.GetComponent<GUIText>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<GUIText>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<NetworkView>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<NetworkView>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<GUITexture>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<GUITexture>(), Frame.Instance.FrameToSecond(frame));
			}

			if(wkGo.GetComponent<Collider>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<Collider>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<HingeJoint>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<HingeJoint>(), Frame.Instance.FrameToSecond(frame));
			}
			if(wkGo.GetComponent<ParticleSystem>() != null)
			{
				UnityEngine.Object.Destroy(wkGo.GetComponent<ParticleSystem>(), Frame.Instance.FrameToSecond(frame));
			}


			// 共通のやつ
			UnityEngine.Object.Destroy(wkGo, Frame.Instance.FrameToSecond(frame));
		}


		UnityEngine.Object.Destroy(go, Frame.Instance.FrameToSecond(frame));

		if(unloadAssets){
			// ＭＩＢ解放
			Resources.UnloadUnusedAssets();
		}
	}

	//////////////////////////////////////
	/// 指定されたString変数がnull、あるいは長さ0の場合のかわりにnullを返す。
	public static string CheckAvailableString(string str)
	{
		return str == null || str.Length <= 0 ? null : str;
	}

	//////////////////////////////////////
	/// Fieldにタッチしたかどうか
	public static bool CheckFieldTouch(out RaycastHit hitInfo, Vector3 position, int layerMask)
	{
		Vector3	origin;
		origin = new Vector3();

		origin = position;
		origin.y = 100.0f;

		// レイ
		Vector3 vRayDir =  Vector3.up * -1;
		
		float distance = 10000.0f;

		return Physics.Raycast(origin, vRayDir, out hitInfo, distance, layerMask);
	}
	
	//////////////////////////////////////
	/// Fieldにタッチしたかどうか
	public static bool CheckFieldTouch(out RaycastHit[] hitInfoArray, Vector3 position, int layerMask)
	{
		Vector3	origin;
		origin = new Vector3();

		origin = position;
		origin.y = 100.0f;

		// レイ
		Vector3 vRayDir =  Vector3.up * -1;
		
		float distance = 10000.0f;

		hitInfoArray = Physics.RaycastAll(origin, vRayDir, distance, layerMask);
		return hitInfoArray.Length > 0;
	}
	
	///////////////////////////////////
	/// 全方位レイ散布当たり判定
	public static bool CollisionDetectionByScreenRayScattering(Camera cam, Vector3 cam_pos, Vector2 scrPosS, Vector2 scrPosD, float fPrecisionOfAngle, int layerMask)
	{
		// レイ
		Ray		tRayS = cam.ScreenPointToRay(scrPosS);
		Ray		tRayD = cam.ScreenPointToRay(scrPosD);
		
		return CollisionDetectionByScreenRayScattering(cam_pos, tRayS, tRayD, fPrecisionOfAngle, layerMask);
	}
	
	///////////////////////////////////
	/// 全方位レイ散布当たり判定
	public static bool CollisionDetectionByScreenRayScattering(Vector3 origin, Ray rayS, Ray rayD, float fPrecisionOfAngle, int layerMask)
	{
		// スクリーン視点距離
		float	fLength = Vector3.Angle(rayD.direction, rayS.direction);
		
		// レイ
		Vector3 ray = new Vector3();
		
		// 当たり判定
		if( Physics.Raycast( origin, rayS.direction, float.PositiveInfinity, layerMask ) )
		{
			return true;
		}
		
		if( Physics.Raycast( origin, rayD.direction, float.PositiveInfinity, layerMask ) )
		{
			return true;
		}
		
		for( float fLengthW = fPrecisionOfAngle ; fLengthW < fLength ; fLengthW += fPrecisionOfAngle )
		{
			ray = Vector3.Lerp(rayS.direction, rayD.direction, fLengthW / fLength);
			
			if( Physics.Raycast( origin, ray.normalized, float.PositiveInfinity, layerMask ) )
			{
				return true;
			}
		}
		
		return false;
	}

	///////////////////////////////////
	/// 画面の座標から実座標を求める。
	public static void CalculateWorldPosOfScreen(out Vector3 vCenter, out float width, out float height, Camera cam, Transform camTrfm, float zOffs)
	{
		// 画面左上の座標を得る
		Vector3	screenPos = Vector3.zero;
		screenPos.y = Screen.height;
		Ray 	ray = cam.ScreenPointToRay(screenPos);

		Vector3	directFrontal = ray.direction;
		Vector3	normalRight = -camTrfm.right;
		Vector3	normalUp = camTrfm.up;
		Vector3	normalForward = camTrfm.forward;
		Vector3	vCamPos = camTrfm.position;

		float	dotFrontal = MathFunc.Dot( ref directFrontal, ref normalForward );
		float	dotRight = MathFunc.Dot( ref directFrontal, ref normalRight );
		float	dotUp = MathFunc.Dot( ref directFrontal, ref normalUp );

		width = dotRight * zOffs / dotFrontal * 2.0f;
		height = dotUp * zOffs / dotFrontal * 2.0f;

		width = width * (GameScreen.Instance.screenSpace.fixedAspectSize.x / GameScreen.Instance.screenSpace.size.x);
		height = height * (GameScreen.Instance.screenSpace.fixedAspectSize.y / GameScreen.Instance.screenSpace.size.y);
		vCenter = vCamPos + normalForward * zOffs;
	}
	
	//////////////////////////////////////
	/// 現在のデバイスはRetinaじゃないか？
	public static bool IsNonRetina()
	{
		return false;
	}

	//////////////////////////////////////////
	///  #RRGGBB, #RRGGBBAAの形式の文字列からColorを読み取る
	public static Color ParseColorCode(string code)
	{
		if( !string.IsNullOrEmpty(code) && code[0]=='#' ){
			string codeRGB = code.Replace("#",string.Empty);
			if( codeRGB.Length<=6 ){
				codeRGB += "FF";
			}
			int colCode = Convert.ToInt32(codeRGB,16);
			byte[] tRGBA = BitConverter.GetBytes( colCode );
			Color color = new Color( tRGBA[3] / 255.0f, tRGBA[2] / 255.0f, tRGBA[1] / 255.0f, tRGBA[0] / 255.0f );
			return color;
		}
		return Color.white;
	}

	////////////////////////////////////
	/// IdentifierForVendorに相当するId　(SystemInfo.deviceUniqueIdentifierがAndroidで参照不可な時に利用)
	public static string GetUniqueIDForVendor()
	{
		AndroidJavaClass jUnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jCurrentActivity = jUnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject jContentResolver = jCurrentActivity.Call<AndroidJavaObject>("getContentResolver");
		AndroidJavaClass jSecureClass = new AndroidJavaClass("android.provider.Settings$Secure");
		string android_id = jSecureClass.CallStatic<string>("getString", jContentResolver, "android_id");
		return android_id;
	}
}
