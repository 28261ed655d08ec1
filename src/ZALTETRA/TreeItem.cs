/*
 * Describes nodes of the configurator's tree and writes them into native description blocks.
 * TreeItem holds one node's ID, caption, visibility, kind and section, and copies them to fixed
 * offsets in a block. Section keeps nodes in insertion order alongside a parallel list of parent
 * indices, so position i in both lists describes one node. SectionDict keeps nodes in a list and
 * also indexes them by ItemID. Both collections dispose any stored node that implements
 * IDisposable, such as a JJournal page.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace ZALTETRA
{
    public class TreeItem
    {
        protected int itemID;
        protected int captionID;
        protected bool visible;
        protected ItemType itemType;
        protected SectionType sectionType;

        public TreeItem()
        {
            // The defaults mark the item as unset until Init is called: IDs of -1, hidden, and a
            // PAGE in the CONFIG section.
            itemID = -1;
            captionID = -1;
            visible = false;
            itemType = ItemType.PAGE;
            sectionType = SectionType.CONFIG;
        }

        /// <summary>
        /// Overwrites all five fields at once. Subclasses such as JJournal call it from their
        /// constructors.
        /// </summary>
        public void Init(int itemID, int captionID, bool visible, ItemType itemType, SectionType sectionType)
        {
            this.itemID = itemID;
            this.captionID = captionID;
            this.visible = visible;
            this.itemType = itemType;
            this.sectionType = sectionType;
        }

        public void GetItemDescription40(IntPtr itemDesc)
        {
            // Block layout: visible flag byte at 0, caption ID at 8, item type byte at 12, item ID
            // at 16 and section type byte at 20. Offset 4 is left for
            // Section.GetItemDescription40, which writes the parent index there.
            Marshal.WriteInt32(itemDesc, 16, itemID);
            Marshal.WriteInt32(itemDesc, 8, captionID);
            Marshal.WriteByte(itemDesc, 0, visible ? (byte)1 : (byte)0);
            Marshal.WriteByte(itemDesc, 12, (byte)itemType);
            Marshal.WriteByte(itemDesc, 20, (byte)sectionType);
        }

        /// <summary>
        /// Same layout as GetItemDescription40, except that the section byte at offset 20 is not
        /// written.
        /// </summary>
        public void GetItemDescription(IntPtr itemDesc)
        {
            Marshal.WriteInt32(itemDesc, 16, itemID);
            Marshal.WriteInt32(itemDesc, 8, captionID);
            Marshal.WriteByte(itemDesc, 0, visible ? (byte)1 : (byte)0);
            Marshal.WriteByte(itemDesc, 12, (byte)itemType);
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public int ItemID
        {
            get { return itemID; }
            set { itemID = value; }
        }

        public SectionType Section
        {
            get { return sectionType; }
        }
    }

    //набор элементов одного типа (группа) организации страниц
    public class Section : IDisposable
    {
        //организовать страницы (игнорируем если не надо)
        protected List<TreeItem> itemsList;
        /// <summary>
        /// Runs parallel to itemsList: parentList[i] is the parent index of itemsList[i], so the
        /// two lists must always grow together.
        /// </summary>
        protected List<int> parentList;

        public Section()
        {
            Init();
        }

        public void Init()
        {
            itemsList = new List<TreeItem>();

            parentList = new List<int>();

            itemsList.Clear();
            parentList.Clear();
        }

        /// <summary>
        /// Returns the new count, which is the node's position plus one, whereas AddTreeItem
        /// returns the position itself. On an empty section AddItem returns 1, and a following
        /// AddTreeItem also returns 1, the second node's zero-based index.
        /// </summary>
        public int AddItem(TreeItem item, int parentIndex)
        {
            itemsList.Add(item);
            parentList.Add(parentIndex);

            // Страницы нумеруются с 1
            return itemsList.Count;
        }

        public int AddTreeItem(int CaptionID, bool Visible, int parentTreeIndex, SectionType sectionType)
        {
            TreeItem treeItem = new TreeItem();
            // Tree nodes get ItemID -1. FindItem returns the first node whose ItemID matches, or
            // null when none does, so FindItem(-1) yields only the first such node.
            treeItem.Init(-1, CaptionID, Visible, ItemType.TREE, sectionType);

            itemsList.Add(treeItem);
            parentList.Add(parentTreeIndex);

            return (itemsList.Count - 1);
        }

        // пункт по его номеру (ItemID), для вызовов программы
        public TreeItem FindItem(int itemID)
        {
            return itemsList.Find(x => x.ItemID == itemID);
        }

        public void GetItemCount(out int ItemsCount)
        {
            ItemsCount = itemsList.Count;
        }

        /// <summary>
        /// ItemID here is a list position, not a TreeItem.ItemID. The node writes its own fields
        /// first, and the parent index then goes to offset 4.
        /// </summary>
        public void GetItemDescription40(int ItemID, IntPtr ItemDesc)
        {
            itemsList[ItemID].GetItemDescription40(ItemDesc);
            Marshal.WriteInt32(ItemDesc, 4, parentList[ItemID]);
        }

        // поиск номера элемента по его объекту
        public int GetParentIDByItemID(TreeItem item)
        {
            int index = itemsList.IndexOf(item);



            return -1;
        }


        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            if (disposing != false)
                OnDelete();
        }

        protected void OnDelete()
        {
            // Nodes that implement IDisposable, such as JJournal, are disposed before the lists
            // are cleared.
            for (int i = 0; i < itemsList.Count; ++i)
            {
                IDisposable o = itemsList[i] as IDisposable;
                if (o != null)
                    o.Dispose();
            }

            itemsList.Clear();
            parentList.Clear();

            IDisposable disposableParents = parentList as IDisposable;
            if (disposableParents != null)
                disposableParents.Dispose();

            IDisposable disposableItems = itemsList as IDisposable;
            if (disposableItems != null)
                disposableItems.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }


    //набор элементов одного типа (группа) организации страниц
    public class SectionDict : IDisposable
    {
        //организовать страницы (игнорируем если не надо)
        protected Dictionary<int, TreeItem> itemsDict;
        protected List<TreeItem> itemsList;

        public SectionDict()
        {
            Init();
        }

        public void Init()
        {
            itemsDict = new Dictionary<int, TreeItem>();

            itemsList = new List<TreeItem>();

            itemsDict.Clear();
            itemsList.Clear();
        }

        /// <summary>
        /// ItemIDs must be unique, since Dictionary.Add throws on a repeated key.
        /// </summary>
        public void AddItem(TreeItem item)
        {
            itemsList.Add(item);
            itemsDict.Add(item.ItemID, item);
        }

        public TreeItem GetItem(int itemID)
        {
            // Throws KeyNotFoundException for an ItemID that was never added.
            return itemsDict[itemID];
        }

        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            if (disposing != false)
                OnDelete();
        }

        protected void OnDelete()
        {
            itemsList.Clear();
            itemsDict.Clear();

            IDisposable disposableDict = itemsDict as IDisposable;
            if (disposableDict != null)
                disposableDict.Dispose();

            IDisposable disposableItems = itemsList as IDisposable;
            if (disposableItems != null)
                disposableItems.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
