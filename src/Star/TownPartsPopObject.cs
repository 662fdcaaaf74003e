/*
 * Manages the event icon shown over a character's head marker. SetPopObject searches this object's
 * children up to depth 4 for the five icons and the "CountUp" sheet, places the head marker at its
 * offset, and links the marker's sphere collider to the handler. ChangeIcon hides every icon and
 * then shows the chosen one. ChangePer switches between the normal and "max" icons and sets the
 * count text. Update applies the offset once and then idles until DestroyRequest moves it to the
 * step that removes this component and releases the marker through the builder.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	//------------------------------------------------------
	// ポップアップUIのキャラの頭につくイベントアイコン
	//------------------------------------------------------
	public class TownPartsPopObject : MonoBehaviour
	{	
		GameObject m_Object;		// キャラの頭マーカー
		TownBuilder m_Builder;

		Vector3 m_Offset;
		/// <summary>
		/// 0 means the position is not yet applied, 1 is idle, 2 is a pending destroy and 3 means
		/// done.
		/// </summary>
		byte m_Step;

		/// <summary>
		/// Indexes 0 to 4 hold Money, Item, New, MoneyMax and ItemMax, matching the cases in
		/// ChangeIcon.
		/// </summary>
		GameObject[] m_PopObject;
		GameObject m_CountSheet;
		Text m_Message;

		/// <summary>
		/// キャラの頭のポーズオブジェクトのセット
		/// </summary>
		/// <param name="pself">Pself.</param>
		public void SetPopObject(TownBuilder pbuilder, GameObject pself, ITownObjectHandler phandle, Vector3 foffset)
		{
			m_Object = pself;
			m_Builder = pbuilder;
			m_Offset = foffset;

			// オブジェクトの子供検索
			m_PopObject = new GameObject[5];
			Transform tmpobj = TownUtility.FindTransform(this.transform, "Money", 4);
			if(tmpobj != null){
				m_PopObject[0] = tmpobj.gameObject;
			}
			tmpobj = TownUtility.FindTransform(this.transform, "Item", 4);
			if(tmpobj != null){
				m_PopObject[1] = tmpobj.gameObject;
			}
			tmpobj = TownUtility.FindTransform(this.transform, "New", 4);
			if(tmpobj != null){
				m_PopObject[2] = tmpobj.gameObject;
			}
			tmpobj = TownUtility.FindTransform(this.transform, "MoneyMax", 4);
			if(tmpobj != null){
				m_PopObject[3] = tmpobj.gameObject;
			}
			tmpobj = TownUtility.FindTransform(this.transform, "ItemMax", 4);
			if(tmpobj != null){
				m_PopObject[4] = tmpobj.gameObject;
			}
			tmpobj = TownUtility.FindTransform(this.transform, "CountUp", 4);
			if(tmpobj != null){
				m_CountSheet = tmpobj.gameObject;
				m_Message = m_CountSheet.GetComponentInChildren<Text>();
			}
			m_Object.transform.localPosition = m_Offset;

			SphereCollider tmpcol = pself.GetComponentInChildren<SphereCollider>();
			if(tmpcol != null){
				// Only the first SphereCollider found under pself gets the TownObjectConnect, and
				// it points to phandle.
				TownObjectConnect tmpobj2 = tmpcol.gameObject.AddComponent<TownObjectConnect>();
				tmpobj2.m_Link = phandle;
			}
		}
		/// <summary>
		/// ポップアイコンの変更
		/// </summary>
		/// <param name="pmode">Pmode.</param>
		public void ChangeIcon(int findex)
		{
			// Every icon and the count sheet are hidden first. The count sheet is shown again only
			// for index 1 (Item).
			for(int i=0;i<m_PopObject.Length;i++){
				m_PopObject[i].SetActive(false);
			}
			m_CountSheet.SetActive(false);
			switch(findex){
			case 0:			// 金貨
			case 3:			// 金貨(上限)
				m_PopObject[findex].SetActive(true);
				break;
			case 1:			// アイテム
				m_PopObject[findex].SetActive(true);
				m_CountSheet.SetActive(true);
				break;
			// Index 2 shows the New icon.
			case 2:			// ニュー
				m_PopObject[findex].SetActive(true);
				break;
			case 4:			// アイテム(上限)
				m_PopObject[findex].SetActive(true);
				//	金貨出るのと同時に、アイテム獲得したらアイテム（上限）とお金（上限）が出ることがあるので消さない
				break;
            default:
                break;
			}
		}
		/// <summary>
		/// デストロイを依頼
		/// </summary>
		public void DestroyRequest()
		{
			// The destroy takes place on the next Update, not here.
			m_Step = 2;
		}
		/// <summary>
		/// 毎フレームの更新
		/// </summary>
		public void Update () 
		{
			switch(m_Step){
			case 0:		// キャラの自動位置セット
				m_Object.transform.localPosition = m_Offset;
				m_Step = 1;
				break;
			case 1:		// 待機
				break;
			case 2:		// 破棄
				// Only this component is destroyed, not its game object. The marker is then handed
				// back to the builder, and step 3 stops this from running again.
				Destroy(this);
				m_Builder.ReleaseCharaMarker(m_Object);
				m_Step = 3;
				break;
			}
		}
		/// <summary>
		/// このオブジェクトの表示状態をセット
		/// </summary>
		/// <param name="factive">If set to <c>true</c> factive.</param>
		public void SetViewActive(bool factive)
		{
			gameObject.SetActive(factive);
		}
		/// <summary>
		/// カウント数値変更情報
		/// fix = true カンスト 
		/// fix = false カウントアップ
		/// </summary>
		/// <param name="fcountup">Fix.</param>
		public void ChangePer(int fcountup, bool fix)
		{
			// Does nothing unless the count sheet and its Text were found.
			if( m_CountSheet != null && m_Message != null)
			{
				if(fix)
				{
					// For example, with Money showing, ChangePer(n, true) shows MoneyMax and
					// blanks the text. With ItemMax showing, ChangePer(5, false) shows Item with
					// the count sheet and the text "5".
					if(m_PopObject[0].activeSelf)
					{
						ChangeIcon(3);
					}
					else if(m_PopObject[1].activeSelf)
					{
						ChangeIcon(4);
					}
					m_Message.text = string.Empty;
				}
				else
				{
					if(m_PopObject[3].activeSelf)
					{
						ChangeIcon(0);
					}
					else if(m_PopObject[4].activeSelf)
					{
						ChangeIcon(1);
					}
					m_Message.text = fcountup.ToString();
				}
			}
		}
	}
}
