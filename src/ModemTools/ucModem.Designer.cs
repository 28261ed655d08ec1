using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ModemTools
{
    public partial class ucModem : UserControl
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.P_Main = new System.Windows.Forms.Panel();
            this.GrB_Ver = new System.Windows.Forms.GroupBox();
            this.B_Ver = new System.Windows.Forms.Button();
            this.RTB_Ver = new System.Windows.Forms.RichTextBox();
            this.GrB_Regnode = new System.Windows.Forms.GroupBox();
            this.L_RegnodeNodesList = new System.Windows.Forms.Label();
            this.B_RegnodeExecute = new System.Windows.Forms.Button();
            this.Rtb_Regnode = new System.Windows.Forms.RichTextBox();
            this.GrB_Power = new System.Windows.Forms.GroupBox();
            this.CB_PowerVal = new System.Windows.Forms.ComboBox();
            this.L_PowerVal = new System.Windows.Forms.Label();
            this.B_SetLowPower = new System.Windows.Forms.Button();
            this.GrB_ReadWirte = new System.Windows.Forms.GroupBox();
            this.ChB_NetId = new System.Windows.Forms.CheckBox();
            this.L_NetId = new System.Windows.Forms.Label();
            this.TB_NetId = new System.Windows.Forms.TextBox();
            this.ChB_Freq = new System.Windows.Forms.CheckBox();
            this.L_Freq = new System.Windows.Forms.Label();
            this.TB_Freq = new System.Windows.Forms.TextBox();
            this.B_Write = new System.Windows.Forms.Button();
            this.B_Read = new System.Windows.Forms.Button();
            this.GrB_ParsToWrite = new System.Windows.Forms.GroupBox();
            this.ChB_IOdelay = new System.Windows.Forms.CheckBox();
            this.CB_IOdelay = new System.Windows.Forms.ComboBox();
            this.L_IOdelay = new System.Windows.Forms.Label();
            this.ChB_SerialRate = new System.Windows.Forms.CheckBox();
            this.ChB_DataRate = new System.Windows.Forms.CheckBox();
            this.CB_SerialRate = new System.Windows.Forms.ComboBox();
            this.L_SerialRate = new System.Windows.Forms.Label();
            this.CB_DataRate = new System.Windows.Forms.ComboBox();
            this.B_CoomonWrite = new System.Windows.Forms.Button();
            this.L_DataRate = new System.Windows.Forms.Label();
            this.P_Main.SuspendLayout();
            this.GrB_Ver.SuspendLayout();
            this.GrB_Regnode.SuspendLayout();
            this.GrB_Power.SuspendLayout();
            this.GrB_ReadWirte.SuspendLayout();
            this.GrB_ParsToWrite.SuspendLayout();
            this.SuspendLayout();
            // 
            // P_Main
            // 
            this.P_Main.Controls.Add(this.GrB_Ver);
            this.P_Main.Controls.Add(this.GrB_Regnode);
            this.P_Main.Controls.Add(this.GrB_Power);
            this.P_Main.Controls.Add(this.GrB_ReadWirte);
            this.P_Main.Controls.Add(this.GrB_ParsToWrite);
            this.P_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Main.Location = new System.Drawing.Point(0, 0);
            this.P_Main.Name = "P_Main";
            this.P_Main.Size = new System.Drawing.Size(978, 580);
            this.P_Main.TabIndex = 0;
            this.P_Main.Resize += new System.EventHandler(this.P_Main_Resize);
            // 
            // GrB_Ver
            // 
            this.GrB_Ver.Controls.Add(this.B_Ver);
            this.GrB_Ver.Controls.Add(this.RTB_Ver);
            this.GrB_Ver.Location = new System.Drawing.Point(502, 151);
            this.GrB_Ver.Name = "GrB_Ver";
            this.GrB_Ver.Size = new System.Drawing.Size(357, 302);
            this.GrB_Ver.TabIndex = 7;
            this.GrB_Ver.TabStop = false;
            this.GrB_Ver.Text = "GrB_Ver";
            // 
            // B_Ver
            // 
            this.B_Ver.Location = new System.Drawing.Point(10, 25);
            this.B_Ver.Name = "B_Ver";
            this.B_Ver.Size = new System.Drawing.Size(134, 33);
            this.B_Ver.TabIndex = 1;
            this.B_Ver.Text = "B_Ver";
            this.B_Ver.UseVisualStyleBackColor = true;
            this.B_Ver.Click += new System.EventHandler(this.B_Ver_Click);
            // 
            // RTB_Ver
            // 
            this.RTB_Ver.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.RTB_Ver.Location = new System.Drawing.Point(6, 64);
            this.RTB_Ver.Name = "RTB_Ver";
            this.RTB_Ver.Size = new System.Drawing.Size(345, 232);
            this.RTB_Ver.TabIndex = 0;
            this.RTB_Ver.Text = "";
            // 
            // GrB_Regnode
            // 
            this.GrB_Regnode.Controls.Add(this.L_RegnodeNodesList);
            this.GrB_Regnode.Controls.Add(this.B_RegnodeExecute);
            this.GrB_Regnode.Controls.Add(this.Rtb_Regnode);
            this.GrB_Regnode.Location = new System.Drawing.Point(265, 3);
            this.GrB_Regnode.Name = "GrB_Regnode";
            this.GrB_Regnode.Size = new System.Drawing.Size(221, 295);
            this.GrB_Regnode.TabIndex = 6;
            this.GrB_Regnode.TabStop = false;
            this.GrB_Regnode.Text = "GrB_Regnode";
            // 
            // L_RegnodeNodesList
            // 
            this.L_RegnodeNodesList.AutoSize = true;
            this.L_RegnodeNodesList.Location = new System.Drawing.Point(6, 66);
            this.L_RegnodeNodesList.Name = "L_RegnodeNodesList";
            this.L_RegnodeNodesList.Size = new System.Drawing.Size(145, 17);
            this.L_RegnodeNodesList.TabIndex = 2;
            this.L_RegnodeNodesList.Text = "L_RegnodeNodesList";
            // 
            // B_RegnodeExecute
            // 
            this.B_RegnodeExecute.Location = new System.Drawing.Point(15, 25);
            this.B_RegnodeExecute.Name = "B_RegnodeExecute";
            this.B_RegnodeExecute.Size = new System.Drawing.Size(192, 33);
            this.B_RegnodeExecute.TabIndex = 1;
            this.B_RegnodeExecute.Text = "B_RegnodeExecute";
            this.B_RegnodeExecute.UseVisualStyleBackColor = true;
            this.B_RegnodeExecute.Click += new System.EventHandler(this.B_RegnodeExecute_Click);
            // 
            // Rtb_Regnode
            // 
            this.Rtb_Regnode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Rtb_Regnode.Location = new System.Drawing.Point(6, 84);
            this.Rtb_Regnode.Name = "Rtb_Regnode";
            this.Rtb_Regnode.Size = new System.Drawing.Size(209, 205);
            this.Rtb_Regnode.TabIndex = 0;
            this.Rtb_Regnode.Text = "";
            this.Rtb_Regnode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RTB_Regnode_KeyPress);
            // 
            // GrB_Power
            // 
            this.GrB_Power.Controls.Add(this.CB_PowerVal);
            this.GrB_Power.Controls.Add(this.L_PowerVal);
            this.GrB_Power.Controls.Add(this.B_SetLowPower);
            this.GrB_Power.Location = new System.Drawing.Point(502, 3);
            this.GrB_Power.Name = "GrB_Power";
            this.GrB_Power.Size = new System.Drawing.Size(245, 142);
            this.GrB_Power.TabIndex = 5;
            this.GrB_Power.TabStop = false;
            this.GrB_Power.Text = "GrB_Power";
            // 
            // CB_PowerVal
            // 
            this.CB_PowerVal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_PowerVal.FormattingEnabled = true;
            this.CB_PowerVal.Location = new System.Drawing.Point(13, 98);
            this.CB_PowerVal.Name = "CB_PowerVal";
            this.CB_PowerVal.Size = new System.Drawing.Size(219, 24);
            this.CB_PowerVal.TabIndex = 10;
            // 
            // L_PowerVal
            // 
            this.L_PowerVal.AutoSize = true;
            this.L_PowerVal.Location = new System.Drawing.Point(10, 78);
            this.L_PowerVal.Name = "L_PowerVal";
            this.L_PowerVal.Size = new System.Drawing.Size(83, 17);
            this.L_PowerVal.TabIndex = 9;
            this.L_PowerVal.Text = "L_PowerVal";
            // 
            // B_SetLowPower
            // 
            this.B_SetLowPower.Location = new System.Drawing.Point(10, 25);
            this.B_SetLowPower.Name = "B_SetLowPower";
            this.B_SetLowPower.Size = new System.Drawing.Size(222, 33);
            this.B_SetLowPower.TabIndex = 4;
            this.B_SetLowPower.Text = "B_SetLowPower";
            this.B_SetLowPower.UseVisualStyleBackColor = true;
            this.B_SetLowPower.Click += new System.EventHandler(this.B_SetLowPower_Click);
            // 
            // GrB_ReadWirte
            // 
            this.GrB_ReadWirte.Controls.Add(this.ChB_NetId);
            this.GrB_ReadWirte.Controls.Add(this.L_NetId);
            this.GrB_ReadWirte.Controls.Add(this.TB_NetId);
            this.GrB_ReadWirte.Controls.Add(this.ChB_Freq);
            this.GrB_ReadWirte.Controls.Add(this.L_Freq);
            this.GrB_ReadWirte.Controls.Add(this.TB_Freq);
            this.GrB_ReadWirte.Controls.Add(this.B_Write);
            this.GrB_ReadWirte.Controls.Add(this.B_Read);
            this.GrB_ReadWirte.Location = new System.Drawing.Point(3, 3);
            this.GrB_ReadWirte.Name = "GrB_ReadWirte";
            this.GrB_ReadWirte.Size = new System.Drawing.Size(247, 180);
            this.GrB_ReadWirte.TabIndex = 3;
            this.GrB_ReadWirte.TabStop = false;
            this.GrB_ReadWirte.Text = "GrB_ReadWirte";
            // 
            // ChB_NetId
            // 
            this.ChB_NetId.AutoSize = true;
            this.ChB_NetId.Location = new System.Drawing.Point(220, 148);
            this.ChB_NetId.Name = "ChB_NetId";
            this.ChB_NetId.Size = new System.Drawing.Size(18, 17);
            this.ChB_NetId.TabIndex = 10;
            this.ChB_NetId.UseVisualStyleBackColor = true;
            // 
            // L_NetId
            // 
            this.L_NetId.AutoSize = true;
            this.L_NetId.Location = new System.Drawing.Point(10, 123);
            this.L_NetId.Name = "L_NetId";
            this.L_NetId.Size = new System.Drawing.Size(57, 17);
            this.L_NetId.TabIndex = 9;
            this.L_NetId.Text = "L_NetId";
            // 
            // TB_NetId
            // 
            this.TB_NetId.Location = new System.Drawing.Point(10, 143);
            this.TB_NetId.Name = "TB_NetId";
            this.TB_NetId.Size = new System.Drawing.Size(204, 22);
            this.TB_NetId.TabIndex = 8;
            this.TB_NetId.TextChanged += new System.EventHandler(this.TB_NetId_TextChanged);
            this.TB_NetId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TB_NetId_KeyPress);
            // 
            // ChB_Freq
            // 
            this.ChB_Freq.AutoSize = true;
            this.ChB_Freq.Location = new System.Drawing.Point(220, 93);
            this.ChB_Freq.Name = "ChB_Freq";
            this.ChB_Freq.Size = new System.Drawing.Size(18, 17);
            this.ChB_Freq.TabIndex = 7;
            this.ChB_Freq.UseVisualStyleBackColor = true;
            // 
            // L_Freq
            // 
            this.L_Freq.AutoSize = true;
            this.L_Freq.Location = new System.Drawing.Point(10, 70);
            this.L_Freq.Name = "L_Freq";
            this.L_Freq.Size = new System.Drawing.Size(53, 17);
            this.L_Freq.TabIndex = 3;
            this.L_Freq.Text = "L_Freq";
            // 
            // TB_Freq
            // 
            this.TB_Freq.Location = new System.Drawing.Point(10, 88);
            this.TB_Freq.Name = "TB_Freq";
            this.TB_Freq.Size = new System.Drawing.Size(204, 22);
            this.TB_Freq.TabIndex = 2;
            this.TB_Freq.TextChanged += new System.EventHandler(this.TB_Freq_TextChanged);
            this.TB_Freq.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TB_Freq_KeyPress);
            // 
            // B_Write
            // 
            this.B_Write.Location = new System.Drawing.Point(127, 25);
            this.B_Write.Name = "B_Write";
            this.B_Write.Size = new System.Drawing.Size(111, 33);
            this.B_Write.TabIndex = 1;
            this.B_Write.Text = "B_Write";
            this.B_Write.UseVisualStyleBackColor = true;
            this.B_Write.Click += new System.EventHandler(this.B_Write_Click);
            // 
            // B_Read
            // 
            this.B_Read.Location = new System.Drawing.Point(10, 25);
            this.B_Read.Name = "B_Read";
            this.B_Read.Size = new System.Drawing.Size(111, 33);
            this.B_Read.TabIndex = 0;
            this.B_Read.Text = "B_Read";
            this.B_Read.UseVisualStyleBackColor = true;
            this.B_Read.Click += new System.EventHandler(this.B_Read_Click);
            // 
            // GrB_ParsToWrite
            // 
            this.GrB_ParsToWrite.Controls.Add(this.ChB_IOdelay);
            this.GrB_ParsToWrite.Controls.Add(this.CB_IOdelay);
            this.GrB_ParsToWrite.Controls.Add(this.L_IOdelay);
            this.GrB_ParsToWrite.Controls.Add(this.ChB_SerialRate);
            this.GrB_ParsToWrite.Controls.Add(this.ChB_DataRate);
            this.GrB_ParsToWrite.Controls.Add(this.CB_SerialRate);
            this.GrB_ParsToWrite.Controls.Add(this.L_SerialRate);
            this.GrB_ParsToWrite.Controls.Add(this.CB_DataRate);
            this.GrB_ParsToWrite.Controls.Add(this.B_CoomonWrite);
            this.GrB_ParsToWrite.Controls.Add(this.L_DataRate);
            this.GrB_ParsToWrite.Location = new System.Drawing.Point(3, 189);
            this.GrB_ParsToWrite.Name = "GrB_ParsToWrite";
            this.GrB_ParsToWrite.Size = new System.Drawing.Size(247, 264);
            this.GrB_ParsToWrite.TabIndex = 2;
            this.GrB_ParsToWrite.TabStop = false;
            this.GrB_ParsToWrite.Text = "GrB_ParsToWrite";
            // 
            // ChB_IOdelay
            // 
            this.ChB_IOdelay.AutoSize = true;
            this.ChB_IOdelay.Location = new System.Drawing.Point(215, 220);
            this.ChB_IOdelay.Name = "ChB_IOdelay";
            this.ChB_IOdelay.Size = new System.Drawing.Size(18, 17);
            this.ChB_IOdelay.TabIndex = 9;
            this.ChB_IOdelay.UseVisualStyleBackColor = true;
            // 
            // CB_IOdelay
            // 
            this.CB_IOdelay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_IOdelay.FormattingEnabled = true;
            this.CB_IOdelay.Location = new System.Drawing.Point(13, 216);
            this.CB_IOdelay.Name = "CB_IOdelay";
            this.CB_IOdelay.Size = new System.Drawing.Size(196, 24);
            this.CB_IOdelay.TabIndex = 8;
            // 
            // L_IOdelay
            // 
            this.L_IOdelay.AutoSize = true;
            this.L_IOdelay.Location = new System.Drawing.Point(10, 196);
            this.L_IOdelay.Name = "L_IOdelay";
            this.L_IOdelay.Size = new System.Drawing.Size(72, 17);
            this.L_IOdelay.TabIndex = 7;
            this.L_IOdelay.Text = "L_IOdelay";
            // 
            // ChB_SerialRate
            // 
            this.ChB_SerialRate.AutoSize = true;
            this.ChB_SerialRate.Location = new System.Drawing.Point(215, 162);
            this.ChB_SerialRate.Name = "ChB_SerialRate";
            this.ChB_SerialRate.Size = new System.Drawing.Size(18, 17);
            this.ChB_SerialRate.TabIndex = 6;
            this.ChB_SerialRate.UseVisualStyleBackColor = true;
            // 
            // ChB_DataRate
            // 
            this.ChB_DataRate.AutoSize = true;
            this.ChB_DataRate.Location = new System.Drawing.Point(215, 101);
            this.ChB_DataRate.Name = "ChB_DataRate";
            this.ChB_DataRate.Size = new System.Drawing.Size(18, 17);
            this.ChB_DataRate.TabIndex = 5;
            this.ChB_DataRate.UseVisualStyleBackColor = true;
            // 
            // CB_SerialRate
            // 
            this.CB_SerialRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_SerialRate.FormattingEnabled = true;
            this.CB_SerialRate.Location = new System.Drawing.Point(13, 158);
            this.CB_SerialRate.Name = "CB_SerialRate";
            this.CB_SerialRate.Size = new System.Drawing.Size(196, 24);
            this.CB_SerialRate.TabIndex = 4;
            // 
            // L_SerialRate
            // 
            this.L_SerialRate.AutoSize = true;
            this.L_SerialRate.Location = new System.Drawing.Point(10, 138);
            this.L_SerialRate.Name = "L_SerialRate";
            this.L_SerialRate.Size = new System.Drawing.Size(90, 17);
            this.L_SerialRate.TabIndex = 3;
            this.L_SerialRate.Text = "L_SerialRate";
            // 
            // CB_DataRate
            // 
            this.CB_DataRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_DataRate.FormattingEnabled = true;
            this.CB_DataRate.Location = new System.Drawing.Point(13, 98);
            this.CB_DataRate.Name = "CB_DataRate";
            this.CB_DataRate.Size = new System.Drawing.Size(196, 24);
            this.CB_DataRate.TabIndex = 2;
            // 
            // B_CoomonWrite
            // 
            this.B_CoomonWrite.Location = new System.Drawing.Point(13, 25);
            this.B_CoomonWrite.Name = "B_CoomonWrite";
            this.B_CoomonWrite.Size = new System.Drawing.Size(220, 33);
            this.B_CoomonWrite.TabIndex = 1;
            this.B_CoomonWrite.Text = "B_CoomonWrite";
            this.B_CoomonWrite.UseVisualStyleBackColor = true;
            this.B_CoomonWrite.Click += new System.EventHandler(this.B_CoomonWrite_Click);
            // 
            // L_DataRate
            // 
            this.L_DataRate.AutoSize = true;
            this.L_DataRate.Location = new System.Drawing.Point(10, 78);
            this.L_DataRate.Name = "L_DataRate";
            this.L_DataRate.Size = new System.Drawing.Size(84, 17);
            this.L_DataRate.TabIndex = 0;
            this.L_DataRate.Text = "L_DataRate";
            // 
            // ucModem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.P_Main);
            this.Name = "ucModem";
            this.Size = new System.Drawing.Size(978, 580);
            this.Load += new System.EventHandler(this.ucModem_Load);
            this.P_Main.ResumeLayout(false);
            this.GrB_Ver.ResumeLayout(false);
            this.GrB_Regnode.ResumeLayout(false);
            this.GrB_Regnode.PerformLayout();
            this.GrB_Power.ResumeLayout(false);
            this.GrB_Power.PerformLayout();
            this.GrB_ReadWirte.ResumeLayout(false);
            this.GrB_ReadWirte.PerformLayout();
            this.GrB_ParsToWrite.ResumeLayout(false);
            this.GrB_ParsToWrite.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public Panel P_Main;
        private GroupBox GrB_ParsToWrite;
        private Label L_DataRate;
        private ComboBox CB_DataRate;
        private Button B_CoomonWrite;
        private ComboBox CB_SerialRate;
        private Label L_SerialRate;
        private CheckBox ChB_SerialRate;
        private CheckBox ChB_DataRate;
        private GroupBox GrB_ReadWirte;
        private Label L_Freq;
        private TextBox TB_Freq;
        private Button B_Write;
        private Button B_Read;
        private CheckBox ChB_Freq;
        private CheckBox ChB_NetId;
        private Label L_NetId;
        private TextBox TB_NetId;
        private CheckBox ChB_IOdelay;
        private ComboBox CB_IOdelay;
        private Label L_IOdelay;
        private Button B_SetLowPower;
        private GroupBox GrB_Power;
        private ComboBox CB_PowerVal;
        private Label L_PowerVal;
        private GroupBox GrB_Regnode;
        private Button B_RegnodeExecute;
        private RichTextBox Rtb_Regnode;
        private Label L_RegnodeNodesList;
        private GroupBox GrB_Ver;
        private Button B_Ver;
        private RichTextBox RTB_Ver;
    }
}
