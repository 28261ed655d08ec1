using System;
using System.IO;
using System.Runtime.InteropServices;
using ce308;
using v1;
using v2;
using Xunit;
using ZALTETRA;
using ZALTETRA.Command;
using ZALTETRA.Journal;

namespace AdminTools.Tests
{
    // Драйвер счетчика (001-003) так, как его соединяет пример: модели на ZALTETRA_Meter и
    // библиотека протокола stubs/ce308prot (каждый тест загружает ее заново - приборы с начала).
    public unsafe class MeterDriverTests
    {
        static readonly SESSION Odd = new SESSION { address = (IntPtr)1 };
        static readonly SESSION Even = new SESSION { address = (IntPtr)2 };

        static void Load(ProtocolTypes type)
        {
            Prot.dll.LoadLib(Path.Combine(Path.GetDirectoryName(typeof(Protocol).Assembly.Location), "ce308prot.dll"), type);
        }

        static IntPtr Buffer(int size)
        {
            IntPtr p = Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++) Marshal.WriteByte(p, i, 0);
            return p;
        }

        static DateTime Clock(ITPO_Time time, SESSION session)
        {
            DT gmt, local;
            byte zone, dst;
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
            Assert.Equal(51, count);
            model.Meter.GetSection(SectionType.JOURNAL).GetItemCount(out count);
            Assert.Equal(23, count);
            Assert.Equal(20, model.Meter.Journal.GetItem(20).ItemID);

            // CPayItem(73) под узлом 894 (индекс 35 в разделе CONFIG)
            IntPtr desc = Buffer(24);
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
                INFO_DESC* info = (INFO_DESC*)Buffer(sizeof(INFO_DESC) * 7);
                for (int i = 0; i < 7; i++) info[i].value = Buffer(256);
                models[m].Meter.Info.GetInformation(sessions[m], info, 7);
                Assert.Equal(7949, info[5].captionID);
                for (int i = 0; i < 7; i++) values[m, i] = Marshal.PtrToStringUni(info[i].value);
            }
            // 208: номер из 9 цифр; 308: технический номер
            Assert.Equal("110000001", values[0, 0]);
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
                Load(type);
                var model = new Ce208Dlmsv1();
                model.CreateTimeSection();
                Assert.InRange((Clock(model.Meter.Time, Odd) - DateTime.Now).TotalSeconds, -3, 3);
                model.Meter.Time.SetDateTime(Odd, set, set);
                Assert.InRange((Clock(model.Meter.Time, Odd) - new DateTime(2026, 1, 15, 10, 20, 30)).TotalSeconds, 0, 2);
                model.Meter.Time.TimeCorrection(Odd, &correction);
                Assert.InRange((Clock(model.Meter.Time, Odd) - new DateTime(2026, 1, 15, 10, 20, 45)).TotalSeconds, 0, 2);
            }
            // TimeIecDlms - всегда по DLMS
            new TimeIecDlms().SetDateTime(Even, set, set);
            Assert.InRange((Clock(new TimeIecDlms(), Even) - new DateTime(2026, 1, 15, 10, 20, 30)).TotalSeconds, 0, 2);
        }

        [Fact]
        public void CommandsWriteTheirValueToTheMeter()
        {
            Load(ProtocolTypes.DLMS);
            var model = new Ce208Dlmsv1();
            model.CreateCommandSection();
            Section commands = model.Meter.GetSection(SectionType.COMMAND);
            byte* bits = stackalloc byte[8] { 1, 0, 1, 1, 1, 0, 1, 0 };
            var value = new COMMAND_VALUE { pValue = bits };

            ((CommandValue)commands.FindItem(3)).ExecuteCommand(Odd, &value);
            ((CommandValue)commands.FindItem(5)).ExecuteCommand(Odd, &value);
            ((CommandValue)commands.FindItem(2)).ExecuteCommand(Odd, &value);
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
            model.Meter.Time.SetDateTime(Even, set, set);
            ((CommandValue)model.Meter.GetSection(SectionType.COMMAND).FindItem(6)).ExecuteCommand(Even, null);

            var write = (JJournal)model.Meter.Journal.GetItem(31);
            uint count;
            var from = new DATETIME { year = 2026, month = 1, day = 15, hour = 10 };
            var to = new DATETIME { year = 2026, month = 1, day = 15, hour = 11 };
            write.GetJournalEvents(Even, 31, from, to, out count, IntPtr.Zero);
            Assert.Equal(1u, count);
            to.hour = 10;
            write.GetJournalEvents(Even, 31, from, to, out count, IntPtr.Zero);
            Assert.Equal(0u, count);

            // SMP: все события, новые первыми, код = код события + источник * 256
            JJournal smp = JJournalsDlmsV1SMP.CreateJournalSmp(50);
            uint index;
            smp.GetJournalEvents40(Even, 56, out count, out index, IntPtr.Zero);
            Assert.Equal(2u, count);
            DATETIME dt;
            var ev = new EVENT_VALUE { name = Buffer(256), value1 = Buffer(256), value2 = Buffer(256) };
            long code;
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
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
                byte* source = stackalloc byte[24];
                byte* heap = (byte*)Marshal.AllocHGlobal(bytes.Length + 1);
                byte* data = bytes.Length < 16 ? source : heap;
                Marshal.Copy(bytes, 0, (IntPtr)data, bytes.Length);
                data[bytes.Length] = 0;
                *(byte**)source = bytes.Length < 16 ? *(byte**)source : heap;
                *(uint*)(source + 16) = (uint)bytes.Length;
                *(uint*)(source + 20) = bytes.Length < 16 ? 15u : (uint)bytes.Length;

                byte* target = stackalloc byte[24];
                std.NativeBlock.CopyFrom((std.NativeBlock*)target, (std.NativeBlock*)source);
                byte* copy = *(uint*)(target + 20) >= 16 ? *(byte**)target : target;
                Assert.Equal(text, Marshal.PtrToStringAnsi((IntPtr)copy));
                Assert.True(bytes.Length < 16 || copy != heap);

                std.NativeBlock.Release((std.NativeBlock*)target);
                Assert.Equal(15u, *(uint*)(target + 20));
                Assert.Equal(0u, *(uint*)(target + 16));
                Marshal.FreeHGlobal((IntPtr)heap);
            }
        }

        [Fact]
        public void SerialNumberKindsFollowTheThreeDigitsBeforeTheLastNine()
        {
            Assert.Equal("123456789", InfoSnumb.GetSnumbPart("0123456789"));
            Assert.Equal("009700000002", InfoSnumb.GetSnumbPart("009700000002"));
            Assert.Equal(Tools.GetCaption(7599), InfoSnumb.GetTechPart("009700000002"));
            Assert.Equal("12345678", InfoSnumb.GetTechPart("12345678"));
            Assert.Equal("0ab3456789", InfoSnumb.GetTechPart("0ab3456789"));
        }

        [Fact]
        public void SmpSecondsAreHoursMinutesSeconds()
        {
            Assert.Equal("1:02:05", Journal_SMP.SecToDT(3725));
            Assert.Equal("25:00:00", Journal_SMP.SecToDT(90000));
        }

        [Fact]
        public void EventListKeepsTheIntervalInclusiveAndNewestFirst()
        {
            var list = new JournalEventList();
            var start = new DateTime(2026, 1, 1);
            var end = new DateTime(2026, 1, 2);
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
            Assert.Equal("CE308", new VARVALUE_CS(FromBytes(9, 7, (byte)'C', (byte)'E', (byte)'3', (byte)'0', (byte)'8', 0, 32), 9).Display());
            var number = new VARVALUE_CS(FromBytes(16, 0xFF, 0xFE), 3);
            Assert.Equal(-2, number.longval);
            Assert.Equal("valType=16", number.Display());
            number.doubleval = 1.5;
            number.isTransf = true;
            Assert.Equal(1.5.ToString(), number.Display());
        }

        static IntPtr FromBytes(params byte[] bytes)
        {
            IntPtr p = Buffer(bytes.Length);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            return p;
        }
    }
}
