/*
 * Reads or writes the checked values of the device configuration against one of three targets: a
 * live device (storageType 0), a storage device (1), or a print path (2, which acts only on
 * writes). ExecuteConfiguration loads the configuration into cMain.tmpConfig and flattens every
 * selected value into a REQ_VALUE array, one entry per value. It hands that array to the native
 * call matching storageType, then walks the configuration again to copy read results back through
 * ReadConfigValueFromBuffer, update parameter states, free the value buffers and save the
 * configuration. The counting, filling and write-back walks must visit parameters in the same
 * order with the same selection test, because the running offset into the array is the only link
 * between an entry and its parameter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AdminTools;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {
        //--------------------------------------------------------------------------------
        public static int ExecuteConfiguration(AdminTools.cSetting.SESSION session, byte action, int deviceId, byte storageType) 
		{
			//perform storage counter action (get - 0 / set - 1)
			int Result = 0;
			// ValueCount is the number of selected values and therefore the length of ReqValues;
			// ValuesProceed is the running offset of the current parameter's first entry in that
			// array.
			uint ValueCount;
			uint ValuesProceed;
			uint ValueIdx;
			bool IsDone;            
            cMain.EXT_VALUE ValueBuff;

			AdminTools.cSetting.REQ_VALUE[] ReqValues;
            // The storage and print calls address the target through this descriptor, filled from
            // the session; the live-device call uses the session and deviceId directly.
            AdminTools.cSetting.STORAGE_DEVICE device = new AdminTools.cSetting.STORAGE_DEVICE();
            AdminTools.cSetting.DEVICE_INFORMATION deviceInformation = new AdminTools.cSetting.DEVICE_INFORMATION();

            device.dNetAddress = session.dNetAddress;
            device.dAddress = session.dAddress;
            device.pIdentifier = session.Identifier;


            // Loads the configuration that every loop below walks through cMain.tmpConfig;
            // SaveConfigToFile at the end uses the same key.
            cMain.LoadConfigFromFile((byte)cConst.DataBaseType.DEVICE, DeviceDesc.UniqueKey);
            // calculate values to be written to storge device (based on type of operation , storage device type ...)

            ValueCount = 0;

            //count values
            for (int i = 0; i < cMain.tmpConfig.Group.Length && cMain.RequestType != 0; i++)
            {
                // Each of these loops also stops as soon as cMain.RequestType becomes 0, so the
                // count can cover only part of the configuration.
                for (int j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length && cMain.RequestType != 0; j++)
                {
                    // Only parameters in State 1 are selected; the write-back walk moves fully
                    // processed ones to State 2, so a later run skips them.
                    if (cMain.tmpConfig.Group[i].Parameter[j].State == 1)
                    {
                        // Selection test, repeated identically in every later walk: ParamType 2 is
                        // always taken, ParamType 0 when reading (action 0), ParamType 1 when
                        // writing (action 1), and both 0 and 1 whenever the target is not the live
                        // device. Example: storageType 0 with action 1 takes types 1 and 2 only,
                        // while storageType 1 with action 1 takes types 0, 1 and 2.
                        if (((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (action == 0)) ||
                            ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (storageType != 0)) ||
                            ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (action == 1)) ||
                            ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (storageType != 0)) ||
                            ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)))
                        {
                            // A parameter contributes one entry per element of its Value array, so
                            // a selected parameter holding three values adds 3.
                            ValueCount += (uint)cMain.tmpConfig.Group[i].Parameter[j].Value.Length;
                        }
                    }
                }
            }

            // With nothing selected, no native call is made, nothing is saved and 0 is returned.
            if (ValueCount > 0)
            {
                ValuesProceed = 0;
                ReqValues = new cSetting.REQ_VALUE[ValueCount];

                //----------------------------------------------------------------
                for (int i = 0; i < cMain.tmpConfig.Group.Length && cMain.RequestType != 0; i++)
                {
                    // Second walk fills the array in the same group, parameter and value order as
                    // the count, so the entries line up with the offsets used in the write-back
                    // walk.
                    for (int j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length && cMain.RequestType != 0; j++)
                    {
                        if (cMain.tmpConfig.Group[i].Parameter[j].State == 1)
                        {
                            if (((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (action == 0)) ||
                                ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (storageType != 0)) ||
                                ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (action == 1)) ||
                                ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (storageType != 0)) ||
                                ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)))
                            {
                                // Entry index is the parameter's base offset plus k; if earlier
                                // selected parameters held 2 and 3 values, this parameter's values
                                // land at 5, 6 and so on.
                                for (int k = 0; k < cMain.tmpConfig.Group[i].Parameter[j].Value.Length && cMain.RequestType != 0; k++)
                                {
                                    // WriteConfigValueToBuffer supplies the type, size and buffer
                                    // for value k; the buffer pointer is kept in the entry and
                                    // released with FreeBSTR after the call.
                                    ValueBuff = WriteConfigValueToBuffer(action, i, j, k);
                                    ReqValues[ValuesProceed + k].ID = Config.ID;
                                    ReqValues[ValuesProceed + k].GroupID = i;
                                    ReqValues[ValuesProceed + k].ParameterID = j;
                                    ReqValues[ValuesProceed + k].ValueID = k;
                                    ReqValues[ValuesProceed + k].VType = ValueBuff.VType;
                                    ReqValues[ValuesProceed + k].VSize = (uint)ValueBuff.VSize;
                                    // Every entry starts at State 0; the write-back walk treats
                                    // any entry whose State is not 1 after the call as not
                                    // processed.
                                    ReqValues[ValuesProceed + k].State = 0;
                                    ReqValues[ValuesProceed + k].VBuffer = ValueBuff.VBuffer;
                                }
                                // Advances by the full value count even if the k loop stopped
                                // early on RequestType, keeping later offsets aligned with the
                                // count.
                                ValuesProceed += (uint)cMain.tmpConfig.Group[i].Parameter[j].Value.Length;
                            }
                        }
                    }
                }
                //------------------------------------------------------------------

                // read / write values from device and update config data (solution and indivudual saveset)
                if (cMain.RequestType != 0)
                {
                    // Live device: a single call with the session and deviceId; the execution time
                    // is recorded in ExecuteDT whatever Result is.
                    if (storageType == 0)
                    {
                        unsafe
                        {
                            // fixed pins the managed array so the native call gets a stable
                            // pointer to all ValueCount entries for the duration of the call.
                            fixed (cSetting.REQ_VALUE* pReqValues = ReqValues)
                            { Result = cSetting.DeviceExecuteValue(session, deviceId, action, pReqValues, ValueCount, UcCounterChanger.FProcessCallBack); }
                        }
                        cMain.tmpConfig.ExecuteDT = DateTime.Now;
                        
                    }

                    // Storage target: when writing, the description and serial number are sent
                    // first as BSTRs freed right after, and values follow only if that step
                    // returned 0. When reading, Result is still 0 here, so values are read
                    // directly.
                    if (storageType == 1)
                    {
                        if (action == 1)
                        {
                            deviceInformation.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
                            deviceInformation.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);

                            unsafe
                            {
                                Result = cSetting.StorageExecuteDeviceInfo(action, device, &deviceInformation);
                            }

                            Marshal.FreeBSTR(deviceInformation.Description);
                            Marshal.FreeBSTR(deviceInformation.SerialNumber);
                        }

                        if (Result == 0)
                        {
                            unsafe
                            {
                                fixed (cSetting.REQ_VALUE* pReqValues = ReqValues)
                                { 
                                    Result = cSetting.StorageExecuteValue(action, device, pReqValues, ValueCount, UcCounterChanger.FProcessCallBack); 
                                }
                            }
                        }
                    }

                    // Print target acts only on writes; with action 0 no call is made, every entry
                    // keeps State 0, and the write-back walk below clears the selected values.
                    if (storageType == 2)
                    {
                        if (action == 1)
                        {
                            // The active module and version indexes must both point into
                            // DeviceDllList before anything is activated; otherwise the print
                            // steps are skipped.
                            if ((cGroup.ActiveModule.ModuleIdx >= 0) && (cGroup.ActiveModule.ModuleIdx < cSetting.DeviceDllList.Length) &&
                                (cGroup.ActiveModule.VersionIdx >= 0) && (cGroup.ActiveModule.VersionIdx < cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length))
                            {
                                Result = cSetting.PrintActivate(ParentControl.Handle);

                                if (Result == 0)
                                {
                                    // The device to load is named by one string, "module
                                    // path|device ID", passed as a BSTR and freed right after the
                                    // call.
                                    IntPtr pVersion = Marshal.StringToBSTR(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].ModulePath + "|" +
                                                                           cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID.ToString());
                                    Result = cSetting.PrintLoadDevice(pVersion);
                                    Marshal.FreeBSTR(pVersion);

                                    if (Result == 0)
                                    {
                                        deviceInformation.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
                                        deviceInformation.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);

                                        unsafe
                                        {
                                            Result = cSetting.PrintExecuteDeviceInfo(action, device, &deviceInformation);
                                        }

                                        Marshal.FreeBSTR(deviceInformation.Description);
                                        Marshal.FreeBSTR(deviceInformation.SerialNumber);

                                        if (Result == 0)
                                        {
                                            unsafe
                                            {
                                                // Values are passed with action fixed at 1, which
                                                // matches the outer check that only writes reach
                                                // this point.
                                                fixed (cSetting.REQ_VALUE* pReqValues = ReqValues)
                                                { Result = cSetting.PrintExecuteValue(1, device, pReqValues, ValueCount, FProcessCallBack); }
                                            }
                                        }

                                        // PrintFreeDevice runs whenever the device loaded, even if
                                        // the info or value step failed, and PrintDeActivate
                                        // whenever activation succeeded; each assignment
                                        // overwrites the earlier Result.
                                        Result = cSetting.PrintFreeDevice();
                                    }
                                    Result = cSetting.PrintDeActivate();
                                }
                            }
                            // Result is reset to 0 here, so a print write reports 0 to the caller
                            // whatever the print calls returned.
                            Result = 0;
                        }
                    }

                    // Write-back walk with the same order and selection as the fill, so
                    // ValuesProceed again points at each parameter's first entry; unlike the
                    // earlier walks it does not check RequestType.
                    ValuesProceed = 0;
                    for (int i = 0; i < cMain.tmpConfig.Group.Length; i++)
                    {
                        for (int j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length; j++)
                        {
                            if (cMain.tmpConfig.Group[i].Parameter[j].State == 1)
                            {
                                if (((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (action == 0)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (storageType != 0)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (action == 1)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (storageType != 0)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)))
                                {											
                                    // IsDone stays true only if every value of this parameter was
                                    // processed by the call.
                                    IsDone = true;
                                    for (int k = 0; k < cMain.tmpConfig.Group[i].Parameter[j].Value.Length; k++)
                                    {
                                        // An entry counts as processed only when its State is 1
                                        // after the call.
                                        if (ReqValues[ValuesProceed + k].State == 1)
                                        {											
                                            if (action == 0)
                                            {
                                                // On read, the returned buffer is decoded into the
                                                // stored string through the value's editor; on
                                                // write, the stored value is left as it was.
                                                cMain.tmpConfig.Group[i].Parameter[j].Value[k].Value = ReadConfigValueFromBuffer(i, j, k, ReqValues[ValuesProceed + k].VBuffer);
                                            }
                                        }
                                        else
                                        {
                                            if (action == 0)
                                            {
                                                // On read, a value the target did not deliver is
                                                // cleared, so no stale value remains in the
                                                // configuration.
                                                cMain.tmpConfig.Group[i].Parameter[j].Value[k].Value = "";
                                            }
											
                                            IsDone = false;
                                        }
                                    }
                                    ValuesProceed += (uint)cMain.tmpConfig.Group[i].Parameter[j].Value.Length;
                                    // A parameter moves to State 2 only when all its entries were
                                    // processed; a single unprocessed value keeps it at 1.
                                    if (IsDone)
                                    {
                                        cMain.tmpConfig.Group[i].Parameter[j].State = 2;
                                    }
                                }
                            }
                        }

                        //---------------------------------------------------------------------
                        for (int j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length; j++)
                        {
                            // Subgroup pass over the same group, after its states were updated: a
                            // selected parameter in a subgroup that is still at State 1 sets every
                            // parameter with the same SubGroup, whatever its state, to 1. Example:
                            // if parameters 4 and 5 share SubGroup 2 and only 5 failed, parameter
                            // 4 goes back from State 2 to 1, so both are selected again on the
                            // next run.
                            if ((cMain.tmpConfig.Group[i].Parameter[j].SubGroup != -1) && (cMain.tmpConfig.Group[i].Parameter[j].State == 1))
                            {
                                if (((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (action == 0)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 0) && (storageType != 0)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (action == 1)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 1) && (storageType != 0)) ||
                                    ((cMain.tmpConfig.Group[i].Parameter[j].ParamType == 2)))
                                {
                                    for (int k = 0; k < cMain.tmpConfig.Group[i].Parameter.Length; k++)
                                    {
                                        if (cMain.tmpConfig.Group[i].Parameter[k].SubGroup == cMain.tmpConfig.Group[i].Parameter[j].SubGroup)
                                        {
                                            cMain.tmpConfig.Group[i].Parameter[k].State = cMain.tmpConfig.Group[i].Parameter[j].State;
                                        }
                                    }
                                }

                            }
                        }

                        //---------------------------------------------------------------------
                    }

                    // Releases every entry's buffer, including read results already decoded above;
                    // this runs only when RequestType was nonzero before the native call.
                    for (ValueIdx = 0; ValueIdx < ReqValues.Length; ValueIdx++)
                    {
                        Marshal.FreeBSTR(ReqValues[ValueIdx].VBuffer);                        
                    }

                    //save config
                    cMain.SaveConfigToFile((byte)cConst.DataBaseType.DEVICE, DeviceDesc.UniqueKey);
                }
            }

            // Result is 0 when nothing was selected or RequestType was 0, the native code for
            // storageType 0 or 1, and 0 for storageType 2 or any other value.
            return Result;			
		}

        //--------------------------------------------------------------------------------
        private static string ReadConfigValueFromBuffer(int groupId, int paramId, int valueId, IntPtr pBuffer)
        {
            // Decodes one raw value buffer into the string form stored in the configuration, in
            // two passes keyed by the value's editor type. The first pass copies bytes from
            // pBuffer into a typed local; the second turns that local into text, usually an item
            // index for enum editors or a "+"/"-" pattern for array editors. An editor type
            // handled by neither switch, or an enum value matching no item, yields "".
            string Value = "";
            Int64 LongValue = 0;
            double DoubleValue = 0;
            string StringValue = "";
            DateTime DTCtrl;
            AdminTools.cSetting.DATETIME DateValue = new AdminTools.cSetting.DATETIME();
            byte[] ArrayBytes = new byte[0];
            Int64[] ArrayIntegers = new Int64[0];
            double[] ArrayDoubles = new double[0];
            AdminTools.cSetting.DATETIME[] ArrayDateTimes = new AdminTools.cSetting.DATETIME[0];
 
            switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
            {
                case (byte)cConst.editorType.BoolValue: //bool
                case (byte)cConst.editorType.EnumInt: //multi in integer
                case (byte)cConst.editorType.Int: //integer
                    // The 8 bytes of the Int64 are copied one by one in memory order, so the
                    // buffer must hold the integer in the machine's native layout; bool and
                    // enum-integer editors share this 8-byte form.
                    for (int i = 0; i < Marshal.SizeOf(LongValue); i++)
                    {
                        unsafe
                        {
                            ((byte*)(&LongValue))[i] = Marshal.ReadByte(pBuffer, i);
                        }
                    }
                    break;
                case (byte)cConst.editorType.EnumFloat: //multi in real
                case (byte)cConst.editorType.Float: //real
                    for (int i = 0; i < Marshal.SizeOf(DoubleValue); i++)
                    {
                        unsafe
                        {
                            ((byte*)(&DoubleValue))[i] = Marshal.ReadByte(pBuffer, i);
                        }
                    }
                    break;
                case (byte)cConst.editorType.EnumString: //multi in text
                case (byte)cConst.editorType.String: //text
                case (byte)cConst.editorType.Ip: //special
                    // Text, enum-text and IP editors read a null-terminated UTF-16 string from the
                    // buffer.
                    StringValue = Marshal.PtrToStringUni(pBuffer);
                    break;
                case (byte)cConst.editorType.EnumDateTime: //multi in date
                case (byte)cConst.editorType.DateTime: // date
                    // The DATETIME struct is filled byte by byte over its marshaled size, so the
                    // buffer must match that layout field for field.
                    for (int i = 0; i < Marshal.SizeOf(DateValue); i++)
                    {
                        unsafe
                        {
                            ((byte*)(&DateValue))[i] = Marshal.ReadByte(pBuffer, i);
                        }
                    }
                    break;
                case (byte)cConst.editorType.ArrBool: //multi bit array
                    // The element count comes from the editor's item list, not from the buffer;
                    // bit arrays use one byte per element.
                    ArrayBytes = new byte[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                    for (int i = 0; i < ArrayBytes.Length; i++)
                    {
                        ArrayBytes[i] = Marshal.ReadByte(pBuffer, i);
                    }
                    break;
                case (byte)cConst.editorType.ArrInt: //multi integer array
                    // Elements are packed back to back, element i starting at i * 8, so three
                    // items read 24 bytes and the last starts at offset 16.
                    ArrayIntegers = new Int64[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                    for (int i = 0; i < ArrayIntegers.Length; i++)
                    {
                        for (int j = 0; j < Marshal.SizeOf(LongValue); j++)
                        {
                            unsafe
                            {
                                ((byte*)(&LongValue))[j] = Marshal.ReadByte(pBuffer, i * Marshal.SizeOf(LongValue) + j);
                            }
                        }
                        ArrayIntegers[i] = LongValue;
                    }
                    break;
                case (byte)cConst.editorType.ArrFloat: //multi real array
                    // Same packing as integer arrays, 8 bytes per double.
                    ArrayDoubles = new double[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                    for (int i = 0; i < ArrayDoubles.Length; i++)
                    {
                        for (int j = 0; j < Marshal.SizeOf(DoubleValue); j++)
                        {
                            unsafe
                            {
                                ((byte*)(&DoubleValue))[j] = Marshal.ReadByte(pBuffer, i * Marshal.SizeOf(DoubleValue) + j);
                            }
                        }
                        ArrayDoubles[i] = DoubleValue;
                    }
                    break;
                case (byte)cConst.editorType.ArrDateTime: //multi datetime array
                    // Same packing again, each element taking the marshaled size of DATETIME.
                    ArrayDateTimes = new AdminTools.cSetting.DATETIME[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                    for (int i = 0; i < ArrayDateTimes.Length; i++)
                    {
                        for (int j = 0; j < Marshal.SizeOf(DateValue); j++)
                        {
                            unsafe
                            {
                                ((byte*)(&DateValue))[j] = Marshal.ReadByte(pBuffer, i * Marshal.SizeOf(DateValue) + j);
                            }
                        }
                        ArrayDateTimes[i] = DateValue;
                    }
                    break;
            }

            //------------------------------------
            switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
            {
                case (byte)cConst.editorType.BoolValue: //bool                    
                    // Any nonzero integer gives "+", zero gives "–"; that zero mark is a different
                    // character from the "-" used by the array cases.
                    if (LongValue == 0)
                    {
                        Value = "–";
                    }
                    else
                    {
                        Value = "+";
                    }
                    break;
                case (byte)cConst.editorType.EnumInt: //multi in integer
                    // Stores as text the index of the first item whose value equals the decoded
                    // number; items "10", "20", "30" and a decoded 20 give "1". Items are parsed
                    // only as they are compared, so an item text that fails to parse throws when
                    // it is reached.
                    for (int i = 0; i < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; i++)
                    {
                        if (LongValue == Int64.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value))
                        {
                            Value = i.ToString();
                            break;
                        }
                    }
                    break;
                case (byte)cConst.editorType.EnumFloat: //multi in real
                    for (int i = 0; i < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; i++)
                    {
                        // Floating-point equality is exact, so the item text must parse to the
                        // very same double.
                        if (DoubleValue == double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value))
                        {
                            Value = i.ToString();
                            break;
                        }
                    }
                    break;
                case (byte)cConst.editorType.EnumString: //multi in text
                    for (int i = 0; i < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; i++)
                    {
                        if (StringValue == cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value)
                        {
                            Value = i.ToString();
                            break;
                        }
                    }
                    break;
                case (byte)cConst.editorType.EnumDateTime: //multi in date
                    // Enum dates are built only when year, month and day are all positive,
                    // otherwise the result stays ""; the formatted text is matched against item
                    // texts as strings, so items must use the same "dd.MM.yyyy HH:mm:ss" form.
                    if ((DateValue.Year > 0) && (DateValue.Month > 0) && (DateValue.Day > 0))
                    {
                        // The date is assembled by adding offsets to DateTime.MinValue, so
                        // out-of-range fields roll over instead of failing: month 2 with day 31
                        // lands in March, and hour 25 moves to the next day.
                        DTCtrl = DateTime.MinValue;
                        DTCtrl = DTCtrl.AddYears(DateValue.Year - 1);
                        DTCtrl = DTCtrl.AddMonths(DateValue.Month - 1);
                        DTCtrl = DTCtrl.AddDays(DateValue.Day - 1);
                        DTCtrl = DTCtrl.AddHours(DateValue.Hour);
                        DTCtrl = DTCtrl.AddMinutes(DateValue.Min);
                        DTCtrl = DTCtrl.AddSeconds(DateValue.Sec);
                        DTCtrl = DTCtrl.AddMilliseconds(DateValue.MSec);

                        StringValue = DTCtrl.ToString("dd.MM.yyyy HH:mm:ss");

                        for (int i = 0; i < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length; i++)
                        {
                            if (StringValue == cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value)
                            {
                                Value = i.ToString();
                                break;
                            }
                        }
                    }
                    break;
                case (byte)cConst.editorType.Int: //integer
                    Value = LongValue.ToString();
                    break;
                case (byte)cConst.editorType.Float: //real
                    // Real values are formatted with the editor's Format string under the current
                    // culture.
                    Value = DoubleValue.ToString(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Format);
                    break;
                case (byte)cConst.editorType.String: //text
                    Value = StringValue;
                    break;
                case (byte)cConst.editorType.Ip: //special
                    // For IP editors the decoded string is not used; the value already stored is
                    // returned, so a read leaves it unchanged.
                    Value = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value;
                    break;
                case (byte)cConst.editorType.DateTime: //date
                    if ((DateValue.Year > 0) && (DateValue.Month > 0) && (DateValue.Day > 0))
                    {
                        DTCtrl = DateTime.MinValue;
                        DTCtrl = DTCtrl.AddYears(DateValue.Year - 1);
                        DTCtrl = DTCtrl.AddMonths(DateValue.Month - 1);
                        DTCtrl = DTCtrl.AddDays(DateValue.Day - 1);
                        DTCtrl = DTCtrl.AddHours(DateValue.Hour);
                        DTCtrl = DTCtrl.AddMinutes(DateValue.Min);
                        DTCtrl = DTCtrl.AddSeconds(DateValue.Sec);
                        DTCtrl = DTCtrl.AddMilliseconds(DateValue.MSec);

                        // Milliseconds are added above but dropped by this format.
                        Value = DTCtrl.ToString("dd.MM.yyyy HH:mm:ss");
                    }
                    break;
                case (byte)cConst.editorType.ArrBool: //multi bit array
                    for (int i = 0; i < ArrayBytes.Length; i++)
                    {
                        // Array editors compare element i with item i and append "+" for a match
                        // and "-" otherwise, one character per item; items "1", "0", "1" with
                        // bytes 1, 1, 1 give "+-+".
                        if (ArrayBytes[i] == byte.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value))
                        {
                            Value += "+";
                        }
                        else
                        {
                            Value += "-";
                        }
                    }
                    break;
                case (byte)cConst.editorType.ArrInt: //multi integer array
                    for (int i = 0; i < ArrayIntegers.Length; i++)
                    {
                        if (ArrayIntegers[i] == Int64.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value))
                        {
                            Value += "+";
                        }
                        else
                        {
                            Value += "-";
                        }
                    }
                    break;
                case (byte)cConst.editorType.ArrFloat: //multi real array
                    for (int i = 0; i < ArrayDoubles.Length; i++)
                    {
                        if (ArrayDoubles[i] == double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value))
                        {
                            Value += "+";
                        }
                        else
                        {
                            Value += "-";
                        }
                    }
                    break;
                case (byte)cConst.editorType.ArrDateTime: //multi datetime array
                    for (int i = 0; i < ArrayDateTimes.Length; i++)
                    {
                        // An element with a zero year, month or day counts as a mismatch; the
                        // others are built as for single dates and compared with item i parsed by
                        // DateTime.Parse under the current culture.
                        if ((ArrayDateTimes[i].Year > 0) && (ArrayDateTimes[i].Month > 0) && (ArrayDateTimes[i].Day > 0))
                        {
                            DTCtrl = DateTime.MinValue;
                            DTCtrl = DTCtrl.AddYears(ArrayDateTimes[i].Year - 1);
                            DTCtrl = DTCtrl.AddMonths(ArrayDateTimes[i].Month - 1);
                            DTCtrl = DTCtrl.AddDays(ArrayDateTimes[i].Day - 1);
                            DTCtrl = DTCtrl.AddHours(ArrayDateTimes[i].Hour);
                            DTCtrl = DTCtrl.AddMinutes(ArrayDateTimes[i].Min);
                            DTCtrl = DTCtrl.AddSeconds(ArrayDateTimes[i].Sec);
                            DTCtrl = DTCtrl.AddMilliseconds(ArrayDateTimes[i].MSec);
                           
                            if (DTCtrl == DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value))
                            {
                                Value += "+";
                            }
                            else
                            {
                                Value += "-";
                            }
                        }
                        else
                        {
                            Value += "-";
                        }
                    }
                    break;
            }

            return Value;			
        }
    }
}
