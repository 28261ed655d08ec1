// Stand-in for the DevExpress editors (DevExpress.XtraEditors): the panel, the message box and the
// editor descriptions (repository items) that the bars and the grid turn into plain WinForms
// controls: a spin editor becomes a NumericUpDown, a text editor a TextBox.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors
{
    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>
    /// A plain combo box in this stub, with no grid in its drop-down, unlike the DevExpress editor.
    /// </summary>
    public class GridLookUpEdit : ComboBox
    {
    }

    /// <summary>
    /// Shows the standard WinForms message box rather than the skinned DevExpress dialog.
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => MessageBox.Show(text, caption, buttons, icon);
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard, HideTextEditor }
    public enum ButtonPredefines { Combo }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        public ButtonPredefines Kind { get; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;

        /// <summary>Makes the control that edits a value in a bar.</summary>
        internal virtual Control CreateEditor() => new TextBox();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int maxLength;
        private TextBox editor;

        /// <summary>0 leaves the length free.</summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; if (editor != null) editor.MaxLength = value > 0 ? value : short.MaxValue; }
        }

        internal override Control CreateEditor()
        {
            editor = new TextBox { Width = 60 };
            MaxLength = maxLength;
            return editor;
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItemTextEdit
    {
        private decimal minValue, maxValue;
        private TextEditStyles textEditStyle;
        private NumericUpDown editor;

        public decimal MinValue { get { return minValue; } set { minValue = value; Limit(); } }
        /// <summary>Not above MinValue: no limits.</summary>
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; Limit(); } }
        /// <summary>HideTextEditor: the value changes by the arrows only.</summary>
        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; if (editor != null) editor.ReadOnly = value == TextEditStyles.HideTextEditor; }
        }
        /// <summary>
        /// Mask and Buttons are stored, but the NumericUpDown never reads them, so no input mask or
        /// editor button takes effect as it would in DevExpress.
        /// </summary>
        public MaskProperties Mask { get; } = new MaskProperties();
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();

        internal override Control CreateEditor()
        {
            editor = new NumericUpDown { Width = 60 };
            Limit();
            TextEditStyle = textEditStyle;
            return editor;
        }

        private void Limit()
        {
            if (editor == null) return;
            bool limited = maxValue > minValue;
            editor.Minimum = limited ? minValue : decimal.MinValue;
            editor.Maximum = limited ? maxValue : decimal.MaxValue;
        }
    }
}
