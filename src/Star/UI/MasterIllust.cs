/*
 * Manages two async sprites: the master illustration in the inherited m_Image and an orb sprite in
 * m_OrbImage. The illustration is requested once and kept, while the orb is reloaded whenever the
 * orb ID changes. The Apply() override releases only the previous orb handler. LateUpdate waits
 * until both handlers are ready and then fills whichever image is still empty. Destroy releases
 * both and resets m_OrbID to -1.
 */
namespace Star.UI {
	using UnityEngine;
	using UnityEngine.UI;

	public class MasterIllust : ASyncImage {
		[SerializeField]
		private Image m_OrbImage = null;

		private SpriteHandler m_OrbHandler = null;
		private int m_OrbID = -1;

		/// <summary>
		/// Reports done only when both handlers exist and have finished loading.
		/// </summary>
		public override bool IsDoneLoad() {
			if (m_SpriteHandler == null || m_OrbHandler == null) {
				return false;
			}

			return (m_SpriteHandler.IsAvailable() && m_OrbHandler.IsAvailable());
		}

		public override void Start() {
			base.Start();

			// Keeps the orb image hidden until the first Apply has started loading.
			if (!m_IsDoneApply && m_OrbImage != null) {
				m_OrbImage.enabled = false;
			}
		}

		/// <summary>
		/// Does not call the base Apply, so the illustration handler survives orb changes. The old
		/// orb is released only after an earlier Apply and while GameSystem is available.
		/// </summary>
		protected override void Apply() {
			if (m_IsDoneApply && m_OrbHandler != null) {
				if (SingletonMonoBehaviour<GameSystem>.Inst != null && SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable()) {
					m_OrbImage.enabled = false; // ロード中に表示が残るのを避ける
					m_OrbImage.sprite = null; // ロード中に表示が残るのを避ける

					SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_OrbHandler);
					m_OrbHandler = null;
				}
			}

			m_IsDoneApply = true;
		}

		public void Apply(int orbID) {
			if (m_OrbID != orbID) {
				Apply();

				// The illustration is requested only while no handler exists, such as on first use
				// or after Destroy.
				if (m_SpriteHandler == null) {
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncMasterIllust();

					m_Image.enabled = false; // ロード中に表示が残るのを避ける
					m_Image.sprite = null; // ロード中に表示が残るのを避ける
				}

				if (orbID != -1) {
					m_OrbHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncMasterOrb(orbID);

					m_OrbImage.enabled = false; // ロード中に表示が残るのを避ける
					m_OrbImage.sprite = null; // ロード中に表示が残るのを避ける
				} else {
					// -1 calls Destroy, which releases the illustration too, so the next real orb
					// ID reloads it as well.
					Destroy();
				}

				m_OrbID = orbID;
			}
		}

		//-----------

		/// <summary>
		/// 装備中マスターオーブが反映される
		/// </summary>
		public void ApplyCurrentEquip() {
			UserMasterOrbData masterOrbData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetEquipUserMasterOrbData();

			// Falls back to orb ID 1 when no equipped orb data is returned.
			int orbId = 1;

			if (masterOrbData != null) {
				orbId = masterOrbData.OrbID;
			}
			Apply(orbId);
		
		}

		//-----------

		public override void LateUpdate() {
			// Both handlers must be ready before either sprite is shown, so the illustration and
			// the orb appear together.
			if (m_SpriteHandler != null && m_SpriteHandler.IsAvailable() && m_OrbHandler != null && m_OrbHandler.IsAvailable()) {
				if (m_Image.sprite == null) {
					ApplyLoadedSprite();
				}
				if (m_OrbImage.sprite == null) {
					ApplyLoadedOrbSprite();
				}
			}
		}

		protected void ApplyLoadedOrbSprite() {
			if (m_OrbImage.sprite == null) {
				if (m_OrbHandler != null && m_OrbHandler.IsAvailable()) {
					m_OrbImage.sprite = m_OrbHandler.Obj;
					m_OrbImage.enabled = true;
				}
			}
		}

		/// <summary>
		/// Releases both handlers when Unity destroys the object.
		/// </summary>
		private void OnDestroy() {
			Destroy();
		}

		public override void Destroy() {
			base.Destroy();

			if (m_OrbImage != null) {
				m_OrbImage.enabled = false; // ロード中に表示が残るのを避ける
				m_OrbImage.sprite = null; // ロード中に表示が残るのを避ける
			}
			// While GameSystem is unavailable, the handler is neither unloaded nor cleared.
			if (m_OrbHandler != null) {
				if (SingletonMonoBehaviour<GameSystem>.Inst != null && SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable()) {
					SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_OrbHandler);
					m_OrbHandler = null;
				}
			}

			m_OrbID = -1;
		}
	}
}
