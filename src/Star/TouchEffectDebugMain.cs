/*
 * Creates InputTouch on the first singleton instance in Awake, then advances it once per frame.
 */
using UnityEngine;

namespace Star
{
	public sealed class TouchEffectDebugMain : SingletonMonoBehaviour<TouchEffectDebugMain>
	{
		protected override void Awake()
		{
			// 生成
			if(CheckInstance())
			{
				InputTouch.Create();
			}
		}

		void Start () {
		}

		void Update () {
			InputTouch.Inst.Update();
		}
	}
}
