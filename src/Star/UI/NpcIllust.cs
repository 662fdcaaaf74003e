/*
 * Loads an NPC illustration asynchronously when the selected NPC changes and blanks the image
 * while loading. None releases the image through Destroy, which also resets the current NPC to
 * None.
 */
namespace Star.UI {
	using UnityEngine;
	using UnityEngine.UI;

	public class NpcIllust : ASyncImage {
		public enum eNpc{
			None,
			Master,
			Summon,
			Trade,
			Weapon,
			Build,
			Training,
			Lamp
		}

		private eNpc m_Current = eNpc.None;

		public void Apply(eNpc npc) {

			if (m_Current != npc) {
				Apply();

				if (npc != eNpc.None) {
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncNpcIllust(npc);

					m_Image.enabled = false; // ロード中に表示が残るのを避ける
					m_Image.sprite = null; // ロード中に表示が残るのを避ける
				} else {
					Destroy();
				}

				m_Current = npc;
			}
		}

		public override void Destroy() {
			base.Destroy();

			m_Current = eNpc.None;
		}

	}
}
