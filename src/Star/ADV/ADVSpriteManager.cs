/*
 * Manages the ADVSprite instances under this RectTransform and the sprite files they show. Each
 * instance has an instance ID and points, by image ID, to an ImageInfo. There is one ImageInfo per
 * distinct file name, and its SpriteHandler is shared by every instance showing that file. Prepare
 * must run first because it creates the lists. The need-list methods, UnLoadAllNotNeedSprite,
 * LoadAllNeedSprite and UpdateLoad then select what is needed, prune the rest, start loading and
 * finish loading, with UpdateLoad polled until IsDonePrepare is true. Move, Scale, SetColor and
 * EnableRender look up an instance by ID and forward the call to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;

namespace Star.ADV
{
	/// <summary>
	/// ADVSpriteのMoveなどの処理をまとめたもの
	/// </summary>
	public class ADVSpriteManager : MonoBehaviour
	{
		/// <summary>
		/// Instance IDs wanted for the next display. UnLoadAllNotNeedSprite destroys every instance
		/// not listed here.
		/// </summary>
		private List<int> m_NeedList = null;	// 使うものをリストアップしておく
		private List<ImageInfo> m_ImageList = null;
		private List<ADVSprite> m_InstList = null;	// 実体
		private bool m_IsDonePrepare;
		public RectTransform RectTransform
		{
			get { return m_RectTransform; }
		}

		public bool IsDonePrepare
		{
			get { return m_IsDonePrepare; }
		}
		

		[SerializeField]
		private ADVSprite m_Prefab = null;
		private RectTransform m_RectTransform = null;
		/// <summary>
		/// Starts at -1 and is pre-incremented, so the first ImageInfo gets ID 0. IDs keep rising
		/// until Prepare resets the counter.
		/// </summary>
		private int m_ImageListId = -1;	// プログラム内で順次インクリメントしながら使う

		/// <summary>
		/// 生成時準備
		/// </summary>
		/// <param name="player">ADVPlayer</param>
		public void Prepare(ADVPlayer player)
		{
			m_RectTransform = GetComponent<RectTransform>();
			
			// 配列の初期化
			m_NeedList = new List<int>();
			m_ImageList = new List<ImageInfo>();
			m_InstList = new List<ADVSprite>();
			m_ImageListId = -1;
		}

		/// <summary>
		/// 必須リストクリア
		/// </summary>
		public void ClearNeedList()
		{
			m_NeedList.Clear();
		}

		/// <summary>
		/// 必須リストに追加
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="instId"></param>
		/// <param name="destination"></param>
		/// <returns></returns>
		public int AddNeedList(string fileName, int instId = -1, Image destination = null)
		{
			instId = AddADVSprite(fileName, instId, destination);
			if (0 <= instId)
			{
				m_NeedList.Add(instId);
				return instId;
			}

			return -1;
		}

		/// <summary>
		/// リストに追加
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="instId"></param>
		/// <param name="destination"></param>
		/// <returns></returns>
		public int AddADVSprite(string fileName, int instId = -1, Image destination = null)
		{
			ImageInfo imageInfo = GetImageInfoFromFileName(fileName);
			if (imageInfo == null)
			{
				// m_ImageListId += 1 yields the incremented value, so -1 becomes 0 for the first
				// file.
				imageInfo = new ImageInfo(m_ImageListId += 1, fileName);
				m_ImageList.Add(imageInfo);
			}

			if (imageInfo != null)
			{
				// An existing instance with this ID is reused and pointed at the new image. An
				// unknown non-negative ID creates a new instance with that ID, and a negative ID
				// takes the smallest free one.
				ADVSprite advSprite = GetADVSpriteFromInstID(instId);
				if (advSprite == null)
				{
					if (instId < 0)
					{
						instId = GetNotRegisteredInstIdMin();
					}

					advSprite = UnityEngine.Object.Instantiate(m_Prefab, m_RectTransform, false);
					m_InstList.Add(advSprite);
				}

				// Initialize clears availability, so a reused instance must be loaded again before
				// it shows. Passing null keeps its current Image.
				advSprite.Initialize(instId, imageInfo.m_ImageID, null);

				return advSprite.m_InstID;
			}
			return -1;
		}

		public void UnLoadAllNotNeedSprite()
		{
			for (int i = 0; i < m_InstList.Count; i++)
			{
				// Every instance is hidden first, and survivors stay hidden until EnableRender is
				// called.
				m_InstList[i].SetImageEnabled(false);
			}

			List<ADVSprite> removeList = new List<ADVSprite>();
			removeList.Clear();

			for (int i = 0; i < m_InstList.Count; i++)
			{
				bool neededFlag = false;

				for (int j = 0; j < m_NeedList.Count; j++)
				{
					if (m_InstList[i].m_InstID == m_NeedList[j])
					{
						neededFlag = true;
						break;
					}
				}

				// 必須リストにないインスタンスは破棄する
				if (!neededFlag)
				{
					m_InstList[i].Destroy();
					// The slot is nulled before being recorded, so each Remove below deletes one
					// null entry, and the number of removals matches the number of destroyed
					// instances.
					m_InstList[i] = null;
					removeList.Add(m_InstList[i]);
				}
			}

			for (int i = 0; i < removeList.Count; i++)
			{
				m_InstList.Remove(removeList[i]);
			}
			removeList.Clear();

			// 全画像挿入リスト作成
			List<int> totalImageIDList = new List<int>();
			for (int i = 0; i < m_InstList.Count; i++)
			{
				totalImageIDList.Add(m_InstList[i].m_ImageID);
			}
			// 重複を削除
			for (int i = 0; i < totalImageIDList.Count; i++)
			{
				for (int j = i + 1; j < totalImageIDList.Count; j++)
				{
					// Removing the duplicate at j and stepping j back rechecks the element that
					// shifted into place, so [3, 5, 3] becomes [3, 5].
					if (totalImageIDList[i] == totalImageIDList[j])
					{
						totalImageIDList.RemoveAt(j);
						j--;
					}
				}
			}
			// 全挿入リストと読みこまれている素画像リストを比較して
			// 使われていない素画像は削除する。
			for (int i = 0; i < m_ImageList.Count; i++)
			{
				bool existFlag = false;
				for(int j = 0;j < totalImageIDList.Count; j++)
				{
					if (m_ImageList[i].m_ImageID == totalImageIDList[j])
					{
						existFlag = true;
						j = totalImageIDList.Count;
					}
				}

				// 現在生成されておらず, 次回表示する可能性もないスプライトは削除
				if (!existFlag)
				{
					// Files that no surviving instance refers to are unloaded. i-- revisits the
					// index the next entry shifted into.
					GameSystem.Inst.SpriteMng.Unload(m_ImageList[i].m_SpriteHandler);
					m_ImageList[i].m_SpriteHandler = null;
					m_ImageList.RemoveAt(i);
					i--;
				}
			}
		}

		public void LoadAllNeedSprite()
		{
			for (int i = 0; i < m_NeedList.Count; i++)
			{
				Load(m_NeedList[i]);
			}
		}

		public int Load(string fileName, int instId = -1, Image destination = null)
		{
			instId = AddADVSprite(fileName, instId, destination);
			if (0 <= instId)
			{
				return Load(instId);
			}

			return -1;
		}

		private int Load(int instId)
		{
			ADVSprite instance = GetADVSpriteFromInstID(instId);
			if (instance == null)
			{
				return -1;
			}

			// 多重ロード防止
			if (instance.IsAvailable())
			{
				return instance.m_InstID;
			}

			ImageInfo imageInfo = GetImageInfoFromImageID(instance.m_ImageID);
			if (imageInfo == null)
			{
				return -1;
			}

			// The handler belongs to the ImageInfo, so instances sharing a file start only one
			// load.
			if (imageInfo.m_SpriteHandler == null)
			{
				imageInfo.m_SpriteHandler = GameSystem.Inst.SpriteMng.LoadAsyncADVSprite(imageInfo.m_FileName);
			}

			// Cleared so callers keep polling UpdateLoad until every pending sprite is set.
			m_IsDonePrepare = false;

			return instId;
		}

		public void UpdateLoad()
		{
			// 表示可能なADVSpriteをチェック.
			// まだだったら[spriteHandler]から取り出してADVSpriteにセット.
			for (int i = 0; i < m_InstList.Count; i++)
			{
				// ADVSpriteの表示設定が済んでいたら何もしない.
				if (m_InstList[i].IsAvailable())
				{
					continue;
				}

				// 素画像にたどり着く前にリストからの消失を考慮
				ImageInfo imageInfo = GetImageInfoFromImageID(m_InstList[i].m_ImageID);

				// Instances with no image record or no started load are skipped and do not block
				// completion.
				if (imageInfo == null)
				{
					continue;
				}
				if (imageInfo.m_SpriteHandler == null)
				{
					continue;
				}

				// ロード済みでADVSpriteに設定.
				if (imageInfo.m_SpriteHandler.IsAvailable())
				{
					// SetSprite leaves the image hidden, so it still needs EnableRender to show.
					m_InstList[i].SetSprite(imageInfo.m_SpriteHandler.Obj, RectTransform);
				}
				else
				{
					// The first sprite still loading ends this pass with IsDonePrepare false, and
					// the next call rechecks from the start.
					return;
				}
			}

			// ここに来るのはすべて読み込み終わった時
			m_IsDonePrepare = true;
		}

		private void Update()
		{
		}

		public void Destroy()
		{
			// ADVimage削除
			for (int i = 0; i < m_InstList.Count; i++)
			{
				m_InstList[i].Destroy();
				m_InstList[i] = null;
			}
			m_InstList.Clear();

			// 素画像削除
			for (int i = 0; i < m_ImageList.Count; i++, i--)
			{
				GameSystem.Inst.SpriteMng.Unload(m_ImageList[i].m_SpriteHandler);
				m_ImageList[i].m_SpriteHandler = null;
				m_ImageList.RemoveAt(i);
			}
			m_ImageList.Clear();
		}

		private ImageInfo GetImageInfoFromImageID(int imageId)
		{
			for (int i = 0; i < m_ImageList.Count; i++)
			{
				if (m_ImageList[i].m_FileName == null)
				{
					continue;
				}
				if (m_ImageList[i].m_ImageID == imageId)
				{
					return m_ImageList[i];
				}
			}

			return null;
		}

		private ImageInfo GetImageInfoFromFileName(string fileName)
		{
			for (int i = 0; i < m_ImageList.Count; i++)
			{
				if (m_ImageList[i].m_FileName == null)
				{
					continue;
				}
				if (m_ImageList[i].m_FileName == fileName)
				{
					return m_ImageList[i];
				}
			}

			return null;
		}

		private ADVSprite GetADVSpriteFromInstID(int instId)
		{
			for (int i = 0; i < m_InstList.Count; i++)
			{
				if (m_InstList[i].m_InstID == instId)
				{
					return m_InstList[i];
				}
			}

			return null;
		}

		private int GetADVSpriteIndexFromInstID(int instId)
		{
			for (int i = 0; i < m_InstList.Count; i++)
			{
				if (m_InstList[i].m_InstID == instId)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// 空いてる最小ID取得.
		/// </summary>
		/// <returns></returns>
		private int GetNotRegisteredInstIdMin()
		{
			// Scans IDs upward from 0 and returns the first one no instance uses. With 0, 1 and 3
			// in use it returns 2. Returns -1 if every ID below 1000000 is taken.
			for (int id = 0; id < 1000000; id++)
			{
				int index = -1;
				for (int i = 0; i < m_InstList.Count; i++)
				{
					if (m_InstList[i].m_InstID == id)
					{
						index = i;
						i = m_InstList.Count;
					}
				}

				if (index < 0)
				{
					return id;
				}
			}

			return -1;
		}

		public void EnableRender(uint id, bool flag)
		{
			// An unknown ID logs an error naming this method, and the command is skipped. Move,
			// Scale and SetColor below behave the same way.
			ADVSprite advSprite = GetADVSpriteFromInstID((int)id);
			if (advSprite == null)
			{
				OutputNotFoundError(MethodBase.GetCurrentMethod().Name, (int)id);
				return;
			}

			advSprite.SetImageEnabled(flag);
		}

		public void Move(uint id, Vector2 pos, float sec = 0)
		{
			ADVSprite adbSprite = GetADVSpriteFromInstID((int)id);
			if (adbSprite == null)
			{
				OutputNotFoundError(MethodBase.GetCurrentMethod().Name, (int)id);
				return;
			}

			adbSprite.Move(pos, sec);
		}

		public void Scale(uint id, Vector2 scale, float sec = 0)
		{
			ADVSprite adbSprite = GetADVSpriteFromInstID((int)id);
			if (adbSprite == null)
			{
				OutputNotFoundError(MethodBase.GetCurrentMethod().Name, (int)id);
				return;
			}

			adbSprite.Scale(scale, sec);
		}

		public void SetColor(uint id, Color color, float sec = 0)
		{
			ADVSprite adbSprite = GetADVSpriteFromInstID((int)id);
			if (adbSprite == null)
			{
				OutputNotFoundError(MethodBase.GetCurrentMethod().Name, (int)id);
				return;
			}

			adbSprite.SetColor(color, sec);
		}

		protected void OutputNotFoundError(string functionName, int id)
		{
			Debug.LogError("[" + functionName + "] ADVスプライトID : " + id + " が見つかりません.コマンドは実行されませんでした.");
		}

		/// <summary>
		/// One record per distinct file name. Its ID is what instances store as m_ImageID, and its
		/// handler is the load they share.
		/// </summary>
		private class ImageInfo
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="imageId"></param>
			/// <param name="fileName"></param>
			public ImageInfo(int imageId, string fileName)
			{
				m_ImageID = imageId;
				m_FileName = fileName;
			}

			public int m_ImageID;
			public string m_FileName;
			public SpriteHandler m_SpriteHandler;
		}
	}
}
