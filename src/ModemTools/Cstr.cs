using System.Data;

namespace ModemTools
{
    /// <summary>
    /// Название типа счетчика.
    /// </summary>
    public class MeterTypeName
    {
        /// <summary>
        /// Тип, как его называет сам счетчик.
        /// </summary>
        public string Name;
        public string RusName;

        public MeterTypeName(string name, string rusName)
        {
            Name = name;
            RusName = rusName;
        }
    }

    /// <summary>
    /// Строки и описания таблиц части.
    /// </summary>
    public static class Cstr
    {
        /// <summary>
        /// Известные типы счетчиков; первый - тип счетчика DLP, не назвавшего свой тип.
        /// </summary>
        public static MeterTypeName[] MeterTypeNames =
        {
            new MeterTypeName("CE208", "СЕ208"), new MeterTypeName("CE102", "СЕ102"),
            new MeterTypeName("CE301", "СЕ301"), new MeterTypeName("CE303", "СЕ303")
        };

        /// <summary>
        /// Название типа по имени, которое вернул счетчик; null - тип неизвестен.
        /// </summary>
        public static string RusTypeName(string name)
        {
            MeterTypeName type = System.Array.Find(MeterTypeNames, t => t.Name == name);
            return type == null ? null : type.RusName;
        }

        /// <summary>
        /// Столбцы таблицы сети: имя и заголовок.
        /// </summary>
        private static readonly string[,] NetColumns =
        {
            { "Number", "№" }, { "ModuleId", "Адрес модуля" }, { "RoutingLevel", "Уровень" },
            { "MeterFucNum", "Заводской номер" }, { "MeterAddress", "Адрес счётчика" }, { "MeterType", "Тип счётчика" },
            { "Net", "Сеть" }, { "Frequency", "Частота" }, { "MeterRote", "Маршрут" }, { "CommunicationTest", "Тест связи" }
        };

        public static void DataTableNetSetColumns(ref DataTable table)
        {
            for (int i = 0; i < NetColumns.GetLength(0); i++)
            {
                table.Columns.Add(NetColumns[i, 0], typeof(string)).Caption = NetColumns[i, 1];
            }
        }
    }
}
