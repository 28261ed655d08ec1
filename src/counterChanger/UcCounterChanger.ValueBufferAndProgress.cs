/*
 * Turns configuration and command values into native transfer buffers, validates a command against
 * its editor limits, drives a progress panel, and switches the active device module.
 * WriteConfigValueToBuffer parses a value's text by the type of its editor only for a Set request,
 * then allocates a BSTR-backed buffer sized for that type for both Set and Get and copies the raw
 * bytes in for Set. CreateProgressDlg disables the parent's controls and shows the panel for the
 * current Platform; AddToProgressDlg advances it; CloseProgressDlg disposes it and re-enables the
 * controls. CheckCommand checks every cMain.Command value and then saves the command for a range
 * of selected devices. ChangeActiveDevice saves and clears the current device state, loads the new
 * module's language and library, and re-applies protocol, channel and storage.
 */
using System;
using System.Windows.Forms;
using AdminTools;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace counterChanger
{
    //---------------------------------------------------------------------------
    public partial class UcCounterChanger: UserControl
    {
        //------------------------------------------------------------------------------
        //первоначальная запись значения в буфер
        private static unsafe cMain.EXT_VALUE WriteConfigValueToBuffer(byte actionType,int groupId,int paramId,int valueId)
        {
            int i;
            int j;
            // Returned to the caller with VType, VSize and VBuffer filled in; for an editor type
            // that neither switch handles it comes back with default fields.
            cMain.EXT_VALUE tmpValue=new cMain.EXT_VALUE();
            string tmpBuffer;
            int tmpInt=0;
            byte tmpByte=0;
            long tmpLong=0;
            double tmpDouble=0;
            string tmpString="";
            // Fallback date: when a date text does not parse, the native date written for Set is
            // 2001-01-01 00:00:00.000.
            DateTime tmpDateTime=new DateTime(2001,1,1);
            cSetting.DATETIME tmpNativeDateTime=new cSetting.DATETIME();
            char[] tmpCharArray;
            // The arrays start empty, so for Get, or for a scalar editor, the array copy loops
            // further down write nothing.
            byte[] tmpByteArray=new byte[0];
            long[] tmpLongArray=new long[0];
            double[] tmpDoubleArray=new double[0];
            DateTime[] tmpDateTimeArray=new DateTime[0];

            //получение текущего значений         
            if (actionType==(byte)cConst.setGet.Set)
            {
                // Only a Set request converts the stored text. The editor attached to the value
                // decides how that text is read, and each case leaves its result in tmpLong,
                // tmpDouble, tmpString, tmpNativeDateTime or one of the arrays.
                switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
                {
                    // Only the text "+" counts as true, so "+" gives 1, and "-", "" or anything
                    // else gives 0.
                    case (byte)cConst.editorType.BoolValue:
                        //логический
                        if (cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value == "+") 
                            tmpLong = 1;
                        else 
                            tmpLong = 0;
                        break;
                    // The stored text is an index into the editor's Item list, and the number sent
                    // is that item's Value. For example, text "2" with Item[2].Value "115200"
                    // gives tmpLong 115200.
                    case (byte)cConst.editorType.EnumInt:
                        //перечислимый 
                        tmpInt = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        // An index outside the Item list leaves tmpLong at 0. A non-numeric index
                        // text makes int.Parse throw, because that call sits outside any try.
                        if (tmpInt >= 0 && tmpInt < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length)
                        {
                            // An item text that does not parse as long is swallowed and leaves 0.
                            try{tmpLong = long.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[tmpInt].Value);}
                            catch{}
                        }
                        break;
                    // Same index lookup as EnumInt, but the chosen item's text becomes a double;
                    // an out-of-range index or bad item text leaves 0.0.
                    case (byte)cConst.editorType.EnumFloat:
                        //перечислимый 
                        tmpInt = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        if (tmpInt >= 0 && tmpInt < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length)
                        {
                            try{tmpDouble = double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[tmpInt].Value);}
                            catch{}
                        }
                        break;
                    // An out-of-range index leaves tmpString empty, so an empty string is sent.
                    case (byte)cConst.editorType.EnumString:
                        //перечислимый 
                        tmpInt = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        if (tmpInt >= 0 && tmpInt < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length)
                            tmpString = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[tmpInt].Value;
                        break;
                    // The chosen item's text is parsed as a date. Whatever date results, the
                    // parsed one or the 2001-01-01 fallback, is then split into the native
                    // struct's ushort fields.
                    case (byte)cConst.editorType.EnumDateTime:
                        //перечислимый 
                        tmpInt = int.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);
                        if (tmpInt >= 0 && tmpInt < cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length)                        
                        {                            
                            try{tmpDateTime = DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[tmpInt].Value);}
                            catch{}
                        }
                        tmpNativeDateTime.Year = (ushort) tmpDateTime.Year;
                        tmpNativeDateTime.Month = (ushort) tmpDateTime.Month;
                        tmpNativeDateTime.Day = (ushort) tmpDateTime.Day;
                        tmpNativeDateTime.Hour = (ushort) tmpDateTime.Hour;
                        tmpNativeDateTime.Min = (ushort) tmpDateTime.Minute;
                        tmpNativeDateTime.Sec = (ushort) tmpDateTime.Second;
                        tmpNativeDateTime.MSec = (ushort) tmpDateTime.Millisecond;                        
                        break;
                    // Text that does not parse as long is swallowed and leaves 0.
                    case (byte)cConst.editorType.Int:
                        //целое
                        try{tmpLong = long.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);}
                        catch{}
                        break;
                    case (byte)cConst.editorType.Float:
                        //вещественное
                        try{tmpDouble = double.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);}
                        catch{}
                        break;
                    // String and Ip values are sent as their text without any conversion.
                    case (byte)cConst.editorType.String:
                    case (byte)cConst.editorType.Ip:
                        //строка/ip-адрес
                        tmpString = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value;
                        break;
                    // A date that does not parse leaves the 2001-01-01 fallback, and that fallback
                    // is copied into the native struct.
                    case (byte)cConst.editorType.DateTime:
                        //дата/время
                        try{tmpDateTime = DateTime.Parse(cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value);}
                        catch{}
                        tmpNativeDateTime.Year = (ushort) tmpDateTime.Year;
                        tmpNativeDateTime.Month = (ushort) tmpDateTime.Month;
                        tmpNativeDateTime.Day = (ushort) tmpDateTime.Day;
                        tmpNativeDateTime.Hour = (ushort) tmpDateTime.Hour;
                        tmpNativeDateTime.Min = (ushort) tmpDateTime.Minute;
                        tmpNativeDateTime.Sec = (ushort) tmpDateTime.Second;
                        tmpNativeDateTime.MSec = (ushort) tmpDateTime.Millisecond;
                        break;
                    // The text is a mask with one character per editor item. Every element is
                    // first set to the editor's MinLimit. If the mask has at least as many
                    // characters as there are items, each '+' position takes that item's Value
                    // instead. For example, three items valued "1", "2", "4" with MinLimit "0" and
                    // mask "+-+" give [1, 0, 4].
                    case (byte)cConst.editorType.ArrBool:
                        //массив булевых величин
                        tmpCharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        tmpByteArray = new byte[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        for (i=0;i<tmpByteArray.Length;i++)
                            tmpByteArray[i]=byte.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit);                        
                        // A mask shorter than the item count leaves every element at MinLimit.
                        // Mask characters beyond the item count are ignored.
                        if (tmpCharArray.Length < tmpByteArray.Length) break;
                        for (i = 0; i < tmpByteArray.Length; i++)
                        {
                            if (tmpCharArray[i] == '+') 
                                tmpByteArray[i] = byte.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value);                            
                        }
                        break;
                    // Same mask rule as ArrBool, with long elements. A MinLimit or item text that
                    // does not parse throws here, because nothing catches it.
                    case (byte)cConst.editorType.ArrInt:
                        //массив целых величин
                        tmpCharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        tmpLongArray = new long[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        for (i=0;i<tmpLongArray.Length;i++)
                            tmpLongArray[i]=long.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit);
                        if (tmpCharArray.Length < tmpLongArray.Length) break;
                        for (i = 0; i < tmpLongArray.Length; i++)
                        {
                            if (tmpCharArray[i] == '+') 
                                tmpLongArray[i] = long.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value);
                        }                            
                        break;
                    // Same mask rule, with double elements taken from MinLimit and from the
                    // selected items.
                    case (byte)cConst.editorType.ArrFloat:
                        //массив вещественных величин
                        tmpCharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        tmpDoubleArray = new double[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        for (i=0;i<tmpDoubleArray.Length;i++)
                            tmpDoubleArray[i]=double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit);
                        if (tmpCharArray.Length < tmpDoubleArray.Length) break;
                        for (i = 0; i < tmpDoubleArray.Length; i++)
                        {
                            if (tmpCharArray[i] == '+') 
                                tmpDoubleArray[i] = double.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value);
                        }                            
                        break;
                    // Same mask rule, with DateTime elements; each is converted to the native
                    // layout later, while the buffer is filled.
                    case (byte)cConst.editorType.ArrDateTime:
                        //массив дата/время
                        tmpCharArray = cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].Value.ToCharArray();
                        tmpDateTimeArray = new DateTime[cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length];
                        for (i=0;i<tmpDateTimeArray.Length;i++)
                            tmpDateTimeArray[i]=DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].MinLimit);
                        if (tmpCharArray.Length < tmpDateTimeArray.Length) break;
                        for (i = 0; i < tmpDateTimeArray.Length; i++)
                        {
                            if (tmpCharArray[i] == '+') tmpDateTimeArray[i] = DateTime.Parse(cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item[i].Value);
                        }                            
                        break;
                }
            }
            //заполнение буфера значения
            switch (cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].EditorType)
            {
                // The second switch runs for both Set and Get. Each buffer is a BSTR built from
                // VSize null characters. Because BSTR characters are two bytes wide, the
                // allocation holds at least VSize bytes, which fits the byte writes below. Nothing
                // in this method frees VBuffer.
                case (byte) cConst.editorType.BoolValue:
                case (byte) cConst.editorType.EnumInt:
                case (byte) cConst.editorType.Int:
                    tmpValue.VType = (byte)cConst.varType.Int;
                    // Bool, enum-int and int values all go out as the 8-byte long. For Set, its
                    // bytes are copied in machine order; for Get, the buffer stays zeroed.
                    tmpValue.VSize = Marshal.SizeOf(tmpLong);
                    tmpBuffer = new string('\0',tmpValue.VSize);
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpBuffer);
                    if (actionType == (byte)cConst.setGet.Set)
                        for (i = 0; i < Marshal.SizeOf(tmpLong); i++) 
                            Marshal.WriteByte(tmpValue.VBuffer,i,((byte*)&tmpLong)[i]);                      
                    break;
                // Both float editors share the 8-byte double layout, copied byte by byte for Set.
                case (byte) cConst.editorType.EnumFloat:
                case (byte)cConst.editorType.Float:
                    tmpValue.VType = (byte) cConst.varType.Float;
                    tmpValue.VSize = Marshal.SizeOf(tmpDouble);
                    tmpBuffer = new string('\0', tmpValue.VSize);
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpBuffer);
                    if (actionType == (byte)cConst.setGet.Set)                    
                        for (i = 0; i < Marshal.SizeOf(tmpDouble); i++)                         
                            Marshal.WriteByte(tmpValue.VBuffer,i,((byte*)&tmpDouble)[i]);                                                                      
                    break;
                case (byte) cConst.editorType.EnumString:
                case (byte) cConst.editorType.String:
                case (byte) cConst.editorType.Ip:
                    // For Get, the buffer is sized from cConst.MAX_STRING instead of a value, so
                    // there is room for whatever is read back.
                    if (actionType == (byte)cConst.setGet.Get)                    
                        tmpString = cConst.MAX_STRING;                                            
                    tmpValue.VType = (byte) cConst.varType.String;
                    // VSize counts bytes of UTF-16 text, so "abc" gives 6.
                    tmpValue.VSize = tmpString.Length*2;
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpString);
                    break;
                case (byte) cConst.editorType.EnumDateTime:
                case (byte) cConst.editorType.DateTime:
                    // VSize is the marshalled size of the native date struct, and the struct's raw
                    // memory is copied for Set.
                    tmpValue.VType = (byte) cConst.varType.DateTime;
                    tmpValue.VSize = Marshal.SizeOf(tmpNativeDateTime);
                    tmpBuffer = new string('\0', tmpValue.VSize);
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpBuffer);                    
                    if (actionType == (byte)cConst.setGet.Set)                    
                        for (i = 0; i < Marshal.SizeOf(tmpNativeDateTime); i++) 
                            Marshal.WriteByte(tmpValue.VBuffer,i,((byte*)&tmpNativeDateTime)[i]);                             
                    break;
                case (byte) cConst.editorType.ArrBool:
                    tmpValue.VType = (byte) cConst.varType.Array;
                    // One byte per editor item, so three items give a 3-byte buffer.
                    tmpValue.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length*Marshal.SizeOf(tmpByte);                    
                    tmpBuffer = new string('\0', tmpValue.VSize);
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpBuffer);
                    if (actionType == (byte)cConst.setGet.Set)                    
                        for (i = 0; i < tmpByteArray.Length; i++) 
                            Marshal.WriteByte(tmpValue.VBuffer,i,tmpByteArray[i]);                                                                                                   
                    break;
                case (byte) cConst.editorType.ArrInt:
                    tmpValue.VType = (byte) cConst.varType.Array;
                    // Element i is written at offset i*8, so element 2 fills bytes 16 to 23.
                    tmpValue.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length*Marshal.SizeOf(tmpLong);                    
                    tmpBuffer = new string('\0', tmpValue.VSize);
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpBuffer);
                    if (actionType == (byte)cConst.setGet.Set)                    
                        for (i = 0; i < tmpLongArray.Length; i++) 
                        {
                            tmpLong = tmpLongArray[i];
                            for (j = 0; j < Marshal.SizeOf(tmpLong); j++) 
                                Marshal.WriteByte(tmpValue.VBuffer,i*Marshal.SizeOf(tmpLong)+j,((byte*)&tmpLong)[j]);                              
                        }
                    break;
                case (byte) cConst.editorType.ArrFloat:
                    tmpValue.VType = (byte) cConst.varType.Array;
                    // Same layout as ArrInt with doubles: element i is written at offset i*8.
                    tmpValue.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length*Marshal.SizeOf(tmpDouble);                    
                    tmpBuffer = new string('\0', tmpValue.VSize);
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpBuffer);
                    if (actionType == (byte)cConst.setGet.Set)                    
                        for (i = 0; i < tmpDoubleArray.Length; i++) 
                        {
                            tmpDouble = tmpDoubleArray[i];
                            for (j = 0; j < Marshal.SizeOf(tmpDouble); j++) 
                                Marshal.WriteByte(tmpValue.VBuffer,i*Marshal.SizeOf(tmpDouble)+j,((byte*)&tmpDouble)[j]);                               
                        }
                    break;
                case (byte) cConst.editorType.ArrDateTime:
                    tmpValue.VType = (byte) cConst.varType.Array;
                    tmpValue.VSize = cMain.Editor[cMain.tmpConfig.Group[groupId].Parameter[paramId].Value[valueId].EditorID].Item.Length*Marshal.SizeOf(tmpNativeDateTime);                    
                    tmpBuffer = new string('\0', tmpValue.VSize);
                    tmpValue.VBuffer = Marshal.StringToBSTR(tmpBuffer);
                    // Each date is first converted into the shared tmpNativeDateTime, and its
                    // bytes are then copied to offset i times the struct size.
                    if (actionType == (byte)cConst.setGet.Set)                                        
                        for (i = 0; i < tmpDateTimeArray.Length; i++) 
                        {
                            tmpNativeDateTime.Year = (ushort) tmpDateTimeArray[i].Year;
                            tmpNativeDateTime.Month = (ushort) tmpDateTimeArray[i].Month;
                            tmpNativeDateTime.Day = (ushort) tmpDateTimeArray[i].Day;
                            tmpNativeDateTime.Hour = (ushort) tmpDateTimeArray[i].Hour;
                            tmpNativeDateTime.Min = (ushort) tmpDateTimeArray[i].Minute;
                            tmpNativeDateTime.Sec = (ushort) tmpDateTimeArray[i].Second;
                            tmpNativeDateTime.MSec = (ushort) tmpDateTimeArray[i].Millisecond;
                            for (j = 0; j < Marshal.SizeOf(tmpNativeDateTime); j++) 
                            Marshal.WriteByte(tmpValue.VBuffer,i*Marshal.SizeOf(tmpNativeDateTime)+j,((byte*)&tmpNativeDateTime)[j]);                            
                        }
                    break;
            }
            // For Get the buffer holds only zeros, sized for the expected reply.
            return tmpValue;
        }
        //-------------------------------------------------------------------
        public static void CreateProgressDlg(double maxAllProgress, double maxDevProgress)
        {
            // Does nothing when ParentControl is null. Otherwise it disables every child of
            // ParentControl, so only the progress panel stays usable, and creates the panel for
            // Platform 1 or Platform 0; any other Platform value shows no panel.
            int i;

            if (ParentControl!=null)
            {
                for (i = 0; i < ParentControl.Controls.Count; i++) ParentControl.Controls[i].Enabled = false;
                // The desktop panel is centred in the parent. For example, a parent 800 wide and a
                // panel 300 wide give Left = 250.
                if (Platform == 1)
                {
                    _cProgress = new UcProgress();
                    _cProgress.Parent = ParentControl;
                    _cProgress.Left = (ParentControl.Width/2) - (_cProgress.Width/2);
                    _cProgress.Top = (ParentControl.Height/2) - (_cProgress.Height/2);
                    _cProgress.SetProgress(0, 0, maxAllProgress, maxDevProgress);
                    _cProgress.BringToFront();
                    _cProgress.Show();
                    // Focusing Stop sends keyboard input to the cancel button.
                    _cProgress.btnStop.Focus();
                }
                // The Platform 0 panel is given a parent but no position.
                if (Platform == 0)
                {
                    _cProgressM = new ucProgress_m();
                    _cProgressM.Parent = ParentControl;
                    _cProgressM.SetProgress(0, 0, maxAllProgress, maxDevProgress);
                    _cProgressM.BringToFront();
                    _cProgressM.Show();
                    _cProgressM.btnStop.Focus();
                }
            }
        }

        //-------------------------------------------------------------------
        public static void CloseProgressDlg()
        {
           // Disposes whichever progress panel exists and clears its field, so later
           // AddToProgressDlg calls skip it. It then enables every child of ParentControl.
           int i;

            // The null checks make a second call, or a call without a matching CreateProgressDlg,
            // harmless for the panels.
            if (_cProgress!=null)
            {
                _cProgress.Dispose();
                _cProgress=null;
            }
            if (_cProgressM != null)
            {
                _cProgressM.Dispose();
                _cProgressM = null;
            }
            if (ParentControl!=null)
            {
                for (i = 0; i < ParentControl.Controls.Count; i++) ParentControl.Controls[i].Enabled = true;
            }
        }
        //-------------------------------------------------------------------
        public static void AddToProgressDlg(double count,bool newDevice)
        {
            // The external progress callback gets the count converted by Convert.ToInt32, which
            // rounds to the nearest integer and sends halves to even, so 2.5 becomes 2 and 3.5
            // becomes 4.
            if (FnNetReportProgresAddValue!=null) FnNetReportProgresAddValue(Convert.ToInt32(count));
            // The same amount goes to whichever panel exists, together with the flag that marks
            // the start of a new device.
            if (_cProgress!=null)
            {
                _cProgress.AddToProgress(count,newDevice);
            }
            if (_cProgressM != null)
            {
                _cProgressM.AddToProgress(count, newDevice);
            }
            // Pumps pending window messages so the panel can repaint, and a Stop click can be
            // handled, while the caller keeps working on this thread.
            Application.DoEvents();
        }
        //---------------------------------------------------------------------------
        //проверка нап равильность заполнения полей на форме настройки параметров устройства
        public static bool CheckCommand(int startDeviceIndex,int deviceCount)
        {
            // Returns false at the first invalid value after showing an error. Otherwise it saves
            // the command for devices startDeviceIndex to startDeviceIndex+deviceCount-1 and
            // returns true.
            int i;
            string tmpCaption;
            cGroup.SELECTED_DEVICE tmpSelection;

            // The counter is raised before any check, so it grows even when validation fails.
            cMain.RequestCount++;
            //проверка правильности заполнения полей
            for (i=0;i<cMain.Command.Value.Length;i++)
            {
                // When no caption is found, the label is built from VALUE_CAP and the 1-based
                // position, so the third value is labelled with the number 3.
                tmpCaption=cSetting.GetCaption((byte) cConst.module.config,(byte) cConst.configCaption.Value,
                    cMain.Command.Value[i].CaptionID);
                if (tmpCaption=="") tmpCaption=cConst.VALUE_CAP+" "+(i+1).ToString();
                try
                {
                    // Any parse failure inside this try, of the value or of a limit, ends in the
                    // generic fill-error message below.
                    if (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType
                        ==(byte)cConst.editorType.Int)
                    {
                        // "" and a lone "-" are treated as not filled in, and both are reset to
                        // "". For example, "150" against MaxLimit "100" shows the maximum error.
                        if ((cMain.Command.Value[i].Value!="")&(cMain.Command.Value[i].Value!="-"))
                        {
                            if (long.Parse(cMain.Command.Value[i].Value) >
                                long.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit))
                            {
                                MessageBox.Show(tmpCaption+" - "+cConst.VALUE_MAX_ERR_CAP+" "
                                    +cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit,cConst.ERROR_CAPTION,
                                    MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                                return false;
                            }
                            if (long.Parse(cMain.Command.Value[i].Value) <
                                long.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit))
                            {
                                MessageBox.Show(tmpCaption+" - "+cConst.VALUE_MIN_ERR_CAP+" "
                                    +cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit,cConst.ERROR_CAPTION,
                                    MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }
                        else
                        {
                            // Resetting to "" makes the emptiness check after the try reject this
                            // value.
                            cMain.Command.Value[i].Value="";
                        }
                    }
                    if (cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType
                        ==(byte)cConst.editorType.Float)
                    {
                        // For floats, a lone "," also counts as not filled in and is reset to "".
                        if ((cMain.Command.Value[i].Value!="")&(cMain.Command.Value[i].Value!="-")&(cMain.Command.Value[i].Value!=","))
                        {
                            if (double.Parse(cMain.Command.Value[i].Value) >
                                double.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit))
                            {
                                MessageBox.Show(tmpCaption+" - "+cConst.VALUE_MAX_ERR_CAP+" "
                                    +cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit,cConst.ERROR_CAPTION,
                                    MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                                return false;
                            }
                            if (double.Parse(cMain.Command.Value[i].Value) <
                                double.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit))
                            {
                                MessageBox.Show(tmpCaption+" - "+cConst.VALUE_MIN_ERR_CAP+"  "
                                    +cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit,cConst.ERROR_CAPTION,
                                    MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }
                        else
                        {
                            cMain.Command.Value[i].Value="";
                        }
                    }
                    // Dates are range-checked only when text is present, and both limits are
                    // compared with DateTime.Compare.
                    if ((cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType==(byte)cConst.editorType.DateTime)
                        &(cMain.Command.Value[i].Value!=""))
                    {
                        if (DateTime.Compare(DateTime.Parse(cMain.Command.Value[i].Value),
                            DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit))>0)
                        {
                            MessageBox.Show(tmpCaption+" - "+cConst.VALUE_MAX_ERR_CAP+" "+cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit,
                                cConst.ERROR_CAPTION,MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                            return false;
                        }
                        if (DateTime.Compare(DateTime.Parse(cMain.Command.Value[i].Value),
                            DateTime.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit))<0)
                        {
                            MessageBox.Show(tmpCaption+" - "+cConst.VALUE_MIN_ERR_CAP+" "+cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit,
                                cConst.ERROR_CAPTION,MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                            return false;
                        }
                    }
                }
                catch
                {
                    // Reached when the value text or a limit cannot be parsed for its editor type.
                    MessageBox.Show(tmpCaption+" - "+cConst.EDITOR_FILL_ERR_CAP,cConst.ERROR_CAPTION,MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                    return false;
                }
                // An empty value is rejected for every editor type except String, Ip and the four
                // array types, so empty enum and bool values fail here too.
                if ((cMain.Command.Value[i].Value=="")
                    &(cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType!=(byte)cConst.editorType.String)
                    &(cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType!=(byte)cConst.editorType.Ip)
                    &(cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType!=(byte)cConst.editorType.ArrBool)
                    &(cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType!=(byte)cConst.editorType.ArrInt)
                    &(cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType!=(byte)cConst.editorType.ArrFloat)
                    &(cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType!=(byte)cConst.editorType.ArrDateTime))
                {
                    {
                        MessageBox.Show(tmpCaption+" - "+cConst.EDITOR_FILL_ERR_CAP,cConst.ERROR_SET_CAPTION,MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
                // For String and Ip, the length must lie between MinLimit and MaxLimit inclusive.
                // For example, limits 1 and 15 accept 1 to 15 characters. This int.Parse is
                // outside the try, so bad limits throw instead of showing a message.
                if ((cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType==(byte)cConst.editorType.String)|(cMain.CommandEditor[cMain.Command.Value[i].EditorID].EditorType==(byte)cConst.editorType.Ip))
                {
                    if ((cMain.Command.Value[i].Value.Length<int.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit))||
                        (cMain.Command.Value[i].Value.Length>int.Parse(cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit)))
                    {
                        MessageBox.Show(tmpCaption+" - "+cConst.VALUE_LENGTH_ERR_CAP+" "+cMain.CommandEditor[cMain.Command.Value[i].EditorID].MinLimit+
                            " "+cConst.VALUE_STRING_END_ERR_CAP+" "+cMain.CommandEditor[cMain.Command.Value[i].EditorID].MaxLimit+
                            " "+cConst.VALUE_STRING_SIMBOL_ERR_CAP,cConst.ERROR_CAPTION,MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }
            // With no checked devices, nothing is saved and the method still returns true.
            if (cMain.CheckCount>0)
            {
                // A start index outside 0 to CheckCount-1, or a range past the end, returns false
                // without a message. For example, CheckCount 5 with start 3 and count 3 fails
                // because 6 > 5.
                if (startDeviceIndex<0 | startDeviceIndex>=cMain.CheckCount | startDeviceIndex+deviceCount>cMain.CheckCount)
                {
                    return false;
                }
                // Each selected position is mapped to its object and device, and the command is
                // saved under that device's UniqueKey.
                for (i=startDeviceIndex;i<startDeviceIndex+deviceCount;i++)
                {
                    tmpSelection=cGroup.GetSelectedDevice(i);
                    cMain.SaveCommandToFile(cGroup.Network.Objects[tmpSelection.ObjIdx].Devices[tmpSelection.DevIdx].UniqueKey);
                }
            }
            return true;
        }
        //---------------------------------------------------------------------------
        //функция изменения данных при смене типа устройства
        public static bool ChangeActiveDevice(int newModuleIdx,int currentModuleIdx)
        {            
            // Returns false when the new module's language or library fails to load; otherwise it
            // returns true.
            IntPtr tmpPath;
            int tmpOldProtocolId;
            int tmpOldCommChanId;
            int tmpOldStorageId;
            string tmpModuleName;

            // A negative index means no module. The current parameters are saved, the device
            // library is freed, and the parameters are cleared.
            if (newModuleIdx>=0)
            {
                // Selecting the already active module changes nothing and returns true.
                if (newModuleIdx!=currentModuleIdx)
                {
                    cMain.SaveDeviceParameters();
                    // The old protocol, channel and storage ids are read before
                    // ClearDeviceParameters runs, and later passed to the ChangeActive calls as
                    // the previous ids.
                    tmpOldProtocolId= cGroup.ActiveModule.ProtocolID;
                    tmpOldCommChanId = cGroup.ActiveModule.CommChanID;
                    tmpOldStorageId = cGroup.ActiveModule.StorageID;
                    ClearDeviceParameters();
                    //загрузка dll-библиотеки устройств выбранного ппи
                    tmpModuleName = cSetting.DeviceDllList[newModuleIdx].ModuleName;
                    // The language is loaded before the library. If it fails, the device library
                    // is freed and an error is shown.
                    if (cSetting.LoadModuleLanguage((byte) cConst.module.config,tmpModuleName))
                    {
                        // The module path is handed to the native loader as a BSTR, and it is
                        // freed on both outcomes of LoadDll.
                        tmpPath = Marshal.StringToBSTR(cSetting.DeviceDllList[newModuleIdx].ModulePath);                        
                        // A LoadDll result of 0 is treated as success.
                        if (cSetting.LoadDll((byte) cConst.module.config,(byte) cConst.action.Init,tmpPath) == 0)
                        {
                            Marshal.FreeBSTR(tmpPath);
                            //установка активного устройства
                            cGroup.ActiveModule.ModuleName=tmpModuleName;
                            cGroup.ActiveModule.ModuleIdx=newModuleIdx;
                            // VersionIdx -1 means no version is chosen for the new module. The new
                            // protocol, channel and storage ids are read from ActiveModule after
                            // SetDeviceModuleSetting has run. Each one that cannot be applied,
                            // with a Code other than cSuccess, is set to -1 while the switch still
                            // succeeds.
                            cGroup.ActiveModule.VersionIdx=-1;
                            //загрузка параметров устройств
                            SetDeviceModuleSetting(tmpModuleName);
                            //установка текущего протокола
                            if (ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID,
                                tmpOldProtocolId).Code!=(byte) cConst.res.cSuccess)cGroup.ActiveModule.ProtocolID=-1;
                            //установка текущего канала связи
                            if (ChangeActiveCommChan(cGroup.ActiveModule.CommChanID,
                                tmpOldCommChanId).Code!=(byte) cConst.res.cSuccess)cGroup.ActiveModule.CommChanID=-1;
                            //установка текущего источника
                            if (ChangeActiveStorage(cGroup.ActiveModule.StorageID,
                                tmpOldStorageId).Code!=(byte) cConst.res.cSuccess)cGroup.ActiveModule.StorageID=-1;
                        }
                        else
                        {
                            Marshal.FreeBSTR(tmpPath);
                            // A library that fails to load is released, and false is returned
                            // without a message.
                            cMain.FreeDeviceDll();
                            return false;                           
                        }
                    }
                    else
                    {
                        // Releases the device library before the error is shown and before false
                        // is returned.
                        cMain.FreeDeviceDll();
                        MessageBox.Show(cConst.LANGUAGE_LOAD_ERR_CAP,cConst.ERROR_CAPTION,MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
            }
            else
            {
                //выгружаем библиотеку
                cMain.SaveDeviceParameters();
                cMain.FreeDeviceDll();
                ClearDeviceParameters();
            }
            // Also reached when the index is unchanged or negative.
            return true;
        }
    }    
}
