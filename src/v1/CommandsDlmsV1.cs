/*
 * Fills the shared command section of both meter models: three top-level commands first, then a
 * key-command tree node whose returned value becomes the parent of three more.
 */
using ZALTETRA;

namespace v1
{
    /// <summary>
    /// Раздел команд моделей 208 и 308: запись параметров PRPAY, SUBSC, CDUSE и ключи CMDCT.
    /// </summary>
    static class CommandsDlmsV1
    {
        public static void CreateCommandSection(ZALTETRA_Meter Meter)
        {
            Meter.AddItem(new PRPAYCommandValue(1, -1, "PRPAY(1)"), -1);
            Meter.AddItem(new SUBSCCommandValue(2, -1, "SUBSC(0)"), -1);
            Meter.AddItem(new CDUSECommandValue(3, -1, "CDUSE", 1), -1);
            // The three items below use this returned value as their parent; the ones above pass
            // -1 and sit at the top level.
            int keys = Meter.AddTreeItem(3100, true, -1, SectionType.COMMAND);
            Meter.AddItem(new CMDRCommandValue(4, -1, 0), keys);
            Meter.AddItem(new RelayCommandValue(5, -1, 1), keys);
            Meter.AddItem(new ReleBtnCommandValue(6, -1, 2), keys);
        }
    }
}
