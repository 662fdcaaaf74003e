/*
 * Runs iTween.MoveTo with the table built by iTweenWrapper.Play. Stop cancels move tweens only
 * while playing.
 */
using System.Collections;
using UnityEngine;

namespace Star.UI
{
	public class iTweenMoveToWrapper : iTweenWrapper
	{
		protected override void PlayProcess(GameObject target, Hashtable args)
		{
			iTween.MoveTo(target, args);
		}

		public override void Stop()
		{
			if (IsPlaying())
			{
				iTween.Stop(m_Target, "move");
				base.Stop();
			}
		}
	}
}
