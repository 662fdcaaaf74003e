/*
 * Keeps a pool of empty GameObjects under one parent, where an inactive object counts as free.
 * Initialize must run first to build m_CacheSize objects. GetNextObjectInCache hands out the first
 * inactive object and grows the pool by ten when all are active, and BackObject returns an object
 * by deactivating it.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// ルーム上のキャッシュされたオブジェクトのデータクラス
    /// </summary>
    [System.Serializable]
    public class RoomCacheObjectData
    {
        /// <summary>
        /// Starting pool size, editable in the inspector; it also tracks the current array length
        /// as the pool grows.
        /// </summary>
        [SerializeField]
        private int m_CacheSize = 50;

        private GameObject[] m_Objects;
        private Transform    m_Parent;

        /// <summary>
        /// キャッシュできる数
        /// </summary>
        public int CacheSize { get { return m_CacheSize; } }

        /// <summary>
        /// キャッシュされている全オブジェクト
        /// </summary>
        public GameObject[] CacheObjects { get { return m_Objects; } }

        /// <summary>
        /// 初期化・起動時に呼ぶ
        /// キャッシュサイズは決めたけど、キャッシュしたオブジェクトを入れるためのコレクション等の初期化はここでしか行わない
        /// </summary>
        public void Initialize( Transform parent )
        {
            m_Objects = new GameObject[m_CacheSize];
            m_Parent  = parent;

            for( int i = 0 ; i < m_CacheSize ; ++ i )
            {
                m_Objects[ i ] = new GameObject();
                m_Objects[ i ].SetActive( false );
                m_Objects[ i ].name = "RoomObject" + i;
                // Passing false keeps the object's local transform values rather than its world
                // position.
                m_Objects[ i ].transform.SetParent( m_Parent , false );
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void Destroy()
        {
            if( m_Objects != null )
            {
                for( int i = 0 ; i < m_Objects.Length ; ++ i )
                {
                    GameObject.Destroy( m_Objects[ i ] );
                    m_Objects[ i ] = null;
                }
                m_Objects = null;
            }
            m_CacheSize = 0;
        }

        /// <summary>
        /// キャッシュから空いてるオブジェクトを取得
        /// </summary>
        public GameObject GetNextObjectInCache()
        {
            // The returned object is not activated here. The caller must activate it, or the next
            // call returns the same object.
            GameObject nextObject = null;

            for( int obj = 0 ; obj < m_CacheSize ; obj ++ )
            {
                if( ! m_Objects[ obj ].activeSelf )
                {
                    nextObject = m_Objects[ obj ];
                    break;
                }
            }

            // オブジェクト不足すると、新たにオブジェクト生成と配列増やす処理
            if( nextObject == null )
            {
                // 新しい配列を用意
                var tmpArr = new GameObject[ m_CacheSize + 10 ];

                for( int i = 0 ; i < m_CacheSize; ++ i )
                {
                    // 現存するオブジェクトをコピー
                    tmpArr[ i ] = m_Objects[ i ];
                }
            
                for( int i = m_CacheSize ; i < m_CacheSize + 10 ; ++ i )
                {
                    //足りない分10個追加
                    tmpArr[i]             = new GameObject();
                    tmpArr[i].SetActive( false );
                    tmpArr[i].name        = "RoomObject" + i;
                    tmpArr[i].transform.SetParent( m_Parent , false );
                }

                m_Objects = null;
                m_Objects = tmpArr;
                // The first new slot is returned. With 50 objects all active, the array grows to
                // 60, RoomObject50 is handed out, and m_CacheSize becomes 60.
                nextObject = m_Objects[m_CacheSize];

                m_CacheSize = m_CacheSize + 10;
            }

            return nextObject;
        }

        /// <summary>
        /// 直で使って使い終わったオブジェクトをキャッシュする(インスタンス化防止)
        /// </summary>
        public void BackObject( GameObject pobj )
        {
            pobj.SetActive(false);
        }
    }
}
