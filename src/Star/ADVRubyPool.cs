/*
 * Pools ruby text objects instantiated from a prefab under this object's RectTransform. ScoopRuby
 * moves one object from the idle pool to the active list and shows it. SinkRuby hides an object,
 * reparents it back here and returns it to the pool, and ClearRuby sinks every active one. Setup
 * must run first, because it supplies the parent transform and prefills the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVRubyPool : MonoBehaviour
			{
				private const int DEFAULT_INSTANCE_NUM = 16;

				[SerializeField]
				private Text          m_RubyPrefab    = null;
				private RectTransform m_RectTransform = null;
				private Color         m_DefaultColor;

				private List<Text>    m_RubyListPool  = new List<Text>();
				private List<Text>    m_ActiveRubyList= new List<Text>();

				public void Setup()
				{
					m_RectTransform = GetComponent<RectTransform>();
					
					// それっぽく事前にインスタンス化しておく
					for(int i=0;i<DEFAULT_INSTANCE_NUM;i++)
					{
						CreateRubyText();
					}
				}

				private void CreateRubyText()
				{
					Text tmpRubyText = Instantiate(m_RubyPrefab, m_RectTransform, false);
					tmpRubyText.gameObject.SetActive(false);
					m_RubyListPool.Add(tmpRubyText);
				}

				/// <summary>
				/// ルビテキストをすくう.
				/// </summary>
				/// <returns></returns>
				public Text ScoopRuby()
				{
					// An empty pool grows by one instance on each scoop instead of failing; the
					// second check returns null only if that creation added nothing.
					if(m_RubyListPool.Count <= 0)
					{
						// すくおうとしてプールがなくなるくらいの多さだった場合 増やす
						CreateRubyText();
					}
					// 入ってない場合はあきらめる
					if(m_RubyListPool.Count <= 0)
					{
						return null;
					}

					Text tmpRubyText = m_RubyListPool[0];
					tmpRubyText.gameObject.SetActive(true);
					m_RubyListPool.Remove(tmpRubyText);
					m_ActiveRubyList.Add(tmpRubyText);
					return tmpRubyText;
				}

				/// <summary>
				/// ルビテキストをしずめる.
				/// </summary>
				/// <param name="obj"></param>
				public void SinkRuby(Text obj)
				{
					obj.gameObject.SetActive(false);
					// Reparenting the object back here and resetting its color to the prefab's
					// undoes what a caller may have changed while the ruby was in use.
					obj.rectTransform.SetParent(m_RectTransform, false);
					obj.color = m_RubyPrefab.color;
					m_ActiveRubyList.Remove(obj);
					m_RubyListPool.Add(obj);
				}

				public void ClearRuby()
				{
					while(m_ActiveRubyList.Count > 0)
					{
						SinkRuby(m_ActiveRubyList[0]);
					}
				}

				/// <summary>
				/// 削除処理.
				/// </summary>
				public void Destroy()
				{
					ClearRuby();
					while(m_RubyListPool.Count > 0)
					{
						Text tmpRubyText = m_RubyListPool[0];
						tmpRubyText.gameObject.SetActive(false);
						m_RubyListPool.Remove(tmpRubyText);
						GameObject.Destroy(tmpRubyText.gameObject);
					}
				}
			}
		}
	}
}
