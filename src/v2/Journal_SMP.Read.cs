/*
 * Reads SMP journal events by handing the work to a Journal_ElPL built with the same caption and
 * source number. GetJournalEvents replaces its event list with what that reader returns for the
 * date range and reports the count.
 */
using System;
using ZALTETRA;
using ZALTETRA.Journal;
using v1;

namespace v2
{
    // события журнала SMP - журнал прибора с номером источника, читаемый как у Journal_ElPL
    partial class Journal_SMP
    {
        Journal_ElPL log;

        public Journal_SMP(int captionID, int sourceID) : base(captionID, sourceID)
        {
            log = new Journal_ElPL(captionID, sourceID, sourceID);
            list = new JournalEventList();
        }

        public override void GetJournalEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT, out uint pCount, IntPtr pProcessCallBack)
        {
            list = log.ReadEvents(Session, StartDT, EndDT);
            // lastIndex and pCount both become the number of events read, so an empty range gives
            // 0.
            lastIndex = (uint)list.GetCount();
            pCount = lastIndex;
        }
    }
}
