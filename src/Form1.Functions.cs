/*
 * Handles the form's printer-settings buttons. Most handlers build a fixed command as bytes, open
 * the chosen port with Connect_Printer, send it through SendData_Printer and close again with
 * Close_Printer, so each of those clicks uses its own short connection. The counting buttons
 * instead leave the connection open for the SetContinueTest worker until button_end_count_Click
 * aborts the worker and closes the port. The bitmap buttons turn an image into a 1-bit raster and
 * send it over USB, and keep it in SendBmpData, sendWidth and sendHeight so that button26_Click_1
 * can print it again. The remaining handlers enable or disable the Wi-Fi and static-address
 * fields, switch the send box between text and hex, and load files for sending.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using System.Threading;
using System.Web;



namespace PTtestDemo
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Sends an 11-byte command whose last byte depends on the selection. The printer is closed
        /// with no selection too.
        /// </summary>
        private void button_sensor_sensitive_Click(object sender, EventArgs e)
        {
            if (Connect_Printer())
            {
                // Index 0 and index 1 send the same bytes except the last one, 0x44 against 0x88.
                // The same two commands appear as sendbox0 and sendbox2 in
                // button_Wristband_sensitivity_Click.
                if(comboBox__sensor_sensitivity_select.SelectedIndex==0)//笔试小票
                {
                   byte[] data = new byte[]{0x1f,0x1b,0x1f,0x5E,0x11,0x22,0x33,0x31,0x32,0x33,0x44};
                   SendData_Printer(data);
                   // After this close, the final Close_Printer below finds the LAN and serial
                   // handles already set to null by Interlocked.Exchange and skips them.
                   Close_Printer();
                }
                if (comboBox__sensor_sensitivity_select.SelectedIndex == 1)//静电圆
                {
                    byte[] data = new byte[] { 0x1f, 0x1b, 0x1f, 0x5E, 0x11, 0x22, 0x33, 0x31, 0x32, 0x33, 0x88 };
                    SendData_Printer(data);
                    Close_Printer();
                }
                Close_Printer();
            }
        }

        /// <summary>
        /// Same shape as button_sensor_sensitive_Click: one 11-byte command whose last byte is 0x44
        /// for index 0 and 0x22 for index 1. Any other index connects and closes without sending
        /// anything.
        /// </summary>
        private void button_line_fade_Click(object sender, EventArgs e)
        {
            if(Connect_Printer())
            {
                if (comboBox__line_fade.SelectedIndex == 0)//笔试小票
                {
                    byte[] data = new byte[] { 0x1f,0x1b,0x1f,0x7D,0x14,0x14,0x16,0x16,0x17,0x17,0x44 };
                    SendData_Printer(data);
                    Close_Printer();
                }
                if(comboBox__line_fade.SelectedIndex == 1)//静电圆
                {
                    byte[] data = new byte[] { 0x1f, 0x1b, 0x1f, 0x7D, 0x14, 0x14, 0x16, 0x16, 0x17, 0x17, 0x22 };
                    SendData_Printer(data);
                    Close_Printer();
                }
                Close_Printer();
            }
        }


        private void button_Test_area_set_Click(object sender, EventArgs e)
        {
            // sendbox_gap and sendbox_continuity differ in a single byte of their second line,
            // while sendbox_bline has a longer second line. All three share the same first line
            // and the same last four bytes.
            byte[] sendbox_gap = new byte[] { 0x53, 0x49, 0x5a, 0x45, 0x20, 0x38, 0x30, 0x20, 0x6d, 0x6d, 0x20, 0x2c, 0x20, 0x20, 0x38, 0x30, 0x20, 0x6d, 0x6d, 0x0a,
                                                    0x47, 0x41, 0x50, 0x20, 0x32, 0x20, 0x6d, 0x6d, 0x20, 0x2c, 0x20, 0x30, 0x20, 0x6d, 0x6d, 0x0a,
                                                    0x43, 0x4c, 0x53, 0x0a};
            byte[] sendbox_continuity = new byte[] { 0x53, 0x49, 0x5a, 0x45, 0x20, 0x38, 0x30, 0x20, 0x6d, 0x6d, 0x20, 0x2c, 0x20, 0x20, 0x38, 0x30, 0x20, 0x6d, 0x6d, 0x0a,
                                                    0x47, 0x41, 0x50, 0x20, 0x30, 0x20, 0x6d, 0x6d, 0x20, 0x2c, 0x20, 0x30, 0x20, 0x6d, 0x6d, 0x0a,
                                                    0x43, 0x4c, 0x53, 0x0a};
            byte[] sendbox_bline = new byte[] { 0x53, 0x49, 0x5a, 0x45, 0x20, 0x38, 0x30, 0x20, 0x6d, 0x6d, 0x20, 0x2c, 0x20, 0x20, 0x38, 0x30, 0x20, 0x6d, 0x6d, 0x0a,
                                                    0x42, 0x4c, 0x49, 0x4e, 0x45, 0x20, 0x20, 0x32, 0x20, 0x6d, 0x6d, 0x20, 0x2c, 0x20, 0x30, 0x20, 0x6d, 0x6d, 0x0a,
                                                    0x43, 0x4c, 0x53, 0x0a};
            // Each of the four option commands is one line ending in 0x0a, and at most one of them
            // is sent, because Send_data2 holds a single command.
            byte[] sendbox_tear = new byte[] {0x53,0x45,0x54,0x20,0x54,0x45,0x41,0x52,0x20,0x4f,0x4e,0x0a};
            byte[] sendbox_cut = new byte[] { 0x53,0x45,0x54,0x20,0x43,0x55,0x54,0x54,0x45,0x52,0x20,0x42,0x41,0x54,0x43,0x48,0x0a};
            byte[] sendbox_peel = new byte[] { 0x53,0x45,0x54,0x20,0x50,0x45,0x45,0x4c,0x20,0x4f,0x4e,0x0a };
            byte[] sendbox_Ribbon = new byte[] { 0x53,0x45,0x54,0x20,0x52,0x49,0x42,0x42,0x4f,0x4e,0x20,0x4f,0x4e,0x0a };
            // An empty array marks a slot with nothing chosen. When no paper type or no option is
            // checked, SendData_Printer is handed zero bytes for that slot.
            byte[] Send_data1 = new byte[] { };
            byte[] Send_data2 = new byte[] { };
            byte[] Send_data3 = new byte[] { };
            if (Connect_Printer())
            {
                // If more than one paper-type control is checked, the later test wins, so BLINE
                // outranks GAP, which outranks continuity.
                if(radioButton_continuity.Checked)
                    Send_data1 = sendbox_continuity;//连续纸 
                if (radioButton_GAP.Checked)
                    Send_data1 = sendbox_gap;//间隙纸
                if (radioButton_BLINE.Checked)
                    Send_data1 = sendbox_bline;//黑标纸
                // Tear, cut and peel clear each other through their CheckedChanged handlers.
                // Ribbon is outside that rule and, because it is tested last, it replaces
                // whichever of the three was picked.
                if (checkBox_tear.Checked)
                    Send_data2 = sendbox_tear;//撕纸功能
                if (checkBox_cut.Checked)
                    Send_data2 = sendbox_cut;//切纸功能
                if (checkBox_peel.Checked)
                    Send_data2 = sendbox_peel;//剥纸功能

                if (checkBox_Ribbon.Checked)
                    Send_data2 = sendbox_Ribbon;//碳带节能功能

                // The paper type goes first, then the option, then Send_data3, all over one
                // connection that is closed afterwards.
                SendData_Printer(Send_data1);
                SendData_Printer(Send_data2);
                SendData_Printer(Send_data3);
                Close_Printer();
            }
        }

        private void radioButton_continuity_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void checkBox_tear_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the other two boxes fires their own CheckedChanged handlers, which do
            // nothing because those boxes are then unchecked, so the chain stops after one step.
            // Together with the two handlers below, a click keeps at most one of tear, cut and
            // peel checked.
            if (checkBox_tear.Checked)
            {
                checkBox_cut.Checked = false;
                checkBox_peel.Checked = false;
            }
        }

        private void checkBox_cut_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_cut.Checked)
            {
                checkBox_tear.Checked = false;
                checkBox_peel.Checked = false;
            }
        }

        private void checkBox_peel_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_peel.Checked)
            {
                checkBox_tear.Checked = false;
                checkBox_cut.Checked = false;
            }
        }

        private void button_test_speed_Click(object sender, EventArgs e)
        {
            // The speed digit sits in byte 6. Index n from 0 to 8 writes 0x31 + n, so index 4
            // gives 0x35. Index 9 swaps in sendbox10, which is one byte longer.
            byte[] sendbox= new byte[] { 0x53,0x50,0x45,0x45,0x44,0x20,0x31,0x0a };
            byte[] sendbox10 = new byte[] { 0x53, 0x50, 0x45, 0x45, 0x44, 0x20, 0x31, 0x30, 0x0a };

            // With no selection (index -1), or any index outside the cases, the switch does
            // nothing and byte 6 keeps 0x31, so the same command as index 0 is sent.
            switch (comboBox_speed_select.SelectedIndex)
            { 
                case 0:
                    sendbox[6] = 0x31;
                    break;
                case 1:
                    sendbox[6] = 0x32;
                    break;
                case 2:
                    sendbox[6] = 0x33;
                    break;
                case 3:
                    sendbox[6] = 0x34;
                    break;
                case 4:
                    sendbox[6] = 0x35;
                    break;
                case 5:
                    sendbox[6] = 0x36;
                    break;
                case 6:
                    sendbox[6] = 0x37;
                    break;
                case 7:
                    sendbox[6] = 0x38;
                    break;
                case 8:
                    sendbox[6] = 0x39;
                    break;
                case 9:
                    sendbox = sendbox10;
                    break;

            }
            // The command is built before connecting, so a failed connection just drops it after
            // Connect_Printer shows its message.
            if (Connect_Printer())
            {
                SendData_Printer(sendbox);
                Close_Printer();
            }
        }

        private void comboBox_density_select_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Byte 8 carries the density. Selections 0 to 8 leave byte 9 empty, and the newline then
        /// takes its place, while 9 to 14 fill both bytes 8 and 9.
        /// </summary>
        private void button_test_density_Click(object sender, EventArgs e)
        {
            // Byte 9 starts as 0x00, which marks that only a two-digit density fills it. Byte 10
            // is the newline for that two-digit case.
            byte[] sendbox = new byte[] { 0x44,0x45,0x4e,0x53,0x49,0x54,0x59,0x20,0x31,0x00,0x0a };
            // Index n from 0 to 8 writes 0x31 + n into byte 8. Indexes 9 to 14 write 0x31 into
            // byte 8 and 0x30 + (n - 9) into byte 9. With no selection, byte 8 keeps 0x31, as for
            // index 0.
            switch(comboBox_density_select.SelectedIndex)
            {
                case 0:
                    sendbox[8] = 0x31;
                    break;
                case 1:
                    sendbox[8] = 0x32;
                    break;
                case 2:
                    sendbox[8] = 0x33;
                    break;
                case 3:
                    sendbox[8] = 0x34;
                    break;
                case 4:
                    sendbox[8] = 0x35;
                    break;
                case 5:
                    sendbox[8] = 0x36;
                    break;
                case 6:
                    sendbox[8] = 0x37;
                    break;
                case 7:
                    sendbox[8] = 0x38;
                    break;
                case 8:
                    sendbox[8] = 0x39;
                    break;
                case 9:
                    sendbox[8] = 0x31;
                    sendbox[9] = 0x30;
                    break;
                case 10:
                    sendbox[8] = 0x31;
                    sendbox[9] = 0x31;
                    break;
                case 11:
                    sendbox[8] = 0x31;
                    sendbox[9] = 0x32;
                    break;
                case 12:
                    sendbox[8] = 0x31;
                    sendbox[9] = 0x33;
                    break;
                case 13:
                    sendbox[8] = 0x31;
                    sendbox[9] = 0x34;
                    break;
                case 14:
                    sendbox[8] = 0x31;
                    sendbox[9] = 0x35;
                    break;
            }
            // Worked example: index 3 leaves byte 9 at 0x00, so it becomes 0x0a and Array.Resize
            // cuts the array to 10 bytes, dropping the old newline at index 10. Index 12 puts 0x33
            // into byte 9, and all 11 bytes are sent.
            if (sendbox[9] == 0x00)
            {
                sendbox[9] = 0x0a;
                Array.Resize(ref sendbox, 10);
            }
            if (Connect_Printer())
            {
                SendData_Printer(sendbox);
                Close_Printer();
            }
        }

        private void button_beer_test_Click(object sender, EventArgs e)
        {
            if(Connect_Printer())
            {
                // A fixed 5-byte command ending in a newline, sent over a connection opened only
                // for it.
                byte[] sendbox = new byte[] { 0x42, 0x45, 0x45, 0x50, 0x0a };
                SendData_Printer(sendbox);
                Close_Printer();
            }
        }

        private void button_selftest_Click(object sender, EventArgs e)
        {
            if(Connect_Printer())
            {
                // Ends in 0x0D 0x0A. button22_Click_2 sends the same bytes without the 0x0D.
                byte[] sendata = new byte[] { 0x53,0x45,0x4C,0x46,0x54,0x45,0x53,0x54,0x0D,0x0A };
                SendData_Printer(sendata);
                Close_Printer();
            }
        }

        /// <summary>
        /// The three commands differ only in their last byte. Any index other than 0 to 2 sends
        /// nothing.
        /// </summary>
        private void button_Wristband_sensitivity_Click(object sender, EventArgs e)
        {
            // sendbox0 and sendbox2 are the same bytes that button_sensor_sensitive_Click sends
            // for its indexes 0 and 1.
            byte[] sendbox0 = new byte[] { 0x1f,0x1b,0x1f,0x5E,0x11,0x22,0x33,0x31,0x32,0x33,0x44 };//比色纸
            byte[] sendbox1 = new byte[] { 0x1f,0x1b,0x1f,0x5E,0x11,0x22,0x33,0x31,0x32,0x33,0x66 };//非比色纸
            byte[] sendbox2 = new byte[] { 0x1f, 0x1b, 0x1f, 0x5E, 0x11, 0x22, 0x33, 0x31, 0x32, 0x33, 0x88 };//标签
            if (Connect_Printer())
            {
                if(comboBox__Wristband_sensitivity.SelectedIndex==0)
                {
                    SendData_Printer(sendbox0);
                    Close_Printer();
                }
                if(comboBox__Wristband_sensitivity.SelectedIndex==1)
                {
                    SendData_Printer(sendbox1);
                    Close_Printer();
                }
                if(comboBox__Wristband_sensitivity.SelectedIndex==2)
                {
                    SendData_Printer(sendbox2);
                    Close_Printer();
                }
                // After a match, this close finds the LAN and serial handles already cleared. With
                // no match, it is the only close.
                Close_Printer();
            }
        }

        private void button_First_test_Click(object sender, EventArgs e)
        {
            // Index 0 sends these bytes as they are. Index 1 changes only the last byte, from 0x77
            // to 0x78, before sending. The array is built fresh on each click, so the change does
            // not carry over to the next click.
            byte[] sendbox = new byte[] { 0x1f, 0x1b, 0x1f, 0x7F, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x77 };
            if(Connect_Printer())
            {
                if(comboBox__First_test.SelectedIndex==0)
                {
                    SendData_Printer(sendbox);
                    Close_Printer();
                }
                if(comboBox__First_test.SelectedIndex==1)
                {
                    sendbox[10] = 0x78;
                    SendData_Printer(sendbox);
                    Close_Printer();
                }
                Close_Printer();
            }
        }

        private void button_USB_fix_Click(object sender, EventArgs e)
        {

        }

        private void button_prevent_Sticky_paper_Click(object sender, EventArgs e)
        {
            byte[] sendbox = new byte[] { 0x1f, 0x1b, 0x1f, 0x7E, 0x15, 0x15, 0x14, 0x14, 0x13, 0x13 };
            // Paper is one byte sent after sendbox. It stays 0x00 when the selection is neither 0
            // nor 1, and it is still sent in that case.
            byte[] Paper = new byte[1];
            if (Connect_Printer())
            {
                if (comboBox__prevent_Sticky_paper.SelectedIndex == 0)//上升
                {
                    Paper[0] = 0x0E;
                }
                else if (comboBox__prevent_Sticky_paper.SelectedIndex == 1)//下降
                {
                    Paper[0] = 0x0D;
                }
                 // The 10-byte prefix and the 1-byte choice go out as two writes over the same
                 // connection, in this order.
                 SendData_Printer(sendbox);
                 SendData_Printer(Paper);
                Close_Printer();

            }
        }

        private void button_begin_count_Click(object sender, EventArgs e)
        {
            // The connection stays open after this handler returns. SetContinueTest uses it from
            // the worker thread until button_end_count_Click closes it.
            if (Connect_Printer())
            {
                button_begin_count.Text = "正在计数";
                thdContinueTest = new System.Threading.Thread(new System.Threading.ThreadStart(SetContinueTest));
                thdContinueTest.Start();
                Is_ContinueTest = true;
                label_countNUM.Enabled = true;
                Is_Count = true;
                // isConn is set here for every port type. Connect_Printer sets it only for LAN,
                // and ShutdownLongConnect clears it.
                isConn = true;
            }
        }

        private void ck_autocheck_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void button_end_count_Click(object sender, EventArgs e)
        {
            // Is_Count is cleared before the abort, so a worker between rounds would leave its
            // loop at its next test anyway. Abort ends a worker that is still sending or sleeping.
            countNUM = 0;
            Is_Count = false;
            // Is_ContinueTest shows that a worker was started. Before the first start,
            // thdContinueTest is still null, and this test keeps Abort from being called on it.
            if (Is_ContinueTest)
            {
                thdContinueTest.Abort();
                // For LAN, the socket is shut down in both directions before Close_Printer closes
                // it, which is the same effect as Close_Printer(true).
                if (radioButton_LAN.Checked)
                {
                    ShutdownLongConnect();
                }
            }
            label_countNUM.Text = System.Convert.ToString(countNUM);
            label_countNUM.Enabled = false;
            // Restores the caption that button_begin_count_Click replaced. The & makes B the
            // button's access key.
            button_begin_count.Enabled = true;
            button_begin_count.Text = "开始计数(&B)";
            // Closes whichever port Connect_Printer opened in button_begin_count_Click, and also
            // runs when no worker was started.
            Close_Printer();

        }

        private void checkBoxtimestamp_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void button15_Click_3(object sender, EventArgs e)
        {
            button_clear_box.Text = "";
        }







        private void button_dip_set_Click(object sender, EventArgs e)
        {
            double dip_value;
            // Only the last byte changes: it carries the setting computed below, and the first ten
            // bytes are fixed.
            byte[] sendbox = new byte[] { 0x1f,0x1b,0x1f, 0xA1,0x10,0x11,0x12,0x13,0x14,0x15,0x00 };
            // 21 has bits 0, 2 and 4 set. Each subtraction below clears one of those bits, and
            // each addition sets one of the clear bits 1, 3 and 5. So every checkbox flips exactly
            // one bit, with no carry or borrow.
            dip_value =21;

            if (ck_beer.Checked) dip_value -= Math.Pow(2, 0);
            if (ck_cut.Checked) dip_value += Math.Pow(2, 1);
            if (ck_ribbon_.Checked) dip_value -= Math.Pow(2, 2);
            if (ck_sensor.Checked) dip_value += Math.Pow(2, 3);
            if (ck_power_on_correct.Checked) dip_value -= Math.Pow(2, 4);
            if (ck_miandan.Checked) dip_value += Math.Pow(2, 5);
            // Baud bits: 38400 sets bit 6, 19200 sets bit 7 and 115200 sets both. Worked example:
            // with ck_beer and ck_cut checked, 115200 chosen and the rest clear, the value is 21 -
            // 1 + 2 + 64 + 128 = 214.
            if (radioButton_38400.Checked) dip_value += Math.Pow(2, 6);
            if (radioButton_19200.Checked) dip_value += Math.Pow(2, 7);
            if (radioButton_115200.Checked)
            {
                dip_value += Math.Pow(2, 6);
                dip_value += Math.Pow(2, 7);
            }
            // With at most one baud button checked, the value stays between 0 (21 - 1 - 4 - 16)
            // and 255 (21 + 2 + 8 + 32 + 192), so the cast to byte keeps it whole.
            sendbox[10] = (byte)dip_value;
            if (Connect_Printer())
            {
                SendData_Printer(sendbox);
                Close_Printer();
            }
        }

        /// <summary>
        /// The first branch, for button_open_file, loads the file line by line into the send box,
        /// each line ending in CR LF. The second branch, for button_openfile, records the path in
        /// sendFilePath for button_send_file_Click and sets SelectBinFile.
        /// </summary>
        private void button_open_file_Click(object sender, EventArgs e)
        {
            // The sender test picks the branch. The else branch runs for any other sender, and
            // also for button_open_file when its caption differs, but only while button_openfile
            // shows its own caption.
            if (sender == button_open_file && button_open_file.Text == "打开文件")
            {
                //选择文件路径
                OpenFileDialog openFileDialog = new OpenFileDialog();

                // Multiselect is on, yet only FileName, the first selected file, is used below.
                openFileDialog.Multiselect = true;//该值确定是否可以选择多个文件
                openFileDialog.Title = "请选择文件";
                openFileDialog.Filter = "所有文件(*.*)|*.*";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    textBox_input.Text = "";
                    string file = openFileDialog.FileName;
                    filename.Text="文件名：" + Path.GetFileName(openFileDialog.FileName);

                    // The reader decodes as UTF-8 unless a byte-order mark says otherwise.
                    // ReadLine strips each line ending, so appending CR LF turns LF-only or
                    // CR-only files into CR LF and adds one after a last line that had none.
                    StreamReader sr = new StreamReader(file);
                    string mytext;
                    while ((mytext = sr.ReadLine()) != null)
                    {
                        textBox_input.AppendText(mytext + "\r\n");
                    }
                    sr.Close();
                }
                
            }
            else if (button_openfile.Text == "选择文件")
            {
                //选择文件路径
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = true;//该值确定是否可以选择多个文件
                openFileDialog.Title = "请选择文件";
                openFileDialog.Filter = "所有文件(*.*)|*.*";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string file = openFileDialog.FileName;
                    // The reader only opens and closes the file, so a file that can't be opened
                    // throws here before sendFilePath is set.
                    StreamReader sr = new StreamReader(file);
                    label_filepath.Text = "文件路径:" + file;
                    // The path is kept, not the contents. button_send_file_Click reads the file
                    // again when sending, so changes made to the file in between are sent.
                    sendFilePath = file;
                    sr.Close();
                    SelectBinFile = true;
                }
            }
        }

   
        private void button_send_file_Click(object sender, EventArgs e)
        {
            // The port is opened before the path is checked, so with no file chosen a connection
            // is still opened and closed around the warning.
            if (Connect_Printer())
            {
                if (sendFilePath != "")
                {
                    // ReadBinFile loads the whole file into memory, and it goes out as a single
                    // write.
                    SendData_Printer(ReadBinFile(sendFilePath));
                }
                else
                {
                    MessageBox.Show("请选择文件！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    button_openfile.Focus();
                }
            }
            // This close also runs when Connect_Printer failed, after that method has already
            // closed the port.
            Close_Printer();
        }


        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        private void check_sendbox_hex_CheckedChanged(object sender, EventArgs e)
        {
            string str = "";
            // Each byte of the text in the system's default code page becomes two uppercase hex
            // digits and a space, so "AB" becomes "41 42 " with a trailing space. SetContinueTest
            // later strips the spaces through HexStrToByte.
            if (check_sendbox_hex.Checked == true)
            { // 发送框中是 字符 转16进制
                byte[] bytes = System.Text.Encoding.Default.GetBytes(textBox_input.Text);
                textBox_input.Clear();
                for (int i = 0; i < bytes.Length; i++)
                    str += bytes[i].ToString("X").PadLeft(2, '0') + " ";
                SendAppend(str);
            }
            else
            {// 发送框中是16进制 转字符
                // Back to text: empty tokens from repeated spaces are dropped and each token is
                // parsed as hex. A token that is not hex, or is larger than one byte, throws, and
                // the catch restores the hex text unchanged.
                string tmp = textBox_input.Text;
                try
                {
                    textBox_input.Clear();
                    string[] records = tmp.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    str = HexStrToStr(records, System.Text.Encoding.Default);
                    SendAppend(str);
                }
                catch
                {
                    textBox_input.Text = tmp;
                }
            }

        }
        private void tabPage_sf_Click(object sender, EventArgs e)
        {

        }

        private void label44_Click(object sender, EventArgs e)
        {

        }


        private void radioButton_at_sta_CheckedChanged(object sender, EventArgs e)
        {
            // In station mode the Wi-Fi name, password and DHCP choice are enabled. The four
            // static-address fields follow the DHCP selection: index 0 disables them, index 1
            // enables them, and any other index leaves them as they were.
            label_wifiname.Enabled = true;
            textBox_wifiname.Enabled = true;
            label_DHCP.Enabled = true;
            comboBox_DHCP.Enabled = true;//设置dhcp可区分
            label_wifipassword.Enabled = true;
            textBox_wifipassword.Enabled = true;
            if (comboBox_DHCP.SelectedIndex == 0)
            {
                label_distribut_ip.Enabled = false;
                textBox_distribut_ip.Enabled = false;
                label_gateway.Enabled = false;
                textBox_gateway.Enabled = false;
                label_mask.Enabled = false;
                textBox_mask.Enabled = false;
                label_dns.Enabled = false;
                textBox_dns.Enabled = false;
                textBox_dns.Enabled = false;
            }
            if (comboBox_DHCP.SelectedIndex == 1)
            {
                label_distribut_ip.Enabled = true;
                textBox_distribut_ip.Enabled = true;
                label_gateway.Enabled = true;
                textBox_gateway.Enabled = true;
                label_mask.Enabled = true;
                textBox_mask.Enabled = true;
                label_dns.Enabled = true;
                textBox_dns.Enabled = true;
                textBox_dns.Enabled = true;
            }
        }

        private void radioButton_at_CheckedChanged(object sender, EventArgs e)
        {

            // Every Wi-Fi and address field is disabled, whatever the DHCP choice.
            label_wifiname.Enabled = false;
            textBox_wifiname.Enabled = false;
            label_DHCP.Enabled = false;
            comboBox_DHCP.Enabled = false;//设置dhcp可区分
            label_wifipassword.Enabled = false;
            textBox_wifipassword.Enabled = false;
            label_distribut_ip.Enabled = false;
            textBox_distribut_ip.Enabled = false;
            label_gateway.Enabled = false;
            textBox_gateway.Enabled = false;
            label_mask.Enabled = false;
            textBox_mask.Enabled = false;
            label_dns.Enabled = false;
            textBox_dns.Enabled = false;
            textBox_dns.Enabled = false;
        }

        private void radioButton1_CheckedChanged_1(object sender, EventArgs e)
        {

        }

        private void label51_Click(object sender, EventArgs e)
        {

        }

        private void comboBox1_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // Same rule as the station handlers: DHCP index 0 disables the static-address fields
            // and index 1 enables them.
            if (comboBox_DHCP.SelectedIndex == 0)
            {
                label_distribut_ip.Enabled = false;
                textBox_distribut_ip.Enabled = false;
                label_gateway.Enabled = false;
                textBox_gateway.Enabled = false;
                label_mask.Enabled = false;
                textBox_mask.Enabled = false;
                label_dns.Enabled = false;
                textBox_dns.Enabled = false;
                textBox_dns.Enabled = false;
            }
            if (comboBox_DHCP.SelectedIndex == 1)
            {
                label_distribut_ip.Enabled = true;
                textBox_distribut_ip.Enabled = true;
                label_gateway.Enabled = true;
                textBox_gateway.Enabled = true;
                label_mask.Enabled = true;
                textBox_mask.Enabled = true;
                label_dns.Enabled = true;
                textBox_dns.Enabled = true;
                textBox_dns.Enabled = true;
            }
        }

        private void comboBox__sensor_sensitivity_select_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void radioButton8_CheckedChanged(object sender, EventArgs e)
        {
            // Same effect as radioButton_at_CheckedChanged.
            label_wifiname.Enabled = false;
            textBox_wifiname.Enabled = false;
            label_DHCP.Enabled = false;
            comboBox_DHCP.Enabled = false;
            label_wifipassword.Enabled = false;
            textBox_wifipassword.Enabled = false;
            label_distribut_ip.Enabled = false;
            textBox_distribut_ip.Enabled = false;
            label_gateway.Enabled = false;
            textBox_gateway.Enabled = false;
            label_mask.Enabled = false;
            textBox_mask.Enabled = false;
            label_dns.Enabled = false;
            textBox_dns.Enabled = false;
            textBox_dns.Enabled = false;
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {
            // Same effect as radioButton_at_sta_CheckedChanged.
            label_wifiname.Enabled = true;
            textBox_wifiname.Enabled = true;
            label_DHCP.Enabled = true;
            comboBox_DHCP.Enabled = true;//设置dhcp可区分
            label_wifipassword.Enabled = true;
            textBox_wifipassword.Enabled = true;
            if (comboBox_DHCP.SelectedIndex == 0)
            {
                label_distribut_ip.Enabled = false;
                textBox_distribut_ip.Enabled = false;
                label_gateway.Enabled = false;
                textBox_gateway.Enabled = false;
                label_mask.Enabled = false;
                textBox_mask.Enabled = false;
                label_dns.Enabled = false;
                textBox_dns.Enabled = false;
                textBox_dns.Enabled = false;
            }
            if (comboBox_DHCP.SelectedIndex == 1)
            {
                label_distribut_ip.Enabled = true;
                textBox_distribut_ip.Enabled = true;
                label_gateway.Enabled = true;
                textBox_gateway.Enabled = true;
                label_mask.Enabled = true;
                textBox_mask.Enabled = true;
                label_dns.Enabled = true;
                textBox_dns.Enabled = true;
                textBox_dns.Enabled = true;
            }
        }

        private void comboBox1_SelectedIndexChanged_2(object sender, EventArgs e)
        {
            // Same rule as comboBox1_SelectedIndexChanged_1.
            if (comboBox_DHCP.SelectedIndex == 0)
            {
                label_distribut_ip.Enabled = false;
                textBox_distribut_ip.Enabled = false;
                label_gateway.Enabled = false;
                textBox_gateway.Enabled = false;
                label_mask.Enabled = false;
                textBox_mask.Enabled = false;
                label_dns.Enabled = false;
                textBox_dns.Enabled = false;
                textBox_dns.Enabled = false;
            }
            if (comboBox_DHCP.SelectedIndex == 1)
            {
                label_distribut_ip.Enabled = true;
                textBox_distribut_ip.Enabled = true;
                label_gateway.Enabled = true;
                textBox_gateway.Enabled = true;
                label_mask.Enabled = true;
                textBox_mask.Enabled = true;
                label_dns.Enabled = true;
                textBox_dns.Enabled = true;
                textBox_dns.Enabled = true;
            }
        }

        private void button19_Click_1(object sender, EventArgs e)
        {
            // The list is cleared first so that only answers to this search are shown.
            // search_wifi_printer runs on the UI thread, so the form does not respond for about
            // two seconds.
            listBox_searchip_fm1.Items.Clear();
            search_wifi_printer();
        }

        private void label62_Click(object sender, EventArgs e)
        {

        }

        private void button_print_test_Click(object sender, EventArgs e)
        {

        }

        private void button54_Click(object sender, EventArgs e)
        {

        }

        private void button22_Click_1(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Fills the first size bytes with val. A size larger than buf.Length throws
        /// IndexOutOfRangeException when i reaches the end of the array.
        /// </summary>
        public void memset(byte[] buf, byte val, int size)
        {
            for (int i = 0; i < size; i++)
                buf[i] = val;
        }

        /// <summary>
        /// Loads a BMP or JPEG, converts it to a 1-bit raster in which a cleared bit is a dark dot,
        /// and sends it over USB as CLS / SIZE / BITMAP / data / PRINT. The same job goes once to
        /// the port chosen by FindUSBPrinter and then again to every port that LinkUSB opens.
        /// </summary>
        private void button25_Click_1(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Filter = "位图文件(*.bmp)|*.bmp|JPEG(*.jpg)|*.jpg|ALL files(*.*)|*.*";
            ofd.ShowReadOnly = true;
            ofd.Multiselect = false;
            DialogResult dr = ofd.ShowDialog();
            ofd.Dispose();
            if (dr == DialogResult.OK)
            {
                string filePath = ofd.FileName;
                #region get_filename
                // The file is read through this reader as raw bytes for the format check, and
                // again through Image.FromFile for the raster. bImage only feeds the picture box.
                StreamReader sr = new StreamReader(filePath);
                Bitmap bImage = new Bitmap(ofd.FileName);
                tspl_pictureBox.Width = bImage.Width;
                tspl_pictureBox.Height = bImage.Height;
                tspl_pictureBox.Image = bImage;
                byte[] bitmapdata = StreamToBytes(sr.BaseStream);
                sr.Close();
                byte bmpheadlen = bitmapdata[28];

                //检查文件格式
                if ((bitmapdata[0] != 0x42 || (bitmapdata[1] != 0x4d)) && (bitmapdata[0] != 0xff || bitmapdata[1] != 0xd8))
                {
                    // Reached when the first two bytes match neither the BMP signature 0x42 0x4D
                    // nor the JPEG start 0xFF 0xD8, whatever the extension. A PNG chosen through
                    // "ALL files" ends up here.
                    MessageBox.Show("文件不支持");
                }
                else
                {

                    uint bmpdatalen = (uint)bitmapdata.Length;

                    // The limit is on file size in bytes, not on pixel count, so a small
                    // compressed file of a large image passes.
                    if (bmpdatalen > 1024000)
                    {
                        MessageBox.Show("所选文件过大");
                    }
                    else
                    {

                        byte[] senddata;
                        uint send_width = 0;
                        uint send_height = 0;
                        // fenpinbit[n] has every bit set except bit 7 - n, so ANDing with it
                        // darkens the nth dot from the left of a byte: n = 0 clears the top bit.
                        byte[] fenpinbit = new byte[8] { 0x7f, 0xbf, 0xdf, 0xef, 0xf7, 0xfb, 0xfd, 0xfe };
                        // Image.FromFile keeps the file open until img.Dispose further down.
                        Image img = Image.FromFile(filePath);
                        send_width = (uint)img.Width;
                        send_height = (uint)img.Height;

                        // Both sides are rounded up to a multiple of 8. A 100 × 50 image gives
                        // send_width 104 and send_height 56, so senddata is 104 × 56 / 8 = 728
                        // bytes.
                        if ((img.Height % 8) != 0)
                            send_height = send_height + 8 - (send_height % 8);     //图档的height则设置为8的整数倍
                        if (((img.Width % 8) != 0))
                            send_width = send_width + 8 - (send_width % 8);       //图档的width则设置为8的整数倍                    
                        Bitmap bitImg = new Bitmap(img);
                        senddata = new byte[(send_width * send_height) / 8];
                        // Setting every bit first leaves the padding columns and rows beyond the
                        // image as blank dots, because the loops below clear bits only for real
                        // pixels.
                        memset(senddata, 255, (int)((send_width * send_height) / 8));
                        double RSingleTotal = 0;
                        double GSingleTotal = 0;
                        double BSingleTotal = 0;
                        double TotalNum = img.Width * img.Height;
                        int ScaleCodeR;
                        int ScaleCodeG;
                        int ScaleCodeB;
                        #region 
                        // The first pass sums channel values over every real pixel, and the
                        // averages are taken over the same pixels in TotalNum.
                        for (int x = 0; x < img.Width; x++)
                        {
                            for (int j = 0; j < img.Height; j++)
                            {
                                Color pixel = bitImg.GetPixel(x, j);//第x列第j行的像素 
                                RSingleTotal += pixel.R;
                                GSingleTotal += pixel.G;
                                BSingleTotal += pixel.B;
                            }
                        }
                        // Integer conversion truncates the averages: a red sum of 1234567 over
                        // 5000 pixels gives 246.
                        ScaleCodeR = (int)(RSingleTotal / TotalNum);
                        ScaleCodeG = (int)(GSingleTotal / TotalNum);
                        ScaleCodeB = (int)(BSingleTotal / TotalNum);
                        #endregion
                        for (int y = 0; y < img.Height; y++)
                        {
                            for (int x = 0; x < img.Width; x++)
                            {
                                // Rows are send_width / 8 bytes apart. With width 104, pixel (10,
                                // 2) lands in byte 2 × 13 + 1 = 27, and fenpinbit[2] clears its
                                // bit 5.
                                Color pixel = bitImg.GetPixel(x, y);//第x列第y行的像素 
                                // A pixel is dark when its weighted luminance, with weights 0.299,
                                // 0.587 and 0.114 for R, G and B, is below that of the average
                                // colour. The cut therefore adapts to the image's overall
                                // brightness.
                                if (((pixel.R * 0.299) + (pixel.G * 0.587) + (pixel.B * 0.114)) < ((ScaleCodeR * 0.299) + (ScaleCodeG * 0.587) + (ScaleCodeB * 0.114)))
                                    senddata[y * (send_width / 8) + x / 8] &= fenpinbit[x % 8];
                            }

                        }
                        bitImg.Dispose();
                        img.Dispose();

                        // These three fields are kept together for button26_Click_1, which
                        // rebuilds the header from sendWidth and sendHeight.
                        SendBmpData = senddata;
                        sendWidth = send_width;
                        sendHeight = send_height;
                        NewUsb.FindUSBPrinter();
                        /***CSL***/
                        SendData2USB("CLS\n");
                        // SIZE adds a margin to the byte width and to the height divided by 8. For
                        // 104 × 56 dots it gives 17 mm and 10 mm.
                        SendData2USB("SIZE " + ((send_width / 8) + 4).ToString() + " mm," + ((send_height / 8) + 3).ToString() + " mm\n");
                        // The header gives the position 24,20, the width in bytes, the height in
                        // dots and then 0. The raster follows right after the trailing comma with
                        // no separator; for 104 × 56 the header ends in "13,56,0,".
                        SendData2USB("BITMAP 24,20," + (send_width / 8).ToString() + "," + send_height.ToString() + ",0,");
                        SendData2USB(senddata);
                        SendData2USB("PRINT 1\n");

                        // The second pass sends the same job to every USB port that LinkUSB opens,
                        // and closes each port after its PRINT.
                        NewUsb.FindUSBPrinter();
                        for (int nUsbSerch = 0; nUsbSerch < NewUsb.USBPortCount; nUsbSerch++)
                        {
                            if (NewUsb.LinkUSB(nUsbSerch) == true)
                            {
                                /***CSL***/
                                SendData2USB("CLS\n");
                                SendData2USB("SIZE " + ((send_width / 8) + 4).ToString() + " mm," + ((send_height / 8) + 3).ToString() + " mm\n");
                                SendData2USB("BITMAP 24,20," + (send_width / 8).ToString() + "," + send_height.ToString() + ",0,");
                                SendData2USB(senddata);
                                SendData2USB("PRINT 1\n");
                                NewUsb.CloseUSBPort();
                            }
                        }
 
                #endregion
                    }
                }
            }
        }
        /// <summary>
        /// Reprints the stored raster in SendBmpData with the stored sendWidth and sendHeight.
        /// Those three values must describe the same image, or the BITMAP header will not match the
        /// data length. Nothing is sent before a bitmap was printed.
        /// </summary>
        private void button26_Click_1(object sender, EventArgs e)
        {
            if (SendBmpData == null)
                return;
            NewUsb.FindUSBPrinter();
            // Every port index below USBPortCount that LinkUSB opens gets the full job and is
            // closed again. Ports it can't open are skipped.
            for (int nUsbSerch = 0; nUsbSerch < NewUsb.USBPortCount; nUsbSerch++)
            {
                if (NewUsb.LinkUSB(nUsbSerch) == true)
                {
                    /***CSL***/
                    SendData2USB("CLS\n");
                    SendData2USB("SIZE " + ((sendWidth / 8) + 4).ToString() + " mm," + ((sendHeight / 8) + 3).ToString() + " mm\n");
                    SendData2USB("BITMAP 24,20," + (sendWidth / 8).ToString() + "," + sendHeight.ToString() + ",0,");
                    SendData2USB(SendBmpData);
                    SendData2USB("PRINT 1\n");
                    NewUsb.CloseUSBPort();
                }
            }
        }

        private void button22_Click_2(object sender, EventArgs e)
        {
            if (Connect_Printer())
            {
                // Same command as button_selftest_Click, without the 0x0D before the final 0x0A.
                byte[] sendata = new byte[] { 0x53, 0x45, 0x4C, 0x46, 0x54, 0x45, 0x53, 0x54, 0x0A };
                SendData_Printer(sendata);
                Close_Printer();
            }
        }

        private void button22_Click_3(object sender, EventArgs e)
        {
            int width, height, per, length, i, j;
            byte[] d1 = new byte[2] { 0x1c, 0x71 };
            byte[] d2 = new byte[1];
            // Text that is not a whole number makes Convert.ToInt32 throw FormatException before
            // any dialog opens.
            int x = System.Convert.ToInt32(textBox_PrintLogos.Text);
            if (x > 254)
            {
                MessageBox.Show("The vaule cannot over 254.", "error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else
            {
                // A negative value gets past the test above, and Convert.ToByte then throws
                // OverflowException here. Values from 0 to 254 become the single byte that follows
                // the two command bytes.
                d2[0] = System.Convert.ToByte(x);
                openFileDialog1.InitialDirectory = System.Windows.Forms.Application.StartupPath;
                openFileDialog1.Filter = "bitmap|*.bmp|jpg|*.jpg|png|*.png|all|*.*";
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.FilterIndex = 1;
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    if (openFileDialog1.FileName == "")
                        return;
                    if (Connect_Printer())
                    {
                        Bitmap bitmap = new Bitmap(openFileDialog1.FileName);
                        pictureBox_NVLogo.Width = bitmap.Width;
                        pictureBox_NVLogo.Height = bitmap.Height;
                        pictureBox_NVLogo.Image = bitmap;
                        width = bitmap.Width;
                        height = bitmap.Height;
                        // per is the width in dots rounded up to 8, and length is the height in
                        // 8-dot bytes, rounded up. A 100 × 50 image gives per 104, length 7 and a
                        // 728-byte Data.
                        per = (width % 8 == 0) ? width : width + 8 - width % 8;
                        length = (height % 8 == 0) ? height / 8 : (height / 8 + 1);
                        SendData_Printer(d1);
                        SendData_Printer(d2);
                        byte[] d3 = new byte[2];
                        // The width field is per / 8 bytes and the height field is length, each
                        // sent low byte first. For 100 × 50 they go out as 0x0D 0x00 and 0x07
                        // 0x00.
                        ConvertIntToByteArray((short)(per / 8), ref d3);//the width		
                        SendData_Printer(d3);
                        ConvertIntToByteArray((short)(length), ref d3);//the length
                        SendData_Printer(d3);
                        Data = new byte[per * length];
                        int k = 0;
                        // Data is column-major: for each of the per columns, length bytes run down
                        // the column, and each byte holds 8 rows with the top row in bit 7.
                        for (i = 0; i < per; i++)
                        {
                            for (j = 0; j < length; j++)
                            {
                                int value = 0;
                                // Cells outside the real image, meaning columns from bitmap.Width
                                // up to per and rows past bitmap.Height, stay 0, so the padding
                                // prints no dots.
                                if (((j * 8) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    // A pixel counts as a dot when its ToArgb value is below
                                    // -8388608. The eight tests differ only in the row offset and
                                    // the bit they add.
                                    if (bitmap.GetPixel(i, (j * 8)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 7);
                                }
                                if ((((j * 8) + 1) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    if (bitmap.GetPixel(i, (j * 8 + 1)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 6);
                                }
                                if ((((j * 8) + 2) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    if (bitmap.GetPixel(i, (j * 8 + 2)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 5);
                                }
                                if ((((j * 8) + 3) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    if (bitmap.GetPixel(i, (j * 8 + 3)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 4);
                                }
                                if ((((j * 8) + 4) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    if (bitmap.GetPixel(i, (j * 8 + 4)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 3);
                                }
                                if ((((j * 8) + 5) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    if (bitmap.GetPixel(i, (j * 8 + 5)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 2);
                                }
                                if ((((j * 8) + 6) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    if (bitmap.GetPixel(i, (j * 8 + 6)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 1);
                                }
                                if ((((j * 8) + 7) < bitmap.Height) && (i < bitmap.Width))
                                {
                                    if (bitmap.GetPixel(i, (j * 8 + 7)).ToArgb() < -8388608)
                                        value += (int)Math.Pow(2, 0);
                                }
                                // k runs from 0 to per × length - 1, which matches the size of
                                // Data.
                                Data[k] = (byte)value;
                                k++;
                            }
                        }
                        // The whole raster goes out in one write after the four header writes, and
                        // then the port is closed.
                        SendData_Printer(Data);
                        Close_Printer();
                    }
                }
            }
        }

        private void comboBox_speed_select_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void checkBox4_CheckedChanged_1(object sender, EventArgs e)
        {

        }

    }
}
