/*
 * Wraps the party detail popup as a UIGroup and exposes its detail panel through GetPanel.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *    @brief    戦闘パーティ編成画面.パーティ詳細ポップアップのグルーピング.
     */
    //==============================================================================
    public class PartyEditPartyDetailGroup : UIGroup
    {
        //==============================================================================
        /*!
         *    @brief    パーティ詳細パネル内表示部.
         */
        //==============================================================================
        [SerializeField, Tooltip("パーティ詳細パネル内表示部.サポートはターゲットがない箇所はserializeをnullにすればいいので,メインパネルから削除する項目に対してメンバの削除等を行わない事.")]
        protected PartyDetailPanel  m_PartyDetailPanel = null;
        /// <summary>
        /// Returns the serialized reference as it is, so callers get null when the prefab leaves it
        /// unset.
        /// </summary>
        public PartyDetailPanel GetPanel() { return m_PartyDetailPanel; }
    }
}
