/*
 * Runs iTween.ScaleTo with the table built by iTweenWrapper.Play. Stop cancels scale tweens only
 * while playing.
 */
using System.Collections;
using UnityEngine;

namespace Star.UI
{
	public class iTweenScaleToWrapper : iTweenWrapper
	{
		protected override void PlayProcess(GameObject target, Hashtable args)
		{
			iTween.ScaleTo(target, args);
		}

		public override void Stop()
		{
			if (IsPlaying())
			{
				iTween.Stop(m_Target, "scale");
				base.Stop();
			}
		}
	}
}
