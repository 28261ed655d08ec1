/*
 * Builds one journal, identified by idItem, with three string text-box value columns and a single
 * Journal_SMP source.
 */
using ZALTETRA.Journal;

namespace v2
{
    class JJournalsDlmsV1SMP
    {
        public static JJournal CreateJournalSmp(int idItem)
        { 
            JJournal JourSMP = new JJournal(idItem, 8158, true);
            JourSMP.AddJEventValue(new JEventValue(8159, "", JEventValue.ViewerTypes.StringTextBox));
            JourSMP.AddJEventValue(new JEventValue(8160, "", JEventValue.ViewerTypes.StringTextBox));
            JourSMP.AddJEventValue(new JEventValue(8161, "", JEventValue.ViewerTypes.StringTextBox));
          
            // The source receives the same 8158 value that the JJournal constructor was given.
            JourSMP.AddJSource(new Journal_SMP(8158, 56));
            return JourSMP;
        }
    }
}
