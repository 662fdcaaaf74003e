/*
 * Loads one character illustration asynchronously into the image inherited from ASyncImage,
 * choosing the loader by illustration type. Apply does nothing when the ID is unchanged. Otherwise
 * it calls the base Apply() first, then either starts a new load and blanks the image until it
 * arrives, or, for -1, releases it through Destroy. m_CharaID holds the current ID, and Destroy
 * resets it to -1.
 */
namespace Star.UI {
	using UnityEngine;
	using UnityEngine.UI;

	public class CharaIllust : ASyncImage {
		public enum eCharaIllustType{
			Chara,
			Full,
			Bust,
			Edit,
			Card
		}

		protected int m_CharaID = -1;

		public void Apply(int charaID, eCharaIllustType type = eCharaIllustType.Chara) {

			// Only the ID is compared, so calling again with the same ID and a different type
			// keeps the earlier illustration.
			if(m_CharaID != charaID){
				Apply();

				if (charaID != -1) {
					switch (type) {
						case eCharaIllustType.Chara:
							m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaIllustChara(charaID);
							break;

						case eCharaIllustType.Full: 
							{
								CharacterListDB param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB;
								CharacterListDB_Param charaParam = param.GetParam(charaID);
								// A rarity value of 4 loads the full illustration; every other
								// rarity uses the standard chara illustration.
								if (charaParam.m_Rare == 4) {
									m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaIllustFull(charaID);
								}
								else{
									m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaIllustChara(charaID);
								}
							}
							break;

						case eCharaIllustType.Bust:
							m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaIllustBust(charaID);
							break;

						case eCharaIllustType.Edit:
							m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaIllustEdit(charaID);
							break;

						case eCharaIllustType.Card:
							m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaCard(charaID);
							break;
					}

					m_Image.enabled = false; // ロード中に表示が残るのを避ける
					m_Image.sprite = null; // ロード中に表示が残るのを避ける
				} else {
					Destroy();
				}

				m_CharaID = charaID;
			}
		}

		public override void Destroy() {
			base.Destroy();
			m_CharaID = -1;
		}


	}
}
