/*
 * Core for PartyDetailPanel, with a shared-instance type that adds no fields of its own. Its Clone
 * copies through the base clone and then runs CloneNewMemberOnly. That method has nothing to copy
 * and returns the instance, which keeps the same chain that subclasses with extra fields use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	public class PartyDetailPanelCore : EnumerationPanelConstCoreGen<PartyDetailPanel, PartyDetailCharaPanel, PartyPanelData, PartyDetailPanelCore.SharedInstanceExOverride>
	{
		public PartyDetailPanelCore()
		{
		}

		[System.Serializable]
		public class SharedInstanceExOverride : SharedInstanceEx<SharedInstanceExOverride>
		{
			public SharedInstanceExOverride()
			{ }

			public SharedInstanceExOverride(SharedInstanceExOverride argument)
				: base( argument )
			{
			}

			public override SharedInstanceExOverride	Clone(SharedInstanceExOverride argument){ return base.Clone(argument).CloneNewMemberOnly(argument) ; }

			private SharedInstanceExOverride	CloneNewMemberOnly(SharedInstanceExOverride argument)
			{
				return this ;
			}
		}
	}
}
