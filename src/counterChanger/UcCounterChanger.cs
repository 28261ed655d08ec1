/*
 * A user control that lists supported devices of a network in a tree and holds static helpers that
 * work on shared state in cGroup and cMain. LoadNetwork fills the tree, and SetDeviceChecked and
 * SetDeviceActive mark one device and copy its settings into cGroup.ActiveModule.
 * ChangeActiveDeviceSetting clears that module, fills it from the module's DeviceSetting entry,
 * then swaps the protocol and channel DLLs through ChangeActiveProtocol and ChangeActiveCommChan.
 * LoadConfigStruct asks the device DLL for its configuration layout and builds the same skeleton
 * twice, in Config and cMain.tmpConfig, so both always have matching shapes.
 */
namespace counterChanger
{
	using AdminTools;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;

	public partial class UcCounterChanger : UserControl
	{
		private Result _changeResult;

		/// <summary>
		/// Data source wrapper type for the counters grid; it is not touched in the methods here.
		/// </summary>
		private BindingList<Counters> _listDataSource;

		/// <summary>
		/// Static, so it is shared by every instance of the control.
		/// </summary>
		public static int ModuleType;

		/// <summary>
		/// Set by LoadNetwork to the network whose objects and devices are shown in the tree.
		/// </summary>
		public cGroup.NETWORK Network;

		/// <summary>
		/// Static and shared by all instances; SetDeviceChecked replaces it with an empty array
		/// whenever it checks a device.
		/// </summary>
		public static DevicePosition[] SelectedDevice;

		private IContainer components;

		private MenuStrip menuStrip1;

		private Button btnWriteToUSPD;

		private TreeView trvDevices;

		private Button btnSettings;

		private Button btnReadFromUSPD;

		private DevExpress.XtraEditors.GridLookUpEdit gridLookUpEdit1;

		private DevExpress.XtraGrid.Views.Grid.GridView gridLookUpEdit1View;

		private DevExpress.XtraGrid.GridControl dgvCounters;

		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;

		private ContextMenuStrip contextMenuStrip1;

		private ToolStripMenuItem cmsItmAddObject;

		private ToolStripMenuItem cmsItmAddDevice;

		private ToolStripMenuItem cmsItmAddUSPD41;

		private ToolStripMenuItem cmsItmAddUSPD45;

		private ToolStripMenuItem уСПДCE805M46ToolStripMenuItem;

		private ToolStripMenuItem уСПД16401МV40bToolStripMenuItem;

		private NumericUpDown numDepth;

		private Label label1;

		/// <summary>
		/// Backing field for CommsDir; it is public, so callers may also set it directly.
		/// </summary>
		public string commsDir = "";

		/// <summary>
		/// Backing field for SettingsDir; public like commsDir.
		/// </summary>
		public string settingsDir = "";

		/// <summary>
		/// Entries restored by RestoreComChannels, each holding an object index, a device index and
		/// a channel ID.
		/// </summary>
		private List<ChangedDevices> _changedDevices = new List<ChangedDevices>();

		public UcCounterChanger()
		{
			// Controls must exist before anything else touches the form, so the designer setup
			// runs first.
			InitializeComponent();
			// The static reference points at the most recently constructed instance, replacing any
			// earlier one.
			UcCounterChanger.ParentControl = this;
			UcCounterChanger.uspdTypesInit();
		}

		/// <summary>
		/// Registers a UspdType for each DeviceDllList entry whose ModuleName is one of the three
		/// supported names, keyed by that entry's index in the list. Because the dictionary is
		/// static and ContainsKey is checked, constructing the control again adds nothing new for
		/// indices already present. The names differ, so each index matches at most one branch; for
		/// example a list whose entry 2 is "CE805M" gets key 2 with ConfigId 6 and CountersField 2.
		/// </summary>
		private static void uspdTypesInit()
		{
			for (int i = 0; i < cSetting.DeviceDllList.Length; i++)
			{
				if (cSetting.DeviceDllList[i].ModuleName == "ce805" && !UcCounterChanger.dUSPDS.ContainsKey(i))
				{
					UcCounterChanger.dUSPDS.Add(i, new UspdType
					{
						ConfigId = 19,
						PageId = 6,
						Name = UspdNames.USPD805,
						ModuleName = "ce805",
						Title = "CE805 v4.1",
						CountersField = 3
					});
				}
				if (cSetting.DeviceDllList[i].ModuleName == "CE805M" && !UcCounterChanger.dUSPDS.ContainsKey(i))
				{
					UcCounterChanger.dUSPDS.Add(i, new UspdType
					{
						ConfigId = 6,
						PageId = 6,
						Name = UspdNames.USPD805M,
						ModuleName = "CE805M",
						Title = "CE805M v4.5",
						CountersField = 2
					});
				}
				if (cSetting.DeviceDllList[i].ModuleName == "uspd164_01m_un" && !UcCounterChanger.dUSPDS.ContainsKey(i))
				{
					UcCounterChanger.dUSPDS.Add(i, new UspdType
					{
						ConfigId = 19,
						PageId = 6,
						Name = UspdNames.uspd164_01m_un,
						ModuleName = "uspd164_01m_un",
						Title = "УСПД 164-01М v4.0b",
						CountersField = 3
					});
				}
			}
		}

