/*
 * Runs device exchange requests chosen from interface actions. ExecuteInterfaceAction turns an
 * (interface, action) pair into a request code and passes it to ExecuteRequest. ExecuteRequest
 * counts the selected devices, runs a pre-check for the request type, and then works through each
 * selected device. For each one it builds a session, loads either the protocol and channel DLLs or
 * the storage DLL (through ChangeActiveStorage), and calls ExecuteDeviceRequest. cMain.RequestType
 * is shared state: it is set while a request runs, blocks new actions, and is cleared to stop the
 * device loop.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AdminTools;

namespace counterChanger {
	public partial class UcCounterChanger : UserControl {

		/// <summary>
		/// Sets State to 1 on the first numDepth.Value parameters of group 0 and to 0 on the rest.
		/// For example, with five parameters and numDepth 3, indices 0–2 get 1 and indices 3–4 get
		/// 0; GetSelectedParamsCount then counts 3.
		/// </summary>
		private int SetSelectedParamsCount() {
			int result = 0;

			for (int i = 0; i < Config.Group[0].Parameter.Length; i++) {
				if (i < numDepth.Value) {
					Config.Group[0].Parameter[i].State = 1;
				} else {
					Config.Group[0].Parameter[i].State = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts only parameters whose State is exactly 1; any other value is not counted.
		/// ExecuteRequest rejects configuration and firmware requests when this count is zero.
		/// </summary>
		private static int GetSelectedParamsCount() {
			int result = 0;

			for (int i = 0; i < Config.Group[0].Parameter.Length; i++) {
				if (Config.Group[0].Parameter[i].State == 1) {
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns 1 for the listed request types, which sends them through the storage branch of
		/// ExecuteRequest. Every other type returns 0 and goes through the protocol and
		/// communication channel branch.
		/// </summary>
		private static byte GetStorageTypeFromRequest(int reqType) {
			byte result;
			switch (reqType) {
				case cConst.REQ_STATE_READ :
				case cConst.REQ_STATE_WRITE :
				case cConst.REQ_EXT_CONFIG_READ :
				case cConst.REQ_EXT_CONFIG_WRITE :
				case cConst.REQ_FIRMWARE_WRITE :
				case cConst.REQ_CALIBR_WRITE :
				case cConst.REQ_CALIBR_CLEAR :
				case cConst.REQ_ARCH_TIME_WRITECHECK :
				case cConst.REQ_ARCH_TIME_CLEAR :
				case cConst.REQ_EXT_JOUR_READ :
				case cConst.REQ_JSTATE_CLEAR :
					result = 1;
					break;
				default :
					result = 0;
					break;
			}
			return result;
		}

		#region ExecuteInterfaceAction
		/// <summary>
		/// Returns false when CheckActionAccess denies the action or when the interface or action
		/// number is unknown. Otherwise it returns true, even if the request itself failed. Request
		/// failure is reported only through ExchangeStatusNoError, which is cleared when the
		/// request returns a nonzero code.
		/// </summary>
		public static bool ExecuteInterfaceAction(int interfaceId, int pageId, int actionId) {
			int execResult = 0;
			bool result = true;

      // Reset at the start so that a false status from an earlier call does not carry over; the
      // early return below leaves it true.
      ExchangeStatusNoError = true;
			// Не допускаем выполнения операции, пока выполняется другой запрос
			if (cMain.RequestType != 0) {
				// Returns true although nothing ran and RequestType is left untouched, so the
				// running request is not disturbed.
				return true;
			}
			// A denied action skips the dispatch but still reaches the RequestType reset below.
			if (CheckActionAccess(interfaceId, pageId, actionId)) {
				switch (interfaceId) {
					case 0:
						switch (actionId) {
							case 0:
								execResult = ExecuteRequest(cConst.REQ_CONNECT, true);
								break;
							case 1:
								execResult = ExecuteRequest(cConst.REQ_DISCONNECT, true);
								break;
							case 2:
								execResult = ExecuteRequest(cConst.REQ_SEARCH, true);
								break;
							default:
								result = false;
								break;
						}
						break;
					case 1:
					  switch (actionId) {
						  case 0:
							  execResult = ExecuteRequest(cConst.REQ_TIME_READ, true);
							  break;
						  case 1:
							  execResult = ExecuteRequest(cConst.REQ_TIME_CORRECT, true);
							  break;
						  case 2:
							  execResult = ExecuteRequest(cConst.REQ_TIME_WRITE, true);
							  break;
						  default:
							  result = false;
							  break;
					  }
				  	break;
					case 2:					
				  	switch (actionId) {
						  case 0:
							  execResult = ExecuteRequest(cConst.REQ_DEVINFO, true);
							  break;
						  case 1:
							  execResult = ExecuteRequest(cConst.REQ_STATE_READ, true);
							  break;
						  case 2:
							  execResult = ExecuteRequest(cConst.REQ_STATE_WRITE, true);
							  break;
						  default:
							  result = false;
							  break;
					  }
				  	break;
					case 3:
						switch (actionId) {
							case 0:
								execResult = ExecuteRequest(cConst.REQ_COM_EXEC, true);
								break;
							default:
								result = false;
								break;
						}
						break;
					case 4:
						switch (actionId) {
							case 0:
								execResult = ExecuteRequest(cConst.REQ_CONFIG_READ, true);
								break;
							case 1:
								execResult = ExecuteRequest(cConst.REQ_CONFIG_WRITE, true);
								break;
							case 2:
								execResult = ExecuteRequest(cConst.REQ_EXT_CONFIG_READ, true);
								break;
							case 3:
								execResult = ExecuteRequest(cConst.REQ_EXT_CONFIG_WRITE, true);
								break;
							case 4:
								execResult = ExecuteRequest(cConst.REQ_FIRMWARE_WRITE, true);
								break;
							default:
								result = false;
								break;
						}
						break;
					case 5:					
				  	switch (actionId) {
						  case 0:
							  execResult = ExecuteRequest(cConst.REQ_CALIBR_READ, true);
							  break;
						  case 1:
							  execResult = ExecuteRequest(cConst.REQ_CALIBR_WRITE, true);
							  break;
						  case 2:
							  execResult = ExecuteRequest(cConst.REQ_CALIBR_CLEAR, true);
							  break;
						  case 3:
							  // Action 3 of interface 5 is accepted but does nothing, so the call
							  // returns true with execResult 0.
							  break;
						  default:
							  result = false;
							  break;
					  }
				  	break;
					case 6:					
				  	switch (actionId) {
						  case 0 :
							  execResult = ExecuteRequest(cConst.REQ_ARCH_TIME_READ, true);
							  break;
						  case 1 :
							  execResult = ExecuteRequest(cConst.REQ_ARCH_TIME_WRITE, true);
							  break;
						  case 2 :
							  execResult = ExecuteRequest(cConst.REQ_ARCH_TIME_WRITECHECK, true);
							  break;
						  case 3 :
							  execResult = ExecuteRequest(cConst.REQ_ARCH_TIME_CLEAR, true);
							  break;
						  case 4 :
							  // This action sends no device request; it only calls
							  // SetDataIntervalFromDeep, and only when Data.ExecuteType is 1.
							  if (cMain.Data.ExecuteType == 1) {
								  cMain.SetDataIntervalFromDeep();
							  }
							  break;
					    default:
							  result = false;
							  break;
					  }
				  	break;
				case 7:
					switch (actionId) {
						case 0:
						  execResult = ExecuteRequest(cConst.REQ_JOUR_READ, true);
						  break;
					  case 1 :
						  execResult = ExecuteRequest(cConst.REQ_EXT_JOUR_READ, true);
						  break;
					  case 2 :
						  execResult = ExecuteRequest(cConst.REQ_JSTATE_CLEAR, true);
						  break;
					  case 3 :
						  // Like the data action above, this only calls SetJournalIntervalFromDeep
						  // when Journal.ExecuteType is 1; no request runs.
						  if (cMain.Journal.ExecuteType == 1) {
							  cMain.SetJournalIntervalFromDeep();
						  }
						  break;
				    default:
						  result = false;
						  break;
					}
					break;
				case 8:										
					switch (actionId) {
						case 0:
							// The active module's version description and serial number are
							// overwritten with placeholder values before the connect request runs.
							AdminTools.cGroup.SetVersionDesc(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "__________");
							AdminTools.cGroup.SetSerialNumber(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "");
							execResult = ExecuteRequest(cConst.REQ_CONNECT, true);
						  break;
						case 1 :
							execResult = ExecuteRequest(cConst.REQ_DISCONNECT, true);
							break;
						case 2 :
							// The same placeholders are written before a search as before a
							// connect.
							AdminTools.cGroup.SetVersionDesc(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "__________");
							AdminTools.cGroup.SetSerialNumber(AdminTools.cGroup.ActiveModule.ObjectIndex, AdminTools.cGroup.ActiveModule.DeviceIndex, "");
							execResult = ExecuteRequest(cConst.REQ_SEARCH, true);
						  break;
						default:
							result = false;
							break;
					}
					break;
				default:
					result = false;
					break;
			}
		}
			else {
				result = false;
			}
      
			// Cleared on every path that gets past the busy guard, including denied and unknown
			// actions. Without this, later calls would stop at the RequestType guard, because
			// ExecuteRequest clears it only on user cancellation.
			cMain.RequestType = 0; 
			// Если выполнение запроса вернуло код ошибки, 
			// то считаем это проблемой несвязанной с поиском ошибки экзаменуемым
			if (execResult != 0) {
				ExchangeStatusNoError = false; 
			}
			return result;
		}
		#endregion ExecuteInterfaceAction

		#region ChangeActiveStorage
		/// <summary>
		/// Makes the storage DLL in cSetting slot 5 match newStorageId. When the ids are equal
		/// nothing is done and Code 0 is returned. When both ids have the same type description,
		/// the loaded DLL is kept and only its settings are reloaded from the network. When the
		/// types differ, the old DLL is disconnected and freed, the new one is loaded and its
		/// settings are applied. A negative newStorageId or a failed load returns -10000.
		/// </summary>
		public static Result ChangeActiveStorage(int newStorageId, int currentStorageId) {
			Result result;
			string currentTypeDesc;

			// Result is declared without initialization, so every field must be assigned before it
			// is returned.
			result.Code = 0;
			result.Description = "";

			if (newStorageId >= 0) {
				if (newStorageId != currentStorageId) {
					string newTypeDesc = cGroup.GetTypeDesctiptionByID(cGroup.Network.Storage, newStorageId);
					currentTypeDesc = cGroup.GetTypeDesctiptionByID(cGroup.Network.Storage, currentStorageId);					

					if (newTypeDesc != currentTypeDesc) {
						// Освобождение старой, если она была загружена
						if (currentStorageId >= 0) {
							// An open slot-5 connection is closed with a mode-1 SetConnection call
							// before FreeDll. This is the counterpart of the mode-0 call that
							// ExecuteRequest uses to connect.
							if (cSetting.CheckConnection(5) == 1) {
								cSetting.SetConnection(1, 5, false, false, ParentControl.Handle);
							}
							cSetting.FreeDll(5, 0);
						}
						// Загрузка новой Dll
						if (cSetting.LoadActiveDll(5, cMain.GetDllPathByName(5, cGroup.GetTypeDesctiptionByID(cGroup.Network.Storage, newStorageId)), false)) {
							// Доставание настроек для новой Dll						
							if (cMain.LoadDllSettingFromNetwork(5, 0, newStorageId)) {
								// Settings are applied only if they could be loaded from the
								// network. Otherwise the new DLL stays loaded without them and
								// Code stays 0.
								cSetting.SetDllSetting(5, 0);
							}
						}
						else {
							// On a failed load the slot is freed again and -10000 is returned;
							// ExecuteRequest then records its storage id as -1.
							result.Code = -10000;
							result.Description = cConst.STORAGE_DLL_LOAD_ERR_CAP;
							cSetting.FreeDll(5, 0);
						}
					}
					else {
						// Доставание настроек для новой Dll						
						if (cMain.LoadDllSettingFromNetwork(5, 0, newStorageId)) {
							// Same type on both sides means the DLL in slot 5 can stay; only the
							// per-storage settings change.
							cSetting.SetDllSetting(5, 0);
						}
					}
				}
			}
			else {
				// Освобождение старой, если она была загружена
				if (currentStorageId >= 0) {
					if (cSetting.CheckConnection(5) == 1) {
						cSetting.SetConnection(1, 5, false, false, ParentControl.Handle);
					}
					cSetting.FreeDll(5, 0);
				}
				// A negative id means no storage is configured, so any loaded storage is released
				// and an error is returned even though nothing was loaded.
				result.Code = -10000;
				result.Description = cConst.STORAGE_DLL_NOT_SET;
			}
			return result;
		}
		#endregion
		
		#region ExecuteRequest
		/// <summary>
		/// Runs one request type over every device selected for the active module. It returns 0
		/// after a message when nothing is selected. It returns -10000 when no parameter is
		/// selected for configuration or firmware requests, or when the pre-check fails. Otherwise
		/// it returns the code from the last processed device. runOnce decides whether the progress
		/// dialog is created and closed here and whether the final device is flagged as the end of
		/// the series.
		/// </summary>
		public static int ExecuteRequest(int reqType, bool runOnce) {
			int execResult = 0;
			double progMaxValue;
			int iterator;

			int protocolID, commChanID, storageID;
			int deviceProtocolID, deviceCommChanID, deviceStorageID;
			bool checkResult = true;
			bool lastDevice = false;
			cSetting.SESSION ActiveSession = new cSetting.SESSION();

			byte storage;
			byte sessionIsOpen;
			string errStr = "";
			cGroup.SELECTED_DEVICE activeDevice;
			Result result;
			string userName = "";
			string userPass = "";
			// Default only; each processed device overwrites it with device or control session
			// values.
			uint timeOut = 100;

			cMain.CheckCount = 0;
		 
      // Uses the active device's module and version description when an object and device index
      // are set. Otherwise it uses the active module's DLL list entry, but only if ModuleIdx and
      // VersionIdx are in range. If neither applies, CheckCount stays 0.
      if (cGroup.ActiveModule.ObjectIndex >= 0 && cGroup.ActiveModule.DeviceIndex >= 0) {
	      cMain.CheckCount = AdminTools.cGroup.GetSelectedDeviceCount(cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].ModuleDesc, cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].VersionDesc);
      }
      else if(cGroup.ActiveModule.ModuleIdx >= 0 && cGroup.ActiveModule.ModuleIdx < cSetting.DeviceDllList.Length && 
              cGroup.ActiveModule.VersionIdx >= 0 && cGroup.ActiveModule.VersionIdx < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length) {
	      cMain.CheckCount = AdminTools.cGroup.GetSelectedDeviceCount(cGroup.ActiveModule.ModuleName, cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc);
      }

      if (cMain.CheckCount == 0) {
				MessageBox.Show(cConst.NO_CHECK_DEVICE, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				// Returns before RequestType is set, so ExecuteInterfaceAction sees code 0 and
				// keeps ExchangeStatusNoError true.
				return 0;
			}

	    // RequestType acts as the busy flag for ExecuteInterfaceAction and as the cancel signal
	    // checked by the device loop. This method clears it only when the user answers No in the
	    // error dialog.
	    cMain.RequestType = reqType;
		  storage = GetStorageTypeFromRequest(reqType);

			/*---------------------- Проверка выбора настроек экзаменуемого ----------------------*/
			if (checkResult) {				
				// These five request types need at least one parameter with State 1 before any
				// device is contacted.
				if ((reqType == cConst.REQ_CONFIG_READ) || (reqType == cConst.REQ_CONFIG_WRITE) ||
				    (reqType == cConst.REQ_EXT_CONFIG_READ) || (reqType == cConst.REQ_EXT_CONFIG_WRITE) || 
                    (reqType == cConst.REQ_FIRMWARE_WRITE)) {
					if (GetSelectedParamsCount() == 0) {
						MessageBox.Show(cConst.INCOR_PARAMS_COUNT_CAP, cConst.ERROR_CAPTION,  MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
						return -10000;
					}
				}
				// Only the simple requests set RequestCount here: 1 for search, connect,
				// disconnect and time read, and 2 for time write and correct. The other types
				// leave it at whatever value it already holds or receives from the Check* call.
				// The device loop runs only when RequestCount is above zero.
				switch (cMain.RequestType) {
					case cConst.REQ_SEARCH :
					case cConst.REQ_CONNECT :
					case cConst.REQ_DISCONNECT :
					case cConst.REQ_TIME_READ :
						cMain.RequestCount = 1;
						break;
					case cConst.REQ_TIME_WRITE :
					case cConst.REQ_TIME_CORRECT :
						cMain.RequestCount = 2;
						break;
					case cConst.REQ_DEVINFO :
					case cConst.REQ_STATE_READ :
					case cConst.REQ_STATE_WRITE :
						checkResult = cMain.CheckInformation(0, cMain.CheckCount);
						break;
					case cConst.REQ_COM_EXEC :
						checkResult = CheckCommand(0, cMain.CheckCount);
						break;
					case cConst.REQ_CONFIG_READ :
						checkResult = CheckConfiguration(0, storage, 0, cMain.CheckCount);
						break;
					case cConst.REQ_CONFIG_WRITE :
						checkResult = CheckConfiguration(1, storage, 0, cMain.CheckCount);
						break;
					case cConst.REQ_EXT_CONFIG_READ :
						// Extended configuration is forced onto the storage branch, which matches
						// what GetStorageTypeFromRequest returned.
						storage = 1;
						checkResult = CheckConfiguration(0, storage, 0, cMain.CheckCount);
						break;
					case cConst.REQ_EXT_CONFIG_WRITE :
					case cConst.REQ_FIRMWARE_WRITE :
						storage = 1;
						checkResult = CheckConfiguration(1, storage, 0, cMain.CheckCount);
						break;
					case cConst.REQ_CALIBR_READ :
					case cConst.REQ_CALIBR_WRITE :
						checkResult = cMain.CheckState(0, storage, 0, cMain.CheckCount);
						break;
					case cConst.REQ_CALIBR_CLEAR :
						checkResult = cMain.CheckState(1, storage, 0, cMain.CheckCount);
						break;
					case cConst.REQ_ARCH_TIME_READ :
						checkResult = cMain.CheckData(1, 0, cMain.CheckCount);
						break;
					case cConst.REQ_ARCH_TIME_WRITECHECK :
					case cConst.REQ_ARCH_TIME_CLEAR :
						// Writing with check and clearing both need two checks to pass: CheckData
						// runs only if CheckDataSetting succeeded.
						checkResult = cMain.CheckDataSetting(1, 0, cMain.CheckCount);
						if (checkResult) {
							checkResult = cMain.CheckData(1, 0, cMain.CheckCount);
						}
						break;
					case cConst.REQ_ARCH_TIME_WRITE :
						checkResult = cMain.CheckDataSetting(1, 0, cMain.CheckCount);
						break;
					case cConst.REQ_JOUR_READ :
					case cConst.REQ_EXT_JOUR_READ :
					case cConst.REQ_JSTATE_CLEAR :
						checkResult = cMain.CheckJournal(1, 0, cMain.CheckCount);
						break;
					// Ошибка при определении типа запроса выполняем действия по умолчанию
					default :
						checkResult = true;
						break;
				}
  		}

			/*---------------------- Выполнение запроса для каждого устройства ----------------------*/ 
			if (checkResult && cMain.RequestCount > 0) {				
				// Расчет значения максимума линейки прогресса выполнения запроса
				if (cMain.CheckCount > 0) {
					// The progress maximum is the number of devices times the requests per device;
					// for example, 3 devices with RequestCount 2 give 6.
					progMaxValue = ((double)cMain.CheckCount * cMain.RequestCount);
				}
				else {
					progMaxValue = cMain.RequestCount;
				}
				// Загрузка линейки прогресса выполнения запроса, если это первый запрос
				if (runOnce) {
					// When runOnce is false, this method neither creates nor closes the progress
					// dialog.
					CreateProgressDlg(progMaxValue, cMain.RequestCount);
				}
				// Сохранение идентификаторов протокола, коммуникационного канала и хранилища активного модуля
				protocolID = cGroup.ActiveModule.ProtocolID;
				commChanID = cGroup.ActiveModule.CommChanID;
				storageID = cGroup.ActiveModule.StorageID;

				// Besides the device count, the loop also stops as soon as RequestType becomes 0,
				// for example after the user declines to continue.
				for (iterator = 0; iterator < cMain.CheckCount && cMain.RequestType != 0; iterator++) {
					// Получение активного устройства
					activeDevice = cGroup.GetSelectedDevice(iterator);					

					// Devices whose lookup fails are skipped entirely: no session, no progress
					// step and no error record.
					if (activeDevice.Result) {
						// True only for the final index when runOnce is set; for example, with
						// CheckCount 3 it is true at iterator 2.
						lastDevice = ((iterator == cMain.CheckCount - 1) && (runOnce));

						// Заполнение общей структуры текущего устройства
						DeviceDesc.UniqueKey = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].UniqueKey;
						DeviceDesc.ObjectName = cGroup.Network.Objects[activeDevice.ObjIdx].Caption;
						DeviceDesc.DeviceName = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].Caption;						
						DeviceDesc.SObjAddress = cGroup.Network.Objects[activeDevice.ObjIdx].Address;
						DeviceDesc.DObjAddress = cGroup.Network.Objects[activeDevice.ObjIdx].Address;
						DeviceDesc.SAddress = cGroup.Network.Objects[activeDevice.ObjIdx].ComputerAddress;
						DeviceDesc.DAddress = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].Address;
						DeviceDesc.Identifier = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].Identifier;
						DeviceDesc.SerialNumber = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].SerialNumber;
						DeviceDesc.VersionDesc = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].VersionDesc;
						DeviceDesc.SessionState = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].SessionState;
						DeviceDesc.State = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].ExchangeState;
						DeviceDesc.ErrorDescription = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].ErrorDescription;
					
						// Параметры сессии уровня устройства
						if (cMain.RequestType != cConst.REQ_CONNECT || cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].UseSessionParam) {
							userName = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].UserName;
							userPass = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].UserPass;
							timeOut = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].SessionTimeOut;
						} 
						// Параметры сессии, заданные для элемента управления
						else {
							userName = SesUserName;
							userPass = SesUserPass;
							timeOut = SesTimeout;
						}
						// Заполнение структуры сессии текущего устройства
						ActiveSession.sNetAddress = DeviceDesc.SObjAddress;
						ActiveSession.sAddress = DeviceDesc.SAddress;
						ActiveSession.dNetAddress = DeviceDesc.DObjAddress;
						ActiveSession.dAddress = DeviceDesc.DAddress;
						// StringToBSTR allocates unmanaged strings. They are released with
						// FreeBSTR at the end of this iteration, which runs after both the success
						// and the error branch.
						ActiveSession.Identifier = Marshal.StringToBSTR(DeviceDesc.Identifier);
						ActiveSession.UserType = cMain.User.Type;
						ActiveSession.UserName = Marshal.StringToBSTR(userName);
						ActiveSession.UserPass = Marshal.StringToBSTR(userPass);
						ActiveSession.TimeOut =	timeOut;
					
						AddToProgressDlg(0, true);
						// Сохранение параметров сессии в глобальном хранилище
						Session = ActiveSession;

						/*---------------------- Загрузка DLL текущего устройства ----------------------*/
						execResult = 0;
						// Records whether CommConnectToDevice opened a session, so that a close is
						// attempted only in that case.
						sessionIsOpen = 0;

						if (storage == 0) {
							/* Получение идентификатора активного протокола:
							 *	устройства - если идентификатор установлен
							 *	активного модуля - иначе */
							if (cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].ProtocolID >= 0) {
								deviceProtocolID = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].ProtocolID;
							}							
							else {
								deviceProtocolID = cGroup.ActiveModule.ProtocolID;
							}
							/* Получение идентификатора активного коммуникационного канала:
							 *	устройства - если идентификатор установлен
							 *	объекта - если идентификатор установлен
							 *	активного модуля - иначе */
							if (cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].CommChanID >= 0) {
								deviceCommChanID = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].CommChanID;
							}
							else if (cGroup.Network.Objects[activeDevice.ObjIdx].CommChanID >= 0) {
								deviceCommChanID = cGroup.Network.Objects[activeDevice.ObjIdx].CommChanID;
							}
							else {
								deviceCommChanID = cGroup.ActiveModule.CommChanID;
							}
							// Загрузка необходимого протокола
							result = ChangeActiveProtocol(deviceProtocolID, protocolID);							
							// On failure protocolID becomes -1, and the channel step below is
							// skipped.
							if (result.Code == 0) {								
								protocolID = deviceProtocolID;
							}
							else {
								protocolID = -1;
							}

							// Загрузка необходимого коммуникационного канала
							if (result.Code == 0) {
								result = ChangeActiveCommChan(deviceCommChanID, commChanID);
								if (result.Code == 0) {
									commChanID = deviceCommChanID;
								}
								else {
									commChanID = -1;
								}
							}
							// Заполнение числового и строчного кода ошибки
							execResult = result.Code;
							errStr = result.Description;

							/* Загрузка параметров протокола и КСПД, если они не были сохранены 
							 * или загружены при первом запросе цикла
							 */
							if (execResult == 0 && !cGroup.ActiveModule.SettingSet) {
								execResult = AdminTools.cSetting.SetProtocolAndCommChan(protocolID, commChanID, false);							
								if (execResult == 0) {
									cGroup.ActiveModule.SettingSet = true;
								}
								else {
									errStr = cSetting.GetError(execResult);
								}
							}

							/* Если соединение с протоколом для устройства сконфигурированно для данного сеанса,
							 * то ничего не предпринимается, иначе - инициализация и соединении с данным КСПД в режиме обмена
							 */
							if (execResult == 0) {
								// The slot-4 connection is opened only if it is not already
								// connected. A failure here also clears ExchangeStatusNoError,
								// before the error dialog is shown.
								if (cSetting.CheckConnection(4) != 1) {
									execResult = cSetting.SetConnection(0, 4, false, false, ParentControl.Handle);
								}
								if (execResult == 0) {
									// Mode 1 opens the device session; success sets sessionIsOpen
									// so that the close below can run.
									execResult = cSetting.CommConnectToDevice(1, ActiveSession, ParentControl.Handle);
									if (execResult == 0) {
										sessionIsOpen = 1;
									}
									else {
										errStr = cSetting.GetError(execResult);
									}
								}
								else {
									errStr = cSetting.GetError(execResult);
									ExchangeStatusNoError = false;
								}
							}
						}

						if (storage == 1) {
							// Получение идентификатора активного хранилища
							if (cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].StorageID >= 0) {
								deviceStorageID = cGroup.Network.Objects[activeDevice.ObjIdx].Devices[activeDevice.DevIdx].StorageID;
							}
							else if (cGroup.Network.Objects[activeDevice.ObjIdx].StorageID >= 0) {
								deviceStorageID = cGroup.Network.Objects[activeDevice.ObjIdx].StorageID;
							}
							else {
								deviceStorageID = cGroup.ActiveModule.StorageID;
							}
							// Загрузка необходимого хранилища
							result = ChangeActiveStorage(deviceStorageID, storageID);
							if (result.Code == 0) {
								storageID = deviceStorageID;
							}
							else {
								storageID = -1;
							}
							// Заполнение числового и строчного кода ошибки
							execResult = result.Code;
							errStr = result.Description;

							/* Если соединение с протоколом для устройства сконфигурированно для данного сеанса,
							 * то ничего не предпринимается, иначе - инициализация и соединении с данным хранилищем в режиме обмена
							 */
							if (execResult == 0) {
								// Only the slot-5 connection is ensured here; an error code is
								// turned into text for the error dialog.
								if (cSetting.CheckConnection(5) != 1) {
									execResult = cSetting.SetConnection(0, 5, false, false, ParentControl.Handle);
								}
								if (execResult != 0) {
									errStr = cSetting.GetError(execResult);
								}
							}
						}
						
						/*---------------------- Выполнение запроса к текущему устройству ----------------------*/
						if (execResult == 0) {
							execResult = ExecuteDeviceRequest(
								cMain.RequestType,// Тип текущего запроса на определенном устройстве определенной сети
								ActiveSession,// Параметры текущей сессии
								activeDevice.ObjIdx, activeDevice.DevIdx,// Индекс объекта и устройства
								lastDevice,// Является ли текущее устройство последним для определенной серии запросов
								true);// Является ли текущий запрос одним из серии запросов

							// Закрытие по окончании серии запросов или при ее прерывании, только если сессия была открыта
							if (storage == 0 && sessionIsOpen == 1 && (lastDevice || cMain.RequestType == 0)) {
								cSetting.CommConnectToDevice(0, ActiveSession, ParentControl.Handle);
							}
						}
						// В случае ошибки запросить продолжение и сохранить описание ошибки для устройства
						else {
							// Continuing is offered only when more devices follow. Answering No
							// clears RequestType, which ends the loop after this iteration.
							if (ShowExchangeErrorDlg(errStr, !lastDevice) == DialogResult.No) {
								ExchangeStatusNoError = false; 
								cMain.RequestType = 0;
							}
							// The exchange error state and its text are stored on the device
							// whatever the user answered.
							cGroup.SetExchangeState(activeDevice.ObjIdx, activeDevice.DevIdx, cConst.XS_EXCHANGE_ERROR);
							cGroup.SetErrorDescription(activeDevice.ObjIdx, activeDevice.DevIdx, errStr);
						}
					
						Marshal.FreeBSTR(ActiveSession.Identifier);
						Marshal.FreeBSTR(ActiveSession.UserName);
						Marshal.FreeBSTR(ActiveSession.UserPass);
					}
				}
				// Выгрузка линейки прогресса выполнения запроса, если это последний запрос
				if (runOnce) {
					CloseProgressDlg();
				}
				// Receives the ids that are loaded after the loop, or -1 for any that failed last.
				cMain.LoadDefaultSetting(protocolID, commChanID, storageID);
			}
			// Подготовка переменных для формы
			if (cGroup.ActiveModule.ObjectIndex >= 0 && cGroup.ActiveModule.DeviceIndex >= 0) {
				DeviceDesc.UniqueKey = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].UniqueKey;
				DeviceDesc.ObjectName = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Caption;
				DeviceDesc.DeviceName = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].Caption;						
				DeviceDesc.SObjAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Address;
				DeviceDesc.DObjAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Address;
				DeviceDesc.SAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].ComputerAddress;
				DeviceDesc.DAddress = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].Address;
				DeviceDesc.Identifier = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].Identifier;
				DeviceDesc.SerialNumber = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].SerialNumber;
				DeviceDesc.VersionDesc = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].VersionDesc;
				DeviceDesc.SessionState = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].SessionState;
				DeviceDesc.State = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].ExchangeState;
				DeviceDesc.ErrorDescription = cGroup.Network.Objects[cGroup.ActiveModule.ObjectIndex].Devices[cGroup.ActiveModule.DeviceIndex].ErrorDescription;
			}
			// Возврат числового кода ошибки типа запроса если таковая была	
			if (!checkResult) {
				execResult = -10000;
			}
			return execResult;
		}
		#endregion ExecuteRequest
	}
}
