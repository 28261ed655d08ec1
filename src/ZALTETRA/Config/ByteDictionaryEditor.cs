/*
 * Defines two caption/value pair types and an editor that collects byte-valued dictionary entries.
 * The editor reports only its entry count through SetDictionaryDesc, for both editor and viewer
 * descriptors, and answers viewer lookups by position in insertion order.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;
namespace ZALTETRA.Config
{
    public class DictionaryItem
    {
        public int captionID;
        public long value;

        public DictionaryItem(int captionID, long value)
        {
            this.captionID = captionID;
            this.value = value;
        }
    }

    class ByteDictionaryItem
    {
        public int captionID;
        public byte value;

        public ByteDictionaryItem(int captionID, byte value)
        {
            this.captionID = captionID;
            this.value = value;
        }
    }

    class ByteDictionaryEditor: ConfigEditor
    {
        /// <summary>
        /// Entries keep insertion order, and that order is the index GetViewerItemDesc uses;
        /// duplicate captions or values are kept as separate entries.
        /// </summary>
        List<ByteDictionaryItem> items = new List<ByteDictionaryItem>();

        public void AddItem(int captionID, byte value)
        {
            items.Add(new ByteDictionaryItem(captionID, value));
        }

        public override void GetEditorDesc(IntPtr desc)
        {
            SetDictionaryDesc(desc, EDITOR_TYPE_DICTIONARY, items.Count);
        }

        public override void GetViewerDesc(IntPtr desc)
        {
            SetDictionaryDesc(desc, VIEWER_TYPE_DICTIONARY, items.Count);
        }

        public override void GetViewerItemDesc(int itemID, ref int pCaptionID)
        {
            // itemID must lie in 0..Count-1, or the List indexer throws
            // ArgumentOutOfRangeException.
            pCaptionID = items[itemID].captionID;
        }
    }
}
