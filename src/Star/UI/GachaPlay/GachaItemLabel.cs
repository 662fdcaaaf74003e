/*
 * Plays a label animation for a gacha item: three sprites load, each appears once ready, then an
 * animation and a sound effect play before the object hides itself. Play unloads the sprites from
 * the last run, finds the item's row in the label database, starts three asynchronous loads and
 * sets the step to Prepare. Update then moves through Prepare, Play, PlayWait and Finish, at most
 * one step per frame, and Stop can cut the sequence short at any point. IsPlaying is true for
 * every step except None, loading included.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.GachaPlay
{
    public class GachaItemLabel : MonoBehaviour
    {
        /// <summary>
        /// Used as an index into both m_Image and m_Handler; Num (3) is the slot count, so m_Image
        /// needs at least three entries.
        /// </summary>
        public enum eImage : int
        { 
            Top = 0, 
            Bottom,
            Item, 

            Num
        }

        public enum eStep
        { 
            None = 0,
            Prepare,
            Play,
            PlayWait,
            Finish
        }


        [SerializeField]
        private Image[] m_Image;

        private GameObject m_GameObject;
        [SerializeField]
        private Animation m_Animation;

        /// <summary>
        /// Sized 3 to match eImage.Num; Update treats a null slot as already loaded.
        /// </summary>
        SpriteHandler[] m_Handler = new SpriteHandler[3];

        eStep m_Step;

        public bool IsPlaying()
        {
            return m_Step != eStep.None;
        }

        public void Play(int itemID)
        {
            // Cached here because Stop and Finish use it to hide the object; before the first
            // Play, Stop leaves the object alone.
            m_GameObject = this.gameObject;
            m_GameObject.SetActive(true);
            // The animation object stays hidden until Update reaches the Play step.
            m_Animation.gameObject.SetActive(false);

            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
            SpriteManager spriteMng = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng;

            //新規に登録するものがあれば読み込み.
            for (int i = 0; i < m_Handler.Length; i++)
            {
                if (m_Handler[i] != null)
                {
                    spriteMng.Unload(m_Handler[i]);
                }
            }

            // Only the first row with a matching item ID is used; if no row matches, no new loads
            // start.
            for (int i = 0; i < dbMng.GachaItemLabelListDB.m_Params.Length; i++)
            {
                if (dbMng.GachaItemLabelListDB.m_Params[i].m_ItemID == itemID)
                {
                    GachaItemLabelListDB_Param param = dbMng.GachaItemLabelListDB.m_Params[i];
                    m_Handler[(int)eImage.Top] = spriteMng.LoadAsyncGachaItemLabelIcon(param.m_ResourcePath0);
                    m_Handler[(int)eImage.Bottom] = spriteMng.LoadAsyncGachaItemLabelIcon(param.m_ResourcePath1);
                    // The item sprite is loaded by a name built from the ID; item 12 loads
                    // "GachaItem_12".
                    m_Handler[(int)eImage.Item] = spriteMng.LoadAsyncGachaItemLabelIcon("GachaItem_" + param.m_ItemID);
                    break;
                }
             }

            for (int i = 0; i < (int)eImage.Num; i++)
            {
                // Images stay hidden until Prepare assigns their sprite.
                m_Image[i].enabled = false;
            }

            m_Step = eStep.Prepare;
        }

        public void Stop()
        {
            m_Step = eStep.None;
            if (m_GameObject != null)
            {
                m_GameObject.SetActive(false);
            }
            
            m_Step = eStep.None;
        }

        void Update()
        {
            switch (m_Step)
            {
                case eStep.None:
                    break;

                case eStep.Prepare:
                    {

                        bool isDone = true;

                        //終わってたら割り当て.
                        for (int i = 0; i < m_Handler.Length; i++)
                        {
                            // Each sprite is assigned as soon as it is ready, even while others
                            // still load; isDone stays true only if every non-null handle is
                            // available.
                            if (m_Handler[i] != null)
                            {
                                if (m_Handler[i].IsAvailable())
                                {
                                    m_Image[i].sprite = m_Handler[i].Obj;
                                    m_Image[i].enabled = true;
                                }
                                else
                                {
                                    isDone = false;
                                }
                            }
                        }
                        
                        //全部読み込み完了してたら再生へ.
                        if (isDone)
                        {
                            m_Step = eStep.Play;
                        }
                    }
                    break;

                case eStep.Play:
                    m_Animation.gameObject.SetActive(true);
                    m_Animation.Play();
                    SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.GACHA_04);
                    // The sound effect plays once because the step moves on in the same frame.
                    m_Step = eStep.PlayWait;
                    break;

                case eStep.PlayWait:
                    {
                        // Checked every frame; once the animation stops, Finish hides the object
                        // on the next frame.
                        if (!m_Animation.isPlaying)
                        {
                            m_Step = eStep.Finish;
                        }
                    }
                    break;

                case eStep.Finish:
                    m_GameObject.SetActive(false);
                    m_Step = eStep.None;
                    break;
            }
        }
    }
}
