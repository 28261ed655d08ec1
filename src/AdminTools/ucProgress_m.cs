/*
 * Shows two progress bars, one overall and one for the current device, each scaled to 0..1000 from
 * raw counts and their maxima. The Stop button only sets cMain.RequestType to REQ_CANCEL.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>
    /// Панель хода запроса: общий ход и ход по текущему устройству; "Стоп" отменяет запрос
    /// (cMain.RequestType = REQ_CANCEL).
    /// </summary>
    public class ucProgress_m : UserControl
    {
        public Button btnStop;
        private readonly ProgressBar pbAll;
        private readonly ProgressBar pbDevice;
        /// <summary>
        /// Holds the raw counts and maxima. AddToProgress builds on them, so SetProgress must set
        /// the maxima before any step is added.
        /// </summary>
        private double all, device, maxAll, maxDevice;

        public ucProgress_m()
        {
            Size = new Size(300, 90);
            BorderStyle = BorderStyle.FixedSingle;
            pbAll = new ProgressBar { Left = 10, Top = 10, Width = 278, Maximum = 1000 };
            pbDevice = new ProgressBar { Left = 10, Top = 35, Width = 278, Maximum = 1000 };
            btnStop = new Button { Name = "btnStop", Text = "Стоп", Left = 110, Top = 60 };
            btnStop.Click += btnStop_Click;
            Controls.AddRange(new Control[] { pbAll, pbDevice, btnStop });
        }

        public void SetProgress(double allValue, double deviceValue, double maxAllValue, double maxDeviceValue)
        {
            all = allValue;
            device = deviceValue;
            maxAll = maxAllValue;
            maxDevice = maxDeviceValue;
            Show(pbAll, all, maxAll);
            Show(pbDevice, device, maxDevice);
        }

        /// <summary>
        /// Добавляет count шагов; newDevice начинает ход следующего устройства.
        /// </summary>
        public void AddToProgress(double count, bool newDevice)
        {
            // A new device restarts its count at 0 before this step is added, so the step counts
            // toward the new device.
            if (newDevice) device = 0;
            SetProgress(all + count, device + count, maxAll, maxDevice);
        }

        private static void Show(ProgressBar bar, double value, double max)
        {
            // For example, value 3 of max 12 gives 250. Values above max are capped at 1000, and a
            // max of 0 or less shows 0.
            bar.Value = max > 0 ? (int)Math.Min(1000, value * 1000 / max) : 0;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            cMain.RequestType = cConst.REQ_CANCEL;
        }
    }
}
