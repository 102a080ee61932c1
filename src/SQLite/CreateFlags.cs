/*
 * Bit flags for table creation. AllImplicit combines ImplicitPK and ImplicitIndex, giving 3.
 */
using System;
using System.Linq.Expressions;


#pragma warning disable 1591

namespace SQLite
{   
	[Flags]
	public enum CreateFlags
	{
		None          = 0,
		ImplicitPK    = 1,
		ImplicitIndex = 1 << 1,
		AllImplicit   = ImplicitPK | ImplicitIndex,
		AutoIncPK     = 1 << 2
	}
}
