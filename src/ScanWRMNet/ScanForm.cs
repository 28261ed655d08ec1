/*
 * Works over one SNReader for the lifetime of the window. The constructor loads protocols and
 * settings from the startup folder and fills the controls from the Exchange statics and the
 * reader. Scan reads the network configuration and rebuilds the grid. Read S/N then queries the
 * chosen meters one by one on the UI thread and updates their rows. IDInfo.Index ties each reader
 * entry to its grid row and is set only by ShowList, so it stays valid only until the grid is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ScanWRMNet
{
    /// <summary>
    /// Окно сканирования сети WMRNet: список счетчиков, чтение заводских номеров, сохранение в Excel.
    /// </summary>
    public partial class ScanForm : Form
    {
        /// <summary>
        /// Disposed in ScanForm_FormClosed.
        /// </summary>
        private SNReader reader;

        public ScanForm()
        {
            InitializeComponent();
            reader = new SNReader();
            reader.ProtocolsDir = Application.StartupPath;
            reader.SettingsDir = Path.Combine(Application.StartupPath, "Settings");
            // Load returns the status text shown in the status bar.
            labelStatus.Text = reader.Load();
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside its range:
            // numericTime allows 0 to 600000, and numericRequest allows 1 up to the default
            // maximum of 100.
            numericTime.Value = Exchange.Time;
            numericRequest.Value = Exchange.Request;
            checkBoxAll.Checked = reader.ScanAll;
        }

        private void ShowList()
        {
            dataGridView1.Rows.Clear();
            foreach (IDInfo info in reader.IDs)
            {
                // Rows.Add returns the new row's index; it is stored so later updates reach the
                // right row.
                info.Index = dataGridView1.Rows.Add(info.ID, info.SN, info.State, info.MeterType);
            }
        }

        private void buttonScan_Click(object sender, EventArgs e)
        {
            ProgressForm progress = new ProgressForm();
            progress.Init("Сканирование сети", "Чтение списка модулей сети", false);
            progress.Show(this);
            // GetNetConfig runs synchronously on the UI thread; the form is disabled meanwhile,
            // and the progress window is modeless.
            Enabled = false;
            labelStatus.Text = reader.GetNetConfig();
            ShowList();
            Enabled = true;
            progress.EndExch();
            progress.Close();
        }

        private void buttonReadSN_Click(object sender, EventArgs e)
        {
            reader.ScanAll = checkBoxAll.Checked;
            // With ScanAll set, every ID is taken; otherwise only IDs whose grid row, found
            // through the stored Index, is selected.
            List<IDInfo> list = reader.IDs.FindAll(info => reader.ScanAll || dataGridView1.Rows[info.Index].Selected);
            ProgressForm progress = new ProgressForm();
            progress.Init("Чтение заводских номеров", "", true);
            progress.OnStop += delegate { reader.Stop(true); };
            progress.Show(this);
            Enabled = false;
            // Called after OnStop is attached and before the loop; the loop checks the static
            // SNReader.stop before each meter.
            reader.Stop(false);
            for (int i = 0; (i < list.Count) && !SNReader.stop; i++)
            {
                // Percent of meters done before this one, in integer math: meter 3 of 8 gives
                // 300/8 = 37, so the bar never shows 100 inside the loop.
                progress.SetProgress(i * 100 / list.Count, 100, "Счетчик " + list[i].ID);
                IDInfo info = reader.GetSerialNumber(list[i].ID);
                // Copied into the reader's own entry, so the reader's list holds the results along
                // with the grid.
                list[i].SN = info.SN;
                list[i].State = info.State;
                list[i].MeterType = info.MeterType;
                dataGridView1.Rows[list[i].Index].SetValues(info.ID, info.SN, info.State, info.MeterType);
            }
            Enabled = true;
            progress.EndExch();
            progress.Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                reader.Save(saveFileDialog1.FileName, checkBoxWithNull.Checked);
            }
        }

        private void buttonSaveSett_Click(object sender, EventArgs e)
        {
            // The decimal values are cast to int and applied to the Exchange statics before
            // SaveProtSett stores the settings.
            Exchange.SetSettings((int)numericTime.Value, (int)numericRequest.Value);
            reader.SaveProtSett();
        }

        private void ScanForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            reader.Dispose();
        }
    }
}
