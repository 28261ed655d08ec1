/*
 * Starts Windows Forms on an STA thread with visual styles and runs the main window until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace AdminTools
{
    static class Program
    {
        /// <summary>
        /// Точка входа: главное окно программы.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
