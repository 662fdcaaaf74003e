/*
 * Copies what the crash-target camera renders into a screen-sized render texture and shows it on a
 * quad mesh on this object, through a per-instance copy of a base material whose shader animates
 * the image from a progress rate. Awake calls Setup, which builds the texture, the material copy
 * and the quad, then points the target camera at the texture. Prepare or Play uploads every Param
 * value to the material. Update then advances the rate by deltaTime over the lifespan, eases it by
 * eMove, and calls Kill once it leaves 0..1. m_History holds the last values sent, so each Set
 * method writes only values that changed.
 */
using UnityEngine;

public class PixelCrashWrapper : MonoBehaviour
{
	//-----------------------------------------------
	// Initialize to set
	//-----------------------------------------------
	public ConstSettings m_ConstSettings;

	/// <summary>
	/// Setup fails while this is null; AttachTargetCamera redirects its output into m_Texture.
	/// </summary>
	public Camera m_CrashTargetCamera;
	/// <summary>
	/// Setup fails while this is null; its orthographicSize sets the quad's half-height in
	/// CreateRenderObject and SetMeshScale.
	/// </summary>
	public Camera m_RenderCamera;

	/// <summary>
	/// Template only: Setup fails while it is null and never writes to it.
	/// </summary>
	public Material m_PixelCrashMaterialBase;
	/// <summary>
	/// Setup overwrites this with a copy of the base, so parameter and keyword changes affect only
	/// this instance.
	/// </summary>
	public Material m_PixelCrashMaterial;

	//-----------------------------------------------
	// Param to set
	//-----------------------------------------------
	public Param m_Param;
	/// <summary>
	/// Last values written to the material, compared by each Set method so that unchanged values
	/// are not written again.
	/// </summary>
	private Param m_History;

	//-----------------------------------------------
	// Internal Object
	//-----------------------------------------------
	private RenderTexture m_Texture;
	private Renderer m_Renderer;
	private MeshFilter m_MeshFilter;
	private Mesh m_Mesh;
	/// <summary>
	/// Non-null once Setup has run, which makes a second Setup return false.
	/// </summary>
	private GameObject m_GO;

	//-----------------------------------------------
	// Internal Data
	//-----------------------------------------------
	[SerializeField]
	private bool m_DebugStartFlg;
	[SerializeField]
	private Texture m_DebugTexture;
	/// <summary>
	/// Linear progress before easing: rises from 0 with a positive lifespan and falls from 1 with a
	/// negative one.
	/// </summary>
	private float m_Rate;
	private bool m_isAlive;
	/// <summary>
	/// Kept apart from the renderer so that EnableRender called before Setup is applied when the
	/// renderer is created.
	/// </summary>
	private bool m_isEnableRender = true;

	//-----------------------------------------------
	// Enum
	//-----------------------------------------------
	public enum eType
	{
		Invalid = -1,
		None,
		Line,
		Circle,
	}

	/// <summary>
	/// Easing picked in Update; at a rate of 0.5 these give 0.9375, 0.75, 0.5, 0.25 and 0.0625 in
	/// order.
	/// </summary>
	public enum eMove
	{
		Slowdown_x2,
		Slowdown,
		Standard,
		Acceleration,
		Acceleration_x2,

	}

	//-----------------------------------------------
	//	Property
	//-----------------------------------------------
	public float rate { get { return m_Rate; } }
	public bool isAlive { get { return m_isAlive; } }

	/// <summary>
	/// Clears the camera target only if it still points at our texture, so a camera given another
	/// target is left alone.
	/// </summary>
	void OnDestroy()
	{
		if ( m_CrashTargetCamera != null
		&& m_CrashTargetCamera.targetTexture == m_Texture ) {
			m_CrashTargetCamera.targetTexture = null;
		}

		if ( m_Texture != null ) {
			m_Texture.Release();
			Destroy( m_Texture );
			m_Texture = null;
		}
		// The material is only a copy made by Setup when m_GO is set.
		if ( m_GO != null && m_PixelCrashMaterial != null ) {
			Destroy( m_PixelCrashMaterial );
			m_PixelCrashMaterial = null;
		}
	}

	//-----------------------------------------------
	// Shader Parameter Setter( internal )
	//-----------------------------------------------
	void SetProgressRate( float rate )
	{
		m_PixelCrashMaterial.SetFloat( "_ProgressRate", rate );
	}

