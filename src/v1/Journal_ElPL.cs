/*
 * Holds journal source state, splits reply text and turns a stored event into a code offset by the
 * source ID.
 */
using System;
using ZALTETRA;
using ZALTETRA.Journal;



namespace v1
{
    partial class Journal_ElPL: JSource
    {
        public int logNumber;
        public bool isWriteJournal;
        public int maxCount;
        public uint eventIndex, eventCount;
        protected uint lastIndex;
        protected JournalEventList list;

        public String GetA32(String readVal)
        {
            // Returns the text after the fourth comma, or "" if there are fewer than four;
            // "a,b,c,d,XYZ" yields "XYZ".
            int n = 0;
            for (int i = 0; i < 4; i++)
                if (n >= 0)
                    n = readVal.IndexOf(',', n + 1);

            String str;

            if (n > 0)
                str = readVal.Substring(n + 1);
            else
                str = "";

            return str;
        }

        public override unsafe void GetJournalEventCode(int EventID, DATETIME* pEventDT, Int64* pCode)
        {
            // An EventID past the end gets GetEvent's placeholder. The code adds SourceID * 0x100,
            // so hex8 0x12 with SourceID 3 gives 0x312.
            JournalEvent ev = this.list.GetEvent(EventID);

            DateTime evDT = ev.GetDT();
            Tools.SetDateToBuffer(pEventDT, evDT);

            *pCode = ev.Gethex8() + SourceID * 0x100;

        }
    }
}
