/*
 * Loads plug-in DLLs into seven numbered slots and calls their exported C functions through typed
 * static wrappers. Each wrapper asks DllFunction for an export by name at the moment of the call,
 * casts the raw address to a Cdecl function pointer and invokes it. When the slot is empty or the
 * lookup gives null, the wrapper returns ERR_NO_DLL instead. A slot must be filled by
 * LoadActiveDll or LoadDll before its wrappers do any work, and FreeDll or a new load empties it.
 * Structs go to the DLL by address, and GetError and GetCaption turn DLL codes and caption ids
 * into text.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>
    /// Подключаемые DLL и обмен через них. Ячейки: 2 - DLL устройства, 3 - протокол, 4 - канал
    /// связи, 5 - хранилище, 6 - печать. Каждая функция возвращает код ошибки DLL, 0 - успех.
    /// </summary>
    public static unsafe class cSetting
    {
        /// <summary>
        /// Cdecl matches the convention the DLL uses when it calls back through the pointer that
        /// the ExecuteValue wrappers make from this delegate with
        /// Marshal.GetFunctionPointerForDelegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate byte ptrProcessCallBack(uint executeCount);

        public struct DEVICE_VERSION
        {
            public string Desc;
            public int ID;
        }

        /// <summary>
        /// One entry of DeviceDllList; LoadModuleLanguage matches entries by ModuleName alone.
        /// </summary>
        public struct DEVICE_DLL
        {
            public string ModuleName;
            public string ModulePath;
            public DEVICE_VERSION[] Device;
        }

        /// <summary>
        /// Известные модули устройств (из файла настроек, cMain.LoadSetting).
        /// </summary>
        public static DEVICE_DLL[] DeviceDllList = new DEVICE_DLL[0];

        /// <summary>
        /// The device DLL fills these descriptors through the pointers given to the DeviceGet*
        /// wrappers. Their field order is the native layout, since C# structs are laid out
        /// sequentially by default.
        /// </summary>
        public struct CONFIG_DESC { public int GroupCount; }
        public struct GROUP_DESC { public int CaptionID; public int ParameterCount; public int ValueCount; }
        public struct PARAMETER_DESC { public int CaptionID; public byte ParamType; }
        /// <summary>
        /// MinLimit, MaxLimit and Format stay raw pointers, as does ITEM_DESC.Value; nothing in
        /// this class reads what they point to.
        /// </summary>
        public struct EDITOR_DESC { public int EditorType; public int ItemCount; public IntPtr MinLimit; public IntPtr MaxLimit; public IntPtr Format; }
        public struct ITEM_DESC { public IntPtr Value; public int CaptionID; }

        /// <summary>
        /// Seven ushort fields in sequential order make 14 bytes with no padding, since each field
        /// is 2-byte aligned.
        /// </summary>
        public struct DATETIME
        {
            public ushort Year;
            public ushort Month;
            public ushort Day;
            public ushort Hour;
            public ushort Min;
            public ushort Sec;
            public ushort MSec;
        }

        /// <summary>
        /// An element of the array whose address and count DeviceExecuteCommand passes to
        /// ExecuteCommand.
        /// </summary>
        public struct COMMAND_VALUE
        {
            public int ValueID;
            public byte VType;
            public uint VSize;
            public IntPtr VBuffer;
        }

        /// <summary>
        /// An element of the arrays that the device, storage and print ExecuteValue wrappers pass
        /// together with their count. The DLL works on the caller's memory, so State and the buffer
        /// can be changed in place.
        /// </summary>
        public struct REQ_VALUE
        {
            public int ID;
            public int GroupID;
            public int ParameterID;
            public int ValueID;
            public byte VType;
            public uint VSize;
            // 1 - значение прочитано / записано.
            public byte State;
            public IntPtr VBuffer;
        }

        /// <summary>
        /// Filled through the pointer given to StorageExecuteDeviceInfo or PrintExecuteDeviceInfo;
        /// both fields stay raw pointers here.
        /// </summary>
        public struct DEVICE_INFORMATION
        {
            public IntPtr Description;
            public IntPtr SerialNumber;
        }

        /// <summary>
        /// Ответ устройства на запрос сведений: строки ANSI с нулем в конце.
        /// </summary>
        public struct DEVICE_INFO
        {
            /// <summary>
            /// Fixed buffers keep the 32 bytes inline, so the struct holds no managed references
            /// and can be passed by pointer. A 31-character string plus its terminating zero fills
            /// a buffer completely.
            /// </summary>
            public fixed byte SerialNumber[32];
            public fixed byte Version[32];
            public int MeterCount;
            public int AlarmCount;
        }

        /// <summary>
        /// CommConnectToDevice uses only dAddress, while the device Execute* wrappers pass the
        /// whole struct by address.
        /// </summary>
        public struct SESSION
        {
            public uint sNetAddress;
            public uint sAddress;
            public uint dNetAddress;
            public uint dAddress;
            public IntPtr Identifier;
            public byte UserType;
            public IntPtr UserName;
            public IntPtr UserPass;
            public uint TimeOut;
        }

        /// <summary>
        /// Passed by address to the storage (slot 5) and print (slot 6) wrappers.
        /// </summary>
        public struct STORAGE_DEVICE
        {
            public uint dNetAddress;
            public uint dAddress;
            public IntPtr pIdentifier;
        }

        /// <summary>
        /// Подключаемая DLL; общие функции (описание ошибок и подписей) - через ZALTETRA.
        /// </summary>
        private class PlugIn : ZALTETRABridge.ZALTETRA
        {
            /// <summary>
            /// Exposes the inherited GetFunction so that the static DllFunction can look up an
            /// export by name on a loaded module.
            /// </summary>
            public void* Function(string name)
            {
                return GetFunction(name);
            }
        }

        /// <summary>
        /// Every wrapper returns this when its slot is empty or the export lookup gives null.
        /// GetError maps it to its own text before asking any DLL.
        /// </summary>
        public const int ERR_NO_DLL = -10002;

        /// <summary>
        /// Indexed by slot number 0 to 6. The wrappers here hard-code slots 2 to 6, and a slot
        /// outside 0..6 throws IndexOutOfRangeException.
        /// </summary>
        private static readonly PlugIn[] dll = new PlugIn[7];

        /// <summary>
        /// Настройка DLL ячейки, взятая из сети (cMain.LoadDllSettingFromNetwork).
        /// </summary>
        public static readonly string[] DllSetting = new string[7];

        /// <summary>
        /// The lookup is repeated on every wrapper call, so a slot reloaded with another DLL is
        /// used at once and no export address is cached here.
        /// </summary>
        private static void* DllFunction(int slot, string name)
        {
            return dll[slot] == null ? null : dll[slot].Function(name);
        }

        public static bool LoadActiveDll(int slot, string path, bool showError)
        {
            // Freeing first means a failed load, or one with an empty path, leaves the slot empty
            // rather than holding the old DLL. An empty path therefore just unloads the slot.
            FreeDll(slot, 0);
            if (string.IsNullOrEmpty(path)) return false;
            try
            {
                var plugIn = new PlugIn();
                // The path is taken relative to the program directory, and Path.Combine returns an
                // already rooted path unchanged.
                plugIn.LoadDll(Path.Combine(cMain.ProgramDir, path));
                // The slot is assigned only after LoadDll returns, so a load that throws never
                // leaves a half-loaded module in it.
                dll[slot] = plugIn;
                return true;
            }
            catch (Exception e)
            {
                // showError only decides whether the message box appears; the result is false
                // either way.
                if (showError) MessageBox.Show(e.Message, cConst.ERROR_CAPTION);
                return false;
            }
        }

        public static void FreeDll(int slot, int index)
        {
            // An empty slot skips Dispose, so a second call changes nothing.
            if (dll[slot] != null) dll[slot].Dispose();
            dll[slot] = null;
        }

        /// <summary>
        /// Загрузка DLL устройства в ячейку module; путь - строка BSTR.
        /// </summary>
        public static int LoadDll(byte module, byte action, IntPtr path)
        {
            // No error is shown here because showError is false. Any load failure, including an
            // empty path, comes back as ERR_NO_DLL.
            return LoadActiveDll(module, Marshal.PtrToStringBSTR(path), false) ? 0 : ERR_NO_DLL;
        }

        /// <summary>
        /// Модуль можно загрузить, если он есть в списке модулей; подписи дает его DLL.
        /// </summary>
        public static bool LoadModuleLanguage(byte module, string moduleName)
        {
            // Uses ordinal, case-sensitive string equality. With an empty DeviceDllList the result
            // is always false.
            return Array.Exists(DeviceDllList, d => d.ModuleName == moduleName);
        }

        public static void SetDllSetting(int slot, int index)
        {
            var f = (delegate* unmanaged[Cdecl]<IntPtr, int>)DllFunction(slot, "SetSetting");
            if (f == null) return;
            // A null setting is sent as an empty string. The ANSI copy is freed right after the
            // call, so the DLL can use the pointer only while SetSetting runs.
            IntPtr s = Marshal.StringToHGlobalAnsi(DllSetting[slot] ?? "");
            f(s);
            Marshal.FreeHGlobal(s);
        }

        public static byte CheckConnection(int slot)
        {
            var f = (delegate* unmanaged[Cdecl]<int>)DllFunction(slot, "IsOpen");
            // A missing DLL or export reads as closed (0) rather than as an error, and any nonzero
            // IsOpen result becomes 1.
            return (byte)(f != null && f() != 0 ? 1 : 0);
        }

        /// <summary>
        /// close = 0 открывает соединение DLL ячейки, иначе закрывает.
        /// </summary>
        public static int SetConnection(byte close, int slot, bool showSetting, bool showError, IntPtr handle)
        {
            // Any nonzero close selects Close, so close = 2 closes just as 1 does.
            var f = (delegate* unmanaged[Cdecl]<int>)DllFunction(slot, close == 0 ? "Open" : "Close");
            return f == null ? ERR_NO_DLL : f();
        }

        /// <summary>
        /// Соединение канала связи с устройством по адресу сессии (open = 1) или разрыв.
        /// </summary>
        public static int CommConnectToDevice(byte open, SESSION session, IntPtr handle)
        {
            var f = (delegate* unmanaged[Cdecl]<int, uint, int>)DllFunction(4, "Connect");
            // Only dAddress of the session reaches the channel DLL, and open is widened to int.
            return f == null ? ERR_NO_DLL : f(open, session.dAddress);
        }

        /// <summary>
        /// Связывает DLL устройства с протоколом, а протокол - с каналом связи.
        /// </summary>
        public static int SetProtocolAndCommChan(int protocolId, int commChanId, bool showError)
        {
            // The protocol DLL (slot 3) gets the address of the channel DLL's IsConnected, and the
            // device DLL (slot 2) gets that of the protocol DLL's IsConnected. Each layer can then
            // ask the one below it about the link, so slots 2, 3 and 4 must all be loaded.
            var setChan = (delegate* unmanaged[Cdecl]<void*, int>)DllFunction(3, "SetCommChan");
            var setProtocol = (delegate* unmanaged[Cdecl]<void*, int>)DllFunction(2, "SetProtocol");
            void* chan = DllFunction(4, "IsConnected");
            void* protocol = DllFunction(3, "IsConnected");
            if (setChan == null || setProtocol == null || chan == null || protocol == null) return ERR_NO_DLL;
            int result = setChan(chan);
            // SetProtocol runs only if SetCommChan returned 0. For example, if SetCommChan returns
            // 5, the result is 5 and SetProtocol is never called.
            return result != 0 ? result : setProtocol(protocol);
        }

        /// <summary>
        /// Запросы к хранилищу идут без связи с устройством: DISABLE_OPT снимает это требование
        /// с DLL устройства, ENABLE_OPT возвращает.
        /// </summary>
        public static void SetStorageDeviceDll(byte option)
        {
            var f = (delegate* unmanaged[Cdecl]<int, void>)DllFunction(2, "SetLinkRequired");
            // Without the export the option is dropped and no code is returned.
            if (f != null) f(option);
        }

        /// <summary>
        /// This and the following DeviceGet* wrappers query slot 2. The caller owns the struct or
        /// int behind the pointer, the DLL fills it, and its contents are meaningful only when the
        /// result is 0.
        /// </summary>
        public static int DeviceGetConfigDesc(int deviceId, int configId, CONFIG_DESC* desc)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, CONFIG_DESC*, int>)DllFunction(2, "GetConfigDesc");
            return f == null ? ERR_NO_DLL : f(deviceId, configId, desc);
        }

        public static int DeviceGetGroupDesc(int deviceId, int configId, int groupId, GROUP_DESC* desc)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, int, GROUP_DESC*, int>)DllFunction(2, "GetGroupDesc");
            return f == null ? ERR_NO_DLL : f(deviceId, configId, groupId, desc);
        }

        public static int DeviceGetParameterDesc(int deviceId, int configId, int groupId, int paramId, PARAMETER_DESC* desc)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, int, int, PARAMETER_DESC*, int>)DllFunction(2, "GetParameterDesc");
            return f == null ? ERR_NO_DLL : f(deviceId, configId, groupId, paramId, desc);
        }

        public static int DeviceGetValueEditor(int deviceId, int configId, int groupId, int paramId, int valueId, int* editorId)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, int, int, int, int*, int>)DllFunction(2, "GetValueEditor");
            return f == null ? ERR_NO_DLL : f(deviceId, configId, groupId, paramId, valueId, editorId);
        }

        public static int DeviceGetParameterSubGroupIndex(int deviceId, int configId, int groupId, int paramId, int* subGroup)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, int, int, int*, int>)DllFunction(2, "GetParameterSubGroupIndex");
            return f == null ? ERR_NO_DLL : f(deviceId, configId, groupId, paramId, subGroup);
        }

        public static int DeviceGetValueDesc(int deviceId, int configId, int groupId, int valueId, int* captionId)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, int, int, int*, int>)DllFunction(2, "GetValueDesc");
            return f == null ? ERR_NO_DLL : f(deviceId, configId, groupId, valueId, captionId);
        }

        public static int DeviceGetEditorCount(int deviceId, int* count)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int*, int>)DllFunction(2, "GetEditorCount");
            return f == null ? ERR_NO_DLL : f(deviceId, count);
        }

        public static int DeviceGetEditor(int deviceId, int editorId, EDITOR_DESC* desc)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, EDITOR_DESC*, int>)DllFunction(2, "GetEditor");
            return f == null ? ERR_NO_DLL : f(deviceId, editorId, desc);
        }

        public static int DeviceGetEditorItem(int deviceId, int editorId, int itemId, ITEM_DESC* desc)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, int, ITEM_DESC*, int>)DllFunction(2, "GetEditorItem");
            return f == null ? ERR_NO_DLL : f(deviceId, editorId, itemId, desc);
        }

        /// <summary>
        /// Описание команды commandId: число значений и для каждого - редактор и подпись.
        /// </summary>
        public static int DeviceGetCommandValue(int deviceId, int commandId, int valueId, int* count, int* editorId, int* captionId)
        {
            var f = (delegate* unmanaged[Cdecl]<int, int, int, int*, int*, int*, int>)DllFunction(2, "GetCommandValue");
            return f == null ? ERR_NO_DLL : f(deviceId, commandId, valueId, count, editorId, captionId);
        }

        /// <summary>
        /// Чтение (action 0) или запись (1) значений конфигурации; callback вызывается на
        /// каждое значение, его ответ 0 прерывает обмен.
        /// </summary>
        public static int DeviceExecuteValue(SESSION session, int deviceId, byte action, REQ_VALUE* values, uint count, ptrProcessCallBack callBack)
        {
            // session is this call's own copy, so its address stays valid only while ExecuteValue
            // runs. values points at the caller's array of count entries.
            var f = (delegate* unmanaged[Cdecl]<SESSION*, int, int, REQ_VALUE*, uint, IntPtr, int>)DllFunction(2, "ExecuteValue");
            return f == null ? ERR_NO_DLL : f(&session, deviceId, action, values, count, Marshal.GetFunctionPointerForDelegate(callBack));
        }

        public static int DeviceExecuteCommand(SESSION session, int deviceId, int commandId, COMMAND_VALUE* values, uint count)
        {
            var f = (delegate* unmanaged[Cdecl]<SESSION*, int, int, COMMAND_VALUE*, uint, int>)DllFunction(2, "ExecuteCommand");
            return f == null ? ERR_NO_DLL : f(&session, deviceId, commandId, values, count);
        }

        /// <summary>
        /// Запрос reqType (cConst.REQ_*) к устройству; data - его данные (время, сведения).
        /// </summary>
        public static int DeviceExecuteRequest(SESSION session, int deviceId, int reqType, byte action, void* data)
        {
            // What data must point to depends on reqType and action, and the wrapper passes it
            // through unchecked.
            var f = (delegate* unmanaged[Cdecl]<SESSION*, int, int, int, void*, int>)DllFunction(2, "ExecuteRequest");
            return f == null ? ERR_NO_DLL : f(&session, deviceId, reqType, action, data);
        }

        public static int StorageExecuteDeviceInfo(byte action, STORAGE_DEVICE device, DEVICE_INFORMATION* info)
        {
            // Follows the same scheme as the device wrappers but uses storage slot 5 and has no
            // session; STORAGE_DEVICE names the device.
            var f = (delegate* unmanaged[Cdecl]<int, STORAGE_DEVICE*, DEVICE_INFORMATION*, int>)DllFunction(5, "ExecuteDeviceInfo");
            return f == null ? ERR_NO_DLL : f(action, &device, info);
        }

        public static int StorageExecuteValue(byte action, STORAGE_DEVICE device, REQ_VALUE* values, uint count, ptrProcessCallBack callBack)
        {
            var f = (delegate* unmanaged[Cdecl]<int, STORAGE_DEVICE*, REQ_VALUE*, uint, IntPtr, int>)DllFunction(5, "ExecuteValue");
            return f == null ? ERR_NO_DLL : f(action, &device, values, count, Marshal.GetFunctionPointerForDelegate(callBack));
        }

        public static int PrintActivate(IntPtr handle)
        {
            // The print wrappers repeat the storage ones on slot 6 and add Activate, LoadDevice,
            // FreeDevice and DeActivate. handle and version are passed through untouched.
            var f = (delegate* unmanaged[Cdecl]<IntPtr, int>)DllFunction(6, "Activate");
            return f == null ? ERR_NO_DLL : f(handle);
        }

        public static int PrintLoadDevice(IntPtr version)
        {
            var f = (delegate* unmanaged[Cdecl]<IntPtr, int>)DllFunction(6, "LoadDevice");
            return f == null ? ERR_NO_DLL : f(version);
        }

        public static int PrintExecuteDeviceInfo(byte action, STORAGE_DEVICE device, DEVICE_INFORMATION* info)
        {
            var f = (delegate* unmanaged[Cdecl]<int, STORAGE_DEVICE*, DEVICE_INFORMATION*, int>)DllFunction(6, "ExecuteDeviceInfo");
            return f == null ? ERR_NO_DLL : f(action, &device, info);
        }

        public static int PrintExecuteValue(byte action, STORAGE_DEVICE device, REQ_VALUE* values, uint count, ptrProcessCallBack callBack)
        {
            var f = (delegate* unmanaged[Cdecl]<int, STORAGE_DEVICE*, REQ_VALUE*, uint, IntPtr, int>)DllFunction(6, "ExecuteValue");
            return f == null ? ERR_NO_DLL : f(action, &device, values, count, Marshal.GetFunctionPointerForDelegate(callBack));
        }

        public static int PrintFreeDevice()
        {
            var f = (delegate* unmanaged[Cdecl]<int>)DllFunction(6, "FreeDevice");
            return f == null ? ERR_NO_DLL : f();
        }

        public static int PrintDeActivate()
        {
            var f = (delegate* unmanaged[Cdecl]<int>)DllFunction(6, "DeActivate");
            return f == null ? ERR_NO_DLL : f();
        }

        /// <summary>
        /// Описание кода ошибки: коды программы - здесь, остальные - у DLL устройства, протокола,
        /// канала связи или хранилища, первой, которая его знает.
        /// </summary>
        public static string GetError(int code)
        {
            switch (code)
            {
                // Program codes are answered here first, so they never reach a DLL that might
                // describe the same number differently.
                case cConst.ERR_INVALID_SESSION: return cConst.SESSION_ERR_CAP;
                case ERR_NO_DLL: return "Модуль не загружен";
            }
            // Slots 2 to 5 are asked in order and the first non-null text wins; print slot 6 is
            // not asked. For example, if the device DLL returns null for code 7 but the protocol
            // DLL knows it, the protocol's text is returned.
            for (int slot = 2; slot <= 5; slot++)
            {
                var f = (delegate* unmanaged[Cdecl]<uint, IntPtr>)DllFunction(slot, "GetErrorDescription");
                // Negative codes wrap when cast to uint, so -1 becomes 4294967295.
                IntPtr text = f == null ? IntPtr.Zero : f((uint)code);
                if (text != IntPtr.Zero) return Marshal.PtrToStringAnsi(text);
            }
            // Used when no DLL knows the code, giving for example "Ошибка 7".
            return "Ошибка " + code;
        }

        /// <summary>
        /// Подпись captionId от DLL модуля module; "" - если подписи нет.
        /// </summary>
        public static string GetCaption(byte module, byte captionType, int captionId)
        {
            // module is used directly as the slot index, so only a loaded slot 0..6 can supply
            // text; in every other case the caption is "".
            var f = (delegate* unmanaged[Cdecl]<uint, IntPtr>)DllFunction(module, "GetCaptionDescription");
            IntPtr text = f == null ? IntPtr.Zero : f((uint)captionId);
            return text == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(text);
        }
    }
}
