/*
 * InfoItem subclass whose only addition is a private obis string field.
 */
using ZALTETRA;
using ZALTETRA.Information;

namespace v1
{
    class InfoItemDlmsModel : InfoItem
    {
        private string obis;
    }
}
