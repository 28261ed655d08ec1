/*
 * Dialog that edits a PnpExecuteParams. Its check boxes start from the object's current values.
 * Only OK writes the choice back into that same object, and only after checking that at least one
 * protocol is ticked; Cancel closes without touching it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ModemTools
{
    /// <summary>
    /// Окно параметров Plug And Play: какие протоколы опрашивать (МЭК, затем DLP) и что считывать со
    /// счетчика. Кнопка "OK" записывает выбор в переданные параметры.
    /// </summary>
    public class PnpParams : Form
    {
        private readonly PnpExecuteParams pars;
        private CheckBox ChB_Mak;
        private CheckBox ChB_Dlp;
        private CheckBox ChB_ReadMeterAddress;
        private CheckBox ChB_ReadMeterFacNum;

        public PnpParams(ref PnpExecuteParams pars)
        {
            // Keeps the caller's object itself, so the changes made on OK are visible to the
            // caller without copying.
            this.pars = pars;

            Text = "Параметры Plug And Play";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 200);

            ChB_Mak = AddCheckBox("ChB_Mak", "Протокол МЭК", 10, pars.Protocols.Contains(PNP_METERS_PROTOCOLS.MAK));
            ChB_Dlp = AddCheckBox("ChB_Dlp", "Протокол DLP", 40, pars.Protocols.Contains(PNP_METERS_PROTOCOLS.DLP));
            ChB_ReadMeterAddress = AddCheckBox("ChB_ReadMeterAddress", "Считывать адрес счётчика (DLP)", 80, pars.ReadMeterAddress);
            ChB_ReadMeterFacNum = AddCheckBox("ChB_ReadMeterFacNum", "Считывать заводской номер", 110, pars.ReadMeterFacNum);

            // OK has no DialogResult of its own, so the form stays open until B_Ok_Click sets one
            // after validating.
            Button B_Ok = new Button { Name = "B_Ok", Text = "OK", Location = new Point(130, 155), Size = new Size(95, 30) };
            B_Ok.Click += B_Ok_Click;
            // Cancel closes through its DialogResult alone and leaves pars as it was.
            Button B_Cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(235, 155), Size = new Size(95, 30) };
            Controls.Add(B_Ok);
            Controls.Add(B_Cancel);
            AcceptButton = B_Ok;
            CancelButton = B_Cancel;
        }

        private CheckBox AddCheckBox(string name, string caption, int top, bool check)
        {
            CheckBox chb = new CheckBox { Name = name, Text = caption, Checked = check, Location = new Point(15, top), AutoSize = true };
            Controls.Add(chb);
            return chb;
        }

        private void B_Ok_Click(object sender, EventArgs e)
        {
            // MAK is always added before DLP, whatever the order of the old list; this list order
            // is the polling order.
            List<PNP_METERS_PROTOCOLS> protocols = new List<PNP_METERS_PROTOCOLS>();
            if (ChB_Mak.Checked)
            {
                protocols.Add(PNP_METERS_PROTOCOLS.MAK);
            }
            if (ChB_Dlp.Checked)
            {
                protocols.Add(PNP_METERS_PROTOCOLS.DLP);
            }
            // With no protocol ticked, the handler shows a warning and returns without a
            // DialogResult, so the form stays open and pars is unchanged.
            if (protocols.Count == 0)
            {
                VisualShurp.VisLib.ShowWar("Необходимо выбрать хотя бы один протокол");
                return;
            }
            // The old list is replaced by a new one rather than edited in place.
            pars.Protocols = protocols;
            pars.ReadMeterAddress = ChB_ReadMeterAddress.Checked;
            pars.ReadMeterFacNum = ChB_ReadMeterFacNum.Checked;
            DialogResult = DialogResult.OK;
        }
    }
}
