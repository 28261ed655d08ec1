using System;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>
    /// Главное окно: каждая подключенная часть программы открывает свое окно из меню "Инструменты".
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void scanWRMNetMenuItem_Click(object sender, EventArgs e)
        {
            new ScanWRMNet.ScanForm().Show(this);
        }

        private void counterChangerMenuItem_Click(object sender, EventArgs e)
        {
            new CounterChangerForm().Show(this);
        }

        /// <summary>
        /// Пункт назван по cConst.ID.RADIOMODEM_CE831.
        /// </summary>
        private void radiomodemCE831MenuItem_Click(object sender, EventArgs e)
        {
            new ModemTools.fMain().Show(this);
        }
    }
}
