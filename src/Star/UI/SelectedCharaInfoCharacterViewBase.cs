/*
 * Drives a character display through Wait, Prepare, Prepared, In, Idle and Out, at most one step
 * per Update. A state advances by itself only when its flag in m_AllowStateAdvances is set;
 * RequestLoad, PlayIn and PlayOut set runs of flags, and SetState clears the flag of each state it
 * leaves. Subclasses report progress through IsPreparing, IsAnimStateIn and IsAnimStateOut. The
 * last controller passed in is kept so that entering an allowed Wait reloads it. Setup must run
 * first; before it no flag can be set and Update does nothing.
 */
using UnityEngine;

namespace Star.UI
{
	// 他に影響を与えないように,IStateMachineを継承しないでおく.
	/// <summary>
	/// キャラクター表示状態遷移クラス.
	/// </summary>
	public class SelectedCharaInfoCharacterViewBase : MonoBehaviour
	{
		/// <summary>
		/// 表示切り替えタブの並び.
		/// </summary>
		public enum eButtonType
		{
			CharacterIllust,
			Model,
		}

		/// <summary>
		/// 表示状態種別.
		/// </summary>
		public enum eState
		{
			Invalid = 0,
			Wait,
			Prepare,
			Prepared,
			In,
			Idle,
			Out,
			Num
		}

		/// <summary>
		/// Starts as Invalid (0) until Setup or Recovery moves it to Wait.
		/// </summary>
		private eState m_State;

		private EquipWeaponCharacterDataController m_Ewcdc;
		/// <summary>
		/// An equip controller is stored in both fields, so m_Cdc holds the last controller of
		/// either kind, and PlayIn compares against it.
		/// </summary>
		private CharacterDataController m_Cdc;

		/// <summary>
		/// 状態の自動遷移進行を許可するステート群が格納される配列.
		/// eState.Num要素分ある.
		/// </summary>
		private bool[] m_AllowStateAdvances;

