/*
 * Pools DamageValue instances and queues display requests, so numbers are shown on the next Update
 * rather than when requested. Setup pre-creates sixteen hidden instances in the empty pool. Update
 * drains the queue: each request takes an instance from the empty list, places it in the active
 * list, and reorders siblings; instances whose animation finished then go back. The empty and
 * active lists hold separate instances, all children of this RectTransform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	/// <summary>
	/// ダメージ表示制御.
	/// </summary>
	public class DamageValueDisplay : MonoBehaviour
	{
		[SerializeField] private DamageValue m_DamageValuePrefab;

		private float m_LastDisplayY;

		/// <summary>
		/// Number of instances created in Setup; DisplayFromReserve creates more on demand when the
		/// pool runs out.
		/// </summary>
		private const int DISPLAY_CACHE_NUM = 16;

		private RectTransform m_RectTransform;

		private List<DamageValue> m_EmptyDamageValueList = new List<DamageValue>();
		private List<DamageValue> m_ActiveDamageValueList = new List<DamageValue>();

		/// <summary>
		/// Work lists reused every frame instead of allocating new ones.
		/// </summary>
		private List<DamageValue> m_DamageValueListWork = new List<DamageValue>();

		private struct DamageData
		{
			public int m_Value;
			public bool m_IsCritical;
			public bool m_IsUnhappy;
			public bool m_IsPoison;
			public int m_registHit_Or_DefaultHit_Or_WeakHit;
			public Transform m_TargetTransform;	//再び参照するケースがあるとは考え辛いのでポインタ.
			public float m_OffsetY;
		}
		/// <summary>
		/// Requests queued by Display and consumed by the next Update.
		/// </summary>
		private List<DamageData> m_DamageDataList = new List<DamageData>();
		private List<DamageData> m_DamageDataListWork = new List<DamageData>();

		//========================================================================================

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup()
		{
			m_RectTransform = this.GetComponent<RectTransform>();
			//最大数分のダメージ値をキャッシュ.
			for(int i = 0; i < DISPLAY_CACHE_NUM; i++)
			{
				DamageValue damageValue = GameObject.Instantiate<DamageValue>(m_DamageValuePrefab, m_RectTransform, false);
				damageValue.Setup();
				damageValue.SetActive(false);
				m_EmptyDamageValueList.Add(damageValue);
			}
		}

		/// <summary>
		/// 更新.
		/// </summary>
		private void Update()
		{
			// Each queued entry is displayed in order and copied to the work list, then removed
			// from the queue by value, which leaves the queue empty after the frame.
			List<DamageData> dataList = m_DamageDataListWork;
			//キャッシュしたデータからダメージを表示.
			dataList.Clear();
			for(int i = 0; i < m_DamageDataList.Count; ++i)
			{
				DisplayFromReserve(m_DamageDataList[i]);
				dataList.Add(m_DamageDataList[i]);
			}

			//処理後のデータは取り除く.
			while(dataList.Count > 0)
			{
				m_DamageDataList.Remove(dataList[0]);
				dataList.RemoveAt(0);
			}

			//消えたダメージ表示を削除.
			RemoveCompleteDisplay();
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Display(int value, bool isCritical, bool isUnhappy, bool isPoison, int registHit_Or_DefaultHit_Or_WeakHit, Transform targetTransform, float offsetY)
		{
			DamageData data = new DamageData();
			data.m_Value = value;
			data.m_IsCritical = isCritical;
			data.m_IsUnhappy = isUnhappy;
			data.m_IsPoison = isPoison;
			data.m_registHit_Or_DefaultHit_Or_WeakHit = registHit_Or_DefaultHit_Or_WeakHit;
			data.m_TargetTransform = targetTransform;
			data.m_OffsetY = offsetY;

			// Only queues the request; the sound and the number appear on the next Update of this
			// component.
			m_DamageDataList.Add(data);
		}
		private void DisplayFromReserve(DamageData data)
		{
			if(data.m_IsCritical == true)
			{
				// The critical sound plays once per queued critical hit, at display time.
				SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_ACT_CRITICAL);
			}

			//最大数分ダメージ値をキャッシュしているので「ないかもしれない」様には出来ていないが、ここは安全を取っておく.
			if( m_EmptyDamageValueList.Count <= 0 )
			{
				// The pool grows when every instance is in use, and the extra instance stays in
				// the pool afterward.
				DamageValue source = GameObject.Instantiate<DamageValue>(m_DamageValuePrefab, m_RectTransform, false);
				source.Setup();
				source.SetActive(false);

				m_EmptyDamageValueList.Add(source);
			}
			m_EmptyDamageValueList[0].Display(data.m_Value, data.m_IsCritical, data.m_registHit_Or_DefaultHit_Or_WeakHit, data.m_IsUnhappy, data.m_IsPoison, data.m_TargetTransform, data.m_OffsetY);
			m_EmptyDamageValueList[0].RectTransform.SetAsLastSibling();

			bool inserted = false;
			// Orders the active list for drawing: the new number goes before the first entry that
			// was shown less than 0.1 seconds ago and whose world target is lower; otherwise it is
			// appended. Example: with active [A at y 1.0, 0.05 s], a new B at y 2.0 gives [B, A],
			// so A draws over B; B at y 0.5 is appended and drawn on top.
			for(int i = 0; i < m_ActiveDamageValueList.Count; i++)
			{
				//一定時間以上経っていれば無視.
				if(!inserted)
				{
					//挿入される場合はソート.
					float originPosY_Active = 0f;
					originPosY_Active = m_ActiveDamageValueList[i].TargetPosition.y;
					float originPosY_Empty = 0f;
					originPosY_Empty  = m_EmptyDamageValueList[0].TargetPosition.y;

					if(m_ActiveDamageValueList[i].TimeCount < 0.1f && originPosY_Active < originPosY_Empty)
					{
						m_ActiveDamageValueList.Insert(i, m_EmptyDamageValueList[0]);
						inserted = true;
						break;
					}
				}
			}

			if(!inserted)
			{
				m_ActiveDamageValueList.Add(m_EmptyDamageValueList[0]);
			}

			//ソート.
			for(int i = 0; i < m_ActiveDamageValueList.Count; i++)
			{
				// The list index becomes the sibling index, so later entries render above earlier
				// ones; this overrides the SetAsLastSibling call above.
				m_ActiveDamageValueList[i].RectTransform.SetSiblingIndex(i);
			}

			// Removed last because every step above reads the new instance through index 0.
			m_EmptyDamageValueList.RemoveAt(0);
		}

		/// <summary>
		/// 表示完了物を削除.
		/// </summary>
		private void RemoveCompleteDisplay()
		{
			// Completed instances are gathered first and moved afterward, so the active list is
			// not changed while it is being scanned.
			List<DamageValue> removeList = m_DamageValueListWork;

			removeList.Clear();

			for(int i = 0; i < m_ActiveDamageValueList.Count; i++)
			{
				if( m_ActiveDamageValueList[i].IsComplete() )
				{
					removeList.Add( m_ActiveDamageValueList[i] );
				}
			}

			while( removeList.Count > 0 )
			{
				// Deactivated before returning to the empty pool, the same state Setup leaves new
				// instances in.
				removeList[0].SetActive(false);

				m_EmptyDamageValueList.Add( removeList[0] );
				m_ActiveDamageValueList.Remove( removeList[0] );

				removeList.RemoveAt(0);
			}
		}
	}
}
