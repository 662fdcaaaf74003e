/*
 * Adds no behaviour: it only passes the controller type through to the base constructor.
 */
using UnityEngine;


namespace Star
{
	public abstract class CharacterDataWrapperControllerBase : CharacterDataController
	{
		public CharacterDataWrapperControllerBase(eCharacterDataControllerType in_type) : base( in_type)
		{
		}
	}
}
