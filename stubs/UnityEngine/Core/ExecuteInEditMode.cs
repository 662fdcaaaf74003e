// Stand-in for UnityEngine.ExecuteInEditMode: runs the script in the editor too.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
