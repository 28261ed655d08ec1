/*
 * Declares numbered enums for section and item kinds, a section-init callback that takes only the
 * sender, and the IMeter contract. An IMeter exposes a settable ZALTETRA_Meter and Create methods
 * for the info, state, config, command, data, function, time and journal sections.
 */
using System.Windows.Forms;

namespace ZALTETRA
{
    public delegate void InitSectionHandler(object sender);

    public enum SectionType
    {
        COMMAND = 0,
        CONFIG  = 1,
        STATE   = 2,
        DATA    = 3,
        JOURNAL = 4,
        FUNCTION    = 5
    };

    public enum ItemType
    {
        TREE    = 0,
        PAGE    = 1
    };

    interface IMeter
    {
        ZALTETRA_Meter Meter
        {
          get;
          set; 
        }

        void CreateInfoSection();
        void CreateStateSection();
        void CreateConfigSection();
        void CreateCommandSection();
        void CreateDataSection();
        void CreateFuncSection();
        void CreateTimeSection();
        void CreateJournalSection();

    }
}
