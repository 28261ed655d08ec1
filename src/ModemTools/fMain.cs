/*
 * Builds the main window: three tab pages above a bottom panel with a progress bar and a stop
 * button. The static ModemOps, Settings and rfMain are shared across the program. rfMain is set in
 * the constructor, so the static helpers need an fMain to exist first. DisableVisual and
 * EnableVisual bracket an operation. The progress methods may be called from the operation's
 * thread and hand their work to the UI thread through BeginInvoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ModemTools
{
    /// <summary>
    /// Настройки обмена с модемом и операций таблицы сети.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Добавка к тайм-ауту ответа модема, мс.
        /// </summary>
        public int WaitAnswerAddTimeOut = 0;
        public byte NodesInPack = 10;
        public int TestBytesN = 180;
        public PnpExecuteParams PnpExecutePars = new PnpExecuteParams();
    }

    /// <summary>
    /// Главное окно радиомодема CE831: вкладки модема, таблицы сети и модуля, ход выполнения
    /// операции и ее остановка.
    /// </summary>
    public class fMain : Form
    {
        const string CstrCaption = "Радиомодем CE831";

        /// <summary>
        /// Shared operation results; ServiceCE831 reads NET_ID and FREQ from here.
        /// </summary>
        public static ModemOperations ModemOps = new ModemOperations();
        public static Settings Settings = new Settings();
        /// <summary>
        /// The last constructed window; SetExecutionProgress dereferences it without a check.
        /// </summary>
        public static fMain rfMain;

        private TabControl TC_Main;
        private ProgressBar PrB_Execution;
        private Button B_Stop;

        public fMain()
        {
            // Assigned before the tab controls are built.
            rfMain = this;

            Text = CstrCaption;
            ClientSize = new Size(980, 680);
            StartPosition = FormStartPosition.CenterScreen;

            TC_Main = new TabControl { Name = "TC_Main", Dock = DockStyle.Fill };
            AddPage("Модем", new ucModem());
            AddPage("Таблица сети", new ucNetTable());
            AddPage("Модуль", new ucModule());

            Panel P_Bottom = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            B_Stop = new Button { Name = "B_Stop", Text = "Остановить", Enabled = false, Dock = DockStyle.Right, Width = 120 };
            // Stop only calls Device.SetStopFl; the tabs stay disabled until EnableVisual runs.
            B_Stop.Click += (s, e) => Device.SetStopFl();
            PrB_Execution = new ProgressBar { Name = "PrB_Execution", Dock = DockStyle.Fill };
            P_Bottom.Controls.Add(PrB_Execution);
            P_Bottom.Controls.Add(B_Stop);

            Controls.Add(TC_Main);
            Controls.Add(P_Bottom);
        }

        private void AddPage(string caption, UserControl control)
        {
            TabPage page = new TabPage(caption);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            TC_Main.TabPages.Add(page);
        }

        /// <summary>
        /// На время операции окно недоступно, кроме кнопки остановки.
        /// </summary>
        public void DisableVisual()
        {
            // Disabling the TabControl disables every page inside it; B_Stop sits in the bottom
            // panel outside it, so it stays usable.
            TC_Main.Enabled = false;
            B_Stop.Enabled = true;
        }

        public void EnableVisual()
        {
            TC_Main.Enabled = true;
            B_Stop.Enabled = false;
        }

        /// <summary>
        /// Шкала хода операции на stepsN шагов.
        /// </summary>
        public void PrBar_MakeInterval(int stepsN)
        {
            // Called from any thread: off the UI thread it re-posts itself with the same count and
            // returns, so the body runs only on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int>(PrBar_MakeInterval), stepsN);
                return;
            }
            // Keeps Maximum at least 1, so stepsN of 0 or less still gives a valid bar; for
            // example, 0 becomes 1.
            PrB_Execution.Maximum = Math.Max(stepsN, 1);
            PrB_Execution.Value = 0;
        }

        /// <summary>
        /// Шаг шкалы; вызывается из потока операции.
        /// </summary>
        public static void SetExecutionProgress()
        {
            // Posted asynchronously, so the operation thread does not wait for the UI.
            rfMain.BeginInvoke(new MethodInvoker(() =>
            {
                // Steps past Maximum are dropped; setting Value above Maximum would throw
                // ArgumentOutOfRangeException.
                if (rfMain.PrB_Execution.Value < rfMain.PrB_Execution.Maximum)
                {
                    rfMain.PrB_Execution.Value++;
                }
            }));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Device.CheckThreads runs before base.OnFormClosing raises the FormClosing handlers.
            Device.CheckThreads();
            base.OnFormClosing(e);
        }
    }
}