	//-----------------------------------------------
	// OutputSettings
	//-----------------------------------------------
	public void SetGravity()
	{
		if ( m_Param.m_Gravity != m_History.m_Gravity ) {
			m_PixelCrashMaterial.SetVector( "_Gravity" , m_Param.m_Gravity );
			m_History.m_Gravity = m_Param.m_Gravity;
		}
	}
	public void SetNormalGravity()
	{
		if ( m_Param.m_NormalGravity != m_History.m_NormalGravity ) {
			m_PixelCrashMaterial.SetVector( "_NormalGravity" , m_Param.m_NormalGravity );
			m_History.m_NormalGravity = m_Param.m_NormalGravity;
		}
	}
	public void SetFirstCommonVelocity()
	{
		if ( m_Param.m_FirstCommonVelocity != m_History.m_FirstCommonVelocity ) {
			m_PixelCrashMaterial.SetVector( "_FirstCommonVelocity" , m_Param.m_FirstCommonVelocity );
			m_History.m_FirstCommonVelocity = m_Param.m_FirstCommonVelocity;
		}
	}
	public void SetFirstNormalVelocity()
	{
		if ( m_Param.m_FirstNormalVelocity != m_History.m_FirstNormalVelocity ) {
			m_PixelCrashMaterial.SetVector( "_FirstNormalVelocity" , m_Param.m_FirstNormalVelocity );
			m_History.m_FirstNormalVelocity = m_Param.m_FirstNormalVelocity;
		}
	}
	public void SetType()
	{
		if ( m_Param.m_Type != m_History.m_Type ) {
			// The numeric value is sent as well as the keywords; None or Invalid leave the
			// keywords as they were.
			m_PixelCrashMaterial.SetFloat( "_NormalShape" , (float)((int)m_Param.m_Type) );
			switch ( m_Param.m_Type ) {
			case eType.Line:
				m_PixelCrashMaterial.EnableKeyword( "_NORMALSHAPE_RAY" );
				m_PixelCrashMaterial.DisableKeyword( "_NORMALSHAPE_CIRCLE" );
				break;
			case eType.Circle:
				m_PixelCrashMaterial.DisableKeyword( "_NORMALSHAPE_RAY" );
				m_PixelCrashMaterial.EnableKeyword( "_NORMALSHAPE_CIRCLE" );
				break;

			}
			m_History.m_Type = m_Param.m_Type;
		}
	}
	public void SetShapeArgment()
	{
		if ( m_Param.m_ShapeArgment != m_History.m_ShapeArgment ) {
			m_PixelCrashMaterial.SetVector( "_ShapeArgment" , m_Param.m_ShapeArgment );
			m_History.m_ShapeArgment = m_Param.m_ShapeArgment;
		}
	}
	public void SetInvertMoveToNormalDir()
	{
		if ( m_Param.m_InvertMoveToNormalDir != m_History.m_InvertMoveToNormalDir ) {
			// A float and a keyword pair are both updated, so exactly one of the two keywords is
			// enabled after a change.
			m_PixelCrashMaterial.SetFloat( "_InvertMoveToNormalDir" , m_Param.m_InvertMoveToNormalDir ? 1.0f : 0.0f );
			if ( m_Param.m_InvertMoveToNormalDir ) {
				m_PixelCrashMaterial.DisableKeyword( "_INVERTMOVETONORMALDIR_DISABLE" );
				m_PixelCrashMaterial.EnableKeyword( "_INVERTMOVETONORMALDIR_ENABLE" );
			} else {
				m_PixelCrashMaterial.EnableKeyword( "_INVERTMOVETONORMALDIR_DISABLE" );
				m_PixelCrashMaterial.DisableKeyword( "_INVERTMOVETONORMALDIR_ENABLE" );
			}
			m_History.m_InvertMoveToNormalDir = m_Param.m_InvertMoveToNormalDir;
		}
	}
	public void SetMulColor()
	{
		if ( m_Param.m_MulColor != m_History.m_MulColor ) {
			m_PixelCrashMaterial.SetColor( "_MulColor" , m_Param.m_MulColor );
			m_History.m_MulColor = m_Param.m_MulColor;
		}
	}
	public void SetAddColor()
	{
		if ( m_Param.m_AddColor != m_History.m_AddColor ) {
			m_PixelCrashMaterial.SetColor( "_AddColor" , m_Param.m_AddColor );
			m_History.m_AddColor = m_Param.m_AddColor;
		}
	}
	public void SetBaseAddColor()
	{
		if ( m_Param.m_BaseAddColor != m_History.m_BaseAddColor ) {
			m_PixelCrashMaterial.SetColor( "_BaseAddColor" , m_Param.m_BaseAddColor );
			m_History.m_BaseAddColor = m_Param.m_BaseAddColor;
		}
	}
	public void SetHDRFactor()
	{
		if ( m_Param.m_HDRFactor != m_History.m_HDRFactor ) {
			m_PixelCrashMaterial.SetFloat( "_HDRFactor" , m_Param.m_HDRFactor );
			m_History.m_HDRFactor = m_Param.m_HDRFactor;
		}
	}
	public void SetChangeHDRFactor()
	{
		if ( m_Param.m_ChangeHDRFactor != m_History.m_ChangeHDRFactor ) {
			m_PixelCrashMaterial.SetFloat( "_ChangeHDRFactor" , m_Param.m_ChangeHDRFactor );
			m_History.m_ChangeHDRFactor = m_Param.m_ChangeHDRFactor;
		}
	}
	public void SetChangeThreshold()
	{
		if ( m_Param.m_ChangeThreshold != m_History.m_ChangeThreshold ) {
			m_PixelCrashMaterial.SetFloat( "_ChangeThreshold" , m_Param.m_ChangeThreshold );
			m_History.m_ChangeThreshold = m_Param.m_ChangeThreshold;
		}
	}
	public void SetFadeThreshold()
	{
		if ( m_Param.m_FadeThreshold != m_History.m_FadeThreshold ) {
			m_PixelCrashMaterial.SetFloat( "_FadeThreshold" , m_Param.m_FadeThreshold );
			m_History.m_FadeThreshold = m_Param.m_FadeThreshold;
		}
	}
	/// <summary>
	/// The vector sent includes an offset built from the arguments, but m_History records m_Param's
	/// value without it, so the change test ignores the offset.
	/// </summary>
	public void SetNoiseTextureParam( float addX = 0.0f, float addY = 0.0f )
	{
		if ( m_Param.m_NoiseTextureParam != m_History.m_NoiseTextureParam ) {
			m_PixelCrashMaterial.SetVector( "_NoiseTextureParam" , m_Param.m_NoiseTextureParam + new Vector4( addX , addX , 0.0f , 0.0f ) );
			m_History.m_NoiseTextureParam = m_Param.m_NoiseTextureParam;
		}
	}

