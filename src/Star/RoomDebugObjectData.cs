/*
 * Declares Inspector-serializable records for room layouts, object placements, town facilities,
 * characters, schedules, training times and player values, with no methods. RoomDebugObjectData is
 * the MonoBehaviour that holds one list of each, so the records are filled in the editor on that
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
/// <summary>
/// TOWNオブジェクトデバッグ用の部屋データ。
/// </summary>
[Serializable]
public class RoomDebugObjectSetting
{
	// セッティング用部屋情報
	public int m_X; 	
	public int m_Y;
	/// <summary>
	/// Category, direction and set number travel together with the m_X and m_Y position as one
	/// placed object.
	/// </summary>
	public eRoomObjectCategory m_Category;
	public CharacterDefine.eDir m_Dir;
	public int m_SetNo;
}

/// <summary>
/// TOWNオブジェクト設定のデバッグ用クラス型。
/// </summary>
[Serializable]
public class RoomDebugData
{
    public bool m_Open;
    public int m_BG;
	public int m_Wall;
	public int m_Floor;
    public int m_RoomID;
    [UnityEngine.SerializeField]
	public List<RoomDebugObjectSetting> m_Table;
}

/// <summary>
/// タウン施設レベル管理のデバッグ用クラス型。
/// </summary>
[Serializable]
public class TownDebugData
{
	public bool m_BuildBuf;
	public int m_SettingPoint;
	public int m_SettingSubPoint;
		
	public int m_ObjectNo;
	public int m_Level;
}

/// <summary>
/// デバッグ用キャラ配置クラス
/// </summary>
[Serializable]
public class CharaDebugData
{
    public int m_ManageID;
    public int m_ResID;
    public int m_Level;
}

[Serializable]
public class CharaEntryDebugData
{
	public int m_ManageID;
	public int m_ScheduleID;
	public int m_RoomNO;
}

[Serializable]
public class UserDebugData
{
	public  enum eData
	{
		/// <summary>
		/// Level starts at 0, so the others take 1, 2 and 3 in declaration order.
		/// </summary>
		Level = 0,
		DorrivikPoint,
		Money,
		Item,
	}
	public eData m_Category;
	/// <summary>
	/// The amount paired with the value selected by m_Category.
	/// </summary>
	public int m_Num;
}

[Serializable]
public class CharaDebugTraning
{

    public int m_ManageID;
    /// <summary>
    /// The time is kept as three separate fields rather than as one duration.
    /// </summary>
    public int m_TraningID;
    public int m_Hour;
    public int m_Minute;
    public int m_Sec;
}

/// <summary>
/// ルームのオブジェクト配置のデバッグ
/// </summary>
public class RoomDebugObjectData : MonoBehaviour
{
    [UnityEngine.SerializeField]
    public bool m_ClearRoomObject;


    /// <summary>
    /// プレイヤー情報
    /// </summary>
	[UnityEngine.SerializeField]
	public List<UserDebugData> m_UserState;

    /// <summary>
    /// ルームの行列。
    /// </summary>
	[UnityEngine.SerializeField]
    public List<RoomDebugData> m_Room;

	/// <summary>
	/// キャラスケジュール
	/// </summary>
	[UnityEngine.SerializeField]
	public List<CharaEntryDebugData> m_CharMngID;
    
    /// <summary>
    /// 所持キャラ
    /// </summary>
    [UnityEngine.SerializeField]
    public List<CharaDebugData>	m_CharaTable;

    /// <summary>
    /// タウン施設
    /// </summary>
	[UnityEngine.SerializeField]
    public List<TownDebugData> m_Town;

    /// <summary>
    /// トレーニング情報
    /// </summary>
	[UnityEngine.SerializeField]
    public List<CharaDebugTraning> m_Traning;
}

}
