/*
 * Constructs the item with Init(idItem, 898, true) and fills it through InitBuff, disposing and
 * rethrowing if either step fails.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    internal partial class CVoltaCtrlItem : ConfigItem
    {
        public CVoltaCtrlItem(int idItem)
        {
            try
            {
                Init(idItem,898,true);

                InitBuff();
            }
            catch
            {
                Dispose(true); throw;
            }
        }
    }
}
