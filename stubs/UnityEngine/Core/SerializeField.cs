// Stand-in for UnityEngine.SerializeField: a private field that Unity serializes.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
