/*
 * Base for the character screen's material panels: subclasses supply the decide button and the
 * selected index, and the base turns selection and decide clicks into the OnMaterialsChanged and
 * onClickButton events.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// キャラ画面で使用する強化や進化などの素材を選択するコンテンツクラス
	/// </summary>
	public abstract class CharaEditSceneMaterialPanel : MonoBehaviour
	{
		#region public

		/// <summary>
		/// 素材が変更されたときに発行（UIが画面ごと消えるのでパネル側のインスタンスから消される）
		/// </summary>
		public event System.Action OnMaterialsChanged;

		/// <summary>
		/// ボタンが押されたとき（UIが画面ごと消えるのでパネル側のインスタンスから消される）
		/// </summary>
		public event System.Action<CharaEditSceneUIBase.eButton> onClickButton;

		/// <summary>
		/// 選択ボタンのインデックスを取得
		/// </summary>
		/// <returns></returns>
		public abstract int GetSelectButtonIdx();

		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Setup(EquipWeaponCharacterDataController cdc){}

		/// <summary>
		/// 決定ボタンのInteractableを制御する
		/// </summary>
		/// <param name="interactable"></param>
		public void SetDecideButtonInteractable(bool interactable)
		{
			var btn = GetDecideButton();
			// A subclass without a decide button returns null, and the request is ignored.
			if (btn == null)
			{
				return;
			}

			btn.Interactable = interactable;
		}

		protected abstract CustomButton GetDecideButton();

		#region Callback
		public virtual void OnClickSelectButton(int idx)
		{
			// The default index handler only reports a change; an override can record the index
			// first and then call base.
			ExecuteOnMaterialsChanged();
		}
		public abstract void OnClickSelectButton();

		public void OnClickDecideButton()
		{
			onClickButton.Call(CharaEditSceneUIBase.eButton.Decide);
		}
		#endregion

		#endregion

		#region protected
		protected void ExecuteOnMaterialsChanged()
		{
			OnMaterialsChanged.Call();
		}
		#endregion

	}
}
