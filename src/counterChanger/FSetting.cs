/*
 * Dialog that edits one device of cGroup.Network, chosen by object and device index. The
 * constructor fills a name box and a channel list from the current settings. OK writes the values
 * back in place before closing.
 */
using System;
using System.Windows.Forms;
using AdminTools;

namespace counterChanger
{
    /// <summary>
    /// Свойства устройства: подпись и канал связи.
    /// </summary>
    public class FSetting : Form
    {
        private readonly int objIdx, devIdx;
        private readonly TextBox txtCaption;
        private readonly ComboBox cmbCommChan;

        public FSetting(int objIdx, int devIdx)
        {
            this.objIdx = objIdx;
            this.devIdx = devIdx;
            var device = cGroup.Network.Objects[objIdx].Devices[devIdx];
            Text = "Свойства";
            Width = 360;
            Height = 160;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            txtCaption = new TextBox { Name = "txtCaption", Text = device.Caption, Left = 110, Top = 10, Width = 220 };
            cmbCommChan = new ComboBox { Name = "cmbCommChan", DropDownStyle = ComboBoxStyle.DropDownList, Left = 110, Top = 40, Width = 220 };
            // Items are added in array order, so a list index maps straight back to the CommChan
            // entry at the same position.
            foreach (var chan in cGroup.Network.CommChan)
            {
                cmbCommChan.Items.Add(chan.TypeDesc + " (" + chan.Setting + ")");
            }
            // FindIndex yields -1 when no channel has the device's ID, which leaves the list with
            // no selection.
            cmbCommChan.SelectedIndex = Array.FindIndex(cGroup.Network.CommChan, c => c.ID == device.CommChanID);
            var btnOk = new Button { Name = "btnOk", Text = "OK", Left = 170, Top = 80 };
            // Only Cancel carries a DialogResult, so OK closes the form solely through its click
            // handler.
            var btnCancel = new Button { Name = "btnCancel", Text = "Отмена", DialogResult = DialogResult.Cancel, Left = 255, Top = 80 };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[] {
                new Label { Text = "Название", Left = 10, Top = 13, Width = 95 }, txtCaption,
                new Label { Text = "Канал связи", Left = 10, Top = 43, Width = 95 }, cmbCommChan, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only name shows an error and keeps the dialog open, because
            // DialogResult is not set.
            if (txtCaption.Text.Trim() == "")
            {
                MessageBox.Show(cConst.INCORRECT_NAME_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            cGroup.Network.Objects[objIdx].Devices[devIdx].Caption = txtCaption.Text.Trim();
            // With no selection, CommChanID keeps its old value instead of indexing CommChan with
            // -1.
            if (cmbCommChan.SelectedIndex >= 0)
            {
                cGroup.Network.Objects[objIdx].Devices[devIdx].CommChanID = cGroup.Network.CommChan[cmbCommChan.SelectedIndex].ID;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
