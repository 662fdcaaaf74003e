/*
 * Fills the single-or-cross choice screen for one named character. The summon button is enabled
 * only if some owned character of that type has flavor text. Unlocked single and cross scenarios
 * are counted against their totals, and a New mark shows when an unlocked scenario has not been
 * played yet. The bust image and nickname are also set.
 */
namespace Star {
    namespace UI {
        namespace Menu {
            using System.Collections.Generic;
            using UnityEngine;
            using UnityEngine.UI;

            public class MenuLibrarySingleOrCrossGroup : UIGroup {
                [SerializeField] private CustomButton   m_SummonButton  = null;  // 召喚演出ボタン
                [SerializeField] private CustomButton   m_SingleButton  = null;  // 単品ボタン
                [SerializeField] private CustomButton   m_CrossButton   = null;  // セットボタン
                [SerializeField] private Text           m_SingleText    = null;  // 単品Text
                [SerializeField] private Text           m_CrossText     = null;  // セットText
				[SerializeField] private GameObject		m_SingleNew     = null;  // 単品New
				[SerializeField] private GameObject		m_CrossNew      = null;  // セットNew
                [SerializeField] private Text           m_NameText      = null;  // 名前
                [SerializeField] private BustImage      m_BustImage     = null;  // バストイメージ

                public void Open( eCharaNamedType named ) {
                    base.Open();

                    // Stops at the first owned character whose flavor text is not empty.
                    bool isExistFlavor = false;
                    List<int> haveNamedToCharaIDList = EditUtility.GetHaveNamedToCharaIDList( named );
                    for ( int i = 0; i < haveNamedToCharaIDList.Count ; i++ )
                    {
                        if(!string.IsNullOrEmpty(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaFlavorTextDB.GetFlavorText(haveNamedToCharaIDList[i])))
                        {
                            isExistFlavor = true;
                            break;
                        }
                    }
                    m_SummonButton.Interactable = isExistFlavor;

                    List<int> singleADV     = MenuUtility.GetAvailableSingleADVList( named );
                    List<int> crossADV      = MenuUtility.GetAvailableCrossADVList( named );
                    int       singleOpen    = 0;
                    int       crossOpen     = 0;

					m_SingleNew.SetActive(false);
					// A scenario counts as open when GetLockTextCharaADV returns null. The New
					// mark appears if any open scenario has not occurred for the user.
					for (int i = 0; i < singleADV.Count; i++)
					{
						if (MenuUtility.GetLockTextCharaADV(singleADV[i]) == null)
						{
							singleOpen++;
							if (!SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserAdvData.IsOccurredAdv(singleADV[i]))
							{
								m_SingleNew.SetActive(true);
							}
						}
					}

					m_CrossNew.SetActive(false);
                    for (int i = 0; i < crossADV.Count; i++)
                    {
						if( MenuUtility.GetLockTextCharaADV( crossADV[i] ) == null) {
							crossOpen++;
							if (!SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserAdvData.IsOccurredAdv(crossADV[i]))
							{
								m_CrossNew.SetActive(true);
							}
						}
					}

                    m_BustImage.Apply( EditUtility.GetHaveNamedToCharaID( named ), BustImage.eBustImageType.Chara );
                    m_NameText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.GetParam( named ).m_NickName;

                    System.Text.StringBuilder sb  = new System.Text.StringBuilder();
                    // Both counts are padded to two characters; for example, 3 open out of 12
                    // shows " 3/12".
                    sb.Append( singleOpen.ToString().PadLeft(2) ); sb.Append("/"); sb.Append( singleADV.Count.ToString().PadLeft(2)); 
                    m_SingleText.text = sb.ToString();
                    // Setting Length to 0 empties the builder so it can be reused for the cross
                    // text.
                    sb.Length = 0; 
                    sb.Append( crossOpen.ToString().PadLeft(2) ); sb.Append("/");  sb.Append( crossADV.Count.ToString().PadLeft(2));
                    m_CrossText.text = sb.ToString();
                    sb.Length = 0;

                    // A button is disabled when no scenario is unlocked, even if the total is
                    // above zero.
                    m_SingleButton.Interactable = singleOpen > 0;
                    m_CrossButton.Interactable  = crossOpen > 0;
                }
            }
        }
    }
}
