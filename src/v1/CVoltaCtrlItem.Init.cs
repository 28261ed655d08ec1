/*
 * Builds one settings page with two voltage limits. Both limits share a single editor for numbers
 * from 0 to 1000 shown with one decimal. Each limit is read and written through the
 * CDoubleParametr handlers, which use its name.
 */
using ZALTETRA.Config;

namespace v1
{
    internal partial class CVoltaCtrlItem
    {
        // пределы напряжения, В: верхний (UMAX_) и нижний (UMIN_)
        unsafe void InitBuff()
        {
            int eVolta_ID = AddEditor(new DoubleEditor(0, 1000, "F1"));

            ConfigGroup group = new ConfigGroup(898);
            group.AddValue(6002);
            foreach (string name in new[] { "UMAX_", "UMIN_" })
            {
                ConfigParametr p = new ConfigParametr(-1, 0, -1, name, -1);
                p.OnRead += CDoubleParametr.ReadValue;
                p.OnWrite += CDoubleParametr.WriteValue;
                p.OnGetToRead += CDoubleParametr.GetToReadParam;
                p.OnSetReadData += CDoubleParametr.SetReadValue;
                p.AddEditor(eVolta_ID);
                group.AddParametr(p);
            }
            AddGroup(group);
        }
    }
}
