/*
 * Scans a meter network through a Communication object bound to a channel-level DLL, collects the
 * meter identifiers it reports, reads each meter's serial number and type, and writes the results
 * to a workbook. Load must succeed first: it sets isLoad and restores the saved channel and
 * protocol settings, and without it GetNetConfig returns an error and Save does nothing. Each long
 * operation runs on a worker through a delegate's BeginInvoke, while the calling thread pumps
 * window messages with Application.DoEvents until it finishes. Workers return results through
 * static fields (error, list, scanID, exch), which all instances share. Dispose saves the channel
 * settings and then frees the DLL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALTETRABridge;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;



namespace ScanWRMNet
{
    /// <summary>
    /// Lets ReadNetConfig run on a worker through BeginInvoke; its results come back through the
    /// static error and list fields, not a return value.
    /// </summary>
    delegate void GetNetConfigAsyncMethodCaller(Communication comm);

    /// <summary>
    /// Lets GetSN run on a worker; it fills the static scanID instead of returning a value.
    /// </summary>
    delegate void GetSNAsyncMethodCaller(Communication comm, string id);

    /// <summary>
    /// Lets SaveToFile run on a worker while the caller pumps messages.
    /// </summary>
    delegate void SaveAsyncMethodCaller(string fileName, List<IDInfo> IDs);

    /// <summary>
    /// Класс предназначен для сканирования сети WRMNet.
    /// </summary>
    class SNReader:IDisposable
    {
        /// <summary>
        /// Список DeviceCode, SerialNumber счетчиков в сети.
        /// </summary>
        public List<IDInfo> IDs;

        /// <summary>
        /// Объект походного интерфейса
        /// </summary>
        private Communication comm;
        

        /// <summary>
        /// Папка с профилями протоколов
        /// </summary>
        private string protocolDir;

        /// <summary>
        /// Папка с настройками профилей
        /// </summary>
        private string settingsDir;

        /// <summary>
        /// Сканировать все устройства или только требуемые
        /// </summary>
        private bool scanAll;

        /// <summary>
        /// Загружена ли DLL
        /// </summary>
        private bool isLoad;

        /// <summary>
        /// Текущий протокол обмена со счетчиком
        /// </summary>
        private static Exchange exch;

        /// <summary>
        /// Флаг остановки сканирования
        /// </summary>
        public static bool stop=false;

        /// <summary>
        /// Описание ошибки
        /// </summary>
        private static string error="";

        /// <summary>
        /// Найденные счетчики в сети
        /// </summary>
        private static IDInfo[] list=new IDInfo[0];

        /// <summary>
        /// DLL канального уровня
        /// </summary>
        private static string commFileName="CE831wmrnet.dll";

        /// <summary>
        /// Информация о счетчике
        /// </summary>
        private static IDInfo scanID=new IDInfo();

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public SNReader()
        {
            // The Communication object exists from here, but nothing is bound to it until Load
            // loads the DLL.
            comm=new Communication();
            scanAll=true;
            // With empty folders, Path.Combine in Load yields only the DLL file name, so it is
            // resolved against the current directory.
            protocolDir=string.Empty;
            settingsDir=string.Empty;
            IDs=new List<IDInfo>();
            isLoad=false;
        }

        /// <summary>
        /// Загрузка DLL канального уровня из папки протоколов и профилей настроек
        /// </summary>
        /// <returns>Описание ошибки</returns>
        public string Load()
        {
            try
            {
                // The DLL path is ProtocolsDir combined with commFileName, so ProtocolsDir must be
                // set before this call.
                comm.LoadDll(Path.Combine(protocolDir, commFileName));
            }
            catch (Exception e)
            {
                // On failure the message is returned and isLoad stays false, so no settings are
                // loaded and GetNetConfig refuses to scan.
                return e.Message;
            }
            // isLoad is set before LoadSettings because LoadSettings does nothing while it is
            // false.
            isLoad = true;
            LoadSettings();
            LoadProtSett();
            // An empty string means the load succeeded.
            return "";
        }

        /// <summary>
        /// Закрывает канальный уровень
        /// </summary>
        private void CloseDll()
        {
            comm.FreeDll();
        }

        /// <summary>
        /// Сканирование сети WRMNet
        /// </summary>
        /// <returns>Описание ошибки</returns>
        public string GetNetConfig()
        {
            if(!isLoad)
            {
                return "Не загружена DLL";
            }
            GetNetConfigAsyncMethodCaller caller=new GetNetConfigAsyncMethodCaller(ReadNetConfig);
            string errorMsg = "";
            // ReadNetConfig runs on a worker while this loop keeps the UI responsive, so user
            // actions such as Stop can run while the caller still waits for the scan to finish.
            IAsyncResult result = caller.BeginInvoke(comm, null, null);
            if (!(result.IsCompleted))
            {
                do
                {
                    Application.DoEvents();
                }
                while (!(result.IsCompleted));
            }
            // EndInvoke completes the call and would rethrow any exception that escaped
            // ReadNetConfig.
            caller.EndInvoke(result);
            // error and list are safe to read only after the worker has finished, which EndInvoke
            // guarantees.
            errorMsg = error;
            // IDs is rebuilt from the static list, so every earlier result in IDs, serial numbers
            // included, is dropped.
            IDs.Clear();
            for (int i = 0; i < list.Length; i++)
            {
                IDs.Add(list[i]);
            }
            return errorMsg;
        }

        /// <summary>
        /// Чтение серийного номера заданного счетчика
        /// </summary>
        /// <param name="id">Идентификатор счетчика</param>
        /// <returns>Данные о счетчике</returns>
        public IDInfo GetSerialNumber(string id)
        {
            // scanID is reset before the worker starts; GetSN resets it again and then fills it.
            scanID.ID = id;
            scanID.SN = "";
            scanID.State = "";
            scanID.MeterType = "";
            GetSNAsyncMethodCaller caller = new GetSNAsyncMethodCaller(GetSN);
            IAsyncResult result = caller.BeginInvoke(comm, id, null, null);
            if (!(result.IsCompleted))
            {
                do
                {
                    Application.DoEvents();
                }
                while (!(result.IsCompleted));
            }
            caller.EndInvoke(result);
            // Returns scanID as GetSN left it, with State "OK", an error message or a no-answer
            // text.
            return scanID;
        }

        /// <summary>
        /// Установить состояния сканирования
        /// </summary>
        /// <param name="value">Флаг остановки</param>
        public void Stop(bool value)
        {
            // GetSN checks this flag only before it connects, so a read already in progress goes
            // on; the flag is forwarded to Exchange.Stop only after some exchange object has been
            // created.
            stop = value;
            if (exch != null)
            {
                Exchange.Stop(value);
            }
        }


        /// <summary>
        /// Сохранить результаты сканирования в файл
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="saveWithNull">Сохранять счетчики без S/N</param>
        public void Save(string fileName, bool saveWithNull)
        {
            // Nothing is written unless Load succeeded.
            if (isLoad)
            {
                List<IDInfo> lst = new List<IDInfo>();
                for (int i = 0; i < IDs.Count; i++)
                {
                    // The test compares only with the empty string; for example, with serial
                    // numbers "123", "" and "" and saveWithNull false, only the first entry is
                    // saved.
                    if (saveWithNull || IDs[i].SN!="")
                    {
                        lst.Add(IDs[i]);
                    }
                }

                SaveAsyncMethodCaller caller = new SaveAsyncMethodCaller(SaveToFile);
                // The workbook is built on a worker while this thread pumps messages, as in
                // GetNetConfig.
                IAsyncResult result = caller.BeginInvoke(fileName, lst, null, null);
                if (!(result.IsCompleted))
                {
                    do
                    {
                        Application.DoEvents();
                    }
                    while (!(result.IsCompleted));
                }
                caller.EndInvoke(result);
            }
        }

        /// <summary>
        /// Протоколы обмена
        /// </summary>
        public string ProtocolsDir
        {
            // Load reads this folder to locate the channel DLL.
            get { return protocolDir; }
            set { protocolDir = value; }
        }

        /// <summary>
        /// Профили настроек протоколов обмена
        /// </summary>
        public string SettingsDir
        {
            // Every settings file path is built from this folder, and CreateSettingFileName
            // creates it if missing.
            get { return settingsDir; }
            set { settingsDir = value; }
        }

        /// <summary>
        /// Сканировать все устройства
        /// </summary>
        public bool ScanAll
        {
            get { return scanAll; }
            set { scanAll = value; }
        }

        /// <summary>
        /// Загрузка профиля протоколов обмена
        /// </summary>
        private void LoadProtSett()
        {
            // The name comes from a fixed string, not from the loaded DLL; "scanWRM.dll" becomes
            // settingsDir\scanWRM_dll.dss.
            string fileName = CreateSettingFileName("scanWRM.dll");
            if (File.Exists(fileName))
            {
                try
                {
                    StreamReader txtF = new StreamReader(fileName);
                    string bufStr;
                    int i = 0;
                    // Defaults apply only when a line is absent; if a line is present but does not
                    // parse, TryParse sets the value to 0.
                    int t = 2500;
                    int r = 2;
                    while ((bufStr = txtF.ReadLine()) != null)
                    {
                        // The first line sets t and every later line overwrites r, so lines
                        // "3000", "5", "7" give t=3000 and r=7.
                        if (i == 0)
                        {
                            int.TryParse(bufStr, out t);
                        }
                        else
                        {
                            int.TryParse(bufStr, out r);
                        }
                        i++;
                    }
                    txtF.Close();
                    // The values go to static Exchange settings, so they apply to every exchange
                    // created later.
                    Exchange.SetSettings(t, r);
                }
                catch (Exception e)
                {
                    // A read error is shown to the user and not rethrown, so Load still returns
                    // success.
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// Сохранение профиля протокола обмена
        /// </summary>
        public void SaveProtSett()
        {
            TextWriter txtF=null;
            FileStream f=null;
            // Uses the same file name as LoadProtSett and writes two lines in the order
            // LoadProtSett reads them back.
            string fileName = CreateSettingFileName("scanWRM.dll");
            try
            {
                // FileMode.Create truncates an existing file.
                f = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                txtF = new StreamWriter(f);
                txtF.WriteLine(Exchange.Time.ToString());
                txtF.WriteLine(Exchange.Request.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                if (txtF != null)
                {
                    // Closing the writer flushes the buffered lines before the stream is closed.
                    txtF.Close();
                }
                if (f != null)
                {
                    f.Close();
                }
            }
        }

        #region Установки профиля настроек



        /// <summary>
        /// Заргузка настроек профиля
        /// </summary>
        /// <param name="fileName">Файл настроек</param>
        /// <returns>Байтовый массив настроек профиля</returns>
        private static byte[] LoadByteArray(string fileName)
        {
            // Returns null only when the file does not exist; an empty file gives an empty array.
            BinaryReader txtF = null;
            FileStream f = null;
            if (File.Exists(fileName))
            {
                List<byte> bA = new List<byte>();
                try
                {
                    f = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    txtF = new BinaryReader(f);
                    txtF.BaseStream.Position = 0;
                    // The loop has no exit of its own: ReadByte throws at end of stream, and the
                    // empty catch ends the read, so any other read error also silently returns the
                    // bytes read so far.
                    while (true)
                    {
                        bA.Add(txtF.ReadByte());
                    }

                }
                catch (Exception)
                { }
                finally
                {
                    if (txtF != null)
                    {
                        txtF.Close();
                    }
                    if (f != null)
                    {
                        f.Close();
                    }
                }
                return bA.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Сохранение настроек профиля
        /// </summary>
        /// <param name="fileName">Файл настроек</param>
        /// <param name="bytesArray">Байтовый массив настроек профиля</param>
        private static void SaveByteArray(string fileName, byte[] bytesArray)
        {
            // Nothing is caught here; exceptions reach SaveSetting, which shows them, and the file
            // has already been created or truncated by then.
            BinaryWriter txtF = null;
            FileStream f=null;
            try
            {
                f = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                txtF = new BinaryWriter(f);
                for (int i = 0; i < bytesArray.Length; i++)
                {
                    txtF.Write(bytesArray[i]);
                }
            }
            finally
            {
                if (txtF != null)
                {
                    txtF.Close();
                }
                if (f != null)
                {
                    f.Close();
                }
            }
        }

        /// <summary>
        /// Формирование имени файла настроек
        /// </summary>
        /// <param name="dllFileName">Имя библиотеки обмена</param>
        /// <returns>Имя файла настроек</returns>
        private string CreateSettingFileName(string dllFileName)
        {
            // FileInfo is used only to drop any folder part from the DLL name.
            FileInfo fi = new FileInfo(dllFileName);

            // For example, "CE831wmrnet.dll" maps to settingsDir\CE831wmrnet_dll.dss, so each
            // channel DLL name gets its own settings file.
            string fileName = settingsDir + "\\" + (fi.Name).Replace('.', '_') + ".dss";
            DirectoryInfo dir = new DirectoryInfo(settingsDir);
            if (!dir.Exists)
            {
                // The folder is created here, so the first save under a new SettingsDir succeeds.
                dir.Create();
            }
            return fileName;
        }

        /// <summary>
        /// Сохранение настроек профиля
        /// </summary>
        private void SaveSetting()
        {
            if (isLoad)
            {
                // The file is keyed on the name the loaded DLL reports, the same key LoadSettings
                // uses, so saved settings are restored on the next Load.
                string fileName = CreateSettingFileName(comm.GetName());
                try
                {
                    SaveByteArray(fileName, comm.GetSettings());
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// Загрузка настроек профиля
        /// </summary>
        private void LoadSettings()
        {
            if (isLoad)
            {
                string fileName = CreateSettingFileName(comm.GetName());
                byte[] bA;
                if (File.Exists(fileName))
                {
                    try
                    {
                        bA = LoadByteArray(fileName);
                        if (bA != null)
                        {
                            // The bytes go to the DLL unchanged; an empty file still sends an
                            // empty array.
                            comm.SetSettings(bA);
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
            }
        }
        #endregion

        #region Методы обмена



        /// <summary>
        /// Чтение конфигурации сети
        /// </summary>
        /// <param name="comm">Объект обмена</param>
        private static void ReadNetConfig(Communication comm)
        {
            // Runs on the worker started by GetNetConfig.
            List<IDInfo> lst = new List<IDInfo>();
            int i;
            string[] strs = null;
            string s = null;
            lst.Clear();
            try
            {
                strs = comm.GetModulesDescriptions();
                // With no descriptions the method returns early; the finally block still calls
                // DeActivate.
                if (strs.Length == 0)
                {
                    error = "Счетчики не найдены";
                    list = lst.ToArray();
                    return;
                }
                // DeActivate runs before the filtering and again in finally, so the channel is
                // deactivated on every exit path.
                comm.DeActivate();
                for (i = 0; i < strs.Length; i++)
                {
                    s = strs[i];
                    // Only descriptions that pass IsCe208 become entries; all others are skipped.
                    if (IsCe208(s))
                    {
                        lst.Add(new IDInfo(s, ""));
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                MessageBox.Show(e.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // After a failure, list holds the entries collected before the exception, and
                // error holds its message.
                list = lst.ToArray();
                return;
            }
            finally
            {
                comm.DeActivate();
            }
            if (lst.Count == 0)
            {
                error = "Счетчики не найдены";
            }
            else
            {
                // An empty error tells GetNetConfig that the scan found meters.
                error = "";
            }
            list = lst.ToArray();
        }

        /// <summary>
        /// Accepts a string of at most 12 characters made only of the ASCII digits 0 to 9 (codes 48
        /// to 57): "000123456789" passes, "12345678901A" and any 13-digit string fail, and an empty
        /// string passes because the loop never runs.
        /// </summary>
        private static bool IsCe208(string id)
        {
            if (id.Length > 12)
            {
                return false;
            }
            for (int i = 0; i < id.Length; i++)
            {
                if ((id[i] < 48) || (id[i] > 57))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Считывание серийного номера счетчика
        /// </summary>
        /// <param name="comm">Объект обмена</param>
        /// <param name="id">Идентификатор счетчика</param>
        private static void GetSN(Communication comm, string id)
        {
            // Runs on the worker started by GetSerialNumber and writes its result into the static
            // scanID; it tries MekExchange first and falls back to InheExchange only if no serial
            // number was read.
            string sn = null;
            string meterType;
            string mType = null;

            meterType = null;

            scanID.ID = id;
            scanID.SN = "";
            scanID.State = "";
            scanID.MeterType = "";

            // When stopped, the method returns before connecting and leaves State empty, so the
            // no-answer text is not set.
            if (stop)
            {
                return;
            }
            sn = "";
            // Activate and Connect are outside the try blocks, so their exceptions reach EndInvoke
            // in GetSerialNumber and skip the disconnect below.
            comm.Activate();
            comm.Connect(true, scanID.ID);

            scanID.MeterType = "";
            try
            {

                // exch is stored in the static field so that Stop can forward the stop flag while
                // a read is running.
                exch = new MekExchange();
                // mType is seeded with "CE303" and passed by ref; ReadSN may change it, and it is
                // stored only when a serial number comes back.
                mType = "CE303";
                sn = exch.ReadSN(comm, scanID.ID, ref mType);
                if (sn != "")
                {
                    scanID.SN = sn;
                    scanID.MeterType = mType;
                    scanID.State = "OK";
                }
            }
            catch (Exception err)
            {
                // After an exception, sn keeps the empty value set above, so the second protocol
                // is still tried.
                scanID.State = err.Message;
            }
            if (sn == "")
            {
                try
                {
                    exch = new InheExchange();

                    meterType = "";
                    // meterType starts empty, unlike the first attempt, and is filled by ReadSN.
                    sn = exch.ReadSN(comm, scanID.ID, ref meterType);
                    
                    if (sn != "")
                    {
                        scanID.SN = sn;
                        scanID.MeterType = meterType;
                        scanID.State = "OK";
                    }
                }
                catch (Exception e)
                {
                    // An error from the second protocol replaces the first one's message.
                    scanID.State = e.Message;
                }
            }

            // State is still empty only if neither protocol returned a serial number or threw,
            // which is treated as no answer.
            if (scanID.State == "")
            {
                scanID.State = "Cчетчик не отвечает";
            }
            // The meter is disconnected and the channel deactivated once both attempts are done.
            comm.Connect(false, scanID.ID);
            comm.DeActivate();
        }

        #endregion

        /// <summary>
        /// Сохранение результатов сканирования в файл Excel
        /// </summary>
        /// <param name="filename">Имя файла</param>
        /// <param name="IDs">Список</param>
        private static void SaveToFile(string filename, List<IDInfo> IDs)
        {
            // Builds one sheet named "Net": a title merged over A1:C1 and named "Titles", a
            // timestamp in row 2, headers in row 4 and one meter per row from row 5, so entry i=0
            // goes to row 5.
            ClosedXML.Excel.IXLWorksheet ws;
            int i,k;
            ClosedXML.Excel.XLWorkbook wb;
            ClosedXML.Excel.IXLStyle style;
            string Mtype=null;
            try
            {
                wb = new ClosedXML.Excel.XLWorkbook();
                ws = wb.Worksheets.Add("Net");
                ws.Cell(1, 1).Value = "Результат сканирования сети WMRNET";
                ws.Cell(2, 1).Value = "от " + DateTime.Now.ToString();
                ws.Range(1, 1, 1, 3).Merge().AddToNamed("Titles");
                ws.Cell(4,1).Value = "Идентификатор";
                ws.Cell(4,2).Value ="Заводской номер";
                ws.Cell(4,3).Value = "Тип счетчика";
                for (i = 0; i < IDs.Count; i++)
                {
                    try
                    {
                        k = i + 5;
                        // Text format keeps the digit strings as text rather than numbers.
                        ws.Cell(k, 1).Style.NumberFormat.Format = "@";
                        ws.Cell(k, 2).Style.NumberFormat.Format = "@";
                        ws.Cell(k, 3).Style.NumberFormat.Format = "@";
                        ws.Cell(k, 1).Value = IDs[i].ID;
                        ws.Cell(k, 2).Value = IDs[i].SN;
                        if (IDs[i].MeterType != "")
                        {
                            // Every "CE" in the type is removed, so "CE303" is written as "303".
                            Mtype = (IDs[i].MeterType).Replace("CE","");
                        }
                        else
                        {
                            Mtype = "";
                        }
                        ws.Cell(k, 3).Value = Mtype;
                    }
                    catch (Exception)
                    { }
                }
                // The bold, centred style is applied only to the "Titles" range, which holds just
                // the merged title cells.
                style = wb.Style;
                style.Font.Bold = true;
                style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                wb.NamedRanges.NamedRange("Titles").Ranges.Style = style;
                ws.Columns().AdjustToContents();
                // Any failure, including while saving, is shown in a message box and not rethrown,
                // so Save returns normally either way.
                wb.SaveAs(filename);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// SaveSetting runs before CloseDll because it still needs the loaded DLL's name and
        /// settings.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SaveSetting();
                CloseDll();
            }
        }

        public void Dispose()
        {
            // Releases resources through the shared Dispose(bool) path with disposing set to true.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
