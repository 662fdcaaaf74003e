using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.WeaponList
{
	/// <summary>
	/// 武器の詳細ウィンドウ. 装備モードでは装備ボタンで決定する.
	/// </summary>
	public class WeaponDetailGroup : UIGroup
	{
		[SerializeField]
		private Text m_WeaponName;

		[SerializeField]
		private Text m_Lv;

		[SerializeField]
		private Text m_Cost;

		[SerializeField]
		private GameObject m_EquipButtonObj;

		private long m_WeaponMngID = -1;

		/// <summary>
		/// 装備ボタンを押したとき. 引数は武器の管理ID.
		/// </summary>
		public event System.Action<long> OnEquip;

		/// <summary>
		/// costMaxが-1でなければ装備するキャラのコストと並べて出す.
		/// </summary>
		public void Open(UserWeaponData weaponData, bool isEquip, int costMax)
		{
			m_WeaponMngID = weaponData.MngID;
			m_WeaponName.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(weaponData.Param.WeaponID).m_WeaponName;
			m_Lv.text = UIUtility.WeaponLvValueToString(weaponData.Param.Lv, weaponData.Param.MaxLv);
			m_Cost.text = costMax == -1 ? weaponData.Param.Cost.ToString() : weaponData.Param.Cost + "/" + costMax;
			m_EquipButtonObj.SetActive(isEquip);
			Open();
		}
	}
}
