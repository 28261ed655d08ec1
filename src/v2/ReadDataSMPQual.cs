/*
 * Builds power-quality snapshot data items and fills them by requesting values by OBIS code. Each
 * builder creates a DataItem with class id 8708 and one tariff. It then adds a fixed list of MCs
 * and attaches two data handlers, one filling CData and one filling CData40, plus a shared
 * last-index handler. Each data handler makes one GetDLMSDatasByGroupMCID call per code and
 * numbers the calls 0, 1, 2… in the order its builder adds the MCs. So the call count equals the
 * MC count: 8 for CreateItem208, 19 for CreateItem308 and 21 for CreateItem308smp. After the
 * reads, every entry in the result list gets one timestamp taken from the session, so adding,
 * removing or reordering an MC means changing both handlers of that builder the same way.
 */
using System;
using System.Collections.Generic;

using ZALTETRA;
using ZALTETRA.Data;

using v1;

namespace v2
{
  // Параметры качества электроэнергии
  unsafe partial class ReadDataSMPQual
  {
    // Конструктор
    public ReadDataSMPQual()
    {
    }

    // Создание итема 
    public DataItem CreateItem(int id)
    {
      // Callers of this public entry get the 19-MC layout of CreateItem308. The 21-MC layout comes
      // only from calling CreateItem308smp, and CreateItem208 is not reached from here.
      return CreateItem308(id);
    }

    // Создание итема
    public DataItem CreateItem308smp(int id)
    {
      // All three builders use the same class id 8708, the same InitDataItem arguments and the
      // same tariff, so the layouts differ only in their MC lists and in which handlers are
      // attached.
      DataItem cur = new DataItem(id, 8708, true);

      // lastIndex 1 here agrees with GetDataLastIndex, which also returns 1, so the item exposes a
      // single current slice and no history.
      cur.InitDataItem(true,  // TOT-flaq
                       false,
                       0,     // ArchNum
                       6,     // CaptHistory
                       1);    // lastIndex

      cur.AddTarif(6002);

      // Positions 0 to 9 carry a fourth argument of 10 and the rest carry 0. Position 4 (MC 2449)
      // and position 9 (MC 2454) are the two entries absent from CreateItem308, and they line up
      // with the extra codes 1.0.2.7.0.255 and 1.0.4.7.0.255 that GetQualData308smp reads at
      // indices 4 and 9.
      cur.AddMC(new DataMC(2468, 3, 10, 10, false));
      cur.AddMC(new DataMC(2445, 3, 11, 10, false));
      cur.AddMC(new DataMC(2446, 3, 12, 10, false));
      cur.AddMC(new DataMC(2447, 3, 13, 10, false));
      cur.AddMC(new DataMC(2449, 3, 61, 10, false));
      cur.AddMC(new DataMC(2469, 3, 14, 10, false));
      cur.AddMC(new DataMC(2450, 3, 15, 10, false));
      cur.AddMC(new DataMC(2451, 3, 16, 10, false));
      cur.AddMC(new DataMC(2452, 3, 17, 10, false));
      cur.AddMC(new DataMC(2454, 3, 69, 10, false));
      
      // From here on the order matches CreateItem308 exactly, but each MC sits two positions
      // later, so this one pairs with read index 10 instead of 8.
      cur.AddMC(new DataMC(2420, 3, 34, 0, false));    //  +U акт
      cur.AddMC(new DataMC(2421, 3, 35, 0, false));    //	 +U реакт
      cur.AddMC(new DataMC(2422, 3, 36, 0, false));	   //	 +U полн
      
      cur.AddMC(new DataMC(2417, 3, 27, 0, false));	   //	 -U акт
      cur.AddMC(new DataMC(2418, 3, 28, 0, false));	   //	 -U реакт
      cur.AddMC(new DataMC(2419, 3, 29, 0, false));	   //	 -U полн
      
      cur.AddMC(new DataMC(2426, 3, 22, 0, false));	   //	 +I
      cur.AddMC(new DataMC(2423, 3, 23, 0, false));	   //	 -I
      cur.AddMC(new DataMC(2424, 3, 24, 0, false));	   //	 0i
      cur.AddMC(new DataMC(2425, 3, 25, 0, false));	   //	 0u
      cur.AddMC(new DataMC(2440, 3, 40, 0, false));	   //	 частота
      
      // Both data handlers read the same codes with the same indices, so whichever event the item
      // raises, values come back in the same order. GetQualData308smp and GetQualData308_40smp
      // keep that pairing.
      cur.OnGetData += new GetDataItemEventHandler(this.GetQualData308smp);
      cur.OnGetData40 += new GetDataItem40EventHandler(this.GetQualData308_40smp);
      cur.OnGetDataLastIndex += new GetDataLastIndexEventHandler(this.GetDataLastIndex);
      
      return cur;
    }