	//-----------------------------------------------
	//	Constructor
	//-----------------------------------------------
	void Awake()
	{
		this.Setup();
	}
		

	//-----------------------------------------------
	//	Public function
	//-----------------------------------------------
	public bool Setup()
	{
		if ( m_GO != null ) {
			return false;
		}
		if ( m_PixelCrashMaterialBase == null ) {
			return false;
		}
		if ( m_RenderCamera == null ) {
			return false;
		}
		if ( m_CrashTargetCamera == null ) {
			return false;
		}

		m_GO = this.gameObject;
		m_History = new Param();
		m_Rate = 0.0f;

		if ( m_ConstSettings == null ) {
			m_ConstSettings = new ConstSettings();
		}

		this.CreateRenderTarget();
		this.CreateRenderObject();
		this.AttachTargetCamera();

		// Fills the history with sentinel values so the next full upload writes every parameter.
		m_History.SetDirty();

		return true;
	}

	/// <summary>
	/// Keeps an existing created texture; otherwise sizes one to the current screen, for example
	/// 1920x1080 in ARGB32 with the configured depth.
	/// </summary>
	private void CreateRenderTarget()
	{
		if ( m_Texture != null && m_Texture.IsCreated() ) {
			return;
		}

		m_Texture = new RenderTexture( Screen.width , Screen.height , m_ConstSettings.m_TextureDepth , RenderTextureFormat.ARGB32 );
		m_Texture.antiAliasing = 1;
		m_Texture.useMipMap = false;
		m_Texture.autoGenerateMips = false;
		m_Texture.Create();
	}

	/// <summary>
	/// Both texture bindings go to the same albedo slot 0, so the later debug binding replaces the
	/// render texture.
	/// </summary>
	private void AttachTargetCamera()
	{
		if ( m_CrashTargetCamera != null ) {
			m_CrashTargetCamera.targetTexture = m_Texture;
		}

		GalvitiaShaderUtility.SetTexture( m_PixelCrashMaterial , m_Texture , Galvitia.eTextureType.eTextureType_Albedo , 0 );

		if ( m_DebugTexture != null ) {
			GalvitiaShaderUtility.SetTexture( m_PixelCrashMaterial , m_DebugTexture , Galvitia.eTextureType.eTextureType_Albedo , 0 );
		}
	}

