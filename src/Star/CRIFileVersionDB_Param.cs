/*
 * A serializable entry for that asset; it carries no fields.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CRIFileVersionDB_Param
	{
	}
}