		public string CommsDir
		{
			get
			{
				return commsDir;
			}
			set
			{
				commsDir = value;
			}
		}

		public string SettingsDir
		{
			get
			{
				return settingsDir;
			}
			set
			{
				settingsDir = value;
			}
		}

		/// <summary>
		/// Resets Config and cMain.tmpConfig together to an empty state (ID -1, no groups, no
		/// values) and empties ConfigPage, so the two structures never start out of step.
		/// LoadConfigStruct and AllStructInit both call it first.
		/// </summary>
		public static void ConfigStructInit()
		{
			UcCounterChanger.Config.ID = -1;
			cMain.tmpConfig.ID = -1;
			UcCounterChanger.Config.ValueCount = 0uL;
			cMain.tmpConfig.ValueCount = 0uL;
			UcCounterChanger.Config.Group = new cMain.CONFIG_GROUP[0];
			cMain.tmpConfig.Group = new cMain.CONFIG_GROUP[0];
			UcCounterChanger.Config.ExecuteDT = DateTime.MinValue;
			cMain.tmpConfig.ExecuteDT = DateTime.MinValue;
			UcCounterChanger.ConfigPage.ActiveGroup = 0;
			UcCounterChanger.ConfigPage.Group = new cMain.CONFIG_PAGE_GROUP[0];
		}

		/// <summary>
		/// Progress callback: it returns 0 when no request is in progress and 1 otherwise, after
		/// pumping the message queue so the UI stays responsive during the exchange.
		/// </summary>
		public static byte ProcessCallBack(uint executeCount)
		{
			if (cMain.RequestType == 0)
			{
				return 0;
			}
			Application.DoEvents();
			// Journal reads and journal-state clears report no measurable progress, so they pass
			// 0.0.
			if (cMain.RequestType == cConst.REQ_JOUR_READ || cMain.RequestType == cConst.REQ_EXT_JOUR_READ || cMain.RequestType == cConst.REQ_JSTATE_CLEAR)
			{
				AddToProgressDlg(0.0, false);
			}
			else if (cMain.RequestType == cConst.REQ_ARCH_TIME_READ || cMain.RequestType == cConst.REQ_ARCH_TIME_WRITECHECK || cMain.RequestType == cConst.REQ_ARCH_TIME_CLEAR)
			{
				// The cast makes the product a double, so it neither truncates nor overflows as an
				// int. Example: interval 3600, executeCount 6, total 86400 gives 3600*6*100/86400
				// = 25 percent.
				AddToProgressDlg((double)UcCounterChanger.DataIntervalSecondCount * executeCount * 100.0 / UcCounterChanger.DataAllSecondCount, false);
			}
			else
			{
				// Other requests pass the raw execute count through unchanged.
				AddToProgressDlg(executeCount, false);
			}
			return 1;
		}

