using ZALTETRA;
using ZALTETRA.Command;

namespace v1
{
    /// <summary>
    /// Command value that carries a text param and an EnaClrEnVal integer.
    /// </summary>
    class CDUSECommandValue : CommandValue
    {
        string param;
        int EnaClrEnVal;
    }
}
