/*
 * UI-level tests that drive the App form by control name, clicking buttons, checking boxes and
 * typing text, then assert on what a LanPrinter or StubPrinter received, on dialog texts, or on
 * control state. Label tests compare the lines that were sent, state tests compare a label against
 * the exact query bytes, and the refusal tests require that nothing reaches the printer.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PTtestDemo.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: label text, state decoding, mode flags, box rules and refusals.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Splits the captured text on CRLF. A trailing CRLF leaves an empty last entry, which does
        /// no harm because callers only use Contains, Count and StartsWith.
        /// </summary>
        static string[] Sent(LanPrinter printer)
        {
            return printer.Text().Split(new[] { "\r\n" }, System.StringSplitOptions.None);
        }

        /// <summary>
        /// The first argument is a space-separated list of boxes to check, and each remaining
        /// argument must appear as a whole sent line. For example, the third row expects both
        /// "BLINE 2 mm, 0 mm" and "SET CUTTER OFF".
        /// </summary>
        [Theory]
        [InlineData("checkBox_300di", "BOX 0,0,600,300,3", "BOX 8,8,590,290,3")]
        [InlineData("radioButton_continuity", "GAP 0 mm, 0 mm", "SET RIBBON OFF")]
        [InlineData("radioButton_BLINE", "BLINE 2 mm, 0 mm", "SET CUTTER OFF")]
        [InlineData("checkBox_Ribbon checkBox_cut checkBox_Cashbox checkBox_beer", "SET RIBBON ON", "SET CUTTER 1", "\u001Bp0", "BEEP")]
        [InlineData("checkBox_peel", "SET PEEL ON", "SET TEAR OFF")]
        [InlineData("checkBox_tear", "SET TEAR ON", "SET PEEL OFF")]
        public void TestLabelFollowsThePanel(string boxes, params string[] lines)
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                foreach (string box in boxes.Split(' '))
                    app.Check(box);
                app.Click("button22_4");
                string[] sent = Sent(printer);
                Assert.All(lines, line => Assert.Contains(line, sent));
                // Exactly one media line may be sent whatever the panel shows, so GAP and BLINE
                // never appear together.
                Assert.Equal(1, sent.Count(line => line.StartsWith("GAP") || line.StartsWith("BLINE")));
            }
        }

        [Theory]
        [InlineData(0, null)]
        [InlineData(1, "DIRECTION 0,0")]
        [InlineData(2, "DIRECTION 0,1")]
        [InlineData(3, "DIRECTION 1,0")]
        [InlineData(4, "DIRECTION 1,1")]
        public void TestLabelDirection(int index, string line)
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Select("comboBox1_derectio", index);
                app.Click("button22_4");
                // SingleOrDefault yields null when no DIRECTION line was sent, which is what index
                // 0 expects, and it throws if more than one was sent.
                Assert.Equal(line, Sent(printer).SingleOrDefault(sent => sent.StartsWith("DIRECTION")));
            }
        }

        [Fact]
        public void TestLabelRefusesAFractionalSize()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Text("textBox_width", "40.5");
                app.Click("button22_4");
                Assert.Equal(new[] { "标签规格设置不正确！", "Incorrect label specification settings！" }, app.Dialogs);
                // The refusal must happen before any connection is opened, so zero connections
                // proves the bad width was caught first.
                Assert.Equal(0, printer.Connections);
            }
        }

        [Fact]
        public void TearCutAndPeelExcludeEachOther()
        {
            using (App app = new App())
            {
                string[] boxes = { "checkBox_tear", "checkBox_cut", "checkBox_peel" };
                foreach (string box in boxes)
                {
                    app.Check(box);
                    // After each click only the box just checked may stay checked. Checking
                    // "checkBox_cut", for example, must give false, true, false, compared element
                    // by element.
                    Assert.Equal(boxes.Select(other => other == box), boxes.Select(other => app.Get<CheckBox>(other).Checked));
                }
            }
        }

        [Theory]
        [InlineData("checkBox_hex", "textBox_sendtxt")]
        [InlineData("check_sendbox_hex", "textBox_input")]
        public void HexViewRoundTrips(string check, string box)
        {
            using (App app = new App())
            {
                app.Text(box, "Az9");
                app.Check(check);
                // Each character becomes two uppercase hex digits and a space: A is 41, z is 7A, 9
                // is 39.
                Assert.Equal("41 7A 39 ", app.Get<TextBox>(box).Text);
                app.Check(check, false);
                Assert.Equal("Az9", app.Get<TextBox>(box).Text);
                app.Check(check);
                // "4G" is not a whole run of hex pairs, so unchecking must leave the text exactly
                // as typed rather than drop or change it.
                app.Text(box, "4G");
                app.Check(check, false);
                Assert.Equal("4G", app.Get<TextBox>(box).Text);
            }
        }

        [Theory]
        [InlineData(true, 0, "", "正常待机")]
        [InlineData(true, 0, "--cover-open", "开盖")]
        [InlineData(true, 0, "--paper-out", "缺纸")]
        [InlineData(true, 0, "--cover-open --paper-out", "开盖、缺纸")]
        [InlineData(true, 0, "--no-ribbon", "未装碳带")]
        [InlineData(true, 0, "--paused", "暂停打印")]
        [InlineData(true, 0, "--overheated", "打印头过热")]
        [InlineData(true, 0, "--paused --no-ribbon", "未知")]
        [InlineData(false, 0, "", "正常联机")]
        [InlineData(false, 0, "--paper-out", "脱机")]
        [InlineData(false, 0, "--drawer-open", "联机、钱箱打开")]
        [InlineData(false, 0, "--drawer-open --cover-open", "脱机、钱箱打开")]
        [InlineData(false, 1, "", "正常联机")]
        [InlineData(false, 1, "--cover-open", "有纸、开盖")]
        [InlineData(false, 1, "--paper-out", "缺纸、合盖")]
        [InlineData(false, 1, "--paper-out --cover-open", "缺纸、开盖")]
        [InlineData(false, 1, "--cutter-error", "有错误状态")]
        [InlineData(false, 2, "", "无错误状态")]
        [InlineData(false, 2, "--cutter-error", "切刀错误")]
        [InlineData(false, 2, "--overheated", "过热保护")]
        [InlineData(false, 3, "", "查询中")]
        public void StateIsDecodedForEachQuery(bool tspl, int query, string state, string shown)
        {
            using (StubPrinter printer = new StubPrinter(state))
            using (App app = new App())
            {
                if (tspl)
                {
                    app.Select("comboBox1_demo", 1);
                    app.Click("button_mode_tspl_esc");
                }
                app.Select("comboBox_esc", query);
                Label label = app.Get<Label>("label94_printer_state");
                // Presetting the label means each other row must overwrite it. The query-3 row
                // expects this same text, so it asserts that the label is left unchanged.
                label.Text = "查询中";
                app.Click("button51_printer_state");
                app.AwaitStateRead();
                Assert.Equal(shown, label.Text);
                // In TSPL mode every query sends the same three bytes. In ESC mode the last byte
                // is query + 1, so query 2 sends 10 04 03.
                byte[] asked = tspl ? new byte[] { 0x1B, 0x21, 0x3F } : new byte[] { 0x10, 0x04, (byte)(query + 1) };
                // The query must appear twice in a row at the end of the USB bytes. Both sides are
                // compared as space-joined hex so that EndsWith matches whole bytes.
                Assert.EndsWith(string.Join(" ", asked.Concat(asked).Select(b => b.ToString("X2"))),
                    string.Join(" ", printer.Bytes("usb").Select(b => b.ToString("X2"))));
            }
        }

        [Fact]
        public void ModeSwitchesSetPanelsAndFlags()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                GroupBox esc = app.Get<GroupBox>("groupBox_basicfunction"), tspl = app.Get<GroupBox>("tspl_basic_set"), udp = app.Get<GroupBox>("groupBox_udp_setting_fm1");
                Label mode = app.Get<Label>("label86_demo"), state = app.Get<Label>("label94_printer_state");
                // Checks the panels, mode text and flags for the expected mode, then requires the
                // state label to read "未知". It then sets the label to another value so that the
                // next switch has to reset it again.
                void Expect(bool isTspl)
                {
                    Assert.Equal(new[] { !isTspl, isTspl, !isTspl }, new[] { esc.Visible, tspl.Visible, udp.Visible });
                    Assert.Equal(isTspl ? "当前工具模式为：TSPL（条码）" : "当前工具模式为：ESC（票据）", mode.Text);
                    Assert.Equal(new[] { !isTspl, isTspl }, new[] { app.Get<bool>("gb_is_esc"), app.Get<bool>("gb_is_tspl") });
                    Assert.Equal("未知", state.Text);
                    state.Text = "正常联机";
                }
                app.Select("comboBox1_demo", 1);
                app.Click("button_mode_tspl_esc");
                Expect(true);
                app.Select("comboBox1_demo", 0);
                app.Click("button_mode_tspl_esc");
                Expect(false);
                // On this combo, index 0 leads to TSPL and index 1 to ESC, the reverse of
                // comboBox1_demo.
                app.Select("comboBox1_demoo", 0);
                app.Click("button50_1");
                Expect(true);
                app.Select("comboBox1_demoo", 1);
                app.Click("button50_1");
                Expect(false);
                app.Click("button_mode_esc_tspl");
                Assert.Equal(new[] { true, false }, new[] { esc.Visible, tspl.Visible });
                // Unlike the other switches, this button leaves the state label untouched.
                Assert.Equal("正常联机", state.Text);
                string tsplSwitch = "\u001F\u001B\u001F\u00FC\u0001\u0002\u00033";
                // The expected stream follows the five clicks in order. Each byte is cast straight
                // to a char, so the comparison is byte for byte.
                Assert.Equal(string.Join("", tsplSwitch, "SET PRINTER_MODE ESC\r\n", tsplSwitch, "SET PRINTER_MODE ESC\r\n", tsplSwitch),
                    new string(printer.Bytes().Select(b => (char)b).ToArray()));
            }
        }

        [Theory]
        [InlineData("textBox26_pin", "", "button47_1", "请输入内容")]
        [InlineData("textBox26_pin", "123", "button47_1", "请输入4位数字")]
        [InlineData("textBox26_pin", "12a4", "button47_1", "请输入4位数字")]
        [InlineData("textBox_PID", "04B", "button45", "PID请输入4位数字")]
        [InlineData("textBox25_VID", "02020", "button45", "VID请输入4位数字")]
        [InlineData("textBox_PrintLogos", "256", "button22_3", "The vaule cannot over 254.")]
        public void SettingsRefuseBadEntries(string box, string text, string button, string message)
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                // Valid PID and VID values are entered first, so each row fails only on the box it
                // names, even when that box is one of these two.
                app.Text("textBox_PID", "04B8");
                app.Text("textBox25_VID", "0202");
                app.Text(box, text);
                app.Click(button);
                Assert.Equal(new[] { message }, app.Dialogs);
                // Every refused entry must send no bytes at all, not just show a message.
                Assert.Empty(printer.Bytes());
            }
        }
    }
}
