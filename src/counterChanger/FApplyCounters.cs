using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace counterChanger
{
    /// <summary>
    /// Подтверждение замены счетчиков: показывает заменяемые каналы и по "Записать" пишет новые
    /// адреса и серийные номера в УСПД (запись конфигурации, группа 0). Ответ Yes - записано.
    /// </summary>
    public class FApplyCounters : Form
    {
        private readonly BindingList<UcCounterChanger.Counters> counters;

        public FApplyCounters(BindingList<UcCounterChanger.Counters> counters, int objIdx, int devIdx)
        {
            this.counters = counters;
            Text = "Замена счетчиков: " + AdminTools.cGroup.Network.Objects[objIdx].Devices[devIdx].Caption;
            Width = 640;
            Height = 320;
            StartPosition = FormStartPosition.CenterParent;
            var grid = new DataGridView { Name = "dgvApply", Left = 5, Top = 5, Width = 615, Height = 240, ReadOnly = true, AllowUserToAddRows = false, DataSource = counters };
            var btnApply = new Button { Name = "btnApply", Text = "Записать", Left = 440, Top = 252 };
            var btnCancel = new Button { Name = "btnCancel", Text = "Отмена", DialogResult = DialogResult.Cancel, Left = 530, Top = 252 };
            btnApply.Click += btnApply_Click;
            Controls.AddRange(new Control[] { grid, btnApply, btnCancel });
            CancelButton = btnCancel;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            DialogResult = Apply() ? DialogResult.Yes : DialogResult.No;
        }

        /// <summary>
        /// Ставит новые адрес и серийный номер в параметры каналов (№ канала - номер параметра
        /// группы 0 плюс один), соединяется с УСПД и пишет конфигурацию.
        /// </summary>
        public bool Apply()
        {
            var kind = UcCounterChanger.dUSPDS[UcCounterChanger.ModuleType];
            int serialValue = kind.Name == UcCounterChanger.UspdNames.USPD805M ? 1 : 2;
            foreach (var counter in counters)
            {
                var values = UcCounterChanger.Config.Group[0].Parameter[counter.Colid - 1].Value;
                values[4].Value = counter.Colnewaddress;
                values[serialValue].Value = counter.Colnewsn;
            }
            return UcCounterChanger.ExecuteInterfaceAction(0, -1, 0) && UcCounterChanger.ExchangeStatusNoError
                && UcCounterChanger.ExecuteInterfaceAction(4, kind.PageId, 1) && UcCounterChanger.ExchangeStatusNoError;
        }
    }
}
