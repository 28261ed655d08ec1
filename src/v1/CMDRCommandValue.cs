/*
 * ELPLCommandValue subclass that forwards itemID, captionID and relN unchanged.
 */
using ZALTETRA;
using ZALTETRA.Command;

namespace v1
{
    class CMDRCommandValue : ELPLCommandValue
    {
        public CMDRCommandValue(int itemID, int captionID, int relN) : base(itemID, captionID, relN)
        {
        }
    }
}
