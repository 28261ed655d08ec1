/*
 * Keeps a DataTable of modem network nodes: a row is added per node line, and later steps find
 * rows by ModuleId and fill in meter data, route and communication test result. OnActivateInitNet
 * must run before rows are added, because it creates the columns that every row write uses. Net
 * and Frequency are not in the node line; they are copied from the shared fMain.ModemOps read
 * operations. GetMeterList returns the Plug and Play list when one is set, otherwise every
 * ModuleId in the table. All lookups scan the rows in order and stop at the first match.
 */
using System.Collections.Generic;
using System.Data;
using MeterTools;

namespace ModemTools
{
    /// <summary>
    /// Таблица сети модема и ее заполнение по результатам операций Device.
    /// </summary>
    public class ServiceCE831
    {
        /// <summary>
        /// Rows keep insertion order; the Number column holds the 1-based position each row had
        /// when it was added.
        /// </summary>
        public DataTable DataTableNet = new DataTable();
        public PnpExecuteParams PnpParams;
        /// <summary>
        /// Узлы для Plug And Play; null - вся сеть.
        /// </summary>
        public List<string> PnpModulesIds;

        /// <summary>
        /// Columns are created only while the table has none, so calling this again keeps the
        /// existing columns and rows.
        /// </summary>
        public void OnActivateInitNet()
        {
            if (DataTableNet.Columns.Count == 0)
            {
                Cstr.DataTableNetSetColumns(ref DataTableNet);
            }
        }

        /// <summary>
        /// Only rows are removed and the columns stay, so the next added node gets Number "1".
        /// </summary>
        public void DataTableClear(ModemOperations ops)
        {
            DataTableNet.Rows.Clear();
        }

        /// <summary>
        /// Строка узла "L AAAAAAAAAAAA" в начале буфера: уровень и адрес модуля. Сеть и частота -
        /// из операций чтения той же команды.
        /// </summary>
        public void SetNewNodeData(char[] line, string baseId, string pwd)
        {
            // The row is created from DataTableNet so it carries its columns; without
            // OnActivateInitNet, assigning "Number" throws ArgumentException.
            DataRow row = DataTableNet.NewRow();
            // The row count before the add plus one; with 3 rows already present, the new node
            // gets "4".
            row["Number"] = (DataTableNet.Rows.Count + 1).ToString();
            row["RoutingLevel"] = line[0].ToString();
            // The address starts at index 2, after the level character and one separator. The
            // buffer must hold at least 2 + Device.AddrMaxSymbols characters, or new string throws
            // ArgumentOutOfRangeException.
            row["ModuleId"] = new string(line, 2, Device.AddrMaxSymbols);
            // NET_ID and FREQ hold whatever the last read left in StrVal, so they should be read
            // before nodes are added.
            row["Net"] = fMain.ModemOps.Operations[(byte)ModemOpsIndex.NET_ID].StrVal;
            row["Frequency"] = fMain.ModemOps.Operations[(byte)ModemOpsIndex.FREQ].StrVal;
            DataTableNet.Rows.Add(row);
        }

        public List<string> GetMeterList()
        {
            // A non-null list is returned as the same instance; an empty one yields no meters even
            // when the table has rows.
            if (PnpModulesIds != null)
            {
                return PnpModulesIds;
            }
            // A fresh list of every ModuleId in row order; an empty table gives an empty list.
            List<string> ids = new List<string>();
            foreach (DataRow row in DataTableNet.Rows)
            {
                ids.Add(row["ModuleId"].ToString());
            }
            return ids;
        }

        /// <summary>
        /// Returns the index of the first matching row, or -1. A later row with a duplicate id is
        /// never reached.
        /// </summary>
        public int GetNodeTableIndex(string moduleId)
        {
            for (int i = 0; i < DataTableNet.Rows.Count; i++)
            {
                if (DataTableNet.Rows[i]["ModuleId"].ToString() == moduleId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Записывает в строку узла те данные счетчика, что были считаны (не null).
        /// </summary>
        public void SetNetNodeMeterData(MeterData data, string moduleId)
        {
            int i = GetNodeTableIndex(moduleId);
            // An unknown module leaves the table unchanged.
            if (i < 0)
            {
                return;
            }
            // Null fields are skipped, so values from an earlier read stay; an empty string does
            // overwrite.
            if (data.TypeDesc != null)
            {
                DataTableNet.Rows[i]["MeterType"] = data.TypeDesc;
            }
            if (data.Addr != null)
            {
                DataTableNet.Rows[i]["MeterAddress"] = data.Addr;
            }
            if (data.FacNumber != null)
            {
                DataTableNet.Rows[i]["MeterFucNum"] = data.FacNumber;
            }
        }

        public void SetCommunicationTestResult(string moduleId, string result)
        {
            SetCell(moduleId, "CommunicationTest", result);
        }

        public void ClearNodeRoteData(List<string> moduleIds)
        {
            // Empties MeterRote for each listed id; ids not in the table are skipped by SetCell.
            moduleIds.ForEach(id => SetCell(id, "MeterRote", ""));
        }

        public void SetNetNodeRote(string rote, string moduleId)
        {
            SetCell(moduleId, "MeterRote", rote);
        }

        /// <summary>
        /// Перед тестом связи результаты проверяемых узлов стираются.
        /// </summary>
        public void CheckNodesTest(ModemOperations ops)
        {
            // Empties CommunicationTest for each id in the TEST operation's StrList before the
            // test writes new results.
            ops.Operations[(byte)ModemOpsIndex.TEST].StrList.ForEach(id => SetCommunicationTestResult(id, ""));
        }

        /// <summary>
        /// Shared by the single-cell setters; an unknown module id is a silent no-op.
        /// </summary>
        private void SetCell(string moduleId, string column, string value)
        {
            int i = GetNodeTableIndex(moduleId);
            if (i >= 0)
            {
                DataTableNet.Rows[i][column] = value;
            }
        }
    }
}
