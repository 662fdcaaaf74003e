/*
 * An empty ScriptableObject type that carries no fields of its own.
 */
using UnityEngine;

namespace Star
{
	public class SimpleTableDB : ScriptableObject
	{
	}
}
