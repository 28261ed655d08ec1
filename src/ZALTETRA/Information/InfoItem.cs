/*
 * Base class for one information entry. It holds a caption ID and by default has no read request
 * and writes no value, with SetReadParam returning false. Subclasses override both methods to take
 * part in the group read.
 */
using System;

namespace ZALTETRA.Information
{
    public class InfoItem
    {
        public delegate void GetInfoValue(IntPtr Ident, IntPtr pDesc);
        public event GetInfoValue OnGetInfoValue;

        protected void raise_OnGetInfoValue(IntPtr Ident, IntPtr pDesc)
        {
            if (OnGetInfoValue != null)
                OnGetInfoValue(Ident, pDesc);

        }

        public delegate void GetGroupInfoValue();

        protected int captionID;

        public InfoItem(int captionID)
        {
            this.captionID = captionID;
        }

        public InfoItem()
        {
        }

        public int GetCaptionID()
        {
            return captionID;
        }

        public virtual void GetReadParam(out string val) { val = null; }
        public virtual bool SetReadParam(IntPtr pDesc)
        {
            return false;
        }

    }
}
