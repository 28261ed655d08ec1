/*
 * Exercises meter models section by section. A test builds a model, creates the sections it needs
 * and calls their items the way the host does: it passes unmanaged buffers and checks what was
 * written into them at fixed byte offsets. Values that a write sends are checked by reading the
 * parameter straight back through Prot.dll.ReadGroup and groupValues. Two sessions with addresses
 * 1 and 2 are used; the first goes mostly with the CE208 model and the second with the CE308
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using ce308;
using v1;
using v2;
using Xunit;
using ZALTETRA;
using ZALTETRA.Command;
using ZALTETRA.Config;
using ZALTETRA.Data;
using ZALTETRA.Journal;

namespace AdminTools.Tests
{
    // Драйвер счетчика так, как его соединяет пример: модели на ZALTETRA_Meter и
    // библиотека протокола stubs/ce308prot (каждый тест загружает ее заново - приборы с начала).
    public unsafe class MeterDriverTests
    {
        /// <summary>
        /// The sessions differ only in address, and the meter state read back depends on it.
        /// </summary>
        static readonly SESSION Odd = new SESSION { address = (IntPtr)1 };
        static readonly SESSION Even = new SESSION { address = (IntPtr)2 };

        static void Load(ProtocolTypes type)
        {
            // The library is looked up next to the assembly that declares Protocol, so it must sit
            // in the test output folder.
            Prot.dll.LoadLib(Path.Combine(Path.GetDirectoryName(typeof(Protocol).Assembly.Location), "ce308prot.dll"), type);
        }

        static IntPtr Buffer(int size)
        {
            // AllocHGlobal leaves memory uncleared, so each byte is zeroed; strings then start
            // empty and descriptors read as zero until filled.
            IntPtr p = Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++) Marshal.WriteByte(p, i, 0);
            return p;
        }

        static DateTime Clock(ITPO_Time time, SESSION session)
        {
            DT gmt, local;
            byte zone, dst;
            // The weekday the driver fills in is checked against one computed from the date, so a
            // wrong weekday fails every clock test; only the local time is returned.
            time.GetDateTime(session, &gmt, &local, &zone, &dst);
            Assert.Equal(Tools.GetDayOfWeek_toZALTETRA(new DateTime(local.year, local.month, local.day)), local.day_of_week);
            return new DateTime(local.year, local.month, local.day, local.hour, local.minute, local.second);
        }

        [Fact]
        public void TreeIsRoutedBySectionAndDescribedInTheHostLayout()
        {
            var model = new Ce308DlmsV1();
            model.CreateConfigSection();
            model.CreateJournalSection();
            model.CreateCommandSection();

            int count;
            model.Meter.GetSection(SectionType.CONFIG).GetItemCount(out count);
            // CONFIG holds 51 items and JOURNAL 23, and journal item 20 reports ID 20.
            Assert.Equal(51, count);
            model.Meter.GetSection(SectionType.JOURNAL).GetItemCount(out count);
            Assert.Equal(23, count);
            Assert.Equal(20, model.Meter.Journal.GetItem(20).ItemID);

            // CPayItem(73) под узлом 894 (индекс 35 в разделе CONFIG)
            IntPtr desc = Buffer(24);
            // Layout of item 37's descriptor as read here: a byte at 0, an int 35 at 4, an int 896
            // at 8, the item type byte at 12, item ID 73 at 16 and the section byte at 20.
            model.Meter.GetSection(SectionType.CONFIG).GetItemDescription40(37, desc);
            Assert.Equal(1, Marshal.ReadByte(desc, 0));
            Assert.Equal(35, Marshal.ReadInt32(desc, 4));
            Assert.Equal(896, Marshal.ReadInt32(desc, 8));
            Assert.Equal((byte)ItemType.PAGE, Marshal.ReadByte(desc, 12));
            Assert.Equal(73, Marshal.ReadInt32(desc, 16));
            Assert.Equal((byte)SectionType.CONFIG, Marshal.ReadByte(desc, 20));
        }

        [Fact]
        public void InformationIsReadAsOneGroupAndWrittenToTheHostBuffers()
        {
            Load(ProtocolTypes.DLMS);
            var models = new IMeter[] { new Ce208Dlmsv1(), new Ce308DlmsV1() };
            var sessions = new[] { Odd, Even };
            var values = new string[2, 7];
            for (int m = 0; m < 2; m++)
            {
                models[m].CreateInfoSection();
                // Seven INFO_DESC entries, each given its own zeroed 256-byte buffer; the driver
                // writes UTF-16 text into it, read back with PtrToStringUni.
                INFO_DESC* info = (INFO_DESC*)Buffer(sizeof(INFO_DESC) * 7);
                for (int i = 0; i < 7; i++) info[i].value = Buffer(256);
                models[m].Meter.Info.GetInformation(sessions[m], info, 7);
                Assert.Equal(7949, info[5].captionID);
                for (int i = 0; i < 7; i++) values[m, i] = Marshal.PtrToStringUni(info[i].value);
            }
            // 208: номер из 9 цифр; 308: технический номер
            Assert.Equal("110000001", values[0, 0]);
            // For the CE208, entry 4 is the twelve-digit number whose last nine digits form entry
            // 0; for the CE308, entry 4 is a caption instead.
            Assert.Equal("009110000001", values[0, 4]);
            Assert.Equal("CE208", values[0, 5]);
            Assert.Equal("009700000002", values[1, 0]);
            Assert.Equal(Tools.GetCaption(7599), values[1, 4]);
        }

        [Fact]
        public void ClockIsReadSetAndCorrectedOverDlmsAndOverIec()
        {
            var set = new DATETIME { year = 2026, month = 1, day = 15, hour = 10, minute = 20, second = 30 };
            var correction = new CORRECTION { second = 15 };
            foreach (ProtocolTypes type in new[] { ProtocolTypes.DLMS, ProtocolTypes.BLANCK })
            {
                // Each protocol pass reloads the library before building its model.
                Load(type);
                var model = new Ce208Dlmsv1();
                model.CreateTimeSection();
                // A freshly loaded meter runs on the PC clock, within three seconds.
                Assert.InRange((Clock(model.Meter.Time, Odd) - DateTime.Now).TotalSeconds, -3, 3);
                model.Meter.Time.SetDateTime(Odd, set, set);
                // The 0..2 second window allows for time that passes between the set and the read.
                Assert.InRange((Clock(model.Meter.Time, Odd) - new DateTime(2026, 1, 15, 10, 20, 30)).TotalSeconds, 0, 2);
                model.Meter.Time.TimeCorrection(Odd, &correction);
                // A 15-second correction moves 10:20:30 to 10:20:45.
                Assert.InRange((Clock(model.Meter.Time, Odd) - new DateTime(2026, 1, 15, 10, 20, 45)).TotalSeconds, 0, 2);
            }
            // TimeIecDlms - всегда по DLMS
            new TimeIecDlms().SetDateTime(Even, set, set);
            // The time is set through one instance and read through another, so it is held by the
            // meter, not by the object.
            Assert.InRange((Clock(new TimeIecDlms(), Even) - new DateTime(2026, 1, 15, 10, 20, 30)).TotalSeconds, 0, 2);
        }

        [Fact]
        public void CommandsWriteTheirValueToTheMeter()
        {
            Load(ProtocolTypes.DLMS);
            var model = new Ce208Dlmsv1();
            model.CreateCommandSection();
            Section commands = model.Meter.GetSection(SectionType.COMMAND);
            // Eight bytes used as the command value; stackalloc memory does not move, so the
            // pointer stored in COMMAND_VALUE stays valid.
            byte* bits = stackalloc byte[8] { 1, 0, 1, 1, 1, 0, 1, 0 };
            var value = new COMMAND_VALUE { pValue = bits };

            ((CommandValue)commands.FindItem(3)).ExecuteCommand(Odd, &value);
            ((CommandValue)commands.FindItem(5)).ExecuteCommand(Odd, &value);
            ((CommandValue)commands.FindItem(2)).ExecuteCommand(Odd, &value);
            // One ReadGroup fetches the three parameters the commands wrote, in a single request
            // string.
            Prot.dll.ReadGroup(Odd, "CDUSE()CMDCT()SUBSC()");

            // режим 1: только байты 0..4
            Assert.Equal("1D", Prot.dll.groupValues["CDUSE"][0]);
            Assert.Equal("1", Prot.dll.groupValues["CMDCT"][0]);
            Assert.Equal("0", Prot.dll.groupValues["SUBSC"][0]);
        }

        [Fact]
        public void JournalsGiveTheMetersEventsByDateRangeAndByIndex()
        {
            Load(ProtocolTypes.BLANCK);
            var model = new Ce308DlmsV1();
            model.CreateCommandSection();
            model.CreateJournalSection();
            model.CreateTimeSection();
            var set = new DATETIME { year = 2026, month = 1, day = 15, hour = 10, minute = 20, second = 30 };
            // The clock is set first, so the event written by command 6 carries the time just set.
            model.Meter.Time.SetDateTime(Even, set, set);
            ((CommandValue)model.Meter.GetSection(SectionType.COMMAND).FindItem(6)).ExecuteCommand(Even, null);

            var write = (JJournal)model.Meter.Journal.GetItem(31);
            uint count;
            var from = new DATETIME { year = 2026, month = 1, day = 15, hour = 10 };
            var to = new DATETIME { year = 2026, month = 1, day = 15, hour = 11 };
            write.GetJournalEvents(Even, 31, from, to, out count, IntPtr.Zero);
            // From 10:00 to 11:00 the one event is counted; with the end also at 10:00 it falls
            // outside and the count is 0.
            Assert.Equal(1u, count);
            to.hour = 10;
            write.GetJournalEvents(Even, 31, from, to, out count, IntPtr.Zero);
            Assert.Equal(0u, count);

            // SMP: все события, новые первыми, код = код события + источник * 256
            JJournal smp = JJournalsDlmsV1SMP.CreateJournalSmp(50);
            uint index;
            smp.GetJournalEvents40(Even, 56, out count, out index, IntPtr.Zero);
            // Journal 56 holds two events, and entry 0 is read below.
            Assert.Equal(2u, count);
            DATETIME dt;
            var ev = new EVENT_VALUE { name = Buffer(256), value1 = Buffer(256), value2 = Buffer(256) };
            long code;
            // Three text fields are written into the EVENT_VALUE's zeroed buffers; event 5 from
            // source 56 gives the code 5 + 56 * 256 = 14341.
            smp.GetJournalEventDesc40(56, 0, (IntPtr)(&dt), (IntPtr)(&ev), 3);
            smp.GetJournalEventCode(56, 0, (IntPtr)(&dt), out code);
            Assert.Equal(5 + 56 * 256, code);
            Assert.Equal("5. " + Tools.GetCaption(8754), Marshal.PtrToStringUni(ev.name));
            Assert.Equal("CMDCT=2", Marshal.PtrToStringUni(ev.value2));
            Assert.Equal(2026, dt.year);
        }

        [Fact]
        public void NativeBlockCopiesShortAndLongStringsAndReleasesTheHeap()
        {
            foreach (string text in new[] { "short", "a string longer than fifteen bytes" })
            {
                // Each case builds a 24-byte block by hand: 16 bytes of inline text or a heap
                // pointer, the length at 16, and the capacity at 20.
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
                byte* source = stackalloc byte[24];
                byte* heap = (byte*)Marshal.AllocHGlobal(bytes.Length + 1);
                // Text under 16 bytes fits inline with its terminator. "short" (5 bytes) stays in
                // the block, while the 34-byte string goes to the heap with capacity 34.
                byte* data = bytes.Length < 16 ? source : heap;
                Marshal.Copy(bytes, 0, (IntPtr)data, bytes.Length);
                data[bytes.Length] = 0;
                *(byte**)source = bytes.Length < 16 ? *(byte**)source : heap;
                *(uint*)(source + 16) = (uint)bytes.Length;
                *(uint*)(source + 20) = bytes.Length < 16 ? 15u : (uint)bytes.Length;

                byte* target = stackalloc byte[24];
                std.NativeBlock.CopyFrom((std.NativeBlock*)target, (std.NativeBlock*)source);
                // A capacity of 16 or more means the copy keeps its text on the heap; copy != heap
                // shows that a long string is duplicated, not shared.
                byte* copy = *(uint*)(target + 20) >= 16 ? *(byte**)target : target;
                Assert.Equal(text, Marshal.PtrToStringAnsi((IntPtr)copy));
                Assert.True(bytes.Length < 16 || copy != heap);

                // Release leaves the target as an empty inline block with capacity 15 and length
                // 0; the source's heap memory is freed by the test itself.
                std.NativeBlock.Release((std.NativeBlock*)target);
                Assert.Equal(15u, *(uint*)(target + 20));
                Assert.Equal(0u, *(uint*)(target + 16));
                Marshal.FreeHGlobal((IntPtr)heap);
            }
        }

        [Fact]
        public void SerialNumberKindsFollowTheThreeDigitsBeforeTheLastNine()
        {
            // GetSnumbPart drops the leading digit of a ten-digit number, but a twelve-digit
            // number starting 009 comes back whole.
            Assert.Equal("123456789", InfoSnumb.GetSnumbPart("0123456789"));
            Assert.Equal("009700000002", InfoSnumb.GetSnumbPart("009700000002"));
            // GetTechPart turns 009700000002 into a caption, while an eight-digit number and one
            // containing letters come back unchanged.
            Assert.Equal(Tools.GetCaption(7599), InfoSnumb.GetTechPart("009700000002"));
            Assert.Equal("12345678", InfoSnumb.GetTechPart("12345678"));
            Assert.Equal("0ab3456789", InfoSnumb.GetTechPart("0ab3456789"));
        }

        [Fact]
        public void SmpSecondsAreHoursMinutesSeconds()
        {
            // 3725 s is 1 h 2 min 5 s; hours do not wrap at 24, so 90000 s gives 25:00:00.
            Assert.Equal("1:02:05", Journal_SMP.SecToDT(3725));
            Assert.Equal("25:00:00", Journal_SMP.SecToDT(90000));
        }

        [Fact]
        public void EventListKeepsTheIntervalInclusiveAndNewestFirst()
        {
            var list = new JournalEventList();
            var start = new DateTime(2026, 1, 1);
            var end = new DateTime(2026, 1, 2);
            // Both interval ends are accepted and one second past the end is refused. Index 0 then
            // gives the later event, and an index past the count gives "----".
            Assert.True(list.AddEvent(start, 1, 5, "a", start, end));
            Assert.True(list.AddEvent(end, 2, 6, "b", start, end));
            Assert.False(list.AddEvent(end.AddSeconds(1), 3, 7, "c", start, end));
            Assert.Equal(2, list.GetCount());
            Assert.Equal("b", list.GetEvent(0).Gethex32());
            Assert.Equal("----", list.GetEvent(2).Gethex32());
        }

        [Fact]
        public void VarValueDisplaysTextTransformedValueOrType()
        {
            // The first byte is the value type and 7 bytes follow: "CE308", a zero and a space;
            // the display shows only "CE308".
            Assert.Equal("CE308", new VARVALUE_CS(FromBytes(9, 7, (byte)'C', (byte)'E', (byte)'3', (byte)'0', (byte)'8', 0, 32), 9).Display());
            // FF FE read most significant byte first as a signed 16-bit value gives -2.
            // Untransformed, this type displays as valType=16; with isTransf set, the double is
            // shown.
            var number = new VARVALUE_CS(FromBytes(16, 0xFF, 0xFE), 3);
            Assert.Equal(-2, number.longval);
            Assert.Equal("valType=16", number.Display());
            number.doubleval = 1.5;
            number.isTransf = true;
            Assert.Equal(1.5.ToString(), number.Display());
        }

        // буферы всех значений страницы, как их дает программа
        static Dictionary<string, IntPtr> Values(ConfigItem page)
        {
            // One zeroed CONFIG_VALUE with a 256-byte text buffer for each group, parameter and
            // value column, keyed by ConfigSection.ValueKey.
            var values = new Dictionary<string, IntPtr>();
            for (int g = 0; g < page.groups.Count; g++)
                for (int p = 0; p < page.groups[g].parametrs.Count; p++)
                    for (int c = 0; c < page.groups[g].values.Count; c++)
                    {
                        CONFIG_VALUE* v = (CONFIG_VALUE*)Buffer(sizeof(CONFIG_VALUE));
                        v->text = Buffer(256);
                        values[ConfigSection.ValueKey(page.ItemID, g, p, c)] = (IntPtr)v;
                    }
            return values;
        }

        static CONFIG_VALUE* Value(ConfigItem page, Dictionary<string, IntPtr> values, int g, int p, int c = 0)
        {
            return (CONFIG_VALUE*)values[ConfigSection.ValueKey(page.ItemID, g, p, c)];
        }

        static string[] MeterValues(SESSION session, string name)
        {
            // Reads the parameter through the protocol library rather than the model, so a write
            // is checked at the meter itself.
            Prot.dll.ReadGroup(session, name + "()");
            return Prot.dll.groupValues[name];
        }

        [Fact]
        public void PayPageReadsActiveAndPassiveValuesAndWritesThePassiveOne()
        {
            Load(ProtocolTypes.BLANCK);
            var model = new Ce208Dlmsv1();
            model.CreateConfigSection();
            var page = (ConfigItem)model.Meter.GetSection(SectionType.CONFIG).FindItem(73);
            var values = Values(page);
            // All four groups are read first, so every value buffer is filled before one of them
            // is changed.
            for (int g = 0; g < 4; g++)
                page.ReadConfig(Odd, g, values, null);
            // The readbacks show a factor of 1000: 5.0 is held as "5000", and 6.125 is sent as
            // "6125".
            Assert.Equal(5.0, Value(page, values, 0, 0)->doubleValue);
            Assert.Equal(5.5, Value(page, values, 2, 0)->doubleValue);
            Assert.Equal(11.0, Value(page, values, 3, 0)->doubleValue);

            Value(page, values, 2, 0)->doubleValue = 6.125;
            // Only group 2 is written, so CTEP's first entry changes while its second entry and
            // CTE keep their values.
            page.WriteConfig(Odd, 2, values, null);
            Assert.Equal("6125", MeterValues(Odd, "CTEP")[0]);
            Assert.Equal("4500", MeterValues(Odd, "CTEP")[1]);
            Assert.Equal("5000", MeterValues(Odd, "CTE")[0]);
        }

        [Fact]
        public void EachHandlerKindWritesItsFormatAndReadsItBack()
        {
            Load(ProtocolTypes.BLANCK);
            var model = new Ce308DlmsV1();
            model.CreateConfigSection();
            ZALTETRA_Meter meter = model.Meter;
            var technol = (ConfigItem)meter.GetSection(SectionType.CONFIG).FindItem(68);
            // Each case gives a page, a group, a parameter and a column, a setter, and the meter
            // parameter with the index and text the write must produce.
            var cases = new (ConfigItem page, int g, int p, int c, Action<IntPtr> set, string name, int index, string text)[]
            {
                ((ConfigItem)meter.GetSection(SectionType.CONFIG).FindItem(71), 1, 6, 0, v => ((CONFIG_VALUE*)v)->intValue = 5, "MDENRP", 6, "5"),
                ((ConfigItem)meter.GetSection(SectionType.CONFIG).FindItem(75), 0, 0, 0, v => ((CONFIG_VALUE*)v)->intValue = 1, "CCDUS", 0, "1"),
                (technol, 0, 0, 0, v => ((CONFIG_VALUE*)v)->doubleValue = 0.5, "QUART", 0, "0.5"),
                (technol, 1, 1, 2, v => ((CONFIG_VALUE*)v)->doubleValue = 1.007, "UGAIN", 2, "1.007"),
                (new CTimeOutItem(90, 8180), 0, 1, 0, v => ((CONFIG_VALUE*)v)->intValue = 45, "TODLM", 0, "45"),
            };
            foreach (var t in cases)
            {
                var values = Values(t.page);
                // The group is read first, so values left untouched are written back as read.
                t.page.ReadConfig(Even, t.g, values, null);
                var expected = new CONFIG_VALUE();
                IntPtr written = values[ConfigSection.ValueKey(t.page.ItemID, t.g, t.p, t.c)];
                t.set(written);
                // The struct is copied after the change; its text pointer still points into the
                // first buffer set, and the texts are compared as strings.
                expected = *(CONFIG_VALUE*)written;
                t.page.WriteConfig(Even, t.g, values, null);
                Assert.Equal(t.text, MeterValues(Even, t.name)[t.index]);

                values = Values(t.page);
                // Fresh buffers are used for the second read, so the comparison cannot pass on
                // values left over from the write.
                t.page.ReadConfig(Even, t.g, values, null);
                CONFIG_VALUE* read = Value(t.page, values, t.g, t.p, t.c);
                Assert.Equal(expected.intValue, read->intValue);
                Assert.Equal(expected.doubleValue, read->doubleValue);
                Assert.Equal(Marshal.PtrToStringUni(expected.text), Marshal.PtrToStringUni(read->text));
            }
        }

        [Fact]
        public void QualityChannelsOverIecAndOverDlmsCarryTheMetersValuesAndTime()
        {
            Load(ProtocolTypes.DLMS);
            var model = new Ce308DlmsV1();
            model.CreateDataSection();
            model.CreateTimeSection();
            var set = new DATETIME { year = 2026, month = 1, day = 15, hour = 10, minute = 20, second = 30 };
            // The clock is set first, so the time of every value can be checked against it.
            model.Meter.Time.SetDateTime(Even, set, set);

            var byIec = new List<CData>();
            var byDlms = new List<CData>();
            bool open = false;
            var iec = (DataItem)model.Meter.GetSection(SectionType.DATA).FindItem(20);
            var dlms = (DataItem)model.Meter.GetSection(SectionType.DATA).FindItem(21);
            iec.GetData(Even, byIec, null, &open);
            // чтение группой до 120 знаков: 18 запросов QVnnn() (126 знаков), остальные 11 - вторым
            Assert.Equal(iec.mcs.Skip(18).Select(mc => string.Format("QV{0:D3}", mc.code)), Prot.dll.groupValues.Keys);
            dlms.GetData(Even, byDlms, null, &open);
            var byDlms40 = new List<CData40>();
            dlms.GetData40(Even, byDlms40, null, &open);

            Assert.Equal(iec.mcs.Count, byIec.Count);
            Assert.Equal(dlms.mcs.Count, byDlms.Count);
            Assert.Equal(dlms.mcs.Count, byDlms40.Count);
            // по коду канала: 27 - напряжение фазы 1
            Func<DataItem, IEnumerable<CData>, int, double> value = (item, datas, code) => datas.Single(d => item.mcs[d.mcIndex].code == code).value;
            Assert.Equal(229.2, value(iec, byIec, 27), 3);
            foreach (DataMC mc in dlms.mcs)
            {
                // Every DLMS channel must match its IEC value to two decimal places, and the 40
                // variant must match the plain one.
                Assert.Equal(value(iec, byIec, mc.code), value(dlms, byDlms, mc.code), 2);
                Assert.Equal(value(dlms, byDlms, mc.code), value(dlms, byDlms40, mc.code), 2);
            }
            foreach (CData d in byIec.Concat(byDlms))
                Assert.InRange((d.DT - new DateTime(2026, 1, 15, 10, 20, 30)).TotalSeconds, 0, 3);
        }

        [Fact]
        public void SmpSliceGivesEveryChannelItsOwnIndexAndTheMetersTime()
        {
            Load(ProtocolTypes.DLMS);
            var set = new DATETIME { year = 2026, month = 1, day = 15, hour = 10, minute = 20, second = 30 };
            // The clock is set through TimeIecDlms without a model, and the SMP slice item is
            // created on its own.
            new TimeIecDlms().SetDateTime(Even, set, set);
            DataItem item = new ReadDataSMPQual().CreateItem308smp(1);
            var datas = new List<CData>();
            var datas40 = new List<CData40>();
            bool open = false;
            item.GetData(Even, datas, null, &open);
            item.GetData40(Even, datas40, null, &open);
            // mcIndex must run 0, 1, 2 and so on in order, one entry per channel, in both forms.
            Assert.Equal(Enumerable.Range(0, item.mcs.Count), datas.Select(d => d.mcIndex));
            Assert.Equal(Enumerable.Range(0, item.mcs.Count), datas40.Select(d => d.mcIndex));
            foreach (CData d in datas.Concat(datas40))
                Assert.InRange((d.DT - new DateTime(2026, 1, 15, 10, 20, 30)).TotalSeconds, 0, 3);
        }

        [Fact]
        public void EditorsDescribeThemselvesToTheHost()
        {
            var model = new Ce308DlmsV1();
            model.CreateConfigSection();
            var technol = (ConfigItem)model.Meter.GetSection(SectionType.CONFIG).FindItem(68);
            // One descriptor buffer is reused for every editor; the format buffer receives text
            // once its pointer is stored at offset 24.
            IntPtr desc = Buffer(32);
            IntPtr format = Buffer(64);

            // словарь режимов модема: заголовки 7950..7957, значения 0..7
            technol.GetEditor(1).GetEditorDesc(desc);
            Assert.Equal((byte)MyEditors.Dictionary, Marshal.ReadByte(desc, 0));
            // Editor 1 reports 8 items; item 7 gives a caption at offset 0 and the value 7 as a
            // 64-bit integer at offset 8.
            Assert.Equal(8, Marshal.ReadInt32(desc, 4));
            technol.GetEditor(1).GetEditorItemDesc(7, desc);
            Assert.Equal(7957, Marshal.ReadInt32(desc, 0));
            Assert.Equal(7, Marshal.ReadInt64(desc, 8));

            // словарь доступа (ByteDictionaryEditor): заголовки 7961..7964
            technol.GetEditor(2).GetViewerDesc(desc);
            Assert.Equal((byte)MyViewers.Dictionary, Marshal.ReadByte(desc, 0));
            Assert.Equal(4, Marshal.ReadInt32(desc, 4));
            int caption = 0;
            technol.GetEditor(2).GetViewerItemDesc(3, ref caption);
            Assert.Equal(7964, caption);

            Marshal.WriteIntPtr(desc, 24, format);
            technol.GetEditor(6).GetEditorDesc(desc);
            Assert.Equal((byte)MyEditors.Double, Marshal.ReadByte(desc, 0));
            // The double editor's value at offset 16 is read from its raw bits, and the format it
            // writes is F3.
            Assert.Equal(100000.0, BitConverter.Int64BitsToDouble(Marshal.ReadInt64(desc, 16)));
            Assert.Equal("F3", Marshal.PtrToStringUni(format));

            new CTimeOutItem(90, 8180).GetEditor(1).GetEditorDesc(desc);
            Assert.Equal((byte)MyEditors.Integer, Marshal.ReadByte(desc, 0));
            // The time-out's integer editor puts 100 at offset 12.
            Assert.Equal(100, Marshal.ReadInt32(desc, 12));

            technol.GetEditor(0).GetEditorDesc(desc);
            Assert.Equal((byte)MyEditors.Check, Marshal.ReadByte(desc, 0));
        }

        [Fact]
        public void HexDoubleParameterAsksForItsValueUnlessMarkedNotToRead()
        {
            var p = new ConfigParametr(1, 0, -1, "KTRAN", -1);
            var values = new Dictionary<string, IntPtr>();
            CONFIG_VALUE* v = (CONFIG_VALUE*)Buffer(sizeof(CONFIG_VALUE));
            // The key uses page 7, group 0, parameter 0 and column 0, the same numbers passed to
            // GetToReadParam.
            values[ConfigSection.ValueKey(7, 0, 0, 0)] = (IntPtr)v;
            Assert.Equal(new[] { "KTRAN()" }, CHexDoubleDeConfigParametr.GetToReadParam(p, Odd, 7, 0, 0, values, null));
            v->noRead = 1;
            // Setting noRead on that value's buffer removes the KTRAN() request.
            Assert.Empty(CHexDoubleDeConfigParametr.GetToReadParam(p, Odd, 7, 0, 0, values, null));
        }

        static IntPtr FromBytes(params byte[] bytes)
        {
            // Copies the bytes into a zeroed unmanaged buffer of exactly that length.
            IntPtr p = Buffer(bytes.Length);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            return p;
        }
    }
}