		/// <summary>
		/// セットアップ.
		/// </summary>
		public virtual void Setup()
		{
			// 許可するステートを確保しておく．
			m_AllowStateAdvances = new bool[(int)eState.Num];
			// The new array is all false, so the SetState(Wait) below does not trigger a reload.
			m_Ewcdc = null;
			m_Cdc = null;

			SetState(eState.Wait);
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public virtual void Destroy()
		{
		}

		/// <summary>
		/// キャラクターID，武器IDを指定して画像の読み込みを要求する.
		/// 昔の使い方では異常な内部状態を引き起こす可能性がある古いメソッドとは仕様上区別する.
		/// </summary>
		public virtual void RequestLoad(EquipWeaponCharacterDataController ewcdc, eState toStateAutomaticallyAdvance = eState.Invalid)
		{
			m_Ewcdc = ewcdc;
			m_Cdc = m_Ewcdc;
            RequestLoad(ewcdc.GetCharaId(), ewcdc.GetWeaponId(), toStateAutomaticallyAdvance);
		}

		public virtual void RequestLoad(CharacterDataController cdc, eState toStateAutomaticallyAdvance = eState.Invalid)
		{
			m_Ewcdc = null;
			m_Cdc = cdc;

			// -1 is passed as the weapon id when there is no equip controller.
			RequestLoad(cdc.GetCharaId(), -1, toStateAutomaticallyAdvance);
		}

		/// <summary>
		/// 昔の使い方では異常な内部状態を引き起こす可能性があるので使用しない.
		/// </summary>
		[System.Obsolete]
		public virtual void RequestLoad(long charaMngID, bool autoDisplay = false)
		{
			if (GetState() != eState.Wait)
			{
				return;
			}

			RegisterStateAutomaticAdvance(eState.Prepare);
			RegisterStateAutomaticAdvance(eState.In);
			SetState(eState.Prepare);
		}

		/// <summary>
		/// 昔の使い方では異常な内部状態を引き起こす可能性があるので使用しない.
		/// </summary>
		[System.Obsolete]
		public virtual void RequestLoad(int charaID, int weaponID, bool autoDisplay)
		{
			RequestLoad(charaID, weaponID, autoDisplay ? eState.Idle : eState.Invalid);
		}

		/// <summary>
		/// キャラクターID，武器IDを指定して画像の読み込みを要求する.
		/// </summary>
		public virtual void RequestLoad(int charaID, int weaponID, eState toStateAutomaticallyAdvance = eState.Invalid)
		{
			var state = GetState();
			// Only Wait or Prepared accept a load; otherwise the request is dropped, though the
			// controller overloads have already stored their controller.
			if (state != eState.Wait && state != eState.Prepared)
			{
				return;
			}

			// Example: Idle registers Prepare, Prepared and In, so Update runs Prepare, Prepared,
			// In, Idle; Invalid registers nothing and the view waits in Prepare for PlayIn.
			SetStateAndRegisterStateAutomaticAdvanceRange(eState.Prepare, toStateAutomaticallyAdvance);
		}

		public virtual void ForceRequestLoad(EquipWeaponCharacterDataController ewcdc, eState toStateAutomaticallyAdvance = eState.Invalid)
		{
			var state = GetState();
			// While busy, the new controller is stored and Out is played first; PlayOut acts only
			// from Idle, so in Prepare, In or Out only the controller and flags are stored.
			if (state != eState.Wait && state != eState.Prepared)
			{
				m_Ewcdc = ewcdc;
				m_Cdc = m_Ewcdc;
				// Permits Wait onward, so once Out finishes the flow continues to Wait and
				// SetState reloads the stored controller; Wait is reached when Out finishes.
				RegisterStateAutomaticAdvanceRange(eState.Wait, toStateAutomaticallyAdvance);
				PlayOut();
			}
			else
			{
				RequestLoad(ewcdc, toStateAutomaticallyAdvance);
			}
		}

		public virtual void ForceRequestLoad(CharacterDataController cdc, eState toStateAutomaticallyAdvance = eState.Invalid)
		{
			var state = GetState();
			if (state != eState.Wait && state != eState.Prepared)
			{
				m_Ewcdc = null;
				m_Cdc = cdc;
				// With Invalid nothing is registered, so Wait is not allowed and FinishWait lands
				// in Prepared without reloading.
				RegisterStateAutomaticAdvanceRange(eState.Wait, toStateAutomaticallyAdvance);
				PlayOut();
			}
			else
			{
				RequestLoad(cdc, toStateAutomaticallyAdvance);
			}
		}

		/// <summary>
		/// 更新.
		/// </summary>
		protected virtual void Update()
		{
			eState curState = GetState();

			// 進行を許可されていないなら何もしない.
			if (IsAllowStateAdvance(curState) == false)
			{
				return;
			}

			switch(curState)
			{
				case eState.Wait:
					{
					}
					break;

				case eState.Prepare:
					{
						// 準備状態判定は直接IsPrearingを呼び出して．
						if (IsPreparing() == false)
						{
							SetState(eState.Prepared);
						}
					}
					break;

				case eState.Prepared:
					{
						// Once Prepared is allowed it always plays In towards Idle, whatever end
						// the load request named.
						PlayIn(eState.Idle);
					}
					break;

				case eState.In:
					{
						// Update does nothing in Idle, so after FinishIn the flow rests there
						// until PlayOut.
						if (!IsAnimStateIn())
						{
							FinishIn();
						}
					}
					break;

				case eState.Idle:
					{
					}
					break;

				case eState.Out:
					{
						if (!IsAnimStateOut())
						{
							// Moves to Wait when a reload is pending, otherwise to Prepared.
							FinishWait();
						}
					}
					break;
			}
		}

		// 再生.

		/// <summary>
		/// 状態を再生させる
		/// </summary>
		/// <params name="toStateAutomaticallyAdvance">In後に自動遷移するか.</params>
		public virtual void PlayIn(eState toStateAutomaticallyAdvance, EquipWeaponCharacterDataController ewcdc)
		{
			// Reference comparison with the last stored controller. A different one forces Wait
			// and a new load; an end below In is raised to In, e.g. Invalid (0) becomes In (4),
			// allowing Prepare and Prepared so the display still plays through to Idle.
			if (m_Cdc != ewcdc)
			{
				if (toStateAutomaticallyAdvance < eState.In)
				{
					toStateAutomaticallyAdvance = eState.In;
				}

				// Setting Wait first lets the load pass its Wait-or-Prepared check from any
				// current state.
				SetState(eState.Wait);
				RequestLoad(ewcdc, toStateAutomaticallyAdvance);
			}
			else
			{
				PlayIn(toStateAutomaticallyAdvance);
			}
		}

        public virtual void PlayIn(eState toStateAutomaticallyAdvance, CharacterDataController cdc)
        {
            if (m_Cdc != cdc)
			{
				if (toStateAutomaticallyAdvance < eState.In)
				{
					toStateAutomaticallyAdvance = eState.In;
				}

				SetState(eState.Wait);
				RequestLoad(cdc, toStateAutomaticallyAdvance);
			}
			else
			{
				PlayIn(toStateAutomaticallyAdvance);
			}
        }

		/// <summary>
		/// 状態を再生させる.昔の使い方では異常な内部状態を引き起こす可能性があるので使用しない.
		/// </summary>
		/// <params name="autoIdle">In後に自動遷移するか.</params>
		[System.Obsolete]
		public virtual void PlayIn(bool autoIdle)
		{
			PlayIn(autoIdle ? eState.Idle : eState.Invalid);
		}

		/// <summary>
		/// 状態を再生させる.
		/// </summary>
		/// <params name="toStateAutomaticallyAdvance">In後に自動遷移するか.</params>
		public virtual void PlayIn(eState toStateAutomaticallyAdvance = eState.Idle)
		{
			// Only Prepare or Prepared can start In.
			if (GetState() != eState.Prepare && GetState() != eState.Prepared)
			{
				return;
			}

			// Any value other than Invalid allows just In, so the flow always stops at Idle; with
			// Invalid, In advances only if an earlier request allowed it, else FinishIn must be
			// called.
			if (toStateAutomaticallyAdvance != eState.Invalid)
			{
				RegisterStateAutomaticAdvanceRange(eState.In, eState.Idle);
			}
			SetState(eState.In);
		}

		public virtual void FinishIn()
		{
			if (GetState() != eState.In)
			{
				return;
			}

			SetState(eState.Idle);
		}

		/// <summary>
		/// 状態を再生させる.昔の使い方では異常な内部状態を引き起こす可能性があるので使用しない.
		/// </summary>
		/// <params name="autoFinish">Out後に自動遷移するか.</params>
		[System.Obsolete]
		public virtual void PlayOut(bool autoFinish)
		{
			// true maps to Num, which allows Out so FinishWait runs when the Out animation ends.
			PlayOut(autoFinish ? eState.Num : eState.Invalid);
		}

		/// <summary>
		/// 状態を再生させる.
		/// </summary>
		/// <params name="toStateAutomaticallyAdvance">Out後に自動遷移するか.</params>
		public virtual void PlayOut(eState toStateAutomaticallyAdvance = eState.Num)
		{
			// Only Idle can play Out; with Invalid nothing is allowed and Out must be ended by
			// calling FinishWait.
			if (GetState() != eState.Idle)
			{
				return;
			}
			SetStateAndRegisterStateAutomaticAdvanceRange(eState.Out, toStateAutomaticallyAdvance);
		}

		public virtual void FinishWait()
		{
			if (GetState() != eState.Out)
			{
				return;
			}
			// Wait is chosen only when its flag was registered, as ForceRequestLoad does; entering
			// an allowed Wait makes SetState reload the stored controller.
			SetState(IsAllowStateAdvance(eState.Wait) ? eState.Wait : eState.Prepared);
		}

		/// <summary>
		/// Only leaves Invalid; every other state stays unchanged.
		/// </summary>
		public virtual void Recovery()
		{
			if (GetState() != eState.Invalid)
			{
				return;
			}
			SetState(eState.Wait);
		}

		/// <summary>
		/// 状態取得.
		/// </summary>
		public eState GetState()
		{
			return m_State;
		}

		/// <summary>
		/// 自動遷移させる状態はSetState等で変化させる.
		/// </summary>
		protected void SetState(eState state)
		{
			// 状態を離れるために，許可状態をリセットしておく.
			ResetAllowStateAdvance(m_State);

			// 新しい状態を設定する.
			m_State = state;

			// 待機が開始されたら再読み込み.
			if (m_State == eState.Wait && IsAllowStateAdvance(m_State))
			{
				// The reload always aims at Idle and prefers the equip controller; its
				// SetState(Prepare) clears the Wait flag, so it runs once per allowed Wait.
				if (m_Ewcdc != null)
				{
					RequestLoad(m_Ewcdc, eState.Idle);
				}
				else if (m_Cdc != null)
				{
					RequestLoad(m_Cdc, eState.Idle);
				}
			}
		}

		/// <summary>
		/// 自動遷移させる状態はSetState等で変化させる.
		/// </summary>
		protected void SetStateAndRegisterStateAutomaticAdvanceRange(eState state, eState toStateAutomaticallyAdvance = eState.Invalid)
		{
			// State first, then flags: SetState clears the flag of the state being left, so
			// registering first would lose it, e.g. a load from Prepared registering Prepared.
			SetState(state);
			RegisterStateAutomaticAdvanceRange(state, toStateAutomaticallyAdvance);
		}

		/// <summary>
		/// 指定した状態から指定した状態の手前まで自動遷移を許可する.
		/// </summary>
		/// <param name="begin">自動遷移を許可する最初の状態.</param>
		/// <param name="end">最終的に到達する状態.この状態は許可に含まない.</param>
		protected void RegisterStateAutomaticAdvanceRange(eState begin, eState end)
		{
			// end is exclusive: In to Idle allows only In, and a begin at or past end allows
			// nothing.
			if(begin == eState.Invalid || end == eState.Invalid)
			{
				return;
			}

			for (eState state = begin; state < end; state = state + 1)
			{
				RegisterStateAutomaticAdvance(state);
			}
		}

		protected void ResetAllowStateAdvanceAll()
		{
			// Clears every flag, indexed by each state's integer value.
			for (int i = 0; i < m_AllowStateAdvances.Length; i++)
			{
				ResetAllowStateAdvance(i);
			}
		}

		/// <summary>
		/// 自動遷移を許可する.状態判定は任意なので手動でセットする.
		/// </summary>
		protected void RegisterStateAutomaticAdvance(eState automaticAdvanceState)
		{
			// Before Setup the array is null, so registration is skipped.
			if (m_AllowStateAdvances == null)
			{
				// まだ初期化していないので配列はnullのまま.
				return;
			}

			var nAutomaticAdvanceState = (int)automaticAdvanceState;

			// 範囲外参照
			if (nAutomaticAdvanceState < 0 || m_AllowStateAdvances.Length <= nAutomaticAdvanceState)
			{
				// Num (7) and anything outside 0 to 6 are ignored.
				return;
			}

			m_AllowStateAdvances[nAutomaticAdvanceState] = true;
		}

		protected void ResetAllowStateAdvance(eState automaticAdvanceState)
		{
			ResetAllowStateAdvance((int)automaticAdvanceState);
		}

		protected void ResetAllowStateAdvance(int nAutomaticAdvanceState)
		{
			if (m_AllowStateAdvances == null)
			{
				// まだ初期化していないので配列はnullのまま.
				return;
			}

			// 範囲外参照
			if (nAutomaticAdvanceState < 0 || m_AllowStateAdvances.Length <= nAutomaticAdvanceState)
			{
				return;
			}

			m_AllowStateAdvances[nAutomaticAdvanceState] = false;
		}

		public virtual void SetLimitBreak(int lb)
		{
		}

		/// <summary>
		/// 自動遷移を許可されているか.
		/// </summary>
		protected bool IsAllowStateAdvance(eState automaticAdvanceState)
		{
			// Before Setup nothing counts as allowed, so Update returns at once.
			if (m_AllowStateAdvances == null)
			{
				// まだ初期化していないので配列はnullのまま.
				return false;
			}

			var nAutomaticAdvanceState = (int)automaticAdvanceState;

			// 範囲外参照
			if (nAutomaticAdvanceState < 0 || m_AllowStateAdvances.Length <= nAutomaticAdvanceState)
			{
				return false;
			}

			return m_AllowStateAdvances[nAutomaticAdvanceState];
		}

		/// <summary>
		/// With these base answers, a view without overrides leaves Prepare, In and Out on the
		/// first allowed Update.
		/// </summary>
		public virtual bool IsPreparing()
		{
			return false;
		}

		public virtual bool IsAnimStateIn()
		{
			return false;
		}

		public virtual bool IsAnimStateOut()
		{
			return false;
		}
	}
}
