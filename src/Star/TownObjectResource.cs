/*
 * Loads and attaches the model for one town object handle. SetupResource picks the prefab path
 * from the handle's category, key and time key. Prepare starts the load, and callers poll
 * IsPreparing until it is done. SetAttachModel then instantiates the prefab, or an empty
 * GameObject, attaches it and registers its animations. Destroy gives the load handle back and
 * drops the link to the model handle.
 */
using UnityEngine;
using Galvitia;

namespace Star
{
	/// <summary>
	/// 町オブジェクトのモデル読み込み. 読めたらハンドルに取り付ける
	/// </summary>
	public class TownObjectResource
	{
		private TownObjModelHandle m_Handle;
		/// <summary>
		/// Null when the category has no model file; then no load is started and an empty object is
		/// attached.
		/// </summary>
		private string m_Path;
		/// <summary>
		/// Created once by Prepare and kept until Destroy returns it to ObjectResourceManager.
		/// </summary>
		private GalvitiaResource.Handler m_ResHandle;

		public void SetupResource(TownObjModelHandle phandle)
		{
			m_Handle = phandle;
			// Reset first so that a handle whose category has no model does not keep a path from
			// an earlier setup.
			m_Path = null;
			if (TownUtility.IsModelResourcePath(phandle.HandleCategory, phandle.GetResourceKey()))
			{
				// For example, a Room with resource key 5 gives "Prefab/Town/Room/Room_5".
				m_Path = TownUtility.GetModelResourcePath(phandle.HandleCategory, phandle.GetResourceKey(), phandle.GetTimeKey());
			}
		}

		public void Prepare()
		{
			// The null checks make repeated calls harmless: only the first call creates a load
			// handle, and nothing loads without a path.
			if (m_Path != null && m_ResHandle == null)
			{
				m_ResHandle = ObjectResourceManager.CreateHandle(m_Path);
			}
		}

		public void Update()
		{
		}

		public bool IsPreparing()
		{
			// False when nothing was requested, so a wait on this does not stall for objects that
			// have no model.
			return m_ResHandle != null && !m_ResHandle.IsDone;
		}

		/// <summary>読めたモデルを複製して取り付ける. モデルの無いものは空のモデルを付ける</summary>
		public void SetAttachModel()
		{
			GameObject model = null;
			// A failed load, or an asset that is not a GameObject, falls through to an empty
			// object, so the handle always receives a model.
			if (m_ResHandle != null && !m_ResHandle.IsError)
			{
				GameObject prefab = m_ResHandle.GetAsset<GameObject>();
				if (prefab != null)
				{
					model = Object.Instantiate(prefab);
				}
			}
			if (model == null)
			{
				// Named after the path, or "TownObject" when no path was set.
				model = new GameObject(m_Path ?? "TownObject");
			}
			// Adds an MsbHandler to the root only when neither the root nor any child already has
			// one.
			if (model.GetComponentInChildren<MsbHandler>() == null)
			{
				model.AddComponent<MsbHandler>();
			}
			m_Handle.AttachModel(model);
			// 部屋のモデルと同じく、アニメを持つモデルは event_001 として登録し、持たないものはコントローラを外す
			GalvitiaAnimClipHolder[] holders = model.GetComponentsInChildren<GalvitiaAnimClipHolder>(true);
			if (holders.Length > 0)
			{
				m_Handle.AnimCtrlOpen();
				for (int i = 0; i < holders.Length; i++)
				{
					m_Handle.AddAnim("event_001", holders[i]);
				}
				m_Handle.AnimCtrlClose();
			}
			else
			{
				m_Handle.ClearAnimCtrl();
			}
		}

		public void Destroy()
		{
			if (m_ResHandle != null)
			{
				// Releasing and nulling the handle lets Prepare create a fresh one if
				// SetupResource runs again.
				ObjectResourceManager.ReleaseHandle(m_ResHandle);
				m_ResHandle = null;
			}
			m_Handle = null;
		}
	}
}
