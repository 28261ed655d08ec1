/*
 * Drives the radio-modem window end to end from xUnit, with a simulated modem behind it. Each test
 * builds a fresh window wired to that modem through static hooks. It clicks a button or a menu
 * item and pumps the Windows Forms message loop until the worker ends. It then checks the window's
 * controls, the commands the modem received and the texts of the message boxes. A forms timer
 * started in the constructor answers each message box as it opens, and it can drive or close other
 * modal dialogs. Other tests call private static helpers of Device through reflection, or build
 * and answer meter packets with the meter classes and simulated meters.
 */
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
        /// <summary>
        /// The simulated modem. Tests read the commands it logged in Received and its Freq, NetId,
        /// Power and Nodes, and set Version or Building to change how it answers.
        /// </summary>
        private readonly CE831Modem modem = new CE831Modem();
        private readonly fMain form;
        /// <summary>
        /// Text of each message box the timer answered, in the order they appeared. Tests that
        /// expect no error assert that this list is empty.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// A forms timer, so Tick only runs on this thread while the message loop is pumped. At 20
        /// ms per tick, 250 ticks is about five seconds of pumping.
        /// </summary>
        private readonly System.Windows.Forms.Timer boxCloser = new System.Windows.Forms.Timer { Interval = 20 };

        /// <summary>
        /// What to do with a dialog window (not a message box) when it appears.
        /// </summary>
        private Action<Form> onDialog;

        /// <summary>
        /// The hooks are static, so each test's constructor overwrites what the previous test left.
        /// NodesInPack of 2 gives the two-node pages that the node-table test checks command by
        /// command.
        /// </summary>
        public ModemToolsTests()
        {
            PortModem.Modem = modem;
            fMain.ModemOps = new ModemOperations();
            fMain.Settings = new ModemTools.Settings { NodesInPack = 2 };
            form = new fMain();
            // The window is shown because Button.PerformClick only clicks when the button can be
            // selected, which needs it to be visible and enabled.
            form.Show();
            // Message boxes are read and answered (Yes where they ask) as they appear; then a dialog
            // window gets onDialog, and one that stays open for seconds is closed.
            int dialogTicks = 0;
            boxCloser.Tick += delegate
            {
                List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                // Message boxes are recognised by the runtime class name MessageBoxForm, and their
                // text and buttons are read from its private fields.
                Form box = open.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box != null)
                {
                    messages.Add((string)Field(box, "msgbox_text"));
                    MessageBoxButtons buttons = (MessageBoxButtons)Field(box, "msgbox_buttons");
                    // Setting DialogResult on a modal form closes it. Yes is the answer when the
                    // box offers Yes, otherwise OK.
                    box.DialogResult = buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
                    // At most one message box is handled per tick, and dialogs are only looked at
                    // on a tick with no box open.
                    return;
                }
                // Any other visible modal form counts as a dialog, for example a settings window
                // or a save-file window.
                Form dialog = open.FirstOrDefault(f => f.Modal && f.Visible && f.GetType().Name != "MessageBoxForm");
                if (dialog == null)
                {
                    // The counter only grows while some dialog stays open, so each new dialog gets
                    // its own five-second allowance.
                    dialogTicks = 0;
                }
                else if (++dialogTicks > 250)
                {
                    // A dialog that onDialog leaves open, or that no test handles, is closed so
                    // that the test cannot block.
                    dialog.Close();
                }
                else if (dialogTicks % 10 == 5 && onDialog != null)
                {
                    // Outside this handler, so that a message box the dialog opens meets the next tick.
                    Action<Form> act = onDialog;
                    // act holds the current onDialog for the queued call. The call comes on ticks
                    // 5, 15, 25 and so on, so it repeats every tenth tick while the dialog stays
                    // open.
                    dialog.BeginInvoke(new MethodInvoker(() => act(dialog)));
                }
            };
            boxCloser.Start();
            // Lets the newly shown window process its pending messages before the test starts
            // clicking.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The timer stops before the window closes, so it no longer touches forms. One test
            // closes the window itself, which is why IsDisposed is checked.
            boxCloser.Dispose();
            if (!form.IsDisposed)
            {
                form.Close();
            }
        }

        /// <summary>
        /// GetField with NonPublic does not return private fields declared on a base class, so each
        /// type up the chain is asked in turn. Returns null if none of them has the field.
        /// </summary>
        private static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                {
                    return f.GetValue(o);
                }
            }
            return null;
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches every nested control. Single throws when the name is missing or appears
            // more than once.
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Keeps the message loop running for the given time, so timer ticks, BeginInvoke calls and
        /// the worker's results reach the window.
        /// </summary>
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
            WaitEnd();
        }

        /// <summary>
        /// Clicks the item of the network table's bar menu with this caption and waits as Click does.
        /// </summary>
        private void ClickItem(string caption)
        {
            // Switches to the second tab, where the network table and its menu live, and pumps
            // briefly so the switch takes effect before the item is looked up.
            Find<TabControl>("TC_Main").SelectedIndex = 1;
            Pump(30);
            // Looks through all tool-strip items of the whole window. First throws if no item has
            // this caption.
            AllItems(form).First(i => i.Text == caption).PerformClick();
            WaitEnd();
        }

        private void WaitEnd()
        {
            // The job counts as ended once the tab control is enabled again and the Stop button is
            // disabled. After 20 s of waiting, the assertion fails the test.
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
                Assert.True(watch.ElapsedMilliseconds < 20000, "the command did not end");
            }
            while (!Find<TabControl>("TC_Main").Enabled || Find<Button>("B_Stop").Enabled);
            // The extra pumping gives the worker's last updates and any message box time to arrive
            // and be answered.
            Pump(60);
        }

        private static IEnumerable<ToolStripItem> AllItems(Control control)
        {
            // Takes the items of this control if it is a ToolStrip, then does the same for each
            // child control, recursively.
            IEnumerable<ToolStripItem> items = control is ToolStrip strip ? Items(strip.Items) : Enumerable.Empty<ToolStripItem>();
            return items.Concat(control.Controls.Cast<Control>().SelectMany(AllItems));
        }

        private static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            // Lists each item followed by all of its drop-down items, depth first.
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripMenuItem m ? Items(m.DropDownItems) : Enumerable.Empty<ToolStripItem>()));
        }

        private DataGridView Grid
        {
            // The grid is reached through the static rfNetTable of ucNetTable, not through the
            // form's controls.
            get { return ucNetTable.rfNetTable.Grid_NetTable; }
        }

        private string[] Column(string name)
        {
            // Convert.ToString turns an empty cell into "", which is why the expected columns use
            // "" for rows nothing was written to.
            return Grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToArray();
        }

        private void Select(params int[] rows)
        {
            Grid.ClearSelection();
            foreach (int r in rows)
            {
                Grid.Rows[r].Selected = true;
            }
        }

        /// <summary>
        /// Calls a private static method of Device by name. Reflection writes ref and out results
        /// back into args, and the tests read them from there. The TargetInvocationException is
        /// unwrapped so the assertions see the exception the method threw.
        /// </summary>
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

        /// <summary>
        /// The opening text of every error message built from a device's ERR answer. Tests append
        /// the text for the specific error code.
        /// </summary>
        private const string ErrIntro = "В процессе обмена с устройством возникла ошибка.\rОписание ошибки, которое вренуло устройство:\r\r";

        [Fact]
        public void FrequencyAndNetIdAreReadAndWrittenWithinTheFieldsLimits()
        {
            TextBox freq = Find<TextBox>("TB_Freq");
            TextBox netId = Find<TextBox>("TB_NetId");
            Click("B_Read");
            // Both values come from the simulated modem's state.
            Assert.Equal(new[] { "433920", "1234" }, new[] { freq.Text, netId.Text });

            freq.Text = "433500";
            netId.Text = "70000";
            // A network id above 65535 is capped to 65535 as soon as the text is set.
            Assert.Equal("65535", netId.Text);
            KeyPressEventArgs letter = new KeyPressEventArgs('a');
            // OnKeyPress is protected, so it is invoked through reflection. A letter typed into
            // the frequency box must be marked Handled, which means it is refused.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(freq, new object[] { letter });
            Assert.True(letter.Handled);
            Click("B_Write");
            Assert.Equal(new uint[] { 433500, 65535 }, new[] { modem.Freq, modem.NetId });
            Assert.Empty(messages);
        }

        [Fact]
        public void RatesDelayAndPowerAreWritten()
        {
            // The asserted commands show what these list positions stand for: 19200 for data rate
            // 4, 19200 for serial rate 1, and 15 for delay 2.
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
            // Seventeen twelve-digit ids, 180412345661 through 180412345677.
            string[] ids = Enumerable.Range(1, 17).Select(i => (180412345660 + i).ToString()).ToArray();
            list.Text = string.Join("\n", ids);
            Click("B_RegnodeExecute");
            // The number of ids in a command is its word count minus one. Seventeen ids give
            // batches of 8, 8 and 1, and the third command carries the seventeenth id.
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
            // The version text is compared without regard to line-ending style or trailing
            // newlines.
            Assert.Equal(modem.Version.Replace("\r\n", "\n").TrimEnd('\n'), Find<RichTextBox>("RTB_Ver").Text.Replace("\r\n", "\n").TrimEnd('\n'));

            // NO ANS is reported as no answer, not shown as the version.
            modem.Version = "NO ANS\r\n";
            Click("B_Ver");
            Assert.Equal(new[] { NoAnswer }, messages);
            Assert.Equal("", Find<RichTextBox>("RTB_Ver").Text);
        }

        [Fact]
        public void ModuleParametersAreReadFromFieldsZeroOneAndThree()
        {
            // Opens the third tab, where the single-module fields are.
            Find<TabControl>("TC_Main").SelectedIndex = 2;
            Pump(50);
            Click("B_ReadModule");
            Assert.Equal(new[] { "433920", "1234", "000000000001" },
                new[] { "TB_ModuleFreq", "TB_ModuleNetId", "TB_ModuleAddr" }.Select(n => Find<TextBox>(n).Text));
        }

        [Fact]
        public void ErrorAnswerIsShownAndTheWindowStaysUsable()
        {
            // The simulated modem refuses frequency 1 with error 1. NetId stays 1234, so the
            // refused frequency write keeps the NetId write from reaching the modem.
            Find<TextBox>("TB_Freq").Text = "1";
            Find<TextBox>("TB_NetId").Text = "77";
            Click("B_Write");
            Assert.Equal(new[] { ErrIntro + "Неизвестная или некорректная команда" }, messages);
            Assert.Equal(1234u, modem.NetId);

            // While Building is set, the simulated modem answers the module move with error 2.
            modem.Building = true;
            Find<RichTextBox>("Rtb_Regnode").Text = "100001";
            Click("B_RegnodeExecute");
            Assert.Equal(ErrIntro + "Сеть занята", messages[1]);

            modem.Building = false;
            // A plain read after the two errors still works, which shows the window was left
            // usable.
            Click("B_Read");
            Assert.Equal("433920", Find<TextBox>("TB_Freq").Text);
        }

        [Fact]
        public void StopEndsTheCommandAndClosingTheWindowEndsTheWorker()
        {
            // Forty ids make five batches of eight. Stopping after 100 ms must leave fewer than
            // five commands sent.
            Find<RichTextBox>("Rtb_Regnode").Text = string.Join("\n", Enumerable.Range(1, 40).Select(i => (100000 + i).ToString()));
            Find<Button>("B_RegnodeExecute").PerformClick();
            Pump(100);
            Click("B_Stop");
            Assert.Equal(new[] { ModemTools.Main.CstrStopped }, messages);
            Assert.True(modem.Received.Count < 5);

            modem.Received.Clear();
            Find<Button>("B_RegnodeExecute").PerformClick();
            Pump(100);
            // Closing the window mid-job must end the worker too. It sends no more batches and
            // raises no second message box.
            form.Close();
            Pump(600);
            Assert.True(modem.Received.Count < 5);
            Assert.Equal(1, messages.Count);
        }

        [Fact]
        public void AnswersAreMatchedInTheirOrderAndStrippedToTheParameter()
        {
            // A complete line is matched to its answer kind. TOTAL, OK with a parameter, and ERR
            // are cut down to their parameter. Other answers keep the whole line, and a line
            // without CR LF counts as not found.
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
                // The third and fourth arguments are passed by reference. After the call they hold
                // the parameter text and its length.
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
            // Codes 1 to 3 have their own messages. The codes 7, X and 12 all get the
            // unknown-error text.
            foreach (var c in new[] { "1", "2", "3", "7", "X", "12" }.Select((code, i) => new { code, msg = i < 3 ? expected[i] : unknown }))
            {
                Exception e = Assert.ThrowsAny<Exception>(() => CallDevice("ErrAnalizing", Device.DeviceAns.ERR, c.code.ToCharArray(), c.code.Length));
                Assert.Equal(c.msg, e.Message);
                // The exception's Source marks it as a device control error.
                Assert.Equal(ModemTools.Main.ControlExceptionSource, e.Source);
            }
            // Analysing an answer that is not ERR gives the incorrect-answer message.
            Assert.Equal("Некорректный ответ устройства",
                Assert.ThrowsAny<Exception>(() => CallDevice("ErrAnalizing", Device.DeviceAns.OK, new char[0], 0)).Message);
        }

        [Fact]
        public void HexPairsAreParsedAndMalformedOnesRefused()
        {
            // Bytes are two hex digits each, separated by single spaces. A one-digit byte, three
            // digits run together, a double space, and empty text are all refused.
            foreach (var c in new[] { new { Text = "00 01 1F FF", Ok = true }, new { Text = "0 01", Ok = false },
                new { Text = "001", Ok = false }, new { Text = "00  01", Ok = false }, new { Text = "", Ok = false } })
            {
                object[] args = { c.Text.ToCharArray(), c.Text.Length, new byte[16], 0 };
                Assert.Equal(c.Ok, CallDevice("ModemDataParcer", args));
                if (c.Ok)
                {
                    // The fourth argument returns the number of bytes parsed: 00 01 1F FF gives 0,
                    // 1, 31 and 255.
                    Assert.Equal(new byte[] { 0, 1, 31, 255 }, ((byte[])args[2]).Take((int)args[3]));
                }
            }
        }

        [Fact]
        public void StepsCountOnePerCommandAndOnePerBatchOfEightModules()
        {
            // Frequency adds one step, and the module move adds one step per batch of up to eight
            // ids. So 1 id gives 1+1 = 2 steps, 8 gives 2, 9 gives 1+2 = 3, and 17 gives 1+3 = 4.
            ModemOperations ops = new ModemOperations();
            ops.Operations[(int)ModemOpsIndex.FREQ].ExecuteFl = true;
            ops.Operations[(int)ModemOpsIndex.REGNODE].ExecuteFl = true;
            foreach (var c in new[] { new { Ids = 1, Steps = 2 }, new { Ids = 8, Steps = 2 }, new { Ids = 9, Steps = 3 }, new { Ids = 17, Steps = 4 } })
            {
                ops.Operations[(int)ModemOpsIndex.REGNODE].Strs = new string[c.Ids];
                Assert.Equal(c.Steps, Device.GetOpsToExecute(ops));
            }
        }

        /// <summary>
        /// The module ids the simulated network reports, in the order the table lists them.
        /// </summary>
        private static readonly string[] Ids = { "000000101001", "000000101002", "000000101003", "000000101004", "000000101005", "000000101006" };
        private const string NoAnswer = "Нет ответа от конечного устройства";

        private void ReadNodes()
        {
            ClickItem("Считать узлы сети");
            Assert.Equal(Ids, Column("ModuleId"));
        }

        [Fact]
        public void NodeTableIsReadPageByPageWithoutTheRepeatedLines()
        {
            ReadNodes();
            // Each pair of nodes shares a routing level.
            Assert.Equal(new[] { "1", "1", "2", "2", "3", "3" }, Column("RoutingLevel"));
            Assert.Equal(Enumerable.Repeat("433920", 6), Column("Frequency"));
            Assert.Equal(Enumerable.Repeat("1234", 6), Column("Net"));
            // Pages of two: each next page starts with the last node of the one before; the last
            // page holds only that node.
            Assert.Equal(new[] { "RDFREQ", "RDNETID", "RDNODE", "RDNODE 0 2" }.Concat(Ids.Skip(1).Select(id => "RDNODE " + id + " 2")),
                modem.Received);
            Assert.Empty(messages);
        }

        [Fact]
        public void AllNodesAreDeleted()
        {
            ReadNodes();
            // Deleting empties both the table and the modem's node list, and a fresh read finds
            // nothing.
            ClickItem("Удалить все узлы сети");
            Assert.Empty(Column("ModuleId"));
            Assert.Empty(modem.Nodes);
            ClickItem("Считать узлы сети");
            Assert.Empty(Column("ModuleId"));
        }

        [Fact]
        public void LinkTestOfTheSelectedNodesGoesOnPastAFailedOne()
        {
            ReadNodes();
            // The private test-bytes editor of the table control is set through its EditValue
            // property. Its values are limited: 0 becomes 1, 500 becomes 180, and text that is not
            // a number becomes 1.
            object testBytes = typeof(ucNetTable).GetField("Bei_TestBytesN", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ucNetTable.rfNetTable);
            PropertyInfo value = testBytes.GetType().GetProperty("EditValue");
            value.SetValue(testBytes, "0");
            Assert.Equal(1, fMain.Settings.TestBytesN);
            value.SetValue(testBytes, "500");
            Assert.Equal(180, fMain.Settings.TestBytesN);
            value.SetValue(testBytes, "5a");
            Assert.Equal(1, fMain.Settings.TestBytesN);
            value.SetValue(testBytes, "16");
            // Rows 1, 2, 3 and 5 are selected. Row 2 returns wrong data and row 5 does not answer,
            // yet row 3 after the failure is still tested. Unselected rows stay empty.
            Select(1, 2, 3, 5);
            ClickItem("Тест связи");
            Assert.Equal(new[] { "", "OK", "Поступили некорректные данные при тестировании связи с узлом", "OK", "", NoAnswer },
                Column("CommunicationTest"));
            // The first TST command goes to the node in row 1 and asks for 16 bytes, the last
            // value set.
            Assert.Equal("TST 000000101002 16", modem.Received.First(c => c.StartsWith("TST")));
        }

        [Fact]
        public void RoutesOfTheSelectedNodesFillTheirRows()
        {
            ReadNodes();
            // Routes are filled in only for the selected rows 0 and 4. Each route starts at
            // 000000000001 and lists every hop.
            Select(0, 4);
            ClickItem("Определить маршруты выделенных узлов");
            Assert.Equal(new[] { "000000000001 > 000000101001", "", "", "", "000000000001 > 000000101001 > 000000101003 > 000000101005", "" },
                Column("MeterRote"));
        }

        [Fact]
        public void PlugAndPlayFindsEachMeterByTheProtocolItAnswers()
        {
            // Plug and Play on the whole network fills in the node ids without a separate read.
            // Rows 2 and 5 answer no protocol and keep empty meter fields.
            ClickItem("Выполнить Plug And Play всей сети");
            Assert.Equal(Ids, Column("ModuleId"));
            Assert.Equal(new[] { "СЕ303", "СЕ208", "", "СЕ208", "СЕ301", "" }, Column("MeterType"));
            Assert.Equal(new[] { "21345", "000000101002", "", "000000101004", "21346", "" }, Column("MeterAddress"));
            Assert.Equal(new[] { "009217063000123", "180412345678", "", "180498765432", "009217063000456", "" }, Column("MeterFucNum"));
            Assert.Equal(new[] { "OK", "OK", NoAnswer, "OK", "OK", NoAnswer }, Column("CommunicationTest"));
            Assert.Empty(messages);
        }

        [Fact]
        public void PlugAndPlaySettingsChooseTheProtocolsAndWhatIsRead()
        {
            ReadNodes();
            // The dialog handler clears the Mak protocol and the meter-address reading, then
            // confirms with OK.
            onDialog = dialog =>
            {
                ((CheckBox)dialog.Controls["ChB_Mak"]).Checked = false;
                ((CheckBox)dialog.Controls["ChB_ReadMeterAddress"]).Checked = false;
                ((Button)dialog.Controls["B_Ok"]).PerformClick();
            };
            ClickItem("Параметры Plug And Play");
            // With Mak cleared, DLP is the only protocol left.
            Assert.Equal(new[] { PNP_METERS_PROTOCOLS.DLP }, fMain.Settings.PnpExecutePars.Protocols.ToArray());
            Assert.False(fMain.Settings.PnpExecutePars.ReadMeterAddress);

            modem.Received.Clear();
            Select(0, 1);
            ClickItem("Выполнить Plug And Play для выбранных узлов");
            Assert.Equal(new[] { "", "СЕ208", "", "", "", "" }, Column("MeterType"));
            Assert.Equal(new[] { "", "180412345678", "", "", "", "" }, Column("MeterFucNum"));
            Assert.Equal(new[] { NoAnswer, "OK", "", "", "", "" }, Column("CommunicationTest"));
            Assert.Empty(Column("MeterAddress").Where(a => a != ""));
            // DLP alone, without the address: the type read to the first module goes unanswered and
            // ends it; the second meter gets the type and the number read.
            Assert.Equal(3, modem.Received.Count(c => c.StartsWith("CMD")));
        }

        [Fact]
        public void TableIsExportedToExcel()
        {
            ClickItem("Выполнить Plug And Play всей сети");
            // A unique temporary path, deleted in the finally block whether or not the checks
            // pass.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            onDialog = dialog =>
            {
                // The visible modal form keeps the save dialog in its private owner field. The
                // file name is typed into that dialog's name box, and its save button is clicked.
                object saveDialog = Field(dialog, "owner");
                ((ComboBox)Field(saveDialog, "fileNameComboBox")).Text = file;
                ((Button)Field(saveDialog, "openSaveButton")).PerformClick();
            };
            ClickItem("Экспорт в Excel (*xlsx)");
            try
            {
                ClosedXML.Excel.IXLWorksheet sheet = new ClosedXML.Excel.XLWorkbook(file).Worksheet(1);
                Assert.Equal("Адрес модуля", sheet.Cell(1, 2).GetString());
                // Row 3 holds the second node, 000000101002, which is a CE208.
                Assert.Equal(new[] { "000000101002", "180412345678", "000000101002", "СЕ208", "OK" },
                    new[] { 2, 4, 5, 6, 10 }.Select(c => sheet.Cell(3, c).GetString()));
                // The header row plus the six node rows end at row 7.
                Assert.Equal(7, sheet.LastRowUsed().RowNumber());
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void LinkTestReplyMustCountFromZeroToItsLength()
        {
            foreach (var c in new[] { new { Data = new byte[] { 0, 1, 2 }, Len = 3, Ok = true }, new { Data = new byte[] { 0, 1, 2 }, Len = 4, Ok = false },
                new { Data = new byte[] { 0, 2, 1 }, Len = 3, Ok = false } })
            {
                // The reply must hold bytes counting 0, 1, 2 up to the expected length. A shorter
                // reply, or bytes out of order, is refused.
                Assert.Equal(c.Ok, CallDevice("TestDataCheck", c.Data, c.Data.Length, c.Len));
            }
            // Only the first three bytes are formatted, as upper-case hex pairs separated by
            // spaces.
            Assert.Equal("0A FF 00", CallDevice("FormMeterDataPack", new byte[] { 0x0A, 0xFF, 0x00, 0x33 }, 3));
        }

        [Fact]
        public void DlpPackerFramesTheBcdAddressAndChecksTheAnswer()
        {
            MeterTools.CE208 ce208 = new MeterTools.CE208("000011112222");
            byte[] pack = new byte[255];
            int len = 0;
            ce208.GetPack(MeterTools.COMMAND.READ_FACTORY_NUM, ref pack, ref len);
            // The twelve-digit address is packed two digits per byte with the lowest byte first,
            // between two 0x68 bytes. The checksum is the low byte of the sum of every byte from
            // the first 0x68 to the last data byte: that sum is 0x221, giving 0x21. The frame
            // closes with 0x16.
            Assert.Equal(new byte[] { 0x68, 0x22, 0x22, 0x11, 0x11, 0x00, 0x00, 0x68, 0x11, 0x04, 0x35, 0x37, 0x33, 0x37, 0x21, 0x16 }, pack.Take(len));

            MeterTools.MeterData data = new MeterTools.MeterData();
            byte[] answer = new SimDlpMeter("000011112222", "180412345678", null).Answer(pack.Take(len).ToArray());
            ce208.InPacketPrc(answer, answer.Length, ref data);
            Assert.Equal("180412345678", data.FacNumber);

            // Changing the checksum byte must cause the answer to be refused.
            answer[answer.Length - 2]++;
            Assert.Equal("Некорректный ответ от счётчика", Assert.ThrowsAny<Exception>(() => ce208.InPacketPrc(answer, answer.Length, ref data)).Message);
            ce208.GetPack(MeterTools.COMMAND.READ_METER_TYPE, ref pack, ref len);
            // This simulated meter has no type, so its answer to the type request is refused.
            answer = new SimDlpMeter("000011112222", "180412345678", null).Answer(pack.Take(len).ToArray());
            Assert.Equal("Некорректный ответ от счётчика", Assert.ThrowsAny<Exception>(() => ce208.InPacketPrc(answer, answer.Length, ref data)).Message);
        }

        [Fact]
        public void IecPackerSendsEvenParityAndChecksParityNakBccAndType()
        {
            MeterTools.Mak mak = new MeterTools.Mak("000000101001");
            byte[] pack = new byte[255];
            int len = 0;
            mak.GetPack(MeterTools.COMMAND.READ_FACTORY_NUM, ref pack, ref len);
            // With bit 7 removed, the request matches the plain IEC request for SNUMB.
            Assert.Equal(ScanWRMNet.MekExchange.IecRequest("SNUMB"), pack.Take(len).Select(b => (byte)(b & 0x7F)));
            // Bit 7 carries even parity, so every byte has an even number of set bits.
            Assert.All(pack.Take(len), b => Assert.Equal(0, Enumerable.Range(0, 8).Sum(i => (b >> i) & 1) % 2));

            SimIecMeter meter = new SimIecMeter("CE999", "009217063000123", "21345");
            MeterTools.MeterData data = new MeterTools.MeterData();
            byte[] answer = meter.Answer(pack.Take(len).ToArray());
            mak.InPacketPrc(answer, answer.Length, ref data);
            Assert.Equal("009217063000123", data.FacNumber);

            Func<byte[], string> error = a => Assert.ThrowsAny<Exception>(() => mak.InPacketPrc(a, a.Length, ref data)).Message;
            byte[] bad = (byte[])answer.Clone();
            // Flipping one bit breaks the parity. Flipping a second bit restores even parity, but
            // the content is now wrong, so the factory-number check rejects it.
            bad[3] ^= 0x01;
            Assert.Equal("В ответе счётчика обнаружена ошибка при проверке бита чётности.", error(bad));
            bad[3] ^= 0x02;
            Assert.Equal("Некорректный ответ МЭК-счётчика при чтении заводского номера.", error(bad));
            // A corrupted request makes the simulated meter answer NAK.
            pack[2] ^= 0x03;
            Assert.Equal("МЭК-счётчик вернул NACK.", error(meter.Answer(pack.Take(len).ToArray())));

            mak.GetPack(MeterTools.COMMAND.OPEN_SESSION, ref pack, ref len);
            // The meter reports type CE999, which the session answer check does not accept.
            Assert.Equal("Неизвестный(неподдерживаемый) тип МЭК-счётчика.", error(meter.Answer(pack.Take(len).ToArray())));
            mak.GetPack(MeterTools.COMMAND.SET_RATE, ref pack, ref len);
            answer = meter.Answer(pack.Take(len).ToArray());
            // The answer to SET_RATE carries the meter address, 21345.
            mak.InPacketPrc(answer, answer.Length, ref data);
            Assert.Equal("21345", data.Addr);
        }
    }
}
