using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// バトル中のキャラパラメータ.
	public class CharacterBattleParam
	{
	}
}
