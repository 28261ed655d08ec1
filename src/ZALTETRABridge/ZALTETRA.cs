/*
 * Holds a loaded native library handle and a set of unmanaged function pointers resolved from it
 * by export name. Init clears the handle, name, Id and pointers, and InitDLL fills the pointers
 * through GetFunction. FreeDll releases the library, and Dispose reaches it through ReleaseDll.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALTETRABridge
{
	public partial class ZALTETRA : IDisposable
	{
		protected unsafe void* hdll;

		private ValueType Id;

		private string dllName;

		public ZALTETRA()
		{
			Init();
		}

		private void ReleaseDll()
		{
			FreeDll();
		}

		public unsafe void Init()
		{
			hdll = null;
			dllName = "";
			// Id starts as a boxed empty Guid, and SetID can replace it with any value type.
			Id = default(Guid);
			fGetDllType = null;
			fGetDllDescription = null;
			fSetUserType = null;
			fSetLanguage = null;
			fShowSetting = null;
			fGetErrorDescription = null;
			fGetCaptionDescription = null;
		}

		public unsafe void FreeDll()
		{
			if (hdll != null)
			{
				NativeMethods.FreeLibrary(hdll);
				// Clearing hdll makes repeated FreeDll or Dispose calls do nothing.
				hdll = null;
			}
		}

		public void SetID(ValueType idValue)
		{
			Id = idValue;
		}

		public ValueType GetID()
		{
			return Id;
		}

		public unsafe string GetName()
		{
			if (hdll == null)
			{
				// Error code 1 is raised when no library is loaded.
				RiseException(1u);
			}
			return dllName;
		}

		protected virtual unsafe void InitDLL()
		{
			fGetDllType = GetFunction("GetDllType");
			fGetDllDescription = GetFunction("GetDllDescription");
			fSetUserType = GetFunction("SetUserType");
			fSetLanguage = GetFunction("SetLanguage");
			fShowSetting = GetFunction("ShowSetting");
			// Only this pointer is cast explicitly, to a Cdecl signature taking a uint and
			// returning an sbyte pointer.
			fGetErrorDescription = (delegate* unmanaged[Cdecl]<uint, sbyte*>)GetFunction("GetErrorDescription");
			fGetCaptionDescription = GetFunction("GetCaptionDescription");
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing false, the library is not freed.
			if (disposing)
			{
				ReleaseDll();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}
	}
}
