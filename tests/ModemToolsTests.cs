using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ModemTools;
using Xunit;

// Windows Forms under Mono hangs when windows live on two test threads at once (one test class
// with its window beside another that draws or measures), so the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AdminTools.Tests
{
    /// <summary>
    /// The CE831 radio-modem window (fMain) with the simulated modem behind PortModem (stubs/Ektpo):
    /// each job is started by its button, and the worker's results and messages are awaited.
    /// </summary>
    public class ModemToolsTests : IDisposable
    {
        private readonly CE831Modem modem = new CE831Modem();
        private readonly fMain form;
        private readonly List<string> messages = new List<string>();
        private readonly System.Windows.Forms.Timer boxCloser = new System.Windows.Forms.Timer { Interval = 20 };

        public ModemToolsTests()
        {
            PortModem.Modem = modem;
            fMain.ModemOps = new ModemOperations();
            form = new fMain();
            form.Show();
            // Message boxes are read and closed as they appear.
            boxCloser.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            boxCloser.Start();
            Application.DoEvents();
        }

        public void Dispose()
        {
            boxCloser.Dispose();
            if (!form.IsDisposed)
            {
                form.Close();
            }
        }

        private T Find<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private void Pump(int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Clicks the button and waits until the window is usable again, that is until the worker has
        /// shown its results (and its message).
        /// </summary>
        private void Click(string button)
        {
            Find<Button>(button).PerformClick();
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
                Assert.True(watch.ElapsedMilliseconds < 10000, "the command did not end");
            }
            while (!Find<TabControl>("TC_Main").Enabled || Find<Button>("B_Stop").Enabled);
            Pump(60);
        }

        private static object CallDevice(string method, params object[] args)
        {
            try
            {
                return typeof(Device).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private const string ErrIntro = "В процессе обмена с устройством возникла ошибка.\rОписание ошибки, которое вренуло устройство:\r\r";

        [Fact]
        public void FrequencyAndNetIdAreReadAndWrittenWithinTheFieldsLimits()
        {
            TextBox freq = Find<TextBox>("TB_Freq");
            TextBox netId = Find<TextBox>("TB_NetId");
            Click("B_Read");
            Assert.Equal(new[] { "433920", "1234" }, new[] { freq.Text, netId.Text });

            freq.Text = "433500";
            netId.Text = "70000";
            Assert.Equal("65535", netId.Text);
            KeyPressEventArgs letter = new KeyPressEventArgs('a');
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(freq, new object[] { letter });
            Assert.True(letter.Handled);
            Click("B_Write");
            Assert.Equal(new uint[] { 433500, 65535 }, new[] { modem.Freq, modem.NetId });
            Assert.Empty(messages);
        }

        [Fact]
        public void RatesDelayAndPowerAreWritten()
        {
            Find<ComboBox>("CB_DataRate").SelectedIndex = 4;
            Find<ComboBox>("CB_SerialRate").SelectedIndex = 1;
            Find<ComboBox>("CB_IOdelay").SelectedIndex = 2;
            Click("B_CoomonWrite");
            Assert.Equal(new[] { "MRATE 19200", "RATE 19200", "IODELAY 15" }, modem.Received);

            Find<ComboBox>("CB_PowerVal").SelectedIndex = 1;
            Click("B_SetLowPower");
            Assert.Equal(1u, modem.Power);
            Assert.Empty(messages);
        }

        [Fact]
        public void ModulesAreMovedInBatchesOfEightAfterTheListIsChecked()
        {
            RichTextBox list = Find<RichTextBox>("Rtb_Regnode");
            string[] ids = Enumerable.Range(1, 17).Select(i => (100000 + i).ToString()).ToArray();
            list.Text = string.Join("\n", ids);
            Click("B_RegnodeExecute");
            Assert.Equal(new[] { 8, 8, 1 }, modem.Received.Select(c => c.Split(' ').Length - 1));
            Assert.Equal("REGNODE " + ids[16], modem.Received[2]);

            list.Text = "100001\n\n100002";
            Click("B_RegnodeExecute");
            list.Text = "1234567890123";
            Click("B_RegnodeExecute");
            list.Text = "10000A";
            Click("B_RegnodeExecute");
            Assert.Equal(new[] { "В строке номер 2 указан пустой адрес модуля.",
                "В строке номер 1 указан модуль с адресом из более чем 12 цифр.",
                "В строке номер 1 указан некорректный адрес модуля.\r\nАдрес модуля должен содержать только цифры." }, messages);
            Assert.Equal(3, modem.Received.Count);
        }

        [Fact]
        public void VersionIsReadUntilTheLineGoesQuiet()
        {
            Click("B_Ver");
            Assert.Equal(modem.Version.Replace("\r\n", "\n").TrimEnd('\n'), Find<RichTextBox>("RTB_Ver").Text.Replace("\r\n", "\n").TrimEnd('\n'));
        }

        [Fact]
        public void ModuleParametersAreReadFromFieldsZeroOneAndThree()
        {
            Find<TabControl>("TC_Main").SelectedIndex = 2;
            Pump(50);
            Click("B_ReadModule");
            Assert.Equal(new[] { "433920", "1234", "000000000001" },
                new[] { "TB_ModuleFreq", "TB_ModuleNetId", "TB_ModuleAddr" }.Select(n => Find<TextBox>(n).Text));
        }

        [Fact]
        public void ErrorAnswerIsShownAndTheWindowStaysUsable()
        {
            Find<TextBox>("TB_Freq").Text = "1";
            Find<TextBox>("TB_NetId").Text = "77";
            Click("B_Write");
            Assert.Equal(new[] { ErrIntro + "Неизвестная или некорректная команда" }, messages);
            Assert.Equal(1234u, modem.NetId);

            modem.Building = true;
            Find<RichTextBox>("Rtb_Regnode").Text = "100001";
            Click("B_RegnodeExecute");
            Assert.Equal(ErrIntro + "Сеть занята", messages[1]);

            modem.Building = false;
            Click("B_Read");
            Assert.Equal("433920", Find<TextBox>("TB_Freq").Text);
        }

        [Fact]
        public void StopEndsTheCommandAndClosingTheWindowEndsTheWorker()
        {
            Find<RichTextBox>("Rtb_Regnode").Text = string.Join("\n", Enumerable.Range(1, 40).Select(i => (100000 + i).ToString()));
            Find<Button>("B_RegnodeExecute").PerformClick();
            Pump(100);
            Click("B_Stop");
            Assert.Equal(new[] { ModemTools.Main.CstrStopped }, messages);
            Assert.True(modem.Received.Count < 5);

            modem.Received.Clear();
            Find<Button>("B_RegnodeExecute").PerformClick();
            Pump(100);
            form.Close();
            Pump(600);
            Assert.True(modem.Received.Count < 5);
            Assert.Equal(1, messages.Count);
        }

        [Fact]
        public void AnswersAreMatchedInTheirOrderAndStrippedToTheParameter()
        {
            foreach (var c in new[] {
                new { Line = "TOTAL 12\r\n", Ans = Device.DeviceAns.TOTAL_NODES, Par = "12" },
                new { Line = "OK\r\n", Ans = Device.DeviceAns.OK, Par = "OK\r\n" },
                new { Line = "OK 433920\r\n", Ans = Device.DeviceAns.OK_PAR, Par = "433920" },
                new { Line = "ERR 3\r\n", Ans = Device.DeviceAns.ERR, Par = "3" },
                new { Line = "NO ANS\r\n", Ans = Device.DeviceAns.NO_ANS, Par = "NO ANS\r\n" },
                new { Line = "HELLO\r\n", Ans = Device.DeviceAns.UNKNOWN, Par = "HELLO\r\n" },
                new { Line = "OK 4", Ans = Device.DeviceAns.NOT_FIND, Par = "OK 4" } })
            {
                char[] data = new char[Device.MaxAnsLen];
                c.Line.CopyTo(0, data, 0, c.Line.Length);
                object[] args = { 0, 0, data, c.Line.Length };
                Assert.Equal(c.Ans, CallDevice("CommonCmdParcer", args));
                Assert.Equal(c.Par, new string((char[])args[2], 0, (int)args[3]));
            }
        }

        [Fact]
        public void ErrorCodesGiveTheirMessages()
        {
            string[] expected = { ErrIntro + "Неизвестная или некорректная команда", ErrIntro + "Сеть занята",
                ErrIntro + "Модуль с указанным ID не обнаружен устройством" };
            string unknown = "Устройство вернуло неизвестное или некорретное описание ошибки";
            foreach (var c in new[] { "1", "2", "3", "7", "X", "12" }.Select((code, i) => new { code, msg = i < 3 ? expected[i] : unknown }))
            {
                Exception e = Assert.ThrowsAny<Exception>(() => CallDevice("ErrAnalizing", Device.DeviceAns.ERR, c.code.ToCharArray(), c.code.Length));
                Assert.Equal(c.msg, e.Message);
                Assert.Equal(ModemTools.Main.ControlExceptionSource, e.Source);
            }
            Assert.Equal("Некорректный ответ устройства",
                Assert.ThrowsAny<Exception>(() => CallDevice("ErrAnalizing", Device.DeviceAns.OK, new char[0], 0)).Message);
        }

        [Fact]
        public void HexPairsAreParsedAndMalformedOnesRefused()
        {
            foreach (var c in new[] { new { Text = "00 01 1F FF", Ok = true }, new { Text = "0 01", Ok = false },
                new { Text = "001", Ok = false }, new { Text = "00  01", Ok = false }, new { Text = "", Ok = false } })
            {
                object[] args = { c.Text.ToCharArray(), c.Text.Length, new byte[16], 0 };
                Assert.Equal(c.Ok, CallDevice("ModemDataParcer", args));
                if (c.Ok)
                {
                    Assert.Equal(new byte[] { 0, 1, 31, 255 }, ((byte[])args[2]).Take((int)args[3]));
                }
            }
        }

        [Fact]
        public void StepsCountOnePerCommandAndOnePerBatchOfEightModules()
        {
            ModemOperations ops = new ModemOperations();
            ops.Operations[(int)ModemOpsIndex.FREQ].ExecuteFl = true;
            ops.Operations[(int)ModemOpsIndex.REGNODE].ExecuteFl = true;
            foreach (var c in new[] { new { Ids = 1, Steps = 2 }, new { Ids = 8, Steps = 2 }, new { Ids = 9, Steps = 3 }, new { Ids = 17, Steps = 4 } })
            {
                ops.Operations[(int)ModemOpsIndex.REGNODE].Strs = new string[c.Ids];
                Assert.Equal(c.Steps, Device.GetOpsToExecute(ops));
            }
        }
    }
}
