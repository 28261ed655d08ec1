/*
 * Drives a radio modem from a settings panel. Each button handler clears the shared operation
 * table fMain.ModemOps with Reset, marks the operations it wants through ExecuteFl, fills in their
 * values, then starts the run with Device.ExecuteModemCmd(-1). Reset has to come first: every
 * handler uses the same table, so without it flags from an earlier click would be sent again. Read
 * results come back through the same table, and after a run SetModemVisual copies the stored
 * strings into the fields of operations flagged for display on this form. Input is checked before
 * the command is sent, and a failed check returns without sending.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;


namespace ModemTools {
    public partial class ucModem : UserControl {

        const string CstrComOptions     = " Настройки ";

        const string CstrAddr           = "Адрес модуля:";
        const string CstrNetId          = "Идентификатор сети:";
        const string CstrFreq           = "Частота, используемая сетью, КГц:";

        const string CstrRead           = "Считать";
        const string CstrWrite          = "Записать";
        const string CstrDelete         = "Удалить все узлы";
        const string CstrDeleteTip      = "Удалить обнаруженные узлы и данные сети";
        const string CstrStartNet       = "Активировать построение";
        const string CstrStopNet        = "Остановить построение";
        const string CstrNet            = " Управление сетью ";
        
        const string CstrReadNetStatus  = "Считать";
        const string CstNetStatus       = " Статус сети ";

        const string Cstr_WriteCommon   = "Записать";
        const string CstrWritePars      = " Параметры для записи ";
        const string CstrDataRate       = "Скорость передачи данных, бит/c:";
        const string CstrSerialRate     = "Скорость COM-порта, бит/c:";
        const string CstrIOdelay        = "Задержка ввода/вывода, c:";

        const string CsrtReadWrite      = " Параметры для чтения/записи ";

        const string CstrPowerControl   = "Управление мощностью сигнала";
        const string CstrSetLowPower    = "Установить мощность";
        const string CstrPowerVal      = "Индекс мощности";

        /// <summary>
        /// Entries use a comma as the decimal separator and are only shown as text. Write sends the
        /// position in this list, not the number, so "1,5" goes out as 2.
        /// </summary>
        public static string[] IOdelays = { "0,5", "1", "1,5", "2", "2,5", "3", "3,5", "4" };

        public static string[] NetStatus = { "Построение сети активно",
                                             "Построение сети остановлено"
                                           };
        /// <summary>
        /// Limit passed on each edit of TB_NetId. Its five digits match NetIdMaxSymbols, which caps
        /// the length of the box.
        /// </summary>
        public static UInt16 NetIdMaxVal = 65535;
        public static UInt16 NetIdMaxSymbols = 5;

        public static UInt16 FreqMaxSymbols = 8;
        /// <summary>
        /// Eight digits long, matching FreqMaxSymbols, which caps the length of TB_Freq.
        /// </summary>
        public static UInt32 FreqMaxVal = 16777216;

        const string CstrWrongPowerVal  = "Указан некорректный индекс мощности";
        const string CstrEmptyPowerVal  = "Не указан индекс мощности";

        const string Cstr               = "";

        /// <summary>
        /// Holds this control once its Load event has run and stays null until then, so other code
        /// can reach the loaded instance.
        /// </summary>
        public static ucModem rfModem;

        public ucModem() {
            InitializeComponent();
        }

        /// <summary>
        /// Fills captions and drop-down lists at load time rather than in the designer, and
        /// publishes this instance through rfModem.
        /// </summary>
        private void ucModem_Load(object sender, EventArgs e) {
        
            rfModem = this;

            

            GrB_ParsToWrite.Text = CstrWritePars;
            B_CoomonWrite.Text = Cstr_WriteCommon;
            L_DataRate.Text         = CstrDataRate;
            // The counts in Device decide how many entries are copied, and the first entry becomes
            // the default selection.
            for (byte i = 0; i < Device.DataRatesN; i++)
                CB_DataRate.Items.Add(Device.DataRates[i]);
            CB_DataRate.Text        = Device.DataRates[0];
            L_SerialRate.Text       = CstrSerialRate;
            for (byte i = 0; i < Device.SerialRatesN; i++)
                CB_SerialRate.Items.Add(Device.SerialRates[i]);
            CB_SerialRate.Text      = Device.SerialRates[0];
            L_IOdelay.Text          = CstrIOdelay;
            for (byte i = 0; i < IOdelays.Length; i++)
                CB_IOdelay.Items.Add(IOdelays[i]);
            CB_IOdelay.Text         = IOdelays[0];
            // All parameters start ticked, so a first Write or Read click covers every field.
            ChB_DataRate.Checked    = true;
            ChB_SerialRate.Checked  = true;
            ChB_IOdelay.Checked     = true;
            GrB_ReadWirte.Text      = CsrtReadWrite;
            L_Freq.Text         = CstrFreq;
            TB_Freq.MaxLength   = FreqMaxSymbols;
            L_NetId.Text        = CstrNetId;
            TB_NetId.MaxLength  = NetIdMaxSymbols;
            B_Read.Text         = CstrRead;
            B_Write.Text        = CstrWrite;
            ChB_Freq.Checked    = true;
            ChB_NetId.Checked   = true;
            GrB_Power.Text      = CstrPowerControl;
            B_SetLowPower.Text  = CstrSetLowPower;
            L_PowerVal.Text    = "Индекс мощности:";
            for (byte i = 0; i < Device.PowerValsN; i++)
                CB_PowerVal.Items.Add(Device.PowerVals[i]);
            // Preselects the last entry of Device.PowerVals.
            CB_PowerVal.Text    = Device.PowerVals[Device.PowerVals.Length-1];



            GrB_Regnode.Text = "Изменение частот модулей";
            B_RegnodeExecute.Text = "Выполнить";
            L_RegnodeNodesList.Text = "Адреса модулей в счётчиках:";

            GrB_Ver.Text = "Версия";
            B_Ver.Text = "Считать";
        }


        /// <summary>
        /// Each handler from here to the power button flags one operation and runs it with no
        /// value. Only this one catches exceptions and hands them to Main.ExceptionCommonProc.
        /// </summary>
        private void B_DelNodes_click(object sender, EventArgs e) {
            try {
                fMain.ModemOps.Reset();
                fMain.ModemOps.Operations[(byte)ModemOpsIndex.DELNET].ExecuteFl = true;

                Device.ExecuteModemCmd(-1);
            } //try
            catch (Exception exc) {
                Main.ExceptionCommonProc(exc);
            } //catch
        }


        private void B_StopNet_Click(object sender, EventArgs e) {
            fMain.ModemOps.Reset();
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.STOPMT].ExecuteFl = true;

            Device.ExecuteModemCmd(-1);
        }

        private void B_StartNet_Click(object sender, EventArgs e) {
            fMain.ModemOps.Reset();
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.MTNET].ExecuteFl = true;

            Device.ExecuteModemCmd(-1);
        }

        private void B_ReadNetStatus_Click(object sender, EventArgs e) {
            fMain.ModemOps.Reset();
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.STATUS].ExecuteFl = true;

            Device.ExecuteModemCmd(-1);
        }

        private void B_SetLowPower_Click(object sender, EventArgs e) {
            // With the DropDownList style the text comes from the selected item, so empty text
            // means nothing was chosen.
            if (CB_PowerVal.Text == "") {
                VisualShurp.VisLib.ShowErr(CstrEmptyPowerVal);
                CB_PowerVal.Focus();
                return;
            }

            // Only indices 0 to 4 pass. The index, not the shown text, becomes the operation
            // value, so picking the third entry sends 2.
            if (CB_PowerVal.SelectedIndex < 0 || CB_PowerVal.SelectedIndex > 4) {
                VisualShurp.VisLib.ShowErr(CstrWrongPowerVal);
                CB_PowerVal.Focus();
                return;
            }

            fMain.ModemOps.Reset();
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.SET_LOW_POWER].ExecuteFl = true;
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.SET_LOW_POWER].Val = (uint)CB_PowerVal.SelectedIndex;

            Device.ExecuteModemCmd(-1);
        }



        /// <summary>
        /// Flags one combo-box parameter for the common write. An unticked box returns true so the
        /// caller moves on. A ticked box with no selection warns, takes focus and returns false,
        /// which stops the whole write. The value stored is the selected index converted to a byte.
        /// </summary>
        bool Write(CheckBox chb, ComboBox cb, ModemOpsIndex index) {
            if (chb.Checked == false) return true;

            if (cb.Text == "") {
                VisualShurp.VisLib.ShowWar("Для выполнения операции необходимо указать значение параметра");
                cb.Focus();
                return false;
            } //if (cb.Text == "")

            fMain.ModemOps.Operations[(byte)index].ExecuteFl = true;
            fMain.ModemOps.Operations[(byte)index].Val = Convert.ToByte(cb.SelectedIndex);

            return true;
        }

        private void B_CoomonWrite_Click(object sender, EventArgs e) {
            // Reset runs before the checks, so an early return leaves only this click's flags and
            // sends no command.
            fMain.ModemOps.Reset();

            if (!Write(ChB_DataRate, CB_DataRate, ModemOpsIndex.DATA_RATE)) return;
            if (!Write(ChB_SerialRate, CB_SerialRate, ModemOpsIndex.SERIAL_RATE)) return;
            if (!Write(ChB_IOdelay, CB_IOdelay, ModemOpsIndex.IO_DELAY)) return;

            // Checked after the Write calls. When all three boxes are unticked, nothing was
            // flagged and there is nothing to send.
            if (!ChB_DataRate.Checked && !ChB_SerialRate.Checked && !ChB_IOdelay.Checked) {
                VisualShurp.VisLib.ShowWar("Для выполнения операции необходимо выбрать хотя бы один параметр");
                return;
            }

            Device.ExecuteModemCmd(-1);

            }

        


        /// <summary>
        /// установка в поле визуализации значений после выполнения операций
        /// юсли операция выполнена, результат выполнения - ошибка отсутствует
        /// тип операции - чтение, тип визуализации - сеть модема
        /// </summary>
        /// <param name="tb">поля с визуализируемыми данными</param>
        /// <param name="index">индекс операции для обработки визуализации</param>
        void SetVisualData(ref TextBox tb, ModemOpsIndex index) {
            // A write leaves the typed text as it is. Only an executed READ with SetVisual set to
            // ModemForm replaces it.
            if (fMain.ModemOps.Operations[(byte)index].ExecuteFl &&
                fMain.ModemOps.Operations[(byte)index].OperType == OPER_TYPE.READ &&
                fMain.ModemOps.Operations[(byte)index].SetVisual == SetDataVisual.ModemForm)
                tb.Text = fMain.ModemOps.Operations[(byte)index].StrVal;
        } //set_visual_data



        /// <summary>
        /// установка полей визуализации значений после выполнения операций
        /// </summary>
        public void SetModemVisual() {
            // A field is overwritten only if its operation ran as a READ flagged for this form,
            // which is what ReadPar sets up.
            SetVisualData(ref TB_Freq,   ModemOpsIndex.FREQ);
            SetVisualData(ref TB_NetId,  ModemOpsIndex.NET_ID);

            // Version text needs only ExecuteFl and SetVisual; OperType is not checked here.
            ModemPar par = fMain.ModemOps.Operations[(byte)ModemOpsIndex.VER];
            if (par.ExecuteFl && par.SetVisual == SetDataVisual.ModemForm)
                RTB_Ver.Text = fMain.ModemOps.Operations[(byte)ModemOpsIndex.VER].StrVal;
        } //setVisualData




        /// <summary>
        /// Each edit passes the box and its limit to VisLib.TB_ControlMaxVal.
        /// </summary>
        private void TB_Freq_TextChanged(object sender, EventArgs e) {
            VisualShurp.VisLib.TB_ControlMaxVal(sender, FreqMaxVal);
        }

        /// <summary>
        /// Key filtering for both numeric boxes goes through VisLib.TB_OnlyNum.
        /// </summary>
        private void TB_Freq_KeyPress(object sender, KeyPressEventArgs e) {
            VisualShurp.VisLib.TB_OnlyNum(sender, e);
        }

        private void TB_NetId_TextChanged(object sender, EventArgs e) {
            VisualShurp.VisLib.TB_ControlMaxVal(sender, NetIdMaxVal);
        }

        private void TB_NetId_KeyPress(object sender, KeyPressEventArgs e) {
            VisualShurp.VisLib.TB_OnlyNum(sender, e);
        }





        /// <summary>
        /// Prepares a read for one field. It clears the box before the command is sent and marks
        /// the operation as READ with ModemForm display, so SetModemVisual fills tb after the run.
        /// An unticked box sets nothing.
        /// </summary>
        void ReadPar(CheckBox chb, ref TextBox tb, ModemOpsIndex index) {
            if (chb.Checked == false) return;

            tb.Text = "";

            fMain.ModemOps.Operations[(byte)index].OperType  = OPER_TYPE.READ;
            fMain.ModemOps.Operations[(byte)index].ExecuteFl = true;
            fMain.ModemOps.Operations[(byte)index].SetVisual = SetDataVisual.ModemForm;
        }

        private void B_Read_Click(object sender, EventArgs e) {
            fMain.ModemOps.Reset();

           

            ReadPar(ChB_Freq,   ref TB_Freq,   ModemOpsIndex.FREQ);
            ReadPar(ChB_NetId,  ref TB_NetId,  ModemOpsIndex.NET_ID);

            // Same at-least-one check as the common write. ReadPar sets no flag for an unticked
            // box, so with both unticked the table stays empty.
            if (ChB_Freq.Checked == false && 
                ChB_NetId.Checked == false) {
                VisualShurp.VisLib.ShowWar("Для выполнения операции необходимо выбрать хотя бы один параметр");
                return;
            }

            Device.ExecuteModemCmd(-1);
        }

        /// <summary>
        /// Write counterpart of ReadPar. It stores the typed text as StrVal with OperType WRITE and
        /// leaves SetVisual untouched. Because SetVisualData skips WRITE entries, the typed text
        /// stays in place after the run. A ticked but empty field warns and stops the whole write.
        /// </summary>
        bool WritePar(CheckBox chb, ref TextBox tb, ModemOpsIndex index) {
            if (chb.Checked == false) return true;

            if (tb.Text == "") {
                VisualShurp.VisLib.ShowWar("Для выполнения операции необходимо указать значение параметра");
                tb.Focus();
                return false;
            } //if (tb.Text == "")

            fMain.ModemOps.Operations[(byte)index].OperType  = OPER_TYPE.WRITE;
            fMain.ModemOps.Operations[(byte)index].ExecuteFl = true;
            fMain.ModemOps.Operations[(byte)index].StrVal    = tb.Text;

            return true;
        }

        private void B_Write_Click(object sender, EventArgs e) {
            fMain.ModemOps.Reset();

            if (!WritePar(ChB_Freq,  ref TB_Freq,  ModemOpsIndex.FREQ)) return;
            if (!WritePar(ChB_NetId, ref TB_NetId, ModemOpsIndex.NET_ID)) return;

            if (ChB_Freq.Checked  == false && 
                ChB_NetId.Checked == false) {
                VisualShurp.VisLib.ShowWar("Для выполнения операции необходимо выбрать хотя бы один параметр");
                return;
            }

            Device.ExecuteModemCmd(-1);
        }

        /// <summary>
        /// Accepts digits, '.', '$', '#' and the control codes 8, 13, 22 and 3 (Backspace, Enter,
        /// Ctrl+V, Ctrl+C). Any other key blocks editing by making the box read-only. That state
        /// lasts until the next accepted key clears it.
        /// </summary>
        private void RTB_Regnode_KeyPress(object sender, KeyPressEventArgs e) {
            RichTextBox RTB = (RichTextBox)sender;
            
            if (e.KeyChar >= '0' && e.KeyChar <= '9' ||
                e.KeyChar == '.' || e.KeyChar == '$' || e.KeyChar == '#' ||
                e.KeyChar == 8 || e.KeyChar == 13 || e.KeyChar == 22 || e.KeyChar == 3)//back space,enter,vstavit,skopirovat
            {
                RTB.ReadOnly = false;

            }
            else
            {
                // Setting ReadOnly can change a RichTextBox's back color, so the color read just
                // before is put back to keep its look.
                Color backColor;

                backColor = RTB.BackColor;

                RTB.ReadOnly = true;
                RTB.BackColor = backColor;
            }
        }

        private void B_RegnodeExecute_Click(object sender, EventArgs e) {
            try {
                RegnodeExecute();
            } //try
            catch (Exception exc) {
                Main.ExceptionCommonProc(exc);
            } //catch
        }

        /// <summary>
        /// Treats each line of Rtb_Regnode as one module address. If every line passes, it sends
        /// the whole line array as Strs of the REGNODE operation. Main.ThrowErr is called inside
        /// the try of B_RegnodeExecute_Click, whose catch hands exceptions to
        /// Main.ExceptionCommonProc.
        /// </summary>
        void RegnodeExecute() {
            String[] strs = Rtb_Regnode.Lines;
            if (strs.Length == 0) {
                Main.ShowErr("Не указано ни одного модуля для перевода частоты.");
                Rtb_Regnode.Focus();
                return;
            } //if

            // Character offset of line i within the box text, used to highlight the bad line. The
            // +1 at the end of the loop counts the line break. With lines "123" and "", the empty
            // second line is found at offset 4, and one character there is selected.
            int start_pos = 0;
            for (int i = 0; i < strs.Length; i++) {
                if (strs[i] == "" || strs[i].Length <= 0) {
                    Rtb_Regnode.Focus();
                    Rtb_Regnode.Select(start_pos, 1);
                    Main.ThrowErr("В строке номер " + (i + 1).ToString() + " указан пустой адрес модуля.");
                    return;
                } //if

                // Device.AddrMaxSymbols sets the length limit; the message text itself states 12
                // digits.
                if (strs[i].Length > Device.AddrMaxSymbols) {
                    Rtb_Regnode.Focus();
                    Rtb_Regnode.Select(start_pos, strs[i].Length);
                    Main.ThrowErr("В строке номер " + (i + 1).ToString() + " указан модуль с адресом из более чем 12 цифр.");
                    return;
                } //if

                // '.', '$' and '#' pass the key filter, and pasted text is not filtered at all. So
                // this per-line VisLib.StringIsDigit check is what turns such lines away.
                if (!VisualShurp.VisLib.StringIsDigit(strs[i])) {
                    Rtb_Regnode.Focus();
                    Rtb_Regnode.Select(start_pos, strs[i].Length);
                    Main.ThrowErr("В строке номер " + (i + 1).ToString() + " указан некорректный адрес модуля.\r\n" +
                                  "Адрес модуля должен содержать только цифры.");
                    return;
                } //if

                start_pos += Rtb_Regnode.Lines[i].Length + 1;
            } //for

            // Reset happens only after every line has passed, so a failed check leaves the table
            // as it was.
            fMain.ModemOps.Reset();
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.REGNODE].ExecuteFl = true;
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.REGNODE].Strs = strs;

            Device.ExecuteModemCmd(-1);
        }

        private void P_Main_Resize(object sender, EventArgs e) {
            // Stretches both group boxes to the bottom edge of the control, less 11 pixels. At the
            // designer height of 580, GrB_Regnode (top 3) becomes 566 high and GrB_Ver (top 151)
            // becomes 418. P_Main fills the control, so the control's own height serves.
            GrB_Regnode.Height = (this.Height - GrB_Regnode.Top - 11);
            GrB_Ver.Height = (this.Height - GrB_Ver.Top - 11);
        }

        private void B_Ver_Click(object sender, EventArgs e) {
            try {
                ReadVerInfo();
            } //try
            catch (Exception exc) {
                Main.ExceptionCommonProc(exc);
            } //catch
        }

        /// <summary>
        /// считывание версии динамик-модема для визуализации
        /// </summary>
        private void ReadVerInfo() {
            // Flags VER alone. SetModemVisual puts its StrVal into RTB_Ver when that operation's
            // SetVisual is ModemForm.
            fMain.ModemOps.Reset();
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.VER].ExecuteFl = true;

            Device.ExecuteModemCmd(-1);
        }
    }
}
