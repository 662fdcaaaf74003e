/*
 * Pins the main group to a serialized field of a concrete type, so subclasses get typed access
 * through m_MainGroupEx while the base reaches it through GetMainGroup.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// メイングループの型を決めたパーティ編成画面UI.
	/// </summary>
	public abstract class PartyEditUIBaseExGen<MainGroupType> : PartyEditUIBase where MainGroupType : PartyEditMainGroupBase
	{
		[SerializeField]
		protected MainGroupType m_MainGroupEx;

		protected override PartyEditMainGroupBase GetMainGroup()
		{
			return m_MainGroupEx;
		}
	}
}
