/*
 * Runs one request against one device entry of cGroup's network tree and records the outcome on
 * that entry: exchange state, session state, serial number, version text and an error or status
 * caption. ExecuteDeviceRequest looks up the numeric module ID for the entry by matching its
 * module and version text against cSetting.DeviceDllList, then dispatches the request type to a
 * cMain call or to ExecuteCommand. ExecuteCommand turns every value of the shared cMain.Command
 * into a native buffer through WriteCommandValueToBuffer, passes the whole array to
 * cSetting.DeviceExecuteCommand and frees the buffers afterwards. The static fields
 * cMain.RequestType and ShowErrors are shared across calls and can be changed by the error dialog.
 * For serial-type requests the storage option of the device DLL is switched off for the whole call
 * and switched back on at the end.
 */
using System;
using System.Windows.Forms;
using AdminTools;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {

        #region Request to devices

        /// <summary>
        /// Returns the error code of the exchange, or cConst.ERR_INVALID_SESSION when the gate
        /// below refuses the request. objIdx and devIdx index
        /// cGroup.Network.Objects[objIdx].Devices[devIdx], and every state change is written there.
        /// lastDevice and showError only affect whether and how the error dialog is shown. A
        /// request type with no case in the switch runs no exchange and keeps errorCode at its
        /// initial 0.
        /// </summary>
        public static int ExecuteDeviceRequest(int reqType, cSetting.SESSION session, int objIdx, int devIdx,
            bool lastDevice, bool showError)
        {
            // errorCode starts at 0, and each reached case of the switch overwrites it with the
            // code of its last device call.
            int errorCode = 0;
            byte mType;
            string errorDescription = "";
            // Keeps -1 when no module or device in DeviceDllList matches the entry, and -1 is then
            // passed on to the device calls.
            int moduleId = -1;
            string moduleDesc = "";

            // Stored in shared state before any work, so the cancel check after the exchange can
            // tell whether anything replaced it with cConst.REQ_CANCEL in the meantime.
            cMain.RequestType = reqType;

            // Passes 0 at the start of the request, while ExecuteCommand passes 1 once a command
            // has been executed.
            AddToProgressDlg(0, false);

            // mType drives three things: the storage option toggle, the session gate below and the
            // type argument of most Execute* calls.
            mType = GetStorageTypeFromRequest(reqType);

            // На запросы, софтовые типа, как запросы на подключение и поиск 
            // выставляем соответствующий флаг для dll
            if (mType == cConst.MEMORY_SERIAL)
            {
                // Switched back to ENABLE_OPT at the end of this method under the same mType test,
                // and mType is not reassigned in between, so each disable here is matched by an
                // enable there.
                cSetting.SetStorageDeviceDll(cConst.DISABLE_OPT);
            }

            // The exchange runs only with an open session (SessionState above 0) or for requests
            // that need no open session: connect, search, and the serial and network storage
            // types. For example, a time read on a device whose session state is 0 skips to the
            // "no connection" branch with ERR_INVALID_SESSION.
            if (DeviceDesc.SessionState > 0 ||
                reqType == cConst.REQ_CONNECT || reqType == cConst.REQ_SEARCH || 
                mType == cConst.MEMORY_SERIAL || mType == cConst.MEMORY_NET)
            {
                // The entry is marked as exchanging and its old error text is cleared before the
                // device calls, so the grid never shows a stale error next to a running request.
                cGroup.SetExchangeState(objIdx, devIdx, cConst.XS_EXCHANGE);
                cGroup.SetErrorDescription(objIdx, devIdx, "");

                // Processes pending window messages, such as the repaint for the new state, before
                // the synchronous device calls below take over the thread.
                Application.DoEvents();

                // Finds the numeric device ID that the DLL calls expect, by matching the entry's
                // module description and then its version description against the loaded DLL list.
                for (int iterModule = 0; iterModule < cSetting.DeviceDllList.Length; iterModule++)
                {
                    // In USB exchange mode the entry stores the module path, in other modes the
                    // module name, so the comparison key follows the mode.
                    if( cGroup.ExchangeMode == cConst.EM_USB)
                    {
                        moduleDesc = cSetting.DeviceDllList[iterModule].ModulePath;
                    }else
                    {
                        moduleDesc = cSetting.DeviceDllList[iterModule].ModuleName;
                    }

                    // Only the first module whose key matches is searched. The outer loop breaks
                    // after it even if none of its devices matched the version text.
                    if (moduleDesc == cGroup.Network.Objects[objIdx].Devices[devIdx].ModuleDesc)
                    {
                        for (int iterDevice = 0; iterDevice < cSetting.DeviceDllList[iterModule].Device.Length; iterDevice++)
                        {
                            // Takes the ID of the first device in that module whose Desc equals
                            // the entry's VersionDesc.
                            if (cSetting.DeviceDllList[iterModule].Device[iterDevice].Desc ==
                                cGroup.Network.Objects[objIdx].Devices[devIdx].VersionDesc)
                            {
                                moduleId = cSetting.DeviceDllList[iterModule].Device[iterDevice].ID;
                                break;
                            }
                        }

                        break;
                    }
                }

                // Maps the request type to the DLL call, the info or request code and the type
                // argument. The cases that chain two calls run the second only if the first
                // returned cConst.ERR_NULL, so errorCode ends up holding the first failure or the
                // result of the second call.
                switch (reqType)
                {
                    case cConst.REQ_SEARCH:
                        // Entries whose version text is LOCAL_SETTING_DESC use the Ex variants,
                        // which take no module ID. Any other entry uses the module ID found above,
                        // or -1 if the lookup failed.
                        if (cGroup.Network.Objects[objIdx].Devices[devIdx].VersionDesc == cConst.LOCAL_SETTING_DESC)
                        {
                            errorCode = cMain.SearchEx(session);
                        }
                        else
                        {
                            errorCode = cMain.Search(session, moduleId);
                        }
                        break;
                    case cConst.REQ_CONNECT:
                        if (cGroup.Network.Objects[objIdx].Devices[devIdx].VersionDesc == cConst.LOCAL_SETTING_DESC)
                        {
                            errorCode = cMain.ConnectEx(session);
                        }
                        else
                        {
                            errorCode = cMain.Connect(session, moduleId);
                        }
                        break;
                    case cConst.REQ_DISCONNECT:
                        // Disconnect has no Ex variant and always passes moduleId, even for
                        // entries with LOCAL_SETTING_DESC.
                        errorCode = cMain.Disconnect(session, moduleId);
                        break;
                    case cConst.REQ_TIME_READ:
                        errorCode = cMain.GetDateTime(session, moduleId);
                        break;
                    case cConst.REQ_TIME_WRITE:
                        // After a successful write the device time is read back, so the stored
                        // time reflects what the device now holds.
                        errorCode = cMain.SetDateTime(session, moduleId);
                        if (errorCode == cConst.ERR_NULL)
                        {
                            errorCode = cMain.GetDateTime(session, moduleId);
                        }
                        break;
                    case cConst.REQ_TIME_CORRECT:
                        // A successful correction is followed by the same read-back as a time
                        // write.
                        errorCode = cMain.CorrectionTime(session, moduleId);
                        if (errorCode == cConst.ERR_NULL)
                        {
                            errorCode = cMain.GetDateTime(session, moduleId);
                        }
                        break;
                    case cConst.REQ_DEVINFO:
                        errorCode = cMain.ExecuteInformation(session, cConst.II_GETDEVINFO, moduleId, mType);
                        break;
                    case cConst.REQ_STATE_READ:
                    // A state write sends the same II_GETINFO request as a state read.
                    case cConst.REQ_STATE_WRITE:
                        errorCode = cMain.ExecuteInformation(session, cConst.II_GETINFO, moduleId, mType);
                        break;
                    case cConst.REQ_STATE_CLEAR:
                        errorCode = cMain.ExecuteInformation(session, cConst.II_CLEARINFO, moduleId, mType);
                        break;
                    case cConst.REQ_COM_EXEC:
                        // Command values come from the shared cMain.Command rather than from the
                        // arguments. ExecuteCommand reports its own progress step.
                        errorCode = ExecuteCommand(session, moduleId);
                        break;
                    case cConst.REQ_CONFIG_READ:
                        errorCode = ExecuteConfiguration(session, cConst.II_GETREQUEST, moduleId, mType);
                        break;
                    // The writes send II_SETREQUEST, the reads their get request.
                    case cConst.REQ_CONFIG_WRITE:
                    case cConst.REQ_EXT_CONFIG_WRITE:
                        errorCode = ExecuteConfiguration(session, cConst.II_SETREQUEST, moduleId, mType);
                        break;
                    case cConst.REQ_EXT_CONFIG_READ:
                        errorCode = ExecuteConfiguration(session, cConst.II_EXTGETREQUEST, moduleId, mType);
                        break;
                    case cConst.REQ_FIRMWARE_WRITE:
                        // Firmware writes pass cConst.II_INFO_FIRMWARE where the other
                        // configuration calls pass mType.
                        errorCode = ExecuteConfiguration(session, cConst.II_SETREQUEST, moduleId, cConst.II_INFO_FIRMWARE);
                        break;
                    case cConst.REQ_CALIBR_READ:
                        errorCode = cMain.ExecuteState(session, cConst.II_GETREQUEST, moduleId, mType);
                        break;
                    case cConst.REQ_CALIBR_WRITE:
                    // Calibration clear sends the same set request as calibration write.
                    case cConst.REQ_CALIBR_CLEAR:
                        errorCode = cMain.ExecuteState(session, cConst.II_SETREQUEST, moduleId, mType);
                        break;
                    case cConst.REQ_ARCH_TIME_READ:
                        errorCode = cMain.ExecuteData(session, cConst.II_GETREQUEST, moduleId, mType);
                        break;
                    case cConst.REQ_ARCH_TIME_WRITE:
                        errorCode = cMain.ExecuteDataSetting(session, cConst.II_SETREQUEST, moduleId, mType);
                        break;
                    case cConst.REQ_ARCH_TIME_WRITECHECK:
                        // The write-check variant reads the data back after a successful write,
                        // and the read result becomes the returned code.
                        errorCode = cMain.ExecuteDataSetting(session, cConst.II_SETREQUEST, moduleId, mType);
                        if (errorCode == cConst.ERR_NULL)
                        {
                            errorCode = cMain.ExecuteData(session, cConst.II_GETREQUEST, moduleId, mType);
                        }
                        break;
                    case cConst.REQ_ARCH_TIME_CLEAR:
                        // Clearing sends a set request to the data settings and then a set request
                        // to the data itself. The second call runs only if the first succeeded.
                        errorCode = cMain.ExecuteDataSetting(session, cConst.II_SETREQUEST, moduleId, mType);
                        if (errorCode == cConst.ERR_NULL)
                        {
                            errorCode = cMain.ExecuteData(session, cConst.II_SETREQUEST, moduleId, mType);
                        }
                        break;
                    // На все типы запросов по операциям
                    case cConst.REQ_JOUR_READ:
                    case cConst.REQ_EXT_JOUR_READ:
                        // The basic and extended journal reads share one get request.
                        errorCode = cMain.ExecuteJournal(session, cConst.II_GETREQUEST, moduleId, mType);
                        break;
                    case cConst.REQ_JSTATE_CLEAR:
                        errorCode = cMain.ExecuteJournal(session, cConst.II_SETREQUEST, moduleId, mType);
                        break;
                }

                // Re-reads the shared request type after the exchange. If it now holds REQ_CANCEL,
                // the cancel branch restores the entry's session state from DeviceDesc, marks the
                // exchange OK and stores the cancel caption in place of any result.
                if (cMain.RequestType != cConst.REQ_CANCEL)
                {
                    //***** Успешная операция

                    if (errorCode == cConst.ERR_NULL)
                    {
                        // On success the stored caption is the OK caption, and the branches below
                        // update only the fields the request type affects.
                        errorDescription = cConst.REQ_OK_CAP;

                        // Установка состояния обмена с ТПС и его описания
                        cGroup.SetExchangeState(objIdx, devIdx, cConst.XS_OK);

                        // A successful search copies the identity the DLL reported in DeviceDesc
                        // into the entry but leaves its session state unchanged.
                        if (reqType == cConst.REQ_SEARCH)
                        {
                            // Сохранение параметров ТПС
                            cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                            cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);
                        }
                        // A successful connect marks the entry connected and then copies the
                        // reported serial number and version text.
                        if (reqType == cConst.REQ_CONNECT)
                        {
                            // Сохранение состояния связи с ТПС
                            cGroup.SetSessionState(objIdx, devIdx, cConst.SS_CONNECT);

                            // Сохранение параметров ТПС
                            cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                            // From here on, later requests for this entry match the DLL list on
                            // the version text just stored.
                            cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);

                            // Если соединение установлено с общими параметрами, то 
                            // их сохранение
                            if (!cGroup.Network.Objects[objIdx].Devices[devIdx].UseSessionParam)
                            {
                                // Entries without their own session parameters take the shared
                                // cMain.SessionParam values that were used for this connect, so
                                // the entry keeps the user name, password and timeout that worked.
                                cGroup.SetSessionUserName(objIdx, devIdx, cMain.SessionParam.UserName);
                                cGroup.SetSessionUserPass(objIdx, devIdx, cMain.SessionParam.UserPass);
                                cGroup.SetSessionTimeOut(objIdx, devIdx, cMain.SessionParam.TimeOut);
                            }
                        }
                        // A successful disconnect only changes the session state. Exchange state
                        // and caption follow the common success path.
                        if (reqType == cConst.REQ_DISCONNECT)
                        {
                            // Сохранение состояния связи с ТПС
                            cGroup.SetSessionState(objIdx, devIdx, cConst.SS_DISCONNECT);
                        }
                    }
                    else
                    {
                        // The caption for a failure comes from cSetting.GetError for the returned
                        // code.
                        errorDescription = cSetting.GetError(errorCode);

                        //***** Ошибка при подключении к ТПС

                        if (reqType == cConst.REQ_SEARCH)
                        {
                            // Сохранение параметров ТПС
                            cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                            // A failed search still copies DeviceDesc's serial number and version
                            // into the entry, marks it disconnected and sets XS_ERROR, which is a
                            // different state from the XS_EXCHANGE_ERROR used for other failed
                            // requests.
                            cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);

                            // Сохранение состояния связи с ТПС
                            cGroup.SetSessionState(objIdx, devIdx, cConst.SS_DISCONNECT);

                            // Установка состояния обмена с группой
                            cGroup.SetExchangeState(objIdx, devIdx, cConst.XS_ERROR);

                            // Вывод сообщения пользователю
                            if ((cMain.CheckCount == 1) & lastDevice & showError)
                            {
                                // The search failure dialog appears only when CheckCount is 1,
                                // this is the last device and showError is set. The three
                                // conditions use the non-short-circuit &, so all of them are
                                // evaluated. The second argument is always false here.
                                ShowExchangeErrorDlg(errorDescription, false);
                            }
                        }
                        else
                        {
                            // Сохранение состояния связи с ТПС
                            if (reqType == cConst.REQ_CONNECT)
                            {
                                // Сохранение параметров ТПС
                                cGroup.SetSerialNumber(objIdx, devIdx, DeviceDesc.SerialNumber);
                                // A failed connect also stores the identity DeviceDesc holds and
                                // leaves the entry disconnected.
                                cGroup.SetVersionDesc(objIdx, devIdx, DeviceDesc.VersionDesc);

                                // Сохранение состояния связи с ТПС
                                cGroup.SetSessionState(objIdx, devIdx, cConst.SS_DISCONNECT);
                            }
                            // A failed disconnect still marks the entry disconnected, so a later
                            // request on it meets the session gate again.
                            if (reqType == cConst.REQ_DISCONNECT)
                            {
                                // Сохранение состояния связи с ТПС
                                cGroup.SetSessionState(objIdx, devIdx, cConst.SS_DISCONNECT);
                            }

                            // Установка состояния обмена с группой
                            cGroup.SetExchangeState(objIdx, devIdx, cConst.XS_EXCHANGE_ERROR);

                            // Вывод сообщения об ошибке
                            if (showError && ShowErrors)
                            {
                                // Вывод сообщения об ошибке и получение ответа
                                if (ShowExchangeErrorDlg(errorDescription, !lastDevice) == DialogResult.No)
                                {
                                    // Блокировка вывода сообщений
                                    cMain.RequestType = cConst.REQ_CANCEL;
                                }
                                // The dialog is shown only while both showError and the static
                                // ShowErrors are set. Its second argument is true when more
                                // devices follow. A No answer stores REQ_CANCEL in the shared
                                // request type, and ShowErrors is then set to true again.
                                ShowErrors = true;
                            }
                        }
                    }

                    // Сохранение описания ошибки
                    cGroup.SetErrorDescription(objIdx, devIdx, errorDescription);
                }
                else
                {
                    //***** Отмена операции

                    // Устанавливаем описание операции
                    errorDescription = cConst.REQ_CANCEL_CAP;

                    // Сохранение состояния обмена
                    cGroup.SetSessionState(objIdx, devIdx, DeviceDesc.SessionState);
                    // Установка состояния обмена с группой
                    cGroup.SetExchangeState(objIdx, devIdx, cConst.XS_OK);
                    // Сохранение описания ошибки
                    cGroup.SetErrorDescription(objIdx, devIdx, errorDescription);
                }
            }
            else
            {
                //***** Отсутствует соединение с ТПС

                // Установка кода ошибки
                errorCode = cConst.ERR_INVALID_SESSION;
                // This branch runs no device call and reports the fixed session caption with
                // ERR_INVALID_SESSION.
                errorDescription = cConst.SESSION_ERR_CAP;

                // Gives the progress dialog cMain.RequestCount instead of the 0 passed at the
                // start, since none of the exchanges that report progress run on this path.
                AddToProgressDlg(cMain.RequestCount, false);

                if (showError && ShowErrors)
                {
                    // As in the exchange error path, a No answer stores REQ_CANCEL in the shared
                    // request type. The entry is then marked with XS_EXCHANGE_ERROR and the
                    // session caption.
                    if (ShowExchangeErrorDlg(errorDescription, !lastDevice) == DialogResult.No)
                    {
                        // Блокировка вывода сообщений
                        cMain.RequestType = cConst.REQ_CANCEL;
                    }
                }

                // Установка состояния обмена с ТПС
                cGroup.SetExchangeState(objIdx, devIdx, cConst.XS_EXCHANGE_ERROR);
                // Сохранение описания ошибки
                cGroup.SetErrorDescription(objIdx, devIdx, errorDescription);
            }

            // Запись события в аудит
            cMain.AddAuditEvent(errorCode, errorDescription, reqType);

            // Every path, including cancel and the missing session, has written its audit event by
            // now. The storage option is restored under the same test that disabled it.
            if (mType == cConst.MEMORY_SERIAL)
            {
                cSetting.SetStorageDeviceDll(cConst.ENABLE_OPT);
            }

            // Returns the raw device code, not the caption, so callers compare against
            // cConst.ERR_NULL or ERR_INVALID_SESSION.
            return errorCode;
        }

        /// <summary>
        /// Builds the native form of cMain.Command.Value[valueId] as the EXT_VALUE that the device
        /// DLL reads. The first switch parses the stored text into a scalar, string, date or array
        /// according to the editor type. The second switch allocates a BSTR with enough room and
        /// copies the raw bytes into it. The caller owns VBuffer and must release it with
        /// Marshal.FreeBSTR, as ExecuteCommand does. An editor type that neither switch handles
        /// returns the EXT_VALUE as it was constructed.
        /// </summary>
        private static cMain.EXT_VALUE WriteCommandValueToBuffer(int valueId)
        {
            cMain.EXT_VALUE valueWrite = new cMain.EXT_VALUE();
            string buffString;
            int idItem = 0;
            byte b = 0;
            long b8 = 0;
            double b8float = 0;
            string bstr = "";
            // Default date for date editors. When parsing fails, the value sent is 2001-01-01
            // 00:00:00.000.
            DateTime dt2001 = new DateTime(2001, 1, 1);
            cSetting.DATETIME dt = new cSetting.DATETIME();
            char[] buffChar;
            // The arrays start empty and are replaced only by their own extended editor case, so
            // each second-switch case reads only the array its first-switch case filled.
            byte[] buffByte = new byte[0];
            long[] buffLong = new long[0];
            double[] buffDouble = new double[0];
            DateTime[] buffDate = new DateTime[0];

            // Заполняем массив значениями
            switch (cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].EditorType)
            {
                case cConst.FT_CHECKBOX:
                    // Check boxes store "+" for checked. Any other text, including an empty one,
                    // is sent as 0.
                    if (cMain.Command.Value[valueId].Value == "+")
                    {
                        b8 = 1;
                    }
                    else
                    {
                        b8 = 0;
                    }
                    break;
                case cConst.FT_COMBOLIST:
                    {
                        // The stored value is the selected item index, and the item's Value text
                        // is what gets sent. This int.Parse is outside any try, so a non-numeric
                        // index throws to the caller. An index out of range, or an item text that
                        // does not parse, leaves b8 at 0.
                        idItem = int.Parse(cMain.Command.Value[valueId].Value);
                        if ((idItem >= 0) && (idItem < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                        {
                            try
                            {
                                b8 = long.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[idItem].Value);
                            }
                            catch
                            {
                            }
                        }
                    }
                    break;
                case cConst.FT_COMBOLISTFLOAT:
                    {
                        // Same index lookup as the plain combo list, but the item text is parsed
                        // as a double. Any failure leaves 0.0.
                        idItem = int.Parse(cMain.Command.Value[valueId].Value);
                        if ((idItem >= 0) && (idItem < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                        {
                            try
                            {
                                b8float = double.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[idItem].Value);
                            }
                            catch
                            {
                            }
                        }
                    }
                    break;
                case cConst.FT_COMBOEDIT:
                    {
                        idItem = int.Parse(cMain.Command.Value[valueId].Value);
                        if ((idItem >= 0) && (idItem < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                        {
                            // The item's text is sent as is. An index out of range leaves the
                            // empty string.
                            bstr = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[idItem].Value;
                        }
                    }
                    break;
                case cConst.FT_COMBODATETIME:
                    {
                        idItem = int.Parse(cMain.Command.Value[valueId].Value);
                        if ((idItem >= 0) && (idItem < cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length))
                        {
                            try
                            {
                                // An unparsable item text or an out-of-range index keeps the
                                // 2001-01-01 default, and the date is then split into the DATETIME
                                // fields.
                                dt2001 = DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[idItem].Value);
                            }
                            catch
                            {
                            }
                        }
                        // Each DateTime component is narrowed to ushort. For example, 2024-03-05
                        // 14:07:09.250 becomes Year 2024, Month 3, Day 5, Hour 14, Min 7, Sec 9,
                        // MSec 250.
                        dt.Year = (ushort)dt2001.Year;
                        dt.Month = (ushort)dt2001.Month;
                        dt.Day = (ushort)dt2001.Day;
                        dt.Hour = (ushort)dt2001.Hour;
                        dt.Min = (ushort)dt2001.Minute;
                        dt.Sec = (ushort)dt2001.Second;
                        dt.MSec = (ushort)dt2001.Millisecond;
                    }
                    break;
                case cConst.FT_EDITNUMBER:
                    {
                        try
                        {
                            // Free-text numbers that fail to parse, or overflow a long, are sent
                            // as 0 rather than rejected.
                            b8 = long.Parse(cMain.Command.Value[valueId].Value);
                        }
                        catch
                        {
                        }
                    }
                    break;
                case cConst.FT_EDITFLOAT:
                    {
                        try
                        {
                            // Free-text floats that fail to parse are sent as 0.0. Parsing follows
                            // the current culture's decimal separator.
                            b8float = double.Parse(cMain.Command.Value[valueId].Value);
                        }
                        catch
                        {
                        }
                    }
                    break;
                case cConst.FT_EDITSTRING:
                case cConst.FT_EDITBIN:
                    {
                        // String and binary editors send the text unchanged, so binary content
                        // stays in its text form here.
                        bstr = cMain.Command.Value[valueId].Value;
                    }
                    break;
                case cConst.FT_EDITDATETIME:
                    {
                        try
                        {
                            // Free-text dates that fail to parse fall back to 2001-01-01 00:00:00.
                            dt2001 = DateTime.Parse(cMain.Command.Value[valueId].Value);
                        }
                        catch
                        {
                        }
                        dt.Year = (ushort)dt2001.Year;
                        dt.Month = (ushort)dt2001.Month;
                        dt.Day = (ushort)dt2001.Day;
                        dt.Hour = (ushort)dt2001.Hour;
                        dt.Min = (ushort)dt2001.Minute;
                        dt.Sec = (ushort)dt2001.Second;
                        dt.MSec = (ushort)dt2001.Millisecond;
                    }
                    break;
                case cConst.FT_EXTEDIT:
                    {
                        // Extended editors store one character per editor item, where "+" selects
                        // that item. The array holds one element per item. Each element starts at
                        // the parsed MinLimit, and each selected item gets its own parsed Value.
                        // For example, items "1","2","4", MinLimit "0" and stored text "+-+" give
                        // [1,0,4].
                        buffChar = cMain.Command.Value[valueId].Value.ToCharArray();

                        buffByte = new byte[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                        for (int i = 0; i < buffByte.Length; i++)
                        {
                            buffByte[i] = byte.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                        }
                        // If the stored text is shorter than the item list, no selection is
                        // applied. With three items and text "+", the result is [0,0,0] when
                        // MinLimit is "0". These parses are outside any try, so bad MinLimit or
                        // item text throws.
                        if (buffChar.Length >= buffByte.Length)
                        {
                            for (int i = 0; i < buffByte.Length; i++)
                            {
                                if (buffChar[i] == '+')
                                {
                                    buffByte[i] = byte.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                                }
                            }
                        }
                    }
                    break;
                case cConst.FT_EXTEDITNUMBER:
                    {
                        buffChar = cMain.Command.Value[valueId].Value.ToCharArray();

                        buffLong = new long[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                        for (int i = 0; i < buffLong.Length; i++)
                        {
                            // Same selection rule as the byte editor, with each element parsed as
                            // a long.
                            buffLong[i] = long.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                        }
                        if (buffChar.Length >= buffLong.Length)
                        {
                            for (int i = 0; i < buffLong.Length; i++)
                            {
                                if (buffChar[i] == '+')
                                {
                                    buffLong[i] = long.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                                }
                            }
                        }
                    }
                    break;
                case cConst.FT_EXTEDITFLOAT:
                    {
                        buffChar = cMain.Command.Value[valueId].Value.ToCharArray();

                        buffDouble = new double[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                        for (int i = 0; i < buffDouble.Length; i++)
                        {
                            // Same selection rule with doubles. Parsing follows the current
                            // culture.
                            buffDouble[i] = double.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                        }
                        if (buffChar.Length >= buffDouble.Length)
                        {
                            for (int i = 0; i < buffDouble.Length; i++)
                            {
                                if (buffChar[i] == '+')
                                {
                                    buffDouble[i] = double.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                                }
                            }
                        }
                    }
                    break;
                case cConst.FT_EXTEDITDATETIME:
                    {
                        buffChar = cMain.Command.Value[valueId].Value.ToCharArray();

                        buffDate = new DateTime[cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length];
                        for (int i = 0; i < buffDate.Length; i++)
                        {
                            // Same selection rule with dates. The elements are split into DATETIME
                            // fields only in the second switch.
                            buffDate[i] = DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].MinLimit);
                        }
                        if (buffChar.Length >= buffDate.Length)
                        {
                            for (int i = 0; i < buffDate.Length; i++)
                            {
                                if (buffChar[i] == '+')
                                {
                                    buffDate[i] = DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item[i].Value);
                                }
                            }
                        }
                    }
                    break;
            }

            // Выделение памяти и заполнение массива в зависимости от типа
            switch (cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].EditorType)
            {
                case cConst.FT_CHECKBOX:
                case cConst.FT_COMBOLIST:
                case cConst.FT_EDITNUMBER:
                    {
                        // Integer editors are sent as one 64-bit value, so VSize is 8 bytes.
                        valueWrite.VType = cConst.VT_INT64;
                        valueWrite.VSize = System.Runtime.InteropServices.Marshal.SizeOf(b8);
                        // StringToBSTR over VSize NUL characters allocates 2 × VSize bytes of
                        // UTF-16 storage. That is more than the VSize bytes written, so the byte
                        // writes below stay inside the allocation.
                        buffString = new string((char)0, valueWrite.VSize);
                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(buffString);
                        unsafe
                        {
                            for (int i = 0; i < System.Runtime.InteropServices.Marshal.SizeOf(b8); i++)
                            {
                                // Copies the long byte by byte in the machine's in-memory order,
                                // least significant byte first on little-endian hardware, so 1 is
                                // written as 01 00 00 00 00 00 00 00.
                                System.Runtime.InteropServices.Marshal.WriteByte(valueWrite.VBuffer, i, ((byte*)&b8)[i]);
                            }
                        }
                    }
                    break;
                case cConst.FT_COMBOLISTFLOAT:
                case cConst.FT_EDITFLOAT:
                    {
                        // Floats are sent as one 8-byte IEEE double, copied byte by byte the same
                        // way as the integer.
                        valueWrite.VType = cConst.VT_DOUBLE;
                        valueWrite.VSize = System.Runtime.InteropServices.Marshal.SizeOf(b8float);
                        buffString = new string((char)0, valueWrite.VSize);
                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(buffString);
                        unsafe
                        {
                            for (int i = 0; i < System.Runtime.InteropServices.Marshal.SizeOf(b8float); i++)
                            {
                                System.Runtime.InteropServices.Marshal.WriteByte(valueWrite.VBuffer, i, ((byte*)&b8float)[i]);
                            }
                        }
                    }
                    break;
                case cConst.FT_COMBOEDIT:
                case cConst.FT_EDITSTRING:
                case cConst.FT_EDITBIN:
                    {
                        valueWrite.VType = cConst.VT_STRING;
                        // VSize is the byte length of the UTF-16 text, 2 per char, so "abc" gives
                        // 6. The BSTR itself holds the string.
                        valueWrite.VSize = bstr.Length * 2;
                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(bstr);
                    }
                    break;
                case cConst.FT_COMBODATETIME:
                case cConst.FT_EDITDATETIME:
                    {
                        valueWrite.VType = cConst.VT_DATETIME;
                        // VSize follows the managed marshalled size of the DATETIME struct, and
                        // the struct's in-memory bytes are copied one by one.
                        valueWrite.VSize = System.Runtime.InteropServices.Marshal.SizeOf(dt);
                        buffString = new string((char)0, valueWrite.VSize);
                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(buffString);
                        unsafe
                        {
                            for (int i = 0; i < System.Runtime.InteropServices.Marshal.SizeOf(dt); i++)
                            {
                                System.Runtime.InteropServices.Marshal.WriteByte(valueWrite.VBuffer, i, ((byte*)&dt)[i]);
                            }
                        }
                    }
                    break;
                case cConst.FT_EXTEDIT:
                    {
                        // All extended editors report VT_EXTBYTE. VSize gives the total byte
                        // count, item count × element size, so the receiving side must know the
                        // element type from the editor. For the byte editor the size is one byte
                        // per item.
                        valueWrite.VType = cConst.VT_EXTBYTE;
                        valueWrite.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * System.Runtime.InteropServices.Marshal.SizeOf(b);
                        buffString = new string((char)0, valueWrite.VSize);

                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(buffString);

                        for (int i = 0; i < buffByte.Length; i++)
                        {
                            System.Runtime.InteropServices.Marshal.WriteByte(
                                valueWrite.VBuffer,
                                i,
                                buffByte[i]);
                        }
                    }
                    break;
                case cConst.FT_EXTEDITNUMBER:
                    {
                        valueWrite.VType = cConst.VT_EXTBYTE;
                        // Each long fills an 8-byte slot at offset i × 8. With two items, VSize is
                        // 16 and the second value occupies bytes 8 to 15.
                        valueWrite.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * System.Runtime.InteropServices.Marshal.SizeOf(b8);
                        buffString = new string((char)0, valueWrite.VSize);

                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(buffString);

                        for (int i = 0; i < buffLong.Length; i++)
                        {
                            b8 = buffLong[i];
                            for (int j = 0; j < System.Runtime.InteropServices.Marshal.SizeOf(b8); j++)
                            {
                                unsafe
                                {
                                    System.Runtime.InteropServices.Marshal.WriteByte(
                                        valueWrite.VBuffer,
                                        i * System.Runtime.InteropServices.Marshal.SizeOf(b8) + j,
                                        ((byte*)&b8)[j]);
                                }
                            }
                        }
                    }
                    break;
                case cConst.FT_EXTEDITFLOAT:
                    {
                        valueWrite.VType = cConst.VT_EXTBYTE;
                        // Doubles use the same 8-byte slot layout as the extended number editor.
                        valueWrite.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * System.Runtime.InteropServices.Marshal.SizeOf(b8float);
                        buffString = new string((char)0, valueWrite.VSize);

                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(buffString);

                        for (int i = 0; i < buffDouble.Length; i++)
                        {
                            b8float = buffDouble[i];
                            for (int j = 0; j < System.Runtime.InteropServices.Marshal.SizeOf(b8float); j++)
                            {
                                unsafe
                                {
                                    System.Runtime.InteropServices.Marshal.WriteByte(
                                        valueWrite.VBuffer,
                                        i * System.Runtime.InteropServices.Marshal.SizeOf(b8float) + j,
                                        ((byte*)&b8float)[j]);
                                }
                            }
                        }
                    }
                    break;
                case cConst.FT_EXTEDITDATETIME:
                    {
                        valueWrite.VType = cConst.VT_EXTBYTE;
                        // One DATETIME-sized slot per item. dt is reused as scratch space, and
                        // each element is converted into it before its bytes are copied to offset
                        // i × SizeOf(dt).
                        valueWrite.VSize = cMain.CommandEditor[cMain.Command.Value[valueId].EditorID].Item.Length * System.Runtime.InteropServices.Marshal.SizeOf(dt);
                        buffString = new string((char)0, valueWrite.VSize);

                        valueWrite.VBuffer = System.Runtime.InteropServices.Marshal.StringToBSTR(buffString);

                        for (int i = 0; i < buffDate.Length; i++)
                        {
                            dt.Year = (ushort)buffDate[i].Year;
                            dt.Month = (ushort)buffDate[i].Month;
                            dt.Day = (ushort)buffDate[i].Day;
                            dt.Hour = (ushort)buffDate[i].Hour;
                            dt.Min = (ushort)buffDate[i].Minute;
                            dt.Sec = (ushort)buffDate[i].Second;
                            dt.MSec = (ushort)buffDate[i].Millisecond;
                            for (int j = 0; j < System.Runtime.InteropServices.Marshal.SizeOf(dt); j++)
                            {
                                unsafe
                                {
                                    System.Runtime.InteropServices.Marshal.WriteByte(
                                        valueWrite.VBuffer,
                                        i * System.Runtime.InteropServices.Marshal.SizeOf(dt) + j,
                                        ((byte*)&dt)[j]);
                                }
                            }
                        }
                    }
                    break;
            }

            // Returned by value. The BSTR pointer inside it is the only reference to the
            // allocation, so it must be freed exactly once.
            return valueWrite;
        }

        /// <summary>
        /// Sends the shared cMain.Command with all its values to device deviceId over session and
        /// returns the DLL result, where 0 means success. One EXT_VALUE is built per value, in
        /// index order, and each value's ValueID is its index.
        /// </summary>
        public static int ExecuteCommand(cSetting.SESSION session, int deviceId)
        {
            int res = 0;
            uint count = 0;
            cMain.EXT_VALUE tmpValueWrite;
            // An array of COMMAND_VALUE structs that the native call reads through a pointer.
            // count carries the same length.
            cSetting.COMMAND_VALUE[] CommandValue = new cSetting.COMMAND_VALUE[cMain.Command.Value.Length];

            count = (uint)cMain.Command.Value.Length;

            for (int i = 0; i < cMain.Command.Value.Length; i++)
            {
                tmpValueWrite = WriteCommandValueToBuffer(i);

                // ValueID is the value's position in cMain.Command.Value, so the DLL matches
                // values by index and not by any ID of their own.
                CommandValue[i].ValueID = i;
                CommandValue[i].VType = tmpValueWrite.VType;
                CommandValue[i].VSize = (uint)tmpValueWrite.VSize;
                CommandValue[i].VBuffer = tmpValueWrite.VBuffer;
            }

            unsafe
            {
                // fixed pins the array so the pointer passed to the DLL stays valid for the whole
                // call. Each element's VBuffer points to unmanaged BSTR memory, which the garbage
                // collector does not move.
                fixed (cSetting.COMMAND_VALUE* ptr = CommandValue)
                {
                    // The command is identified by cMain.Command.ID. The device index is the
                    // moduleId that ExecuteDeviceRequest looked up.
                    res = cSetting.DeviceExecuteCommand(session, deviceId, cMain.Command.ID, ptr, count);
                }
            }

            if (res == 0)
            {
                // The execution time is recorded only on a 0 result, so a failed attempt keeps the
                // previous timestamp.
                cMain.Command.ExecuteDT = DateTime.Now;
            }

            // Освобождение памяти
            for (int iter = 0; iter < CommandValue.Length; iter++)
            {
                // The buffers are freed after the call returns, whatever the result. Freeing them
                // earlier would leave the pointers in CommandValue dangling during the call.
                System.Runtime.InteropServices.Marshal.FreeBSTR(CommandValue[iter].VBuffer);
            }

            // Adds one progress step for the finished command, after the buffers are released.
            AddToProgressDlg(1, false);

            // The DLL result is returned unchanged and becomes errorCode in ExecuteDeviceRequest.
            return res;
        }

        #endregion
    }
}
