using ZALTETRA.Data;

namespace v2
{
  // Текущие А+ и фазовые каналы профиля
  unsafe partial class ReadDataSMPCurrent
  {
    // Cоздание итема мгновенный срез профиля суммы А+
    public DataItem CreateItemAplus(int id, int captID)
    {
      #region ...

      // Итем мгновенный срез профиля суммы А+
      DataItem dataItem = new DataItem(id, captID, true);
      // Same flags for both items in this class, except the item code, which the caller passes as
      // captID.
      dataItem.InitDataItem(true,   // TOT-flag
                            false,  // COM_PROF
                            4,      // ArchNum
                            6,      // CaptHistory
                            1);     // lastIndex

      // MC для аккумулированной энергии
      dataItem.AddMC(new DataMC(8711, 3, 1, 10, false));     // 0.1 Wh

      // Five tariffs with consecutive codes, from 1200 to 1204.
      for (int i = 0; i < 5; i++)
      {
        // Тариф
        dataItem.AddTarif(1200 + i);
      }

      // Запрос итема
      dataItem.OnGetData += new GetDataItemEventHandler(GetCurrAPlus);

      return dataItem;

      #endregion
    }

    // Cоздание итема мгновенный срез, суммарный профиль каналов
    public DataItem CreateItemSummChanel(int id, int captID)
    {
      #region ...

      // Итем мгновенный срез профиля суммы А+
      DataItem dataItem = new DataItem(id, captID, true);
      dataItem.InitDataItem(true,   // TOT-flag
                            false,  // COM_PROF
                            4,      // ArchNum
                            6,      // CaptHistory
                            1);     // lastIndex

      // Тариф
      dataItem.AddTarif(1200);

      // MC для аккумулированной энергии
      dataItem.AddMC(new DataMC(1100, 3, 1, 10, false));     // 0.1 Wh
      // Channels 1101 to 1103 have no unit comment; they use the same scale 10 as 1100.
      dataItem.AddMC(new DataMC(1101, 3, 2, 10, false));
      dataItem.AddMC(new DataMC(1102, 3, 3, 10, false));
      dataItem.AddMC(new DataMC(1103, 3, 4, 10, false));

      // Запрос итема
      dataItem.OnGetData += new GetDataItemEventHandler(GetCurrSummChanel);

      return dataItem;

      #endregion
    }
  }
}
