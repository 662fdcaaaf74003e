/*
 * Shows a character's icon sprite as a town model. SetCharaModel starts an async icon load for the
 * character behind the manage ID. Update polls the handle and, once it is available, builds the
 * model one time: it sets the sprite on the child named Image, collects the Lv frame objects,
 * links the sphere collider to the town handler, shows the chosen frame and applies the stored
 * visibility. Until that setup runs, SetRenderActive only records the flag. OnDestroy hands the
 * sprite handle back to the sprite manager.
 */
using UnityEngine;
using Galvitia;
using UnityEngine.UI;
using UnityEngine.Rendering;
namespace Star
{
	//キャラモデル(キャラをここで見える)
	public class TownCharaModel : MonoBehaviour
	{
		ITownObjectHandler m_BaseHandle;
		SpriteHandler	m_Handle = null;

		float			m_BaseSize;	//画面サイズの基準
		Vector3			m_Center;	//モデルの中心位置

		/// <summary>
		/// Index into m_FrameObj of the frame to show; it starts at 0, and ChangeFrame(int) never
		/// stores 1.
		/// </summary>
		int				m_FrameNo = 0;
		GameObject[]	m_FrameObj = null;
		
		GameObject m_Star = null;
		float m_StarTime = 0.0f;

		bool m_ActiveView = false;
		bool m_SetUp = false;

		//キャラ情報を貰ってくる
		public void SetCharaModel(ITownObjectHandler pchara, long fmanageid, float fsize, Vector3 fcenter)
		{
			m_BaseHandle = pchara;
			//キャラ情報の抽出
			//モデルの読み込み
			m_Handle = GameSystem.Inst.SpriteMng.LoadAsyncCharaIcon(UserCharaUtil.GetCharaParam(fmanageid).m_CharaID);
			m_Center = fcenter;
			m_BaseSize = fsize;
			m_FrameNo = 0;
		}

		//フレームを変える処理
		public void ChangeFrame(int frameno)
		{
            //townだとlv2のフレームは出さない設定に
            if (frameno == 1)
            {
                // Slot 1 of m_FrameObj is never filled by SetUpModel, so a request for it is shown
                // with the slot 2 object found as Lv3.
                frameno = 2;
            }

			if (m_FrameNo != frameno)
			{
				m_FrameNo = frameno;
				ChangeFrame();
			}
		}

		//スターの位置を決める処理
		private void SetStarPos()
		{
			m_StarTime = 0.0f;

			// Places the star on a ring 40 to 70 units from the centre; for example, angle π/2 and
			// radius 50 give (0, 50, 0). The star is then given a random spin around z.
			float rad = Random.Range(0.0f, Mathf.PI * 2.0f);
			float size = Random.Range(40.0f, 70.0f);
			Vector3 spos = Vector3.zero;
			spos.x = Mathf.Cos(rad) * size;
			spos.y = Mathf.Sin(rad) * size;
			m_Star.transform.localPosition = spos;
			rad = Random.Range(0.0f, 360.0f);
			m_Star.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rad);
		}

		//モデルの作成
		void SetUpModel(Sprite psprite, float fsize, Vector3 fcenter)
		{
			Image img;
			Transform tmp = TownUtility.FindTransform(this.transform, "Image", 10);
			if (tmp != null)
			{
				img = tmp.gameObject.GetComponent<Image>();
				if (img != null)
				{
					img.sprite = psprite;
				}
			}

			//配列に振り分ける
			m_FrameObj = new GameObject[4];

			//フレーム切り替え用
			tmp = TownUtility.FindTransform(this.transform, "Lv1", 10);
			if (tmp != null)
			{
				m_FrameObj[0] = tmp.gameObject;
			}

			tmp = TownUtility.FindTransform(this.transform, "Lv3", 10);
			if (tmp != null)
			{
				m_FrameObj[2] = tmp.gameObject;
			}

			tmp = TownUtility.FindTransform(this.transform, "Lv4", 10);
			if (tmp != null)
			{
				m_FrameObj[3] = tmp.gameObject;
			}

            tmp = TownUtility.FindTransform(this.transform, "Star", 10);
            if (tmp != null)
            {
                m_Star = tmp.gameObject;
                SetStarPos();
            }

            // Only the first SphereCollider found on this object or its children gets the link to
            // the handler passed to SetCharaModel.
            SphereCollider coli = this.gameObject.GetComponentInChildren<SphereCollider>();
			if (coli != null)
			{
				TownObjectConnect con = coli.gameObject.AddComponent<TownObjectConnect>();
				con.m_Link = m_BaseHandle;
			}
			ChangeFrame();

			// Children start hidden or shown according to any SetRenderActive call made while the
			// sprite was still loading.
			int childnum = this.transform.childCount;
			for (int i = 0; i < childnum; i++)
			{
				this.transform.GetChild(i).gameObject.SetActive(m_ActiveView);
			}
		}

		//フレーム処理
		void ChangeFrame()
		{
			if (m_FrameObj != null)
			{
				int zcount = m_FrameObj.Length;
				for (int i = 0; i < zcount; i++)
				{
					if (i == m_FrameNo)
					{
						m_FrameObj[i].SetActive(true);
					}
					else if (m_FrameObj[i] != null)
					{
						m_FrameObj[i].SetActive(false);
					}
				}
			}
		}

		//アクティブ処理に
		public void SetRenderActive(bool factive)
		{
			m_ActiveView = factive;
			// Before setup the flag is only stored, and SetUpModel applies it to the children
			// later.
			if (m_SetUp)
			{
				int childnum = this.transform.childCount;
				for (int i = 0; i < childnum; i++)
				{
					this.transform.GetChild(i).gameObject.SetActive(factive);
				}
			}
		}
		//モーションの再生(ない)
		public void PlayMotion(int findex)
		{
		}

		//再生中かどうかは(ない)
		public bool IsPlaying(int findex)
		{
			return false;
		}

		//リソースが出来上がっているか
		public bool IsAvailable()
		{
			// SetCharaModel must have been called first, because m_Handle starts as null.
			return m_Handle.IsAvailable();
		}

		//完了してたらやる
		void Update()
		{
			// m_Star is assigned inside SetUpModel, so this branch is only taken after setup has
			// run.
			if (m_Star != null)
			{
				m_StarTime += Time.deltaTime;
				if (m_StarTime >= 0.75f)
				{
					SetStarPos();
				}
				// The scale follows elapsed time, so the star grows from 0 to about 0.75 before
				// SetStarPos moves it and resets the timer.
				m_Star.transform.localScale = Vector3.one * m_StarTime;
			}  else if (!m_SetUp && m_Handle.IsAvailable())
			{
				// This runs once; after it, m_SetUp makes SetRenderActive toggle the children
				// immediately.
				SetUpModel(m_Handle.Obj, m_BaseSize, m_Center);
				m_SetUp = true;
			}
		}

		//レイヤーの変更
		//タウンでは使わない
		public void ChangeLayer(int flayerid)
		{

		}

		//破棄
		void OnDestroy()
		{
			if (m_Handle != null)
			{
				// The GameSystem singleton may already be gone during teardown, and in that case
				// the unload is skipped.
				if (SingletonMonoBehaviour<GameSystem>.Inst != null)
				{
					SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_Handle);
				}
				m_Handle = null;
			}
            m_BaseHandle = null;
            m_Star = null;

			if (m_FrameObj != null)
			{
				for (int i = 0; i < m_FrameObj.Length; i++)
				{
					m_FrameObj[i] = null;
				}
				m_FrameObj = null;
			}
		}
	}
}
