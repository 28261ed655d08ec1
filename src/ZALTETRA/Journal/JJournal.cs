/*
 * Represents a journal page in the tree and routes journal queries to its event sources. Sources
 * are kept in a list and are also indexed in soursesID, which maps a source's own ID to its list
 * position. Calls that take a SourceID look up that position and forward to the matching JSource.
 * Event value descriptions are kept in a separate list that is addressed directly by position.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;


namespace ZALTETRA.Journal
{
    class JJournal : TreeItem, IDisposable
    {
        List<JSource> sourses;
        List<JEventValue> eventValues;
        Dictionary<int, int> soursesID;

        /// <summary>
        /// Registers as a visible PAGE item in the JOURNAL section. The other constructor takes
        /// visibility from the caller.
        /// </summary>
        public JJournal(int ID, int CaptionID)
        {
            this.Init(ID, CaptionID, true, ItemType.PAGE, SectionType.JOURNAL);

            this.sourses = new List<JSource>();
            this.sourses.Clear();

            this.eventValues = new List<JEventValue>();
            this.eventValues.Clear();

            // 500 is only the initial capacity and does not limit how many sources can be added.
            this.soursesID = new Dictionary<int, int>(500);
            this.soursesID.Clear();
        }

        public JJournal(int ID, int CaptionID, bool visible)
        {
            this.Init(ID, CaptionID, visible, ItemType.PAGE, SectionType.JOURNAL);

            this.sourses = new List<JSource>();
            this.sourses.Clear();

            this.eventValues = new List<JEventValue>();
            this.eventValues.Clear();

            this.soursesID = new Dictionary<int, int>(500);
            this.soursesID.Clear();
        }






        void OnDelete()
        {
            this.sourses.Clear();
            this.soursesID.Clear();
            this.eventValues.Clear();
        }

        public void AddJSource(JSource source)
        {
            this.sourses.Add(source);
            // The just-added source sits at position Count-1. For example, adding sources with IDs
            // 7 and then 3 gives the map 7→0 and 3→1. Source IDs must be unique, since
            // Dictionary.Add throws on a repeated key.
            this.soursesID.Add(source.GetID(), this.sourses.Count - 1);
        }

        public void AddJEventValue(JEventValue eventValue)
        {
            this.eventValues.Add(eventValue);
        }

        public void GetJournalSourceCount(out int pCount)
        {
            pCount = this.sourses.Count;
        }

        public void GetJournalSourceDesc(int Index, IntPtr pDesc)
        {
            // An Index at or beyond the source count writes nothing, so pDesc keeps whatever the
            // caller put there.
            if (Index < this.sourses.Count)
                this.sourses[Index].GetJournalSourceDesc(pDesc);
        }

        public void GetEventValueCount(out int pCount)
        {
            pCount = this.eventValues.Count;
        }

        public void GetEventValueDesc(int ValueID, out EVENT_VALUE_DESC pDesc)
        {
            // ValueID is used directly as a list position, unlike SourceID, which goes through
            // soursesID.
            this.eventValues[ValueID].GetEventValueDesc(out pDesc);
        }

        public void GetEventValueItemDesc(int ValueID, int ItemID, out int pCaptionID)
        {
            this.eventValues[ValueID].GetEventValueItemDesc(ItemID, out pCaptionID);
        }

        public void GetJournalEvents(SESSION Session, int SourceID, DATETIME StartDT, DATETIME EndDT,
                                     out uint pCount, IntPtr pProcessCallBack)
        {
            // An unknown SourceID makes the indexer throw KeyNotFoundException. With the map
            // above, SourceID 3 is forwarded to sourses[1].
            int sourceIndex = this.soursesID[SourceID];

            this.sourses[sourceIndex].GetJournalEvents(Session, StartDT, EndDT, out pCount, pProcessCallBack);
        }

        public void GetJournalEventDesc(int SourceID, int EventID, IntPtr pEventDT, IntPtr pValue, uint Count)
        {
            int sourceIndex = this.soursesID[SourceID];

            this.sourses[sourceIndex].GetJournalEventDesc(EventID, pEventDT, pValue, Count);
        }

        public void GetJournalEventCode(int SourceID, int EventID, IntPtr pEventDT, out long pCode)
        {
            int sourceIndex = this.soursesID[SourceID];

            this.sourses[sourceIndex].GetJournalEventCode(EventID, pEventDT, out pCode);
        }

        /// <summary>
        /// The 40 variants take no date range and are followed by GetJournalEventDesc40, which
        /// addresses events by EventIndex. The older pair takes StartDT and EndDT and addresses
        /// events by EventID.
        /// </summary>
        public void GetJournalEvents40(SESSION Session, int SourceID, out uint pCount, out uint pIndex,
                                       IntPtr pProcessCallBack)
        {
            int sourceIndex = this.soursesID[SourceID];

            this.sourses[sourceIndex].GetJournalEvents40(Session, out pCount, out pIndex, pProcessCallBack);
        }

        public void GetJournalEventDesc40(int SourceID, uint EventIndex, IntPtr pEventDT, IntPtr pValue, uint Count)
        {
            int sourceIndex = this.soursesID[SourceID];

            this.sourses[sourceIndex].GetJournalEventDesc40(EventIndex, pEventDT, pValue, Count);
        }

        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            // Disposing empties the sources list, the ID map and the event value list.
            if (disposing != false)
                OnDelete();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
