/*
 * Keeps the list of character handlers it has created, so other code can count, index and destroy
 * them. InstantiateCharacter builds a GameObject, attaches and sets up a CharacterHandler, and
 * records it. DestroyChara drops a handler from the list before tearing it down, and Update prunes
 * entries whose objects were destroyed some other way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 生成したキャラクターハンドラの一覧
	/// </summary>
	public class CharacterManager
	{
		private List<CharacterHandler> m_Charas = new List<CharacterHandler>();

		public void Update()
		{
			// Unity's overloaded equality makes a destroyed handler compare equal to null, so
			// handlers destroyed without DestroyChara are dropped here; indices used with
			// GetCharaAt shift afterwards.
			m_Charas.RemoveAll(c => c == null);
		}

		public bool IsAvailable()
		{
			return true;
		}

		/// <summary>キャラクターのGameObjectを作ってハンドラを設定する (リソースの読み込みはPrepareで)</summary>
		public CharacterHandler InstantiateCharacter(CharacterParam charaParam, NamedParam namedParam, WeaponParam weaponParam, eCharaResourceType resourceType, int resourceID, CharacterDefine.eMode mode, bool isUserControll, CharacterDefine.eFriendType friendType, string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.layer = LayerMask.NameToLayer("Character");
			if (parent != null)
			{
				// Passing false keeps the new object's local position, rotation and scale at their
				// defaults under the parent instead of preserving a world placement.
				go.transform.SetParent(parent, false);
			}
			CharacterHandler charaHndl = go.AddComponent<CharacterHandler>();
			charaHndl.Setup(charaParam, namedParam, weaponParam, resourceType, resourceID, mode, isUserControll, friendType);
			m_Charas.Add(charaHndl);
			return charaHndl;
		}

		public void DestroyChara(CharacterHandler charaHndl)
		{
			if (charaHndl == null)
			{
				return;
			}
			// A null argument has already returned. The list entry is removed before the handler's
			// own Destroy and before the GameObject is destroyed.
			m_Charas.Remove(charaHndl);
			charaHndl.Destroy();
			Object.Destroy(charaHndl.gameObject);
		}

		public int GetCharaNum()
		{
			return m_Charas.Count;
		}

		public CharacterHandler GetCharaAt(int index)
		{
			return m_Charas[index];
		}

		public List<CharacterHandler> GetCharas()
		{
			// Returns the live list, not a copy, so callers that add or remove entries change what
			// the manager tracks.
			return m_Charas;
		}
	}
}
