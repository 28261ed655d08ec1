/*
 * Runs two meter models through the protocol library from start to finish. Main loads the library
 * with a protocol type and passes each model, with a session carrying its own address, to Run. Run
 * creates every section of the model and then takes its ZALTETRA_Meter through the tree,
 * information, clock, commands, configuration pages, data items and journals, in that order. Every
 * device exchange gets the same SESSION passed down. Native structures live in zeroed unmanaged
 * buffers from Buffer and are read by fixed byte offsets. The configuration helpers share a
 * dictionary of value buffers keyed by ConfigSection.ValueKey.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using ce308;
using v1;
using ZALTETRA;
using ZALTETRA.Command;
using ZALTETRA.Config;
using ZALTETRA.Data;
using ZALTETRA.Journal;

/// <summary>
/// Часть программы, которая загружает драйвер: строит модели 208 и 308 на ZALTETRA_Meter,
/// читает их дерево, информацию, часы, выполняет команды, читает и пишет настройки, читает
/// данные и журналы из прибора.
/// </summary>
unsafe static class Program
{
    // библиотека протокола - рядом с программой
    static readonly string Library = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ce308prot.dll");

    static IntPtr Buffer(int size)
    {
        // AllocHGlobal leaves the memory undefined, so the loop zeroes it byte by byte. Pointer
        // fields that are not filled then read as IntPtr.Zero, and numbers read as 0.
        IntPtr p = Marshal.AllocHGlobal(size);
        for (int i = 0; i < size; i++) Marshal.WriteByte(p, i, 0);
        return p;
    }

    static void PrintTree(ZALTETRA_Meter meter)
    {
        // One 24-byte description is reused for every item and overwritten by each
        // GetItemDescription40 call. Byte 0 equal to 1 means shown, the int at 4 is the parent,
        // the int at 8 the caption, byte 12 the item type and the int at 16 the id.
        IntPtr desc = Buffer(24);
        // Enum.GetValues returns the SectionType values in ascending numeric order, so the
        // sections print in that order.
        foreach (SectionType type in Enum.GetValues(typeof(SectionType)))
        {
            Section section = meter.GetSection(type);
            int count;
            section.GetItemCount(out count);
            Console.WriteLine("  [{0}] пунктов: {1}", type, count);
            for (int i = 0; i < count; i++)
            {
                section.GetItemDescription40(i, desc);
                Console.WriteLine("    {0,2}: {1} id={2} заголовок={3} родитель={4}{5}", i,
                    (ItemType)Marshal.ReadByte(desc, 12), Marshal.ReadInt32(desc, 16), Marshal.ReadInt32(desc, 8),
                    Marshal.ReadInt32(desc, 4), Marshal.ReadByte(desc, 0) == 1 ? "" : " (скрыт)");
            }
        }
    }

    static void PrintInfo(ZALTETRA_Meter meter, SESSION session)
    {
        int count;
        meter.Info.GetInfoCount(out count);
        // The count sizes a single native INFO_DESC array, and each entry gets its own 256-byte
        // value buffer for GetInformation to fill. With a count of 0 nothing is allocated per
        // entry and nothing is printed.
        INFO_DESC* info = (INFO_DESC*)Buffer(sizeof(INFO_DESC) * count);
        for (int i = 0; i < count; i++) info[i].value = Buffer(256);
        meter.Info.GetInformation(session, info, (uint)count);
        for (int i = 0; i < count; i++)
            Console.WriteLine("  {0}: {1}", info[i].captionID, Marshal.PtrToStringUni(info[i].value));
    }

    static string Clock(ITPO_Time time, SESSION session)
    {
        DT gmt, local;
        byte zone, dst;
        // GetDateTime writes two DT values and two bytes through pointers to locals. Only the
        // local time is formatted, with two-digit padding, so day 5 and month 9 print as 05.09.
        time.GetDateTime(session, &gmt, &local, &zone, &dst);
        return string.Format("{0:D2}.{1:D2}.{2} {3:D2}:{4:D2}:{5:D2} (день недели {6})",
            local.day, local.month, local.year, local.hour, local.minute, local.second, local.day_of_week);
    }

    static void ClockJob(string title, ITPO_Time time, SESSION session)
    {
        Console.WriteLine("  {0}: часы прибора {1}", title, Clock(time, session));
        // The same DATETIME is passed as both arguments of SetDateTime. The clock is read again
        // after the set and after the correction, so each printed line shows the effect of one
        // step.
        DATETIME set = new DATETIME { year = 2026, month = 1, day = 15, hour = 10, minute = 20, second = 30 };
        time.SetDateTime(session, set, set);
        Console.WriteLine("  {0}: после установки 15.01.2026 10:20:30 - {1}", title, Clock(time, session));
        // Only the second field is set and every other field stays 0, which makes this a +15 s
        // correction.
        CORRECTION correction = new CORRECTION { second = 15 };
        time.TimeCorrection(session, &correction);
        Console.WriteLine("  {0}: после коррекции на +15 с - {1}", title, Clock(time, session));
    }

    static void PrintJournal(JJournal journal, SESSION session)
    {
        int sources, values;
        journal.GetJournalSourceCount(out sources);
        journal.GetEventValueCount(out values);
        IntPtr sourceDesc = Buffer(8);
        journal.GetJournalSourceDesc(0, sourceDesc);
        // Only the first source is used: its 8-byte description holds the source id as the int at
        // offset 0.
        int sourceID = Marshal.ReadInt32(sourceDesc, 0);
        uint count, index;
        // With a null buffer this call is used for the event count of the source, and that count
        // bounds the loop below.
        journal.GetJournalEvents40(session, sourceID, out count, out index, IntPtr.Zero);
        Console.WriteLine("  журнал {0}: источников {1}, колонок {2}, источник {3}, событий {4}",
            journal.ItemID, sources, values, sourceID, count);
        DATETIME* dt = (DATETIME*)Buffer(sizeof(DATETIME));
        // One date and one EVENT_VALUE, with three 512-byte string buffers, are reused for every
        // event and overwritten on each pass.
        EVENT_VALUE* value = (EVENT_VALUE*)Buffer(sizeof(EVENT_VALUE));
        value->name = Buffer(512); value->value1 = Buffer(512); value->value2 = Buffer(512);
        for (uint i = 0; i < count; i++)
        {
            long code;
            journal.GetJournalEventDesc40(sourceID, i, (IntPtr)dt, (IntPtr)value, 3);
            journal.GetJournalEventCode(sourceID, (int)i, (IntPtr)dt, out code);
            Console.WriteLine("    {0:D2}.{1:D2}.{2} {3:D2}:{4:D2}:{5:D2} код {6}: {7} | {8} | {9}", dt->day, dt->month,
                dt->year, dt->hour, dt->minute, dt->second, code, Marshal.PtrToStringUni(value->name),
                Marshal.PtrToStringUni(value->value1), Marshal.PtrToStringUni(value->value2));
        }
    }

    // буферы значений страницы настроек по ключам ConfigSection
    static Dictionary<string, IntPtr> Values(ConfigItem page)
    {
        // Each group is a grid of parameters by columns, and every cell gets its own CONFIG_VALUE
        // with a 256-byte text buffer under ValueKey(page id, g, p, c). For example, 2 parameters
        // by 3 columns make 6 entries. A repeated key replaces the earlier entry.
        var values = new Dictionary<string, IntPtr>();
        int groups;
        page.GetGroupCount(out groups);
        for (int g = 0; g < groups; g++)
        {
            int caption, columns, parametrs;
            page.GetGroupDesc(g, out caption, out columns, out parametrs);
            for (int p = 0; p < parametrs; p++)
                for (int c = 0; c < columns; c++)
                {
                    CONFIG_VALUE* v = (CONFIG_VALUE*)Buffer(sizeof(CONFIG_VALUE));
                    v->text = Buffer(256);
                    values[ConfigSection.ValueKey(page.ItemID, g, p, c)] = (IntPtr)v;
                }
        }
        return values;
    }

    // значение колонки как его показывает редактор параметра
    static string Show(ConfigItem page, Dictionary<string, IntPtr> values, int g, int p, int c)
    {
        int caption, editor;
        page.GetParametrDesc(g, p, c, out caption, out editor);
        CONFIG_VALUE* v = (CONFIG_VALUE*)values[ConfigSection.ValueKey(page.ItemID, g, p, c)];
        // A negative editor index means the text is shown as is, with the int value appended in
        // hex when it is nonzero. For example, text "A" with 255 gives "A0xFF".
        if (editor < 0)
            return Marshal.PtrToStringUni(v->text) + (v->intValue != 0 ? "0x" + v->intValue.ToString("X") : "");
        IntPtr desc = Buffer(32);
        // GetEditorDesc fills the 32-byte description, and its format string goes into the 64-byte
        // buffer placed at offset 24 beforehand. Byte 0 holds the editor kind.
        Marshal.WriteIntPtr(desc, 24, Buffer(64));
        page.GetEditor(editor).GetEditorDesc(desc);
        if (Marshal.ReadByte(desc, 0) == (byte)MyEditors.Double)
            return v->doubleValue.ToString(Marshal.PtrToStringUni(Marshal.ReadIntPtr(desc, 24)), CultureInfo.InvariantCulture);
        return v->intValue.ToString();
    }

    static void PrintPage(ConfigItem page, Dictionary<string, IntPtr> values, SESSION session)
    {
        int groups;
        page.GetGroupCount(out groups);
        for (int g = 0; g < groups; g++)
        {
            int caption, columns, parametrs;
            page.GetGroupDesc(g, out caption, out columns, out parametrs);
            // The group is read into the shared buffers before formatting, so Show prints the
            // values just read from the device.
            page.ReadConfig(session, g, values, null);
            var heads = new List<int>();
            for (int c = 0; c < columns; c++)
            {
                int vCaption;
                page.GetValueDesc(g, c, out vCaption);
                heads.Add(vCaption);
            }
            var line = new List<string>();
            for (int p = 0; p < parametrs; p++)
            {
                int pCaption, editor;
                // The parameter caption comes from column 0, and its cells are joined with
                // slashes, for example 101=5/7 for two columns.
                page.GetParametrDesc(g, p, 0, out pCaption, out editor);
                var cells = new List<string>();
                for (int c = 0; c < columns; c++)
                    cells.Add(Show(page, values, g, p, c));
                line.Add(pCaption + "=" + string.Join("/", cells));
            }
            Console.WriteLine("  страница {0} ({1}), группа {2} (колонки {3}): {4}", page.ItemID, page.GetType().Name, caption, string.Join("/", heads), string.Join(" ", line));
        }
    }

    // запись одного значения группы и его чтение из прибора
    static void WriteAndReadBack(ConfigItem page, SESSION session, int g, int p, int c, Action<IntPtr> set)
    {
        Dictionary<string, IntPtr> values = Values(page);
        // The group is read first so that the rest of it is written back as read. set changes one
        // cell only, and then the whole group is written.
        page.ReadConfig(session, g, values, null);
        string before = Show(page, values, g, p, c);
        set(values[ConfigSection.ValueKey(page.ItemID, g, p, c)]);
        page.WriteConfig(session, g, values, null);
        // Fresh buffers ensure the printed "after" value comes from the device and not from what
        // set left in memory.
        values = Values(page);
        page.ReadConfig(session, g, values, null);
        Console.WriteLine("  запись: страница {0}, группа {1}, параметр {2}: {3} -> {4}", page.ItemID, g, p, before, Show(page, values, g, p, c));
    }

    static void PrintData(DataItem item, SESSION session)
    {
        var datas = new List<CData>();
        bool open = false;
        item.GetData(session, datas, null, &open);
        // An empty result prints nothing. Otherwise the date of the first entry stands for the
        // whole line.
        if (datas.Count == 0)
            return;
        // Each cell is caption=value with three decimals, plus /T and the tariff index when it is
        // above 0. For example, caption 7, tariff 2 and value 1.23456 give 7/T2=1.235.
        var cells = datas.ConvertAll(d => string.Format(CultureInfo.InvariantCulture, "{0}{1}={2:0.###}",
            item.mcs[d.mcIndex].captionID, d.tarifIndex > 0 ? "/T" + d.tarifIndex : "", d.value));
        Console.WriteLine("  пункт {0} ({1} каналов) на {2:dd.MM.yyyy HH:mm:ss}: {3}", item.ItemID, item.mcs.Count, datas[0].DT, string.Join(" ", cells));
    }

    static void Run(IMeter model, SESSION session)
    {
        Console.WriteLine("=== {0}, адрес {1}", model.GetType().Name, session.address);
        // All sections are created before model.Meter is read and used below.
        model.CreateInfoSection();
        model.CreateStateSection();
        model.CreateConfigSection();
        model.CreateCommandSection();
        model.CreateDataSection();
        model.CreateFuncSection();
        model.CreateTimeSection();
        model.CreateJournalSection();
        ZALTETRA_Meter meter = model.Meter;

        Console.WriteLine("Дерево:");
        PrintTree(meter);
        Console.WriteLine("Информация:");
        PrintInfo(meter, session);

        Console.WriteLine("Часы:");
        // The first job uses the meter's own time section and is labelled by the protocol the
        // library was loaded with. The second job uses a separate TimeIecDlms on the same session.
        ClockJob(Prot.dll.ProtocolType == ProtocolTypes.DLMS ? "DLMS" : "МЭК", meter.Time, session);
        ClockJob("TimeIecDlms", new v2.TimeIecDlms(), session);

        Console.WriteLine("Команды:");
        COMMAND_VALUE value;
        // The command value points to eight stack bytes that stay valid until Run returns. Both
        // commands get the same bits, and the group is read back after each one.
        byte* bits = stackalloc byte[8] { 1, 0, 1, 1, 0, 0, 0, 0 };
        value.pValue = bits;
        foreach (int id in new[] { 3, 6 })
        {
            ((CommandValue)meter.GetSection(SectionType.COMMAND).FindItem(id)).ExecuteCommand(session, &value);
            Prot.dll.ReadGroup(session, "CDUSE()CMDCT()");
            Console.WriteLine("  команда {0}: CDUSE={1} CMDCT={2}", id, Prot.dll.groupValues["CDUSE"][0], Prot.dll.groupValues["CMDCT"][0]);
        }

        Console.WriteLine("Настройки:");
        Section config = meter.GetSection(SectionType.CONFIG);
        int items;
        config.GetItemCount(out items);
        var pages = new List<ConfigItem>();
        IntPtr itemDesc = Buffer(24);
        for (int i = 0; i < items; i++)
        {
            // Items are looked up by the id at offset 16. An item is kept only when the cast to
            // ConfigItem succeeds and byte 12 is PAGE. After that a CTimeOutItem built from 90 is
            // added.
            config.GetItemDescription40(i, itemDesc);
            ConfigItem page = config.FindItem(Marshal.ReadInt32(itemDesc, 16)) as ConfigItem;
            if (page != null && Marshal.ReadByte(itemDesc, 12) == (byte)ItemType.PAGE)
                pages.Add(page);
        }
        pages.Add(new v2.CTimeOutItem(90, 8180));
        foreach (ConfigItem page in pages)
            PrintPage(page, Values(page), session);

        // по одному значению каждого вида параметра, который есть на страницах
        ConfigItem technol = pages.Find(x => x is TechnolItem);
        WriteAndReadBack(pages.Find(x => x is CControlGenItem), session, 0, 6, 0, v => ((CONFIG_VALUE*)v)->intValue = 5);
        WriteAndReadBack(pages.Find(x => x is CPayItem), session, 2, 0, 0, v => ((CONFIG_VALUE*)v)->doubleValue = 6.125);
        WriteAndReadBack(pages.Find(x => x is CUCHETItem), session, 0, 0, 0, v => ((CONFIG_VALUE*)v)->intValue = 1);
        WriteAndReadBack(pages.Find(x => x is CVoltaCtrlItem), session, 0, 1, 0, v => ((CONFIG_VALUE*)v)->doubleValue = 198.5);
        WriteAndReadBack(technol, session, 0, 0, 0, v => ((CONFIG_VALUE*)v)->doubleValue = 0.5);
        WriteAndReadBack(technol, session, 1, 1, 2, v => ((CONFIG_VALUE*)v)->doubleValue = 1.007);
        WriteAndReadBack(pages.Find(x => x is v2.CTimeOutItem), session, 0, 1, 0, v => ((CONFIG_VALUE*)v)->intValue = 45);

        Console.WriteLine("Данные:");
        Section data = meter.GetSection(SectionType.DATA);
        data.GetItemCount(out items);
        for (int i = 0; i < items; i++)
        {
            // Data items are found the same way as pages and non-DataItem entries are skipped. A
            // summed channel item built from 91 is printed after them.
            data.GetItemDescription40(i, itemDesc);
            DataItem item = data.FindItem(Marshal.ReadInt32(itemDesc, 16)) as DataItem;
            if (item != null)
                PrintData(item, session);
        }
        PrintData(new v2.ReadDataSMPCurrent().CreateItemSummChanel(91, -1), session);

        Console.WriteLine("Журналы:");
        // Journals 20, 21 and 31 come from the meter's journal section, and one more is created
        // from 50.
        foreach (int id in new[] { 20, 21, 31 })
            PrintJournal((JJournal)meter.Journal.GetItem(id), session);
        PrintJournal(v2.JJournalsDlmsV1SMP.CreateJournalSmp(50), session);
    }

    static void Main()
    {
        // модель 208 - по DLMS, модель 308 - по МЭК
        Prot.dll.LoadLib(Library, ProtocolTypes.DLMS);
        Run(new Ce208Dlmsv1(), new SESSION { address = (IntPtr)1 });
        // The library is loaded again before the second model. Each Run therefore works under its
        // own protocol type, using session addresses 1 and 2.
        Prot.dll.LoadLib(Library, ProtocolTypes.BLANCK);
        Run(new Ce308DlmsV1(), new SESSION { address = (IntPtr)2 });
    }
}
