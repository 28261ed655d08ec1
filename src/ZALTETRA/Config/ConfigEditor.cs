/*
 * Fills native editor and viewer description blocks for configuration values through raw pointers.
 * Subclasses override the virtual Get...Desc methods, which by default write nothing. Each
 * override writes a kind byte at offset 0 and then any extra fields it needs. DateTimeEditor reads
 * buffer addresses that are already stored in the block and writes its limits and format text into
 * those buffers, so the caller must supply a block with those addresses filled in.
 */
using System;
using System.Runtime.InteropServices;

using ZALTETRA;

namespace ZALTETRA.Config
{
    public abstract class ConfigEditor
    {
        protected const byte EDITOR_TYPE_DICTIONARY = (byte)MyEditors.Dictionary;
        protected const byte VIEWER_TYPE_DICTIONARY = (byte)MyViewers.Dictionary;

        // вид и число пунктов словаря редактора или просмотра
        protected static unsafe void SetDictionaryDesc(IntPtr desc, byte type, int itemCount)
        {
            // The pointer is reinterpreted as EDITOR_DESC with no size check, so desc must point
            // to at least that much writable memory.
            EDITOR_DESC* pDesc = (EDITOR_DESC*)desc;
            pDesc->type = type;
            pDesc->itemCount = itemCount;
        }

        public virtual void GetEditorDesc(IntPtr pDesc) { }
        public virtual void GetEditorItemDesc(int itemID, IntPtr pDesc) { }
        public virtual void GetViewerDesc(IntPtr pDesc) { }
        public virtual void GetViewerItemDesc(int ItemID, ref int pCaptionID) { }

    }

    public class CheckEditor : ConfigEditor
    {
        /// <summary>
        /// Only the first byte of the description is set, to the Check kind (zero).
        /// </summary>
        public override void GetEditorDesc(IntPtr desc) { Marshal.WriteByte(desc, 0, (byte)MyEditors.Check); }
    }

    public class DateTimeEditor : ConfigEditor
    {
        DateTime minLimit;
        DateTime maxLimit;
        string format;

        // записываем даты в драйвер
        public static void SetDateToBuffer(IntPtr buffer, DateTime dt)
        {
            // сначала дата потом время
            System.Runtime.InteropServices.Marshal.WriteInt16(buffer, 0 * 2, (short)dt.Year);
            // Six 16-bit fields sit two bytes apart: year at byte 0, month at 2, day at 4, hour at
            // 6, minute at 8 and second at 10, so the buffer needs 12 bytes.
            System.Runtime.InteropServices.Marshal.WriteInt16(buffer, 1 * 2, (short)dt.Month);
            System.Runtime.InteropServices.Marshal.WriteInt16(buffer, 2 * 2, (short)dt.Day);
            System.Runtime.InteropServices.Marshal.WriteInt16(buffer, 3 * 2, (short)dt.Hour);
            System.Runtime.InteropServices.Marshal.WriteInt16(buffer, 4 * 2, (short)dt.Minute);
            System.Runtime.InteropServices.Marshal.WriteInt16(buffer, 5 * 2, (short)dt.Second);
        }


        public override void GetEditorDesc(IntPtr pDesc)
        {
            Marshal.WriteByte(pDesc, 0, (byte)Config.MyEditors.TimeInterval);
            // Offset 16 is zeroed. The 32-bit values at offsets 12, 8 and 4 are then read as the
            // addresses of the max-limit, min-limit and format buffers, which the caller must have
            // allocated.
            Marshal.WriteInt32(pDesc, 16, 0);
            // Из DataTime в DATETIME
            SetDateToBuffer(new IntPtr(Marshal.ReadInt32(pDesc, 12)), maxLimit);
            SetDateToBuffer(new IntPtr(Marshal.ReadInt32(pDesc, 8)), minLimit);
            Tools.StrToWchar(format, new IntPtr(Marshal.ReadInt32(pDesc, 4)));
        }

        public override void GetViewerDesc(IntPtr pDesc)
        {
            Marshal.WriteByte(pDesc, 0, (byte)MyViewers.Time);
            // The viewer block zeroes offset 8 instead of 16 and takes the format buffer address
            // from offset 4. No date limits are written.
            Marshal.WriteInt32(pDesc, 8, 0);

            Tools.StrToWchar(format, new IntPtr(Marshal.ReadInt32(pDesc, 4)));
        }

    }

}
