/*
 * Creates and drives overlay players by ID. Open builds the player for the ID, starts it, adds it
 * to a list and blocks input. Update clears the block once every listed player has finished
 * loading, advances each player's UpdateStep and drops a player once it reports it is no longer
 * open. IsOpen and GetUI look players up by ID and take the first match in list order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// OverlayUIPlayerの管理クラス
	/// </summary>
    public class OverlayUIPlayerManager : MonoBehaviour
    {
        //Overlay画面のID
        public enum eOverlaySceneID
        {
            Filter = 0,
            Sort,
            Info,
            Num,
        }

        //プレイヤー情報
        public class PlayerInfo
        {
            public OverlayUIPlayerBase m_Player = null;
            public eOverlaySceneID m_ID = eOverlaySceneID.Filter;

            public PlayerInfo(eOverlaySceneID id, OverlayUIPlayerBase player)
            {
                m_ID = id;
                m_Player = player;
            }
        }

        /// <summary>
        /// Set by Open and cleared by Update once no listed player is still loading; while it is
        /// set, the input block on this object stays on.
        /// </summary>
        private bool m_IsLoading = false; //ロード中なら
        private List<PlayerInfo> m_PlayerList = new List<PlayerInfo>();

        //====================================================================================
        //画面を開くOverlay画面のIDと引数を指定
        //====================================================================================
        public void Open(eOverlaySceneID id, OverlayUIArgBase arg, Action OnClose = null, Action OnEnd = null)
        {
            OverlayUIPlayerBase player=null;
            switch (id)
            {
                case eOverlaySceneID.Filter:
                    player = new OverlayFilterPlayer();
                    break;
                case eOverlaySceneID.Sort:
                    player = new OverlaySortPlayer();
                    break;
                case eOverlaySceneID.Info:
                    player = new OverlayInfoPlayer();
                    break;
            }
            player.Open(arg, OnClose, OnEnd);
            
            if (player != null)
            {
                m_PlayerList.Add(new PlayerInfo(id, player));
                SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(gameObject,true);//ロードが終わるまで入力制限
                m_IsLoading = true;
            }
        }

        /// <summary>
        /// 画面が開いてるかどうか
        /// </summary>
        public bool IsOpen(eOverlaySceneID id)
        {
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                // Any entry with this ID counts, so a player that is still unloading is reported
                // as open.
                if (m_PlayerList[i].m_ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            // Only empties the list; removed players receive no further UpdateStep calls.
            m_PlayerList.Clear();
        }

		/// <summary>
		/// OverlayUIを渡す
		/// </summary>
        public T GetUI<T>(eOverlaySceneID id) where T : OverlayUIPlayerBase
        {
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                if (m_PlayerList[i].m_ID == id)
                {
                    // The first player with the ID is cast to T, which throws if it is a different
                    // player type; the result is null when none matches.
                    return (T)m_PlayerList[i].m_Player;
                }
            }
            return null;
        }

        private void Update()
        {
            //ロードが終わったらブロック外す
            if (m_IsLoading)
            {
                m_IsLoading = false;
                // Checks every player. For example, with two players where only one has reached
                // Loaded, the flag stays true and the block remains. An empty list clears the
                // flag.
                for (int i = 0; i < m_PlayerList.Count; i++)
                {
                    if (!m_PlayerList[i].m_Player.IsDoneLoad())
                    {
                        m_IsLoading = true; //全員が終わらないと外さない
                    }
                }

                if (!m_IsLoading)
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(gameObject, false);
                }
            }

            List<PlayerInfo> removePop = new List<PlayerInfo>();
            for (int i = 0; i < m_PlayerList.Count; i++)
            {
                m_PlayerList[i].m_Player.UpdateStep();
                if (!m_PlayerList[i].m_Player.IsOpen())
                {
                    removePop.Add(m_PlayerList[i]);
                    // Stops at the first player that is no longer open, so at most one player is
                    // removed per frame and players after it get their UpdateStep on the next
                    // frame.
                    break; //終わった作ったものから処理する break掛けよう
                }
            }

            for (int i = 0; i < removePop.Count; i++)
            {
                m_PlayerList.Remove(removePop[i]);
            }
        }
    }
}
