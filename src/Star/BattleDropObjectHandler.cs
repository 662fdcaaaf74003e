/*
 * Sets the contract for one drop effect: start it with Play, advance it with Update, and poll
 * IsPlaying until it is done.
 */
using UnityEngine;

namespace Star
{
	// ドロップ演出オブジェクトの基底. BattleDropObjectManager が毎フレーム Update を呼ぶ.
	public abstract class BattleDropObjectHandler
	{
		public abstract void Update();
		public abstract bool Play(Transform parent, int sortingOrder);
		public abstract void Stop();
		public abstract bool IsPlaying();
	}
}
