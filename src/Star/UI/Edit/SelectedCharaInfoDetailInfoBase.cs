using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// キャラ詳細の情報欄1つ(スキル, 武器など).
	/// </summary>
	public abstract class SelectedCharaInfoDetailInfoBase : MonoBehaviour
	{
		/// <summary>
		/// 欄に出す情報. 欄の種類ごとに派生する.
		/// </summary>
		public abstract class ApplyArgumentBase
		{
		}

		public virtual void Setup()
		{
		}

		public virtual void Destroy()
		{
		}

		public abstract void Apply(ApplyArgumentBase argument);
	}
}
