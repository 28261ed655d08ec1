namespace ScanWRMNet
{
    partial class ScanForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonScan = new System.Windows.Forms.Button();
            this.buttonReadSN = new System.Windows.Forms.Button();
            this.checkBoxAll = new System.Windows.Forms.CheckBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.checkBoxWithNull = new System.Windows.Forms.CheckBox();
            this.panelSettings = new System.Windows.Forms.FlowLayoutPanel();
            this.labelTime = new System.Windows.Forms.Label();
            this.numericTime = new System.Windows.Forms.NumericUpDown();
            this.labelRequest = new System.Windows.Forms.Label();
            this.numericRequest = new System.Windows.Forms.NumericUpDown();
            this.buttonSaveSett = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.columnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnSN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnMeterType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.labelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.panelButtons.SuspendLayout();
            this.panelSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRequest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.buttonScan);
            this.panelButtons.Controls.Add(this.buttonReadSN);
            this.panelButtons.Controls.Add(this.checkBoxAll);
            this.panelButtons.Controls.Add(this.buttonSave);
            this.panelButtons.Controls.Add(this.checkBoxWithNull);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.TabIndex = 0;
            // 
            // buttonScan
            // 
            this.buttonScan.AutoSize = true;
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.TabIndex = 0;
            this.buttonScan.Text = "Сканировать сеть";
            this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
            // 
            // buttonReadSN
            // 
            this.buttonReadSN.AutoSize = true;
            this.buttonReadSN.Name = "buttonReadSN";
            this.buttonReadSN.TabIndex = 1;
            this.buttonReadSN.Text = "Читать S/N";
            this.buttonReadSN.Click += new System.EventHandler(this.buttonReadSN_Click);
            // 
            // checkBoxAll
            // 
            this.checkBoxAll.AutoSize = true;
            this.checkBoxAll.Margin = new System.Windows.Forms.Padding(3, 7, 12, 3);
            this.checkBoxAll.Name = "checkBoxAll";
            this.checkBoxAll.TabIndex = 2;
            this.checkBoxAll.Text = "Все счетчики";
            // 
            // buttonSave
            // 
            this.buttonSave.AutoSize = true;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.TabIndex = 3;
            this.buttonSave.Text = "Сохранить в Excel";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // checkBoxWithNull
            // 
            this.checkBoxWithNull.AutoSize = true;
            this.checkBoxWithNull.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.checkBoxWithNull.Name = "checkBoxWithNull";
            this.checkBoxWithNull.TabIndex = 4;
            this.checkBoxWithNull.Text = "Сохранять счетчики без S/N";
            // 
            // panelSettings
            // 
            this.panelSettings.AutoSize = true;
            this.panelSettings.Controls.Add(this.labelTime);
            this.panelSettings.Controls.Add(this.numericTime);
            this.panelSettings.Controls.Add(this.labelRequest);
            this.panelSettings.Controls.Add(this.numericRequest);
            this.panelSettings.Controls.Add(this.buttonSaveSett);
            this.panelSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.TabIndex = 1;
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.labelTime.Name = "labelTime";
            this.labelTime.Text = "Тайм-аут, мс";
            // 
            // numericTime
            // 
            this.numericTime.Maximum = new decimal(new int[] { 600000, 0, 0, 0 });
            this.numericTime.Name = "numericTime";
            this.numericTime.TabIndex = 0;
            // 
            // labelRequest
            // 
            this.labelRequest.AutoSize = true;
            this.labelRequest.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.labelRequest.Name = "labelRequest";
            this.labelRequest.Text = "Запросов";
            // 
            // numericRequest
            // 
            this.numericRequest.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericRequest.Name = "numericRequest";
            this.numericRequest.Size = new System.Drawing.Size(50, 20);
            this.numericRequest.TabIndex = 1;
            this.numericRequest.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // buttonSaveSett
            // 
            this.buttonSaveSett.AutoSize = true;
            this.buttonSaveSett.Name = "buttonSaveSett";
            this.buttonSaveSett.TabIndex = 2;
            this.buttonSaveSett.Text = "Сохранить настройки";
            this.buttonSaveSett.Click += new System.EventHandler(this.buttonSaveSett_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnID,
            this.columnSN,
            this.columnState,
            this.columnMeterType});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.TabIndex = 2;
            // 
            // columnID
            // 
            this.columnID.HeaderText = "Идентификатор";
            this.columnID.Name = "columnID";
            // 
            // columnSN
            // 
            this.columnSN.HeaderText = "Заводской номер";
            this.columnSN.Name = "columnSN";
            // 
            // columnState
            // 
            this.columnState.HeaderText = "Состояние";
            this.columnState.Name = "columnState";
            // 
            // columnMeterType
            // 
            this.columnMeterType.HeaderText = "Тип счетчика";
            this.columnMeterType.Name = "columnMeterType";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelStatus});
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.TabIndex = 3;
            // 
            // labelStatus
            // 
            this.labelStatus.Name = "labelStatus";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "xlsx";
            this.saveFileDialog1.Filter = "Книга Excel (*.xlsx)|*.xlsx";
            // 
            // ScanForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panelSettings);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.statusStrip1);
            this.Name = "ScanForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Сканирование сети WMRNet";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ScanForm_FormClosed);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.panelSettings.ResumeLayout(false);
            this.panelSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRequest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.FlowLayoutPanel panelButtons;
        private System.Windows.Forms.Button buttonScan;
        private System.Windows.Forms.Button buttonReadSN;
        private System.Windows.Forms.CheckBox checkBoxAll;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.CheckBox checkBoxWithNull;
        private System.Windows.Forms.FlowLayoutPanel panelSettings;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.NumericUpDown numericTime;
        private System.Windows.Forms.Label labelRequest;
        private System.Windows.Forms.NumericUpDown numericRequest;
        private System.Windows.Forms.Button buttonSaveSett;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnID;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnSN;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnState;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMeterType;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel labelStatus;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
