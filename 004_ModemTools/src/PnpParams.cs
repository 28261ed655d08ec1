using System.Windows.Forms;

namespace ModemTools
{
    /// <summary>
    /// Окно параметров Plug And Play.
    /// </summary>
    public class PnpParams : Form
    {
        public PnpParams(ref PnpExecuteParams pars)
        {
        }
    }
}
