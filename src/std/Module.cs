using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Microsoft.VisualC;

namespace std
{
	/// <summary>
	/// These helper structs only forward to the native Module1 routines.
	/// </summary>
	[DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
	internal struct NativeCopyHelper
	{
		[SpecialName]
		public static unsafe void Assign(NativeCopyHelper* t, NativeCopyHelper* @as)
		{
			// Assign forwards both pointers to Module1.kx.
			Module1.kx(t, @as);
		}
	}
}

namespace std
{
	[MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass]
	internal struct NativeMoveHelper
	{
		[SpecialName]
		public static unsafe void Transfer(NativeMoveHelper* t, NativeMoveHelper* @as)
		{
			// Transfer forwards both pointers to Module1.lr.
			Module1.lr(t, @as);
		}
	}
}
