/*
 * Exercises SNReader, which loads protocol and link libraries from ProtocolsDir and settings from
 * SettingsDir, lists meter IDs on the network and reads each meter's serial number by whichever
 * protocol the meter answers. Each test gets its own temporary settings folder, which Dispose
 * removes, and NewReader requires Load to succeed before a test goes on. The Exchange timeout and
 * request count are static, so tests set them before building a reader, and one test checks that
 * they persist through scanWRM_dll.dss. Two probe subclasses reach the protected framing and
 * parsing of the IEC and 0x68 exchanges to check frames and check bytes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ClosedXML.Excel;
using ScanWRMNet;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>
    /// SNReader with the link-layer stand-in (stubs/CE831wmrnet) and its simulated network. The exchanges
    /// share static state, so these tests stay in one class and run one after another.
    /// </summary>
    public class ScanWRMNetTests : IDisposable
    {
        /// <summary>
        /// On the simulated network these three IDs behave differently: one answers the IEC
        /// request, one answers the 0x68 frame, and one never answers, as the serial number theory
        /// shows.
        /// </summary>
        private const string IecMeter = "000000021345";
        private const string Frame68Meter = "000011112222";
        private const string SilentMeter = "000000031337";

        /// <summary>
        /// xUnit builds one instance per test, so each test gets a new folder; it may never be
        /// created, hence the existence check in Dispose.
        /// </summary>
        private readonly string settingsDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            if (Directory.Exists(settingsDir))
            {
                Directory.Delete(settingsDir, true);
            }
        }

        private SNReader NewReader()
        {
            SNReader reader = new SNReader();
            // Protocol libraries are looked up next to the assembly holding SNReader, which is the
            // test output folder.
            reader.ProtocolsDir = Path.GetDirectoryName(typeof(SNReader).Assembly.Location);
            reader.SettingsDir = settingsDir;
            // Load reports failure as a non-empty message, so an empty result means loading
            // succeeded.
            Assert.Equal("", reader.Load());
            return reader;
        }

        [Fact]
        public void ScanListsTheMetersOfTheNetwork()
        {
            using (SNReader reader = NewReader())
            {
                Assert.Equal("", reader.GetNetConfig());
                // The scan returns four IDs in this order, including the one that never answers.
                Assert.Equal(new[] { IecMeter, "000000021346", Frame68Meter, SilentMeter },
                    reader.IDs.ConvertAll(info => info.ID));
            }
        }

        [Fact]
        public void WithoutTheLinkLibraryNothingIsScanned()
        {
            SNReader reader = new SNReader();
            // Pointing ProtocolsDir at the empty settings folder leaves the link library unfound,
            // so Load fails and GetNetConfig returns its fixed message instead of scanning.
            reader.ProtocolsDir = settingsDir;
            reader.SettingsDir = settingsDir;
            Assert.NotEqual("", reader.Load());
            Assert.Equal("Не загружена DLL", reader.GetNetConfig());
        }

        [Theory]
        [InlineData(IecMeter, "009217063000123", "OK", "CE303")]
        [InlineData(Frame68Meter, "180412345678", "OK", "CE208")]
        [InlineData(SilentMeter, "", "Cчетчик не отвечает", "")]
        public void SerialNumberIsReadByTheProtocolTheMeterAnswers(string id, string sn, string state, string type)
        {
            // A short timeout of 300 with two requests keeps the silent meter's case brief.
            Exchange.SetSettings(300, 2);
            using (SNReader reader = NewReader())
            {
                IDInfo info = reader.GetSerialNumber(id);
                // A meter that does not answer comes back with an empty number and type and a
                // state message in place of OK.
                Assert.Equal(new[] { sn, state, type }, new[] { info.SN, info.State, info.MeterType });
            }
        }

        [Fact]
        public void StopEndsARunAndTheNextRunWorks()
        {
            // A timeout of 20000 would hold the silent meter well past 5000 ms, so the elapsed
            // check shows that Stop cut the run short.
            Exchange.SetSettings(20000, 1);
            using (SNReader reader = NewReader())
            {
                // A WinForms timer ticks on the thread that created it, so this relies on
                // GetSerialNumber pumping messages while it waits.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 300;
                timer.Tick += delegate { timer.Stop(); reader.Stop(true); };
                timer.Start();
                Stopwatch watch = Stopwatch.StartNew();
                reader.GetSerialNumber(SilentMeter);
                Assert.True(watch.ElapsedMilliseconds < 5000);
                // After Stop(true) even the answering meter yields no number, so the stop stays in
                // force until Stop(false) clears it.
                Assert.Equal("", reader.GetSerialNumber(IecMeter).SN);

                reader.Stop(false);
                Assert.Equal("009217063000123", reader.GetSerialNumber(IecMeter).SN);
            }
        }

        [Fact]
        public void SaveWritesTheRowsWithOrWithoutMetersThatHaveNoNumber()
        {
            string withNumbers = Path.Combine(settingsDir, "sn.xlsx");
            string all = Path.Combine(settingsDir, "all.xlsx");
            using (SNReader reader = NewReader())
            {
                // Rows are added by hand, so Save is checked without a scan.
                reader.IDs.Add(new IDInfo(IecMeter, "009217063000123") { MeterType = "CE303" });
                reader.IDs.Add(new IDInfo(SilentMeter, "") { MeterType = "" });
                reader.Save(withNumbers, false);
                reader.Save(all, true);
            }
            IXLWorksheet sheet = new XLWorkbook(withNumbers).Worksheet(1);
            // Headers sit in row 4 and data starts in row 5; the type column keeps only the digits
            // after CE, so CE303 becomes 303.
            Assert.Equal("Заводской номер", sheet.Cell(4, 2).GetString());
            Assert.Equal(new[] { IecMeter, "009217063000123", "303" },
                new[] { sheet.Cell(5, 1).GetString(), sheet.Cell(5, 2).GetString(), sheet.Cell(5, 3).GetString() });
            // With false the meter that has an empty number is left out and row 6 stays empty;
            // with true that meter fills row 6.
            Assert.True(sheet.Cell(6, 1).IsEmpty());
            Assert.Equal(SilentMeter, new XLWorkbook(all).Worksheet(1).Cell(6, 1).GetString());
        }

        [Fact]
        public void ProtocolSettingsAreSavedAndLoaded()
        {
            using (SNReader reader = NewReader())
            {
                Exchange.SetSettings(1234, 3);
                reader.SaveProtSett();
            }
            // The file holds the timeout and the request count as two text lines.
            Assert.Equal(new[] { "1234", "3" }, File.ReadAllLines(Path.Combine(settingsDir, "scanWRM_dll.dss")));
            Exchange.SetSettings(1, 1);
            // A new reader's Load reads the file back into the static Exchange values, overwriting
            // the 1 and 1 set just before.
            NewReader().Dispose();
            Assert.Equal(new[] { 1234, 3 }, new[] { Exchange.Time, Exchange.Request });

            // A missing second line leaves the request count at its default, 2.
            File.WriteAllText(Path.Combine(settingsDir, "scanWRM_dll.dss"), "700\n");
            NewReader().Dispose();
            Assert.Equal(new[] { 700, 2 }, new[] { Exchange.Time, Exchange.Request });
        }

        [Fact]
        public void LinkProfileGoesThroughTheLinkLibrary()
        {
            // The bytes are read at Load and written back at Dispose, so deleting the file in
            // between shows that it is rewritten from memory with the same four bytes.
            string profile = Path.Combine(settingsDir, "CE831wmrnet_dll.dss");
            byte[] settings = { 7, 2, 0x43, 0x21 };
            Directory.CreateDirectory(settingsDir);
            File.WriteAllBytes(profile, settings);
            SNReader reader = NewReader();
            File.Delete(profile);
            reader.Dispose();
            Assert.Equal(settings, File.ReadAllBytes(profile));
        }

        [Fact]
        public void OnlyIdsOfAtMostTwelveDigitsAreMeters()
        {
            // IsCe208 is private and static, so it is reached by reflection; it accepts twelve
            // digits and rejects thirteen digits or a letter.
            MethodInfo isCe208 = typeof(SNReader).GetMethod("IsCe208", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.True((bool)isCe208.Invoke(null, new object[] { "123456789012" }));
            Assert.False((bool)isCe208.Invoke(null, new object[] { "1234567890123" }));
            Assert.False((bool)isCe208.Invoke(null, new object[] { "12345678901A" }));
        }

        /// <summary>
        /// Frame sets CntReq before building the request; Parse resets CntReq and replaces
        /// receiveBytes so that each call parses only the given answer.
        /// </summary>
        private class MekProbe : MekExchange
        {
            public byte[] Frame(int request)
            {
                CntReq = request;
                return GetSendData();
            }

            public string Parse(byte[] answer)
            {
                CntReq = 0;
                receiveBytes.Clear();
                receiveBytes.AddRange(answer);
                ParseAnswer();
                return GetSN();
            }
        }

        [Fact]
        public void IecRequestCarriesItsBccAndAnAnswerCountsOnlyWithARightOne()
        {
            MekProbe mek = new MekProbe();
            Assert.Equal(new byte[] { 0x2F, 0x3F, 0x21, 0x01, 0x52, 0x31, 0x02, 0x53, 0x4E, 0x55, 0x4D, 0x42, 0x28, 0x29, 0x03, 0x5E },
                mek.Frame(0));
            // The two answers differ only in their last byte, 0x3F against 0x40, so that check
            // byte alone decides between the number and an empty result; a lone 0x15 is also
            // rejected.
            Assert.Equal("42", mek.Parse(new byte[] { 0x02, 0x53, 0x4E, 0x55, 0x4D, 0x42, 0x28, 0x34, 0x32, 0x29, 0x03, 0x3F }));
            Assert.Equal("", mek.Parse(new byte[] { 0x02, 0x53, 0x4E, 0x55, 0x4D, 0x42, 0x28, 0x34, 0x32, 0x29, 0x03, 0x40 }));
            Assert.Equal("", mek.Parse(new byte[] { 0x15 }));
        }

        /// <summary>
        /// Both calls set address first, since the frame and the answer check depend on the meter;
        /// Parse clears SN so that a rejected answer returns nothing.
        /// </summary>
        private class InheProbe : InheExchange
        {
            public byte[] Frame(string meter)
            {
                address = meter;
                return GetSendData();
            }

            public string Parse(string meter, byte[] answer)
            {
                address = meter;
                SN = "";
                receiveBytes.Clear();
                receiveBytes.AddRange(answer);
                ParseAnswer();
                return GetSN();
            }
        }

        [Fact]
        public void Frame68CarriesTheBcdAddressAndItsSum()
        {
            InheProbe inhe = new InheProbe();
            // The six bytes after the first 0x68 are the address digits in pairs, last pair first:
            // 000011112222 gives 22 22 11 11 00 00.
            Assert.Equal(new byte[] { 0x68, 0x22, 0x22, 0x11, 0x11, 0x00, 0x00, 0x68, 0x11, 0x04, 0x35, 0x37, 0x33, 0x37, 0x21, 0x16 },
                inhe.Frame(Frame68Meter));
            byte[] answer = { 0x68, 0x22, 0x22, 0x11, 0x11, 0x00, 0x00, 0x68, 0x91, 0x0A, 0x35, 0x37, 0x33, 0x37,
                0xAB, 0x89, 0x67, 0x45, 0x37, 0x4B, 0x09, 0x16 };
            Assert.Equal("180412345678", inhe.Parse(Frame68Meter, answer));
            // The same answer checked against another address yields nothing, so the reply's
            // address must match.
            Assert.Equal("", inhe.Parse("000011112223", answer));
            // Changing the byte before the closing 0x16 breaks the sum, and the answer is
            // rejected.
            answer[20] = 0x0A;
            Assert.Equal("", inhe.Parse(Frame68Meter, answer));
        }
    }
}
