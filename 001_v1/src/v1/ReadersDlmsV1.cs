using ZALTETRA.Data;

namespace v1
{
    // читатели данных моделей 208 и 308: пункты данных с номером и заголовком, которые дает модель
    class ReadDataCurrent { public DataItem CreateItem(int id, int captionID) { return new DataItem(id, captionID, true); } }
    class ReadDataPaver { public DataItem CreateItem(int id) { return new DataItem(id, -1, true); } }
    class ReadDataArhiv { public DataItem CreateItem(int id, int captionID, int archNum, int depth) { return new DataItem(id, captionID, true); } }
    class ReadDataMax { public DataItem CreateItem(int id, int captionID) { return new DataItem(id, captionID, true); } }
    class ReadDataPrf
    {
        public DataItem CreateItem(int id, int captionID) { return new DataItem(id, captionID, true); }
        public DataItem CreateItemProfil25(int id, int captionID) { return new DataItem(id, captionID, true); }
    }
}
