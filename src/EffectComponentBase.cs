/*
 * Base MonoBehaviour for effect components. Unity's Awake calls Init, which sets up locators, and
 * OnDestroy calls Release, which destroys locator objects recorded as owned. Subclasses override
 * the virtual property accessors (count, array size, get/set, type, name), Shot, Kill and
 * GetLocatorNum; the base versions report no properties and Shot and Kill return false. Locators
 * are kept in two parallel arrays, the serialized m_Locators and the runtime m_LocatorTransforms,
 * both sized from GetLocatorNum.
 */
using UnityEngine;
using System;
using Galvitia;

public class EffectComponentBase : MonoBehaviour
{
	protected bool m_isAlive = false;
	[SerializeField]
	protected bool m_isActive = false;

	public virtual bool isAlive
	{
		get{ return m_isAlive; }
		protected set{ m_isAlive = value; }
	}
	public virtual bool isActive
	{
		get{ return m_isActive; }
		set{ m_isActive = value; }
	}

	void OnApplicationQuit()
	{
	}

	// 追加プロパティ数
	public virtual int GetPropertyNum() { return 0; }

	// 追加プロパティのデータ数（参照配列の使用サイズ）
	public virtual int GetArrayNum( int propertyIdx ) { return 0; }

	// データ取得
	public virtual object GetValue( int propertyIdx, int arrayIdx ) { return null; }

	// データ設定
	public virtual void SetValue( int propertyIdx, int arrayIdx, int tgtIdx, object value ) {}

	// データ設定
	public virtual void SetValue( int propertyIdx, int arrayIdx, int tgtIdx, int componentIdx, float value ) {}

	// データタイプ取得
	public virtual eEffectAnimTypeCode GetTypeCode( int propertyIdx )   { return eEffectAnimTypeCode.Invalid; }

	// データタイプ取得
	public virtual System.Type GetPropertType( int propertyIdx) { return typeof(System.Object); }

	// プロパティ名取得
	public virtual string GetPropertyName( int propertyIdx)  { return null; }
	
	public virtual EffectRuleBase GetEffectRule() { return null; }

	//クローン作成
	public EffectComponentBase Clone()
	{
		// Shallow copy: the clone shares the same m_Locators and m_LocatorTransforms arrays with
		// the original rather than getting copies of them.
		return (EffectComponentBase)this.MemberwiseClone();
	}
	
	protected const int DEFAULT_LOCATOR_NUM = 1;

	public EffectLocator[]				m_Locators;
	protected Transform[]				m_LocatorTransforms;

	public virtual int GetLocatorNum()
	{
		return DEFAULT_LOCATOR_NUM;
	}
	/// <summary>
	/// Ensures m_Locators has at least GetLocatorNum slots. A shorter array is replaced by a longer
	/// one with existing entries kept at the same indices, and a longer one is left as is; e.g.
	/// length 1 with GetLocatorNum 3 becomes length 3 with slot 0 kept.
	/// </summary>
	public void PrepareLocator()
	{
		if( m_Locators == null )
		{
			m_Locators = new EffectLocator[ GetLocatorNum() ];
		}
		else
		{
			int idx = m_Locators.Length;
			if( idx < GetLocatorNum() )
			{
				EffectLocator[] work = new EffectLocator[ GetLocatorNum() ];
				for( int i=0;i<idx;i++ )
				{
					work[i] = m_Locators[i];
				}

				m_Locators = work;
			}
		}
	}
	public void SetLocator( int idx, EffectLocator locator )
	{
		m_Locators[idx] = locator;
	}
	public EffectLocator GetLocator( int idx )
	{
		return m_Locators[idx];
	}
	public void SetLocatorsTransform( int idx, Transform trans )
	{
		m_LocatorTransforms[idx] = trans;
	}
	public Transform GetLocatorsTransform( int idx )
	{
		return m_LocatorTransforms[idx];
	}
	/// <summary>
	/// Allocates a fresh transform array on every call. With more than one locator, each empty slot
	/// gets a new GameObject holding an EffectLocator, parented under this component, with that
	/// object recorded as owner so ReleaseLocator can destroy it later.
	/// </summary>
	protected void InitLocator()
	{
		PrepareLocator();

		m_LocatorTransforms = new Transform[GetLocatorNum()];

		if( GetLocatorNum() > 1 )
		{
			for( int i=0;i<GetLocatorNum();i++ )
			{
				if( m_Locators[i] == null )
				{
					GameObject locator = new GameObject("LocatorObject["+i+"]");
					m_Locators[i] = locator.AddComponent<EffectLocator>();
					m_Locators[i].Reset();
					m_Locators[i].SetOwner(locator);
					
					m_LocatorTransforms[i] = m_Locators[i].transform;
					m_LocatorTransforms[i].parent = this.transform;
				}
				// 親が設定されているものはEditor上で設定されているものとしてカウント
				else
				{
					m_LocatorTransforms[i] = m_Locators[i].transform;
				}
			}
		}
		else
		{
			m_LocatorTransforms[0] = transform;
		}
	}
	/// <summary>
	/// Destroys only GameObjects reachable through GetOwner, clearing the owner first so the
	/// locator no longer points at the destroyed object.
	/// </summary>
	protected void ReleaseLocator()
	{
		for( int i=0;i<GetLocatorNum();i++ )
		{
			if( m_Locators[i] != null )
			{
				GameObject locatorObj = m_Locators[i].GetOwner();
				if( locatorObj != null )
				{
					m_Locators[i].SetOwner(null);
					DestroyObject( locatorObj );
				}
			}
		}
	}

	//-----------------------------------------
	protected virtual void Init()
	{
		InitLocator();
	}
	protected virtual void Release()
	{
		ReleaseLocator();
	}

	//-----------------------------------------
	public virtual bool Shot()
	{
		return false;
	}

	//-----------------------------------------
	public virtual void Activate( bool flg )
	{
		isActive = flg;
	}

	//-----------------------------------------
	public virtual bool Kill()
	{
		return false;
	}

	void Awake()
	{
		Init();
	}

	void OnDestroy()
	{
		Release();
	}
}
