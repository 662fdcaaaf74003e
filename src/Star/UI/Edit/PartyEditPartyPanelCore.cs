/*
 * Concrete party panel core. Apply loads the party data, shows the friend member title only when
 * the panel has more than five children, and marks the parent layout for rebuild. Its shared
 * instance adds the friend title object and arrives through SetSharedIntance, which Apply depends
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	public class PartyEditPartyPanelCore : PartyEditPartyPanelBaseCore
	{
		/** 共有化する _ 参照先は全てインスタンスごとに独立している. */
		protected SharedInstanceExOverride	m_SharedIntance;

		public PartyEditPartyPanelCore()
		{

		}

		public override void	Apply(EnumerationPanelData data)
		{
			// 基底クラスの
			base.Apply(data);

			SetPartyData((PartyPanelData)data);

			// パーティの人数が5人をこすかどうか
			m_SharedIntance.m_FriendMemberTitle.SetActive((5 < HowManyAllChildren() ) );

			// The rebuild lets the layout account for a title that may have just been shown or
			// hidden.
			LayoutRebuilder.MarkLayoutForRebuild(this.m_SharedIntance.parent.transform as RectTransform);
		}

		// コアは共有パラメータのアクセスメソッドの実装実体を用意する.
		// (アクセスメソッドの用意自体はパネル側の更新部が決める.)
		public override PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase	GetSharedIntance(){ return m_SharedIntance ; }
		public override void	SetSharedIntance(PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase arg)	{ m_SharedIntance = (SharedInstanceExOverride)arg ; }

		[System.Serializable]
		public class SharedInstanceExOverride : PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase
		{
			// <MemberTriple>
			[SerializeField]
			public GameObject	m_FriendMemberTitle;
			// </MemberTriple>

			public SharedInstanceExOverride()
			{}

			public SharedInstanceExOverride(SharedInstanceExOverride argument)
				: base(argument)
			{
				CloneNewMemberOnly(argument)	;
			}

			public override PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase	Clone(PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase argument)
			{
				base.Clone(argument)							;
				// The argument is cast to this subclass, so cloning from a plain
				// SharedInstanceExOverrideBase throws InvalidCastException.
				return CloneNewMemberOnly((SharedInstanceExOverride)argument)	;
			}

			private SharedInstanceExOverride	CloneNewMemberOnly(SharedInstanceExOverride argument)
			{
				// <MemberCopy>
				m_FriendMemberTitle	= argument.m_FriendMemberTitle	;
				// </MemberCopy>
				return this						;
			}
		}
	}
}
