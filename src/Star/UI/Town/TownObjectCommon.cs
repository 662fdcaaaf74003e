/*
 * Fills the labels and icon of a town build object's view from the town object list. CreateCommon
 * attaches the component to a GameObject if it is missing. SetUpView then converts the given area
 * id to a content id and writes into children named BuildName, ContentName and IconPoint. It skips
 * any child that is absent or lacks the expected component.
 */
using UnityEngine;
using UnityEngine.UI;



namespace Star.UI.Town
{
    /// <summary>
    /// ビルド対象生成物
    /// </summary>
	public class TownObjectCommon : MonoBehaviour
    {

        /// <summary>
        /// インスタンス作成関数
        /// </summary>
		public static TownObjectCommon CreateCommon(GameObject pobj)
        {
            TownObjectCommon tcommon = pobj.GetComponent<TownObjectCommon>();
            if( tcommon == null)
            {
                tcommon = pobj.AddComponent<TownObjectCommon>();
            }
            return tcommon;
        }

        /// <summary>
        /// 内容表示セットアップ関数
        /// </summary>
        public void SetUpView(int fobjid)
        {
            Text pbhandle;
            Transform pobj;

            // Both this lookup and the icon below use the converted content id, not fobjid itself.
            TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB, TownUtility.CalcAreaToContentID( fobjid ));

            pobj = TownUtility.FindTransform(this.transform, "BuildName");
            if (pobj != null)
            {
                pbhandle = pobj.gameObject.GetComponent<Text>();
                if (pbhandle != null)
                {
                    pbhandle.text = param.m_ObjName;
                }
            }
            pobj = TownUtility.FindTransform(this.transform, "ContentName");
            if (pobj != null)
            {
                pbhandle = pobj.gameObject.GetComponent<Text>();
                if (pbhandle != null)
                {
                    // A title type of -1 means there is no title, so the content label is cleared.
                    if (param.m_TitleType != -1)
                    {
                        pbhandle.text = TitleListDB_Ext.GetParam(GameSystem.Inst.DbMng.TitleListDB, (eTitleType)param.m_TitleType).m_DisplayName;
                    }
                    else
                    {
                        pbhandle.text = string.Empty;
                    }
                }
            }
            pobj = TownUtility.FindTransform(this.transform, "IconPoint");
            if (pobj != null)
            {
                PrefabCloner cloner = pobj.gameObject.GetComponent<PrefabCloner>();
                if (cloner != null)
                {
                    // The icon comes from the instance held by the PrefabCloner on IconPoint.
                    cloner.GetInst<TownObjectIconWithFrame>().Apply(TownUtility.CalcAreaToContentID(fobjid));
                }
            }
        }
    }
}