	/// <summary>
	/// Adds a MeshRenderer and a MeshFilter to this object and builds one quad that fills the
	/// render camera's orthographic view. With a 1920x1080 screen and size 5, the aspect is 1.778
	/// and the corners are at x ±8.89 and y ±5 in local space.
	/// </summary>
	private void CreateRenderObject()
	{
		m_PixelCrashMaterial = new Material( m_PixelCrashMaterialBase );
		m_Renderer = m_GO.AddComponent<MeshRenderer>();
		m_Renderer.material = m_PixelCrashMaterial;			// render target object

		m_MeshFilter = m_GO.AddComponent<MeshFilter>();
		// On a filter with no mesh assigned, reading mesh creates a new Mesh, and that Mesh is the
		// one edited below.
		m_Mesh = m_MeshFilter.mesh;
		Vector3[] vertices = new Vector3[4];					// patch vertex
		Vector2[] uvs = new Vector2[4];
		Color[] colors = new Color[4];
		int[] indexs = new int [4];

		float aspect = (float)Screen.width / (float)Screen.height;
		float size = m_RenderCamera.orthographicSize;

		vertices[0] = new Vector3( -aspect * size , -size , 0.0f );
		vertices[1] = new Vector3( +aspect * size , -size , 0.0f );
		vertices[2] = new Vector3( -aspect * size , +size , 0.0f );
		vertices[3] = new Vector3( +aspect * size , +size , 0.0f );

		uvs[0] = new Vector2( 0.0f , 0.0f );
		uvs[1] = new Vector2( 1.0f , 0.0f );
		uvs[2] = new Vector2( 0.0f , 1.0f );
		uvs[3] = new Vector2( 1.0f , 1.0f );

		colors[0] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		colors[1] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		colors[2] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		colors[3] = new Color( 1.0f, 1.0f, 1.0f, 1.0f );

		// Order 0,1,3,2 walks the perimeter (bottom-left, bottom-right, top-right, top-left) as
		// Quads topology needs; 0,1,2,3 would cross the diagonal.
		indexs[0] = 0;
		indexs[1] = 1;
		indexs[2] = 3;
		indexs[3] = 2;

		m_Mesh.vertices = vertices;
		m_Mesh.uv = uvs;
		m_Mesh.colors = colors;
		m_Mesh.SetIndices( indexs, MeshTopology.Quads , 0 );

		// Applies any EnableRender call made before the renderer existed.
		m_Renderer.enabled = m_isEnableRender;
	}

	/**
	 *	メッシュのスケールを変更する
	 */
	public void SetMeshScale( float scale = 1.0f )
	{
		Vector3[]	vertices = new Vector3[4];
		float aspect = (float)Screen.width / (float)Screen.height;
		float size = m_RenderCamera.orthographicSize * scale;

		vertices[0] = new Vector3( -aspect * size , -size , 0.0f );
		vertices[1] = new Vector3( +aspect * size , -size , 0.0f );
		vertices[2] = new Vector3( -aspect * size , +size , 0.0f );
		vertices[3] = new Vector3( +aspect * size , +size , 0.0f );

		m_Mesh.vertices = vertices;
	}

	/// <summary>
	/// Sets the same vertex color on all four corners, replacing the white set at creation.
	/// </summary>
	public void SetMeshColor( Color color )
	{
		Color[] colors = new Color[4];

		colors[0] = color;
		colors[1] = color;
		colors[2] = color;
		colors[3] = color;

		m_Mesh.colors = colors;
	}

