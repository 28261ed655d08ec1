/*
 * Hosts the counter changer panel, with a row of request buttons and a close button below it.
 * Settings are loaded only when no device DLLs are listed, and the panel then gets the network
 * from cGroup. A request works only after the meter table has been read. It runs action 0 and then
 * its own interface, checking the exchange status after each, and writes its answer into one
 * shared label. The request row is enabled and disabled together with the close button.
 */
using System;
using System.Windows.Forms;
using counterChanger;

namespace AdminTools
{
    /// <summary>
    /// Окно замены счетчиков в УСПД: сеть из настроек программы, запросы к считанному УСПД (время,
    /// сведения, квитирование аварий) и кнопка "Закрыть" (btnClose), которую панель запрещает на
    /// время обмена; запросы запрещены вместе с ней.
    /// </summary>
    public class CounterChangerForm : Form
    {
        public readonly UcCounterChanger Changer;
        private readonly Label lblResult = new Label { Name = "lblResult", AutoSize = true, Margin = new Padding(10, 8, 0, 0) };

        public CounterChangerForm()
        {
            // An empty device DLL list is taken as the sign that settings are not loaded yet, so a
            // second window does not reload them.
            if (cSetting.DeviceDllList.Length == 0)
            {
                cMain.LoadSetting();
            }
            Text = "Замена счетчиков в УСПД";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1040, 440);
            Changer = new UcCounterChanger { Dock = DockStyle.Fill };
            var requests = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            requests.Controls.Add(RequestButton("btnTime", "Время УСПД", 1, () => cMain.DeviceDateTime.ToString("dd.MM.yyyy HH:mm:ss")));
            requests.Controls.Add(RequestButton("btnInfo", "Сведения об УСПД", 2, () => string.Format("Заводской номер {0}, версия {1}, счетчиков {2}, аварий {3}",
                cMain.Info.SerialNumber, cMain.Info.Version, cMain.Info.MeterCount, cMain.Info.AlarmCount)));
            var btnConfirm = new Button { Name = "btnConfirm", Text = "Квитировать аварии", AutoSize = true };
            btnConfirm.Click += (sender, e) => { if (DeviceRead()) lblResult.Text = Changer.Action_Confirm() ? "Аварии квитированы" : ""; };
            requests.Controls.Add(btnConfirm);
            requests.Controls.Add(lblResult);
            var btnClose = new Button { Name = "btnClose", Text = "Закрыть", Dock = DockStyle.Bottom };
            btnClose.Click += (sender, e) => Close();
            // Mirroring the close button disables requests whenever the panel disables closing
            // during an exchange.
            btnClose.EnabledChanged += (sender, e) => requests.Enabled = btnClose.Enabled;
            Controls.Add(Changer);
            Controls.Add(requests);
            Controls.Add(btnClose);
            Changer.LoadNetwork(cGroup.Network);
        }

        /// <summary>
        /// Кнопка запроса interfaceId (действие 0) к считанному УСПД после соединения с ним;
        /// result - ответ для показа.
        /// </summary>
        private Button RequestButton(string name, string text, int interfaceId, Func<string> result)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true };
            button.Click += (sender, e) =>
            {
                lblResult.Text = "";
                // Short-circuiting orders the steps: the interface action runs only after action 0
                // succeeds with no exchange error. The label stays empty unless both succeed.
                if (DeviceRead() && UcCounterChanger.ExecuteInterfaceAction(0, -1, 0) && UcCounterChanger.ExchangeStatusNoError
                    && UcCounterChanger.ExecuteInterfaceAction(interfaceId, -1, 0) && UcCounterChanger.ExchangeStatusNoError)
                {
                    lblResult.Text = result();
                }
            };
            return button;
        }

        /// <summary>
        /// Запросы идут через модуль УСПД, выбранный чтением таблицы счетчиков.
        /// </summary>
        private static bool DeviceRead()
        {
            // A VersionIdx of 0 or more means reading the meter table picked a module. A value
            // below 0 shows a warning and stops the request.
            if (cGroup.ActiveModule.VersionIdx >= 0) return true;
            MessageBox.Show("Сначала считайте таблицу счетчиков УСПД.", "Внимание");
            return false;
        }
    }
}
