/*
 * Serializable character list entry: IDs, display name, cue sheet, resource base name and its data
 * entries.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVCharacterListDB_Param
	{
		public string m_ADVCharaID;
		public string m_DisplayName;
		public int m_NamedType;
		public string m_CueSheet;
		public string m_ResourceBaseName;
		public ADVCharacterListDB_Data[] m_Datas;
	}
}
