/*
 * ELPLCommandValue subclass that forwards itemID, captionID and relN unchanged and adds no
 * behavior.
 */
using ZALTETRA;
using ZALTETRA.Command;

namespace v1
{
    class RelayCommandValue : ELPLCommandValue
    {
        public RelayCommandValue(int itemID, int captionID, int relN) : base(itemID, captionID, relN)
        {
        }
    }
}
