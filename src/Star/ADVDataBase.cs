using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace Star
{
    namespace ADV
    {
        /// <summary>
        /// Loads the ADV master asset bundle and builds name-to-index maps for characters, motions,
        /// emotions and text-tag arguments.
        /// </summary>
        public class ADVDataBase
        {
            /// <summary>
            /// ADVマスターデータベース
            /// </summary>
            enum eADVDatabase
            {
                CharaList = 0,
                EmotionList,
                MotionList,
                TextTagArg,
                
                Num
            }

            private const string RESOURCE_PATH = "adv/advdatabase/advdatabase.muast";

            /// <summary>
            /// Order must match eADVDatabase, since each entry is looked up by that enum cast to an
            /// index.
            /// </summary>
            private readonly string[] OBJ_NAME = new string[(int)eADVDatabase.Num]
            {
                 "ADVCharacterList",
                 "ADVEmotionList",
                 "ADVMotionList",
                 "ADVTextTagArg"
            };

            private ABResourceLoader m_Loader;
            private ABResourceObjectHandler m_ResourceHandler;
            public ADVCharacterListDB m_CharaList;
            public ADVEmotionListDB m_EmotionList;
            public ADVMotionListDB m_MotionList;
            public ADVTextTagArgDB m_TextTagArgList;
            public Dictionary<string, int> m_CharaDBIndices;
            public Dictionary<string, int> m_MotionDBIndices;
            public Dictionary<string, int> m_EmotionDBIndices;
            public Dictionary<string, int> m_TextTagDBIndices;
            public bool m_IsDoneLoad;
            private bool m_IsError;
            public bool IsDoneLoad { get { return m_IsDoneLoad; } }
            public bool IsError { get { return m_IsError; } }

            /// <summary>
            /// 初期化.
            /// </summary>
            public void Init()
            {
                m_CharaDBIndices = new Dictionary<string, int>();
                m_MotionDBIndices = new Dictionary<string, int>();
                m_EmotionDBIndices = new Dictionary<string, int>();
                m_TextTagDBIndices = new Dictionary<string, int>();
                m_IsDoneLoad = false;
            }

            /// <summary>
            /// 準備を開始.
            /// </summary>
            public void Prepare()
            {
                // Call Init first; UpdatePrepare fills the dictionaries created there.
                m_Loader = new ABResourceLoader(-1);

                ABResourceObjectHandler resourceHandler = m_Loader.Load(RESOURCE_PATH);
                if (resourceHandler != null)
                {
                    m_ResourceHandler = resourceHandler;
                }
                else
                {
                    Assert.IsTrue(false);
                }
            }

            /// <summary>
            /// 準備の更新.
            /// </summary>
            public bool UpdatePrepare()
            {
                if (IsDoneLoad)
                {
                    // 終了済み.
                    return true;
                }

                if (m_IsError)
                {
                    // エラー.
                    return false;
                }

                if (m_Loader != null)
                {
                    m_Loader.Update();
                }

                if (m_ResourceHandler != null)
                {
                    if (m_ResourceHandler.IsDone())
                    {
                        if (!m_ResourceHandler.IsError())
                        {
                            m_CharaList = ((ADVCharacterListDB)m_ResourceHandler.FindObj(OBJ_NAME[(int)eADVDatabase.CharaList]));
                            m_EmotionList = ((ADVEmotionListDB)m_ResourceHandler.FindObj(OBJ_NAME[(int)eADVDatabase.EmotionList]));
                            m_MotionList = ((ADVMotionListDB)m_ResourceHandler.FindObj(OBJ_NAME[(int)eADVDatabase.MotionList]));
                            m_TextTagArgList = ((ADVTextTagArgDB)m_ResourceHandler.FindObj(OBJ_NAME[(int)eADVDatabase.TextTagArg]));
                        }
                        else
                        {
                            APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
                            // Clearing the handler keeps the error window from showing again on
                            // the next poll.
                            m_ResourceHandler = null;
                            // エラー.
                            m_IsError = true;
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }



                // Dictionary.Add throws on a duplicate id, so every id must be unique within its
                // list. The indexing loops run only after a successful load, and must finish
                // before m_IsDoneLoad is set or they would run again.
                for (int i = 0; i < m_CharaList.m_Params.Length; i++)
                {
                    m_CharaDBIndices.Add(m_CharaList.m_Params[i].m_ADVCharaID, i);
                }

                for (int i = 0; i < m_MotionList.m_Params.Length; i++)
                {
                    m_MotionDBIndices.Add(m_MotionList.m_Params[i].m_MotionID, i);
                }

                for (int i = 0; i < m_EmotionList.m_Params.Length; i++)
                {
                    m_EmotionDBIndices.Add(m_EmotionList.m_Params[i].m_EmotionID, i);
                }

                for (int i = 0; i < m_TextTagArgList.m_Params.Length; i++)
                {
                    m_TextTagDBIndices.Add(m_TextTagArgList.m_Params[i].m_ReferenceName, i);
                }



                m_IsDoneLoad = true;

                return true;
            }

            /// <summary>
            /// 破棄.
            /// </summary>
            public void Destroy()
            {
                m_CharaList = null;
                m_EmotionList = null;
                m_MotionList = null;
                m_TextTagArgList = null;

                m_Loader.UnloadAll(false);
            }

            /// <summary>
            /// 破棄の更新.
            /// </summary>
            public bool UpdateDestroy()
            {
                if (m_Loader != null && !m_Loader.IsCompleteUnloadAll())
                {
                    m_Loader.Update();

                    return m_Loader.IsCompleteUnloadAll();
                }

                return true;
            }
        }
    }
}
