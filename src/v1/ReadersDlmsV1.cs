using ZALTETRA.Data;

namespace v1
{
    // читатели данных моделей 208 и 308: пункты данных с номером и заголовком, которые дает модель
    // текущая энергия A+ по тарифам (ReadDataSMPCurrent)
    class ReadDataCurrent : v2.ReadDataSMPCurrent { public DataItem CreateItem(int id, int captionID) { return CreateItemAplus(id, captionID); } }
    // мгновенные значения (ReadDataSMPQual)
    class ReadDataPaver : v2.ReadDataSMPQual { }
    class ReadDataArhiv { public DataItem CreateItem(int id, int captionID, int archNum, int depth) { return new DataItem(id, captionID, true); } }
    class ReadDataMax { public DataItem CreateItem(int id, int captionID) { return new DataItem(id, captionID, true); } }
    class ReadDataPrf
    {
        public DataItem CreateItem(int id, int captionID) { return new DataItem(id, captionID, true); }
        public DataItem CreateItemProfil25(int id, int captionID) { return new DataItem(id, captionID, true); }
    }
}
