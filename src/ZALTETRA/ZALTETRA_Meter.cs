using System;
using ZALTETRA.Information;

namespace ZALTETRA
{
    /// <summary>
    /// Прибор, как его видит программа: информация, разделы дерева по типам, часы и журналы.
    /// Модель (IMeter) заполняет его своими Create...Section.
    /// </summary>
    class ZALTETRA_Meter
    {
        public Info Info = new Info();
        public ITPO_Time Time;
        // журналы по номеру пункта, для вызовов программы
        public SectionDict Journal = new SectionDict();

        // разделы дерева по SectionType
        readonly Section[] sections;

        public ZALTETRA_Meter()
        {
            sections = new Section[Enum.GetValues(typeof(SectionType)).Length];
            for (int i = 0; i < sections.Length; i++)
                sections[i] = new Section();
        }

        public Section GetSection(SectionType sectionType)
        {
            return sections[(int)sectionType];
        }

        // пункт идет в раздел своего типа; журнал еще и в Journal
        public int AddItem(TreeItem item, int parentIndex)
        {
            if (item.Section == SectionType.JOURNAL)
                Journal.AddItem(item);
            return GetSection(item.Section).AddItem(item, parentIndex);
        }

        public int AddTreeItem(int captionID, bool visible, int parentIndex, SectionType sectionType)
        {
            return GetSection(sectionType).AddTreeItem(captionID, visible, parentIndex, sectionType);
        }
    }
}
