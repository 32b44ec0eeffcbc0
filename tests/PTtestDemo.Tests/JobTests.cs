using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace PTtestDemo.Tests
{
    /// <summary>
    /// One test a job of the main window, each started from the control that a person uses.
    /// </summary>
    public class JobTests
    {
        static readonly Encoding Gb2312 = Encoding.GetEncoding("GB2312");

        [Fact]
        public void StartsInEscMode()
        {
            using (App app = new App())
            {
                Assert.Equal(new Point(18, 199), app.Get<GroupBox>("groupBox_function_select").Location);
                Assert.Equal(new Point(119, 199), app.Get<GroupBox>("groupBox_basicfunction").Location);
                Assert.True(app.Get<GroupBox>("groupBox_basicfunction").Visible);
                Assert.True(app.Get<GroupBox>("groupBox_udp_setting_fm1").Visible);
                Assert.False(app.Get<GroupBox>("tspl_basic_set").Visible);
            }
        }

        [Fact]
        public void TicketMenuShowsTheEscPanels()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Select("comboBox1_demo", 1);
                app.Click("button_mode_tspl_esc");
                app.Get<Label>("label94_printer_state").Text = "正常待机";
                app.Get<ToolStripMenuItem>("票据机ToolStripMenuItem").PerformClick();
                Assert.True(app.Get<GroupBox>("groupBox_basicfunction").Visible);
                Assert.False(app.Get<GroupBox>("tspl_basic_set").Visible);
                Assert.True(app.Get<GroupBox>("groupBox_udp_setting_fm1").Visible);
                Assert.Equal("当前工具模式为：ESC（票据）", app.Get<Label>("label86_demo").Text);
                Assert.Equal("未知", app.Get<Label>("label94_printer_state").Text);
            }
        }

        [Fact]
        public void UnsupportedMenusOpenTheDialog()
        {
            using (App app = new App())
            {
                foreach (string item in new[] { "cPCLToolStripMenuItem", "zPLToolStripMenuItem", "ToolStripMenuItem_eng", "ToolStripMenuItem_chn" })
                    app.Get<ToolStripMenuItem>(item).PerformClick();
                Assert.Equal(new[] { "unsurppot", "unsurppot", "unsurppot", "unsurppot" }, app.Dialogs);
            }
        }

        [Fact]
        public void PrintTestLabelOverLan()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Click("button22_4");
                string text = printer.Text();
                Assert.StartsWith("SIZE 50 mm, 25 mm\r\nGAP 2 mm, 0 mm\r\nSPEED 4\r\nDENSITY 8\r\n", text);
                Assert.Contains("BOX 0,0,400,200,3\r\n", text);
                Assert.EndsWith("PRINT 1,1\r\n", text);
            }
        }

        [Fact]
        public void PrintTestLabelOverUsb()
        {
            using (StubPrinter printer = new StubPrinter())
            using (App app = new App())
            {
                app.Click("button22_4");
                Assert.True(App.Until(() => Gb2312.GetString(printer.Bytes("usb")).EndsWith("PRINT 1,1\r\n")));
                string text = Gb2312.GetString(printer.Bytes("usb"));
                Assert.StartsWith("SIZE 50 mm, 25 mm\r\n", text);
                Assert.EndsWith("PRINT 1,1\r\n", text);
            }
        }

        [Fact]
        public void PaperAndModeAreSent()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Check("radioButton_BLINE");
                app.Check("checkBox_peel");
                app.Click("button_Test_area_set");
                Assert.Equal("SIZE 80 mm ,  80 mm\nBLINE  2 mm , 0 mm\nCLS\nSET PEEL ON\n", printer.Text());
            }
        }

        [Fact]
        public void TemplateLabelsCountFromTheirBoxes()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Text("textBox24_1", "1");
                app.Text("textBox25_2", "2");
                app.Text("textBox24_3", "3");
                app.Click("button52");
                app.Click("button53");
                app.Click("button54_1");
                string text = printer.Text();
                Assert.Equal(6, printer.Connections);
                foreach (string count in new[] { "[1/1]", "[1/2]", "[2/2]", "[1/3]", "[2/3]", "[3/3]" })
                    Assert.Contains(count, text);
                Assert.Contains("拿铁咖啡", text);
            }
        }

        [Fact]
        public void TemplatePresetsFillTheCounts()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                foreach (var preset in new[] { ("button51_3", "2 6 8"), ("button55", "3 5 7"), ("button56_1", "4 5 5") })
                {
                    app.Click(preset.Item1);
                    Assert.Equal(preset.Item2, string.Join(" ", new[] { "textBox24_1", "textBox25_2", "textBox24_3" }.Select(box => app.Get<TextBox>(box).Text)));
                }
                app.Click("button51_2");
                Assert.Empty(printer.Bytes());
            }
        }

        [Fact]
        public void BitmapIsPrintedAndReprintedOverUsb()
        {
            using (StubPrinter printer = new StubPrinter())
            using (App app = new App())
            {
                app.Click("button26_1");
                app.File = App.MadeBitmap();
                app.Click("button25_1");
                Assert.Equal(10, app.Get<PictureBox>("tspl_pictureBox").Image.Width);
                byte[] job = Gb2312.GetBytes("CLS\nSIZE 6 mm,4 mm\nBITMAP 24,20,2,8,0,")
                    .Concat(new byte[] { 0x7F, 0xFF }).Concat(Enumerable.Repeat((byte)0xFF, 14))
                    .Concat(Gb2312.GetBytes("PRINT 1\n")).ToArray();
                Assert.True(App.Until(() => printer.Bytes("usb").Length == 2 * job.Length));
                Assert.Equal(job.Concat(job), printer.Bytes("usb"));
                app.Click("button26_1");
                Assert.True(App.Until(() => printer.Bytes("usb").Length == 3 * job.Length));
                Assert.Equal(job.Concat(job).Concat(job), printer.Bytes("usb"));
            }
        }

        [Theory]
        [InlineData("button_Cashbox_test", "", "1B 70 30 FF FF")]
        [InlineData("button_test_speed", "comboBox_speed_select=9", "53 50 45 45 44 20 31 30 0A")]
        [InlineData("button_test_speed", "comboBox_speed_select=2", "53 50 45 45 44 20 33 0A")]
        [InlineData("button_test_density", "comboBox_density_select=14", "44 45 4E 53 49 54 59 20 31 35 0A")]
        [InlineData("button_test_density", "comboBox_density_select=2", "44 45 4E 53 49 54 59 20 33 0A")]
        [InlineData("button_beer_test", "", "42 45 45 50 0A")]
        [InlineData("button_selftest", "", "53 45 4C 46 54 45 53 54 0D 0A")]
        [InlineData("button22_2", "", "53 45 4C 46 54 45 53 54 0A")]
        [InlineData("button_sensor_sensitive", "comboBox__sensor_sensitivity_select=1", "1F 1B 1F 5E 11 22 33 31 32 33 88")]
        [InlineData("button_line_fade", "comboBox__line_fade=1", "1F 1B 1F 7D 14 14 16 16 17 17 22")]
        [InlineData("button_Wristband_sensitivity", "comboBox__Wristband_sensitivity=1", "1F 1B 1F 5E 11 22 33 31 32 33 66")]
        [InlineData("button_First_test", "comboBox__First_test=1", "1F 1B 1F 7F 11 12 13 14 15 16 78")]
        [InlineData("button_prevent_Sticky_paper", "comboBox__prevent_Sticky_paper=1", "1F 1B 1F 7E 15 15 14 14 13 13 0D")]
        [InlineData("button_dip_set", "", "1F 1B 1F A1 10 11 12 13 14 15 15")]
        [InlineData("button_dip_set", "ck_beer ck_cut ck_ribbon_ ck_sensor ck_power_on_correct ck_miandan radioButton_115200", "1F 1B 1F A1 10 11 12 13 14 15 EA")]
        [InlineData("button_dip_set", "ck_cut radioButton_38400", "1F 1B 1F A1 10 11 12 13 14 15 57")]
        [InlineData("button_dip_set", "radioButton_19200", "1F 1B 1F A1 10 11 12 13 14 15 95")]
        [InlineData("button30_2", "radioButton_300dot comboBox_gap_pianyi=\"3 comboBox_bline_py=\"2", "1F 1B 1F 73 02 03 04 07 08 09 24 18")]
        [InlineData("button30_2", "comboBox_gap_pianyi=\"40 comboBox_bline_py=\"1", "1F 1B 1F 73 02 03 04 07 08 09 40 08")]
        [InlineData("button31", "comboBox8=0 textBox23=\"5", "1F 1B 1F 7E 15 15 14 14 13 13 01 05")]
        [InlineData("button31", "comboBox8=1", "1F 1B 1F 7E 15 15 14 14 13 13 00 00")]
        [InlineData("button34_2", "comboBox7=1", "1F 1B 1F A0 56 57 58 45 46 47 84")]
        [InlineData("button39_1", "comboBox4=1", "1F 1B 1F 9C 11 12 13 01 02 03 55")]
        [InlineData("button36_1", "comboBox_heibiao=5", "1F 1B 1F 60 05 06 07 08 09 09 05")]
        [InlineData("button35_3", "textBox_namee=\"P58", "1F 1B 1F A4 11 12 13 88 77 66 50 35 38")]
        [InlineData("button45", "textBox_PID=\"04B8 textBox25_VID=\"0202", "1F 1B 1F 5F 02 03 04 07 08 09 04 B8 02 02")]
        [InlineData("button47_1", "textBox26_pin=\"1234", "1F 1B 1F B1 02 03 04 31 32 33 34")]
        [InlineData("button46_1", "comboBox2_usb=1", "1F 1B 1F 23 33 0A")]
        [InlineData("button51", "comboBox_reprint=1 comboBox2_printcount=0", "1F 1B 1F EA 03 04 03 55 FF")]
        [InlineData("button51", "comboBox_reprint=2 comboBox2_printcount=1", "1F 1B 1F EA 03 04 03 33 55")]
        [InlineData("button51_1", "comboBox1_derection=3", "1F 1B 1F E9 07 08 07 44")]
        public void SettingSendsItsCommand(string button, string setup, string expected)
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                foreach (string step in setup.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = step.Split('=');
                    if (parts.Length == 1) app.Check(parts[0]);
                    else if (parts[1].StartsWith("\"")) app.Text(parts[0], parts[1].Substring(1));
                    else app.Select(parts[0], int.Parse(parts[1]));
                }
                app.Click(button);
                Assert.Equal(expected, string.Join(" ", printer.Bytes().Select(b => b.ToString("X2"))));
                Assert.Null(app.Get<System.Net.Sockets.Socket>("lanSocket"));
            }
        }

        [Fact]
        public void TimedSendSendsEachCopy()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Text("textBox_sendtxt", "票");
                app.Text("textBox_dinshi", "50");
                app.Text("textBox_count1", "3");
                app.Click("button27_1");
                Assert.True(App.Until(() => printer.Connections == 3));
                App.Pump(300);
                Assert.Equal("票票票", printer.Text());
                Assert.False(app.Get<Timer>("timer1").Enabled);
            }
        }

        [Fact]
        public void TimedSendBoxLoadsAndClears()
        {
            using (App app = new App())
            {
                app.File = App.TempFile(Encoding.UTF8.GetBytes("AB\nCD\n"));
                app.Click("button_openfile1");
                Assert.Equal("AB\r\nCD\r\n", app.Get<TextBox>("textBox_sendtxt").Text);
                Assert.Equal(app.File, app.Get<Label>("label98").Text);
                Assert.Equal("文件名：" + Path.GetFileName(app.File), app.Get<Label>("label_filename1").Text);
                app.Click("button28_1");
                Assert.Equal(" ", app.Get<TextBox>("textBox_sendtxt").Text);
            }
        }

        [Fact]
        public void SendBoxLoadsAFile()
        {
            using (App app = new App())
            {
                app.File = App.TempFile(Encoding.UTF8.GetBytes("12\n34\n"));
                app.Click("button_open_file");
                Assert.Equal("12\r\n34\r\n", app.Get<TextBox>("textBox_input").Text);
                Assert.Equal("文件名：" + Path.GetFileName(app.File), app.Get<Label>("filename").Text);
            }
        }

        [Fact]
        public void ChosenFileIsSentUnchanged()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                byte[] content = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
                app.File = App.TempFile(content, ".bin");
                app.Click("button_openfile");
                Assert.Equal("文件路径:" + app.File, app.Get<Label>("label_filepath").Text);
                Assert.Equal("", app.Get<TextBox>("textBox_input").Text);
                app.Click("button_send_file");
                Assert.Equal(content, printer.Bytes());
            }
        }

        [Fact]
        public void ContinuousSendCounts()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Text("textBox_input", "AB");
                app.Check("check_sendbox_hex");
                app.Click("button_begin_count");
                Assert.Equal("正在计数", app.Get<Button>("button_begin_count").Text);
                Assert.True(App.Until(() => app.Get<Label>("label_countNUM").Text == "2"));
                app.Click("button_end_count");
                Assert.Equal("0", app.Get<Label>("label_countNUM").Text);
                Assert.Equal("开始计数(&B)", app.Get<Button>("button_begin_count").Text);
                Assert.StartsWith("ABAB", printer.Text());
            }
        }

        [Fact]
        public void NvLogoSendsItsColumns()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.File = App.MadeBitmap();
                app.Click("button22_3");
                Assert.Equal(10, app.Get<PictureBox>("pictureBox_NVLogo").Image.Width);
                byte[] expected = new byte[] { 0x1C, 0x71, 0x01, 0x02, 0x00, 0x01, 0x00, 0x80 }.Concat(new byte[15]).ToArray();
                Assert.Equal(expected, printer.Bytes());
            }
        }

        [Fact]
        public void ClearBoxClearsItsCaption()
        {
            using (App app = new App())
            {
                app.Click("button_clear_box");
                Assert.Equal("", app.Get<Button>("button_clear_box").Text);
            }
        }

        [Fact]
        public void SearchListsTheStandIn()
        {
            using (StubPrinter printer = new StubPrinter("--mac AA:BB:CC:DD:EE:FF --netmask 255.255.255.0"))
            using (App app = new App())
            {
                app.Get<ListBox>("listBox_searchip_fm1").Items.Add("old");
                app.Click("button19_1");
                Assert.Equal(new object[] { "127.0.0.1 AA:BB:CC:DD:EE:FF 255.255.255.0 127.0.0.1" }, app.Get<ListBox>("listBox_searchip_fm1").Items.Cast<object>());
                Assert.Equal("udp\t53 45 41 52 43 48 20 50 52 49 4E 54 45 52 0D 0A\tSEARCH PRINTER\\r\\n", printer.Lines("udp").Single());
            }
        }

        [Fact]
        public void WifiFieldsFollowTheMode()
        {
            using (App app = new App())
            {
                string[] wifi = { "label_wifiname", "textBox_wifiname", "label_DHCP", "comboBox_DHCP", "label_wifipassword", "textBox_wifipassword" };
                string[] fixedIp = { "label_distribut_ip", "textBox_distribut_ip", "label_gateway", "textBox_gateway", "label_mask", "textBox_mask", "label_dns", "textBox_dns" };
                app.Check("radioButton_at");
                Assert.All(wifi.Concat(fixedIp), name => Assert.False(app.Get<Control>(name).Enabled));
                app.Select("comboBox_DHCP", 1);
                app.Check("radioButton_at_sta");
                Assert.All(wifi.Concat(fixedIp), name => Assert.True(app.Get<Control>(name).Enabled));
                app.Select("comboBox_DHCP", 0);
                Assert.All(wifi, name => Assert.True(app.Get<Control>(name).Enabled));
                Assert.All(fixedIp, name => Assert.False(app.Get<Control>(name).Enabled));
            }
        }
    }
}