		/// <summary>
		/// Builds the configuration skeleton for configId by walking groups, parameters and values
		/// through the device DLL, writing each field to Config and cMain.tmpConfig alike. Returns
		/// 0 on success or the first error code met; the cursor is reset to Default on every path.
		/// </summary>
		public static unsafe int LoadConfigStruct(int deviceId, int configId)
		{
			int errorCode = 0;
			cSetting.CONFIG_DESC configDesc = default(cSetting.CONFIG_DESC);
			cSetting.GROUP_DESC groupDesc = default(cSetting.GROUP_DESC);
			cSetting.PARAMETER_DESC parameterDesc = default(cSetting.PARAMETER_DESC);
			// Reinitialisation wipes both structures, so the ID and counter are set again right
			// after it.
			UcCounterChanger.ConfigStructInit();
			UcCounterChanger.Config.ID = configId;
			cMain.tmpConfig.ID = configId;
			UcCounterChanger.Config.ValueCount = 0uL;
			cMain.tmpConfig.ValueCount = 0uL;
			Cursor.Current = Cursors.WaitCursor;
			// The editor list is loaded first; the range check on editor IDs further down depends
			// on cMain.Editor.
			errorCode = LoadConfigEditor(deviceId, UcCounterChanger.Config.ID);
			if (errorCode == 0)
			{
				errorCode = cSetting.DeviceGetConfigDesc(deviceId, UcCounterChanger.Config.ID, &configDesc);
				if (errorCode == 0)
				{
					// All three group arrays are sized from the same GroupCount, so index i refers
					// to the same group in each.
					UcCounterChanger.ConfigPage.Group = new cMain.CONFIG_PAGE_GROUP[configDesc.GroupCount];
					UcCounterChanger.Config.Group = new cMain.CONFIG_GROUP[configDesc.GroupCount];
					cMain.tmpConfig.Group = new cMain.CONFIG_GROUP[configDesc.GroupCount];
					for (int i = 0; i < UcCounterChanger.Config.Group.Length; i++)
					{
						// A failure inside the previous group leaves errorCode set, and this check
						// ends the walk at the start of the next group; later groups are not
						// filled.
						if (errorCode != 0)
						{
							break;
						}
						// Each group gets safe defaults (caption -1, empty arrays) before its
						// description is requested, so a failed request still leaves non-null
						// arrays for that group.
						UcCounterChanger.Config.Group[i].CaptionID = -1;
						cMain.tmpConfig.Group[i].CaptionID = -1;
						UcCounterChanger.Config.Group[i].Parameter = new cMain.CONFIG_PARAMETER[0];
						cMain.tmpConfig.Group[i].Parameter = new cMain.CONFIG_PARAMETER[0];
						UcCounterChanger.Config.Group[i].ValueCaptionID = new int[0];
						cMain.tmpConfig.Group[i].ValueCaptionID = new int[0];
						errorCode = cSetting.DeviceGetGroupDesc(deviceId, UcCounterChanger.Config.ID, i, &groupDesc);
						if (errorCode != 0)
						{
							// Skips to the next iteration, where the check above stops the loop.
							continue;
						}
						UcCounterChanger.Config.Group[i].CaptionID = groupDesc.CaptionID;
						cMain.tmpConfig.Group[i].CaptionID = groupDesc.CaptionID;
						UcCounterChanger.Config.Group[i].Parameter = new cMain.CONFIG_PARAMETER[groupDesc.ParameterCount];
						cMain.tmpConfig.Group[i].Parameter = new cMain.CONFIG_PARAMETER[groupDesc.ParameterCount];
						UcCounterChanger.Config.Group[i].ValueCaptionID = new int[groupDesc.ValueCount];
						cMain.tmpConfig.Group[i].ValueCaptionID = new int[groupDesc.ValueCount];
						int j;
						// The errorCode condition stops the parameter walk at the first failure
						// without touching the remaining parameters.
						for (j = 0; j < UcCounterChanger.Config.Group[i].Parameter.Length && errorCode == 0; j++)
						{
							UcCounterChanger.Config.Group[i].Parameter[j].CaptionID = -1;
							cMain.tmpConfig.Group[i].Parameter[j].CaptionID = -1;
							UcCounterChanger.Config.Group[i].Parameter[j].ParamType = 0;
							cMain.tmpConfig.Group[i].Parameter[j].ParamType = 0;
							UcCounterChanger.Config.Group[i].Parameter[j].Value = new cMain.CONFIG_VALUE[0];
							cMain.tmpConfig.Group[i].Parameter[j].Value = new cMain.CONFIG_VALUE[0];
							errorCode = cSetting.DeviceGetParameterDesc(deviceId, UcCounterChanger.Config.ID, i, j, &parameterDesc);
							if (errorCode != 0)
							{
								continue;
							}
							UcCounterChanger.Config.Group[i].Parameter[j].CaptionID = parameterDesc.CaptionID;
							cMain.tmpConfig.Group[i].Parameter[j].CaptionID = parameterDesc.CaptionID;
							UcCounterChanger.Config.Group[i].Parameter[j].ParamType = parameterDesc.ParamType;
							cMain.tmpConfig.Group[i].Parameter[j].ParamType = parameterDesc.ParamType;
							// Every parameter gets one value slot per value column of its group,
							// so the value grid is rectangular within a group.
							UcCounterChanger.Config.Group[i].Parameter[j].Value = new cMain.CONFIG_VALUE[groupDesc.ValueCount];
							cMain.tmpConfig.Group[i].Parameter[j].Value = new cMain.CONFIG_VALUE[groupDesc.ValueCount];
							for (int k = 0; k < UcCounterChanger.Config.Group[i].Parameter[j].Value.Length && errorCode == 0; k++)
							{
								UcCounterChanger.Config.Group[i].Parameter[j].Value[k].EditorID = -1;
								cMain.tmpConfig.Group[i].Parameter[j].Value[k].EditorID = -1;
								int editorId;
								errorCode = cSetting.DeviceGetValueEditor(deviceId, UcCounterChanger.Config.ID, i, j, k, &editorId);
								if (errorCode != 0)
								{
									continue;
								}
								// The count grows for every value whose editor lookup succeeded,
								// before the range check, so an out-of-range editor is still
								// counted.
								UcCounterChanger.Config.ValueCount++;
								cMain.tmpConfig.ValueCount++;
								// Only editor IDs that index cMain.Editor are stored; anything
								// else leaves EditorID at -1 and sets a fixed negative error code
								// that ends the walk.
								if (editorId >= 0 && editorId < cMain.Editor.Length)
								{
									UcCounterChanger.Config.Group[i].Parameter[j].Value[k].EditorID = editorId;
									cMain.tmpConfig.Group[i].Parameter[j].Value[k].EditorID = editorId;
								}
								else
								{
									errorCode = -2000000000;
								}
							}
						}
						if (errorCode == 0)
						{
							// Sub-group indices are optional: after the first failed request, the
							// remaining parameters keep -1 without further calls.
							for (j = 0; j < UcCounterChanger.Config.Group[i].Parameter.Length; j++)
							{
								int subGroupIndex = -1;
								if (errorCode == 0)
								{
									errorCode = cSetting.DeviceGetParameterSubGroupIndex(deviceId, UcCounterChanger.Config.ID, i, j, &subGroupIndex);
								}
								UcCounterChanger.Config.Group[i].Parameter[j].SubGroup = subGroupIndex;
								cMain.tmpConfig.Group[i].Parameter[j].SubGroup = subGroupIndex;
							}
							// Resetting here means sub-group failures never fail the load.
							errorCode = 0;
						}
						if (errorCode != 0)
						{
							continue;
						}
						j = 0;
						// Loads one caption ID per value column; a failure leaves that entry at 0,
						// stops the loop, and the error carries to the break at the next group.
						while (j < UcCounterChanger.Config.Group[i].ValueCaptionID.Length && errorCode == 0)
						{
							int valueCaptionId;
							errorCode = cSetting.DeviceGetValueDesc(deviceId, UcCounterChanger.Config.ID, i, j, &valueCaptionId);
							if (errorCode == 0)
							{
								UcCounterChanger.Config.Group[i].ValueCaptionID[j] = valueCaptionId;
								cMain.tmpConfig.Group[i].ValueCaptionID[j] = valueCaptionId;
							}
							j++;
						}
					}
				}
			}
			Cursor.Current = Cursors.Default;
			return errorCode;
		}