	/// <summary>
	/// Uploads every parameter without starting a run, so m_isAlive and Update are unaffected. A
	/// startRate of 0 means choose from the lifespan: 0 when it is at least 0, 1 when negative; any
	/// other value is used as given. Returns false if no created texture exists.
	/// </summary>
	public bool Prepare( float startRate = 0.0f )
	{
		if ( m_Texture == null ) {
			return false;
		}
		if ( m_Texture.IsCreated() == false ) {
			return false;
		}

		this.AttachTargetCamera();

		if ( startRate == 0.0f ) {
			if ( m_Param.m_LifeSpanSec >= 0.0f ) {
				m_Rate = 0.0f;
			} else {
				m_Rate = 1.0f;
			}
		} else {
			m_Rate = startRate;
		}

		m_History.SetDirty();
		// SetDirty leaves the bool at false, which would equal a false Param and skip the keyword
		// update; storing the opposite forces it to be written.
		m_History.m_InvertMoveToNormalDir = ! m_Param.m_InvertMoveToNormalDir;
		this.SetProgressRate( m_Rate );
		this.SetGravity();
		this.SetNormalGravity();
		this.SetFirstCommonVelocity();
		this.SetFirstNormalVelocity();
		this.SetType();
		this.SetShapeArgment();
		this.SetInvertMoveToNormalDir();
		this.SetMulColor();
		this.SetAddColor();
		this.SetBaseAddColor();
		this.SetHDRFactor();
		this.SetChangeHDRFactor();
		this.SetChangeThreshold();
		this.SetFadeThreshold();
		// Random arguments make the noise offset change on each call.
		this.SetNoiseTextureParam( Random.Range( 0.0f , 1.0f ) , Random.Range( 0.0f , 1.0f ) );

		return true;
	}
	/// <summary>
	/// Same upload as Prepare, but it refuses while a run is active and then marks one active. Its
	/// default start test uses lifespan &gt; 0, so a lifespan of exactly 0 starts at 1 here and at
	/// 0 in Prepare.
	/// </summary>
	public bool Play( float startRate = 0.0f )
	{
		if ( m_Texture == null ) {
			return false;
		}
		if ( m_Texture.IsCreated() == false ) {
			return false;
		}
		if ( m_isAlive ) {
			return false;
		}

		this.AttachTargetCamera();

		m_isAlive = true;
		if ( startRate == 0.0f ) {
			if ( m_Param.m_LifeSpanSec > 0.0f ) {
				m_Rate = 0.0f;
			} else {
				m_Rate = 1.0f;
			}
		} else {
			m_Rate = startRate;
		}
	
		m_History.SetDirty();
		m_History.m_InvertMoveToNormalDir = ! m_Param.m_InvertMoveToNormalDir;
		this.SetProgressRate( m_Rate );
		this.SetGravity();
		this.SetNormalGravity();
		this.SetFirstCommonVelocity();
		this.SetFirstNormalVelocity();
		this.SetType();
		this.SetShapeArgment();
		this.SetInvertMoveToNormalDir();
		this.SetMulColor();
		this.SetAddColor();
		this.SetBaseAddColor();
		this.SetHDRFactor();
		this.SetChangeHDRFactor();
		this.SetChangeThreshold();
		this.SetFadeThreshold();
		this.SetNoiseTextureParam( Random.Range( 0.0f , 1.0f ) , Random.Range( 0.0f , 1.0f ) );

		return true;
	}

	/// <summary>
	/// Stores the flag even before the renderer exists, so CreateRenderObject can apply it later.
	/// </summary>
	public void EnableRender( bool flg )
	{
		if ( m_Renderer != null ) {
			m_Renderer.enabled = flg;
		}

		m_isEnableRender = flg;
	}

	public bool IsEnableRender()
	{
		return m_isEnableRender;
	}

	/// <summary>
	/// Returns false if nothing is running; otherwise stops Update's advance and writes the raw,
	/// uneased rate. At the clamped ends 0 and 1 every easing curve gives the same value.
	/// </summary>
	public bool Kill()
	{
		if ( m_isAlive == false ) {
			return false;
		}

		m_isAlive = false;
		this.SetProgressRate( m_Rate );

		return true;
	}

	/// <summary>
	/// With a lifespan of 5 s at 60 fps each frame adds about 0.0033, so the rate passes 1 after
	/// roughly 300 frames; a negative lifespan counts down from 1 instead.
	/// </summary>
	void Update()
	{
		if ( m_isAlive == false ) {
			if ( m_DebugStartFlg ) {
				this.Play();
				m_DebugStartFlg = false;
			}
			return;
		}

		m_Rate += Time.deltaTime / m_Param.m_LifeSpanSec;

		if ( ( m_Param.m_LifeSpanSec > 0.0f && m_Rate > 1.0f )
		||	( m_Param.m_LifeSpanSec < 0.0f && m_Rate < 0.0f ) ) {
			// Clamping before Kill makes the last value written exactly 0 or 1 rather than an
			// overshoot.
			m_Rate = Mathf.Clamp01( m_Rate );
			this.Kill();
			return;
		}

		float dispRate = m_Rate;
		switch ( m_Param.m_RateMove ) {
		case eMove.Slowdown_x2:
			// Slowdown curves ease out by mirroring: with a rate of 0.5, 1 - 0.5² gives 0.75.
			dispRate = 1.0f - dispRate;
			dispRate *= dispRate;
			dispRate *= dispRate;
			dispRate = 1.0f - dispRate;
			break;
		case eMove.Slowdown:
			dispRate = 1.0f - dispRate;
			dispRate *= dispRate;
			dispRate = 1.0f - dispRate;
			break;
		case eMove.Acceleration:
			dispRate *= dispRate;
			break;
		case eMove.Acceleration_x2:
			dispRate *= dispRate;
			dispRate *= dispRate;
			break;
		}

		this.SetProgressRate( dispRate );
	}

