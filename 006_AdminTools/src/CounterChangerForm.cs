using System;
using System.Windows.Forms;
using counterChanger;

namespace AdminTools
{
    /// <summary>
    /// Окно замены счетчиков в УСПД: сеть из настроек программы и кнопка "Закрыть" (btnClose),
    /// которую панель запрещает на время обмена.
    /// </summary>
    public class CounterChangerForm : Form
    {
        public readonly UcCounterChanger Changer;

        public CounterChangerForm()
        {
            if (cSetting.DeviceDllList.Length == 0)
            {
                cMain.LoadSetting();
            }
            Text = "Замена счетчиков в УСПД";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1040, 410);
            Changer = new UcCounterChanger { Dock = DockStyle.Fill };
            var btnClose = new Button { Name = "btnClose", Text = "Закрыть", Dock = DockStyle.Bottom };
            btnClose.Click += (sender, e) => Close();
            Controls.Add(Changer);
            Controls.Add(btnClose);
            Changer.LoadNetwork(cGroup.Network);
        }
    }
}
