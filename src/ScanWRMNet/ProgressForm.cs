/*
 * Shows a progress dialog that either tracks a count in blocks or, when cancelling is not offered,
 * runs a marquee with the cancel button disabled. Pressing cancel only raises OnStop, and EndExch
 * fills the bar before setting DialogResult to OK.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using ZALTETRA_Protocols;

namespace ScanWRMNet
{
    public partial class ProgressForm : Form
    {
        public ProgressForm()
        {
            InitializeComponent();
        }

        public void Init(string title, string caption, bool cancelVissible)
        {
            this.Text = title;
            this.labelDesc.Text = caption;

            // The panel holding the cancel button is enabled only when cancelling is allowed.
            tableLayoutPanel1.Enabled = cancelVissible;
            if (!cancelVissible)
                this.progressBar1.Style = ProgressBarStyle.Marquee;
            else
            {
                this.progressBar1.Style = ProgressBarStyle.Blocks;
                progressBar1.Value = 0;
                progressBar1.Maximum = 100;
            }
        }

        public void EndExch()
        {
            if (progressBar1.Style == ProgressBarStyle.Blocks)
            {
                int i = progressBar1.Value;
                
                // Steps the bar up to Maximum while pumping messages, so the fill is drawn before
                // the dialog result is set.
                for (; i <= progressBar1.Maximum; i++)
                {
                    progressBar1.Value = i;
                    // A 1 ms pause every ten steps; going from 0 to 100 gives eleven pauses.
                    if ((i % 10) == 0)
                        Thread.Sleep(1);
                    Application.DoEvents();
                }

            }
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        public delegate void StopEventHandler();
        public event StopEventHandler OnStop;

        private void buttonCancel_Click(object sender, EventArgs e)
        {

            if (OnStop != null)
            {
                OnStop();
            }
        }

        public void SetProgress(int value, int max, string desc)
        {
            if (progressBar1.Style == ProgressBarStyle.Blocks)
            {
                // Maximum is set before Value, so a value above the old maximum is accepted; value
                // must still lie within 0..max or the ProgressBar throws. In marquee style only
                // the label changes.
                progressBar1.Maximum = max;
                progressBar1.Value = value;
            }
            labelDesc.Text = desc;
        }

    }
}
