using System;
using System.Runtime.InteropServices;

namespace ZALTETRABridge
{
	public partial class ZALTETRA
	{
		// Функции, общие для всех DLL; те, что программа не вызывает, хранятся как адреса.
		private unsafe void* fGetDllType;

		private unsafe void* fGetDllDescription;

		private unsafe void* fSetUserType;

		private unsafe void* fSetLanguage;

		private unsafe void* fShowSetting;

		private unsafe delegate* unmanaged[Cdecl]<uint, sbyte*> fGetErrorDescription;

		private unsafe void* fGetCaptionDescription;

		/// <summary>
		/// Загружает DLL (прежняя освобождается) и берет из нее функции (InitDLL).
		/// </summary>
		public unsafe void LoadDll(string fileName)
		{
			FreeDll();
			hdll = NativeMethods.LoadLibrary(fileName);
			if (hdll == null)
			{
				throw new Exception("Не удалось загрузить " + fileName);
			}
			dllName = fileName;
			InitDLL();
		}

		protected unsafe void* GetFunction(string name)
		{
			return NativeMethods.GetProcAddress(hdll, name);
		}

		/// <summary>
		/// Исключение с описанием кода ошибки от загруженной DLL; без нее - с самим кодом (после
		/// FreeDll адрес функции остается, но вызывать его нельзя).
		/// </summary>
		protected unsafe void RiseException(uint code)
		{
			if (hdll == null || fGetErrorDescription == null)
			{
				throw new Exception("Ошибка канального уровня " + code);
			}
			throw new Exception(Marshal.PtrToStringAnsi((IntPtr)fGetErrorDescription(code)));
		}
	}
}
