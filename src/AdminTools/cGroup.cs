/*
 * Holds the network as one static tree of objects, each with its devices, plus the protocol,
 * channel and storage lists that objects and devices point to by ID. It also holds the active
 * module and helpers that find checked devices, look up module and version indexes in
 * cSetting.DeviceDllList, and add objects and devices by growing arrays in place. Callers address
 * a device by an object index and a device index into Network.Objects. GetSelectedDeviceCount must
 * run before GetSelectedDevice, because it stores the module and version filter that
 * GetSelectedDevice reads.
 */
using System;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>
    /// Сеть: объекты и их устройства, протоколы, каналы связи, хранилища и настройки модулей;
    /// активный модуль и выбранные (отмеченные) устройства.
    /// </summary>
    public static class cGroup
    {
        /// <summary>
        /// One device of an object; its ProtocolID, CommChanID and StorageID refer to entries of
        /// Network.Protocol, CommChan and Storage by ID, with -1 meaning none is assigned.
        /// </summary>
        public struct DEVICE
        {
            public string Caption;
            public string ModuleDesc;
            public string VersionDesc;
            /// <summary>
            /// UniqueKey is a GUID in "N" form (32 hex digits, no hyphens) set once in
            /// AddNewDevice; cMain names a device's config and command files after a key of this
            /// kind.
            /// </summary>
            public string Identifier;
            public string UniqueKey;
            public string SerialNumber;
            public uint Address;
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
            public bool UseSessionParam;
            public string UserName;
            public string UserPass;
            public uint SessionTimeOut;
            /// <summary>
            /// Selection mark; GetSelectedDevice only counts devices with Checked set whose module
            /// and version also match the stored filter.
            /// </summary>
            public bool Checked;
            public byte SessionState;
            public byte ExchangeState;
            public string ErrorDescription;
        }

        /// <summary>
        /// A network object; its devices array is grown one element at a time by AddNewDevice, so
        /// indexes of existing devices stay stable when one is added.
        /// </summary>
        public struct OBJECT
        {
            public string Caption;
            public uint Address;
            public uint ComputerAddress;
            public int CommChanID;
            public int StorageID;
            public DEVICE[] Devices;
        }

        /// <summary>
        /// Настройки модуля устройств по умолчанию.
        /// </summary>
        public struct DEVICE_SETTING
        {
            public string ModuleDesc;
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
            /// <summary>
            /// Positions in Network.Objects and its Devices array, as opposed to the bus addresses
            /// in ObjectAddress and DeviceAddress.
            /// </summary>
            public int ObjectIndex;
            public int DeviceIndex;
            public uint ObjectAddress;
            public string ObjectIdentifier;
            public uint ComputerAddress;
            public uint DeviceAddress;
            public string DeviceIdentifier;
            public string UserName;
            public string UserPass;
            public uint SessionTimeOut;
            public bool ShowObjAddress;
            public bool ShowObjIdentifier;
            public bool ShowCompAddress;
            public bool ShowDevAddress;
            public bool ShowDevIdentifier;
            public bool ShowUserName;
            public bool ShowUserPass;
            public bool ShowSessionTimeOut;
        }

        /// <summary>
        /// Whole network as saved in the settings file; all five arrays start empty rather than
        /// null so loops over Length work before settings are loaded.
        /// </summary>
        public struct NETWORK
        {
            public OBJECT[] Objects;
            public cMain.DLL_SETTING[] Protocol;
            public cMain.DLL_SETTING[] CommChan;
            public cMain.DLL_SETTING[] Storage;
            public DEVICE_SETTING[] DeviceSetting;
        }

        /// <summary>
        /// Активный модуль: загруженная DLL устройства, ее версия, протокол, канал и устройство.
        /// </summary>
        public struct ACTIVE_MODULE
        {
            public string ModuleName;
            public int ModuleIdx;
            public int VersionIdx;
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
            public int ObjectIndex;
            public int DeviceIndex;
            public uint ObjectAddress;
            public string ObjectIdentifier;
            public uint ComputerAddress;
            public uint DeviceAddress;
            public string DeviceIdentifier;
            public string UserName;
            public string UserPass;
            public uint SessionTimeOut;
            public bool SettingSet;
            public bool ShowObjAddress;
            public bool ShowObjIdentifier;
            public bool ShowCompAddress;
            public bool ShowDevAddress;
            public bool ShowDevIdentifier;
            public bool ShowUserName;
            public bool ShowUserPass;
            public bool ShowSessionTimeOut;
        }

        public struct SELECTED_DEVICE
        {
            public bool Result;
            public int ObjIdx;
            public int DevIdx;
        }

        /// <summary>
        /// cMain.LoadSetting replaces this whole value with the network read from the settings
        /// file.
        /// </summary>
        public static NETWORK Network = new NETWORK
        {
            Objects = new OBJECT[0],
            Protocol = new cMain.DLL_SETTING[0],
            CommChan = new cMain.DLL_SETTING[0],
            Storage = new cMain.DLL_SETTING[0],
            DeviceSetting = new DEVICE_SETTING[0]
        };

        /// <summary>
        /// -1 in every index and ID field marks that no module, version, protocol, channel,
        /// storage, object or device is active yet.
        /// </summary>
        public static ACTIVE_MODULE ActiveModule = new ACTIVE_MODULE { ModuleIdx = -1, VersionIdx = -1, ProtocolID = -1, CommChanID = -1, StorageID = -1, ObjectIndex = -1, DeviceIndex = -1 };

        /// <summary>
        /// Режим обмена (cConst.EM_USB - модули ищутся по пути).
        /// </summary>
        public static byte ExchangeMode = 0;

        /// <summary>
        /// Filter written by GetSelectedDeviceCount and read by GetSelectedDevice; until the count
        /// runs, both are null and only devices whose descriptions are null would match.
        /// </summary>
        private static string selectedModule, selectedVersion;

        /// <summary>
        /// Число отмеченных устройств модуля moduleDesc версии versionDesc; их же затем
        /// перебирает GetSelectedDevice.
        /// </summary>
        public static int GetSelectedDeviceCount(string moduleDesc, string versionDesc)
        {
            selectedModule = moduleDesc;
            selectedVersion = versionDesc;
            int count = 0;
            while (GetSelectedDevice(count).Result) count++;
            return count;
        }

        /// <summary>
        /// Finds the index-th checked device of the stored module and version, walking objects in
        /// order and each object's devices in order; the result carries both indexes.
        /// </summary>
        public static SELECTED_DEVICE GetSelectedDevice(int index)
        {
            for (int i = 0; i < Network.Objects.Length; i++)
            {
                for (int j = 0; j < Network.Objects[i].Devices.Length; j++)
                {
                    DEVICE d = Network.Objects[i].Devices[j];
                    // The post-decrement runs only when the earlier conditions hold, so index
                    // counts matching devices alone; for index 2 the first match takes it to 1,
                    // the second to 0, and the third sees 0 and is returned.
                    if (d.Checked && d.ModuleDesc == selectedModule && d.VersionDesc == selectedVersion && index-- == 0)
                    {
                        return new SELECTED_DEVICE { Result = true, ObjIdx = i, DevIdx = j };
                    }
                }
            }
            // Result false with -1 indexes when fewer than index+1 devices match, including an
            // empty network.
            return new SELECTED_DEVICE { Result = false, ObjIdx = -1, DevIdx = -1 };
        }

        /// <summary>
        /// Position of the device's module in cSetting.DeviceDllList by name, or -1; objIdx and
        /// devIdx are not range-checked here, unlike the setters below.
        /// </summary>
        public static int GetDeviceModuleIdx(int objIdx, int devIdx)
        {
            return Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == Network.Objects[objIdx].Devices[devIdx].ModuleDesc);
        }

        public static int GetDeviceVersionIdx(int moduleIdx, int objIdx, int devIdx)
        {
            // A missing module (-1 from GetDeviceModuleIdx) gives -1 without touching the list.
            if (moduleIdx < 0) return -1;
            return Array.FindIndex(cSetting.DeviceDllList[moduleIdx].Device, v => v.Desc == Network.Objects[objIdx].Devices[devIdx].VersionDesc);
        }

        /// <summary>
        /// Type description of the list entry with the given ID; an unknown ID, such as -1 for an
        /// unassigned protocol, gives an empty string.
        /// </summary>
        public static string GetTypeDesctiptionByID(cMain.DLL_SETTING[] list, int id)
        {
            int i = Array.FindIndex(list, s => s.ID == id);
            return i < 0 ? "" : list[i].TypeDesc;
        }

        /// <summary>
        /// Добавляет объект; имя спрашивается у пользователя (caption - предлагаемое). Пустое
        /// имя или имя, которое уже носит другой объект, не принимается.
        /// </summary>
        public static bool AddNewObject(string caption)
        {
            // With AskName set to null the proposed caption is used as is; a null answer means the
            // user cancelled, and nothing is shown or added.
            string name = AskName != null ? AskName(caption) : caption;
            if (name == null) return false;
            name = name.Trim();
            // The name is trimmed before the check, so a blank name is rejected; the duplicate
            // test is an exact, case-sensitive comparison with the captions of existing objects.
            if (name == "" || Array.Exists(Network.Objects, o => o.Caption == name))
            {
                MessageBox.Show(cConst.INCORRECT_NAME_CAP + ": \"" + name + "\"", cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Array.Resize(ref Network.Objects, Network.Objects.Length + 1);
            // New objects start with computer address 253, no channel or storage (-1) and an empty
            // device array, so device loops work on them at once.
            Network.Objects[Network.Objects.Length - 1] = new OBJECT { Caption = name, ComputerAddress = 253, CommChanID = -1, StorageID = -1, Devices = new DEVICE[0] };
            return true;
        }

        /// <summary>
        /// Спрашивает имя (null - отказ); по умолчанию - окно ввода.
        /// </summary>
        public static Func<string, string> AskName = InputName;

        /// <summary>
        /// Modal input box proposing caption; Enter presses OK and Escape presses Cancel through
        /// AcceptButton and CancelButton, and the text comes back untrimmed.
        /// </summary>
        private static string InputName(string caption)
        {
            using (var form = new Form { Text = cConst.NETWORK_OBJECT_CAP, Width = 320, Height = 120, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                var text = new TextBox { Name = "txtName", Text = caption, Left = 10, Top = 10, Width = 285 };
                var ok = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Left = 140, Top = 45 };
                var cancel = new Button { Name = "btnCancel", Text = "Отмена", DialogResult = DialogResult.Cancel, Left = 220, Top = 45 };
                form.Controls.AddRange(new Control[] { text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? text.Text : null;
            }
        }

        /// <summary>
        /// Добавляет устройство модуля moduleName версии versionDesc (или заполнителя версии) в
        /// объект objIdx.
        /// </summary>
        public static void AddNewDevice(int objIdx, string moduleName, string versionDesc, string caption)
        {
            // Works through a ref to the array element: resizing a copy of the OBJECT struct would
            // leave the stored object's Devices unchanged.
            ref OBJECT obj = ref Network.Objects[objIdx];
            Array.Resize(ref obj.Devices, obj.Devices.Length + 1);
            // New devices get address 1, session timeout 100, -1 for protocol, channel and
            // storage, empty strings instead of nulls, and are left unchecked.
            obj.Devices[obj.Devices.Length - 1] = new DEVICE
            {
                Caption = caption, ModuleDesc = moduleName, VersionDesc = versionDesc, Identifier = "", SerialNumber = "",
                UniqueKey = Guid.NewGuid().ToString("N"), Address = 1, ProtocolID = -1, CommChanID = -1, StorageID = -1,
                UserName = "", UserPass = "", SessionTimeOut = 100, ErrorDescription = ""
            };
        }

        /// <summary>
        /// Each setter writes one field of the stored device in place and silently does nothing
        /// when either index is out of range.
        /// </summary>
        public static void SetVersionDesc(int objIdx, int devIdx, string value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].VersionDesc = value; }
        public static void SetSerialNumber(int objIdx, int devIdx, string value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].SerialNumber = value; }
        public static void SetExchangeState(int objIdx, int devIdx, byte value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].ExchangeState = value; }
        public static void SetErrorDescription(int objIdx, int devIdx, string value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].ErrorDescription = value; }
        public static void SetSessionState(int objIdx, int devIdx, byte value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].SessionState = value; }
        public static void SetSessionUserName(int objIdx, int devIdx, string value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].UserName = value; }
        public static void SetSessionUserPass(int objIdx, int devIdx, string value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].UserPass = value; }
        public static void SetSessionTimeOut(int objIdx, int devIdx, uint value) { if (Valid(objIdx, devIdx)) Network.Objects[objIdx].Devices[devIdx].SessionTimeOut = value; }

        /// <summary>
        /// True only when objIdx names an existing object and devIdx an existing device of that
        /// object.
        /// </summary>
        private static bool Valid(int objIdx, int devIdx)
        {
            return objIdx >= 0 && objIdx < Network.Objects.Length && devIdx >= 0 && devIdx < Network.Objects[objIdx].Devices.Length;
        }
    }
}
