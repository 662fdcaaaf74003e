/*
 * Static helpers shared by UI screens: number and level text, rich-text color wrapping, remaining
 * and elapsed time text, element order lookups, hierarchy searches, render order changes for the
 * tutorial dark, UI raycasts and the back key. Text pieces come from GameSystem's DbMng, so most
 * methods need the game system to be running.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Star.UI;

namespace Star
{
	/// <summary>
	/// 画面の共通処理: 数値の表示形式, 期間の文字列, 属性の並び, 階層検索, 描画順, 戻るキー.
	/// スケジュールのキャラの声は UIUtility.Voice.cs.
	/// </summary>
	public static partial class UIUtility
	{
		private const int FRIEND_LIST_MAX = 50;

		private static readonly Color INCREASE_COLOR = new Color(0.2f, 0.6f, 1f);
		private static readonly Color DECREASE_COLOR = new Color(1f, 0.3f, 0.3f);
		private static readonly Color NOT_ENOUGH_COLOR = new Color(1f, 0f, 0f);

		// 属性ごとのアイコン色 (eElementType 順).
		private static readonly Color[] ELEMENT_ICON_COLORS =
		{
			new Color(1f, 0.4f, 0.3f),
			new Color(0.3f, 0.6f, 1f),
			new Color(0.7f, 0.5f, 0.3f),
			new Color(0.4f, 0.9f, 0.4f),
			new Color(0.7f, 0.5f, 1f),
			new Color(1f, 0.9f, 0.3f),
		};

		//==================================================
		// 数値.
		//==================================================

		private static string ValueToString(long value, bool isComma)
		{
			// "#,0" groups thousands with the current culture's separator: 1234567 becomes
			// "1,234,567" under an English culture, and 0 stays "0".
			return isComma ? value.ToString("#,0") : value.ToString();
		}

		public static string GemValueToString(long value, bool isComma = false)
		{
			return ValueToString(value, isComma);
		}

		public static string GoldValueToString(long value, bool isComma = false)
		{
			return ValueToString(value, isComma);
		}

		public static string KPValueToString(long value, bool isComma = false)
		{
			return ValueToString(value, isComma);
		}

		public static string StaminaValueToString(long value, bool isComma = true)
		{
			return ValueToString(value, isComma);
		}

		public static string ItemHaveNumToString(int value, bool isComma = false)
		{
			return ValueToString(value, isComma);
		}

		// 円.
		public static string MoneyValueToString(long value)
		{
			return ValueToString(value, true) + "円";
		}

		public static string GetNeedGoldString(long value)
		{
			return GoldValueToString(value, true);
		}

		public static string GetNeedKPString(long value)
		{
			return KPValueToString(value, true);
		}

		public static string SkillLvValueToString(int lv, int maxLv)
		{
			return GetLvText() + lv + "/" + maxLv;
		}

		// 上がる分 addLv があれば色付きで足す.
		public static string WeaponLvValueToString(int lv, int maxLv, int addLv = 0, int addMaxLv = 0)
		{
			StringBuilder sb = new StringBuilder();
			// The level stays as given while the max is raised: lv 5, maxLv 40, addLv 3 and
			// addMaxLv 5 give the Lv text, "5/45", then "(+3)" in the increase color.
			sb.Append(GetLvText()).Append(lv).Append("/").Append(maxLv + addMaxLv);
			if (addLv > 0)
			{
				sb.Append(GetIncreaseString(new StringBuilder("(+" + addLv + ")")));
			}
			return sb.ToString();
		}

		private static string GetLvText()
		{
			return SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Lv);
		}

		public static int GetFriendListMax()
		{
			return FRIEND_LIST_MAX;
		}

		// ランク表の行数.
		public static int GetMasterMaxLv()
		{
			return SingletonMonoBehaviour<GameSystem>.Inst.DbMng.MasterRankDB.m_Params.Length;
		}

		//==================================================
		// 色付き文字.
		//==================================================

		private static StringBuilder Colored(StringBuilder sb, Color color)
		{
			// Alpha is ignored; each channel is scaled to 0..255 and truncated, so INCREASE_COLOR
			// (0.2, 0.6, 1) becomes "3399FF".
			string hex = ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2");
			// The tags are added to the passed builder itself, which is also returned.
			sb.Insert(0, "<color=#" + hex + ">").Append("</color>");
			return sb;
		}

		public static StringBuilder GetIncreaseString(StringBuilder sb)
		{
			return Colored(sb, INCREASE_COLOR);
		}

		public static StringBuilder GetDecreaseString(StringBuilder sb)
		{
			return Colored(sb, DECREASE_COLOR);
		}

		public static StringBuilder GetNotEnoughString(StringBuilder sb)
		{
			return Colored(sb, NOT_ENOUGH_COLOR);
		}

		public static Color GetIconColor(eElementType element)
		{
			// Indexed by eElementType value, not by ELEMENT_SORT position; values outside the
			// table get white.
			if (element < 0 || (int)element >= ELEMENT_ICON_COLORS.Length)
			{
				return Color.white;
			}
			return ELEMENT_ICON_COLORS[(int)element];
		}

		//==================================================
		// 日時.
		//==================================================

		public static string GetDayOfWeek(DayOfWeek dayOfWeek)
		{
			// Relies on seven consecutive common texts starting at CommonSunday, since DayOfWeek
			// runs from Sunday at 0 to Saturday at 6.
			return SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonSunday + (int)dayOfWeek);
		}

		// 「残り」+ 日, 時間, 分の大きい単位1つ.
		public static string GetSpanString(TimeSpan span)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			return dbMng.GetTextCommon(eText_CommonDB.CommonTimeRemain) + GetSpanValueString(span);
		}

		public static string GetTradeLimitSpanString(TimeSpan span)
		{
			return GetSpanString(span);
		}

		public static string GetMissionLimitSpanString(TimeSpan span)
		{
			return GetSpanString(span);
		}

		private static string GetSpanValueString(TimeSpan span)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// Only the largest unit is shown and the rest is truncated: 2 days 23 hours gives 2
			// days, and 3 hours 50 minutes gives 3 hours.
			if (span.TotalDays >= 1)
			{
				return span.Days + dbMng.GetTextCommon(eText_CommonDB.CommonTimeDay);
			}
			if (span.TotalHours >= 1)
			{
				return span.Hours + dbMng.GetTextCommon(eText_CommonDB.CommonTimeHour);
			}
			// Under an hour the minute part is shown. Any negative span gives 0 minutes, and so
			// does a span of 30 seconds.
			return Math.Max(span.Minutes, 0) + dbMng.GetTextCommon(eText_CommonDB.CommonTimeMinute);
		}

		// サーバ時刻から見た最終ログインの経過 (日, 時間, 分).
		public static string GetLastLoginString(DateTime loginTime)
		{
			// There is no remaining-time prefix here; a login 90 minutes before server time gives
			// 1 hour.
			return GetSpanValueString(SingletonMonoBehaviour<GameSystem>.Inst.ServerTime - loginTime);
		}

		//==================================================
		// 属性の並び (UIDefine.ELEMENT_SORT).
		//==================================================

		public static eElementType ElementSortIdxToEnum(int sortIdx)
		{
			return UIDefine.ELEMENT_SORT[sortIdx];
		}

		public static int ElementEnumToSortIdx(eElementType element)
		{
			return Array.IndexOf(UIDefine.ELEMENT_SORT, element);
		}

		//==================================================
		// 階層.
		//==================================================

		// パスで見つからなければ子孫を名前で探す.
		public static Transform FindHrcTransform(Transform parent, string name)
		{
			// Find accepts a direct child name or a slash path. When that fails, each child's
			// subtree is searched depth first; the first match in child order wins, and the result
			// is null if nothing matches.
			Transform found = parent.Find(name);
			for (int i = 0; found == null && i < parent.childCount; i++)
			{
				found = FindHrcTransform(parent.GetChild(i), name);
			}
			return found;
		}

		public static Component FindHrcObject(Transform parent, string name, Type type)
		{
			Transform found = FindHrcTransform(parent, name);
			// Returns null when no transform is found or when it has no component of the given
			// type.
			return found != null ? found.gameObject.GetComponent(type) : null;
		}

		// 子シーンの画面 (シーンに1つだけ置かれる).
		public static T GetMenuComponent<T>(string sceneName) where T : Component
		{
			// Searches the roots in order, including inactive objects, and returns the first
			// match.
			foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
			{
				T component = root.GetComponentInChildren<T>(true);
				if (component != null)
				{
					return component;
				}
			}
			return null;
		}

		//==================================================
		// 描画順・入力.
		//==================================================

		// チュートリアルの暗幕より前に出す.
		public static void AttachCanvasForChangeRenderOrder(this GameObject go, int sortingOrder, bool isRaycast = false)
		{
			Canvas canvas = go.GetComponent<Canvas>();
			if (canvas == null)
			{
				canvas = go.AddComponent<Canvas>();
			}
			// An existing Canvas is reused; override sorting lets sortingOrder apply regardless of
			// the parent canvas.
			canvas.overrideSorting = true;
			canvas.sortingOrder = sortingOrder;
			if (isRaycast && go.GetComponent<GraphicRaycaster>() == null)
			{
				// A nested canvas needs its own GraphicRaycaster for its graphics to receive
				// clicks.
				go.AddComponent<GraphicRaycaster>();
			}
		}

		public static void DetachCanvasForChangeRenderOrder(this GameObject go, bool isRaycast)
		{
			if (isRaycast)
			{
				// GraphicRaycaster requires a Canvas, so it is removed before the Canvas; Destroy
				// takes effect at the end of the frame.
				GraphicRaycaster raycaster = go.GetComponent<GraphicRaycaster>();
				if (raycaster != null)
				{
					UnityEngine.Object.Destroy(raycaster);
				}
			}
			Canvas canvas = go.GetComponent<Canvas>();
			if (canvas != null)
			{
				UnityEngine.Object.Destroy(canvas);
			}
		}

		private static List<RaycastResult> RaycastUI(Vector2 pos)
		{
			List<RaycastResult> results = new List<RaycastResult>();
			// With no EventSystem the list is empty, so both checks below return false.
			if (EventSystem.current != null)
			{
				PointerEventData eventData = new PointerEventData(EventSystem.current);
				eventData.position = pos;
				EventSystem.current.RaycastAll(eventData, results);
			}
			return results;
		}

		public static bool CheckPointOverUI(Vector2 pos)
		{
			return RaycastUI(pos).Count > 0;
		}

		public static bool CheckPointerOverTarget(Vector2 pos, GameObject target)
		{
			List<RaycastResult> results = RaycastUI(pos);
			for (int i = 0; i < results.Count; i++)
			{
				// Walks up from each hit, so a hit on target or any of its descendants counts,
				// anywhere in the hit list rather than only the front-most hit.
				for (Transform t = results[i].gameObject != null ? results[i].gameObject.transform : null; t != null; t = t.parent)
				{
					if (t == target.transform)
					{
						return true;
					}
				}
			}
			return false;
		}

		// 戻るキーが押された. button があればそれが押せるときだけ.
		public static bool GetInputAndroidBackKey(CustomButton button = null)
		{
			// Escape is the Android back key. GetKeyDown is true only in the frame the key was
			// pressed, so this must be polled every frame.
			if (!Input.GetKeyDown(KeyCode.Escape))
			{
				return false;
			}
			return button == null || (button.gameObject.activeInHierarchy && button.Interactable);
		}

		// 戻るキーで button を押したことにする.
		public static void UpdateAndroidBackKey(CustomButton button, Func<bool> isEnable = null)
		{
			if (button == null || !GetInputAndroidBackKey(button))
			{
				return;
			}
			if (isEnable != null && !isEnable())
			{
				return;
			}
			// The click event is invoked directly, so it fires even though no pointer touched the
			// button.
			button.m_OnClick.Invoke();
		}
	}
}
