/*
 * Declares two native-layout helper structs whose static members pass raw target and source
 * pointers on to Module1 routines, one to copy and one to move.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Microsoft.VisualC;

namespace std
{
	/// <summary>
	/// These attributes mark the struct as a native C++ type that is exposed to managed code.
	/// </summary>
	[DebugInfoInPDB, MiscellaneousBits(64), NativeCppClass]
	internal struct NativeCopyHelper
	{
		[SpecialName]
		public static unsafe void Assign(NativeCopyHelper* target, NativeCopyHelper* source)
		{
			// Assign forwards both pointers to Module1.Copy.
			Module1.Copy(target, source);
		}
	}
}

namespace std
{
	[MiscellaneousBits(64), DebugInfoInPDB, NativeCppClass]
	internal struct NativeMoveHelper
	{
		[SpecialName]
		public static unsafe void Transfer(NativeMoveHelper* target, NativeMoveHelper* source)
		{
			// Transfer forwards both pointers to Module1.Move.
			Module1.Move(target, source);
		}
	}
}
