namespace AdminTools
{
    partial class MainForm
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
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanWRMNetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.counterChangerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.radiomodemCE831MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolsMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(624, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scanWRMNetMenuItem,
            this.counterChangerMenuItem,
            this.radiomodemCE831MenuItem});
            this.toolsMenuItem.Name = "toolsMenuItem";
            this.toolsMenuItem.Size = new System.Drawing.Size(95, 20);
            this.toolsMenuItem.Text = "Инструменты";
            // 
            // scanWRMNetMenuItem
            // 
            this.scanWRMNetMenuItem.Name = "scanWRMNetMenuItem";
            this.scanWRMNetMenuItem.Size = new System.Drawing.Size(230, 22);
            this.scanWRMNetMenuItem.Text = "Сканирование сети WMRNet";
            this.scanWRMNetMenuItem.Click += new System.EventHandler(this.scanWRMNetMenuItem_Click);
            // 
            // counterChangerMenuItem
            // 
            this.counterChangerMenuItem.Name = "counterChangerMenuItem";
            this.counterChangerMenuItem.Size = new System.Drawing.Size(230, 22);
            this.counterChangerMenuItem.Text = "Замена счетчиков в УСПД";
            this.counterChangerMenuItem.Click += new System.EventHandler(this.counterChangerMenuItem_Click);
            // 
            // radiomodemCE831MenuItem
            // 
            this.radiomodemCE831MenuItem.Name = "radiomodemCE831MenuItem";
            this.radiomodemCE831MenuItem.Size = new System.Drawing.Size(230, 22);
            this.radiomodemCE831MenuItem.Text = "Радиомодем CE831";
            this.radiomodemCE831MenuItem.Click += new System.EventHandler(this.radiomodemCE831MenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AdminTools";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scanWRMNetMenuItem;
        private System.Windows.Forms.ToolStripMenuItem counterChangerMenuItem;
        private System.Windows.Forms.ToolStripMenuItem radiomodemCE831MenuItem;
    }
}
