/*
 * Describes configuration-parameter editors and viewers to the host by writing fixed-offset fields
 * into buffers passed as IntPtr. Each class overrides the ConfigEditor Get...Desc methods. The
 * dictionary editor reports its item count, then answers per-item calls by index. The double and
 * integer editors write their kind byte and limits, and the double editor also copies its format
 * string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALTETRA.Config
{
    /// <summary>
    /// Members go out as a byte at offset 0, so their order sets the kind codes: Check 0,
    /// Dictionary 1, Double 2, Integer 3, TimeInterval 4.
    /// </summary>
    public enum MyEditors
    {
        Check,
        Dictionary,
        Double,
        Integer,
        TimeInterval
    }

    /// <summary>
    /// Same order as MyEditors, so the Double (2) and Integer (3) viewer codes match the editor
    /// codes.
    /// </summary>
    public enum MyViewers
    {
        Check,
        Dictionary,
        Double,
        Integer,
        Time
    }

    // словарь: заголовок и значение каждого пункта
    public class DictionaryEditor : ConfigEditor
    {
        public List<DictionaryItem> items = new List<DictionaryItem>();

        public void AddItem(int captionID, long value)
        {
            items.Add(new DictionaryItem(captionID, value));
        }

        public override void GetEditorDesc(IntPtr desc)
        {
            SetDictionaryDesc(desc, EDITOR_TYPE_DICTIONARY, items.Count);
        }

        // пункт itemID: заголовок @0, значение @8
        public override void GetEditorItemDesc(int itemID, IntPtr pDesc)
        {
            // itemID indexes items directly, so a value outside 0..Count-1 makes the List indexer
            // throw.
            Marshal.WriteInt32(pDesc, 0, items[itemID].captionID);
            Marshal.WriteInt64(pDesc, 8, items[itemID].value);
        }

        public override void GetViewerDesc(IntPtr desc)
        {
            SetDictionaryDesc(desc, VIEWER_TYPE_DICTIONARY, items.Count);
        }

        public override void GetViewerItemDesc(int itemID, ref int pCaptionID)
        {
            pCaptionID = items[itemID].captionID;
        }
    }

    // дробное число в пределах min..max в формате format
    public class DoubleEditor : ConfigEditor
    {
        public double min, max;
        public string format;

        public DoubleEditor(double min, double max, string format)
        {
            this.min = min;
            this.max = max;
            this.format = format;
        }

        // вид @0, min @8, max @16, формат - в буфер по адресу @24
        public override void GetEditorDesc(IntPtr pDesc)
        {
            Marshal.WriteByte(pDesc, 0, (byte)MyEditors.Double);
            // DoubleToInt64Bits keeps the exact IEEE bit pattern, so the reader at offset 8 sees
            // the double itself.
            Marshal.WriteInt64(pDesc, 8, BitConverter.DoubleToInt64Bits(min));
            Marshal.WriteInt64(pDesc, 16, BitConverter.DoubleToInt64Bits(max));
            // Offset 24 must already hold a pointer to a caller buffer with room for the format
            // plus a terminating zero; the text is copied into it.
            Tools.StrToWchar(format, Marshal.ReadIntPtr(pDesc, 24));
        }

        public override void GetViewerDesc(IntPtr pDesc)
        {
            Marshal.WriteByte(pDesc, 0, (byte)MyViewers.Double);
            Tools.StrToWchar(format, Marshal.ReadIntPtr(pDesc, 24));
        }
    }

    // целое число в пределах min..max
    public class IntegerEditor : ConfigEditor
    {
        public int min, max;

        public IntegerEditor(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        // вид @0, min @8, max @12
        public override void GetEditorDesc(IntPtr pDesc)
        {
            Marshal.WriteByte(pDesc, 0, (byte)MyEditors.Integer);
            Marshal.WriteInt32(pDesc, 8, min);
            Marshal.WriteInt32(pDesc, 12, max);
        }

        public override void GetViewerDesc(IntPtr pDesc)
        {
            Marshal.WriteByte(pDesc, 0, (byte)MyViewers.Integer);
        }
    }
}
