/*
 * Keeps the program's shared state in static fields: user, session parameters, DLL lists, the
 * working config, command, editors, read intervals and the last device results. Settings, the
 * network and per-device config and command values are serialized to XML under the program folder;
 * Load returns a default value for a missing file, so callers check for null arrays. Request
 * methods pack their inputs into native structures or stack buffers and pass them to
 * cSetting.DeviceExecuteRequest, then copy successful results into the static fields. Check
 * methods run before a request series and set RequestCount, and the Init methods reset each result
 * block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>
    /// Общие данные и действия AdminTools: настройки, пользователь, текущий запрос, конфигурация,
    /// редакторы, команды и запросы к устройству через cSetting.
    /// </summary>
    public static unsafe class cMain
    {
        public struct EXT_VALUE
        {
            public byte VType;
            public int VSize;
            public IntPtr VBuffer;
        }

        public struct CONFIG_VALUE
        {
            /// <summary>
            /// Index into Editor, the list that LoadEditors fills from the device DLL.
            /// </summary>
            public int EditorID;
            public string Value;
        }

        public struct CONFIG_PARAMETER
        {
            public int CaptionID;
            public byte ParamType;
            /// <summary>
            /// Reset to 0 for every parameter when no matching saved config exists.
            /// </summary>
            public byte State;
            public int SubGroup;
            public CONFIG_VALUE[] Value;
        }

        public struct CONFIG_GROUP
        {
            public int CaptionID;
            public CONFIG_PARAMETER[] Parameter;
            public int[] ValueCaptionID;
        }

        public struct CONFIG
        {
            /// <summary>
            /// Compared with the saved file's ID by LoadConfigFromFile; a different ID discards the
            /// saved values.
            /// </summary>
            public int ID;
            public ulong ValueCount;
            public CONFIG_GROUP[] Group;
            public DateTime ExecuteDT;
        }

        /// <summary>
        /// Группа страницы конфигурации (в странице счетчиков данных о группе нет).
        /// </summary>
        public struct CONFIG_PAGE_GROUP
        {
        }

        public struct CONFIG_PAGE
        {
            public int ActiveGroup;
            public CONFIG_PAGE_GROUP[] Group;
        }

        public struct EDITOR_ITEM
        {
            public string Value;
            public int CaptionID;
        }

        /// <summary>
        /// Built by LoadEditors from the device DLL's editor descriptions; limits and format arrive
        /// as ANSI strings.
        /// </summary>
        public struct EDITOR
        {
            public byte EditorType;
            public string MinLimit;
            public string MaxLimit;
            public string Format;
            public EDITOR_ITEM[] Item;
        }

        public struct COMMAND_VALUE
        {
            public int EditorID;
            public int CaptionID;
            public string Value;
        }

        public struct COMMAND
        {
            /// <summary>
            /// -1 after CommandStructInit until LoadCommandStruct succeeds for a command.
            /// </summary>
            public int ID;
            public COMMAND_VALUE[] Value;
            public DateTime ExecuteDT;
        }

        public struct TSESSION
        {
            public string UserName;
            public string UserPass;
            public uint TimeOut;
        }

        public struct USER
        {
            /// <summary>
            /// 0 - пользователь, 1 - оператор, 2 - администратор, 3 - главный администратор.
            /// </summary>
            public byte Type;
        }

        /// <summary>
        /// Протокол, канал связи или хранилище сети: тип (по нему ищется DLL) и строка настроек.
        /// </summary>
        public struct DLL_SETTING
        {
            public int ID;
            public string TypeDesc;
            public string Setting;
        }

        /// <summary>
        /// Подключаемая DLL: ячейка (3 - протокол, 4 - канал, 5 - хранилище), тип и файл.
        /// </summary>
        public struct PLUGIN
        {
            public int Slot;
            public string TypeDesc;
            public string Path;
        }

        /// <summary>
        /// Интервал чтения архивов или журналов: ExecuteType 1 - по глубине от текущего момента.
        /// </summary>
        public struct INTERVAL
        {
            public byte ExecuteType;
            public uint Deep;
            public DateTime BeginDT;
            public DateTime EndDT;
        }

        /// <summary>
        /// Сведения об устройстве и его состояние (число счетчиков и аварий).
        /// </summary>
        public struct INFO
        {
            public string SerialNumber;
            public string Version;
            public int MeterCount;
            public int AlarmCount;
        }

        /// <summary>
        /// Файл настроек программы (Settings\AdminTools.xml).
        /// </summary>
        public class SETTING_FILE
        {
            /// <summary>
            /// Everything that LoadSetting reads and SaveDeviceParameters writes in one XML
            /// document.
            /// </summary>
            public byte UserType;
            public TSESSION SessionParam;
            public cSetting.DEVICE_DLL[] DeviceDllList;
            public PLUGIN[] DllList;
            public cGroup.NETWORK Network;
        }

        public static USER User;
        public static TSESSION SessionParam;
        public static PLUGIN[] DllList = new PLUGIN[0];
        /// <summary>
        /// Working config of the current device; LoadConfigFromFile expects its Group, Parameter
        /// and Value arrays to be filled already, since it uses them as the template.
        /// </summary>
        public static CONFIG tmpConfig;
        public static EDITOR[] Editor = new EDITOR[0];
        /// <summary>
        /// Editors for command values, kept apart from the config editors in Editor.
        /// </summary>
        public static EDITOR[] CommandEditor = new EDITOR[0];
        public static COMMAND Command;
        public static INTERVAL Data;
        public static INTERVAL Journal;
        public static DateTime DeviceDateTime;
        /// <summary>
        /// Смещение времени устройства при коррекции, секунды.
        /// </summary>
        public static int CorrectionSeconds;
        public static INFO Info;
        /// <summary>
        /// Число отмеченных устройств текущего запроса и число шагов запроса на устройство.
        /// </summary>
        public static int CheckCount;
        public static uint RequestCount;
        /// <summary>
        /// Текущий запрос (cConst.REQ_*); REQ_CANCEL (0) - нет запроса или он отменен.
        /// </summary>
        public static int RequestType;

        /// <summary>
        /// Папка программы: в ней DLL, Settings (настройки) и Data (конфигурации устройств).
        /// </summary>
        public static readonly string ProgramDir = Path.GetDirectoryName(typeof(cMain).Assembly.Location);
        /// <summary>
        /// Both folders hang off the folder of the running assembly, not the current directory.
        /// </summary>
        public static string SettingsDir = Path.Combine(ProgramDir, "Settings");
        public static string DataDir = Path.Combine(ProgramDir, "Data");

        /// <summary>
        /// Читает Settings\AdminTools.xml: пользователя, сессию, модули, DLL и сеть.
        /// </summary>
        public static void LoadSetting()
        {
            // Replaces the user type, session parameters, both DLL lists and the whole network
            // with the file's contents.
            SETTING_FILE setting = Load<SETTING_FILE>(Path.Combine(SettingsDir, "AdminTools.xml"));
            User.Type = setting.UserType;
            SessionParam = setting.SessionParam;
            cSetting.DeviceDllList = setting.DeviceDllList;
            DllList = setting.DllList;
            cGroup.Network = setting.Network;
        }

        // Начальные значения данных запросов. Общие параметры сессии берутся из настроек; без
        // тайм-аута в них - 100.
        public static void SessionStructInit() { if (SessionParam.TimeOut == 0) SessionParam.TimeOut = 100; }
        /// <summary>
        /// MinValue stands for a device time not yet read.
        /// </summary>
        public static void DateTimeStructInit() { DeviceDateTime = DateTime.MinValue; CorrectionSeconds = 0; }
        public static void InfoStructInit() { Info = new INFO { SerialNumber = "", Version = "" }; }
        public static void CommandStructInit() { Command = new COMMAND { ID = -1, Value = new COMMAND_VALUE[0], ExecuteDT = DateTime.MinValue }; }
        // Состояние устройства - число его счетчиков и аварий в сведениях.
        public static void StateStructInit() { Info.MeterCount = 0; Info.AlarmCount = 0; }
        /// <summary>
        /// Only the depth in days and ExecuteType 1 are set; BeginDT and EndDT stay at their
        /// defaults until SetDataIntervalFromDeep runs.
        /// </summary>
        public static void DataStructInit() { Data = new INTERVAL { ExecuteType = 1, Deep = 1 }; }
        public static void JournalStructInit() { Journal = new INTERVAL { ExecuteType = 1, Deep = 1 }; }

        /// <summary>
        /// Makes the data interval end now and begin Deep days earlier; with Deep 7 it covers the
        /// last seven days up to the current moment.
        /// </summary>
        public static void SetDataIntervalFromDeep()
        {
            Data.EndDT = DateTime.Now;
            Data.BeginDT = Data.EndDT.AddDays(-Data.Deep);
        }

        public static void SetJournalIntervalFromDeep()
        {
            Journal.EndDT = DateTime.Now;
            Journal.BeginDT = Journal.EndDT.AddDays(-Journal.Deep);
        }

        /// <summary>
        /// Файл DLL ячейки slot по типу typeDesc; "" - если такой DLL нет.
        /// </summary>
        public static string GetDllPathByName(int slot, string typeDesc)
        {
            // Both slot and type must match; the first matching entry wins, and an empty string
            // means no such DLL is listed.
            int i = Array.FindIndex(DllList, d => d.Slot == slot && d.TypeDesc == typeDesc);
            return i < 0 ? "" : DllList[i].Path;
        }

        /// <summary>
        /// Берет из сети настройку протокола (3), канала (4) или хранилища (5) с номером id для
        /// cSetting.SetDllSetting.
        /// </summary>
        public static bool LoadDllSettingFromNetwork(int slot, int index, int id)
        {
            // Slot 3 picks the protocols, 4 the channels, and any other slot the storages.
            DLL_SETTING[] list = slot == 3 ? cGroup.Network.Protocol : slot == 4 ? cGroup.Network.CommChan : cGroup.Network.Storage;
            int i = Array.FindIndex(list, s => s.ID == id);
            if (i < 0) return false;
            // Copies the setting string of the entry with that ID into the cSetting slot; when no
            // entry has the ID, false is returned and the slot is left unchanged.
            cSetting.DllSetting[slot] = list[i].Setting;
            return true;
        }

        /// <summary>
        /// Возвращает протокол, канал и хранилище активного модуля после серии запросов, в
        /// которой устройства загружали свои.
        /// </summary>
        public static void LoadDefaultSetting(int protocolId, int commChanId, int storageId)
        {
            // A nonzero Code from a change call leaves the active protocol unknown, so it is set
            // to -1 here; the channel is handled the same way below.
            if (counterChanger.UcCounterChanger.ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, protocolId).Code != 0) cGroup.ActiveModule.ProtocolID = -1;
            if (counterChanger.UcCounterChanger.ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, commChanId).Code != 0) cGroup.ActiveModule.CommChanID = -1;
            // The storage change is only attempted when the requested ID differs from the active
            // one.
            if (storageId != cGroup.ActiveModule.StorageID && counterChanger.UcCounterChanger.ChangeActiveStorage(cGroup.ActiveModule.StorageID, storageId).Code != 0) cGroup.ActiveModule.StorageID = -1;
            // If the active protocol or channel ends up different from the requested one,
            // including after a reset to -1, the module's settings are marked as not set.
            if (protocolId != cGroup.ActiveModule.ProtocolID || commChanId != cGroup.ActiveModule.CommChanID) cGroup.ActiveModule.SettingSet = false;
        }

        public static void FreeDeviceDll()
        {
            cSetting.FreeDll((byte)cConst.module.config, 0);
        }

        /// <summary>
        /// Сохраняет параметры устройств - сеть вместе с остальными настройками - в файл настроек.
        /// </summary>
        public static void SaveDeviceParameters()
        {
            // File.Create overwrites the settings file, so every field of SETTING_FILE is written
            // from the current static state.
            Save(Path.Combine(SettingsDir, "AdminTools.xml"), new SETTING_FILE
            {
                UserType = User.Type,
                SessionParam = SessionParam,
                DeviceDllList = cSetting.DeviceDllList,
                DllList = DllList,
                Network = cGroup.Network
            });
        }

        /// <summary>
        /// Ensures the Data folder exists and names the file key.kind.xml, so a device's config and
        /// command files sit side by side.
        /// </summary>
        private static string DataFile(string kind, string uniqueKey)
        {
            Directory.CreateDirectory(DataDir);
            return Path.Combine(DataDir, uniqueKey + "." + kind + ".xml");
        }

        private static T Load<T>(string file)
        {
            // A missing file yields default(T): null for a class, a zeroed struct with null arrays
            // for a struct.
            if (!File.Exists(file)) return default(T);
            using (var stream = File.OpenRead(file)) return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        private static void Save<T>(string file, T value)
        {
            // The file is created or truncated before serializing, so a failing serializer leaves
            // it incomplete.
            using (var stream = File.Create(file)) new XmlSerializer(typeof(T)).Serialize(stream, value);
        }

        /// <summary>
        /// Конфигурация устройства uniqueKey из его файла в tmpConfig (новые массивы); без файла
        /// или при другой конфигурации в файле - та же структура с пустыми состояниями и значениями.
        /// </summary>
        public static void LoadConfigFromFile(byte dataBaseType, string uniqueKey)
        {
            // The saved config is used only if it exists, has the same ID and has the same number
            // of values in every parameter of every group.
            CONFIG saved = Load<CONFIG>(DataFile("config", uniqueKey));
            if (saved.Group != null && saved.ID == tmpConfig.ID && Shape(saved) == Shape(tmpConfig))
            {
                // Adopts the saved arrays wholesale, including states and ExecuteDT from the file.
                tmpConfig = saved;
                return;
            }
            // Array.Clone copies the struct elements, but their array fields still point to the
            // template's arrays, so each nesting level is cloned in turn before states and values
            // are cleared.
            var groups = (CONFIG_GROUP[])tmpConfig.Group.Clone();
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i].Parameter = (CONFIG_PARAMETER[])groups[i].Parameter.Clone();
                for (int j = 0; j < groups[i].Parameter.Length; j++)
                {
                    groups[i].Parameter[j].State = 0;
                    groups[i].Parameter[j].Value = (CONFIG_VALUE[])groups[i].Parameter[j].Value.Clone();
                    for (int k = 0; k < groups[i].Parameter[j].Value.Length; k++) groups[i].Parameter[j].Value[k].Value = "";
                }
            }
            tmpConfig.Group = groups;
            // MinValue marks a config that has never been executed.
            tmpConfig.ExecuteDT = DateTime.MinValue;
        }

        /// <summary>
        /// Encodes the layout as value counts per parameter, with a comma after each and a
        /// semicolon after each group; groups holding parameters with 2 and 1 values, then one with
        /// 3, give "2,1,;3,;".
        /// </summary>
        private static string Shape(CONFIG config)
        {
            var shape = new System.Text.StringBuilder();
            foreach (var group in config.Group)
            {
                foreach (var parameter in group.Parameter) shape.Append(parameter.Value.Length).Append(',');
                shape.Append(';');
            }
            return shape.ToString();
        }

        public static void SaveConfigToFile(byte dataBaseType, string uniqueKey)
        {
            // Writes the working config whole, overwriting any earlier file for this device.
            Save(DataFile("config", uniqueKey), tmpConfig);
        }

        /// <summary>
        /// Описание команды commandId у DLL устройства: ее значения и редакторы.
        /// </summary>
        public static int LoadCommandStruct(int deviceId, int commandId)
        {
            // Command is reset first, so on failure it keeps ID -1 and no values.
            CommandStructInit();
            int count = 0, editorId, captionId;
            int result = LoadEditors(deviceId, ref CommandEditor);
            // Index -1 asks only for the number of values; the loop below then asks for each value
            // in turn.
            if (result == 0) result = cSetting.DeviceGetCommandValue(deviceId, commandId, -1, &count, &editorId, &captionId);
            if (result != 0) return result;
            Command.ID = commandId;
            // The array size comes from the first count; later calls overwrite count but do not
            // resize it.
            Command.Value = new COMMAND_VALUE[count];
            // Stops at the first nonzero result and returns that code.
            for (int i = 0; i < count && result == 0; i++)
            {
                result = cSetting.DeviceGetCommandValue(deviceId, commandId, i, &count, &editorId, &captionId);
                Command.Value[i] = new COMMAND_VALUE { EditorID = editorId, CaptionID = captionId, Value = "" };
            }
            return result;
        }

        /// <summary>
        /// Редакторы значений DLL устройства deviceId.
        /// </summary>
        public static int LoadEditors(int deviceId, ref EDITOR[] editors)
        {
            int count = 0;
            cSetting.EDITOR_DESC desc;
            cSetting.ITEM_DESC item;
            // When the count call fails, editors becomes an empty array and the failure code is
            // returned.
            int result = cSetting.DeviceGetEditorCount(deviceId, &count);
            editors = new EDITOR[result == 0 ? count : 0];
            for (int i = 0; i < editors.Length && result == 0; i++)
            {
                result = cSetting.DeviceGetEditor(deviceId, i, &desc);
                if (result != 0) break;
                editors[i] = new EDITOR
                {
                    EditorType = (byte)desc.EditorType,
                    MinLimit = Marshal.PtrToStringAnsi(desc.MinLimit),
                    MaxLimit = Marshal.PtrToStringAnsi(desc.MaxLimit),
                    Format = Marshal.PtrToStringAnsi(desc.Format),
                    Item = new EDITOR_ITEM[desc.ItemCount]
                };
                // Item strings are copied into managed strings at once, so the editor keeps no
                // native pointers.
                for (int j = 0; j < desc.ItemCount && result == 0; j++)
                {
                    result = cSetting.DeviceGetEditorItem(deviceId, i, j, &item);
                    editors[i].Item[j] = new EDITOR_ITEM { Value = Marshal.PtrToStringAnsi(item.Value), CaptionID = item.CaptionID };
                }
            }
            return result;
        }

        /// <summary>
        /// Значения команды из файла устройства uniqueKey (если он есть и команда та же).
        /// </summary>
        public static void LoadCommandFromFile(string uniqueKey)
        {
            COMMAND saved = Load<COMMAND>(DataFile("command", uniqueKey));
            // Saved values are applied only when the file exists, belongs to the same command ID
            // and holds the same number of values; otherwise the command stays as loaded from the
            // DLL.
            if (saved.Value == null || saved.ID != Command.ID || saved.Value.Length != Command.Value.Length) return;
            // Only the value strings are taken from the file, with null turned into ""; editors
            // and captions stay as the DLL reported them.
            for (int i = 0; i < Command.Value.Length; i++) Command.Value[i].Value = saved.Value[i].Value ?? "";
            Command.ExecuteDT = saved.ExecuteDT;
        }

        public static void SaveCommandToFile(string uniqueKey)
        {
            // Saves the whole command, including ID and ExecuteDT, which LoadCommandFromFile
            // compares and restores.
            Save(DataFile("command", uniqueKey), Command);
        }

        /// <summary>
        /// Журнал действий: Data\audit.log, строка на запрос.
        /// </summary>
        public static void AddAuditEvent(int errorCode, string description, int requestType)
        {
            Directory.CreateDirectory(DataDir);
            // Appends one tab-separated line: local time as day.month.year hours:minutes:seconds,
            // user type, request type, error code and description.
            File.AppendAllText(Path.Combine(DataDir, "audit.log"),
                string.Format("{0:dd.MM.yyyy HH:mm:ss}\t{1}\t{2}\t{3}\t{4}{5}", DateTime.Now, User.Type, requestType, errorCode, description, Environment.NewLine));
        }

        /// <summary>
        /// Every request wrapper returns the DLL result code unchanged, with 0 meaning success.
        /// </summary>
        public static int Search(cSetting.SESSION session, int deviceId) { return cSetting.DeviceExecuteRequest(session, deviceId, cConst.REQ_SEARCH, 0, null); }
        /// <summary>
        /// Поиск и соединение с локальными настройками: без номера версии устройства.
        /// </summary>
        public static int SearchEx(cSetting.SESSION session) { return Search(session, -1); }
        public static int Connect(cSetting.SESSION session, int deviceId) { return cSetting.DeviceExecuteRequest(session, deviceId, cConst.REQ_CONNECT, 0, null); }
        /// <summary>
        /// Same as Connect with device -1, like SearchEx.
        /// </summary>
        public static int ConnectEx(cSetting.SESSION session) { return Connect(session, -1); }
        public static int Disconnect(cSetting.SESSION session, int deviceId) { return cSetting.DeviceExecuteRequest(session, deviceId, cConst.REQ_DISCONNECT, 0, null); }

        public static int GetDateTime(cSetting.SESSION session, int deviceId)
        {
            cSetting.DATETIME dt;
            int result = cSetting.DeviceExecuteRequest(session, deviceId, cConst.REQ_TIME_READ, 0, &dt);
            // DeviceDateTime is only changed on success, so a failed read keeps the previous
            // value.
            if (result == 0) DeviceDateTime = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Min, dt.Sec, dt.MSec);
            return result;
        }

        /// <summary>
        /// Устанавливает в устройстве время компьютера.
        /// </summary>
        public static int SetDateTime(cSetting.SESSION session, int deviceId)
        {
            DateTime now = DateTime.Now;
            // Each local time field of the computer is copied into the native structure as an
            // unsigned 16-bit value.
            var dt = new cSetting.DATETIME { Year = (ushort)now.Year, Month = (ushort)now.Month, Day = (ushort)now.Day, Hour = (ushort)now.Hour, Min = (ushort)now.Minute, Sec = (ushort)now.Second, MSec = (ushort)now.Millisecond };
            return cSetting.DeviceExecuteRequest(session, deviceId, cConst.REQ_TIME_WRITE, 0, &dt);
        }

        /// <summary>
        /// Сдвигает время устройства на CorrectionSeconds.
        /// </summary>
        public static int CorrectionTime(cSetting.SESSION session, int deviceId)
        {
            // Copied into a local because a static field cannot have its address taken without
            // fixed; the request gets a pointer to this local.
            int seconds = CorrectionSeconds;
            return cSetting.DeviceExecuteRequest(session, deviceId, cConst.REQ_TIME_CORRECT, 0, &seconds);
        }

        public static int ExecuteInformation(cSetting.SESSION session, byte infoType, int deviceId, byte storageType)
        {
            cSetting.DEVICE_INFO info;
            int result = cSetting.DeviceExecuteRequest(session, deviceId, cConst.REQ_DEVINFO, infoType, &info);
            if (result == 0)
            {
                // Serial number and version are read as null-terminated byte strings and replace
                // Info only on success.
                Info = new INFO { SerialNumber = new string((sbyte*)info.SerialNumber), Version = new string((sbyte*)info.Version), MeterCount = info.MeterCount, AlarmCount = info.AlarmCount };
            }
            return result;
        }

        /// <summary>
        /// The state, data, data-setting and journal wrappers differ only in the request code they
        /// pass to Execute.
        /// </summary>
        public static int ExecuteState(cSetting.SESSION session, byte action, int deviceId, byte storageType)
        {
            return Execute(session, cConst.REQ_CALIBR_READ, action, deviceId);
        }

        public static int ExecuteData(cSetting.SESSION session, byte action, int deviceId, byte storageType)
        {
            return Execute(session, cConst.REQ_ARCH_TIME_READ, action, deviceId);
        }

        public static int ExecuteDataSetting(cSetting.SESSION session, byte action, int deviceId, byte storageType)
        {
            return Execute(session, cConst.REQ_ARCH_TIME_WRITE, action, deviceId);
        }

        public static int ExecuteJournal(cSetting.SESSION session, byte action, int deviceId, byte storageType)
        {
            return Execute(session, cConst.REQ_JOUR_READ, action, deviceId);
        }

        private static int Execute(cSetting.SESSION session, int reqType, byte action, int deviceId)
        {
            // The journal request uses the Journal interval; every other request code uses Data.
            var interval = reqType == cConst.REQ_JOUR_READ ? Journal : Data;
            // Passes the interval as two tick counts in a stack buffer that exists only for the
            // duration of the call.
            long* range = stackalloc long[2];
            range[0] = interval.BeginDT.Ticks;
            range[1] = interval.EndDT.Ticks;
            return cSetting.DeviceExecuteRequest(session, deviceId, reqType, action, range);
        }

        // Проверки перед запросом: число шагов запроса на устройство.
        public static bool CheckInformation(int startDeviceIndex, int deviceCount) { RequestCount = 1; return true; }
        /// <summary>
        /// The information and state checks always pass and plan one request step per device.
        /// </summary>
        public static bool CheckState(byte action, byte storageType, int startDeviceIndex, int deviceCount) { RequestCount = 1; return true; }
        public static bool CheckData(byte action, int startDeviceIndex, int deviceCount) { return CheckInterval(Data); }
        public static bool CheckDataSetting(byte action, int startDeviceIndex, int deviceCount) { return CheckInterval(Data); }
        public static bool CheckJournal(byte action, int startDeviceIndex, int deviceCount) { return CheckInterval(Journal); }

        /// <summary>
        /// Plans one request step and accepts the interval when BeginDT is not later than EndDT;
        /// equal times pass, while a later begin shows an error and returns false.
        /// </summary>
        private static bool CheckInterval(INTERVAL interval)
        {
            RequestCount = 1;
            if (interval.BeginDT <= interval.EndDT) return true;
            MessageBox.Show(cConst.VALUE_CAP + " - " + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }
}
