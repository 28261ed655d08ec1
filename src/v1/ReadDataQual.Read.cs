/*
 * Reads quality channels over IEC, and each channel code becomes a QVnnn request. ReadQual first
 * tries a group read of every pending request. If the group read fails, it reads only the first
 * pending request on its own. It repeats while each pass answers at least one more request. The
 * six entry points differ only in which channel item they pass and whether the results are CData
 * or CData40.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZALTETRA;
using ZALTETRA.Data;
using static ce308.Prot;

namespace v1
{
    /// <summary>
    /// Показатели качества по МЭК: канал с кодом N - параметр прибора QVnnn, значение - в единицах
    /// канала. Каналы читаются группой (DoReadData), пока прибор отвечает; без группового чтения -
    /// по одному. Все значения получают время прибора.
    /// </summary>
    unsafe partial class ReadDataQual
    {
        DataItem item208, item308, itemAsymmetry;

        void GetQualData(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { ReadQual(item308, Session, datas); }
        void GetQualData40(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes) { ReadQual(item308, Session, datas); }
        void GetQualData_208(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { ReadQual(item208, Session, datas); }
        void GetQualData40_208(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes) { ReadQual(item208, Session, datas); }
        void GetQualDataAsymmetry(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { ReadQual(itemAsymmetry, Session, datas); }
        void GetQualData40Asymmetry(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes) { ReadQual(itemAsymmetry, Session, datas); }

        static string Request(DataMC mc)
        {
            // D3 pads to three digits: code 7 gives "QV007()", and code 123 gives "QV123()". Codes
            // longer than three digits keep all their digits.
            return string.Format("QV{0:D3}()", mc.code);
        }

        void ReadQual<T>(DataItem item, SESSION Session, List<T> datas) where T : CData, new()
        {
            var values = new Dictionary<string, string>();
            List<string> pending = item.mcs.ConvertAll(Request);
            while (pending.Count > 0)
            {
                // readParams is set to the requests still pending before each DoReadData call.
                readParams = pending;
                if (DoReadData(Session))
                    foreach (var answer in dll.groupValues)
                        values[answer.Key + "()"] = answer.Value[0];
                else
                {
                    dll.OpenSesWhithIdentif(Session, true);
                    // The fallback reads one request per pass, so n missing channels take n
                    // passes.
                    dll.Read(pending[0]);
                    values[pending[0]] = dll.valuesArr[0];
                    dll.CloseSes();
                }
                int left = pending.Count;
                // If a pass answers nothing, the read stops with an exception naming the first
                // missing request, which keeps the loop from running forever. For example, 10
                // pending requests with 6 answered leave 4 for the next pass.
                pending = pending.FindAll(r => !values.ContainsKey(r));
                if (pending.Count == left)
                    throw new Exception("Прибор не дал значения " + pending[0]);
            }
            readParams = new List<string>();

            // The device time is read once, after all the values, and the same time is stamped on
            // every value.
            DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);
            for (int i = 0; i < item.mcs.Count; i++)
                datas.Add(new T { mcIndex = i, value = double.Parse(values[Request(item.mcs[i])], CultureInfo.InvariantCulture), DT = curDT });
        }
    }
}
