/*
 * Models a data page of the device tree: the channels and tariffs it shows, plus events through
 * which the reader that built it supplies values. GetData, GetData40 and GetDataLastIndex only
 * forward to whatever handler is attached. ReadDataTools does the DLMS reads; each method opens
 * the session, reads and closes it. ReadRegisters turns each register value and its scaler into a
 * row for one channel index.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA.Data
{
    /// <summary>
    /// Пункт данных: каналы (DataMC) и тарифы, которые программа показывает; значения дают
    /// обработчики OnGetData / OnGetData40 читателя, который создал пункт.
    /// </summary>
    public class DataItem : TreeItem
    {
        public bool isTot;
        public bool isComProf;
        public int archNum;
        public int captHistory;
        public uint lastIndex;
        public List<int> tarifs = new List<int>();
        public List<DataMC> mcs = new List<DataMC>();

        public event GetDataItemEventHandler OnGetData;
        public event GetDataItem40EventHandler OnGetData40;
        public event GetDataLastIndexEventHandler OnGetDataLastIndex;

        public DataItem(int itemID, int captionID, bool visible)
        {
            // Every DataItem is created as a PAGE in the DATA section; the other fields keep their
            // defaults until InitDataItem is called.
            Init(itemID, captionID, visible, ItemType.PAGE, SectionType.DATA);
        }

        public void InitDataItem(bool tot, bool comProf, int archNum, int captHistory, uint lastIndex)
        {
            this.isTot = tot;
            this.isComProf = comProf;
            this.archNum = archNum;
            this.captHistory = captHistory;
            this.lastIndex = lastIndex;
        }

        public void AddTarif(int captionID)
        {
            tarifs.Add(captionID);
        }

        public void AddMC(DataMC mc)
        {
            mcs.Add(mc);
        }

        public unsafe void GetData(SESSION Session, List<CData> datas, void* pProcessCallBack, bool* IsOpenSes)
        {
            // With no handler attached, datas is left unchanged and the call does nothing.
            if (OnGetData != null)
                OnGetData(Session, datas, pProcessCallBack, IsOpenSes);
        }

        public unsafe void GetData40(SESSION Session, List<CData40> datas, void* pProcessCallBack, bool* IsOpenSes)
        {
            if (OnGetData40 != null)
                OnGetData40(Session, datas, pProcessCallBack, IsOpenSes);
        }

        public uint GetDataLastIndex()
        {
            // An attached handler replaces the lastIndex stored by InitDataItem.
            return OnGetDataLastIndex != null ? OnGetDataLastIndex() : lastIndex;
        }
    }

    // канал измерений: заголовок, вид, код канала в приборе, делитель значения
    public class DataMC
    {
        public int captionID;
        public int mcType;
        public int code;
        public int divisor;
        public bool isSigned;

        public DataMC(int captionID, int mcType, int code, int divisor, bool isSigned)
        {
            this.captionID = captionID;
            this.mcType = mcType;
            this.code = code;
            this.divisor = divisor;
            this.isSigned = isSigned;
        }
    }

    // значение канала mcIndex по тарифу tarifIndex на время DT
    public class CData
    {
        public int mcIndex;
        public int tarifIndex;
        public double value;
        public DateTime DT;
    }

    /// <summary>
    /// Adds no members; a separate type lets GetData40 handlers fill their own list type.
    /// </summary>
    public class CData40 : CData
    {
    }

    public static class ReadDataTools
    {
        // время прибора по часам DLMS (0.0.1.0.0.255)
        public static DateTime GetCurrentDTTime(SESSION Session)
        {
            ce308.Prot.dll.dlms_OpenSession(Session);
            // The read sits between its own open and close, so no session needs to be open on
            // entry.
            DateTime dt = ce308.Prot.dll.dlms_ReadIC8(Session, "0.0.1.0.0.255");
            ce308.Prot.dll.dlms_CloseSession(Session);
            return dt;
        }

        /// <summary>
        /// Значения регистров (класс 3: атрибут 2 - значение, 3 - множитель 10^scaler и единица)
        /// obises по порядку - каналы mcFirst..mcLast.
        /// </summary>
        public static void ReadRegisters<T>(string[] obises, int tarifIndex, int mcFirst, int mcLast, SESSION Session, List<T> datas)
            where T : CData, new()
        {
            ce308.Prot.dll.dlms_OpenSession(Session);
            // The loop stops at whichever runs out first, obises or channels. With five codes,
            // mcFirst 2 and mcLast 4, only three are read, for channels 2, 3 and 4.
            for (int k = 0; k < obises.Length && mcFirst + k <= mcLast; k++)
            {
                ce308.ExtMeter.ObisCode obis = new ce308.ExtMeter.ObisCode(obises[k]);
                ce308.Prot.dll.dlms_SendGetData(Session, obis, 3, 2);
                ce308.VARVALUE_CS v = ce308.Prot.dll.dlms_GetData(Session);
                ce308.Prot.dll.dlms_SendGetData(Session, obis, 3, 3);
                // Attribute 3 is used only for its byte at index 2, taken as a signed power of
                // ten.
                sbyte scaler = (sbyte)ce308.Prot.dll.dlms_GetData(Session).value_p[2];
                // Example: intval 12345 with scaler -2 gives 12345 * 10^-2 = 123.45.
                v.doubleval = (long)v.intval * Math.Pow(10, scaler);
                v.isTransf = true;
                datas.Add(new T { mcIndex = mcFirst + k, tarifIndex = tarifIndex, value = v.doubleval });
            }
            ce308.Prot.dll.dlms_CloseSession(Session);
        }
    }
}
