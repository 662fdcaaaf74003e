using System;
using System.Collections.Generic;
using UnityEngine;
using Galvitia;

namespace Star
{
	public class CharacterHandler : MonoBehaviour
	{
	}
}
