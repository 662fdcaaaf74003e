using UnityEngine;
using UnityEngine.Assertions;

namespace Star
{
	/// <summary>
	/// Asset holding the character list entries that ADVDataBase indexes by character id.
	/// </summary>
	public class ADVCharacterListDB : ScriptableObject
	{
		public ADVCharacterListDB_Param[]  m_Params;
		
    }
}
