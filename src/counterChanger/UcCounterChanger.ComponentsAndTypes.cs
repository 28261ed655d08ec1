/*
 * Lays out a UserControl with a device tree on the left and a DevExpress counter grid beside it.
 * Below them sit Read, Write and Settings buttons, all disabled at start, and a read-depth spinner
 * that runs from 0 to 4000 and defaults to 100. The tree's context menu adds objects and, through
 * a submenu hidden at start, four device variants. Counters is the grid's row model: it stores
 * type and status as index strings and turns them into captions through two static lists, which
 * must be filled from the AdminTools editor before those columns are read. Static fields and small
 * structs hold session, configuration, progress and device state shared by every instance of the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {
        #region Код, автоматически созданный в конструкторе компонентов

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode2 = new DevExpress.XtraGrid.GridLevelNode();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.btnWriteToUSPD = new System.Windows.Forms.Button();
            this.trvDevices = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsItmAddObject = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsItmAddDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsItmAddUSPD41 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsItmAddUSPD45 = new System.Windows.Forms.ToolStripMenuItem();
            this.уСПДCE805M46ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.уСПД16401МV40bToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSettings = new System.Windows.Forms.Button();
            this.btnReadFromUSPD = new System.Windows.Forms.Button();
            this.gridLookUpEdit1 = new DevExpress.XtraEditors.GridLookUpEdit();
            this.gridLookUpEdit1View = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.dgvCounters = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.numDepth = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1View)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCounters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDepth)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1038, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // btnWriteToUSPD
            // 
            this.btnWriteToUSPD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWriteToUSPD.Enabled = false;
            this.btnWriteToUSPD.Location = new System.Drawing.Point(916, 350);
            this.btnWriteToUSPD.Name = "btnWriteToUSPD";
            this.btnWriteToUSPD.Size = new System.Drawing.Size(120, 23);
            this.btnWriteToUSPD.TabIndex = 4;
            this.btnWriteToUSPD.Text = "Записать в УСПД";
            this.btnWriteToUSPD.UseVisualStyleBackColor = true;
            this.btnWriteToUSPD.Click += new System.EventHandler(this.btnWriteToUSPD_Click);
            // 
            // trvDevices
            // 
            this.trvDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.trvDevices.ContextMenuStrip = this.contextMenuStrip1;
            this.trvDevices.Location = new System.Drawing.Point(3, 27);
            this.trvDevices.Name = "trvDevices";
            this.trvDevices.Size = new System.Drawing.Size(220, 316);
            this.trvDevices.TabIndex = 5;
            this.trvDevices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvDevices_AfterSelect);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsItmAddObject,
            this.cmsItmAddDevice});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(168, 48);
            // 
            // cmsItmAddObject
            // 
            this.cmsItmAddObject.Name = "cmsItmAddObject";
            this.cmsItmAddObject.Size = new System.Drawing.Size(167, 22);
            this.cmsItmAddObject.Text = "Добавить объект";
            this.cmsItmAddObject.Click += new System.EventHandler(this.cmsItmAddObject_Click);
            // 
            // cmsItmAddDevice
            // 
            this.cmsItmAddDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsItmAddUSPD41,
            this.cmsItmAddUSPD45,
            this.уСПДCE805M46ToolStripMenuItem,
            this.уСПД16401МV40bToolStripMenuItem});
            this.cmsItmAddDevice.Name = "cmsItmAddDevice";
            this.cmsItmAddDevice.Size = new System.Drawing.Size(167, 22);
            this.cmsItmAddDevice.Text = "Добавить УСПД";
            this.cmsItmAddDevice.Visible = false;
            // 
            // cmsItmAddUSPD41
            // 
            this.cmsItmAddUSPD41.Name = "cmsItmAddUSPD41";
            this.cmsItmAddUSPD41.Size = new System.Drawing.Size(186, 22);
            this.cmsItmAddUSPD41.Text = "УСПД СЕ805 4.1";
            this.cmsItmAddUSPD41.Click += new System.EventHandler(this.cmsItmAddUSPD41_Click);
            // 
            // cmsItmAddUSPD45
            // 
            this.cmsItmAddUSPD45.Name = "cmsItmAddUSPD45";
            this.cmsItmAddUSPD45.Size = new System.Drawing.Size(186, 22);
            this.cmsItmAddUSPD45.Text = "УСПД СЕ805М 4.5";
            this.cmsItmAddUSPD45.Click += new System.EventHandler(this.cmsItmAddUSPD45_Click);
            // 
            // уСПДCE805M46ToolStripMenuItem
            // 
            this.уСПДCE805M46ToolStripMenuItem.Name = "уСПДCE805M46ToolStripMenuItem";
            this.уСПДCE805M46ToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.уСПДCE805M46ToolStripMenuItem.Text = "УСПД CE805M 4.6";
            this.уСПДCE805M46ToolStripMenuItem.Click += new System.EventHandler(this.уСПДCE805M46ToolStripMenuItem_Click);
            // 
            // уСПД16401МV40bToolStripMenuItem
            // 
            this.уСПД16401МV40bToolStripMenuItem.Name = "уСПД16401МV40bToolStripMenuItem";
            this.уСПД16401МV40bToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.уСПД16401МV40bToolStripMenuItem.Text = "УСПД 164-01М v4.0b";
            this.уСПД16401МV40bToolStripMenuItem.Click += new System.EventHandler(this.уСПД16401МV40bToolStripMenuItem_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSettings.Enabled = false;
            this.btnSettings.Location = new System.Drawing.Point(3, 350);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(119, 23);
            this.btnSettings.TabIndex = 6;
            this.btnSettings.Text = "Свойства";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // btnReadFromUSPD
            // 
            this.btnReadFromUSPD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReadFromUSPD.Enabled = false;
            this.btnReadFromUSPD.Location = new System.Drawing.Point(791, 350);
            this.btnReadFromUSPD.Name = "btnReadFromUSPD";
            this.btnReadFromUSPD.Size = new System.Drawing.Size(119, 23);
            this.btnReadFromUSPD.TabIndex = 7;
            this.btnReadFromUSPD.Text = "Считать";
            this.btnReadFromUSPD.UseVisualStyleBackColor = true;
            this.btnReadFromUSPD.Click += new System.EventHandler(this.btnReadFromUSPD_Click);
            // 
            // gridLookUpEdit1
            // 
            this.gridLookUpEdit1.Location = new System.Drawing.Point(0, 0);
            this.gridLookUpEdit1.Name = "gridLookUpEdit1";
            this.gridLookUpEdit1.TabIndex = 0;
            // 
            // gridLookUpEdit1View
            // 
            this.gridLookUpEdit1View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridLookUpEdit1View.Name = "gridLookUpEdit1View";
            this.gridLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            // 
            // dgvCounters
            // 
            this.dgvCounters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gridLevelNode1.RelationName = "Level1";
            gridLevelNode2.RelationName = "Level2";
            this.dgvCounters.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1,
            gridLevelNode2});
            this.dgvCounters.Location = new System.Drawing.Point(229, 27);
            this.dgvCounters.MainView = this.gridView1;
            this.dgvCounters.Name = "dgvCounters";
            this.dgvCounters.Size = new System.Drawing.Size(806, 316);
            this.dgvCounters.TabIndex = 8;
            this.dgvCounters.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.dgvCounters;
            this.gridView1.Name = "gridView1";
            // 
            // numDepth
            // 
            this.numDepth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.numDepth.Location = new System.Drawing.Point(679, 353);
            this.numDepth.Maximum = new decimal(new int[] {
            4000,
            0,
            0,
            0});
            this.numDepth.Name = "numDepth";
            this.numDepth.Size = new System.Drawing.Size(88, 20);
            this.numDepth.TabIndex = 9;
            this.numDepth.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(562, 355);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(111, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Глубина считывания";
            // 
            // UcCounterChanger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numDepth);
            this.Controls.Add(this.dgvCounters);
            this.Controls.Add(this.btnReadFromUSPD);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.trvDevices);
            this.Controls.Add(this.btnWriteToUSPD);
            this.Controls.Add(this.menuStrip1);
            this.Name = "UcCounterChanger";
            this.Size = new System.Drawing.Size(1038, 379);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1View)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCounters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDepth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// One row of counter data: old and new serial numbers and addresses, a channel number, a
        /// type and a status.
        /// </summary>
        public class Counters
        {
            /// <summary>
            /// Captions indexed by ColTypeInt; the list is static and shared by all rows, so
            /// refilling it changes what every row's Coltype returns.
            /// </summary>
            public static readonly List<string> CounterType = new List<string>();
            public static readonly List<string> CounterStatus = new List<string>();
            /// <summary>
            /// Rebuilds CounterType from the items of the editor that value val of the first
            /// parameter of the first group in AdminTools.cMain.tmpConfig points to; val must be a
            /// valid index into that value array.
            /// </summary>
            public static void fillCounterTypeList(int val)
            {
                // Clearing first keeps captions from an earlier fill out, so list position i
                // matches editor item i.
                CounterType.Clear();
                for (int i = 0; i < AdminTools.cMain.Editor[AdminTools.cMain.tmpConfig.Group[0].Parameter[0].Value[val].EditorID].Item.Length; i++)
                {
                    CounterType.Add(AdminTools.cSetting.GetCaption(2, 0, AdminTools.cMain.Editor[AdminTools.cMain.tmpConfig.Group[0].Parameter[0].Value[val].EditorID].Item[i].CaptionID));
                }
            }

            /// <summary>
            /// Works like fillCounterTypeList but always reads the editor of value 0, so with val 0
            /// both lists hold the same captions.
            /// </summary>
            public static void fillCounterStatusList()
            {
                CounterStatus.Clear();
                for (int i = 0; i < AdminTools.cMain.Editor[AdminTools.cMain.tmpConfig.Group[0].Parameter[0].Value[0].EditorID].Item.Length; i++)
                {
                    CounterStatus.Add(AdminTools.cSetting.GetCaption(2, 0, AdminTools.cMain.Editor[AdminTools.cMain.tmpConfig.Group[0].Parameter[0].Value[0].EditorID].Item[i].CaptionID));
                }
            }

            /// <summary>
            /// Copies the raw index strings instead of going through Coltype and Colstatus, so
            /// copying needs neither caption list to be filled.
            /// </summary>
            public Counters(Counters cnt)
            {
                Cololdsn = cnt.Cololdsn;
                Cololdaddress = cnt.Cololdaddress;
                Colnewsn = cnt.Colnewsn;
                Colnewaddress = cnt.Colnewaddress;
                Colnum = cnt.Colnum;
                ColTypeInt = cnt.ColTypeInt;
                _colStatus = cnt._colStatus;
                Colid = cnt.Colid;
            }

            /// <summary>
            /// coltype and colstatus are index strings, not captions: passing "1" for coltype makes
            /// Coltype show CounterType[1].
            /// </summary>
            public Counters(int colid, string cololdsn, string cololdaddress,
                string colnewsn, string colnewaddress, string colnum, string coltype, string colstatus)
            {
                Cololdsn = cololdsn;
                Cololdaddress = cololdaddress;
                Colnewsn = colnewsn;
                Colnewaddress = colnewaddress;
                Colnum = colnum;
                ColTypeInt = coltype;
                _colStatus = colstatus;
                Colid = colid;

            }


            /// <summary>
            /// The DisplayName values give the header text for these properties.
            /// </summary>
            [System.ComponentModel.DisplayName("№")]
            public int Colid { get; set; }
            [System.ComponentModel.DisplayName("Серийный номер старого СЦИ")]
            public string Cololdsn { get; set; }
            [System.ComponentModel.DisplayName("Адрес старого СЦИ")]
            public string Cololdaddress { get; set; }
            [System.ComponentModel.DisplayName("Серийный номер нового СЦИ")]
            public string Colnewsn { get; set; }
            [System.ComponentModel.DisplayName("Адрес нового СЦИ")]
            public string Colnewaddress { get; set; }
            [System.ComponentModel.DisplayName("Номер канала связи")]
            public string Colnum { get; set; }
            [System.ComponentModel.DisplayName("Тип")]
            public string Coltype
            {
                // An empty stored index is rewritten to "0" before parsing, so reading the
                // property can change state; the parsed number must fall inside CounterType.
                // Example: ColTypeInt "2" returns CounterType[2].
                get
                {
                    if (this.ColTypeInt == "")
                        this.ColTypeInt = "0";
                    return CounterType[int.Parse(this.ColTypeInt)];
                }
                // Takes a caption, as the getter gives it, and stores that caption's index.
                set { this.ColTypeInt = CounterType.IndexOf(value).ToString(); }
            }

            /// <summary>
            /// The raw index behind Coltype; only this class can set it.
            /// </summary>
            public string ColTypeInt { get; private set; }

            [System.ComponentModel.DisplayName("Текущий статус")]
            public string Colstatus
            {
                // Same pattern as Coltype: an empty index becomes "0", then the parsed number
                // indexes CounterStatus, which must already hold that many captions.
                get
                {
                    if (this._colStatus == "")
                        this._colStatus = "0";
                    return CounterStatus[int.Parse(this._colStatus)];

                }
                // Takes a caption and stores its index in CounterStatus.
                set { this._colStatus = CounterStatus.IndexOf(value).ToString(); }
            }
            /// <summary>
            /// The raw index behind Colstatus, set only by the constructors and the setter.
            /// </summary>
            private string _colStatus;
        }
        /// <summary>
        /// One device's description: object and device names, source and destination addresses,
        /// identity strings, session and state bytes, and an error text.
        /// </summary>
        public struct DEVICE_DESC
        {
            public string UniqueKey;
            public string ObjectName;
            public string DeviceName;
            public uint SObjAddress;
            public uint SAddress;
            public uint DObjAddress;
            public uint DAddress;
            public string Identifier;
            public string SerialNumber;
            public string VersionDesc;
            public byte SessionState;
            public byte State;
            public string ErrorDescription;
        }
        /// <summary>
        /// An outcome given as a numeric code plus descriptive text.
        /// </summary>
        public struct Result
        {
            public int Code;
            public string Description;
        }

        /// <summary>
        /// Locates a device by the index of its object and its index within that object.
        /// </summary>
        public struct DevicePosition
        {
            public int ObjectIndex;
            public int DeviceIndex;
        }

        /// <summary>
        /// One supported device kind: its page and config ids, its UspdNames entry, module name,
        /// title and a counters field; dUSPDS maps int keys to these.
        /// </summary>
        public struct UspdType
        {
            public int PageId;
            public int ConfigId;
            public UspdNames Name;
            public string ModuleName;
            public string Title;
            public int CountersField;
        }

        /// <summary>
        /// Records a device, by object and device index, together with the channel changed on it.
        /// </summary>
        private struct ChangedDevices
        {
            public int ObjectIndex;
            public int DeviceIndex;
            public int Channel;
        }

        public enum UspdNames
        {
            USPD805,
            USPD805M,
            uspd164_01m_un
        }
        /// <summary>
        /// These fields are static, so every instance of the control shares and sees the same
        /// values.
        /// </summary>
        public static bool ExchangeStatusNoError = true;
        public static bool ShowErrors = true;
        /// <summary>
        /// Starts out pointing at this class's ProcessCallBack, typed by the delegate
        /// AdminTools.cSetting declares.
        /// </summary>
        public static AdminTools.cSetting.ptrProcessCallBack FProcessCallBack = ProcessCallBack;
        public static int ParentControlWidth = 0;
        public static int ParentControlHeight = 0;
        public static byte Platform = 1;
        /// <summary>
        /// Both progress controls start null; code that reads them must allow for that.
        /// </summary>
        private static UcProgress _cProgress = null;
        private static AdminTools.ucProgress_m _cProgressM = null;
        /// <summary>
        /// Registry of device kinds keyed by int; it starts empty.
        /// </summary>
        public static Dictionary<int, UspdType> dUSPDS = new Dictionary<int, UspdType>();
        public static string SesUserName = "";
        public static string SesUserPass = "";
        /// <summary>
        /// Session credentials start empty and the timeout starts at 100.
        /// </summary>
        public static uint SesTimeout = 100;
        //Элемент управляет в котором отображается окно ПО УНМ
        public static Control ParentControl = null;
        /// <summary>
        /// Report progress delegates start null and stay so until assigned.
        /// </summary>
        public static AdminTools.cReport.dlgNetReportInitProgres FnNetReportInitProgres = null;
        public static AdminTools.cReport.dlgNetReportProgresAddValue FnNetReportProgresAddValue = null;
        //Выполняется ли какая-либо задача
        public static bool TaskExecute = false;
        /// <summary>
        /// Caption for the task under way while TaskExecute is true.
        /// </summary>
        public static string TaskActionCaption = "";
        /// <summary>
        /// Running request count, starting at 0.
        /// </summary>
        public static ulong RequestCount = 0;
        /// <summary>
        /// Параметры сессии
        /// </summary>
        public static AdminTools.cMain.TSESSION SessionParam;
        /// <summary>
        /// Дескриптор прибора
        /// </summary>
        public static DEVICE_DESC DeviceDesc;
        /// <summary>
        /// Структура для хранения конфигурации
        /// </summary>
        public static AdminTools.cMain.CONFIG Config;
        /// <summary>
        /// Структура для хранения временной конфигурации
        /// </summary>
        public static AdminTools.cMain.CONFIG TmpConfig;
        /// <summary>
        /// Структура для хранения страницы конфигурации
        /// </summary>
        public static AdminTools.cMain.CONFIG_PAGE ConfigPage;
        /// <summary>
        /// Структура для хранения настроек протокола
        /// </summary>
        public static AdminTools.cMain.DLL_SETTING ProtocolSetting;
        /// <summary>
        /// Структура для хранения доп. настроек протокола
        /// </summary>
        public static AdminTools.cMain.DLL_SETTING AddProtocolSetting;
        /// <summary>
        /// Структура для хранения настроек интерфейса
        /// </summary>
        public static AdminTools.cMain.DLL_SETTING CommSetting;
        /// <summary>
        /// Структура для хранения доп. настроек интерфейса
        /// </summary>
        public static AdminTools.cMain.DLL_SETTING AddCommSetting;
        /// <summary>
        /// Структура для хранения настроек сохранения
        /// </summary>
        public static AdminTools.cMain.DLL_SETTING StorageSetting;
        /// <summary>
        /// Структура для хранения доп. настроек сохранения
        /// </summary>
        public static AdminTools.cMain.DLL_SETTING AddStorageSetting;
        /// <summary>
        /// Структура для хранения временной сессии
        /// </summary>
        public static AdminTools.cSetting.SESSION Session;

        /// <summary>
        /// Second counts for a data interval and for the whole span, both starting at 0.
        /// </summary>
        public static ulong DataIntervalSecondCount = 0;
        public static ulong DataAllSecondCount = 0;
    }
}
