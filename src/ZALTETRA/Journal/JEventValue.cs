/*
 * Describes one journal value column to the host and returns the same caption for the column and
 * for each of its items.
 */
using System;

namespace ZALTETRA.Journal
{
    /// <summary>
    /// Колонка значений журнала: заголовок и вид просмотра.
    /// </summary>
    public class JEventValue
    {
        public enum ViewerTypes
        {
            StringTextBox
        }

        int captionID;
        ViewerTypes viewerType;

        public JEventValue(int captionID, string format, ViewerTypes viewerType)
        {
            this.captionID = captionID;
            this.viewerType = viewerType;
        }

        public void GetEventValueDesc(out EVENT_VALUE_DESC pDesc)
        {
            // The viewer kind goes out as its enum number, so StringTextBox is 0.
            pDesc = new EVENT_VALUE_DESC { captionID = captionID, viewerType = (int)viewerType };
        }

        public void GetEventValueItemDesc(int ItemID, out int pCaptionID)
        {
            pCaptionID = captionID;
        }
    }
}
