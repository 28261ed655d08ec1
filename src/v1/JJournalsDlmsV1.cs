/*
 * Gives each journal of models 208 and 308 the same shape. Each journal gets the given ID, one
 * text column, and one Journal_ElPL source that reads the device journal with that same number.
 * The twenty public factories differ only in their names; all of them forward to CreateJournal.
 */
using ZALTETRA.Journal;

namespace v1
{
    /// <summary>
    /// Журналы моделей 208 и 308: у каждого один источник - журнал прибора с тем же номером.
    /// </summary>
    static class JJournalsDlmsV1
    {
        static JJournal CreateJournal(int idItem)
        {
            JJournal journal = new JJournal(idItem, -1, true);
            // Adds one text-box value per event. Journal_ElPL fills its name with the event code
            // and its value with the event text.
            journal.AddJEventValue(new JEventValue(-1, "", JEventValue.ViewerTypes.StringTextBox));
            // idItem is used twice here: as the source ID, and as the device journal number in the
            // JRCNT and JREVT requests. So the journal ID must equal the journal's number in the
            // device.
            journal.AddJSource(new Journal_ElPL(-1, idItem, idItem));
            return journal;
        }

        /// <summary>
        /// Each call builds a new journal object; nothing is shared or cached between calls.
        /// </summary>
        public static JJournal CreateJournalKONTROL_W(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalKONTROL_WB(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalKONTROL_STAT(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalSwGrpCfg(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalWriteTime(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalTimeSync(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalWriteRele(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalReleState(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalTimeQualWRBuf(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalTimeQualState(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalWrite(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalBuffWrite(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalSwGrpTar(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalClearRetro(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalSelfTest(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalStatBattery(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalExistMagnet(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalElPl(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalPSW(int idItem) { return CreateJournal(idItem); }
        public static JJournal CreateJournalTimeSUMWIN(int idItem) { return CreateJournal(idItem); }
    }
}
