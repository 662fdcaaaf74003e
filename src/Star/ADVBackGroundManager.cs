using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace Star
{
    namespace ADV
    {
        /// <summary>
        /// Owns a fixed pool of four background layers and the sprite handles loaded for them, and
        /// shows a loaded file in the layer for a given id.
        /// </summary>
        public class ADVBackGroundManager : MonoBehaviour
        {
            /// <summary>
            /// Spriteハンドラとファイル名のペア
            /// </summary>
            public class SpriteHandlerFileNamePair
            {
                public SpriteHandler m_Handler;
                public string m_FileName;

                public SpriteHandlerFileNamePair(SpriteHandler handler, string fileName)
                {
                    m_Handler = handler;
                    m_FileName = fileName;
                }
            }

            /// <summary>
            /// Only four layers exist; a Visible call for a new id when all four hold sprites is
            /// ignored.
            /// </summary>
            const int BG_MAX = 4;

            [SerializeField]
            [Tooltip("子をぶら下げる親.")]
            private RectTransform m_ShakeBGParent;

            [SerializeField]
            [Tooltip("子の元となるPrefab.")]
            private ADVBackGround m_Prefab;

            private List<SpriteHandlerFileNamePair> m_SpriteHandlerFileNamePairs;

            private ADVBackGround[] m_Insts;

            private void Awake()
            {
                Setup();
            }

            /// <summary>
            /// Builds the pool and the handle list; this must run before Load or Visible, which
            /// both use these collections.
            /// </summary>
            public void Setup()
            {
                m_SpriteHandlerFileNamePairs = new List<SpriteHandlerFileNamePair>();
                m_Insts = new ADVBackGround[BG_MAX];

                for (int i = 0; i < BG_MAX; i++)
                {
                    m_Insts[i] = GameObject.Instantiate(m_Prefab, m_ShakeBGParent);
                    m_Insts[i].Initialize();
                }
            }

            /// <summary>
            /// Clears each layer and releases every sprite handle; unloading is skipped when
            /// GameSystem is already gone during teardown.
            /// </summary>
            private void OnDestroy()
            {
                for (int i = 0; i < m_Insts.Length; i++)
                {
                    if (m_Insts[i] != null)
                    {
                        m_Insts[i].Destroy();
                        m_Insts[i] = null;
                    }
                }
                m_Insts = null;

                for (int j = 0; j < m_SpriteHandlerFileNamePairs.Count; j++)
                {
                    if (m_SpriteHandlerFileNamePairs[j] != null && m_SpriteHandlerFileNamePairs[j].m_Handler != null)
                    {
                        if (GameSystem.Inst != null)
                        {
                            GameSystem.Inst.SpriteMng.Unload(m_SpriteHandlerFileNamePairs[j].m_Handler);
                        }
                        m_SpriteHandlerFileNamePairs[j].m_Handler = null;
                    }
                }
                m_SpriteHandlerFileNamePairs.Clear();
                m_SpriteHandlerFileNamePairs = null;
            }

            /// <summary>
            /// Starts an asynchronous load and records the handle under its file name; loading the
            /// same name twice adds a second entry, and lookups return the first.
            /// </summary>
            public void Load(string fileName)
            {
                SpriteHandler sp = GameSystem.Inst.SpriteMng.LoadAsyncADVBackGround(fileName);
                m_SpriteHandlerFileNamePairs.Add(new SpriteHandlerFileNamePair(sp, fileName));
            }

            /// <summary>
            /// Reuses the layer already showing this id, otherwise claims the first free layer.
            /// Nothing happens if no layer is free; if the file was never loaded, the layer is
            /// reset and left hidden.
            /// </summary>
            public void Visible(uint id, string fileName)
            {
                ADVBackGround vacantInstance = GetActiveMatchIdInstance(id);
                if (vacantInstance == null)
                {
                    vacantInstance = GetEmptyInstance();
                    if (vacantInstance != null)
                    {
                        vacantInstance.ID = id;
                    }
                }

                if (vacantInstance == null)
                {
                    return;
                }

                vacantInstance.Initialize();
                SpriteHandler sp = GetSpriteHandler(fileName);
                if (sp == null)
                {
                    return;
                }

                vacantInstance.SetSprite(sp.Obj);
                vacantInstance.SetEnableRender(true);
               
                // Layers are ordered by id as sibling index, so a higher id draws on top; free
                // layers are skipped.
                for (int i = 0; i < m_Insts.Length; i++)
                {
                    if (m_Insts[i].IsEmpty)
                    {
                        continue;
                    }

                    m_Insts[i].RectTransform.SetSiblingIndex((int)m_Insts[i].ID);
                }
            }

            /// <summary>
            /// Returns null when the file name was never passed to Load.
            /// </summary>
            public SpriteHandler GetSpriteHandler(string fileName)
            {
                for (int i = 0; i < m_SpriteHandlerFileNamePairs.Count; i++)
                {
                    if (m_SpriteHandlerFileNamePairs[i].m_FileName == fileName)
                    {
                        return m_SpriteHandlerFileNamePairs[i].m_Handler;
                    }
                }
                return null;
            }

            public ADVBackGround GetEmptyInstance()
            {
                for (int i = 0; i < m_Insts.Length; i++)
                {
                    if (m_Insts[i].IsEmpty)
                    {
                        return m_Insts[i];
                    }
                }
                return null;
            }

            public ADVBackGround GetActiveMatchIdInstance(uint id)
            {
                for (int i = 0; i < m_Insts.Length; i++)
                {
                    if (m_Insts[i].IsEmpty)
                    {
                        continue;
                    }

                    if (m_Insts[i].ID == id)
                    {
                        return m_Insts[i];
                    }
                }
                return null;
            }

            /// <summary>
            /// 非同期ロードが完了済みか.
            /// </summary>
            public bool IsDonePrepare()
            {
                for (int i = 0; i < m_SpriteHandlerFileNamePairs.Count; i++)
                {
                    if (m_SpriteHandlerFileNamePairs[i] == null)
                    {
                        continue;                        
                    }

                    if (m_SpriteHandlerFileNamePairs[i].m_Handler == null)
                    {
                        // 存在しなかったファイルの表示要求を、ロード完了とみなしている.
                        continue;
                    }

                    if (!m_SpriteHandlerFileNamePairs[i].m_Handler.IsAvailable())
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