    // Создание итема
    DataItem CreateItem308(int id)
    {
      // Layout served by the public CreateItem: 19 MCs, eight with a fourth argument of 10
      // followed by eleven with 0, matching the 19 reads of GetQualData308 and GetQualData308_40
      // at indices 0 to 18.
      DataItem cur = new DataItem(id, 8708, true);

      cur.InitDataItem(true,  // TOT-flaq
                       false,
                       0,     // ArchNum
                       6,     // CaptHistory
                       1);    // lastIndex

      cur.AddTarif(6002);

      cur.AddMC(new DataMC(2468, 3, 10, 10, false));
      cur.AddMC(new DataMC(2445, 3, 11, 10, false));
      cur.AddMC(new DataMC(2446, 3, 12, 10, false));
      cur.AddMC(new DataMC(2447, 3, 13, 10, false));
      // Position 4. In the smp layout an extra MC comes before this one, so there 2469 moves to
      // position 5 and its code 1.0.3.7.0.255 moves from read index 4 to 5.
      cur.AddMC(new DataMC(2469, 3, 14, 10, false));
      cur.AddMC(new DataMC(2450, 3, 15, 10, false));
      cur.AddMC(new DataMC(2451, 3, 16, 10, false));
      cur.AddMC(new DataMC(2452, 3, 17, 10, false));

      cur.AddMC(new DataMC(2420, 3, 34, 0, false));    //  +U акт
      cur.AddMC(new DataMC(2421, 3, 35, 0, false));    //	 +U реакт
      cur.AddMC(new DataMC(2422, 3, 36, 0, false));	   //	 +U полн

      cur.AddMC(new DataMC(2417, 3, 27, 0, false));	   //	 -U акт
      cur.AddMC(new DataMC(2418, 3, 28, 0, false));	   //	 -U реакт
      cur.AddMC(new DataMC(2419, 3, 29, 0, false));	   //	 -U полн

      cur.AddMC(new DataMC(2426, 3, 22, 0, false));	   //	 +I
      cur.AddMC(new DataMC(2423, 3, 23, 0, false));	   //	 -I
      cur.AddMC(new DataMC(2424, 3, 24, 0, false));	   //	 0i
      cur.AddMC(new DataMC(2425, 3, 25, 0, false));	   //	 0u
      cur.AddMC(new DataMC(2440, 3, 40, 0, false));	   //	 частота

      // GetQualData308 and GetQualData308_40 read an identical 19-code list, so values land at the
      // same positions on either path.
      cur.OnGetData += new GetDataItemEventHandler(this.GetQualData308);
      cur.OnGetData40 += new GetDataItem40EventHandler(this.GetQualData308_40);
      cur.OnGetDataLastIndex += new GetDataLastIndexEventHandler(this.GetDataLastIndex);

      return cur;
    }

    // Создание итема
    DataItem CreateItem208(int id)
    {
      // Eight MCs, all with a fourth argument of 0. GetQualData and GetQualData40 read exactly
      // eight codes at indices 0 to 7, one per MC in the order added here.
      DataItem cur = new DataItem(id, 8708, true);

      cur.InitDataItem(true,  // TOT-flaq
                       false,
                       0,     // ArchNum
                       6,     // CaptHistory
                       1);    // lastIndex

      cur.AddTarif(6002);

      cur.AddMC(new DataMC(8150, 3, 6, 0, false));       // Uav
      cur.AddMC(new DataMC(8151, 3, 10, 0, false));      // Uvc
      cur.AddMC(new DataMC(8152, 3, 14, 0, false));      // Uca
      cur.AddMC(new DataMC(8154, 3, 34, 0, false));      // Pll as
      cur.AddMC(new DataMC(8155, 3, 35, 0, false));      // Rll as
      cur.AddMC(new DataMC(8153, 3, 26, 0, false));      // Average angle (quality flag)
      cur.AddMC(new DataMC(8156, 3, 22, 0, false));      // Frequency
      cur.AddMC(new DataMC(8157, 3, 40, 0, false));      // Cos

      cur.OnGetData += new GetDataItemEventHandler(GetQualData);
      cur.OnGetData40 += new GetDataItem40EventHandler(GetQualData40);
      cur.OnGetDataLastIndex += new GetDataLastIndexEventHandler(GetDataLastIndex);

      return cur;
    }

