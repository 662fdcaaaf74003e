/*
 * A slot that is not unlocked yet: it keeps the empty slot's neutral values and reports type Lock.
 */
namespace Star
{
	/// <summary>
	/// まだ開放されていない枠.
	/// </summary>
	public class CharacterDataLocked : CharacterDataEmpty
	{
		public CharacterDataLocked() : base(eCharacterDataType.Lock) { }
	}
}
