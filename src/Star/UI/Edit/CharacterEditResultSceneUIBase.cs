/*
 * Declares the step enum shared by the result screens and the field that holds the current step.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	public abstract class CharacterEditResultSceneUIBase : MenuUIBase
	{
		public enum eStep
		{
			Hide = 0,											// 非表示.
			In,													// PlayIn開始～再生完了.
			Idle,												// 表示中.
			Out,												// PlayOut開始～再生完了.
			End,												// 終了した.
		};

		protected eStep m_Step;									// UIステップ.
	}
}
