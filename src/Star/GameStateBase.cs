/*
 * Defines the state contract that GameStateMain drives: enter once, update each frame until an ID
 * other than -1 comes back, then exit and dispose.
 */
namespace Star
{
	/// <summary>
	/// GameStateMainが持つステートの基底
	/// </summary>
	public abstract class GameStateBase
	{
		public static class State
		{
			public const int INVALID = -1;
		}

		public abstract int GetStateID();

		public abstract void OnStateEnter();

		public abstract void OnStateExit();

		public abstract void OnDispose();

		/// <summary>次のステートIDを返す (-1で継続)</summary>
		public abstract int OnStateUpdate();

		/// <summary>戻るボタン押下時の処理、ショートカット経由ならtrue</summary>
		protected abstract void OnClickBackButton(bool isCallFromShortCut);
	}
}
