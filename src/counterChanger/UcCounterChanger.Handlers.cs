/*
 * Event handlers for a control that reads the measurement-channel counter list from a device
 * chosen in a tree, lets the user enter new addresses and serial numbers, and writes the changed
 * channels back. A read switches to the device's module, channel and protocol, loads its
 * configuration into Config, and fills _listDataSource through FillCounterTable. A write picks the
 * rows whose new address differs from the old one, resets the matching parameters in Config and
 * marks them with State 1, checks them in CountersToUploadCorrect, and then passes them to
 * FApplyCounters. A read must come before a write: selecting a node, a channel change made in the
 * settings dialog, or a declined apply all empty the table. ModuleType, set by the read, chooses
 * the column layout for both filling and writing.
 */
namespace counterChanger
{
    using AdminTools;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Views.Grid;
    using counterChanger;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    public partial class UcCounterChanger : UserControl
    {
        /// <summary>
        /// Builds a new row list from cMain.tmpConfig. When there are no parameters or the last
        /// exchange failed, _listDataSource is replaced by an empty list but the grid is not
        /// rebound and its columns are not set up.
        /// </summary>
        private void FillCounterTable()
        {
            _listDataSource = new BindingList<Counters>();
            if (cMain.tmpConfig.Group[0].Parameter.Length > 0 && ExchangeStatusNoError)
            {
                Counters.fillCounterStatusList();
                // Each device type keeps its fields in different value slots of a parameter, so
                // each case picks its own indexes. A module name with no matching case adds no
                // rows, but the empty list is still bound to the grid.
                switch (dUSPDS[ModuleType].Name)
                {
                    case UspdNames.USPD805M:
                        {
                            Counters.fillCounterTypeList(dUSPDS[ModuleType].CountersField);
                            for (var i = 0; i < cMain.tmpConfig.Group[0].Parameter.Length; i++)
                            {
                                // Stops at the depth set in numDepth; with a depth of 10,
                                // parameters 0 to 9 become rows with ids 1 to 10.
                                if (CheckDepthAndStop(i)) break;
                                int intQueriesMonth;
                                // Slot 5 must parse as an integer or the parameter gets no row.
                                // Its id is still i + 1, so Colid - 1 always points back to the
                                // parameter's index. The number is shown one higher; "0" is shown
                                // as "1".
                                if (int.TryParse(cMain.tmpConfig.Group[0].Parameter[i].Value[5].Value.ToString(), out intQueriesMonth))
                                {
                                    intQueriesMonth++;
                                    _listDataSource.Add(new Counters(i + 1, cMain.tmpConfig.Group[0].Parameter[i].Value[1].Value.ToString(),
                                        cMain.tmpConfig.Group[0].Parameter[i].Value[4].Value.ToString(), "", "",
                                        intQueriesMonth.ToString(), cMain.tmpConfig.Group[0].Parameter[i].Value[2].Value.ToString(),
                                        cMain.tmpConfig.Group[0].Parameter[i].Value[0].Value.ToString()));
                                }
                            }
                            break;
                        }
                    // Same row shape as above, but the count comes from slot 8 and the other
                    // fields from slots 2, 4, 3 and 0.
                    case UspdNames.USPD805:
                        Counters.fillCounterTypeList(dUSPDS[ModuleType].CountersField);
                        for (var i = 0; i < cMain.tmpConfig.Group[0].Parameter.Length; i++)
                        {
                            if (CheckDepthAndStop(i)) break;
                            int intQueriesMonth;
                            if (int.TryParse(cMain.tmpConfig.Group[0].Parameter[i].Value[8].Value.ToString(), out intQueriesMonth))
                            {
                                intQueriesMonth++;
                                _listDataSource.Add(new Counters(i + 1, cMain.tmpConfig.Group[0].Parameter[i].Value[2].Value.ToString(),
                                    cMain.tmpConfig.Group[0].Parameter[i].Value[4].Value.ToString(), "", "",
                                    intQueriesMonth.ToString(), cMain.tmpConfig.Group[0].Parameter[i].Value[3].Value.ToString(),
                                    cMain.tmpConfig.Group[0].Parameter[i].Value[0].Value.ToString()));
                            }
                        }
                        break;
                    // Reads the same slots as the previous case.
                    case UspdNames.uspd164_01m_un:
                        Counters.fillCounterTypeList(dUSPDS[ModuleType].CountersField);
                        for (var i = 0; i < cMain.tmpConfig.Group[0].Parameter.Length; i++)
                        {
                            if (CheckDepthAndStop(i)) break;
                            int intQueriesMonth;
                            if (int.TryParse(cMain.tmpConfig.Group[0].Parameter[i].Value[8].Value.ToString(), out intQueriesMonth))
                            {
                                intQueriesMonth++;
                                _listDataSource.Add(new Counters(i + 1, cMain.tmpConfig.Group[0].Parameter[i].Value[2].Value.ToString(),
                                    cMain.tmpConfig.Group[0].Parameter[i].Value[4].Value.ToString(), "", "",
                                    intQueriesMonth.ToString(), cMain.tmpConfig.Group[0].Parameter[i].Value[3].Value.ToString(),
                                    cMain.tmpConfig.Group[0].Parameter[i].Value[0].Value.ToString()));
                            }
                        }
                        break;
                }

                dgvCounters.DataSource = _listDataSource;
                // Only columns 3 and 4 stay editable; columns 0–2 and 5–7 are set read-only.
                gridView1.Columns[0].OptionsColumn.ReadOnly = true;
                gridView1.Columns[1].OptionsColumn.ReadOnly = true;
                gridView1.Columns[2].OptionsColumn.ReadOnly = true;
                gridView1.Columns[0].OptionsColumn.ReadOnly = true;
                gridView1.Columns[5].OptionsColumn.ReadOnly = true;
                gridView1.Columns[6].OptionsColumn.ReadOnly = true;
                gridView1.Columns[7].OptionsColumn.ReadOnly = true;
                gridView1.Columns[8].Visible = false; //hide param id

                // Column 3 gets an editor that accepts at most 20 characters, and column 4 one
                // that accepts at most 16.
                var colnewaddress = new RepositoryItemTextEdit();
                var newsn = new RepositoryItemTextEdit();
                colnewaddress.MaxLength = 16;
                newsn.MaxLength = 20;
                gridView1.Columns[3].ColumnEdit = newsn;
                gridView1.Columns[4].ColumnEdit = colnewaddress;
            }
        }

        private bool CheckDepthAndStop(int i)
        {
            // Returns true once the index reaches the numDepth value, which ends the loop that
            // calls it.
            if (i < numDepth.Value) return false;
            else return true;
        }

        /// <summary>
        /// Adds a device to the object selected in the tree and reloads the tree. Device nodes
        /// carry "object,device" tags, which fail int.TryParse, so only an object node passes this
        /// check.
        /// </summary>
        private void AddUspd(int moduleIdx, int versionIdx, string caption)
        {
            int iObjIdx;
            if ((trvDevices.SelectedNode != null) && int.TryParse(trvDevices.SelectedNode.Tag.ToString(), out iObjIdx))
            {
                var sModuleName = string.Empty;
                var sVersion = string.Empty;
                // Only users of type 2 or higher may add a device; others get the access error,
                // and the tree is still reloaded.
                if (cMain.User.Type >= 2)
                {
                    sModuleName = cSetting.DeviceDllList[moduleIdx].ModuleName;
                    // A negative version index stores a placeholder string instead of a version
                    // description.
                    if (versionIdx >= 0)
                    {
                        sVersion = cSetting.DeviceDllList[moduleIdx].Device[versionIdx].Desc;
                    }
                    else
                    {
                        sVersion = "__________";
                    }
                    cGroup.AddNewDevice(iObjIdx, sModuleName, sVersion, caption);
                }
                else
                {
                    MessageBox.Show(cConst.ACCESS_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
                // The tree is cleared and rebuilt from cGroup.Network, so the previous selection
                // is lost.
                trvDevices.Nodes.Clear();
                LoadNetwork(cGroup.Network);
            }
            else
            {
                MessageBox.Show("Для добавления устройства нужно выбрать объект", "Внимание");
            }
        }

        /// <summary>
        /// Clears the tree before the permission check, then rebuilds it whether or not an object
        /// was added.
        /// </summary>
        private void AddObject()
        {
            trvDevices.Nodes.Clear();
            if (cMain.User.Type >= 2)
            {
                if (cGroup.AddNewObject(cConst.NETWORK_OBJECT_CAP))
                {
                }
            }
            else
            {
                MessageBox.Show(cConst.ACCESS_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            LoadNetwork(cGroup.Network);
        }

        /// <summary>
        /// Opens the settings dialog for the selected device. When the user confirms, it applies
        /// the device settings again and updates the node caption.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            if (!NodeSelected()) return;

            ResetDeviceModuleSetting();
            var iObjIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[0]);
            var iDeviceIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[1]);

            SetDeviceActive(iObjIdx, iDeviceIdx);
            // The channel in use before the first dialog on this device is recorded. Dispose writes
            // these recorded channels back to the devices.
            int commChanIdBefDialog = cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].CommChanID;
            var tmpChangedDev = new ChangedDevices {Channel = commChanIdBefDialog, ObjectIndex = iObjIdx, DeviceIndex = iDeviceIdx};
            // Only the first opening for a device is recorded, so later dialogs on it do not
            // overwrite the original channel.
            if (!_changedDevices.Exists(d => d.ObjectIndex == iObjIdx && d.DeviceIndex == iDeviceIdx))
                _changedDevices.Add(tmpChangedDev);
            var fSettings = new FSetting(iObjIdx, iDeviceIdx);
            fSettings.DialogResult = DialogResult.Cancel;
            var dialogResult = fSettings.ShowDialog(this);
            fSettings.Dispose();
            if (dialogResult == DialogResult.OK)
            {
                ResetDeviceModuleSetting();
                SetDeviceActive(iObjIdx, iDeviceIdx);
                trvDevices.SelectedNode.Text = cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].Caption;
                // After a channel change the read rows no longer match the device, so the table is
                // emptied and Write reports that there is no data until the next read.
                if (cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].CommChanID != commChanIdBefDialog)
                {
                    if (_listDataSource != null) _listDataSource.Clear();
                }
            }

        }


        /// <summary>
        /// Loads the command structure for the active module and version, then runs action 0, whose
        /// result is ignored, and action 3. It returns true only if action 3 succeeds, after a 5000
        /// ms pause.
        /// </summary>
        public bool Action_Confirm()
        {
            cMain.RequestCount = 0;

            var iObjIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[0]);
            var iDeviceIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[1]);


            // LoadCommandStruct returns 0 on success; any other value ends the method with false
            // before any action runs.
            if (cMain.LoadCommandStruct(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID,
                                  0) == 0)
            {
                cMain.LoadCommandFromFile(DeviceDesc.UniqueKey);
            }
            else
            {
                return false;
            }
            cMain.Command.Value[0].Value = "0";
            cMain.Command.Value[0].EditorID = 0;
            cMain.Command.Value[0].CaptionID = 0x0A000071;
            ExecuteInterfaceAction(0, -1, 0);

            //пытаемся подтвердить все аварии
            if (ExecuteInterfaceAction(3, 0, 0))
            {
                // The thread blocks here, and with it the user interface if this runs on the UI
                // thread.
                System.Threading.Thread.Sleep(5000);
                return true;
            }
            return false;

        }

        /// <summary>
        /// Turns edited rows into a write request for the selected device. Config is changed in
        /// place before validation, so the saved states are the only thing that gets undone on
        /// failure.
        /// </summary>
        private void btnWriteToUSPD_Click(object sender, EventArgs e)
        {
            if (!NodeSelected()) return;
            if (_listDataSource != null && _listDataSource.Count > 0)
            {
                var dataToUpload = new BindingList<Counters>();
                var iObjIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[0]);
                var iDeviceIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[1]);
                // A snapshot of every parameter's State, used to restore them if validation fails.
                var states = Array.ConvertAll(Config.Group[0].Parameter, parameter => parameter.State);

                //Формируем лист для записи на УСПД
                switch (dUSPDS[ModuleType].Name)
                {
                    case UspdNames.USPD805:
                        {
                            for (var i = 0; i < _listDataSource.Count; i++)
                            {
                                // Only rows with a non-empty new address that differs exactly from
                                // the old one are written. This comparison keeps leading zeros,
                                // unlike the duplicate check. The parameter of the row's channel (Colid
                                // - 1) is reset and marked with State = 1 for writing.
                                if (_listDataSource[i].Colnewaddress != "")
                                {
                                    // For example, channel 3 with old address "17" and new address
                                    // "0017" is still written, because this comparison is exact,
                                    // and parameter 2 is marked.
                                    if (_listDataSource[i].Colnewaddress != _listDataSource[i].Cololdaddress)
                                    {
                                        dataToUpload.Add(_listDataSource[i]);
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[4].Value = ""; // очищаем serialnumber на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[2].Value = ""; // очищаем tagnumber на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[1].Value = "0";// очищаем addrready на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].State = 1;
                                    }
                                }
                            }
                            break;
                        }
                    // Same as the previous case, but slot 7 is also set to "-".
                    case UspdNames.uspd164_01m_un:
                        {
                            for (var i = 0; i < _listDataSource.Count; i++)
                            {
                                if (_listDataSource[i].Colnewaddress != "")
                                {
                                    if (_listDataSource[i].Colnewaddress != _listDataSource[i].Cololdaddress)
                                    {
                                        dataToUpload.Add(_listDataSource[i]);
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[4].Value = ""; // очищаем serialnumber на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[2].Value = ""; // очищаем tagnumber на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[1].Value = "0";// очищаем addrready на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[7].Value = "-";// очищаем MC на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].State = 1;
                                    }
                                }
                            }
                            break;
                        }
                    // This device type clears only slots 4 and 1, and sets slot 1 to an empty
                    // string rather than "0".
                    case UspdNames.USPD805M:
                        {
                            for (var i = 0; i < _listDataSource.Count; i++)
                            {
                                if (_listDataSource[i].Colnewaddress != "")
                                {
                                    if (_listDataSource[i].Colnewaddress != _listDataSource[i].Cololdaddress)
                                    {
                                        dataToUpload.Add(_listDataSource[i]);
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[4].Value = ""; // очищаем serialnumber на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].Value[1].Value = "";// очищаем серийный номер на УСПД для записи
                                        Config.Group[0].Parameter[_listDataSource[i].Colid - 1].State = 1;
                                    }
                                }
                            }
                            break;
                        }
                }

                // The reset parameter values are already set in Config before this check. When it
                // fails, the parameters get their states back, so a later write sends none of them.
                if (!CountersToUploadCorrect(dataToUpload))
                {
                    for (var i = 0; i < states.Length; i++) Config.Group[0].Parameter[i].State = states[i];
                }
                else
                {
                    // ParentControl points at the apply dialog only while it is shown and is set
                    // back to this control afterwards.
                    var fApply = new FApplyCounters(dataToUpload, iObjIdx, iDeviceIdx);
                    ParentControl = fApply;
                    var applyResult = fApply.ShowDialog();
                    fApply.Dispose();
                    ParentControl = this;
                    if (applyResult == DialogResult.Yes)
                    {
                        for (var i = 0; i < dataToUpload.Count; i++)
                        {
                            //очищаем ячейки с нолым адресом и перемещаем измененные данные в ячейку со старыми адресами
                            var tmpId = _listDataSource.IndexOf(dataToUpload[i]);
                            // The written values become the old values and the input cells are
                            // cleared, so a second click finds no changed rows.
                            _listDataSource[tmpId].Cololdaddress = _listDataSource[tmpId].Colnewaddress;
                            _listDataSource[tmpId].Cololdsn = _listDataSource[tmpId].Colnewsn;
                            _listDataSource[tmpId].Colnewaddress = "";
                            _listDataSource[tmpId].Colnewsn = "";
                        }
                        gridView1.RefreshData();
                        MessageBox.Show("Операция замены СЦИ в УСПД произведена. Для проверки новой конфигурации УСПД, через 2-5 минут произведите повторное считывание списка СЦИ", @"Внимание");
                    }
                    else
                    {
                        // Any result other than Yes empties the whole table, so the device must be
                        // read again before another attempt.
                        _listDataSource.Clear();
                        MessageBox.Show("Операция замены СЦИ в УСПД не произведена.", @"Внимание");
                    }
                }
            }
            else
            {
                MessageBox.Show("Нет данных для замены.", @"Внимание");
            }
        }

        /// <summary>
        /// Validates a planned write against the whole table. An empty plan fails, as does any
        /// changed channel with type "0", and any new address that would then appear on more than
        /// one channel.
        /// </summary>
        private bool CountersToUploadCorrect(BindingList<Counters> counters)
        {
            if (counters.Count <= 0)
            {
                MessageBox.Show("Нет измененных данных. Процедура замены не имеет смысла.", @"Внимание");
                return false;
            }

            //копируем таблицу с СЦИ, чтобы проверить корректность данных, включая замену счетчиков без указания типа
            var tmpCounters = new Dictionary<int, Counters>();
            foreach (var counter in _listDataSource)
            {
                var cntr = new Counters(counter);
                tmpCounters.Add(cntr.Colid, cntr);
            }
            // The copy now shows the address layout after the write: each changed channel already
            // holds its new address as its old one.
            foreach (var counter in counters)
            {
                tmpCounters[counter.Colid].Cololdaddress = counter.Colnewaddress;
            }

            //проверяем корректность данных, включая замену счетчиков без указания типа
            foreach (var counter in counters)
            {
                if (counter.ColTypeInt == "0")
                {
                    MessageBox.Show(string.Format("В канале измерения {0} тип заменяемого счетчика не указан. Невозможно начать процедуру замены. Внесите исправления.", counter.Colid), @"Внимание");
                    return false;
                }
                // The changed row itself always matches once, so a second match means another
                // channel has the same address. Leading zeros are ignored: if channel 2 gets
                // "0042" and channel 5 still has "42", the count reaches 2 and the write is
                // refused. Two changed rows that both get "17" are refused in the same way.
                var i = 0;
                foreach (var scounter in tmpCounters.Values)
                {
                    if (scounter.Cololdaddress.TrimStart('0') == counter.Colnewaddress.TrimStart('0'))
                    {
                        i++;
                        if (i > 1)
                        {
                            MessageBox.Show(string.Format("Счетчик с адресом {0} уже настроен. Невозможно начать процедуру замены. Внесите исправления.", counter.Colnewaddress), @"Внимание");
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private bool NodeSelected()
        {
            if (trvDevices.SelectedNode == null)
            {
                MessageBox.Show("Не выбрано устройство в дереве устройств.", @"Внимание");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the selected device's configuration and fills the table. The close button on the
        /// parent form is disabled during the read and re-enabled in finally, even on an exception.
        /// </summary>
        private void btnReadFromUSPD_Click(object sender, EventArgs e)
        {
            if (!NodeSelected()) return;

            if (_listDataSource != null)
            {
                _listDataSource.Clear();
            }

            try
            {
                cMain.RequestCount = 0;
                // Looks up a direct child of the parent form by name; if none exists, the cast
                // yields null and the button step is skipped.
                var btnClose = ParentForm.Controls["btnClose"] as Button;
                if (btnClose != null)
                {
                    btnClose.Enabled = false;
                }


                var iObjIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[0]);
                var iDeviceIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[1]);

                string sStandartPassword;
                string sStandartUser;
                uint uiStandartTimeout;
                // Takes a snapshot of the credentials and timeout from either the global session
                // or the device, depending on UseSessionParam.
                if (!cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].UseSessionParam)
                {
                    sStandartUser = cMain.SessionParam.UserName;
                    sStandartPassword = cMain.SessionParam.UserPass;
                    uiStandartTimeout = cMain.SessionParam.TimeOut;
                }
                else
                {
                    uiStandartTimeout = cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].SessionTimeOut;
                    sStandartUser = cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].UserName;
                    sStandartPassword = cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].UserPass;
                }


                // ModuleType is set here and later serves as the key into dUSPDS for filling the
                // table and for writing.
                var iModuleIdx = cGroup.GetDeviceModuleIdx(iObjIdx, iDeviceIdx);
                ModuleType = iModuleIdx;
                var iVersionIdx = cGroup.GetDeviceVersionIdx(iModuleIdx, iObjIdx, iDeviceIdx);

                SetDeviceActive(iObjIdx, iDeviceIdx);
                // No module counts as loaded (-1), so the device's module DLL is loaded for every
                // read.
                if (ChangeActiveDevice(iModuleIdx, -1))
                {
                    cGroup.ActiveModule.ObjectIndex = iObjIdx;
                    cGroup.ActiveModule.DeviceIndex = iDeviceIdx;
                    cGroup.ActiveModule.VersionIdx = iVersionIdx;
                }

                // A failed channel or protocol switch leaves the matching id at -1 in
                // ActiveModule.
                _changeResult = ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, -1);
                if (_changeResult.Code != 0)
                {
                    cGroup.ActiveModule.CommChanID = -1;
                }
                _changeResult = ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, -1);
                if (_changeResult.Code != 0)
                {
                    cGroup.ActiveModule.ProtocolID = -1;
                }
                // Writes the snapshot back to where it was taken, so the values from before the
                // channel and protocol switches replace whatever those switches left there.
                if (!cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].UseSessionParam)
                {
                    cMain.SessionParam.UserName = sStandartUser;
                    cMain.SessionParam.UserPass = sStandartPassword;
                    cMain.SessionParam.TimeOut = uiStandartTimeout;
                }
                else
                {
                    cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].SessionTimeOut = uiStandartTimeout;
                    cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].UserName = sStandartUser;
                    cGroup.Network.Objects[iObjIdx].Devices[iDeviceIdx].UserPass = sStandartPassword;
                }


                // Actions run in order: action 0 first, then the configuration structure is
                // loaded, then action 4 on the type's page. Each step needs both a true result and
                // ExchangeStatusNoError before the next one runs.
                if (ExecuteInterfaceAction(0, -1, 0) && ExchangeStatusNoError)
                {
                    LoadConfigStruct(cSetting.DeviceDllList[iModuleIdx].Device[iVersionIdx].ID, dUSPDS[ModuleType].ConfigId);
                    SetSelectedParamsCount();
                    if (ExecuteInterfaceAction(4, dUSPDS[ModuleType].PageId, 0) && ExchangeStatusNoError)
                    {
                        // Config takes the freshly read configuration that FillCounterTable and
                        // the write handler use.
                        Config = cMain.tmpConfig;
                        FillCounterTable();
                        btnWriteToUSPD.Enabled = true;
                    }
                }
            }
            finally
            {
                // Resets the error flag so the next read or write starts without an earlier
                // failure.
                ExchangeStatusNoError = true;
                var btnClose = ParentForm.Controls["btnClose"] as Button;
                if (btnClose != null)
                {
                    btnClose.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Every selection change clears the device parameters and the table, so rows never belong
        /// to a node other than the selected one.
        /// </summary>
        private void trvDevices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ClearDeviceParameters();
            if (_listDataSource != null) _listDataSource.Clear();
            // A leaf node whose tag contains a comma is a device; anything else is handled as an
            // object.
            if (trvDevices.SelectedNode.Nodes.Count == 0 && trvDevices.SelectedNode.Tag.ToString().Contains(","))//device
            {
                ResetDeviceModuleSetting();
                // Session fields are reset to a timeout of 100 and empty credentials before the
                // device is made active.
                SesTimeout = 100;
                SesUserName = "";
                SesUserPass = "";
                var iObjIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[0]);
                var iDeviceIdx = int.Parse(trvDevices.SelectedNode.Tag.ToString().Split(',')[1]);
                SetDeviceActive(iObjIdx, iDeviceIdx);
                SetDeviceChecked(iObjIdx, iDeviceIdx, true);
                btnReadFromUSPD.Enabled = true;
                btnSettings.Enabled = true;
                // The write button is not enabled here; it only becomes enabled after a read that
                // succeeds.
                cmsItmAddDevice.Visible = false;
            }
            else   //object
            {
                btnReadFromUSPD.Enabled = false;
                btnSettings.Enabled = false;
                // Writing is also disabled for object nodes, and the menu item for adding a device
                // to the object is shown.
                btnWriteToUSPD.Enabled = false;
                cmsItmAddDevice.Visible = true;
            }

        }

        private void cmsItmAddObject_Click(object sender, EventArgs e)
        {
            AddObject();
        }

        private void cmsItmAddUSPD41_Click(object sender, EventArgs e)
        {
            // Adds the first entry in dUSPDS whose module name matches exactly, with version index
            // 1 and the entry's own title. If no entry matches, nothing is added.
            foreach (var t in dUSPDS)
            {
                if (t.Value.ModuleName == "ce805")
                {
                    AddUspd(t.Key, 1, t.Value.Title);
                    return;
                }
            }
        }

        private void cmsItmAddUSPD45_Click(object sender, EventArgs e)
        {
            foreach (var t in dUSPDS)
            {
                if (t.Value.ModuleName == "CE805M")
                {
                    AddUspd(t.Key, 1, t.Value.Title);
                    return;
                }
            }
        }

        /// <summary>
        /// Uses the same module as the previous handler but version index 2 and a fixed caption.
        /// </summary>
        private void уСПДCE805M46ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var t in dUSPDS)
            {
                if (t.Value.ModuleName == "CE805M")
                {
                    AddUspd(t.Key, 2, "CE805M v4.6");
                    return;
                }
            }
        }

        /// <summary>
        /// Version index 1 with a fixed caption instead of the entry's title.
        /// </summary>
        private void уСПД16401МV40bToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var t in dUSPDS)
            {
                if (t.Value.ModuleName == "uspd164_01m_un")
                {
                    AddUspd(t.Key, 1, "УСПД 164-01М v4.0b");
                    return;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Each recorded device gets back the channel it had before the settings dialog.
            // Channel changes made through the dialog therefore do not outlast this control, in
            // the settings file (which each read saves) as in memory.
            RestoreComChannels();
            // Parameters are saved only on a disposing call and only when the settings dialog was
            // opened for at least one device; RestoreComChannels runs on either path.
            if (disposing && _changedDevices.Count > 0) cMain.SaveDeviceParameters();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
