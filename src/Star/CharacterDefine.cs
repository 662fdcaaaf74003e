/*
 * Shared character constants: enums for mode, facing, friend state, resource and model kinds, and
 * part, weapon and locator indexes, plus facial ID tables, locator paths and an overhead offset.
 */
global using eDir = Star.CharacterDefine.eDir;
using UnityEngine;

// RoomCom*.cs and RoomObjectModel.cs name this namespace in a using line and write eDir alone:
// the global alias above serves them.
namespace CharacterDefine
{
}

namespace Star
{
	public static class CharacterDefine
	{
		public enum eMode
		{
			Battle,
			Room,
			Viewer,
			Menu,
		}

		public enum eDir
		{
			L,
			R,
			/// <summary>RoomObjectModel の無反転 (L) の呼び名.</summary>
			DIR_DOWN = L,
		}

		public enum eFriendType
		{
			None = -1,
			Registered,
			/// <summary>
			/// Registed has the same value as Registered, so both names compare equal and both
			/// count as a friend.
			/// </summary>
			Registed = Registered,
		}

		public enum eResourceType
		{
			Char,
			BossEnemy,
		}

		public enum eModelType
		{
			Model,
			CardGraph,
		}

		public enum eTrigger
		{
			ToDamage,
		}

		public enum eMinMaxIndex
		{
			Min,
			Max,
		}

		public enum eModelPartsIndex
		{
			Head,
			Body,
		}

		public enum ePlayerModelParts
		{
			Head,
			Body,
		}

		public enum eWeaponIndex
		{
			L,
			R,
		}

		public enum eLocatorIndex
		{
			Body,
			OverHead,
			/// <summary>
			/// Num is the number of locators, 2, which matches the length of EN_LOCATOR_NAMES.
			/// </summary>
			Num,
		}

		// 表情ID. [向き] または [向き, 開/閉].
		public static readonly int[] FACIAL_ID_DEFAULT = { 0, 0 };
		/// <summary>
		/// These one-dimensional tables give one ID per direction; for example, index 1 of the
		/// sleep table is 3.
		/// </summary>
		public static readonly int[] FACIAL_ID_SLEEP_BATTLE = { 3, 3 };
		public static readonly int[] FACIAL_ID_ABNORMAL_BATTLE = { 4, 4 };
		/// <summary>
		/// The first index is the direction and the second is the open or closed state: [d, 0]
		/// gives the open ID and [d, 1] the closed ID.
		/// </summary>
		public static readonly int[,] FACIAL_ID_BLINK = { { 0, 1 }, { 0, 1 } };
		public static readonly int[,] FACIAL_ID_BLINK_BATTLE = { { 2, 1 }, { 2, 1 } };

		/// <summary>
		/// Indexed by eWeaponIndex, L first and then R; each entry is a transform path below the
		/// model.
		/// </summary>
		public static readonly string[] WEAPON_ATTACH_NAMES = { "root/Hips/LOC_weapon_L", "root/Hips/LOC_weapon_R" };
		/// <summary>
		/// Indexed by eLocatorIndex, Body first and then OverHead.
		/// </summary>
		public static readonly string[] EN_LOCATOR_NAMES = { "LOC_body", "LOC_overhead" };
		/// <summary>
		/// Puts the overhead point 0.3 units above the head on the Y axis.
		/// </summary>
		public static readonly Vector3 PL_OVERHEAD_OFFSET_FROM_HEAD = new Vector3(0f, 0.3f, 0f);
	}
}
