using System.Data;

namespace ModemTools
{
    /// <summary>
    /// Название типа счетчика.
    /// </summary>
    public class MeterTypeName
    {
        public string RusName;

        public MeterTypeName(string rusName)
        {
            RusName = rusName;
        }
    }

    /// <summary>
    /// Строки и описания таблиц части.
    /// </summary>
    public static class Cstr
    {
        /// <summary>
        /// Типы счетчиков протокола DLP по коду типа; первый - тип по умолчанию.
        /// </summary>
        public static MeterTypeName[] MeterTypeNames =
        {
            new MeterTypeName("СЕ208"), new MeterTypeName("СЕ208 (2 тарифа)"), new MeterTypeName("СЕ308")
        };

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
