using ZALTETRA;
using ZALTETRA.Command;

namespace v1
{
    /// <summary>
    /// Command value that carries a single text param.
    /// </summary>
    class SUBSCCommandValue : CommandValue
    {
        string param;
    }
}
