/*
 * Reads one device journal in a single session: first the event count, then one request per record
 * index. Each record's date, time, number and code are parsed into the list that
 * GetJournalEventDesc later reads by event ID. GetJournalEvents must therefore run before
 * GetJournalEventDesc, because the descriptions come from whatever the last read stored.
 */
using System;
using System.Globalization;
using ZALTETRA;
using ZALTETRA.Journal;
using static ce308.Prot;

namespace v1
{
    /// <summary>
    /// События журнала logNumber читаются из прибора: JRCNT(n) - их число, JREVT(n,i) - запись i
    /// (от старой к новой) "ДД.ММ.ГГ,чч:мм:сс,номер,код,значение".
    /// </summary>
    partial class Journal_ElPL
    {
        public Journal_ElPL(int captionID, int sourceID, int logNumber) : base(captionID, sourceID)
        {
            this.logNumber = logNumber;
            list = new JournalEventList();
        }

        // события за интервал, новые первыми
        public JournalEventList ReadEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT)
        {
            DateTime start = Tools.ToDateTime(StartDT);
            DateTime end = Tools.ToDateTime(EndDT);
            // The list is emptied on every read, so event IDs from an earlier read no longer point
            // to the same events.
            list.ClearList();

            dll.OpenSesWhithIdentif(Session, true);
            dll.Read(string.Format("JRCNT({0})", logNumber));
            // eventCount and eventIndex are fields, so they still hold the last read's values
            // after the loop ends.
            eventCount = uint.Parse(dll.valuesArr[0]);
            for (eventIndex = 0; eventIndex < eventCount; eventIndex++)
            {
                dll.Read(string.Format("JREVT({0},{1})", logNumber, eventIndex));
                string record = dll.valuesArr[0];
                string[] f = record.Split(',');
                // Fields 0 and 1 are joined with a space and parsed as day.month.two-digit year
                // and 24-hour time. A record in any other form throws FormatException.
                DateTime dt = DateTime.ParseExact(f[0] + " " + f[1], "dd.MM.yy HH:mm:ss", CultureInfo.InvariantCulture);
                // Fields 2 and 3 give the record number and the code, and GetA32 receives the
                // whole record text. AddEvent also gets the interval bounds with each event.
                list.AddEvent(dt, int.Parse(f[2]), int.Parse(f[3]), GetA32(record), start, end);
            }
            dll.CloseSes();
            return list;
        }

        public override void GetJournalEvents(SESSION Session, DATETIME StartDT, DATETIME EndDT, out uint pCount, IntPtr pProcessCallBack)
        {
            // The reported count is taken from the list after the read.
            pCount = (uint)ReadEvents(Session, StartDT, EndDT).GetCount();
        }

        // имя - код события, значение - его текст
        public override unsafe void GetJournalEventDesc(int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            JournalEvent ev = list.GetEvent(EventID);
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            Tools.StrToWchar(ev.Gethex8().ToString(), pValue->name);
            Tools.StrToWchar(ev.Gethex32(), pValue->value1);
        }
    }
}
