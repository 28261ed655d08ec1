/*
 * Shows the frequency, network id and address of the module on the port in three read-only fields.
 * The Read button clears them and starts Device.ExecuteModuleCmd(READ). Results arrive later
 * through the static FillModuleData, which copies Device.ModulePars on the UI thread into the
 * instance held in rfModule. Errors raised while starting the command go to
 * Main.ExceptionCommonProc.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ModemTools
{
    /// <summary>
    /// Параметры модуля, подключенного к порту: частота, идентификатор сети и адрес (команда RD).
    /// </summary>
    public class ucModule : UserControl
    {
        /// <summary>
        /// The last constructed instance; FillModuleData writes only to this one.
        /// </summary>
        public static ucModule rfModule;

        private TextBox TB_Freq;
        private TextBox TB_NetId;
        private TextBox TB_Addr;

        public ucModule()
        {
            rfModule = this;

            Button B_Read = new Button { Name = "B_ReadModule", Text = "Считать", Location = new Point(10, 10), Size = new Size(111, 33) };
            B_Read.Click += B_Read_Click;
            Controls.Add(B_Read);
            TB_Freq = AddField("TB_ModuleFreq", "Частота, КГц:", 55);
            TB_NetId = AddField("TB_ModuleNetId", "Идентификатор сети:", 105);
            TB_Addr = AddField("TB_ModuleAddr", "Адрес модуля:", 155);
        }

        /// <summary>
        /// The label sits at top and its box 20 px below it; tops of 55, 105 and 155 give each
        /// field 50 px.
        /// </summary>
        private TextBox AddField(string name, string caption, int top)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(10, top), AutoSize = true });
            TextBox tb = new TextBox { Name = name, ReadOnly = true, Location = new Point(10, top + 20), Size = new Size(204, 22) };
            Controls.Add(tb);
            return tb;
        }

        private void B_Read_Click(object sender, EventArgs e)
        {
            try
            {
                // Cleared before the command, so values from an earlier read are not shown if this
                // read brings no data.
                TB_Freq.Text = TB_NetId.Text = TB_Addr.Text = "";
                Device.ExecuteModuleCmd(OPER_TYPE.READ);
            }
            catch (Exception exc)
            {
                Main.ExceptionCommonProc(exc);
            }
        }

        /// <summary>
        /// Выводит Device.ModulePars; вызывается из потока операции.
        /// </summary>
        public static void FillModuleData()
        {
            // Runs later on the UI thread; Device.ModulePars is read when the delegate runs, not
            // when this is called.
            rfModule.BeginInvoke(new MethodInvoker(() =>
            {
                rfModule.TB_Freq.Text = Device.ModulePars.Freq;
                rfModule.TB_NetId.Text = Device.ModulePars.NetId;
                rfModule.TB_Addr.Text = Device.ModulePars.Addr;
            }));
        }
    }
}
