/*
 * Holds an ordered set of information items and fills a caller array with their captions and
 * values. Items are keyed by insertion order (0, 1, 2 and so on), so the dictionary can be indexed
 * like a list. GetInformation first joins every item's read request into one command and sends it
 * as a single group read through the shared Prot.dll object. It then lets each item write its own
 * caption and value.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA.Information
{
    class Info : IDisposable
    {
        public delegate void GetInformationEventHandler(SESSION uiSession, IntPtr slInfo,
                                                        uint dwInfoCount, IntPtr pInfoValues);

        // Создаем обработчик События
        public event GetInformationEventHandler OnGetGetInformation;
        protected void raise_OnGetGetInformation(SESSION Session, 
                                                 IntPtr infoDesc, uint infoCount,
                                                 IntPtr infoValues)
        {
            if (OnGetGetInformation != null)
                OnGetGetInformation(Session, infoDesc, infoCount, infoValues);
        }



        // список информационных пунктов
        Dictionary<int, InfoItem> infoItems;

        public Info()
        {
            infoItems = new Dictionary<int, InfoItem>(10);
        }

        void OnDelete()
        {
            // Keys run from 0 to Count-1, so indexing by i reaches every item.
            for(int i = 0; i < infoItems.Count; ++i)
            {
                IDisposable o = infoItems[i] as IDisposable;
                if (o != null)
                    o.Dispose();
            }
            infoItems.Clear();

            IDisposable disposableItems = infoItems as IDisposable;
            if (disposableItems != null)
                disposableItems.Dispose();
        }

        public void AddInfoItem(InfoItem item)
        {
            // The current count becomes the key, which keeps the keys contiguous from 0. No
            // removal method exists that could leave gaps.
            infoItems.Add(infoItems.Count, item);
        }

        public void GetInfoCount(out int pCount)
        {
            pCount = infoItems.Count;
        }

        /// <summary>
        /// Запросы пунктов читаются одной группой через Prot.dll; затем каждый из первых Count
        /// пунктов пишет свой заголовок и значение в pInfo[i].
        /// </summary>
        public unsafe void GetInformation(SESSION Session, INFO_DESC* pInfo, uint Count)
        {
            string cmd = "";
            foreach (InfoItem item in infoItems.Values)
            {
                string val;
                item.GetReadParam(out val);
                // A request is skipped when it is empty or already occurs as a substring of the
                // command built so far, so repeated requests are sent only once. For example,
                // requests A, B, A give the command AB.
                if (!string.IsNullOrEmpty(val) && !cmd.Contains(val))
                    cmd += val;
            }
            if (cmd.Length > 0)
                ce308.Prot.dll.ReadGroup(Session, cmd);

            // Writes min(Count, item count) entries. With Count 5 and 3 items, pInfo[3] and
            // pInfo[4] are left untouched.
            for (int i = 0; i < Count && i < infoItems.Count; i++)
            {
                pInfo[i].captionID = infoItems[i].GetCaptionID();
                infoItems[i].SetReadParam(pInfo[i].value);
            }
        }



        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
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
