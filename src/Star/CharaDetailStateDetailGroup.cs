/*
 * Shows a character's detailed state in an information panel, then keeps forcing the panel's
 * layout to rebuild for a short run of frames. SetCharacter sets up and fills the panel and arms a
 * frame counter, and Update counts it down, marking m_RebuildLayout for rebuild on each counted
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    namespace UI
    {
        namespace Edit
        {
            public class CharaDetailStateDetailGroup : UIGroup
            {
                [SerializeField][Tooltip("キャラクタ情報表示パネル.")]
                protected EditAdditiveSceneCharacterInformationPanel m_CharaInfoPanel = null;

                [SerializeField]
                protected RectTransform m_RebuildLayout;

                const int REBUILD_FRAMES = 10;

                /// <summary>
                /// -1 means no rebuild is pending, so nothing happens in Update until SetCharacter
                /// arms the counter.
                /// </summary>
                int m_RebuildFrames = -1;

                /// <summary>
                /// キャラクタ情報の設定.
                /// </summary>
                /// <param name="partyMember"></param>
                public void SetCharacter( EquipWeaponCharacterDataController partyMember )
                {
                    // 初期化.
                    this.m_CharaInfoPanel.Setup();

                    this.m_CharaInfoPanel.ApplyCharaDetailStateDetail( partyMember);

                    // UGUIのレイアウト構築はすぐに実施すると構築のタイミングが間に合わない場合があるので少し時間を置いてから強制的に再構築してみる
                    m_RebuildFrames = REBUILD_FRAMES;
                }

                public override void Update()
                {
                    base.Update();

                    // With REBUILD_FRAMES at 10, the counter runs 10 down to 1, giving ten rebuild
                    // marks before it stops at 0. A null m_RebuildLayout still runs the count
                    // down.
                    if( 0 < m_RebuildFrames )
                    {
                        m_RebuildFrames--;

                        if( m_RebuildLayout != null )
                        {
                            LayoutRebuilder.MarkLayoutForRebuild( m_RebuildLayout );
                        }
                    }
                }
            }
        }
    }
}
