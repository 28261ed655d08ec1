/*
 * Shows the modem's network nodes in a grid, with a toolbar that queues modem operations and
 * displays their results. Each toolbar action resets the shared fMain.ModemOps, flags the
 * operations it needs along with their parameters, then calls Device.ExecuteModemCmd. Results
 * arrive through the static SetNet, which forwards them to the most recently loaded panel; that
 * panel copies the rows into its own DataTableNet on the UI thread. The static ServiceCE831obj
 * holds the service-side node table, which Plug And Play on selected nodes blanks before a run.
 * The Load event must run before SetNet or any toolbar action, because Load sets rfNetTable, the
 * captions, the settings and the grid columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Export;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPrinting;



namespace ModemTools
{
    //---------------------
    //Класс - User Control для работы с таблицей сети.
    //---------------------
    public class ucNetTable : UserControl 
    {
        /// <summary>
        /// Set only in ucNetTable_Load. SetNet dereferences it, so calling SetNet before the panel
        /// has loaded throws NullReferenceException. If a second panel loads, it takes over as the
        /// SetNet target.
        /// </summary>
        public static ucNetTable rfNetTable = null;

        /// <summary>
        /// Static, so every panel and the static SetNet share one service and its DataTableNet.
        /// </summary>
        public static ServiceCE831 ServiceCE831obj = new ServiceCE831(); //Класс для выполнения операций.

        /// <summary>
        /// The protected constants below hold Russian UI text. The ones used in this class become
        /// bar-item captions in ucNetTable_Load or are passed to Main.ShowErr.
        /// </summary>
        protected  const string CstrNetDevice = "Модем";

        //Операции

        protected const string CstrReadNetNodes = "Считать узлы сети";
        /// <summary>
        /// Caption for Bbi_PlugAndPlay, which runs a fresh node read together with Plug And Play
        /// over the whole network.
        /// </summary>
        protected const string CstrPlugAndPlay = "Выполнить Plug And Play всей сети";
        /// <summary>
        /// Caption for Bbi_PnpSelectedNodes, which runs Plug And Play only on the selected rows,
        /// with no node read.
        /// </summary>
        protected const string CstrPnpSelected = "Выполнить Plug And Play для выбранных узлов";
        protected const string CstrCommunicationTest = "Тест связи";
        protected const string CstrDelModemNodes = "Удалить все узлы сети";
        /// <summary>
        /// Caption for Bbi_NodesNetTransfer. Load sets its visibility to Never, so this text does
        /// not appear in the menu.
        /// </summary>
        protected const string CstrNodesNetTransferByModem = "Перевести в подсеть выбранного модема";
        protected const string CstrNodesNetTransferByUsbStick = "Перевести в подсеть выбранного модема";
        /// <summary>
        /// Caption for Bbi_ReadRote, which reads the routes of the selected nodes through the PATH
        /// operation.
        /// </summary>
        protected const string CstrReadRote = "Определить маршруты выделенных узлов";

        protected const string CstrNetDb = "База данных";
        protected const string CstrAddMeterAndModuleToNetDb = "Добавить выделенные узлы";
        protected const string CstrChangeNetNode = "Изменить выделенные узлы";
        protected const string CstrDeleteNetNode = "Удалить выделенные узлы";

        protected const string CstrRefreshNetNodes = "Обновить";

        //Параметры и настройки

        protected const string CstrSettings = "Настройки";
        protected const string CstrNodesInPack = "Число узлов в пакете";
        protected const string CstrPnpSettings = "Параметры Plug And Play";
        protected const string CstrTestBytesN = "Количество тестовых байт";
        protected const string CstrUsbStickPars = "Параметры USB-Stick";

        //Таблица

        protected const string CstrErrNoSelectedNetNodes = "Для выполнения операции необходимо выбрать хотя бы один узел сети.";

        protected const string CstrDelNetNodesMessageBoxCaption = "Удаление узлов сети";
        /// <summary>
        /// This opening and the closing text below go on either side of a node count in a deletion
        /// question.
        /// </summary>
        protected const string CstrDelNetNodesRequest = "Вы действительно хотите удалить выделенные узлы сети (в количестве ";
        protected const string CstrDelNetNodesRequestEnd = ")?";


        protected const string CstrUsbStick = "USB-Stick";
        protected const string CstrUsbNetNodesTransfer = "Перевести в другую подсеть";

        protected const string CstrReadNodePars = "Тест связи";

        //Таблица

        protected const string CstrTable = "Таблица";

        protected const string CstrNetTableAddNodes = "Добавить новые узлы сети";

        protected const string CstrNetExportToExcel = "Экспорт в Excel (*xlsx)";

        protected const string CstrTableClear = "Очистить";

        protected const string CstrOperations = "Операции";

        protected const string CstrExecOper = "Для выполнения операции ";

        /// <summary>
        /// Shown by ReadNetNodes when the batch size is missing or does not fit in a byte.
        /// </summary>
        protected const string CstrErNoPar = "Для выполнения операции необходимо указать значение параметра";

        protected const string CstrNetTableEmpty = "";

        /// <summary>
        /// Three characters are enough for the 180 maximum.
        /// </summary>
        private const int TestBytesMaxLen = 3;

        /// <summary>
        /// The panel's own table, which the grid binds to. Its columns come from
        /// Cstr.DataTableNetSetColumns in LoadInitNet. SetNetDataTableMethod refills its rows, and
        /// ReadNetNodes and DelAllModemNodes clear them.
        /// </summary>
        protected DataTable DataTableNet = new DataTable();




        /// <summary>
        /// Builds only the designer controls. Captions, settings and columns wait for the Load
        /// event.
        /// </summary>
        public ucNetTable()
        {
            InitializeComponent();
        }


        //*** FORM ***

        private void ucNetTable_Load(object sender, EventArgs e)
        {
            // Set before LoadInitNet, so anything that reaches SetNet from there already finds
            // this panel.
            rfNetTable = this;

            //*** Grid_NetTable - vNetTable ***

            //Grid Properties

            GridView_NetTable.OptionsSelection.MultiSelect = true;
            // Multi-row selection is what GetSelectedRows relies on for the per-node operations.
            GridView_NetTable.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
            // Rows come only from the modem, so the grid is read-only.
            GridView_NetTable.OptionsBehavior.Editable = false;



            //***BarManager

            //BarManager - Operations

            Bsi_Operations.Caption = CstrOperations;
            // These assignments replace the designer's placeholder captions, which match the item
            // names.
            Bbi_ReadNodes.Caption = CstrReadNetNodes;
            Bbi_PnpSelectedNodes.Caption = CstrPnpSelected;
            Bbi_PlugAndPlay.Caption = CstrPlugAndPlay;
            Bbi_CommunicationTest.Caption = CstrCommunicationTest;
            Bbi_DelAllModemNodes.Caption = CstrDelModemNodes;
            Bbi_NodesNetTransfer.Caption = CstrNodesNetTransferByModem;
            // The item stays in the Operations menu links but is never displayed.
            Bbi_NodesNetTransfer.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            Bbi_ReadRote.Caption = CstrReadRote;

            //BarManager - Options

            Bsi_Options.Caption = CstrSettings;
            Bbi_PnpSettings.Caption = CstrPnpSettings;
            Bei_TestBytesN.Caption = CstrTestBytesN;

            Bei_NodesInPack.Caption = CstrNodesInPack;
            // With the text editor hidden, the value is changed with the spin buttons instead of
            // being typed.
            RepSpinEdit_NodesInPack.TextEditStyle = TextEditStyles.HideTextEditor;
            // Batch size is limited to 2..10. ReadNetNodes still checks that the value fits a
            // byte.
            RepSpinEdit_NodesInPack.MinValue = 2;
            RepSpinEdit_NodesInPack.MaxValue = 10;
            // A numeric mask with format "d" shows whole numbers only, for example 7 rather than
            // 7.00.
            RepSpinEdit_NodesInPack.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            RepSpinEdit_NodesInPack.Mask.EditMask = "d";


            // Limits typed input to three characters. The EditValueChanged handler then clamps the
            // number itself.
            RepTe_TestBytesN.MaxLength = TestBytesMaxLen;

            //BarItem - Table

            Bsi_Table.Caption = CstrTable;
            Bbi_ExportToExcel.Caption = CstrNetExportToExcel;



            // Settings are loaded into the editors before LoadInitNet binds the grid. Assigning
            // Bei_TestBytesN here raises its EditValueChanged handler.
            SetSettings();

            LoadInitNet();
        }


        private void LoadInitNet()
        {
            // Runs the service's activation step before the panel's table columns are created.
            ServiceCE831obj.OnActivateInitNet();

            // DataTableNet is passed by ref, so the helper may replace the table as well as add
            // columns. The grid binds to whatever DataTableNet holds afterwards.
            Cstr.DataTableNetSetColumns(ref DataTableNet);
            Grid_NetTable.DataSource = DataTableNet;
            // Widths are set by column index, so they depend on the column order produced by
            // Cstr.DataTableNetSetColumns.
            GridView_NetTable.Columns[0].Width = 20;
            // Index 1 keeps the grid's default width.
            GridView_NetTable.Columns[2].Width = 35;

        }



        /// <summary>
        /// Copies NodesInPack and TestBytesN from fMain.Settings into the toolbar editors. Because
        /// the method is public, other code can call it again to reload the editors.
        /// </summary>
        public void SetSettings()
        {
            if (fMain.Settings != null)
            {
                // The batch size is assigned straight into the spin editor, whose range is 2..10.
                Bei_NodesInPack.EditValue = fMain.Settings.NodesInPack;
                Bei_TestBytesN.EditValue = fMain.Settings.TestBytesN;
            }
            else
            {
                // Used when no settings exist: 10 is the top of the batch-size spin range, and 180
                // is the test-length cap.
                Bei_NodesInPack.EditValue = (byte)10;
                Bei_TestBytesN.EditValue = (byte)180;
            }
        }


        //***BarManager - Options ***


        private void Bbi_PnpOptions_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The settings field is passed by ref so the dialog can change it in place. A form
            // shown with ShowDialog is not disposed on close, hence the explicit Dispose.
            PnpParams Pp = new PnpParams(ref fMain.Settings.PnpExecutePars);
            // The dialog is modal, so the handler waits here until the user closes PnP settings.
            Pp.ShowDialog();
            Pp.Dispose();
        }

        /// <summary>
        /// Keeps the test length in 1..180. Empty, "0" or anything but digits becomes 1, and
        /// anything above 180 becomes 180. Assigning EditValue here raises this handler again. The
        /// second pass finds the value in range and only stores it. With MaxLength 3, the largest
        /// typed value is 999, which is clamped to 180.
        /// </summary>
        private void Bei_TestBytesN_EditValueChanged(object sender, EventArgs e)
        {
            // Example: "45" passes all three checks and is stored as 45. "a5" fails
            // ArrayChekOnlyNum and becomes "1". "0" becomes "1".
            if (Bei_TestBytesN.EditValue.ToString() == "" || Bei_TestBytesN.EditValue.ToString() == "0"
                || !Device.ArrayChekOnlyNum(Bei_TestBytesN.EditValue.ToString().ToCharArray(), Bei_TestBytesN.EditValue.ToString().Length))
            {
                Bei_TestBytesN.EditValue = 1.ToString();
            }
            else
            {
                // Example: "250" becomes "180". The reassignment re-enters the handler, which then
                // takes the else path, finds 180 in range and stores it.
                if (Convert.ToInt32(Bei_TestBytesN.EditValue) > 180)
                {
                    Bei_TestBytesN.EditValue = 180.ToString();
                }
            }

            // Runs on every pass, including the re-entrant one, so Settings ends up holding the
            // clamped value.
            fMain.Settings.TestBytesN = Convert.ToInt32(Bei_TestBytesN.EditValue);
        }




        //****** Проктедуры обновления таблицы ***

        public static void SetNet(DataTable netData)
        {
            // Static entry point for code that holds no panel reference. It forwards to the
            // instance stored in rfNetTable.
            rfNetTable.SetNetDataTable(netData);
        }



        /// <summary>
        /// Hand-off field between SetNetDataTable and the UI-thread copy.
        /// </summary>
        protected DataTable ModelsDataTableNet;
        /// <summary>
        /// Entry point from SetNet, which may be called on any thread.
        /// </summary>
        protected void SetNetDataTable(DataTable netData)
        {
            ModelsDataTableNet = netData;

            // SetNet may be called from a worker thread, so the copy is marshalled to the UI
            // thread. The source table is parked in ModelsDataTableNet first, because
            // MethodInvoker takes no arguments.
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the copy has finished on the UI thread.
                this.Invoke(new MethodInvoker(SetNetDataTableMethod));
            }
            else
            {
                SetNetDataTableMethod();
            }
        }


        protected void SetNetDataTableMethod()
        {
            // Rows are copied into the panel's own table rather than binding the caller's table.
            // This keeps the grid's columns and widths from LoadInitNet. Every one of the ten
            // named columns must exist in the source, or the indexer throws.
            DataTableNet.Rows.Clear();

            // Example: a source with 5 rows gives exactly 5 new rows. Source columns other than
            // the ten named ones are ignored.
            for (int i = 0; i < ModelsDataTableNet.Rows.Count; i++)
            {
                DataRow Dr = DataTableNet.NewRow();
                Dr["Number"] = ModelsDataTableNet.Rows[i]["Number"];
                Dr["ModuleId"] = ModelsDataTableNet.Rows[i]["ModuleId"];
                Dr["RoutingLevel"] = ModelsDataTableNet.Rows[i]["RoutingLevel"];
                Dr["MeterFucNum"] = ModelsDataTableNet.Rows[i]["MeterFucNum"];
                Dr["MeterAddress"] = ModelsDataTableNet.Rows[i]["MeterAddress"];
                Dr["MeterType"] = ModelsDataTableNet.Rows[i]["MeterType"];
                Dr["Net"] = ModelsDataTableNet.Rows[i]["Net"];
                Dr["Frequency"] = ModelsDataTableNet.Rows[i]["Frequency"];
                Dr["MeterRote"] = ModelsDataTableNet.Rows[i]["MeterRote"];
                Dr["CommunicationTest"] = ModelsDataTableNet.Rows[i]["CommunicationTest"];

                DataTableNet.Rows.Add(Dr);
            }

            // Binds the grid again to the refilled panel table.
            Grid_NetTable.DataSource = DataTableNet;
        }


        //****** Операции считывание таблицы ***

        private void Bbi_ReadNodes_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Errors from validation or from the modem command go to Main.ExceptionCommonProc
            // instead of leaving the click handler.
            try
            {
                // A false result means the user has already seen an error, so no command is
                // started.
                if (!ReadNetNodes())
                    return;

                // Whole-network operations pass -1. Operations on selected nodes pass the number
                // of selected nodes.
                Device.ExecuteModemCmd(-1);
            }
            catch (Exception E)
            {
                Main.ExceptionCommonProc(E);
            }
        }

      



        public void SetModemVisual()
        {
        }

        

       
        /// <summary>
        /// Validates the batch size before anything is changed. On a missing value or one that does
        /// not fit a byte, the table and ModemOps are left untouched and false is returned.
        /// </summary>
        private bool ReadNetNodes()
        {
            // Null and empty both fail. For example, a cleared editor shows CstrErNoPar and leaves
            // the old rows in the grid.
            if (Bei_NodesInPack.EditValue == null || Bei_NodesInPack.EditValue.ToString() == "")
            {
                Main.ShowErr(CstrErNoPar);
                return false;
            }

            try
            {
                // This is only a trial conversion, and its result is discarded. Values 0..255
                // pass, while 300 or -1 throw and are rejected here.
                Convert.ToByte(Bei_NodesInPack.EditValue);
            }
            catch
            {
                Main.ShowErr(CstrErNoPar);
                return false;
            }

            // Cleared only after validation passes, so the grid then shows only rows from this
            // read.
            DataTableNet.Rows.Clear();

            //Set Run Parameters and Operations

            fMain.ModemOps.Reset();

            // NET_TABLE carries the batch size from the spin editor, for example 10 nodes per
            // packet.
            ModemPar Par = fMain.ModemOps.Operations[(byte)ModemOpsIndex.NET_TABLE];
            Par.ExecuteFl = true;
            // This conversion cannot fail, because the byte check above has already passed.
            Par.Val = Convert.ToUInt32(Bei_NodesInPack.EditValue);
            Par.SetVisual = SetDataVisual.NetTable;

            // Frequency and network id are read in the same run. Each is flagged READ and routed
            // to the net table view.
            Par = fMain.ModemOps.Operations[(byte)ModemOpsIndex.FREQ];
            Par.OperType = OPER_TYPE.READ;
            Par.ExecuteFl = true;
            Par.SetVisual = SetDataVisual.NetTable;

            Par = fMain.ModemOps.Operations[(byte)ModemOpsIndex.NET_ID];
            Par.OperType = OPER_TYPE.READ;
            Par.ExecuteFl = true;
            Par.SetVisual = SetDataVisual.NetTable;


            // ModemOps now holds the read flags. Callers add to them or start the command.
            return true;
        }





        //*** Операция - Полная очистка базы данных модема ***

        private void Bbi_DelAllModemNodes_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                 // Runs straight away on click. Any exception is handled below.
                 DelAllModemNodes();
            }
            catch (Exception E)
            {
                Main.ExceptionCommonProc(E);
            }
        }


        private void DelAllModemNodes()
        {
            // Clears the grid and flags only DELNET. No confirmation is asked.
            DataTableNet.Rows.Clear();

            // DELNET is flagged on a freshly reset ModemOps.
            fMain.ModemOps.Reset();

            fMain.ModemOps.Operations[(byte)ModemOpsIndex.DELNET].ExecuteFl = true;

            // Runs even when the grid was already empty, because nothing here checks the row
            // count.
            Device.ExecuteModemCmd(-1);
        }






        //*** Операция Проверка связи

        private void Bbi_CommunicationTest_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                ExecuteCommunicationTest();
            }
            catch (Exception E)
            {
                Main.ExceptionCommonProc(E);
            }
        }

        protected void ExecuteCommunicationTest()
        {
            // Filled by GetSelectedNetModulesIds, which replaces this list with a new one.
            List<string> CheckedModuleIds = new List<string>();


            // On an empty selection this returns before Reset, so ModemOps keeps whatever the
            // previous operation set.
            if (!GetSelectedNetModulesIds(ref CheckedModuleIds))
                return;


            fMain.ModemOps.Reset();

            fMain.ModemOps.Operations[(byte)ModemOpsIndex.TEST].OperType = OPER_TYPE.EXECUTE;
            // The list itself is stored, not a copy. It is the list GetSelectedNetModulesIds
            // created.
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.TEST].StrList = CheckedModuleIds;
            // Read from Settings, not the editor. The EditValueChanged handler keeps the two in
            // step.
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.TEST].StrVal1 = fMain.Settings.TestBytesN.ToString();
            // Results of the test are routed to the net table view.
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.TEST].SetVisual = SetDataVisual.NetTable;
            fMain.ModemOps.Operations[(byte)ModemOpsIndex.TEST].ExecuteFl = true;


           
            // Called after the TEST operation is configured and before the command starts.
            ServiceCE831obj.CheckNodesTest(fMain.ModemOps);

            // Example: three selected rows give ExecuteModemCmd(3).
            Device.ExecuteModemCmd(CheckedModuleIds.Count());
        }

        /// <summary>
        /// Shows the error and returns false when nothing is selected. On success the caller's list
        /// is replaced by a new one holding the ModuleId of each selected row, in selection order.
        /// </summary>
        protected bool GetSelectedNetModulesIds(ref List<string> modulesIds)
        {
            // Returns the handles of the selected rows. Cell values are then read through the view
            // by handle.
            int[] SelectedRows = GridView_NetTable.GetSelectedRows();

            // An empty array fails this test, so no selection shows CstrErrNoSelectedNetNodes.
            if (SelectedRows == null || SelectedRows.Count() <= 0)
            {
                Main.ShowErr(CstrErrNoSelectedNetNodes);
                return false;
            }

            // A new list is assigned, so a list passed in is left unchanged. ReadRotes relies on
            // this ref assignment to receive the ids.
            modulesIds = new List<string>();

            for (int r = 0; r < SelectedRows.Count(); r++)
            {
                // Example: selecting rows whose ModuleId values are 12 and 40 gives the list "12",
                // "40".
                modulesIds.Add(GridView_NetTable.GetRowCellValue(SelectedRows[r], "ModuleId").ToString());
            }


            return true;
        }








        //*** Операция Определить маршруты узлов сети.

        private void Bbi_ReadRote_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                ReadRotes();
            }
            catch (Exception E)
            {
                Main.ExceptionCommonProc(E);
            }
        }

        protected void ReadRotes()
        {
            fMain.ModemOps.Reset();

            // PATH is the route-read slot. Its StrList becomes the set of nodes whose routes are
            // read.
            ModemPar Par = fMain.ModemOps.Operations[(byte)ModemOpsIndex.PATH];
            Par.StrList = new List<string>();

            // Passing the field by ref puts the id list straight into the PATH operation. The list
            // created just above is replaced. On an empty selection the method returns after Reset
            // with PATH left unflagged, so nothing runs.
            if (!GetSelectedNetModulesIds(ref Par.StrList))
                return;
            
            // The route read is flagged only after a non-empty selection is confirmed.
            Par.OperType = OPER_TYPE.READ;
            Par.ExecuteFl = true;
            Par.SetVisual = SetDataVisual.NetTable;

            
            // The count comes from the list now held by PATH, which equals the number of selected
            // rows.
            Device.ExecuteModemCmd(Par.StrList.Count());
        }




        //***DevExpress Grid_NetTable - Operation - Action***

        private void Bbi_PlugAndPlay_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                 ExecutePnp();
            }
            catch (Exception E)
            {
                Main.ExceptionCommonProc(E);
            }
        }



        private void Bbi_PnpSelectedNodes_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                ExecutePnpSelected();
            }
            catch (Exception E)
            {
                Main.ExceptionCommonProc(E);
            }
        }



        /// <summary>
        /// ReadNetNodes must run first. It resets ModemOps and flags the node read, then the
        /// overload adds PNP_OP without another Reset, so whole-network PnP runs together
        /// with a fresh read. Reversing the order would wipe the PnP flag.
        /// </summary>
        protected void ExecutePnp()
        {
            // Stops before PnP when the batch size is invalid, so no command is sent.
            if (!ReadNetNodes())
                return;

            // Null selects the whole network, so no rows are blanked in the service table.
            ExecutePnp(fMain.Settings.PnpExecutePars, fMain.ModemOps, null);

            // Starts the combined read and PnP run as a whole-network command.
            Device.ExecuteModemCmd(-1);
        }

        /// <summary>
        /// No node read here. After Reset only PnP is flagged, and it is limited to the selected
        /// ids.
        /// </summary>
        protected void ExecutePnpSelected()
        {
            // This repeats the selection check and id collection of GetSelectedNetModulesIds
            // inline. The ids are gathered before Reset, so an empty selection leaves ModemOps as
            // the previous command set it.
            int[] SelectedRows = GridView_NetTable.GetSelectedRows();

            if (SelectedRows == null || SelectedRows.Count() <= 0)
            {
                Main.ShowErr(CstrErrNoSelectedNetNodes);
                return;
            }

            List<string> modulesIds = new List<string>();
            
            for (int r = 0; r < SelectedRows.Count(); r++)
            {
                modulesIds.Add(GridView_NetTable.GetRowCellValue(SelectedRows[r], "ModuleId").ToString());
            }

            fMain.ModemOps.Reset();

            // Runs on a freshly reset ModemOps, so PNP_OP is the only flag this method sets.
            ExecutePnp(fMain.Settings.PnpExecutePars, fMain.ModemOps, modulesIds);

            // Example: two selected rows give ExecuteModemCmd(2).
            Device.ExecuteModemCmd(modulesIds.Count);
        }

        /// <summary>
        /// A null modulesIds means the whole network, and no rows are blanked. For a list,
        /// MeterType and CommunicationTest are always blanked. MeterFucNum and MeterAddress are
        /// blanked only when the matching read flag is set. Ids the service cannot find (index &lt;
        /// 0) are skipped. The parameters and the list, null included, are also stored on the
        /// service.
        /// </summary>
        protected void ExecutePnp(PnpExecuteParams pars, ModemOperations modemOps, List<string> modulesIds)
        {
            if (modulesIds != null)
            {
                for (int i = 0; i < modulesIds.Count; i++)
                {
                    // The index points into ServiceCE831obj.DataTableNet, the service's table, not
                    // the panel's copy.
                    int ind = ServiceCE831obj.GetNodeTableIndex(modulesIds[i]);
                    if (ind >= 0)
                    {
                        ServiceCE831obj.DataTableNet.Rows[ind]["MeterType"] = "";
                       
                        // Blanked fields follow the PnP settings. For example, with
                        // ReadMeterFacNum on and ReadMeterAddress off, the address stays visible.
                        if (pars.ReadMeterFacNum)
                        {
                            ServiceCE831obj.DataTableNet.Rows[ind]["MeterFucNum"] = "";
                        }

                        if (pars.ReadMeterAddress)
                        {
                            ServiceCE831obj.DataTableNet.Rows[ind]["MeterAddress"] = "";
                        }
                        
                        ServiceCE831obj.DataTableNet.Rows[ind]["CommunicationTest"] = "";
                    }
                }

                // Pushes the blanked rows to the grid before the command starts, so stale values
                // disappear at once.
                SetNet(ServiceCE831obj.DataTableNet);
            }


            // Set on both paths. For whole-network calls this adds to the flags ReadNetNodes
            // already set, with no Reset in between.
            modemOps.Operations[(byte)ModemOpsIndex.PNP_OP].OperType = OPER_TYPE.EXECUTE;
            modemOps.Operations[(byte)ModemOpsIndex.PNP_OP].PnpPars = pars;
            modemOps.Operations[(byte)ModemOpsIndex.PNP_OP].ExecuteFl = true;

            // The service keeps the settings and the target ids, where null means every node.
            ServiceCE831obj.PnpParams = pars;
            ServiceCE831obj.PnpModulesIds = modulesIds;
        }

        /// <summary>
        /// Attached to Resize in InitializeComponent. It has no body.
        /// </summary>
        private void ucNetTable_Resize(object sender, EventArgs e)
        {
           
        }


        /// <summary>
        /// The date comes from DateTime.Today, so the time of day is not part of the name.
        /// </summary>
        private void Bbi_ExportToExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Today's date in the current culture's short format becomes part of the suggested
                // file name.
                ExportToExcel(Grid_NetTable, "Радиомодем СЕ831C1 Таблица сети " + DateTime.Today.ToShortDateString());
            }
            catch (Exception E)
            {
                Main.ExceptionCommonProc(E);
            }
        }

        /// <summary>
        /// fileName only fills in the dialog. The file written is the path the user confirms.
        /// </summary>
        void ExportToExcel(DevExpress.XtraGrid.GridControl gridControl, string fileName = "")
        {
            using SaveFileDialog dialog = new SaveFileDialog()
            {
                Filter = "Excel files (*.xlsx)|*.xlsx",
                FilterIndex = 0,
                RestoreDirectory = true,
                CreatePrompt = true,
                Title = "Экспорт в файл Excel 2007 (и выше)",
                FileName = fileName
            };

            // Cancelling the dialog writes nothing.
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            // The dialog is disposed at the end of the method because of the using declaration.
            try
            {
                // WYSIWYG exports the grid as shown. Write errors are reported here, not passed to
                // Main.ExceptionCommonProc.
                gridControl.ExportToXlsx(dialog.FileName, new XlsxExportOptionsEx() { ExportType = ExportType.WYSIWYG });
            }
            catch (Exception E)
            {
                // Shows the target path and the exception message, so the user can see which file
                // failed.
                XtraMessageBox.Show("Невозможно сохранить в файл " + dialog.FileName + Environment.NewLine + "Возможно он занят другим приложением!" + Environment.NewLine + "Подробности: " + E.Message, "ВНИМАНИЕ!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        //*** Designer ***

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Fill-docked panel that holds the grid below the toolbar dock.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl P_NetTable;
        private DevExpress.Utils.ImageCollection imageCollection_Images32;
        private DevExpress.Utils.ImageCollection imageCollection_Images16;
        private DevExpress.XtraBars.BarManager barManagerMain;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarSubItem Bsi_Operations;
        private DevExpress.XtraBars.BarSubItem Bsi_Options;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Public, so code outside the class can reach the grid control directly.
        /// </summary>
        public DevExpress.XtraGrid.GridControl Grid_NetTable;
        private DevExpress.XtraGrid.Views.Grid.GridView GridView_NetTable;
        private DevExpress.XtraBars.BarButtonItem Bbi_ReadNodes;
        private DevExpress.XtraBars.BarButtonItem Bbi_PnpSelectedNodes;
        private DevExpress.XtraBars.BarButtonItem Bbi_PlugAndPlay;
        private DevExpress.XtraBars.BarButtonItem Bbi_CommunicationTest;
        /// <summary>
        /// Batch-size editor. ReadNetNodes reads and checks its value.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem Bei_NodesInPack;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit RepSpinEdit_NodesInPack;
        /// <summary>
        /// Test-length editor. Its EditValueChanged handler keeps the value in 1..180 and mirrors
        /// it into fMain.Settings.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem Bei_TestBytesN;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit RepTe_TestBytesN;
        private DevExpress.XtraBars.BarButtonItem Bbi_PnpSettings;
        private DevExpress.XtraBars.BarButtonItem Bbi_DelAllModemNodes;
        /// <summary>
        /// Has no ItemClick handler attached in InitializeComponent.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem Bbi_NodesNetTransfer;
        private DevExpress.XtraBars.BarButtonItem Bbi_ReadRote;
        private DevExpress.XtraBars.BarSubItem Bsi_Table;
        private DevExpress.XtraBars.BarButtonItem Bbi_ExportToExcel;

        /// <summary>
        /// Disposing the container also disposes barManagerMain and both image collections, since
        /// they were created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: one top bar with Operations, Options and Table sub-menus over a
        /// fill-docked grid. Item Ids run 0..13, which matches MaxItemId 14.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucNetTable));
            this.P_NetTable = new DevExpress.XtraEditors.PanelControl();
            this.Grid_NetTable = new DevExpress.XtraGrid.GridControl();
            this.GridView_NetTable = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.barManagerMain = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.Bsi_Operations = new DevExpress.XtraBars.BarSubItem();
            this.Bbi_ReadNodes = new DevExpress.XtraBars.BarButtonItem();
            this.Bbi_PnpSelectedNodes = new DevExpress.XtraBars.BarButtonItem();
            this.Bbi_PlugAndPlay = new DevExpress.XtraBars.BarButtonItem();
            this.Bbi_CommunicationTest = new DevExpress.XtraBars.BarButtonItem();
            this.Bbi_DelAllModemNodes = new DevExpress.XtraBars.BarButtonItem();
            this.Bbi_NodesNetTransfer = new DevExpress.XtraBars.BarButtonItem();
            this.Bbi_ReadRote = new DevExpress.XtraBars.BarButtonItem();
            this.Bsi_Options = new DevExpress.XtraBars.BarSubItem();
            this.Bei_NodesInPack = new DevExpress.XtraBars.BarEditItem();
            this.RepSpinEdit_NodesInPack = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.Bei_TestBytesN = new DevExpress.XtraBars.BarEditItem();
            this.RepTe_TestBytesN = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.Bbi_PnpSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection_Images16 = new DevExpress.Utils.ImageCollection(this.components);
            this.imageCollection_Images32 = new DevExpress.Utils.ImageCollection(this.components);
            this.Bsi_Table = new DevExpress.XtraBars.BarSubItem();
            this.Bbi_ExportToExcel = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.P_NetTable)).BeginInit();
            this.P_NetTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Grid_NetTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridView_NetTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepSpinEdit_NodesInPack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepTe_TestBytesN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection_Images16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection_Images32)).BeginInit();
            this.SuspendLayout();
            // 
            // P_NetTable
            // 
            this.P_NetTable.Controls.Add(this.Grid_NetTable);
            this.P_NetTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_NetTable.Location = new System.Drawing.Point(0, 39);
            this.P_NetTable.Name = "P_NetTable";
            this.P_NetTable.Size = new System.Drawing.Size(927, 605);
            this.P_NetTable.TabIndex = 0;
            // 
            // Grid_NetTable
            // 
            this.Grid_NetTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid_NetTable.Location = new System.Drawing.Point(2, 2);
            this.Grid_NetTable.MainView = this.GridView_NetTable;
            this.Grid_NetTable.MenuManager = this.barManagerMain;
            this.Grid_NetTable.Name = "Grid_NetTable";
            this.Grid_NetTable.Size = new System.Drawing.Size(923, 601);
            this.Grid_NetTable.TabIndex = 0;
            this.Grid_NetTable.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.GridView_NetTable});
            // 
            // GridView_NetTable
            // 
            this.GridView_NetTable.GridControl = this.Grid_NetTable;
            this.GridView_NetTable.Name = "GridView_NetTable";
            // 
            // barManagerMain
            // 
            this.barManagerMain.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManagerMain.DockControls.Add(this.barDockControlTop);
            this.barManagerMain.DockControls.Add(this.barDockControlBottom);
            this.barManagerMain.DockControls.Add(this.barDockControlLeft);
            this.barManagerMain.DockControls.Add(this.barDockControlRight);
            this.barManagerMain.Form = this;
            this.barManagerMain.Images = this.imageCollection_Images16;
            this.barManagerMain.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.Bsi_Operations,
            this.Bsi_Options,
            this.Bbi_ReadNodes,
            this.Bbi_PnpSelectedNodes,
            this.Bbi_PlugAndPlay,
            this.Bbi_CommunicationTest,
            this.Bei_NodesInPack,
            this.Bei_TestBytesN,
            this.Bbi_PnpSettings,
            this.Bbi_DelAllModemNodes,
            this.Bbi_NodesNetTransfer,
            this.Bbi_ReadRote,
            this.Bsi_Table,
            this.Bbi_ExportToExcel});
            this.barManagerMain.LargeImages = this.imageCollection_Images32;
            this.barManagerMain.MaxItemId = 14;
            this.barManagerMain.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.RepSpinEdit_NodesInPack,
            this.RepTe_TestBytesN});
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Bsi_Operations),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bsi_Options),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bsi_Table)});
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Tools";
            // 
            // Bsi_Operations
            // 
            this.Bsi_Operations.Caption = "Bsi_Operations";
            this.Bsi_Operations.Id = 0;
            this.Bsi_Operations.ImageOptions.ImageIndex = 3;
            this.Bsi_Operations.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_ReadNodes),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_PnpSelectedNodes),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_PlugAndPlay),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_CommunicationTest),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_DelAllModemNodes),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_NodesNetTransfer),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_ReadRote)});
            this.Bsi_Operations.Name = "Bsi_Operations";
            this.Bsi_Operations.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // Bbi_ReadNodes
            // 
            this.Bbi_ReadNodes.Caption = "Bbi_ReadNodes";
            this.Bbi_ReadNodes.Id = 2;
            this.Bbi_ReadNodes.ImageOptions.ImageIndex = 0;
            this.Bbi_ReadNodes.Name = "Bbi_ReadNodes";
            this.Bbi_ReadNodes.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_ReadNodes_ItemClick);
            // 
            // Bbi_PnpSelectedNodes
            // 
            this.Bbi_PnpSelectedNodes.Caption = "Bbi_PnpSelectedNodes";
            this.Bbi_PnpSelectedNodes.Id = 3;
            this.Bbi_PnpSelectedNodes.ImageOptions.ImageIndex = 0;
            this.Bbi_PnpSelectedNodes.Name = "Bbi_PnpSelectedNodes";
            this.Bbi_PnpSelectedNodes.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_PnpSelectedNodes_ItemClick);
            // 
            // Bbi_PlugAndPlay
            // 
            this.Bbi_PlugAndPlay.Caption = "Bbi_PlugAndPlay";
            this.Bbi_PlugAndPlay.Id = 4;
            this.Bbi_PlugAndPlay.ImageOptions.ImageIndex = 0;
            this.Bbi_PlugAndPlay.Name = "Bbi_PlugAndPlay";
            this.Bbi_PlugAndPlay.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_PlugAndPlay_ItemClick);
            // 
            // Bbi_CommunicationTest
            // 
            this.Bbi_CommunicationTest.Caption = "Bbi_CommunicationTest";
            this.Bbi_CommunicationTest.Id = 5;
            this.Bbi_CommunicationTest.ImageOptions.ImageIndex = 0;
            this.Bbi_CommunicationTest.Name = "Bbi_CommunicationTest";
            this.Bbi_CommunicationTest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_CommunicationTest_ItemClick);
            // 
            // Bbi_DelAllModemNodes
            // 
            this.Bbi_DelAllModemNodes.Caption = "Bbi_DelAllModemNodes";
            this.Bbi_DelAllModemNodes.Id = 9;
            this.Bbi_DelAllModemNodes.ImageOptions.ImageIndex = 13;
            this.Bbi_DelAllModemNodes.Name = "Bbi_DelAllModemNodes";
            this.Bbi_DelAllModemNodes.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_DelAllModemNodes_ItemClick);
            // 
            // Bbi_NodesNetTransfer
            // 
            this.Bbi_NodesNetTransfer.Caption = "Bbi_NodesNetTransfer";
            this.Bbi_NodesNetTransfer.Id = 10;
            this.Bbi_NodesNetTransfer.ImageOptions.ImageIndex = 15;
            this.Bbi_NodesNetTransfer.Name = "Bbi_NodesNetTransfer";
            // 
            // Bbi_ReadRote
            // 
            this.Bbi_ReadRote.Caption = "Bbi_ReadRote";
            this.Bbi_ReadRote.Id = 11;
            this.Bbi_ReadRote.ImageOptions.ImageIndex = 0;
            this.Bbi_ReadRote.Name = "Bbi_ReadRote";
            this.Bbi_ReadRote.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_ReadRote_ItemClick);
            // 
            // Bsi_Options
            // 
            this.Bsi_Options.Caption = "Bsi_Options";
            this.Bsi_Options.Id = 1;
            this.Bsi_Options.ImageOptions.ImageIndex = 7;
            this.Bsi_Options.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Bei_NodesInPack),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bei_TestBytesN),
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_PnpSettings)});
            this.Bsi_Options.Name = "Bsi_Options";
            this.Bsi_Options.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // Bei_NodesInPack
            // 
            this.Bei_NodesInPack.Caption = "Bei_NodesInPack";
            this.Bei_NodesInPack.Edit = this.RepSpinEdit_NodesInPack;
            this.Bei_NodesInPack.Id = 6;
            this.Bei_NodesInPack.ImageOptions.ImageIndex = 8;
            this.Bei_NodesInPack.Name = "Bei_NodesInPack";
            // 
            // RepSpinEdit_NodesInPack
            // 
            this.RepSpinEdit_NodesInPack.AutoHeight = false;
            this.RepSpinEdit_NodesInPack.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.RepSpinEdit_NodesInPack.Name = "RepSpinEdit_NodesInPack";
            // 
            // Bei_TestBytesN
            // 
            this.Bei_TestBytesN.Caption = "Bei_TestBytesN";
            this.Bei_TestBytesN.Edit = this.RepTe_TestBytesN;
            this.Bei_TestBytesN.Id = 7;
            this.Bei_TestBytesN.ImageOptions.ImageIndex = 8;
            this.Bei_TestBytesN.Name = "Bei_TestBytesN";
            this.Bei_TestBytesN.EditValueChanged += new System.EventHandler(this.Bei_TestBytesN_EditValueChanged);
            // 
            // RepTe_TestBytesN
            // 
            this.RepTe_TestBytesN.AutoHeight = false;
            this.RepTe_TestBytesN.Name = "RepTe_TestBytesN";
            // 
            // Bbi_PnpSettings
            // 
            this.Bbi_PnpSettings.Caption = "Bbi_PnpSettings";
            this.Bbi_PnpSettings.Id = 8;
            this.Bbi_PnpSettings.ImageOptions.ImageIndex = 8;
            this.Bbi_PnpSettings.Name = "Bbi_PnpSettings";
            this.Bbi_PnpSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_PnpOptions_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManagerMain;
            this.barDockControlTop.Size = new System.Drawing.Size(927, 39);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 644);
            this.barDockControlBottom.Manager = this.barManagerMain;
            this.barDockControlBottom.Size = new System.Drawing.Size(927, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 39);
            this.barDockControlLeft.Manager = this.barManagerMain;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 605);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(927, 39);
            this.barDockControlRight.Manager = this.barManagerMain;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 605);
            // 
            // imageCollection_Images16
            // 
            this.imageCollection_Images16.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection_Images16.ImageStream")));
            this.imageCollection_Images16.Images.SetKeyName(0, "Read.png");
            this.imageCollection_Images16.Images.SetKeyName(1, "Write.png");
            this.imageCollection_Images16.Images.SetKeyName(2, "database.png");
            this.imageCollection_Images16.Images.SetKeyName(3, "router_16.png");
            this.imageCollection_Images16.Images.SetKeyName(4, "radio--minus.png");
            this.imageCollection_Images16.Images.SetKeyName(5, "radio--pencil.png");
            this.imageCollection_Images16.Images.SetKeyName(6, "radio--plus.png");
            this.imageCollection_Images16.Images.SetKeyName(7, "equalizer-low.png");
            this.imageCollection_Images16.Images.SetKeyName(8, "gear.png");
            this.imageCollection_Images16.Images.SetKeyName(9, "network.png");
            this.imageCollection_Images16.Images.SetKeyName(10, "node-insert-child.png");
            this.imageCollection_Images16.Images.SetKeyName(11, "node-design.png");
            this.imageCollection_Images16.Images.SetKeyName(12, "node-delete-child.png");
            this.imageCollection_Images16.Images.SetKeyName(13, "cross.png");
            this.imageCollection_Images16.Images.SetKeyName(14, "node.png");
            this.imageCollection_Images16.Images.SetKeyName(15, "arrow-in.png");
            this.imageCollection_Images16.Images.SetKeyName(16, "usb-flash-drive.png");
            this.imageCollection_Images16.Images.SetKeyName(17, "arrow-in-out.png");
            this.imageCollection_Images16.Images.SetKeyName(18, "table.png");
            this.imageCollection_Images16.Images.SetKeyName(19, "table-delete.png");
            this.imageCollection_Images16.Images.SetKeyName(20, "table-excel.png");
            this.imageCollection_Images16.Images.SetKeyName(21, "table-import.png");
            this.imageCollection_Images16.Images.SetKeyName(22, "table-insert-row.png");
            // 
            // imageCollection_Images32
            // 
            this.imageCollection_Images32.ImageSize = new System.Drawing.Size(32, 32);
            this.imageCollection_Images32.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection_Images32.ImageStream")));
            this.imageCollection_Images32.Images.SetKeyName(0, "Read.png");
            this.imageCollection_Images32.Images.SetKeyName(1, "Write.png");
            this.imageCollection_Images32.Images.SetKeyName(2, "database.png");
            this.imageCollection_Images32.Images.SetKeyName(3, "CE831_32.png");
            this.imageCollection_Images32.Images.SetKeyName(4, "equalizer-low.png");
            this.imageCollection_Images32.Images.SetKeyName(5, "gear.png");
            // 
            // Bsi_Table
            // 
            this.Bsi_Table.Caption = "Bsi_Table";
            this.Bsi_Table.Id = 12;
            this.Bsi_Table.ImageOptions.ImageIndex = 18;
            this.Bsi_Table.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.Bbi_ExportToExcel)});
            this.Bsi_Table.Name = "Bsi_Table";
            this.Bsi_Table.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // Bbi_ExportToExcel
            // 
            this.Bbi_ExportToExcel.Caption = "Bbi_ExportToExcel";
            this.Bbi_ExportToExcel.Id = 13;
            this.Bbi_ExportToExcel.ImageOptions.ImageIndex = 20;
            this.Bbi_ExportToExcel.Name = "Bbi_ExportToExcel";
            this.Bbi_ExportToExcel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Bbi_ExportToExcel_ItemClick);
            // 
            // ucNetTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.P_NetTable);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ucNetTable";
            this.Size = new System.Drawing.Size(927, 644);
            this.Load += new System.EventHandler(this.ucNetTable_Load);
            this.Resize += new System.EventHandler(this.ucNetTable_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.P_NetTable)).EndInit();
            this.P_NetTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Grid_NetTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridView_NetTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepSpinEdit_NodesInPack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RepTe_TestBytesN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection_Images16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection_Images32)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
