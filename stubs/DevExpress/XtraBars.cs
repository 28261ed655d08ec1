// Stand-in for the DevExpress bars (DevExpress.XtraBars): BarManager lays each bar out as a plain
// MenuStrip in its dock control; a button or a sub-menu is a ToolStripMenuItem, an edit item a caption
// with its editor (a NumericUpDown or a TextBox). Clicking an item raises its ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }

        public BarItem Item { get; }
    }

    public enum BarItemVisibility { Always, Never }
    // In the order of DockStyle.
    public enum BarDockStyle { None, Top, Bottom, Left, Right }
    public enum BarItemPaintStyle { Standard, CaptionGlyph }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container) { container.Add(this); }

        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public Control Form { get; set; }
        public object Images { get; set; }
        public object LargeImages { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit() { }

        /// <summary>Lays each bar out in the dock control on its side, or in the form.</summary>
        public void EndInit()
        {
            // DockRow, DockCol and OptionsBar are never read here, whereas DevExpress places each
            // bar by its row and column.
            foreach (Bar bar in Bars)
            {
                var strip = new MenuStrip { Text = bar.Text, Dock = DockStyle.Top };
                strip.Items.AddRange(bar.LinksPersistInfo.Select(l => l.Item.ToolItem).ToArray());
                BarDockControl dock = DockControls.FirstOrDefault(d => d.Dock == (DockStyle)bar.DockStyle);
                if (dock == null)
                {
                    Form.Controls.Add(strip);
                    continue;
                }
                dock.Controls.Add(strip);
                if (dock.Dock == DockStyle.Top || dock.Dock == DockStyle.Bottom)
                    dock.Height = strip.PreferredSize.Height;
            }
        }
    }

    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }
    }

    public class Bar
    {
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarOptionsBar OptionsBar { get; } = new BarOptionsBar();
    }

    public class BarOptionsBar
    {
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }

        public BarItem Item { get; }
    }

    public class BarItemImageOptions
    {
        /// <summary>
        /// Only stored: no item in this stub shows a glyph, while DevExpress draws the image from
        /// the manager's collection.
        /// </summary>
        public int ImageIndex { get; set; } = -1;
    }

    public abstract class BarItem : Component
    {
        private string caption;
        private BarItemVisibility visibility;
        private ToolStripItem toolItem;

        public string Caption { get { return caption; } set { caption = value; if (toolItem != null) ShowCaption(); } }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; if (toolItem != null) toolItem.Visible = value != BarItemVisibility.Never; }
        }

        public event ItemClickEventHandler ItemClick;

        /// <summary>The menu item that shows this item, made when the bar is laid out.</summary>
        internal ToolStripItem ToolItem
        {
            get
            {
                if (toolItem == null)
                {
                    toolItem = CreateToolItem();
                    toolItem.Click += (s, e) => ItemClick?.Invoke(this, new ItemClickEventArgs(this));
                    ShowCaption();
                    Visibility = visibility;
                }
                return toolItem;
            }
        }

        protected virtual ToolStripItem CreateToolItem() => new ToolStripMenuItem();
        protected virtual void ShowCaption() { toolItem.Text = caption; }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarSubItem : BarItem
    {
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarItemPaintStyle PaintStyle { get; set; }

        /// <summary>
        /// The drop-down is filled once, when the menu item is first made, so links added later do
        /// not appear, whereas DevExpress shows them.
        /// </summary>
        protected override ToolStripItem CreateToolItem()
        {
            var menu = new ToolStripMenuItem();
            menu.DropDownItems.AddRange(LinksPersistInfo.Select(l => l.Item.ToolItem).ToArray());
            return menu;
        }
    }

    public class BarEditItem : BarItem
    {
        private object editValue;
        private Label label;
        private Control editor;
        private bool showing;

        public RepositoryItem Edit { get; set; }

        /// <summary>Set by the program or by the editor (a spin at once, a text on Enter or on leaving it).</summary>
        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                ShowValue();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        protected override ToolStripItem CreateToolItem()
        {
            label = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            editor = Edit != null ? Edit.CreateEditor() : new TextBox();
            if (editor is NumericUpDown spin)
                spin.ValueChanged += (s, e) => Take(spin.Value);
            else
            {
                editor.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Take(editor.Text); };
                editor.LostFocus += (s, e) => Take(editor.Text);
            }
            var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            panel.Controls.Add(label);
            panel.Controls.Add(editor);
            ShowValue();
            return new ToolStripControlHost(panel);
        }

        protected override void ShowCaption()
        {
            label.Text = Caption;
            Control panel = ((ToolStripControlHost)ToolItem).Control;
            ToolItem.Size = panel.Size = panel.PreferredSize;
        }

        private void Take(object value)
        {
            if (!showing && Convert.ToString(value) != Convert.ToString(editValue))
                EditValue = value;
        }

        private void ShowValue()
        {
            if (editor == null) return;
            showing = true;
            if (editor is NumericUpDown spin)
            {
                if (decimal.TryParse(Convert.ToString(editValue), out decimal d))
                    spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, d));
            }
            else
                editor.Text = Convert.ToString(editValue);
            showing = false;
        }
    }
}
