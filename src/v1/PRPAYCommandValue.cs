/*
 * SimpleCommandValue subclass that forwards itemID, captionID and param unchanged.
 */
using ZALTETRA;
using ZALTETRA.Command;

namespace v1
{
    class PRPAYCommandValue : SimpleCommandValue
    {
        public PRPAYCommandValue(int itemID, int captionID, string param) : base(itemID, captionID, param)
        {
        }
    }
}
