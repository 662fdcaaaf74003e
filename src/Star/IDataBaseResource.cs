/*
 * Base for database assets; the two loaders queue this handle with ObjectResourceManager through
 * different queues.
 */
using UnityEngine;

namespace Star
{
	public class IDataBaseResource : IObjectResourceHandle 
	{
		public IDataBaseResource()
		{
		}

		public void LoadResource( string filename , string extname )
		{
			ObjectResourceManager.EntryResQue( this , filename , extname );
		}

		public void LoadResInManager( string filename , string extname )
		{
			ObjectResourceManager.EntryResMngQue( this , filename , extname );
		}
	}

}
