/*
 * Maps configuration parameters to IEC exchanges with the device. ConfigIec holds the shared
 * steps: finding a value cell by page, group, parameter and column; building request text; reading
 * and writing "NAME(v1)(v2)..." lists; and parsing numbers. Each handler class turns one kind of
 * cell (integer, scaled number, text, hex, three coefficients) into device values and back. A
 * value is read either in its own session through ReadValue, or in a group: GetToReadParam
 * supplies the request, and SetReadValue takes the answer from dll.groupValues. A write that
 * changes one of several values needs the others, and the items cache, keyed by device address and
 * name, keeps them for that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using ZALTETRA;
using ZALTETRA.Config;
using static ce308.Prot;

namespace v1
{
    /// <summary>
    /// Обмен параметров настройки с прибором по МЭК: параметр прибора - имя и список значений
    /// "ИМЯ(з1)(з2)...". Значение страницы лежит в буфере программы CONFIG_VALUE по ключу
    /// страница.группа.параметр.колонка. Пассивная копия (dlms = 2) - имя с буквой P.
    /// </summary>
    unsafe static class ConfigIec
    {
        /// <summary>
        /// The invariant culture keeps "." as the decimal separator in both directions, whatever
        /// the system locale is.
        /// </summary>
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        // значения параметров, взятые перед записью (CMDENR_Parametr.BeforWriteValue)
        static readonly Dictionary<string, string[]> items = new Dictionary<string, string[]>();

        /// <summary>
        /// Returns a pointer into the caller's value buffer, so any write through it changes the
        /// page value directly. The column argument picks one of several cells of a parameter;
        /// TechCoefParametr uses columns 0 to 2.
        /// </summary>
        public static CONFIG_VALUE* Value(Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID, int column)
        {
            return (CONFIG_VALUE*)ConfigSection.GetValueFromDict(cValueList, ConfigID, GroupID, ParameterID, column);
        }

        public static string ItemName(ConfigParametr p, string name)
        {
            // With dlms = 2 the name gets a P suffix, so MDENR becomes MDENRP. Any other dlms
            // value keeps the name as it is.
            return name + (p.dlms == 2 ? "P" : "");
        }

        /// <summary>
        /// Opens and closes a session for this single request. ToArray copies dll.valuesArr, so
        /// later exchanges through dll cannot change the returned array.
        /// </summary>
        public static string[] Read(SESSION Session, string name)
        {
            dll.OpenSesWhithIdentif(Session, true);
            dll.Read(name + "()");
            string[] values = dll.valuesArr.ToArray();
            dll.CloseSes();
            return values;
        }

        // значения из ответа группового чтения
        public static string[] Group(string name)
        {
            string[] values;
            // Keys in groupValues are bare names without brackets. A missing name throws an
            // exception, so a caller never gets null.
            if (!dll.groupValues.TryGetValue(name, out values))
                throw new Exception("Прибор не дал значения " + name);
            return values;
        }

        public static void Write(SESSION Session, string name, params string[] values)
        {
            dll.OpenSesWhithIdentif(Session, false);
            // The values ["1","0","5"] with the name MDENR give the line MDENR(1)(0)(5). An empty
            // array gives MDENR().
            dll.Write(name + "(" + string.Join(")(", values) + ")");
            dll.CloseSes();
        }

        static string Key(SESSION Session, string name)
        {
            // Including the device address keeps two devices with the same parameter name apart;
            // address 17 and MDENR give the key "17:MDENR".
            return Session.address + ":" + name;
        }

        public static void LoadItem(SESSION Session, string name)
        {
            // Overwrites any earlier entry under this key with a fresh read from the device.
            items[Key(Session, name)] = Read(Session, name);
        }

        /// <summary>
        /// Одно значение параметра из нескольких: остальные - как их взял обработчик перед
        /// записью группы (loadedBefore) или как они сейчас в приборе.
        /// </summary>
        public static void WriteItemValue(SESSION Session, string name, int index, string value, bool loadedBefore)
        {
            string[] values;
            // The cached copy is used only when loadedBefore is true and an entry exists;
            // otherwise the parameter is read now and stored in the cache. The stored array is
            // then changed in place, so the cache already holds the new value for the next write
            // to the same name. An index past the end of the array throws
            // IndexOutOfRangeException.
            if (!loadedBefore || !items.TryGetValue(Key(Session, name), out values))
                values = items[Key(Session, name)] = Read(Session, name);
            values[index] = value;
            Write(Session, name, values);
        }

        public static List<string> Request(string name)
        {
            // A parameter requests exactly one line: its name followed by empty brackets, as the
            // group read expects.
            return new List<string> { name + "()" };
        }

        /// <summary>
        /// The "R" round-trip format keeps enough digits for double.Parse to return the same
        /// double; 230.5 is sent as "230.5".
        /// </summary>
        public static double ToDouble(string text) { return double.Parse(text, Invariant); }
        public static string ToText(double value) { return value.ToString("R", Invariant); }

        /// <summary>
        /// SetText is given the address of the cell's existing UTF-16 buffer, so the text is
        /// written into that buffer. GetText reads the same buffer back.
        /// </summary>
        public static string GetText(CONFIG_VALUE* v) { return Marshal.PtrToStringUni(v->text); }
        public static void SetText(CONFIG_VALUE* v, string text) { Tools.StrToWchar(text, v->text); }
    }

    // Режимы учета (MDENR / MDENRP): семь значений одного параметра прибора, номер - заголовок - 4530
    unsafe static class CMDENR_Parametr
    {
        /// <summary>
        /// An empty paramName falls back to MDENR. The P suffix for dlms = 2 is added after that
        /// choice.
        /// </summary>
        static string Item(ConfigParametr p) { return ConfigIec.ItemName(p, p.paramName == "" ? "MDENR" : p.paramName); }

        // перед записью группы берется весь параметр прибора
        public static void BeforWriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Reading the whole parameter once before the group write lets each later WriteValue
            // change one of the seven values without reading it again.
            ConfigIec.LoadItem(Session, Item(sender));
        }

        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // The caption ID also gives the position: caption 4530 reads value 0, and caption 4536
            // reads value 6.
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue = long.Parse(ConfigIec.Read(Session, Item(sender))[sender.captionID - 4530]);
        }

        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Passes true so the copy loaded by BeforWriteValue is used; if no copy exists, the
            // parameter is read before the write.
            ConfigIec.WriteItemValue(Session, Item(sender), sender.captionID - 4530, ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue.ToString(), true);
        }

        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigIec.Request(Item(sender));
        }

        public static void SetReadValueInOneItem(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // Uses the same position rule as ReadValue, applied to the group answer.
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue = long.Parse(ConfigIec.Group(Item(sender))[sender.captionID - 4530]);
        }
    }

    // Значение paramIndex (с 1) параметра прибора - целое в долях 1/divisor
    unsafe static class CDoubleDecConfigParametrWithIndex
    {
        static string Item(ConfigParametr p) { return ConfigIec.ItemName(p, p.paramName); }

        /// <summary>
        /// paramIndex counts from 1, and the device value is an integer in units of 1/divisor. With
        /// paramIndex 2, divisor 100 and values ["5","2305"], the result is 23.05.
        /// </summary>
        static double Parse(ConfigParametr p, string[] values) { return long.Parse(values[p.paramIndex - 1]) / (double)p.divisor; }

        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->doubleValue = Parse(sender, ConfigIec.Read(Session, Item(sender)));
        }

        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            double value = ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->doubleValue;
            // This reverses Parse: 23.05 with divisor 100 gives 2305. Math.Round rounds exact
            // halves to even, so 2.5 units becomes 2. The value is passed to WriteItemValue with
            // true, so a cached copy of the parameter is used whenever one exists.
            ConfigIec.WriteItemValue(Session, Item(sender), sender.paramIndex - 1, Math.Round(value * sender.divisor).ToString(), true);
        }

        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigIec.Request(Item(sender));
        }

        public static void SetReadValueGR(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->doubleValue = Parse(sender, ConfigIec.Group(Item(sender)));
        }
    }

    // Типы дней (CCDUS): значение idx - пункт словаря
    unsafe static class CCDUserParametr
    {
        /// <summary>
        /// All day types are values of a single device parameter, and idx picks the position,
        /// counting from 0.
        /// </summary>
        const string Item = "CCDUS";

        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue = long.Parse(ConfigIec.Read(Session, Item)[sender.idx]);
        }

        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Passing false forces a fresh read of CCDUS right before the write, so the other day
            // types keep their current device values.
            ConfigIec.WriteItemValue(Session, Item, sender.idx, ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue.ToString(), false);
        }

        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigIec.Request(Item);
        }

        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue = long.Parse(ConfigIec.Group(Item)[sender.idx]);
        }
    }

    // Дробное значение параметра прибора
    unsafe static class CDoubleParametr
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Only the first value of the answer is used; any further values are ignored.
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->doubleValue = ConfigIec.ToDouble(ConfigIec.Read(Session, sender.paramName)[0]);
        }

        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writes one value, which replaces the whole device parameter, so no read is needed
            // first.
            ConfigIec.Write(Session, sender.paramName, ConfigIec.ToText(ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->doubleValue));
        }

        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigIec.Request(sender.paramName);
        }

        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->doubleValue = ConfigIec.ToDouble(ConfigIec.Group(sender.paramName)[0]);
        }
    }

    // Калибровочный коэффициент: три дробных значения - три колонки группы
    unsafe static class TechCoefParametr
    {
        /// <summary>
        /// Values 0, 1 and 2 fill columns 0, 1 and 2 of the same parameter. An answer with fewer
        /// than three values throws IndexOutOfRangeException.
        /// </summary>
        static void Set(string[] values, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            for (int i = 0; i < 3; i++)
                ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, i)->doubleValue = ConfigIec.ToDouble(values[i]);
        }

        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            Set(ConfigIec.Read(Session, sender.paramName), cValueList, ConfigID, GroupID, ParameterID);
        }

        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            string[] values = new string[3];
            for (int i = 0; i < 3; i++)
                values[i] = ConfigIec.ToText(ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, i)->doubleValue);
            // All three columns are sent in one line, so this write needs no read first.
            ConfigIec.Write(Session, sender.paramName, values);
        }

        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigIec.Request(sender.paramName);
        }

        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            Set(ConfigIec.Group(sender.paramName), cValueList, ConfigID, GroupID, ParameterID);
        }
    }

    // Текст: значение paramIndex (с 1; -1 - первое) параметра прибора
    unsafe static class CStringParametr
    {
        /// <summary>
        /// paramIndex 3 gives position 2, while 0 or -1 give position 0.
        /// </summary>
        public static int Index(ConfigParametr p) { return p.paramIndex > 0 ? p.paramIndex - 1 : 0; }

        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigIec.SetText(ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigIec.Read(Session, sender.paramName)[Index(sender)]);
        }

        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Passing false makes the other values of the parameter come from a read taken right
            // before the write.
            ConfigIec.WriteItemValue(Session, sender.paramName, Index(sender), ConfigIec.GetText(ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)), false);
        }

        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigIec.Request(sender.paramName);
        }

        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            ConfigIec.SetText(ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0), ConfigIec.Group(sender.paramName)[Index(sender)]);
        }
    }

    // Целое в шестнадцатеричной записи
    unsafe static class CHexParametr
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Parses in base 16, so "1A" becomes 26.
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue = Convert.ToInt64(ConfigIec.Read(Session, sender.paramName)[0], 16);
        }

        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // "X" writes the value back in uppercase hex without leading zeros, so 26 becomes
            // "1A".
            ConfigIec.Write(Session, sender.paramName, ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue.ToString("X"));
        }

        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            return ConfigIec.Request(sender.paramName);
        }

        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue = Convert.ToInt64(ConfigIec.Group(sender.paramName)[0], 16);
        }
    }

    // Пароль: только запись значения paramIndex
    unsafe static class CPSWParametr
    {
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writes the value exactly as a text write does: the value at paramIndex changes, and
            // the others are read from the device first. This class has no read handlers.
            CStringParametr.WriteValue(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
    }
}
