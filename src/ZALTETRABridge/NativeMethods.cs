/*
 * Win32 imports for loading a DLL at run time and looking up its exported functions.
 */
using System.Runtime.InteropServices;

namespace ZALTETRABridge
{
	/// <summary>
	/// Функции kernel32 для загрузки DLL.
	/// </summary>
	internal static unsafe class NativeMethods
	{
		/// <summary>
		/// Returns null on failure, which LoadDll checks.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "LoadLibraryA", CharSet = CharSet.Ansi)]
		public static extern void* LoadLibrary(string fileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		public static extern void* GetProcAddress(void* hModule, string procName);

		[DllImport("kernel32.dll")]
		public static extern int FreeLibrary(void* hModule);
	}
}
