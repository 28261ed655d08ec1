using ZALTETRA;
using ZALTETRA.Command;

namespace v1
{
    /// <summary>
    /// Command value that carries a relay number in relN.
    /// </summary>
    class CMDRCommandValue : CommandValue
    {
        public int relN;
    }
}