    // Чтение данных
    void GetQualData(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      // Reads eight codes at indices 0 to 7, and the same index is passed in both trailing
      // positions on every call. For example, index 4 requests 1.0.91.7.0.255 and pairs with the
      // fifth MC added by CreateItem208, which is 8155.
      GetDLMSDatasByGroupMCID(new String[] { "1.0.9.7.0.255" }, 0, 0, 0, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.1.7.0.255" }, 0, 1, 1, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.3.7.0.255" }, 0, 2, 2, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.11.7.0.255" }, 0, 3, 3, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.91.7.0.255" }, 0, 4, 4, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.12.7.0.255" }, 0, 5, 5, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.13.7.0.255" }, 0, 6, 6, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.14.7.0.255" }, 0, 7, 7, Session, datas, pProcessCallBack, IsOpenSes);

      // Дата и время преобразования
      DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);

      // One timestamp, fetched after all reads finish, is written to every entry in the list,
      // including any the caller put there beforehand. An empty list is left untouched.
      for (Int32 i = 0; i < datas.Count; i++)
        datas[i].DT = curDT;
    }

    /// <summary>
    /// Shared by all three builders as the OnGetDataLastIndex handler. The constant 1 matches the
    /// lastIndex passed to InitDataItem.
    /// </summary>
    private uint GetDataLastIndex()
    {
      // Срез не имеет историю
      return 1;
    }

    /// <summary>
    /// CData40 counterpart of GetQualData, with the same eight codes, the same indices and the same
    /// single-timestamp step, so a change to one must be copied to the other.
    /// </summary>
    private void GetQualData40(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      GetDLMSDatasByGroupMCID40(new[] { "1.0.9.7.0.255" }, 0, 0, 0, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new[] { "1.0.1.7.0.255" }, 0, 1, 1, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new[] { "1.0.3.7.0.255" }, 0, 2, 2, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new[] { "1.0.11.7.0.255" }, 0, 3, 3, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new[] { "1.0.91.7.0.255" }, 0, 4, 4, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new[] { "1.0.12.7.0.255" }, 0, 5, 5, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new[] { "1.0.13.7.0.255" }, 0, 6, 6, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new[] { "1.0.14.7.0.255" }, 0, 7, 7, Session, datas, pProcessCallBack, IsOpenSes);

      // Дата и время преобразования
      DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);

      // Same stamping as in GetQualData, applied to CData40 entries.
      for (Int32 i = 0; i < datas.Count; i++)
        datas[i].DT = curDT;
    }

    // Чтение данных
    private void GetQualData308(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      // Reads 19 codes at indices 0 to 18, and index i pairs with the i-th MC of CreateItem308. In
      // OBIS terms every code here has value group D = 7, an instantaneous value. C = 1, 3, 13 and
      // 14 are totals, while 21/41/61, 23/43/63, 31/51/71, 32/52/72 and 33/53/73 are the L1/L2/L3
      // variants of a quantity.
      GetDLMSDatasByGroupMCID(new String[] { "1.0.1.7.0.255" }, 0, 0, 0, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.21.7.0.255" }, 0, 1, 1, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.41.7.0.255" }, 0, 2, 2, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.61.7.0.255" }, 0, 3, 3, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.3.7.0.255" }, 0, 4, 4, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.23.7.0.255" }, 0, 5, 5, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.43.7.0.255" }, 0, 6, 6, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.63.7.0.255" }, 0, 7, 7, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.31.7.0.255" }, 0, 8, 8, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.51.7.0.255" }, 0, 9, 9, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.71.7.0.255" }, 0, 10, 10, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.32.7.0.255" }, 0, 11, 11, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.52.7.0.255" }, 0, 12, 12, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.72.7.0.255" }, 0, 13, 13, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.13.7.0.255" }, 0, 14, 14, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.33.7.0.255" }, 0, 15, 15, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.53.7.0.255" }, 0, 16, 16, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.73.7.0.255" }, 0, 17, 17, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.14.7.0.255" }, 0, 18, 18, Session, datas, pProcessCallBack, IsOpenSes);

      // Дата и время преобразования
      DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);

      // The session time is read once after the last request, so every value carries the time of
      // the whole batch and not the moment its own code was read.
      for (Int32 i = 0; i < datas.Count; i++)
        datas[i].DT = curDT;
    }

    /// <summary>
    /// Reads the same codes, with the same numbers, as GetQualData308.
    /// </summary>
    private void GetQualData308_40(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      // The numbers run from 0 to 18 in call order, and each code appears only once.
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.1.7.0.255" }, 0, 0, 0, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.21.7.0.255" }, 0, 1, 1, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.41.7.0.255" }, 0, 2, 2, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.61.7.0.255" }, 0, 3, 3, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.3.7.0.255" }, 0, 4, 4, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.23.7.0.255" }, 0, 5, 5, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.43.7.0.255" }, 0, 6, 6, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.63.7.0.255" }, 0, 7, 7, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.31.7.0.255" }, 0, 8, 8, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.51.7.0.255" }, 0, 9, 9, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.71.7.0.255" }, 0, 10, 10, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.32.7.0.255" }, 0, 11, 11, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.52.7.0.255" }, 0, 12, 12, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.72.7.0.255" }, 0, 13, 13, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.13.7.0.255" }, 0, 14, 14, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.33.7.0.255" }, 0, 15, 15, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.53.7.0.255" }, 0, 16, 16, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.73.7.0.255" }, 0, 17, 17, Session, datas, pProcessCallBack, IsOpenSes);
      // Index 18 pairs with the nineteenth and last MC of CreateItem308, which is 2440.
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.14.7.0.255" }, 0, 18, 18, Session, datas, pProcessCallBack, IsOpenSes);

      // Дата и время преобразования
      DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);

      for (Int32 i = 0; i < datas.Count; i++)
        datas[i].DT = curDT;
    }

    /// <summary>
    /// CData40 counterpart of GetQualData308smp, with the same 21 codes at the same indices 0 to
    /// 20.
    /// </summary>
    private void GetQualData308_40smp(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.1.7.0.255" }, 0, 0, 0, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.21.7.0.255" }, 0, 1, 1, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.41.7.0.255" }, 0, 2, 2, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.61.7.0.255" }, 0, 3, 3, Session, datas, pProcessCallBack, IsOpenSes);
      // Extra code absent from the 308 list. Every later code moves up one index, so 1.0.3.7.0.255
      // is read at 5 here instead of 4.
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.2.7.0.255" }, 0, 4, 4, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.3.7.0.255" }, 0, 5, 5, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.23.7.0.255" }, 0, 6, 6, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.43.7.0.255" }, 0, 7, 7, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.63.7.0.255" }, 0, 8, 8, Session, datas, pProcessCallBack, IsOpenSes);
      // Second extra code. From here on codes sit two indices later than in GetQualData308, so
      // 1.0.14.7.0.255 ends at 20.
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.4.7.0.255" }, 0, 9, 9, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.31.7.0.255" }, 0, 10, 10, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.51.7.0.255" }, 0, 11, 11, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.71.7.0.255" }, 0, 12, 12, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.32.7.0.255" }, 0, 13, 13, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.52.7.0.255" }, 0, 14, 14, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.72.7.0.255" }, 0, 15, 15, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.13.7.0.255" }, 0, 16, 16, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.33.7.0.255" }, 0, 17, 17, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.53.7.0.255" }, 0, 18, 18, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.73.7.0.255" }, 0, 19, 19, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID40(new String[] { "1.0.14.7.0.255" }, 0, 20, 20, Session, datas, pProcessCallBack, IsOpenSes);

      // Дата и время преобразования
      DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);

      // Same single-timestamp step as in the other handlers, covering all 21 entries.
      for (Int32 i = 0; i < datas.Count; i++)
        datas[i].DT = curDT;
    }

    

    // Чтение данных
    private void GetQualData308smp(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      // Reads 21 codes at indices 0 to 20, one per MC of CreateItem308smp. The list equals
      // GetQualData308 with 1.0.2.7.0.255 inserted at index 4 and 1.0.4.7.0.255 at index 9, which
      // in OBIS are the total negative active and negative reactive instantaneous powers.
      GetDLMSDatasByGroupMCID(new String[] { "1.0.1.7.0.255" }, 0, 0, 0, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.21.7.0.255" }, 0, 1, 1, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.41.7.0.255" }, 0, 2, 2, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.61.7.0.255" }, 0, 3, 3, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.2.7.0.255" }, 0, 4, 4, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.3.7.0.255" }, 0, 5, 5, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.23.7.0.255" }, 0, 6, 6, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.43.7.0.255" }, 0, 7, 7, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.63.7.0.255" }, 0, 8, 8, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.4.7.0.255" }, 0, 9, 9, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.31.7.0.255" }, 0, 10, 10, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.51.7.0.255" }, 0, 11, 11, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.71.7.0.255" }, 0, 12, 12, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.32.7.0.255" }, 0, 13, 13, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.52.7.0.255" }, 0, 14, 14, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.72.7.0.255" }, 0, 15, 15, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.13.7.0.255" }, 0, 16, 16, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.33.7.0.255" }, 0, 17, 17, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.53.7.0.255" }, 0, 18, 18, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.73.7.0.255" }, 0, 19, 19, Session, datas, pProcessCallBack, IsOpenSes);
      GetDLMSDatasByGroupMCID(new String[] { "1.0.14.7.0.255" }, 0, 20, 20, Session, datas, pProcessCallBack, IsOpenSes);

      // Дата и время преобразования
      DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);

      // Every entry ends up with the same DT, because the loop runs over the whole list and not
      // only over the entries added by this call.
      for (Int32 i = 0; i < datas.Count; i++)
        datas[i].DT = curDT;
    }
  }
}
