/*
 * Subclass of CNTCommandValue that forwards all four constructor arguments unchanged and adds
 * nothing else.
 */
using ZALTETRA;
using ZALTETRA.Command;

namespace v1
{
    class CDUSECommandValue : CNTCommandValue
    {
        public CDUSECommandValue(int itemID, int captionID, string param, int EnaClrEnVal)
            : base(itemID, captionID, param, EnaClrEnVal)
        {
        }
    }
}
