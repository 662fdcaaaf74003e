/*
 * Wraps several image components behind one interface for applying a character and weapon id,
 * checking load completion, destroying, and finding their AnimUIPlayer. The abstract base reaches
 * the Unity object only through GetMonoBehaviour. The SyncImage branch routes Destroy and load
 * status to an ASyncImage supplied by each subclass, while the framed-icon adapter calls
 * CharaIconWithFrame directly. Every method tolerates a null wrapped component.
 */
namespace Star.UI
{
	using UnityEngine;

	public abstract class ASyncImageAdapter
	{
		public AnimUIPlayer GetAnimUIPlayer()
		{
			var mono = GetMonoBehaviour();
			if(mono == null)
			{
				return null;
			}
			// GetComponent searches only that object, not its children, and returns null when no
			// AnimUIPlayer is attached.
			return mono.GetComponent<AnimUIPlayer>();
		}

		public abstract void Apply(int charaID, int weaponID);
		public abstract void Destroy();
		public abstract bool IsDoneLoad();

		protected abstract MonoBehaviour GetMonoBehaviour();
	}

	public abstract class ASyncImageAdapterSyncImage : ASyncImageAdapter
	{
		public override void Destroy()
		{
			var sync = GetASyncImage();
			if(sync == null)
			{
				return;
			}
			sync.Destroy();
		}

		public override bool IsDoneLoad()
		{
			var sync = GetASyncImage();
			if(sync == null)
			{
				// A missing image counts as already loaded, so a caller polling this never waits
				// on it.
				return true;
			}
			return sync.IsDoneLoad();
		}

		protected override MonoBehaviour GetMonoBehaviour()
		{
			return GetASyncImage();
		}

		protected abstract ASyncImage GetASyncImage();
	}

    public class CharaIllustAdapter : ASyncImageAdapterSyncImage
	{
		private CharaIllust m_CharaIllust;
		private CharaIllust.eCharaIllustType m_CharacterIllustType = CharaIllust.eCharaIllustType.Card;

        public CharaIllustAdapter(CharaIllust charaIllust, CharaIllust.eCharaIllustType characterIllustType)
		{
			m_CharaIllust = charaIllust;
			m_CharacterIllustType = characterIllustType;
		}

		public override void Apply(int charaID, int weaponID)
		{
			if(m_CharaIllust == null)
			{
				return;
			}
			// weaponID is not used; the illust type is the one fixed in the constructor.
			m_CharaIllust.Apply(charaID, m_CharacterIllustType);
		}

		protected override ASyncImage GetASyncImage()
		{
			return m_CharaIllust;
		}
	}

	public class BustImageAdapter : ASyncImageAdapterSyncImage
	{
		private BustImage m_BustImage;

		public BustImageAdapter(BustImage bustImage)
		{
			m_BustImage = bustImage;
		}

		public override void Apply(int charaID, int weaponID)
		{
			if(m_BustImage == null)
			{
				return;
			}
			// Always requests the Chara bust type; weaponID is not used.
			m_BustImage.Apply(charaID, BustImage.eBustImageType.Chara);
		}

		protected override ASyncImage GetASyncImage()
		{
			return m_BustImage;
		}
	}

	public class CharaIconWithFrameAdapter : ASyncImageAdapter
	{
		private CharaIconWithFrame m_CharacterIcon;

		public CharaIconWithFrameAdapter(CharaIconWithFrame characterIcon)
		{
			m_CharacterIcon = characterIcon;
		}

		public override void Destroy()
		{
			if(m_CharacterIcon == null)
			{
				return;
			}
			m_CharacterIcon.Destroy();
		}

		public override void Apply(int charaID, int weaponID)
		{
			if(m_CharacterIcon == null)
			{
				return;
			}
			// Only the character id reaches the icon; weaponID is not used.
			m_CharacterIcon.ApplyCharaID(charaID);
		}

		public override bool IsDoneLoad()
		{
			return false;
		}

		protected override MonoBehaviour GetMonoBehaviour()
		{
			return m_CharacterIcon;
		}
	}
}
