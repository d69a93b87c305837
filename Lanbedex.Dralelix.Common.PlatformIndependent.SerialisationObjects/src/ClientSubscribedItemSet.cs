using System;
using System.Collections;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for ClientSubscribedItemSet.
	/// </summary>
	[Serializable]
	public class ClientSubscribedItemSet : ArrayList
	{
		/// <summary>
		/// Entries are untyped; nothing here checks that they are ClientSubscribedItem.
		/// </summary>
		public ClientSubscribedItemSet() : base ()
		{
		}

	}
}
