/*
 * Drives the meter changer form through its own controls. Each xUnit test gets a fresh data folder
 * holding a copy of the settings file, a shown form, and a 50 ms WinForms timer that answers
 * whatever dialogs the form opens. A test selects a concentrator in the device tree and presses
 * read or write. It then checks the grid's row list, the collected message texts, the network
 * model in cGroup, or the last line of audit.log. Reflection reaches non-public members for direct
 * checks of validation and access rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using counterChanger;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>
    /// The meter changer in its AdminTools window, on the network of Settings\AdminTools.xml
    /// and the simulated concentrators of stubs/uspd. The core is static, so these tests stay in
    /// one class and run one after another.
    /// </summary>
    public class CounterChangerTests : IDisposable
    {
        /// <summary>
        /// The form under test; its Changer control holds the tree, grid and buttons that Find
        /// searches.
        /// </summary>
        private readonly CounterChangerForm form;
        /// <summary>
        /// Texts of the message boxes the timer closed, in the order they appeared; tests assert on
        /// their count and contents.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// A WinForms Timer ticks on the UI thread. The modal loop of a dialog opened by a button
        /// click still dispatches its ticks, so the click can be answered while it waits.
        /// </summary>
        private readonly Timer closer = new Timer { Interval = 50 };
        /// <summary>
        /// Index the timer picks in the properties dialog's channel combo box; it stays 0 unless a
        /// test sets it before clicking Settings.
        /// </summary>
        private int channelInDialog;
        /// <summary>
        /// When set, each tick that finds a progress panel clicks its Stop button.
        /// </summary>
        private bool stop;
        /// <summary>
        /// Apply dialogs already clicked. Each dialog stays open across many ticks, so this keeps
        /// it from being pressed more than once.
        /// </summary>
        private readonly HashSet<Form> applied = new HashSet<Form>();

        public CounterChangerTests()
        {
            // Settings and data go to a folder of the test's own.
            cMain.DataDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Tests change and save settings, so they work on a copy and leave the program's own
            // file as it is.
            Directory.CreateDirectory(cMain.DataDir);
            File.Copy(Path.Combine(cMain.ProgramDir, "Settings", "AdminTools.xml"), Path.Combine(cMain.DataDir, "AdminTools.xml"));
            // SettingsDir is pointed at the same folder before LoadSetting, so the copy just made
            // is the one that gets loaded.
            cMain.SettingsDir = cMain.DataDir;
            cMain.LoadSetting();
            form = new CounterChangerForm();
            // The form is shown so that its controls exist; the timer handler skips it by
            // reference when it closes other forms.
            form.Show();
            // Message boxes are read and closed as they appear; the properties dialog takes the
            // channel set for it; Stop is clicked once the progress panel shows, when asked.
            closer.Tick += (sender, e) =>
            {
                // ToList takes a snapshot, because closing forms changes Application.OpenForms
                // while the loop runs.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open is FSetting setting)
                    {
                        ((ComboBox)setting.Controls["cmbCommChan"]).SelectedIndex = channelInDialog;
                        ((Button)setting.Controls["btnOk"]).PerformClick();
                    }
                    else if (open is FApplyCounters apply)
                    {
                        // Clicked from the dialog's own loop, so that these ticks go on during the write.
                        if (applied.Add(apply)) apply.BeginInvoke(new Action(((Button)apply.Controls["btnApply"]).PerformClick));
                    }
                    else if (open != form)
                    {
                        // Any other open form is taken as a message box: its text is recorded,
                        // then it is closed so the call that showed it can return.
                        messages.Add(Text(open));
                        open.Close();
                    }
                }
                // The progress panel is present only while a request runs, so Stop can only be
                // clicked on a tick that falls inside the read.
                var progress = form.Changer.Controls.OfType<UcProgress>().FirstOrDefault();
                if (stop && progress != null) progress.btnStop.PerformClick();
            };
            closer.Start();
        }

        /// <summary>
        /// The text of a message box (Mono's message box form keeps it in a field).
        /// </summary>
        private static string Text(Form box)
        {
            // Joins every non-public string field of the box. A null field joins as an empty
            // string, so the result may hold extra spaces, which the Contains checks allow.
            return string.Join(" ", box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)));
        }

        /// <summary>
        /// Invokes a method by name, public or not, static or instance. When a Type is passed, the
        /// static method is called with a null target.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(target is Type ? null : target, args);
        }

        public void Dispose()
        {
            // The timer is disposed first, so no tick can run against the disposed form. The
            // folder is then deleted with everything the test wrote, audit.log included.
            closer.Dispose();
            form.Dispose();
            if (Directory.Exists(cMain.DataDir)) Directory.Delete(cMain.DataDir, true);
        }

        /// <summary>
        /// Searches every nested control of Changer and takes the first match; a name that is not
        /// found throws IndexOutOfRangeException.
        /// </summary>
        private T Find<T>(string name) where T : Control
        {
            return (T)form.Changer.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Matches captions exactly, first among the top-level object nodes and then among that
        /// object's children. A null device caption selects the object node itself.
        /// </summary>
        private TreeNode Select(string objectCaption, string deviceCaption)
        {
            var tree = Find<TreeView>("trvDevices");
            TreeNode obj = tree.Nodes.Cast<TreeNode>().First(n => n.Text == objectCaption);
            tree.SelectedNode = deviceCaption == null ? obj : obj.Nodes.Cast<TreeNode>().First(n => n.Text == deviceCaption);
            return tree.SelectedNode;
        }

        /// <summary>
        /// The grid's DataSource cast to the row list; it is null when no read has filled it, as
        /// the Stop test expects.
        /// </summary>
        private BindingList<UcCounterChanger.Counters> Rows()
        {
            return (BindingList<UcCounterChanger.Counters>)Find<DevExpress.XtraGrid.GridControl>("dgvCounters").DataSource;
        }

        /// <summary>
        /// Each concentrator kind has its own channel count and its own first row (address, serial,
        /// type); row 10 is an empty channel.
        /// </summary>
        [Theory]
        [InlineData("Подстанция 1", "CE805 v4.1", 32, "10001", "805000412100", "CE102")]
        [InlineData("Подстанция 1", "CE805M v4.5", 16, "20001", "805200456100", "CE102")]
        [InlineData("Подстанция 1", "УСПД 164-01М v4.0b", 24, "30001", "164010040100", "CE102")]
        public void ReadShowsTheConcentratorsMeterTable(string obj, string device, int channels, string address, string serial, string type)
        {
            Select(obj, device);
            Find<Button>("btnReadFromUSPD").PerformClick();
            // No message box means the read completed without an error.
            Assert.Empty(messages);
            var rows = Rows();
            Assert.Equal(channels, rows.Count);
            Assert.Equal(address, rows[0].Cololdaddress);
            Assert.Equal(serial, rows[0].Cololdsn);
            Assert.Equal(type, rows[0].Coltype);
            Assert.Equal("Опрашивается", rows[0].Colstatus);
            Assert.Equal("1", rows[0].Colnum);
            Assert.Equal("", rows[10].Cololdaddress);
            Assert.True(Find<Button>("btnWriteToUSPD").Enabled);
            var grid = Find<DevExpress.XtraGrid.GridControl>("dgvCounters");
            // Only columns 3 and 4 are editable, and they take at most 20 and 16 characters;
            // column 8 is hidden.
            Assert.Equal(new[] { true, true, true, false, false, true, true, true }, grid.Columns.Cast<DataGridViewColumn>().Take(8).Select(c => c.ReadOnly));
            Assert.False(grid.Columns[8].Visible);
            Assert.Equal(20, ((DataGridViewTextBoxColumn)grid.Columns[3]).MaxInputLength);
            Assert.Equal(16, ((DataGridViewTextBoxColumn)grid.Columns[4]).MaxInputLength);
            // A caption written back, as the grid writes the cell it shows, is kept as its index.
            rows[0].Coltype = rows[1].Coltype;
            rows[0].Colstatus = rows[0].Colstatus;
            // Writing the caption back stores the same type index as the row it was taken from,
            // and a status written onto itself keeps its text.
            Assert.Equal(rows[1].ColTypeInt, rows[0].ColTypeInt);
            Assert.Equal("Опрашивается", rows[0].Colstatus);
        }

        [Fact]
        public void TreeListsTheConcentratorsAndSelectionChecksOne()
        {
            var tree = Find<TreeView>("trvDevices");
            // Both objects of the network appear, in the order the settings file lists them.
            Assert.Equal(new[] { "Подстанция 1", "Подстанция 2" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // CE805 v4.0 is in the network, but not a version the tool knows.
            Assert.Equal(new[] { "CE805 v4.1", "CE805M v4.5", "УСПД 164-01М v4.0b", "CE805 v4.1, адрес 7" },
                tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // After selecting one device and then another, only the last one is checked across the
            // whole network, and the active module records object 0 and device 1.
            Select("Подстанция 2", "CE805M v4.6");
            Select("Подстанция 1", "CE805M v4.5");
            Assert.Equal(new[] { "CE805M v4.5" }, cGroup.Network.Objects.SelectMany(o => o.Devices).Where(d => d.Checked).Select(d => d.Caption));
            Assert.Equal(0, cGroup.ActiveModule.ObjectIndex);
            Assert.Equal(1, cGroup.ActiveModule.DeviceIndex);
            Assert.Equal("CE805M", cGroup.ActiveModule.ModuleName);
            // Switching the module takes the protocol and channel of the module's settings.
            form.Changer.ChangeActiveDeviceSetting(cGroup.ActiveModule.ModuleIdx, cGroup.ActiveModule.ModuleIdx);
            Assert.Equal(0, cGroup.ActiveModule.ProtocolID);
            Assert.Equal(0, cGroup.ActiveModule.CommChanID);
            Assert.True(Find<Button>("btnReadFromUSPD").Enabled);
            // With an object node selected there is no device, so reading is disabled.
            Select("Подстанция 1", null);
            Assert.False(Find<Button>("btnReadFromUSPD").Enabled);
        }

        [Fact]
        public void ObjectsAndConcentratorsOfEachKindAreAddedByName()
        {
            var tree = Find<TreeView>("trvDevices");
            var menu = tree.ContextMenuStrip.Items;
            // A name of spaces only and the name of an existing object each show the
            // incorrect-name message. The third object added therefore lands at index 2.
            cGroup.AskName = caption => "  ";
            ((ToolStripMenuItem)menu["cmsItmAddObject"]).PerformClick();
            cGroup.AskName = caption => "Подстанция 2";
            ((ToolStripMenuItem)menu["cmsItmAddObject"]).PerformClick();
            Assert.Equal(2, messages.Count(m => m.Contains(cConst.INCORRECT_NAME_CAP)));
            // AskName receives the default caption, so appending " 3" names the new node after it.
            cGroup.AskName = caption => caption + " 3";
            ((ToolStripMenuItem)menu["cmsItmAddObject"]).PerformClick();
            Assert.Equal("Объект 3", tree.Nodes[2].Text);

            Select("Объект 3", null);
            // Each item of the Add device submenu adds one concentrator kind. The object node is
            // reselected after each click, so every kind is added under the same object.
            foreach (ToolStripMenuItem item in ((ToolStripMenuItem)menu["cmsItmAddDevice"]).DropDownItems)
            {
                item.PerformClick();
                tree.SelectedNode = tree.Nodes[2];
            }
            Assert.Equal(new[] { "CE805 v4.1", "CE805M v4.5", "CE805M v4.6", "УСПД 164-01М v4.0b" }, tree.Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text));

            Select("Объект 3", "CE805M v4.6");
            Find<Button>("btnReadFromUSPD").PerformClick();
            // The two name messages from before are skipped; the read of the new device must add
            // no message of its own.
            Assert.Empty(messages.Skip(2));
            Assert.Equal(16, Rows().Count);
        }

        [Fact]
        public void PropertiesChangeTheChannelAndClosingRestoresIt()
        {
            // Read limits the depth to eight channels, hence eight rows.
            Read("Подстанция 1", "CE805 v4.1");
            Assert.Equal(8, Rows().Count);
            channelInDialog = 1;
            // The dialog picks channel 1. The device's CommChanID takes that value and the grid is
            // emptied.
            Find<Button>("btnSettings").PerformClick();
            Assert.Equal(1, cGroup.Network.Objects[0].Devices[0].CommChanID);
            Assert.Empty(Rows());
            // The channel chosen has no setting: the read fails and says why.
            Find<Button>("btnReadFromUSPD").PerformClick();
            Assert.Contains("Подстанция 1\\CE805 v4.1 - Канал связи не настроен", messages.Single());
            // A second change of the same device: closing still restores the channel from before the first.
            channelInDialog = 0;
            // Back on channel 0 the read works again and fills eight rows.
            Find<Button>("btnSettings").PerformClick();
            Find<Button>("btnReadFromUSPD").PerformClick();
            Assert.Equal(8, Rows().Count);
            form.Close();
            // Closing puts back -1, the channel the device had before the first change in this
            // test.
            Assert.Equal(-1, cGroup.Network.Objects[0].Devices[0].CommChanID);
            // The read saved the network with the dialog's channel; closing saves it back.
            cMain.LoadSetting();
            Assert.Equal(-1, cGroup.Network.Objects[0].Devices[0].CommChanID);
        }

        [Fact]
        public void StopCancelsTheRead()
        {
            Select("Подстанция 1", "CE805 v4.1");
            // Stop is set before the click, so the timer presses Stop on the first tick that finds
            // the progress panel. The read then ends with no rows, no message, the cancel caption
            // as the device error, and Close enabled.
            stop = true;
            Find<Button>("btnReadFromUSPD").PerformClick();
            Assert.Empty(messages);
            Assert.Null(Rows());
            Assert.Equal(cConst.REQ_CANCEL_CAP, cGroup.Network.Objects[0].Devices[0].ErrorDescription);
            Assert.True(form.Controls["btnClose"].Enabled);
        }

        [Fact]
        public void AnExchangeErrorIsShown()
        {
            Select("Подстанция 1", "CE805 v4.1, адрес 7");
            // Exactly one message results, prefixed with the object and device path.
            Find<Button>("btnReadFromUSPD").PerformClick();
            Assert.Single(messages);
            Assert.Contains("Подстанция 1\\CE805 v4.1, адрес 7 - УСПД не отвечает по этому адресу", messages[0]);
        }

        [Fact]
        public void WithoutASelectedDeviceNoRequestIsMade()
        {
            // No device has been selected in this test. ExecuteRequest therefore returns 0, shows
            // the no-device message and leaves the request type at cancel.
            Assert.Equal(0, UcCounterChanger.ExecuteRequest(cConst.REQ_CONNECT, true));
            Assert.Contains(cConst.NO_CHECK_DEVICE, messages.Single());
            Assert.Equal(cConst.REQ_CANCEL, cMain.RequestType);
        }

        [Fact]
        public void ReplacementsNeedATypeAndAnAddressNotInUse()
        {
            Read("Подстанция 1", "CE805 v4.1");
            // Each check copies one row, sets only its new address and passes a one-row list to
            // the private validator, so the grid itself stays untouched.
            Func<int, string, bool> correct = (row, address) =>
            {
                var counter = new UcCounterChanger.Counters(Rows()[row]) { Colnewaddress = address };
                return (bool)Call(form.Changer, "CountersToUploadCorrect", new BindingList<UcCounterChanger.Counters> { counter });
            };
            Assert.True(correct(0, "10101"));
            Assert.True(correct(0, "10001"));   // a meter keeps its own address
            Assert.False(correct(6, "10101"));  // channel 7 has no meter type
            Assert.False(correct(0, "010002")); // channel 2 has this address, leading zeros aside
            // An empty list is rejected too; each of the three rejections shows exactly one
            // message.
            Assert.False((bool)Call(form.Changer, "CountersToUploadCorrect", new BindingList<UcCounterChanger.Counters>()));
            Assert.Equal(3, messages.Count);
        }

        [Fact]
        public void AccessTablesDecideWhoMayDoWhat()
        {
            // Sets the user type on the shared cMain.User before each call, then asks the static
            // CheckActionAccess about an interface, page and action.
            Func<byte, int, int, int, bool> may = (user, interfaceId, pageId, actionId) =>
            {
                cMain.User.Type = user;
                return (bool)Call(typeof(UcCounterChanger), "CheckActionAccess", interfaceId, pageId, actionId);
            };
            Assert.True(may(0, 4, 6, 0));   // a user reads the configuration
            Assert.False(may(0, 4, 6, 1));  // but does not write it
            Assert.False(may(0, 3, 0, 0));  // nor send commands
            Assert.True(may(1, 3, 0, 0));   // an operator does
            Assert.True(may(2, 4, 6, 1));   // an administrator writes the configuration
            Assert.False(may(2, 4, 6, 4));  // but loads no firmware
            Assert.True(may(3, 4, 6, 4));   // the main administrator does
            Assert.False(may(4, 0, 0, 0));  // an unknown user type may do nothing
            Assert.False(may(3, 10, 0, 0)); // nor may anyone an unknown action
            // Interface 5 with page 10001 grants action 4 even to user type 0.
            Assert.True(may(0, 5, 10001, 4));
        }
    
        /// <summary>
        /// Reads the concentrator's first eight channels (the depth set on the control), all that
        /// the tests after the read use.
        /// </summary>
        private void Read(string obj, string device)
        {
            Select(obj, device);
            // The depth is set before the click, so the read stops after eight channels.
            Find<NumericUpDown>("numDepth").Value = 8;
            Find<Button>("btnReadFromUSPD").PerformClick();
        }

        /// <summary>
        /// Each kind writes a channel of its own that no other test reads.
        /// </summary>
        [Theory]
        [InlineData("CE805 v4.1", 4, "CE102")]
        [InlineData("CE805M v4.5", 3, "CE208")]
        [InlineData("УСПД 164-01М v4.0b", 2, "CE303")]
        public void ATypedReplacementIsWrittenAndReadBack(string device, int row, string type)
        {
            Read("Подстанция 1", device);
            var rows = Rows();
            // Prefixes make the new values differ from the old ones; an old address 10001, for
            // example, becomes 410001.
            string address = "4" + rows[row].Cololdaddress, serial = "777" + rows[row].Cololdsn;
            rows[row].Colnewaddress = address;
            rows[row].Colnewsn = serial;
            // A row whose new address is its old one is not written.
            rows[row + 1].Colnewaddress = rows[row + 1].Cololdaddress;
            Find<Button>("btnWriteToUSPD").PerformClick();
            // After the write, the written row shows the new address as its old one and an empty
            // new address, while the unchanged row keeps both values.
            Assert.Contains("Операция замены СЦИ в УСПД произведена", messages.Single());
            Assert.Equal(address, rows[row].Cololdaddress);
            Assert.Equal("", rows[row].Colnewaddress);
            Assert.Equal(rows[row + 1].Cololdaddress, rows[row + 1].Colnewaddress);

            // A second read checks that the concentrator itself holds the new address and serial,
            // and the type given for this device kind.
            Read("Подстанция 1", device);
            Assert.Equal(address, Rows()[row].Cololdaddress);
            Assert.Equal(serial, Rows()[row].Cololdsn);
            Assert.Equal(type, Rows()[row].Coltype);
        }

        [Fact]
        public void ARefusedWriteLeavesTheConcentratorAsItWas()
        {
            Read("Подстанция 1", "УСПД 164-01М v4.0b");
            // The address contains a letter. The first message reports the refused value and the
            // last reports that the operation was not done.
            Rows()[3].Colnewaddress = "30A04";
            Rows()[3].Colnewsn = "1";
            Find<Button>("btnWriteToUSPD").PerformClick();
            Assert.Contains("УСПД отверг значение", messages[0]);
            Assert.Contains("Операция замены СЦИ в УСПД не произведена", messages.Last());
            Read("Подстанция 1", "УСПД 164-01М v4.0b");
            // A fresh read shows row 3 with its original address and serial.
            Assert.Equal("30004", Rows()[3].Cololdaddress);
            Assert.Equal("164010040103", Rows()[3].Cololdsn);
        }

        [Fact]
        public void ARefusedReplacementIsNotWrittenWithTheNextOne()
        {
            Read("Подстанция 1", "CE805 v4.1");
            var rows = Rows();
            string address = rows[3].Cololdaddress, serial = rows[3].Cololdsn;
            // Channel 2 already uses this address once leading zeros are ignored, so the write
            // stops with one "already configured" message.
            rows[3].Colnewaddress = "010002";
            Find<Button>("btnWriteToUSPD").PerformClick();
            Assert.Contains("уже настроен", messages.Single());
            // The refused row's new address is cleared and another row is changed. The follow-up
            // read must still show row 3 with its original values.
            rows[3].Colnewaddress = "";
            rows[5].Colnewaddress = "6" + rows[5].Cololdaddress;
            rows[5].Colnewsn = "666" + rows[5].Cololdsn;
            Find<Button>("btnWriteToUSPD").PerformClick();
            Assert.Contains("Операция замены СЦИ в УСПД произведена", messages.Last());
            Read("Подстанция 1", "CE805 v4.1");
            Assert.Equal(address, Rows()[3].Cololdaddress);
            Assert.Equal(serial, Rows()[3].Cololdsn);
        }

        private string Request(int interfaceId, int actionId)
        {
            // Action 0 of interface 0 runs first, then the requested action, both with page -1.
            Assert.True(UcCounterChanger.ExecuteInterfaceAction(0, -1, 0));
            Assert.True(UcCounterChanger.ExecuteInterfaceAction(interfaceId, -1, actionId));
            // The last audit line is split on tabs. Field 3 is "0" exactly when the exchange
            // status reports no error, and field 2, the request code, is returned.
            string[] audit = File.ReadAllLines(Path.Combine(cMain.DataDir, "audit.log")).Last().Split('\t');
            Assert.Equal(UcCounterChanger.ExchangeStatusNoError, audit[3] == "0");
            return audit[2];
        }

        [Fact]
        public void AlarmsAreAcknowledged()
        {
            Read("Подстанция 2", "CE805M v4.6");
            // Reading over interface 2 reports three alarms. Confirming them logs REQ_COM_EXEC,
            // and a second read finds none.
            Request(2, 0);
            Assert.Equal(3, cMain.Info.AlarmCount);
            Assert.True(form.Changer.Action_Confirm());
            Assert.Equal(cConst.REQ_COM_EXEC.ToString(), File.ReadAllLines(Path.Combine(cMain.DataDir, "audit.log")).Last().Split('\t')[2]);
            Request(2, 0);
            Assert.Equal(0, cMain.Info.AlarmCount);
            Assert.Empty(messages);
        }

        [Fact]
        public void TheEngineAnswersTimeAndInformationAndRefusesTheRest()
        {
            Read("Подстанция 1", "CE805 v4.1");
            // Reading the clock logs request 4, and the device time is expected about 95 seconds
            // behind now, within five seconds.
            Assert.Equal("4", Request(1, 0));
            Assert.InRange((DateTime.Now.AddSeconds(-95) - cMain.DeviceDateTime).TotalSeconds, -5, 5);
            // After action 2 the device time matches the PC clock.
            Assert.Equal("5", Request(1, 2));
            Assert.InRange((DateTime.Now - cMain.DeviceDateTime).TotalSeconds, -5, 5);
            cMain.CorrectionSeconds = 60;
            // With a 60-second correction, action 1 puts the device one minute ahead.
            Assert.Equal("6", Request(1, 1));
            Assert.InRange((DateTime.Now.AddSeconds(60) - cMain.DeviceDateTime).TotalSeconds, -5, 5);
            // Interface 2 fills in the serial, version and meter count.
            Assert.Equal("7", Request(2, 0));
            Assert.Equal("805000412", cMain.Info.SerialNumber);
            Assert.Equal("4.1", cMain.Info.Version);
            Assert.Equal(6, cMain.Info.MeterCount);
            Assert.Empty(messages);

            // Calibration, archives and journals the concentrator does not hold.
            Assert.Equal("16", Request(5, 0));
            Assert.Equal("19", Request(6, 0));
            Assert.Equal("23", Request(7, 0));
            // Unsupported requests leave the exchange status in error, and each shows its own
            // message.
            Assert.False(UcCounterChanger.ExchangeStatusNoError);
            Assert.Equal(3, messages.Count(m => m.Contains("Запрос не поддерживается УСПД")));

            // A user may not set the clock: nothing is sent.
            cMain.User.Type = 0;
            int lines = File.ReadAllLines(Path.Combine(cMain.DataDir, "audit.log")).Length;
            // The refused action returns false and adds no audit line, so nothing was sent.
            Assert.False(UcCounterChanger.ExecuteInterfaceAction(1, -1, 2));
            Assert.Equal(lines, File.ReadAllLines(Path.Combine(cMain.DataDir, "audit.log")).Length);
        }
    }
}
