/*
 * A window with up to three target buttons for a master skill. SetPlayerIcon or SetEnemyIcon
 * request icons asynchronously through the sprite manager. Update assigns each sprite once its
 * handler has loaded it, and OnFinishPlayOut unloads all of them when the window closes. A click
 * raises OnDecide with the slot index, or -1 for cancel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	/// <summary>
	/// マスタースキル用のキャラ選択ボタン群.
	/// </summary>
	public class MasterSkillTargetWindow : UIGroup
	{
		// アイコン画像.
		[SerializeField]
		private Image[] m_CharaIconImage;
		// アイコン画像を格納した入れ物.
		private SpriteHandler[] m_SpriteHandler = new SpriteHandler[3];
		// 種類のアイコンのプレハブ.
		[SerializeField]
		private GameObject[] m_TypeIconObjs;
		// ボタン.
		[SerializeField]
		private CustomButton[] m_CustomButton;

		//================================================================
		// 選択時関数
		public event System.Action<int> OnDecide;

		/// <summary>
		/// 開いた時の処理.
		/// </summary>
		public override void Open()
		{
			base.Open();
		}

		public override void Update()
		{
			base.Update();

			// PreLoad.
			for (int i = 0; i < m_SpriteHandler.Length; i++)
			{
				// Assigns each sprite only once, while the image is still empty and the handler's
				// object is ready.
				if (m_CharaIconImage[i].sprite == null && m_SpriteHandler[i] != null && m_SpriteHandler[i].Obj)
				{
					m_CharaIconImage[i].sprite = m_SpriteHandler[i].Obj;
				}
			}
		}

		/// <summary>
		/// 再生終了.
		/// </summary>
		public override void OnFinishPlayOut()
		{
			base.OnFinishPlayOut();

			// キャラのアイコンをアンロード.
			for (int i = 0; i < m_SpriteHandler.Length; i++)
			{
				if (m_SpriteHandler[i] != null)
				{
					m_CharaIconImage[i].sprite = null;
					SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandler[i]);
					m_SpriteHandler[i] = null;
				}
			}
		}

		public enum eMode
		{
			Player,
			Enemy,
		}

		// 確認ウィンドウのフッターボタン.
		public enum eFootButton
		{
			Back,
		}

		/// <summary>
		/// ボタンの順番最適化.
		/// </summary>
		public void SetMode(eMode mode)
		{
			if(mode == eMode.Player)
			{
				for( int i = 0; i < m_CustomButton.Length; i++ )
				{
					m_CustomButton[i].GetComponent<RectTransform>().SetAsLastSibling();
				}
			}
			else
			{
				for( int i = 0; i < m_CustomButton.Length; i++ )
				{
					// Player keeps the buttons in array order, and Enemy reverses it. Example with
					// three buttons: the Enemy order becomes 2, 1, 0.
					m_CustomButton[m_CustomButton.Length -1 -i].GetComponent<RectTransform>().SetAsLastSibling();
				}
			}
		}

		/// <summary>
		/// 有効設定設定.
		/// </summary>
		public void SetActive( int idx, bool flg)
		{
			this.m_CharaIconImage[idx].gameObject.SetActive(flg);
			// The type icon is hidden whatever flg is; SetEnemyIcon shows it again.
			this.m_TypeIconObjs[idx].SetActive(false);
		}

		/// <summary>
		/// プレイヤーアイコン設定.
		/// </summary>
		public void SetPlayerIcon(int idx, int charaID)
		{
			// すでにロード済みならアンロードしなおす.
			if (m_SpriteHandler[idx] != null)
			{
				// Any earlier load in this slot is unloaded first, so each slot holds one handler.
				m_CharaIconImage[idx].sprite = null;
				SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandler[idx]);
				m_SpriteHandler[idx] = null;
			}
			m_SpriteHandler[idx] = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncPLOrderIcon(charaID);
			m_TypeIconObjs[idx].SetActive(false);
		}
		/// <summary>
		/// エネミーアイコン設定.
		/// </summary>
		public void SetEnemyIcon(int idx, int resourceID)
		{
			// すでにロード済みならアンロードしなおす.
			if (m_SpriteHandler[idx] != null)
			{
				m_CharaIconImage[idx].sprite = null;
				SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandler[idx]);
				m_SpriteHandler[idx] = null;
			}
			m_SpriteHandler[idx] = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncENOrderIcon(resourceID);

			// エネミーの場合タイプのアイコンを表示.
			m_TypeIconObjs[idx].SetActive(true);
		}

		/// <summary>
		/// 有効設定設定.
		/// </summary>
		public void SetInteractable(int idx, bool flg)
		{
			this.m_CustomButton[idx].Interactable = flg;
		}
		/// <summary>
		/// 決定ボタンのコールバック.
		/// </summary>
		public void OnClickButtonCallBack(int idx)
		{
			// The event is raised directly, so a handler must be attached before any click.
			this.OnDecide(idx);
		}
		/// <summary>
		/// キャンセルボタンのコールバック.
		/// </summary>
		public void OnClickCancelButtonCallBack()
		{
			this.OnDecide(-1);
		}
	}

}
