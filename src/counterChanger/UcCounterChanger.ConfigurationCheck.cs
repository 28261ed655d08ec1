/*
 * Checks the edited configuration in `Config` before a load or save, then updates the stored
 * configuration of each selected device. The first pass walks every group and parameter of
 * `Config` and picks the parameters that take part in the given action and storage type. When
 * saving over communication it checks the values of those parameters, and for every picked
 * parameter it adds its value count to `cMain.RequestCount`. The second pass runs only when
 * `cMain.CheckCount` is positive. For each device in the requested range it loads that device's
 * configuration, brings `cMain.tmpConfig` states in line with `Config`, then either copies values
 * in or checks the device's own values, and saves the result. Any failed check shows a message box
 * and returns false at once; an out-of-range device request returns false with no message.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AdminTools;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {
        /// <summary>
        /// Returns true only when every check passes. `action` and `storageType` are compared
        /// against `cConst.ACTION` and `cConst.STORAGE_TYPE`. `startDeviceIndex` and `deviceCount`
        /// select a run of positions among the `cMain.CheckCount` selected devices. The method
        /// reads `Config` and `cMain.Editor`, adds to `cMain.RequestCount` and writes through
        /// `cMain.tmpConfig`, so it changes state even when it returns false.
        /// </summary>
        public static bool CheckConfiguration(byte action, byte storageType, Int32 startDeviceIndex, Int32 deviceCount)
        {
            // `i` indexes values in the first pass and is reused as the device position in the
            // second pass.
            Int32 i;
            string GroupCaption, ValueCaption, ParamCaption, ErrorOperation;

            // First pass: this works only on the shared `Config` and does not touch any device
            // configuration.
            for (int j = 0; j < Config.Group.Length; j++)
            {
                // A group with no caption for its ID is named by its position, so group j = 0
                // shows as `GROUP_CAP` followed by " 1" in error text.
                GroupCaption = cSetting.GetCaption((byte)cConst.SETTING.L_CURRENT, (byte)cConst.CAPTION_TYPE.CURRENT, Config.Group[j].CaptionID);
                if (GroupCaption == "") GroupCaption = cConst.GROUP_CAP + " " + (j + 1).ToString();
                // A parameter is picked when it is enabled and is AUTO, or is MEMORY with a LOAD
                // action or FILE storage, or is MANUAL with a SAVE action or FILE storage. For
                // example, a MEMORY parameter is skipped when saving over communication, and a
                // MANUAL one is skipped when loading over communication. With FILE storage both
                // kinds are picked for either action.
                for (int k = 0; k < Config.Group[j].Parameter.Length; k++)
                    if (Config.Group[j].Parameter[k].State == (byte)cConst.PARAMETER_STATE.ENABLE)
                        if ((Config.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MEMORY && action == (byte)cConst.ACTION.LOAD) ||
                            (Config.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MEMORY && storageType == (byte)cConst.STORAGE_TYPE.FILE) ||
                            (Config.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MANUAL && action == (byte)cConst.ACTION.SAVE) ||
                            (Config.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MANUAL && storageType == (byte)cConst.STORAGE_TYPE.FILE) ||
                            (Config.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.AUTO))
                        {
                            // Values are checked here only for a save over communication. For
                            // every other picked combination the parameter is only counted on the
                            // RequestCount line below.
                            if (action == (byte)cConst.ACTION.SAVE && storageType == (byte)cConst.STORAGE_TYPE.COMMUNICATION)
                            {
                                // The parameter caption falls back to `PARAM_CAP` plus its 1-based
                                // position when it has none.
                                ParamCaption = cSetting.GetCaption((byte)cConst.SETTING.L_CURRENT, (byte)cConst.CAPTION_TYPE.CURRENT, Config.Group[j].Parameter[k].CaptionID);
                                if (ParamCaption == "") ParamCaption = cConst.PARAM_CAP + " " + (k + 1).ToString();
                                // `ValueCaptionID` belongs to the group and is indexed by the
                                // value position. Each parameter's `Value` array must therefore be
                                // no longer than the group's `ValueCaptionID` array.
                                for (i = 0; i < Config.Group[j].Parameter[k].Value.Length; i++)
                                {
                                    ValueCaption = cSetting.GetCaption((byte)cConst.SETTING.L_CURRENT, (byte)cConst.CAPTION_TYPE.CURRENT, Config.Group[j].ValueCaptionID[i]);
                                    if (ValueCaption == "") ValueCaption = cConst.VALUE_CAP + " " + (i + 1).ToString();
                                    // This builds the prefix "group/parameter/value - " that every
                                    // error message for this value starts with. Later checks
                                    // append their own reason to it.
                                    ErrorOperation = GroupCaption + "/" + ParamCaption + "/" + ValueCaption + " - ";

                                    //проверка на заполненность значений редакторов
                                    if (Config.Group[j].Parameter[k].Value[i].Value == "" &&
                                        cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.EDITOR &&
                                        cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.R_EDITOR &&
                                        cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.CHECKED &&
                                        cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.COMBOBOX &&
                                        cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.R_COMBOBOX &&
                                        cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.LINE)
                                    {
                                        // An empty value is rejected only for editor types outside
                                        // the listed six. Text editors of type EDITOR and R_EDITOR
                                        // may be empty at this point and are held to their length
                                        // limits further down instead. Unlike the other errors,
                                        // this message uses `ERROR_SET_CAPTION` as its title.
                                        MessageBox.Show(ErrorOperation + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        return false;
                                    }


                                    //проверки на диапазоны значений
                                    try
                                    {
                                        // For INTEGER editors the value and both limits are parsed
                                        // as long. Max is tested before min, so only the first
                                        // failure is reported. For example, value "150" with
                                        // MaxLimit "100" fails with `VALUE_MAX_ERR_CAP` followed
                                        // by " 100".
                                        if (cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.INTEGER)
                                        {
                                            if (long.Parse(Config.Group[j].Parameter[k].Value[i].Value) > long.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit))
                                            {
                                                ErrorOperation += cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit;
                                                MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                            if (long.Parse(Config.Group[j].Parameter[k].Value[i].Value) < long.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit))
                                            {
                                                ErrorOperation += cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit;
                                                MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                        }
                                        // For REAL editors the numbers are parsed with
                                        // `double.Parse`, so they follow the current culture's
                                        // number format.
                                        if (cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.REAL)
                                        {
                                            if (double.Parse(Config.Group[j].Parameter[k].Value[i].Value) > double.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit))
                                            {
                                                ErrorOperation += cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit;
                                                MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                            if (double.Parse(Config.Group[j].Parameter[k].Value[i].Value) < double.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit))
                                            {
                                                ErrorOperation += cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit;
                                                MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                        }
                                        // For D_EDITOR editors the value and limits are parsed as
                                        // dates. A positive `Compare` result means the value is
                                        // later than MaxLimit.
                                        if (cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.D_EDITOR)
                                        {
                                            if (DateTime.Compare(DateTime.Parse(Config.Group[j].Parameter[k].Value[i].Value), DateTime.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit)) > 0)
                                            {
                                                ErrorOperation += cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit;
                                                MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                            if (DateTime.Compare(DateTime.Parse(Config.Group[j].Parameter[k].Value[i].Value), DateTime.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit)) < 0)
                                            {
                                                ErrorOperation += cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit;
                                                MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                return false;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // Any exception thrown inside the try, such as a value or
                                        // limit that fails to parse or overflows long, is reported
                                        // as an unfilled value.
                                        MessageBox.Show(ErrorOperation + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                        return false;
                                    }
                                    // The length check sits outside the try, so a MinLimit or
                                    // MaxLimit that `int.Parse` rejects throws out of this method.
                                    // For example, with limits "1" and "8", an empty string
                                    // (length 0) fails and "abc" (length 3) passes.
                                    if (cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.EDITOR ||
                                        cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.R_EDITOR)
                                    {
                                        // Both bounds are inclusive: a length equal to MinLimit or
                                        // to MaxLimit is accepted.
                                        if (Config.Group[j].Parameter[k].Value[i].Value.Length < int.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit) ||
                                            Config.Group[j].Parameter[k].Value[i].Value.Length > int.Parse(cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit))
                                        {
                                            ErrorOperation += cConst.VALUE_LENGTH_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MinLimit + " " + cConst.VALUE_STRING_END_ERR_CAP + " " + cMain.Editor[Config.Group[j].Parameter[k].Value[i].EditorID].MaxLimit + " " + cConst.VALUE_STRING_SIMBOL_ERR_CAP;
                                            MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            return false;
                                        }
                                    }
                                }
                            }
                            // Each picked parameter adds its full value count, so a parameter with
                            // 3 values adds 3. The counter is only added to here and never reset.
                            // Counts from parameters processed before an early false return stay
                            // added.
                            cMain.RequestCount += (uint)Config.Group[j].Parameter[k].Value.Length;
                        }
            }
            // Second pass: this is skipped entirely when no devices are selected. In that case
            // only the first pass decides the result.
            if (cMain.CheckCount > 0)
            {
                // The range must fit within the selection. For example, with `CheckCount` 5, start
                // 3 and count 2 reach 5 and pass, but count 3 reaches 6 and fails. A `deviceCount`
                // of zero or less passes this test and processes no device.
                if (startDeviceIndex < 0 || startDeviceIndex >= cMain.CheckCount || (startDeviceIndex + deviceCount) > cMain.CheckCount)
                {
                    return false;
                }
                for (i = startDeviceIndex; i < (startDeviceIndex + deviceCount); i++)
                {
                    // This maps the selection position to object and device indices in
                    // `cGroup.Network`.
                    cGroup.SELECTED_DEVICE Device = cGroup.GetSelectedDevice(i);
                    // The load uses the device's unique key. It runs before `cMain.tmpConfig` is
                    // read and edited below, and `SaveConfigToFile` at the end of the loop uses
                    // the same key.
                    cMain.LoadConfigFromFile((byte)cConst.DataBaseType.DEVICE, cGroup.Network.Objects[Device.ObjIdx].Devices[Device.DevIdx].UniqueKey);
                    // `tmpConfig` is indexed with the same group, parameter and value positions as
                    // `Config`, so the device configuration must have the same shape.
                    for (int j = 0; j < Config.Group.Length; j++)
                    {
                        GroupCaption = cSetting.GetCaption((byte)cConst.SETTING.L_CURRENT, (byte)cConst.CAPTION_TYPE.CURRENT, Config.Group[j].CaptionID);
                        if (GroupCaption == "") GroupCaption = cConst.GROUP_CAP + " " + (j + 1).ToString();
                        for (int k = 0; k < Config.Group[j].Parameter.Length; k++)
                        {
                            if (Config.Group[j].Parameter[k].State == (byte)cConst.PARAMETER_STATE.ENABLE)
                            {
                                // After these two steps, a device parameter is enabled exactly
                                // when the matching `Config` parameter is enabled. A disabled
                                // `Config` parameter turns an enabled device parameter to DISABLE
                                // and leaves any other device state as it was.
                                cMain.tmpConfig.Group[j].Parameter[k].State = (byte)cConst.PARAMETER_STATE.ENABLE;
                            }
                            else if (cMain.tmpConfig.Group[j].Parameter[k].State == (byte)cConst.PARAMETER_STATE.ENABLE)
                            {
                                cMain.tmpConfig.Group[j].Parameter[k].State = (byte)cConst.PARAMETER_STATE.DISABLE;
                            }
                            // The picking rule below repeats the first pass but reads the device's
                            // own `ParamType`.
                            if (cMain.tmpConfig.Group[j].Parameter[k].State == (byte)cConst.PARAMETER_STATE.ENABLE)
                            {
                                if ((cMain.tmpConfig.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MEMORY && action == (byte)cConst.ACTION.LOAD) ||
                                    (cMain.tmpConfig.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MEMORY && storageType == (byte)cConst.STORAGE_TYPE.FILE) ||
                                    (cMain.tmpConfig.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MANUAL && action == (byte)cConst.ACTION.SAVE) ||
                                    (cMain.tmpConfig.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.MANUAL && storageType == (byte)cConst.STORAGE_TYPE.FILE) ||
                                    (cMain.tmpConfig.Group[j].Parameter[k].ParamType == (byte)cConst.PARAMETER_TYPE.AUTO))
                                {
                                    // Only SAVE changes device values. For LOAD, the device
                                    // configuration is still saved below with just the
                                    // synchronized states.
                                    if (action == (byte)cConst.ACTION.SAVE)
                                    {
                                        if (storageType == (byte)cConst.STORAGE_TYPE.COMMUNICATION)
                                        {
                                            // Values are copied from `Config` without checks here,
                                            // because the first pass already checked them for this
                                            // action and storage pair.
                                            for (int l = 0; l < Config.Group[j].Parameter[k].Value.Length; l++)
                                            {
                                                cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value = Config.Group[j].Parameter[k].Value[l].Value;
                                            }
                                        }
                                        // For a save to file, the device's stored values are
                                        // checked instead of being overwritten by `Config` values.
                                        if (storageType == (byte)cConst.STORAGE_TYPE.FILE)
                                        {
                                            ParamCaption = cSetting.GetCaption((byte)cConst.SETTING.L_CURRENT, (byte)cConst.CAPTION_TYPE.CURRENT, Config.Group[j].Parameter[k].CaptionID);
                                            if (ParamCaption == "") ParamCaption = cConst.PARAM_CAP + " " + (k + 1).ToString();
                                            for (int l = 0; l < Config.Group[j].Parameter[k].Value.Length; l++)
                                            {
                                                ValueCaption = cSetting.GetCaption((byte)cConst.SETTING.L_CURRENT, (byte)cConst.CAPTION_TYPE.CURRENT, Config.Group[j].ValueCaptionID[l]);
                                                if (ValueCaption == "") ValueCaption = cConst.VALUE_CAP + " " + (l + 1).ToString();
                                                // The error prefix adds the object caption, a
                                                // backslash and the device caption in front of the
                                                // "group/parameter/value" path, so the user can tell
                                                // which device failed.
                                                ErrorOperation = cGroup.Network.Objects[Device.ObjIdx].Caption + "\\" + cGroup.Network.Objects[Device.ObjIdx].Devices[Device.DevIdx].Caption + " - " + GroupCaption + "/" + ParamCaption + "/" + ValueCaption + " - ";

                                                //проверка на заполненность значений редакторов
                                                if (cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value == "" &&
                                                    cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.EDITOR &&
                                                    cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.R_EDITOR &&
                                                    cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.CHECKED &&
                                                    cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.COMBOBOX &&
                                                    cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.R_COMBOBOX &&
                                                    cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType != (byte)cConst.EDITOR_TYPE.LINE)
                                                {
                                                    // The same empty-value rule as the first pass,
                                                    // applied to the device's value and its editor.
                                                    MessageBox.Show(ErrorOperation + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    return false;
                                                }
                                                //проверки на диапазоны значений
                                                try
                                                {
                                                    // These range checks mirror the first pass, but they
                                                    // read the value and `EditorID` from `tmpConfig`
                                                    // rather than `Config`.
                                                    if (cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.INTEGER)
                                                    {
                                                        if (long.Parse(cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value) > long.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                                        {
                                                            ErrorOperation += cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                            MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                        if (long.Parse(cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value) < long.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit))
                                                        {
                                                            ErrorOperation += cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                            MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                    }
                                                    if (cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.REAL)
                                                    {
                                                        if (double.Parse(cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value) > double.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                                        {
                                                            ErrorOperation += cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                            MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                        if (double.Parse(cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value) < double.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit))
                                                        {
                                                            ErrorOperation += cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                            MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                    }
                                                    if (cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.D_EDITOR)
                                                    {
                                                        if (DateTime.Compare(DateTime.Parse(cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value), DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit)) > 0)
                                                        {
                                                            ErrorOperation += cConst.VALUE_MAX_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit;
                                                            MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                        if (DateTime.Compare(DateTime.Parse(cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value), DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit)) < 0)
                                                        {
                                                            ErrorOperation += cConst.VALUE_MIN_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit;
                                                            MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                            return false;
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    // As in the first pass, any exception from parsing
                                                    // inside the try is shown as an unfilled-value
                                                    // error.
                                                    MessageBox.Show(ErrorOperation + cConst.EDITOR_FILL_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                    return false;
                                                }
                                                // This length check is again outside the try, so
                                                // limits that cannot be parsed as int throw to the
                                                // caller.
                                                if (cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.EDITOR ||
                                                    cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].EditorType == (byte)cConst.EDITOR_TYPE.R_EDITOR)
                                                {
                                                    if (cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value.Length < int.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit) ||
                                                        cMain.tmpConfig.Group[j].Parameter[k].Value[l].Value.Length > int.Parse(cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit))
                                                    {
                                                        ErrorOperation += cConst.VALUE_LENGTH_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MinLimit + " " + cConst.VALUE_STRING_END_ERR_CAP + " " + cMain.Editor[cMain.tmpConfig.Group[j].Parameter[k].Value[l].EditorID].MaxLimit + " " + cConst.VALUE_STRING_SIMBOL_ERR_CAP;
                                                        MessageBox.Show(ErrorOperation, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                                        return false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Each device in the range is saved before the next one is loaded. If a later
                    // device fails a check, the earlier devices stay saved and the failing device
                    // is not saved.
                    cMain.SaveConfigToFile((byte)cConst.DataBaseType.DEVICE, cGroup.Network.Objects[Device.ObjIdx].Devices[Device.DevIdx].UniqueKey);
                }
            }
            // Reached only when every picked value passed and every device in the range was saved.
            return true;
        }
    }
}
