/*
 * Keeps one static instance per type T. Inst finds one in the scene when asked, Awake registers
 * the first instance or destroys duplicates, and OnDestroy clears the slot.
 */
using UnityEngine;

/// <summary>
/// シーンに一つだけ存在するMonoBehaviourの基底
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance;

	public static T Inst
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = (T)FindObjectOfType(typeof(T));
			}
			return s_Instance;
		}
	}

	public static T Instance
	{
		get { return Inst; }
	}

	protected virtual void Awake()
	{
		CheckInstance();
	}

	protected virtual void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	/// <summary>
	/// 自身が唯一のインスタンスならtrue、既に別のインスタンスがあれば自身を破棄してfalse
	/// </summary>
	protected bool CheckInstance()
	{
		if (s_Instance == null || s_Instance == this)
		{
			s_Instance = (T)(MonoBehaviour)this;
			if (transform.parent == null)
			{
				// Only root objects can be kept across scene loads, so a child instance stays tied
				// to its scene.
				DontDestroyOnLoad(gameObject);
			}
			return true;
		}
		Destroy(gameObject);
		return false;
	}
}
