/*
 * Forwards Galvitia animation events to subscribed delegates. The controller's Play hands it the
 * current Galvitia clip through UpdateAnimClip, and its LateUpdate passes the index of each
 * crossed event, which is looked up in that clip.
 */
using UnityEngine;

public class GalvitiaAnimEventNotifier : MonoBehaviour
{
	public const string NOTIFY_FUNCNAME = "Notify_GalvitiaAnimEvent";	//!< 選択可能メソッドのメソッド名

	public delegate void OnEvent(MabHandler.MabAnimEvent ev);


	//---------------------------
	// member var
	//---------------------------
	private OnEvent m_NotifyFuncList;

	private MabHandler		m_MabHandler;
	

	//---------------------------
	// mnber function
	//---------------------------
	public void Notify_GalvitiaAnimEvent(int ev_id)
	{
		// If there are no subscribers, no clip or no event array, or the index is past the end of
		// the array, the event is dropped without any error.
		if (m_NotifyFuncList == null) { return; }
		if (m_MabHandler == null) { return; }
		if (m_MabHandler.m_AnimEvArray == null) { return; }
		if (m_MabHandler.m_AnimEvArray.Length <= ev_id) { return; }

		m_NotifyFuncList(m_MabHandler.m_AnimEvArray[ev_id]);
	}

	public void UpdateAnimClip(MabHandler mabHndl)
	{
		m_MabHandler = mabHndl;
	}

	//!
	//! 通知するメソッドのフック解除
	//!
	public void ClearNotify() {
		m_NotifyFuncList = null;
	}

	//!
	//! 通知するメソッドのフック
	//!
	//! @param	func		呼ばれるメソッドの指定
	//!
	public void AddNotify(OnEvent func) {
		m_NotifyFuncList += func;
	}

	public void RemoveNotify(OnEvent func) {
		m_NotifyFuncList -= func;
	}
}