		/// <summary>
		/// Shows an error prefixed as "object\device - description". When ShowErrors is off nothing
		/// is shown and Yes is returned, so callers asking whether to continue will carry on. With
		/// ContinueQuestion the user's Yes or No is returned; otherwise an OK box is shown and the
		/// result is still Yes.
		/// </summary>
		public static DialogResult ShowExchangeErrorDlg(string ErrDesc, bool ContinueQuestion)
		{
			string message = UcCounterChanger.DeviceDesc.ObjectName + "\\" + UcCounterChanger.DeviceDesc.DeviceName + " - " + ErrDesc;
			if (UcCounterChanger.ShowErrors)
			{
				if (ContinueQuestion)
				{
					message = message + ". " + cConst.CONTINUE_CAPTION;
					return MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				}
				MessageBox.Show(message, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			}
			return DialogResult.Yes;
		}

		/// <summary>
		/// Clears the collected values while keeping the array shapes: 0 targets Config, 1 targets
		/// cMain.tmpConfig, and any other value does nothing. Parameter State goes to 0, every
		/// value to "", and ExecuteDT to MinValue.
		/// </summary>
		public static void ResetConfigStruct(byte structType)
		{
			if (structType == 0)
			{
				for (int i = 0; i < UcCounterChanger.Config.Group.Length; i++)
				{
					for (int j = 0; j < UcCounterChanger.Config.Group[i].Parameter.Length; j++)
					{
						UcCounterChanger.Config.Group[i].Parameter[j].State = 0;
						for (int k = 0; k < UcCounterChanger.Config.Group[i].Parameter[j].Value.Length; k++)
						{
							UcCounterChanger.Config.Group[i].Parameter[j].Value[k].Value = "";
						}
					}
				}
				UcCounterChanger.Config.ExecuteDT = DateTime.MinValue;
			}
			if (structType == 1)
			{
				for (int l = 0; l < cMain.tmpConfig.Group.Length; l++)
				{
					for (int m = 0; m < cMain.tmpConfig.Group[l].Parameter.Length; m++)
					{
						cMain.tmpConfig.Group[l].Parameter[m].State = 0;
						for (int n = 0; n < cMain.tmpConfig.Group[l].Parameter[m].Value.Length; n++)
						{
							cMain.tmpConfig.Group[l].Parameter[m].Value[n].Value = "";
						}
					}
				}
				cMain.tmpConfig.ExecuteDT = DateTime.MinValue;
			}
		}

		public void ReadDataFromUSPD()
		{
			// Runs the read button's Click handler as if the user had pressed it, so reading
			// follows the same path as the UI.
			btnReadFromUSPD.PerformClick();
		}

		public void RestoreComChannels()
		{
			// Entries are applied in list order, so if a device is listed twice its last entry is
			// the one that stays.
			foreach (ChangedDevices changedDevice in _changedDevices)
			{
				// Puts back the channel IDs recorded in _changedDevices, one entry per device.
				cGroup.Network.Objects[changedDevice.ObjectIndex].Devices[changedDevice.DeviceIndex].CommChanID = changedDevice.Channel;
			}
		}

		/// <summary>
		/// Adds one node per network object, tagged with its index, and under it only the devices
		/// whose module and version pair is supported: ce805 with 7_4.1, CE805M with 8_4.5 or
		/// 8_4.6, and uspd164_01m_un with 5_4.0. Existing tree nodes are kept, and an object node
		/// is added even when none of its devices qualify.
		/// </summary>
		public void LoadNetwork(cGroup.NETWORK nt)
		{
			Network = nt;
			for (int i = 0; i < Network.Objects.Length; i++)
			{
				TreeNode objectNode = new TreeNode(Network.Objects[i].Caption);
				for (int j = 0; j < Network.Objects[i].Devices.Length; j++)
				{
					TreeNode deviceNode = new TreeNode(Network.Objects[i].Devices[j].Caption);
					// The tag holds "objectIndex,deviceIndex", for example "2,0" for the first
					// device of the third object.
					deviceNode.Tag = string.Format("{0},{1}", i.ToString(), j.ToString());
					// A ce805 device with any other version falls through to the last branch and
					// is skipped there as well.
					if (Network.Objects[i].Devices[j].ModuleDesc != "ce805" || Network.Objects[i].Devices[j].VersionDesc != "7_4.1")
					{
						if (Network.Objects[i].Devices[j].ModuleDesc == "CE805M")
						{
							string versionDesc = Network.Objects[i].Devices[j].VersionDesc;
							if (!(versionDesc == "8_4.5") && versionDesc != "8_4.6")
							{
								continue;
							}
						}
						else
						{
							if (Network.Objects[i].Devices[j].ModuleDesc != "uspd164_01m_un" || Network.Objects[i].Devices[j].VersionDesc != "5_4.0")
							{
								continue;
							}
						}
					}
					objectNode.Nodes.Add(deviceNode);
				}
				objectNode.Tag = i.ToString();
				trvDevices.Nodes.Add(objectNode);
			}
			trvDevices.ExpandAll();
		}

		/// <summary>
		/// Unchecks every device in the network first, so at most one device is checked afterwards.
		/// Out-of-range indices leave all devices unchecked and return false. Passing Checked false
		/// with valid indices returns true with nothing checked, and any successful call clears
		/// SelectedDevice.
		/// </summary>
		public static bool SetDeviceChecked(int objectIndex, int deviceIndex, bool Checked)
		{
			for (int i = 0; i < cGroup.Network.Objects.Length; i++)
			{
				for (int j = 0; j < cGroup.Network.Objects[i].Devices.Length; j++)
				{
					cGroup.Network.Objects[i].Devices[j].Checked = false;
				}
			}
			if (objectIndex >= 0 && objectIndex < cGroup.Network.Objects.Length)
			{
				if (deviceIndex >= 0 && deviceIndex < cGroup.Network.Objects[objectIndex].Devices.Length)
				{
					cGroup.Network.Objects[objectIndex].Devices[deviceIndex].Checked = Checked;
					UcCounterChanger.SelectedDevice = new DevicePosition[0];
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Copies the chosen device's identity, address, channel, protocol, session and storage
		/// settings into cGroup.ActiveModule. The indices are not range checked, so they must name
		/// an existing device.
		/// </summary>
		public void SetDeviceActive(int objIndex, int devIndex)
		{
			cGroup.ActiveModule.ObjectIndex = objIndex;
			cGroup.ActiveModule.DeviceIndex = devIndex;
			cGroup.ActiveModule.DeviceIdentifier = cGroup.Network.Objects[objIndex].Devices[devIndex].Identifier;
			cGroup.ActiveModule.DeviceAddress = cGroup.Network.Objects[objIndex].Devices[devIndex].Address;
			cGroup.ActiveModule.CommChanID = cGroup.Network.Objects[objIndex].Devices[devIndex].CommChanID;
			cGroup.ActiveModule.ModuleName = cGroup.Network.Objects[objIndex].Devices[devIndex].ModuleDesc;
			cGroup.ActiveModule.ModuleIdx = cGroup.GetDeviceModuleIdx(objIndex, devIndex);
			cGroup.ActiveModule.ProtocolID = cGroup.Network.Objects[objIndex].Devices[devIndex].ProtocolID;
			cGroup.ActiveModule.SessionTimeOut = cGroup.Network.Objects[objIndex].Devices[devIndex].SessionTimeOut;
			cGroup.ActiveModule.UserName = cGroup.Network.Objects[objIndex].Devices[devIndex].UserName;
			cGroup.ActiveModule.UserPass = cGroup.Network.Objects[objIndex].Devices[devIndex].UserPass;
			cGroup.ActiveModule.StorageID = cGroup.Network.Objects[objIndex].Devices[devIndex].StorageID;
		}

		/// <summary>
		/// Puts ActiveModule back to defaults with every ID at -1; ChangeActiveProtocol and
		/// ChangeActiveCommChan treat a negative ID as not set.
		/// </summary>
		private static void ResetDeviceModuleSetting()
		{
			cGroup.ActiveModule.ProtocolID = -1;
			cGroup.ActiveModule.CommChanID = -1;
			cGroup.ActiveModule.StorageID = -1;
			cGroup.ActiveModule.ObjectIndex = -1;
			cGroup.ActiveModule.DeviceIndex = -1;
			cGroup.ActiveModule.ObjectAddress = 0u;
			cGroup.ActiveModule.ObjectIdentifier = "";
			cGroup.ActiveModule.ComputerAddress = 253u;
			cGroup.ActiveModule.DeviceAddress = 0u;
			cGroup.ActiveModule.DeviceIdentifier = "";
			cGroup.ActiveModule.UserName = "";
			cGroup.ActiveModule.UserPass = "";
			cGroup.ActiveModule.SessionTimeOut = 100u;
			cGroup.ActiveModule.ShowObjAddress = true;
			cGroup.ActiveModule.ShowObjIdentifier = true;
			cGroup.ActiveModule.ShowCompAddress = true;
			cGroup.ActiveModule.ShowDevAddress = true;
			cGroup.ActiveModule.ShowDevIdentifier = true;
			cGroup.ActiveModule.ShowUserName = true;
			cGroup.ActiveModule.ShowUserPass = true;
			cGroup.ActiveModule.ShowSessionTimeOut = true;
		}

		/// <summary>
		/// Resets the session, date/time, info, command, config, state, data and journal structures
		/// in one pass, so no data from the previous device remains.
		/// </summary>
		public static void AllStructInit()
		{
			AdminTools.cMain.SessionStructInit();
			AdminTools.cMain.DateTimeStructInit();
			AdminTools.cMain.InfoStructInit();
			AdminTools.cMain.CommandStructInit();
			UcCounterChanger.ConfigStructInit();
			AdminTools.cMain.StateStructInit();
			AdminTools.cMain.DataStructInit();
			AdminTools.cMain.JournalStructInit();
		}

		/// <summary>
		/// Forgets which module and device are active and resets all exchange structures. The
		/// protocol and channel IDs become -1 here, which is why callers must read them beforehand.
		/// </summary>
		public static void ClearDeviceParameters()
		{
			AdminTools.cGroup.ActiveModule.ModuleName = "";
			AdminTools.cGroup.ActiveModule.ModuleIdx = -1;
			AdminTools.cGroup.ActiveModule.VersionIdx = -1;
			AdminTools.cGroup.ActiveModule.ProtocolID = -1;
			AdminTools.cGroup.ActiveModule.CommChanID = -1;
			AdminTools.cGroup.ActiveModule.StorageID = -1;
			AdminTools.cGroup.ActiveModule.ObjectIndex = -1;
			AdminTools.cGroup.ActiveModule.DeviceIndex = -1;
			AdminTools.cGroup.ActiveModule.SettingSet = false;
			AllStructInit();
		}

		public void ChangeActiveDeviceSetting(int newModuleIdx, int currentModuleIdx)
		{
			// The protocol and channel IDs in use are read before ClearDeviceParameters resets both
			// to -1, so each change call below gets the new ID and the one in use.
			int protocolID = AdminTools.cGroup.ActiveModule.ProtocolID;
			int commChanID = AdminTools.cGroup.ActiveModule.CommChanID;
			UcCounterChanger.ClearDeviceParameters();
			// Fills ActiveModule from the DeviceSetting entry of the new module; with no matching
			// entry the IDs stay -1 and both change calls below return errors.
			SetDeviceModuleSetting(cSetting.DeviceDllList[newModuleIdx].ModuleName);
			// The protocol is switched before the channel; each failure leaves that ID at -1 so
			// later code sees it as not set.
			if (ChangeActiveProtocol(AdminTools.cGroup.ActiveModule.ProtocolID, protocolID).Code != 0)
			{
				AdminTools.cGroup.ActiveModule.ProtocolID = -1;
			}
			if (ChangeActiveCommChan(AdminTools.cGroup.ActiveModule.CommChanID, commChanID).Code != 0)
			{
				AdminTools.cGroup.ActiveModule.CommChanID = -1;
			}
		}

		/// <summary>
		/// Switches the DLL loaded under slot argument 3 to match newProtocolId. A negative new ID
		/// frees any loaded DLL and returns -10000. An unchanged ID does nothing and returns 0. A
		/// different ID with the same type description keeps the loaded DLL and only reloads its
		/// settings. A different type frees the old DLL, loads the new one by path and applies its
		/// settings when they load.
		/// </summary>
		public static Result ChangeActiveProtocol(int newProtocolId, int currentProtocolId)
		{
			Result result = default(Result);
			result.Code = 0;
			result.Description = "";
			if (newProtocolId >= 0)
			{
				if (newProtocolId != currentProtocolId)
				{
					string newTypeDesc = cGroup.GetTypeDesctiptionByID(cGroup.Network.Protocol, newProtocolId);
					string currentTypeDesc = cGroup.GetTypeDesctiptionByID(cGroup.Network.Protocol, currentProtocolId);
					// Type descriptions are compared instead of IDs, so two entries of one type
					// share a DLL and avoid a reload.
					if (newTypeDesc != currentTypeDesc)
					{
						cGroup.ActiveModule.SettingSet = false;
						if (currentProtocolId >= 0)
						{
							cSetting.FreeDll(3, 0);
						}
						// On load failure the slot is freed again, so no partly loaded DLL stays
						// behind.
						if (cSetting.LoadActiveDll(3, cMain.GetDllPathByName(3, newTypeDesc), false))
						{
							if (cMain.LoadDllSettingFromNetwork(3, 0, newProtocolId))
							{
								cSetting.SetDllSetting(3, 0);
							}
						}
						else
						{
							result.Code = -10000;
							result.Description = cConst.PROTOCOL_DLL_LOAD_ERR_CAP;
							cSetting.FreeDll(3, 0);
						}
					}
					else if (cMain.LoadDllSettingFromNetwork(3, 0, newProtocolId))
					{
						cSetting.SetDllSetting(3, 0);
					}
				}
			}
			else
			{
				cGroup.ActiveModule.SettingSet = false;
				if (currentProtocolId >= 0)
				{
					cSetting.FreeDll(3, 0);
				}
				result.Code = -10000;
				result.Description = cConst.PROTOCOL_DLL_NOT_SET;
			}
			return result;
		}

		/// <summary>
		/// Same decision path as ChangeActiveProtocol, applied to slot argument 4 and the channel
		/// list. Before that DLL is freed, SetConnection is called whenever CheckConnection returns
		/// 1, so the DLL is never freed while in that state.
		/// </summary>
		public static Result ChangeActiveCommChan(int newCommChanId, int currentCommChanId)
		{
			Result result = default(Result);
			result.Code = 0;
			result.Description = "";
			if (newCommChanId >= 0)
			{
				if (newCommChanId != currentCommChanId)
				{
					string newTypeDesc = cGroup.GetTypeDesctiptionByID(AdminTools.cGroup.Network.CommChan, newCommChanId);
					string currentTypeDesc = cGroup.GetTypeDesctiptionByID(AdminTools.cGroup.Network.CommChan, currentCommChanId);
					if (newTypeDesc != currentTypeDesc)
					{
						AdminTools.cGroup.ActiveModule.SettingSet = false;
						if (currentCommChanId >= 0)
						{
							if (AdminTools.cSetting.CheckConnection(4) == 1)
							{
								AdminTools.cSetting.SetConnection(1, 4, false, false, IntPtr.Zero);
							}
							AdminTools.cSetting.FreeDll(4, 0);
						}
						if (AdminTools.cSetting.LoadActiveDll(4, AdminTools.cMain.GetDllPathByName(4, AdminTools.cGroup.GetTypeDesctiptionByID(AdminTools.cGroup.Network.CommChan, newCommChanId)), false))
						{
							if (AdminTools.cMain.LoadDllSettingFromNetwork(4, 0, newCommChanId))
							{
								AdminTools.cSetting.SetDllSetting(4, 0);
							}
						}
						else
						{
							result.Code = -10000;
							result.Description = cConst.COMM_DLL_LOAD_ERR_CAP;
							cSetting.FreeDll(4, 0);
						}
					}
					else if (AdminTools.cMain.LoadDllSettingFromNetwork(4, 0, newCommChanId))
					{
						AdminTools.cSetting.SetDllSetting(4, 0);
					}
				}
			}
			else
			{
				AdminTools.cGroup.ActiveModule.SettingSet = false;
				if (currentCommChanId >= 0)
				{
					if (AdminTools.cSetting.CheckConnection(4) == 1)
					{
						AdminTools.cSetting.SetConnection(1, 4, false, false, IntPtr.Zero);
					}
					AdminTools.cSetting.FreeDll(4, 0);
				}
				result.Code = -10000;
				result.Description = cConst.COMM_DLL_NOT_SET;
			}
			return result;
		}

		/// <summary>
		/// Resets ActiveModule to defaults, then copies every field from the first DeviceSetting
		/// whose ModuleDesc equals moduleDesc and returns true. Returns false with the defaults
		/// left in place when no entry matches, for example for an empty DeviceSetting array.
		/// </summary>
		public static bool SetDeviceModuleSetting(string moduleDesc)
		{
			UcCounterChanger.ResetDeviceModuleSetting();
			for (int i = 0; i < cGroup.Network.DeviceSetting.Length; i++)
			{
				var deviceSetting = AdminTools.cGroup.Network.DeviceSetting[i];
				if (moduleDesc == deviceSetting.ModuleDesc)
				{
					cGroup.ActiveModule.ProtocolID = deviceSetting.ProtocolID;
					cGroup.ActiveModule.CommChanID = deviceSetting.CommChanID;
					cGroup.ActiveModule.StorageID = deviceSetting.StorageID;
					cGroup.ActiveModule.ObjectIndex = deviceSetting.ObjectIndex;
					cGroup.ActiveModule.DeviceIndex = deviceSetting.DeviceIndex;
					cGroup.ActiveModule.ObjectAddress = deviceSetting.ObjectAddress;
					cGroup.ActiveModule.ObjectIdentifier = deviceSetting.ObjectIdentifier;
					cGroup.ActiveModule.ComputerAddress = deviceSetting.ComputerAddress;
					cGroup.ActiveModule.DeviceAddress = deviceSetting.DeviceAddress;
					cGroup.ActiveModule.DeviceIdentifier = deviceSetting.DeviceIdentifier;
					cGroup.ActiveModule.UserName = deviceSetting.UserName;
					cGroup.ActiveModule.UserPass = deviceSetting.UserPass;
					cGroup.ActiveModule.SessionTimeOut = deviceSetting.SessionTimeOut;
					cGroup.ActiveModule.ShowObjAddress = deviceSetting.ShowObjAddress;
					cGroup.ActiveModule.ShowObjIdentifier = deviceSetting.ShowObjIdentifier;
					cGroup.ActiveModule.ShowCompAddress = deviceSetting.ShowCompAddress;
					cGroup.ActiveModule.ShowDevAddress = deviceSetting.ShowDevAddress;
					cGroup.ActiveModule.ShowDevIdentifier = deviceSetting.ShowDevIdentifier;
					cGroup.ActiveModule.ShowUserName = deviceSetting.ShowUserName;
					cGroup.ActiveModule.ShowUserPass = deviceSetting.ShowUserPass;
					cGroup.ActiveModule.ShowSessionTimeOut = deviceSetting.ShowSessionTimeOut;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks up whether the current user type may perform actionId in interfaceId, using the
		/// table for user types 0 to 3. Any other user type, or an interface outside 0 to 9 or an
		/// action outside 0 to 7, gives false.
		/// </summary>
		private static bool CheckActionAccess(int interfaceId, int pageId, int actionId)
		{
			bool result = false;
			if (interfaceId >= 0 && interfaceId < 10 && actionId >= 0 && actionId < 8)
			{
				switch (cMain.User.Type)
				{
				case 0:
					result = cConst.ActionUserAccess[interfaceId, actionId];
					break;
				case 1:
					result = cConst.ActionOperatorAccess[interfaceId, actionId];
					break;
				case 2:
					result = cConst.ActionAdminAccess[interfaceId, actionId];
					break;
				case 3:
					result = cConst.ActionSAdminAccess[interfaceId, actionId];
					break;
				}
				// This one combination is allowed for every user type, but only inside the range
				// check above.
				if (interfaceId == 5 && pageId == 10001 && actionId == 4)
				{
					result = true;
				}
			}
			return result;
		}
	}
}
