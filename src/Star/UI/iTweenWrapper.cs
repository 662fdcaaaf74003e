/*
 * Builds iTween calls from a typed argument object. iTweenWrapperPlayArgument gathers the target,
 * named float parameters, timing, easing, loop type and callbacks. iTweenWrapper.Play turns these
 * into the Hashtable iTween expects and stores the target as the playing marker. It then passes
 * the table to PlayProcess, which each subclass overrides with one iTween call. Completion comes
 * back through the oncomplete message to OnCompleteCallback, which clears the target and invokes
 * the stored delegate. Stop clears the target as well, and subclasses cancel their tween first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI
{
	public class iTweenParameter
	{
		public string paramName;
		public float value;

		public iTweenParameter(string in_paramName, float in_value)
		{
			paramName = in_paramName;
			value = in_value;
		}
	}

	public class iTweenWrapperPlayArgument
	{
		public GameObject target;
		public bool isLocal = true;
		/// <summary>
		/// Parameter names are unique, because AddParameter overwrites an existing name instead of
		/// adding it again.
		/// </summary>
		private List<iTweenParameter> parameters = new List<iTweenParameter>();

		public float time;
		public iTween.EaseType easeType = iTween.EaseType.linear;
		public float delay = 0.001f; //本来は0だが0はNG
		public iTween.LoopType loopType;
		public string onupdate = null;
		public object onupdatetarget = null;
		public OniTweenCompleteDelegate oncompletecallback = null;
		public bool ignoretimescale = false;

		public iTweenWrapperPlayArgument(GameObject in_target)
		{
			target = in_target;
		}

		//----
		public iTweenWrapperPlayArgument AddXParameter(float value)
		{
			return AddParameter("x", value);
		}

		public iTweenWrapperPlayArgument AddYParameter(float value)
		{
			return AddParameter("y", value);
		}

		public iTweenWrapperPlayArgument AddZParameter(float value)
		{
			return AddParameter("z", value);
		}

		//----
		public iTweenWrapperPlayArgument AddRParameter(float value)
		{
			return AddParameter("r", value);
		}

		public iTweenWrapperPlayArgument AddGParameter(float value)
		{
			return AddParameter("g", value);
		}

		public iTweenWrapperPlayArgument AddBParameter(float value)
		{
			return AddParameter("b", value);
		}

		public iTweenWrapperPlayArgument AddAParameter(float value)
		{
			return AddParameter("a", value);
		}

		//-----
		public iTweenWrapperPlayArgument AddParameter(string paramName, float value)
		{
			if (this.parameters == null)
			{
				this.parameters = new List<iTweenParameter>();
			}

			// Calling AddXParameter(1) and then AddXParameter(3) leaves one x entry with value 3.
			for (int i = 0; i < this.parameters.Count; ++i)
			{
				if (this.parameters[i].paramName == paramName)
				{
					this.parameters[i].value = value;
					return this;
				}
			}

			this.parameters.Add(new iTweenParameter(paramName, value));

			return this;
		}

		/// <summary>
		/// Returns -1 when the list is null and 0 when it is empty.
		/// </summary>
		public int HowManyParameters()
		{
			if (this.parameters == null)
			{
				return -1;
			}

			return this.parameters.Count;
		}

		public iTweenParameter GetParameter(int index)
		{
			if (this.parameters == null)
			{
				return null;
			}

			// An out-of-range index returns null rather than throwing.
			if (index < 0 || this.parameters.Count <= index)
			{
				return null;
			}

			return this.parameters[index];
		}
		
		public iTweenParameter GetParameter(string paramName)
		{
			if (this.parameters == null)
			{
				return null;
			}

			for (int i = 0; i < this.parameters.Count; ++i)
			{
				if (this.parameters[i].paramName == paramName)
				{
					return this.parameters[i];
				}
			}

			return null;
		}
	}

	public class iTweenWrapper : MonoBehaviour
	{
		protected GameObject m_Target;
		protected OniTweenCompleteDelegate m_OnCompleteCallback;

		void Start()
		{
			m_Target = null;
		}

		public virtual void Play(iTweenWrapperPlayArgument argument)
		{
			if (argument == null)
			{
				return;
			}

			Hashtable table = new Hashtable();
			table.Add("isLocal", argument.isLocal);

			// GetParameter(0) is null when there are no parameters, so the loop is skipped.
			if (argument.GetParameter(0) != null)
			{
				for(int i = 0; i < argument.HowManyParameters(); ++i)
				{
					iTweenParameter param = argument.GetParameter (i);
					// Hashtable.Add throws on a duplicate key, so a parameter named like a key
					// added below, such as time, makes that later Add fail.
					table.Add(param.paramName, param.value);
				}
			}

			table.Add("time", argument.time);
			table.Add("easeType", argument.easeType);
			table.Add("delay", argument.delay);
			table.Add("loopType", argument.loopType);


			// The onupdate keys are passed only when an update target is set.
			if (argument.onupdatetarget != null)
			{
				table.Add("onupdate", argument.onupdate);
				table.Add("onupdatetarget", argument.onupdatetarget);
			}

			m_OnCompleteCallback = argument.oncompletecallback;
			table.Add("oncomplete", "OnCompleteCallback"); //上で代替
			// iTween sends the oncomplete message to this wrapper's own GameObject, so
			// OnCompleteCallback below runs when the tween ends.
			table.Add("oncompletetarget", gameObject);

			table.Add("ignoretimescale", argument.ignoretimescale);

			// A non-null target marks the wrapper as playing until completion or Stop.
			m_Target = argument.target;
			PlayProcess(argument.target, table);
		}

		protected virtual void PlayProcess(GameObject target, Hashtable args)
		{
		}

		public virtual void Stop()
		{
			m_Target = null;
		}

		public bool IsPlaying()
		{
			return m_Target != null;
		}

		protected virtual void OnCompleteCallback()
		{
			// Clearing the target before the delegate runs means a Play started from inside the
			// callback keeps its new target.
			m_Target = null;
			if (m_OnCompleteCallback != null)
			{
				m_OnCompleteCallback(null);
			}
		}
	}
}
