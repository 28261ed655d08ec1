/*
 * Static helpers for the windows: an assertion that throws InvalidOperationException, error and
 * warning message boxes, and text box helpers that limit typing to digits and clamp a numeric
 * value to a maximum.
 */
using System;
using System.Windows.Forms;

namespace VisualShurp
{
    /// <summary>
    /// Общие процедуры окон: сообщения и проверки полей ввода.
    /// </summary>
    public static class VisLib
    {
        public static void Assert(bool condition)
        {
            // Throws in every build, not only in debug, so a false condition always stops the
            // caller.
            if (!condition)
            {
                throw new InvalidOperationException("Нарушено внутреннее условие программы");
            }
        }

        public static void ShowErr(string text)
        {
            MessageBox.Show(text, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWar(string text)
        {
            MessageBox.Show(text, "Внимание", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Значение поля больше maxVal заменяется на maxVal.
        /// </summary>
        public static void TB_ControlMaxVal(object sender, uint maxVal)
        {
            // sender must be a TextBox, or the cast throws InvalidCastException.
            TextBox tb = (TextBox)sender;
            ulong val;
            // Parsed as ulong so text above uint.MaxValue still compares; empty or non-numeric
            // text is left as is. With maxVal 255, "300" becomes "255".
            if (ulong.TryParse(tb.Text, out val) && val > maxVal)
            {
                tb.Text = maxVal.ToString();
                // After the text is replaced, the caret moves to the end.
                tb.SelectionStart = tb.Text.Length;
            }
        }

        /// <summary>
        /// В поле вводятся только цифры; клавиши управления (Backspace, Ctrl+C, Ctrl+V) проходят.
        /// </summary>
        public static void TB_OnlyNum(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                // Handled = true stops the key from reaching the box.
                e.Handled = true;
            }
        }

        public static bool StringIsDigit(string str)
        {
            foreach (char c in str)
            {
                // Accepts only ASCII '0' to '9', unlike char.IsDigit, which also accepts other
                // Unicode digits; an empty string returns true.
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
