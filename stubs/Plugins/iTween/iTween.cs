// Stand-in for the iTween plug-in: each tween is an iTween component on its target that advances with Time.deltaTime and calls its callbacks by name.
using System;
using System.Collections;
using UnityEngine;

public delegate void OniTweenCompleteDelegate(object obj);

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	private string m_Type;
	private string m_Method;
	private Hashtable m_Args;
	private float m_Time;
	private float m_Delay;
	private float m_Elapsed;
	private EaseType m_EaseType;
	private LoopType m_LoopType;
	private bool m_IsLocal;
	private bool m_IgnoreTimeScale;
	private bool m_Started;
	private bool m_Reverse;
	private bool m_Disposed;
	private bool[] m_Axes = new bool[3];
	private Vector3 m_From;
	private Vector3 m_To;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "add");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value", "to");
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, "shake", "position");
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, "punch", "scale");
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			// Only the tween's type is compared here, so "moveto" stops nothing. The iTween
			// plug-in compares the start of type plus method, so there both "move" and "moveto"
			// stop a MoveTo.
			if (string.Equals(tween.m_Type, type, StringComparison.OrdinalIgnoreCase))
			{
				tween.Dispose();
			}
		}
	}

	private static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		// Keys are read without regard to case ("easeType", "easetype", "isLocal", "islocal").
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry entry in args)
		{
			table[entry.Key.ToString()] = entry.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.m_Type = type;
		tween.m_Method = method;
		tween.m_Args = table;
		tween.m_Time = GetFloat(table, "time", 1.0f);
		tween.m_Delay = GetFloat(table, "delay", 0.0f);
		// Only enum values are read for easetype and looptype, so a string such as "easeInQuad"
		// falls back to the default here. The plug-in parses such strings, and its default ease is
		// easeOutExpo.
		tween.m_EaseType = table["easetype"] is EaseType ease ? ease : EaseType.easeOutQuad;
		tween.m_LoopType = table["looptype"] is LoopType loop ? loop : LoopType.none;
		tween.m_IsLocal = table["islocal"] is bool isLocal && isLocal;
		tween.m_IgnoreTimeScale = table["ignoretimescale"] is bool ignore && ignore;
		// Only x, y and z keys give a tween its axes. A "position" or "scale" Vector3, which the
		// plug-in accepts, is ignored here, so a "to" tween given only that writes no axis.
		tween.m_Axes[0] = table.ContainsKey("x");
		tween.m_Axes[1] = table.ContainsKey("y");
		tween.m_Axes[2] = table.ContainsKey("z");
	}

	private static float GetFloat(Hashtable args, string key, float defaultValue)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : defaultValue;
	}

	private void Update()
	{
		if (m_Disposed)
		{
			return;
		}
		float deltaTime = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_Delay > 0.0f)
		{
			m_Delay -= deltaTime;
			return;
		}
		if (!m_Started)
		{
			Begin();
		}
		m_Elapsed += deltaTime;
		float percentage = (m_Time > 0.0f) ? Mathf.Clamp01(m_Elapsed / m_Time) : 1.0f;
		Apply(m_Reverse ? 1.0f - percentage : percentage);
		if (percentage < 1.0f || m_Disposed)
		{
			return;
		}
		switch (m_LoopType)
		{
		case LoopType.none:
			// Only onupdate and oncomplete are sent; the plug-in's onstart callback is never
			// called here.
			Call("oncomplete", null);
			Dispose();
			break;
		case LoopType.loop:
			m_Elapsed = 0.0f;
			break;
		case LoopType.pingPong:
			m_Elapsed = 0.0f;
			m_Reverse = !m_Reverse;
			break;
		}
	}

	/// <summary>Takes the start values when the delay is over, as the tween starts.</summary>
	private void Begin()
	{
		m_Started = true;
		Vector3 amount = new Vector3(GetFloat(m_Args, "x", 0.0f), GetFloat(m_Args, "y", 0.0f), GetFloat(m_Args, "z", 0.0f));
		switch (m_Type)
		{
		case "value":
			// Only a single float is tweened here. The plug-in also tweens Vector2, Vector3, Color
			// and Rect values, which Convert.ToSingle cannot read and throws on.
			m_From = new Vector3(GetFloat(m_Args, "from", 0.0f), 0.0f, 0.0f);
			m_To = new Vector3(GetFloat(m_Args, "to", 0.0f), 0.0f, 0.0f);
			return;
		case "move":
		case "shake":
			m_From = m_IsLocal ? transform.localPosition : transform.position;
			break;
		case "scale":
		case "punch":
			m_From = transform.localScale;
			break;
		}
		if (m_Method == "to")
		{
			m_To = new Vector3(m_Axes[0] ? amount.x : m_From.x, m_Axes[1] ? amount.y : m_From.y, m_Axes[2] ? amount.z : m_From.z);
		}
		else if (m_Method == "add")
		{
			m_To = m_From + amount;
		}
		else
		{
			m_To = amount;
		}
		if (m_Args.ContainsKey("speed"))
		{
			m_Time = (m_To - m_From).magnitude / GetFloat(m_Args, "speed", 1.0f);
		}
	}

	private void Apply(float percentage)
	{
		float eased = Ease(m_EaseType, percentage);
		if (m_Type == "value")
		{
			Call("onupdate", m_From.x + (m_To.x - m_From.x) * eased);
			return;
		}
		Vector3 value;
		if (m_Type == "shake")
		{
			Vector3 shake = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f));
			value = m_From + Vector3.Scale(m_To, shake) * (1.0f - percentage);
		}
		else if (m_Type == "punch")
		{
			value = m_From + m_To * (Mathf.Sin(percentage * Mathf.PI * 4.0f) * (1.0f - percentage));
		}
		else
		{
			value = m_From + (m_To - m_From) * eased;
		}
		bool position = m_Type == "move" || m_Type == "shake";
		Vector3 current = position ? (m_IsLocal ? transform.localPosition : transform.position) : transform.localScale;
		// Only the axes the tween names are written, so tweens of other axes on one object run side by side.
		if (m_Axes[0] || m_Method == "add") current.x = value.x;
		if (m_Axes[1] || m_Method == "add") current.y = value.y;
		if (m_Axes[2] || m_Method == "add") current.z = value.z;
		if (!position)
		{
			transform.localScale = current;
		}
		else if (m_IsLocal)
		{
			transform.localPosition = current;
		}
		else
		{
			transform.position = current;
		}
		if (m_Args.ContainsKey("onupdate"))
		{
			Call("onupdate", m_Args["onupdateparams"]);
		}
	}

	private static float Ease(EaseType type, float t)
	{
		switch (type)
		{
		case EaseType.easeInQuad:
			return t * t;
		case EaseType.easeOutQuad:
			return t * (2.0f - t);
		case EaseType.easeInOutQuad:
			return (t < 0.5f) ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);
		case EaseType.easeInCubic:
			return t * t * t;
		case EaseType.easeOutCubic:
			return 1.0f - (1.0f - t) * (1.0f - t) * (1.0f - t);
		case EaseType.easeInOutCubic:
			return (t < 0.5f) ? 4.0f * t * t * t : 1.0f - 4.0f * (1.0f - t) * (1.0f - t) * (1.0f - t);
		default:
			return t;
		}
	}

	/// <summary>Sends the method named by key to the key's target (this object by default).</summary>
	private void Call(string key, object value)
	{
		string method = m_Args[key] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject target = m_Args[key + "target"] as GameObject ?? gameObject;
		if (key == "oncomplete")
		{
			value = m_Args["oncompleteparams"];
		}
		if (value != null)
		{
			target.SendMessage(method, value);
		}
		else
		{
			target.SendMessage(method);
		}
	}

	private void Dispose()
	{
		if (!m_Disposed)
		{
			m_Disposed = true;
			Destroy(this);
		}
	}
}
