using System;
using System.Windows.Forms;

namespace ModemTools
{
    /// <summary>
    /// Ошибки и завершение операций модема. Ошибки, которые бросает ThrowErr, узнаются по Source.
    /// </summary>
    public static class Main
    {
        public const string ControlExceptionSource = "_APPLICATION CONTROL EXCEPTION_";
        public const string CstrStopped = "Операция прервана пользователем";

        public static void ThrowErr(string text)
        {
            throw new Exception(text) { Source = ControlExceptionSource };
        }

        public static void ThrowStop()
        {
            ThrowErr(CstrStopped);
        }

        public static void ShowErr(string text)
        {
            VisualShurp.VisLib.ShowErr(text);
        }

        public static void ExceptionCommonProc(Exception exc)
        {
            ShowErr(exc.Message);
        }

        /// <summary>
        /// Поток операции закончил работу: окно снова доступно, результаты выведены.
        /// </summary>
        public static void ApplCallBack()
        {
            fMain.rfMain.BeginInvoke(new MethodInvoker(ShowResults));
        }

        /// <summary>
        /// Поток операции прерван ошибкой: окно снова доступно, выведено то, что успели получить, и
        /// текст ошибки.
        /// </summary>
        public static void ApplExceptionProc(Exception exc)
        {
            fMain.rfMain.BeginInvoke(new MethodInvoker(() =>
            {
                ShowResults();
                ShowErr(exc.Message);
            }));
        }

        private static void ShowResults()
        {
            fMain.rfMain.EnableVisual();
            if (ucModem.rfModem != null)
            {
                ucModem.rfModem.SetModemVisual();
            }
            if (ucNetTable.rfNetTable != null)
            {
                ucNetTable.SetNet(ucNetTable.ServiceCE831obj.DataTableNet);
            }
        }
    }
}