	//-----------------------------------------------
	// internal class
	//-----------------------------------------------
	[System.Serializable]
	public class ConstSettings
	{
		public int m_TextureDepth;
		public int m_TextureWidth = 1920;
		public int m_TextureHeight = 1080;
		public RenderTextureFormat m_TextureFormat = RenderTextureFormat.DefaultHDR;
	}

	[System.Serializable]
	public class Param
	{
		public eType m_Type;
		public eMove m_RateMove;
		public float m_LifeSpanSec;

		public Vector4 m_Gravity;
		public Vector4 m_NormalGravity;
		public Vector4 m_FirstCommonVelocity;
		public Vector4 m_FirstNormalVelocity;
		public Vector4 m_ShapeArgment;
		public bool m_InvertMoveToNormalDir;

		public Color m_MulColor;
		public Color m_AddColor;
		public Color m_BaseAddColor;

		public float m_HDRFactor;
		public float m_ChangeHDRFactor;
		public float m_ChangeThreshold;
		public float m_FadeThreshold;
		public Vector4 m_NoiseTextureParam;

		public Param()
		{
			this.SetDefault();
		}

		public void SetDefault()
		{
			m_Type = eType.Line;
			m_RateMove = eMove.Standard;
			m_LifeSpanSec = 5.0f;

			m_Gravity = new Vector4( 0.0f , 0.0f , 0.0f , 0.0f );
			m_NormalGravity = new Vector4( 0.0f , 0.0f , 0.0f , 0.0f );
			m_FirstCommonVelocity = new Vector4( 0.0f , 0.0f , 0.0f , 0.0f );
			m_FirstNormalVelocity = new Vector4( -0.5f , 0.4f , 0.5f , 0.8f );
			m_ShapeArgment = new Vector4( 0.5f , 0.0f , 0.0f , 1.0f );
			m_InvertMoveToNormalDir = true;

			m_MulColor = new Color( 1.0f , 1.0f , 1.0f , 1.0f );
			m_AddColor = new Color( 1.0f , 1.0f , 1.0f , 1.0f );
			m_BaseAddColor = new Color( 0.0f , 0.0f , 0.0f , 1.0f );

			m_HDRFactor = 1.0f;
			m_ChangeHDRFactor = 0.3f;
			m_ChangeThreshold = 0.1f;
			m_FadeThreshold = 0.2f;
			m_NoiseTextureParam = new Vector4( 0.0f , 0.0f , 3.2785f , 3.2785f );
		}

		/// <summary>
		/// Sentinel values such as -10000 and -1 that ordinary settings will not match, so every
		/// compared field is rewritten; m_RateMove and m_LifeSpanSec are not compared by any Set
		/// method.
		/// </summary>
		public void SetDirty()
		{
			m_Type = eType.Invalid;
			m_RateMove = eMove.Standard;
			m_LifeSpanSec = 0.0f;

			m_Gravity = new Vector4( -10000.0f , 0.0f , 0.0f , 0.0f );
			m_NormalGravity = new Vector4( -10000.0f , 0.0f , 0.0f , 0.0f );
			m_FirstCommonVelocity = new Vector4( -10000.0f , 0.0f , 0.0f , 0.0f );
			m_FirstNormalVelocity = new Vector4( -10000.0f , 0.0f , 0.0f , 0.0f );
			m_ShapeArgment = new Vector4( -10000.0f , 0.0f , 0.0f , 1.0f );
			m_InvertMoveToNormalDir = false;

			m_MulColor = new Color( 10000.0f , 1.0f , 1.0f , 1.0f );
			m_AddColor = new Color( 10000.0f , 1.0f , 1.0f , 1.0f );
			m_BaseAddColor = new Color( 10000.0f , 0.0f , 0.0f , 1.0f );

			m_HDRFactor = -1.0f;
			m_ChangeHDRFactor = -1.0f;
			m_ChangeThreshold = -1.0f;
			m_FadeThreshold = -1.0f;
			m_NoiseTextureParam = new Vector4( 10000.0f , 0.0f , 0.0f , 0.0f );
		}
	}
}
