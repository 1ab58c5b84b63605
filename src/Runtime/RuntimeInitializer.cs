/*
 * Initialize is empty, but calling it runs the static constructor first; NoInlining stops the JIT
 * inlining either.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SimpleRobot.Runtime;

internal class RuntimeInitializer
{
	private static bool initialized;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void Initialize()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static RuntimeInitializer()
	{
	}
}
