/*
 * Base for journal event sources. The IntPtr overloads called from outside cast their buffers to
 * typed pointers and pass them to virtual overloads that subclasses replace. By default a source
 * reports no events and code 0. The 40 calls reuse the date-range methods: they ask for every date
 * and treat an event index as an event ID.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALTETRA.Journal
{
    /// <summary>
    /// Источник событий журнала. JJournal вызывает формы с IntPtr; наследники переопределяют
    /// формы с указателями. Вызовы "40" - все события источника по индексу.
    /// </summary>
    public class JSource
    {
        protected int captionID;

        protected int SourceID { get; }

        public JSource(int captionID, int sourceID)
        {
            this.captionID = captionID;
            SourceID = sourceID;
        }

        public int GetID()
        {
            return SourceID;
        }

        // номер источника @0, заголовок @4
        public void GetJournalSourceDesc(IntPtr pDesc)
        {
            Marshal.WriteInt32(pDesc, 0, SourceID);
            Marshal.WriteInt32(pDesc, 4, captionID);
        }

        public virtual void GetJournalEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT, out uint pCount, IntPtr pProcessCallBack)
        {
            pCount = 0;
        }

        public unsafe void GetJournalEventDesc(int EventID, IntPtr pEventDT, IntPtr pValue, uint Count)
        {
            GetJournalEventDesc(EventID, (DATETIME*)pEventDT, (EVENT_VALUE*)pValue, Count);
        }

        public virtual unsafe void GetJournalEventDesc(int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
        }

        public unsafe void GetJournalEventCode(int EventID, IntPtr pEventDT, out long pCode)
        {
            long code;
            // The virtual overload needs an Int64*, so the code passes the address of a stack
            // local and then copies the result to the out parameter.
            GetJournalEventCode(EventID, (DATETIME*)pEventDT, &code);
            pCode = code;
        }

        public virtual unsafe void GetJournalEventCode(int EventID, DATETIME* pEventDT, Int64* pCode)
        {
            *pCode = 0;
        }

        public void GetJournalEvents40(SESSION Session, out uint pCount, out uint pIndex, IntPtr pProcessCallBack)
        {
            // This range spans every date DateTime can hold, so an overridden GetJournalEvents
            // returns all events of the source.
            DATETIME first = new DATETIME { year = 1, month = 1, day = 1 };
            DATETIME last = new DATETIME { year = 9999, month = 12, day = 31, hour = 23, minute = 59, second = 59 };
            GetJournalEvents(Session, first, last, out pCount, pProcessCallBack);
            // The reported index is the count itself; for example, 12 events give index 12.
            pIndex = pCount;
        }

        public void GetJournalEventDesc40(uint EventIndex, IntPtr pEventDT, IntPtr pValue, uint Count)
        {
            // The uint index is cast to int, so values above int.MaxValue become negative IDs.
            GetJournalEventDesc((int)EventIndex, pEventDT, pValue, Count);
        }
    }
}
