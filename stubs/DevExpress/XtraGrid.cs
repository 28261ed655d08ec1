// Stand-in for the DevExpress grid (DevExpress.XtraGrid): GridControl is a plain DataGridView with one
// column per public property of the rows of its data source; its GridView carries the options the
// program sets and reads cells and the selection back. Export to xlsx goes through ClosedXML.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPrinting;

namespace DevExpress.Export
{
    public enum ExportType { Default, WYSIWYG }
}

namespace DevExpress.XtraPrinting
{
    public class XlsxExportOptionsEx
    {
        public DevExpress.Export.ExportType ExportType { get; set; }
    }
}

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        private BaseView mainView;

        public GridControl()
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
        }

        /// <summary>
        /// A DataTable or a list; the columns are made here, one per property of its rows (a table's
        /// columns, a class's public properties), headed by the table column's caption or the
        /// property's display name.
        /// </summary>
        public new object DataSource
        {
            get { return base.DataSource; }
            set
            {
                // The same table again keeps its columns (and their widths): its rows show as they change.
                if (value is IListSource && value == base.DataSource)
                    return;
                base.DataSource = null;
                Columns.Clear();
                DataColumnCollection tableColumns = (value as DataTable)?.Columns;
                if (value != null)
                    foreach (PropertyDescriptor p in ListBindingHelper.GetListItemProperties(value))
                        Columns.Add(new DataGridViewTextBoxColumn { Name = p.Name, DataPropertyName = p.Name,
                            HeaderText = tableColumns != null && tableColumns.Contains(p.Name) ? tableColumns[p.Name].Caption : p.DisplayName, ReadOnly = p.IsReadOnly });
                base.DataSource = value;
            }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set { mainView = value; if (value != null) value.GridControl = this; }
        }

        public object MenuManager { get; set; }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        /// <summary>
        /// Nodes added here are only kept, and no detail views appear, unlike DevExpress, which
        /// shows a detail level for each relation in the tree.
        /// </summary>
        public GridLevelTree LevelTree { get; } = new GridLevelTree();

        /// <summary>The rows of the data source in the grid's order (a table gives its view).</summary>
        internal IList DataRows => DataSource == null ? new object[0] : (IList)ListBindingHelper.GetList(DataSource);

        internal object GetValue(int row, string fieldName)
        {
            PropertyDescriptor p = ListBindingHelper.GetListItemProperties(DataSource).Find(fieldName, false);
            return p == null ? null : p.GetValue(DataRows[row]);
        }

        /// <summary>Writes the grid as shown: the visible columns' headers, then one line per row.</summary>
        public void ExportToXlsx(string filePath, XlsxExportOptionsEx options)
        {
            // The options argument is ignored in this stub, which always writes the header row and
            // the cell values; in DevExpress the ExportType in XlsxExportOptionsEx chooses between
            // data-aware and WYSIWYG output.
            var columns = Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            using (var book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.Worksheets.Add("Sheet1");
                for (int c = 0; c < columns.Count; c++)
                {
                    sheet.Cell(1, c + 1).Value = columns[c].HeaderText;
                    for (int r = 0; r < DataRows.Count; r++)
                        sheet.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(GetValue(r, columns[c].DataPropertyName));
                }
                sheet.Columns().AdjustToContents();
                book.SaveAs(filePath);
            }
        }
    }

    public class GridLevelNode
    {
        public string RelationName { get; set; }
    }

    public class GridLevelTree
    {
        public List<GridLevelNode> Nodes { get; } = new List<GridLevelNode>();
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>A view of one DataGridView column.</summary>
    public class GridColumn
    {
        private readonly DataGridViewColumn column;

        internal GridColumn(DataGridViewColumn column) { this.column = column; }

        public int Width { get { return column.Width; } set { column.Width = value; } }
        public bool Visible { get { return column.Visible; } set { column.Visible = value; } }
        public OptionsColumn OptionsColumn => new OptionsColumn(column);

        /// <summary>The column's editor; a text editor's MaxLength limits what is typed in the cells.</summary>
        public RepositoryItem ColumnEdit
        {
            get { return column.Tag as RepositoryItem; }
            set
            {
                column.Tag = value;
                if (value is RepositoryItemTextEdit text && text.MaxLength > 0 && column is DataGridViewTextBoxColumn box)
                    box.MaxInputLength = text.MaxLength;
            }
        }
    }

    public class OptionsColumn
    {
        private readonly DataGridViewColumn column;

        internal OptionsColumn(DataGridViewColumn column) { this.column = column; }

        public bool ReadOnly { get { return column.ReadOnly; } set { column.ReadOnly = value; } }
    }

    public class GridColumnCollection
    {
        private readonly GridControl grid;

        internal GridColumnCollection(GridControl grid) { this.grid = grid; }

        public GridColumn this[int index] => new GridColumn(grid.Columns[index]);
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        private GridControl grid;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get { return grid; }
            set { grid = value; Apply(); }
        }

        /// <summary>Carries the view's options over to the grid.</summary>
        internal virtual void Apply() { }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Columns;

    public enum GridMultiSelectMode { RowSelect, CellSelect }
    public enum DrawFocusRectStyle { CellFocus, RowFocus }

    public class GridView : BaseView
    {
        public GridView()
        {
            OptionsSelection = new GridOptionsSelection(this);
            OptionsBehavior = new GridOptionsBehavior(this);
        }

        public GridOptionsSelection OptionsSelection { get; }
        public GridOptionsBehavior OptionsBehavior { get; }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        /// <summary>
        /// Stored only: DevExpress draws the focus rectangle in this style, while the stub leaves
        /// the DataGridView's own focus drawing.
        /// </summary>
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        /// <summary>
        /// Each read builds a new collection over the DataGridView's columns, and its indexer
        /// builds a new GridColumn; in DevExpress the view keeps its own column objects, so the
        /// same column gives the same instance.
        /// </summary>
        public GridColumnCollection Columns => new GridColumnCollection(GridControl);

        internal override void Apply()
        {
            if (GridControl == null) return;
            GridControl.MultiSelect = OptionsSelection.MultiSelect;
            GridControl.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.RowSelect
                ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
            GridControl.ReadOnly = !OptionsBehavior.Editable;
        }

        /// <summary>The indexes of the selected rows, ascending.</summary>
        public int[] GetSelectedRows()
        {
            if (GridControl == null) return new int[0];
            return GridControl.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex)
                .Concat(GridControl.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index))
                .Distinct().OrderBy(i => i).ToArray();
        }

        public object GetRowCellValue(int rowHandle, string fieldName) => GridControl.GetValue(rowHandle, fieldName);

        /// <summary>Reads the rows from the data source again.</summary>
        public void RefreshData()
        {
            GridControl grid = GridControl;
            if (grid?.DataSource != null && grid.BindingContext != null)
                ((CurrencyManager)grid.BindingContext[grid.DataSource]).Refresh();
        }
    }

    public class GridOptionsSelection
    {
        private readonly GridView view;
        private bool multiSelect;
        private GridMultiSelectMode multiSelectMode;

        internal GridOptionsSelection(GridView view) { this.view = view; }

        public bool MultiSelect { get { return multiSelect; } set { multiSelect = value; view.Apply(); } }
        public GridMultiSelectMode MultiSelectMode { get { return multiSelectMode; } set { multiSelectMode = value; view.Apply(); } }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class GridOptionsBehavior
    {
        private readonly GridView view;
        private bool editable = true;

        internal GridOptionsBehavior(GridView view) { this.view = view; }

        public bool Editable { get { return editable; } set { editable = value; view.Apply(); } }
    }

    public class GridOptionsView
    {
        /// <summary>
        /// Stored only: DevExpress shows a group panel above the grid while this is true, but the
        /// stub never draws one.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }
}
