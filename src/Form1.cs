/*
 * Builds printer commands from the form's controls and sends them over the printer connection:
 * TSPL label jobs as strings, and setting changes as byte arrays made of a fixed header plus
 * option bytes. Handlers that send data call Connect_Printer, then one or more SendData_Printer
 * calls, then Close_Printer, and skip sending when the connect call returns false. The two
 * combo-driven mode switches record ESC or TSPL mode in gb_is_esc and gb_is_tspl. The status
 * button uses that flag to pick its query bytes and its reader, which reads the reply into the
 * shared received buffer and shows it on label94_printer_state. A timer resends the send box text
 * a set number of times, and the template buttons print numbered label runs.
 */
using RestSharp;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Web;
using GP80SettingTool.Using_Forms;

namespace PTtestDemo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds one TSPL job as a single string: settings lines first, then CLS, a fixed drawing
        /// of two frames and a set of bars, and PRINT 1,1. The whole job is sent on one connection.
        /// </summary>
        private void button22_Click_4(object sender, EventArgs e)//打票
        {
            string tsplcmd = "";
            // Dots per millimetre: 8 for 203 dpi, 12 for 300 dpi. checkBox_300di sets the final
            // value below, before it is used.
            int  dpi = 8; //默认203DPI

            // These defaults are replaced by the mm-to-dot conversion below before the drawing
            // uses them. If the conversion fails, the method returns first.
            int label_w = 400; //标签宽度（默认）
            int label_h = 200; //标签长度（默认）
            //是连续纸还是定位纸
            tsplcmd = "SIZE " + textBox_width.Text.Trim() + " mm, " + textBox_high.Text.Trim() + " mm\r\n";
            // The three media radio buttons are tested independently. With none checked, no GAP or
            // BLINE line is written.
            if (radioButton_continuity.Checked)
                tsplcmd += "GAP 0 mm, 0 mm\r\n";
            if (radioButton_GAP.Checked)
                tsplcmd += "GAP 2 mm, 0 mm\r\n";
            if (radioButton_BLINE.Checked)
                tsplcmd += "BLINE 2 mm, 0 mm\r\n";

            // Speed and density are copied from the combo box text as typed, with no range check.
            tsplcmd += "SPEED " + comboBox_speed_select.Text.Trim() + "\r\n";
            tsplcmd += "DENSITY " + comboBox_density_select.Text.Trim() + "\r\n";

            //是否有碳带
            if (checkBox_Ribbon.Checked)
                tsplcmd += "SET RIBBON ON\r\n";
            else
                tsplcmd += "SET RIBBON OFF\r\n";

            //是否撕纸
            if (checkBox_peel.Checked)
                tsplcmd += "SET PEEL ON\r\n";
            else
                tsplcmd += "SET PEEL OFF\r\n";

            //回撕模式
            if (checkBox_tear.Checked)
                tsplcmd += "SET TEAR ON\r\n";
            else
                tsplcmd += "SET TEAR OFF\r\n";

            //是否切纸
            if (checkBox_cut.Checked)
                tsplcmd += "SET CUTTER 1\r\n";
            else
                tsplcmd += "SET CUTTER OFF\r\n";

            //是否开钱箱
            if (checkBox_Cashbox.Checked)
                tsplcmd += "\u001Bp0\r\n";
            else { }

            if (checkBox_beer.Checked)
                tsplcmd += "BEEP\r\n";
            else { }

            // Index 0 writes no DIRECTION line. Indexes 1 to 3 pick fixed values. Any other index,
            // including -1 when nothing is selected, falls to DIRECTION 1,1.
            switch (comboBox1_derectio.SelectedIndex)
            {
                case 0: break;
                case 1: tsplcmd += "DIRECTION 0,0\r\n"; break;
                case 2: tsplcmd += "DIRECTION 0,1\r\n"; break;
                case 3: tsplcmd += "DIRECTION 1,0\r\n"; break;
                default: tsplcmd += "DIRECTION 1,1\r\n"; break;
            }
            // Example: a 50 mm width gives 400 dots at 8 dots per mm and 600 at 12.
            if (checkBox_300di.Checked) dpi = 12; //300di的dpi为12
            else dpi = 8; //203di
            // Only a FormatException is handled. It shows the message in Chinese and then in
            // English, and returns without connecting.
            try
            {
                //标签长宽(物理尺寸转 点阵尺寸)
                label_w = Convert.ToInt32(textBox_width.Text.Trim()) * dpi;
                label_h = Convert.ToInt32(textBox_high.Text.Trim()) * dpi;
            }
            catch (FormatException)
            {
                MessageBox.Show("标签规格设置不正确！");
                MessageBox.Show("Incorrect label specification settings！");
                return;
            }


            tsplcmd += "CLS\r\n";
            // The outer BOX spans the full label in dots. The inner BOX starts at 8,8 and ends at
            // w-10,h-10, e.g. at 390,190 for a 400 by 200 dot label. The BAR coordinates are fixed
            // dots and do not scale with the label size.
            tsplcmd += "BOX " + "0,0," + label_w.ToString() + "," + label_h.ToString() + ",3\r\nBOX 8,8," + (label_w - 10).ToString() + "," + (label_h - 10).ToString() +
                ",3\r\nBAR 20, 41, 82, 10\r\nBAR 56, 41, 10, 121\r\nBAR 122, 41, 71, 10\r\nBAR 122, 96, 61, 11\r\nBAR 122, 152, 71, 10\r\nBAR 122, 41, 10, 121\r\nBAR 213, 41, 71, 10\r\nBAR 213, 96, 71, 11\r\nBAR 213, 152, 71, 10\r\nBAR 213, 41, 10, 66\r\nBAR 274, 96, 10, 66\r\nBAR 305, 41, 81, 10\r\nBAR 340, 41, 10, 121\r\nPRINT 1,1\r\n";


            //发送数据到打印机
            if (Connect_Printer())
            {
                // The whole job, from the settings through PRINT, goes out in one send before the
                // connection is closed.
                SendData_Printer(tsplcmd);
                Close_Printer();
            }

        }

        /// <summary>
        /// Sends a fixed five-byte sequence on its own connection for the cash drawer test.
        /// </summary>
        private void button_Cashbox_test_Click(object sender, EventArgs e)
        {
            byte[] cashbox = { 0x1B, 0x70, 0x30, 0xFF, 0xFF };
            if (Connect_Printer())
            {
                SendData_Printer(cashbox);
                Close_Printer();
            }
        }


        private void radioButton_300dip_CheckedChanged(object sender, EventArgs e)
        {

        }
        private void text_time_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox23_TextChanged(object sender, EventArgs e)
        {

        }
        private void checkBox2_CheckedChanged_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sends the send box text once at once, then starts timer1 for the remaining copies. The
        /// timer is started even when the connection failed.
        /// </summary>
        private void button27_Click_1(object sender, EventArgs e)
        {

            if (Connect_Printer())
            {
                // The text is encoded with the encoding named by EncodingType before it is sent.
                byte[] usbsend = System.Text.Encoding.GetEncoding(EncodingType).GetBytes(textBox_sendtxt.Text);
                SendData_Printer(usbsend);
                Close_Printer();
            }
            // Interval is in milliseconds. A non-numeric box throws here, after the first copy has
            // already been sent.
            timer1.Enabled = true;
            timer1.Interval = System.Convert.ToInt32(textBox_dinshi.Text);
            // printCount is the total copy count, including the one just sent. timer1_Tick_1
            // counts it down.
            printCount = System.Convert.ToInt32(textBox_count1.Text);
            timer1.Start();

        }

        /// <summary>
        /// printCount holds the copies still owed plus one. Example with a count of 3: the click
        /// sends copy 1, the first tick sends copy 2 (3 becomes 2), the next tick sends copy 3 (2
        /// becomes 1), and then the timer is disabled. A count of 1 or less stops after the single
        /// send from the click.
        /// </summary>
        private void timer1_Tick_1(object sender, EventArgs e)
        {
            if (printCount > 1)
            {
                if (Connect_Printer())
                {
                    // Each repeat builds the bytes again from the current box text, so edits made
                    // between ticks are picked up.
                    byte[] usbsend = System.Text.Encoding.GetEncoding(EncodingType).GetBytes(textBox_sendtxt.Text);
                    SendData_Printer(usbsend);
                    Close_Printer();
                }
                printCount = printCount - 1;
                // Stop followed by Start restarts the interval count from this tick.
                timer1.Stop();
                timer1.Start();
            }
            if (printCount == 1) { timer1.Enabled = false; }
        }



        private void label74_Click(object sender, EventArgs e)
        {

        }

        private void button30_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Acts only while the button shows the open-file caption. It replaces the send box
        /// contents with the chosen file's text.
        /// </summary>
        private void button34_Click_1(object sender, EventArgs e)
        {
            if (button_openfile1.Text == "打开文件")
            {
                OpenFileDialog file = new OpenFileDialog();
                // Several files can be picked, but FileName returns the first one, so only that
                // file is read.
                file.Multiselect = true;//允许多选
                file.Title = "请选择文件";
                file.Filter = "所有文件(*.*)|*.*";
                if (file.ShowDialog() == DialogResult.OK)
                {
                    textBox_sendtxt.Text = "";

                    string stringFileName = file.FileName;//所选文件的路径名

                    // label98 gets the full path and label_filename1 only the file name.
                    label98.Text = stringFileName;
                    label_filename1.Text = "文件名：" + Path.GetFileName(file.FileName);

                    // The StreamReader uses its default encoding detection. ReadLine removes line
                    // breaks, so each line is given back its CR LF.
                    using (StreamReader reader = new StreamReader(stringFileName))//定义StreamReader对象用于读取每行字符
                    {
                        string str;
                        while ((str = reader.ReadLine()) != null)
                        {
                            textBox_sendtxt.AppendText(str + "\r\n");
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Toggles the send box between text and a space-separated hex dump. Checking the box
        /// encodes the text with Encoding.Default and writes each byte as two uppercase hex digits
        /// and a space, so "AB" becomes "41 42 ". Unchecking it splits on spaces, drops empty
        /// entries and decodes through HexStrToStr. If that throws, the original text is put back.
        /// </summary>
        private void checkBox2_CheckedChanged_2(object sender, EventArgs e)
        {
            string str = "";
            if (checkBox_hex.Checked)
            {
                byte[] temp = System.Text.Encoding.Default.GetBytes(textBox_sendtxt.Text);//得到一个Byte式的ascii值
                // The box is cleared before the converted text is handed to TimedSendAppend.
                textBox_sendtxt.Clear();
                for (int i = 0; i < temp.Length; i++)
                    str += (temp[i].ToString("X").PadLeft(2, '0') + " ");
                TimedSendAppend(str);
            }
            else
            {
                string str1 = textBox_sendtxt.Text;
                try
                {
                    textBox_sendtxt.Clear();
                    // RemoveEmptyEntries lets runs of spaces and the trailing space from the hex
                    // form pass without empty tokens.
                    string[] ss = str1.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    str = HexStrToStr(ss, Encoding.Default);
                    TimedSendAppend(str);
                }
                catch
                {
                    textBox_sendtxt.Text = str1;
                }

            }

        }

        private void groupBox_esc_pro_function_Enter(object sender, EventArgs e)
        {

        }

        private void tabPage5_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sends the fixed ten-byte header, then two offset bytes, each the chosen millimetre value
        /// times dots per mm: 3 mm gives 24 at 8 dots per mm or 36 at 12. The byte cast keeps only
        /// the low 8 bits, so 30 mm at 12 dots (360) is sent as 104. int.Parse throws on
        /// non-numeric text before any connection is opened.
        /// </summary>
        private void button30_Click_2(object sender, EventArgs e)
        {
            byte[] temp1 = new byte[] { 0x1f, 0x1b, 0x1f, 0x73, 0x02, 0x03, 0x04, 0x07, 0x08, 0x09, };  //边距调整指令
            byte[] temp = new byte[2];
            int dpi = 8;
            if (radioButton_300dot.Checked)
                dpi = 12;
            temp[0] = (byte)(int.Parse(comboBox_gap_pianyi.Text) * dpi);
            temp[1] = (byte)(int.Parse(comboBox_bline_py.Text) * dpi);
            if (Connect_Printer())
            {
                SendData_Printer(temp1);
                SendData_Printer(temp);
                Close_Printer();
            }
        }

        private void groupBox15_Enter(object sender, EventArgs e)
        {

        }





        /// <summary>
        /// Sets the send box to a single space, not to an empty string.
        /// </summary>
        private void button28_Click_1(object sender, EventArgs e)
        {
            textBox_sendtxt.Text = " ";

        }

        /// <summary>
        /// Sends the header, then two option bytes chosen by comboBox8.
        /// </summary>
        private void button31_Click(object sender, EventArgs e)//连续续打模式
        {
            byte[] continuous_print_temp1 = new byte[] { 0x1f, 0x1b, 0x1f, 0x7e, 0x15, 0x15, 0x14, 0x14, 0x13, 0x13 };
            byte[] continuous_print_temp2 = new byte[2];
            if (Connect_Printer())
            {
                // Index 0 sends 0x01 and then a count from textBox23, which Convert.ToByte limits
                // to 0..255 and rejects otherwise by throwing. Index 1 sends two zero bytes. Any
                // other index also sends zeros, because the array starts zeroed.
                if (comboBox8.SelectedIndex == 0)
                {
                    continuous_print_temp2[0] = 0x01;
                    continuous_print_temp2[1] = Convert.ToByte(textBox23.Text);
                }
                else if (comboBox8.SelectedIndex == 1)
                {
                    continuous_print_temp2[0] = 0x00;
                    continuous_print_temp2[1] = 0x00;
                }

                SendData_Printer(continuous_print_temp1);
                SendData_Printer(continuous_print_temp2);
                Close_Printer();
            }
        }


        /// <summary>
        /// Index 0 sends 0x48 after the header and index 1 sends 0x84. Any other index sends the
        /// array's default 0x00.
        /// </summary>
        private void button34_Click_2(object sender, EventArgs e)//出纸模式
        {
            byte[] out_paper_temp1 = new byte[] { 0x1f, 0x1b, 0x1f, 0xa0, 0x56, 0x57, 0x58, 0x45, 0x46, 0x47 };
            byte[] out_paper_temp2 = new byte[1];
            if (Connect_Printer())
            {
                if (comboBox7.SelectedIndex == 0)
                {
                    out_paper_temp2[0] = 0x48;
                }
                else if (comboBox7.SelectedIndex == 1)
                {
                    out_paper_temp2[0] = 0x84;
                }
                SendData_Printer(out_paper_temp1);
                SendData_Printer(out_paper_temp2);
                Close_Printer();
            }
        }

        private void tspl_senior_set_Enter(object sender, EventArgs e)
        {

        }

        private void label_lasterversion_Click(object sender, EventArgs e)
        {

        }

        private void comboBox__prevent_Sticky_paper_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This item and the ZPL and two language items open the same unsurppot dialog modally,
        /// with this form passed in and set as owner.
        /// </summary>
        private void cPCLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            unsurppot fm_k = new unsurppot(this);
            fm_k.ShowDialog(this);
        }

        private void zPLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            unsurppot fm_k = new unsurppot(this);
            fm_k.ShowDialog(this);
        }

        private void ToolStripMenuItem_eng_Click(object sender, EventArgs e)
        {
            unsurppot fm_k = new unsurppot(this);
            fm_k.ShowDialog(this);
        }

        private void ToolStripMenuItem_chn_Click(object sender, EventArgs e)
        {
            unsurppot fm_k = new unsurppot(this);
            fm_k.ShowDialog(this);
        }

        private void label32_Click(object sender, EventArgs e)
        {

        }

        private void groupBox_portselect_Enter(object sender, EventArgs e)
        {

        }

        #region   //ESC指令设置
        /// <summary>
        /// Sends only the eight-byte mode header. Unlike the combo-driven mode buttons, it leaves
        /// the gb_is_* flags and the visible group boxes unchanged.
        /// </summary>
        private void button_mode_esc_tspl_Click(object sender, EventArgs e)
        {
            if (Connect_Printer())
            {
                byte[] tspl_mode_cmd = new byte[] { 0x1f, 0x1b, 0x1f, 0xFC, 0x01, 0x02, 0x03, 0x33 };
                                                                                                        //发送指令设置TSPL模式
                SendData_Printer(tspl_mode_cmd);
                Close_Printer();
            }
        }

        #endregion

        /// <summary>
        /// Switches the printer and the form between ESC and TSPL by comboBox1_demo: index 0 sends
        /// the ESC text command and index 1 the TSPL byte header. Each branch closes the connection
        /// before swapping group boxes. The status label is reset to unknown on every call, even
        /// when the connection failed.
        /// </summary>
        private void button_mode_tspl_esc_Click(object sender, EventArgs e)
        {
            byte[] esc_mode_cmd = new byte[] //进入命令
            {0x53, 0x45, 0x54, 0x20, 0x50, 0x52, 0x49, 0x4E, 0x54, 0x45, 0x52, 0x5F, 0x4D, 0x4F, 0x44, 0x45, 0x20, 0x45,
 0x53, 0x43, 0x0D, 0x0A}; //ESC模式指令

            byte[] tspl_mode_cmd = new byte[] { 0x1f, 0x1b, 0x1f, 0xFC, 0x01, 0x02, 0x03, 0x33 };
                                                                                                    //发送指令设置tspl模式

            if (Connect_Printer())
            {
                if (comboBox1_demo.SelectedIndex == 0)
                {
                    SendData_Printer(esc_mode_cmd);
                    Close_Printer();

                    show_groupbox(groupBox_basicfunction, 119, 199);
                    show_groupbox(groupBox_function_select, 18, 199);
                    // button51_printer_state_Click reads these flags to choose between TSPL and
                    // ESC status queries.
                    gb_is_esc = true;
                    gb_is_tspl = false;
                    // The UDP settings group is shown only in ESC mode.
                    groupBox_udp_setting_fm1.Visible = true;
                    label86_demo.Text = "当前工具模式为：ESC（票据）";
                }
                if (comboBox1_demo.SelectedIndex == 1)
                {
                    SendData_Printer(tspl_mode_cmd);
                    Close_Printer();

                    show_groupbox(tspl_basic_set, 119, 199);
                    show_groupbox(groupBox_function_select, 18, 199);
                    gb_is_esc = false;
                    gb_is_tspl = true;
                    groupBox_udp_setting_fm1.Visible = false;
                    label86_demo.Text = "当前工具模式为：TSPL（条码）";
                }
                // Reached after either branch or after none. With no selection, this is the only
                // close.
                Close_Printer();
            }

            label94_printer_state.Text = "未知";

        }

        private void checkBox_beer_CheckedChanged(object sender, EventArgs e)
        {

        }

        #region   //ESC指令  模拟USB(模拟PC口)
        /// <summary>
        /// Index 0 sends the header ending in 0x33 and index 1 the one ending in 0x55. The two
        /// arrays differ only in that last byte. Any other index sends nothing but still closes.
        /// </summary>
        private void button39_Click_1(object sender, EventArgs e)
        {
            byte[] temp1 = new byte[] { 0x1f, 0x1b, 0x1f, 0x9c, 0x11, 0x12, 0x13, 0x01, 0x02, 0x03, 0x33 };  //发送USB
            byte[] temp2 = new byte[] { 0x1f, 0x1b, 0x1f, 0x9c, 0x11, 0x12, 0x13, 0x01, 0x02, 0x03, 0x55 };  //发送COM

            if (Connect_Printer())
            {
                switch (comboBox4.SelectedIndex)
                {
                    case 0:
                        SendData_Printer(temp1);
                        break;
                    case 1:
                        SendData_Printer(temp2);
                        break;
                    default:
                        break;
                }

                Close_Printer();
            }

        }
        #endregion

        /// <summary>
        /// The last byte, at index 10, holds the selected black mark option, 0 to 7. Each branch
        /// sends and closes on its own. A selection outside 0 to 7 sends nothing and closes the
        /// connection.
        /// </summary>
        private void button36_Click_1(object sender, EventArgs e)
        {
            if (Connect_Printer())
            {
                byte[] black_paragraph = new byte[] { 0x1f, 0x1b, 0x1f, 0x60, 0x05, 0x06, 0x07, 0x08, 0x09, 0x09, 0x00 };//黑标
                if (comboBox_heibiao.SelectedIndex == 0)
                {
                    black_paragraph[10] = 0x00;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                if (comboBox_heibiao.SelectedIndex == 1)
                {
                    black_paragraph[10] = 0x01;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                if (comboBox_heibiao.SelectedIndex == 2)
                {
                    black_paragraph[10] = 0x02;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                if (comboBox_heibiao.SelectedIndex == 3)
                {
                    black_paragraph[10] = 0x03;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                if (comboBox_heibiao.SelectedIndex == 4)
                {
                    black_paragraph[10] = 0x04;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                if (comboBox_heibiao.SelectedIndex == 5)
                {
                    black_paragraph[10] = 0x05;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                if (comboBox_heibiao.SelectedIndex == 6)
                {
                    black_paragraph[10] = 0x06;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                if (comboBox_heibiao.SelectedIndex == 7)
                {
                    black_paragraph[10] = 0x07;
                    SendData_Printer(black_paragraph);
                    Close_Printer();
                }
                Close_Printer();
            }
        }

        private void button35_Click_2(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sends the header, then the text of textBox_namee as ASCII bytes, in two writes on one
        /// connection with no length or terminator after it. Characters outside ASCII become '?'
        /// under Encoding.ASCII's default replacement.
        /// </summary>
        private void button35_Click_3(object sender, EventArgs e)
        {

            byte[] temp1 = new byte[] { 0x1f, 0x1b, 0x1f, 0xa4, 0x11, 0x12, 0x13, 0x88, 0x77, 0x66, };
            byte[] temp2 = System.Text.Encoding.ASCII.GetBytes(textBox_namee.Text);
            if (Connect_Printer())
            {
                SendData_Printer(temp1);
                SendData_Printer(temp2);
                Close_Printer();
            }
        }

        /// <summary>
        /// Requires exactly four characters in each box; length is the only check made here.
        /// HexStrToByte turns each string into the bytes sent after the header, PID before VID. On
        /// a length error, the message is shown and the connection is closed without sending.
        /// </summary>
        private void button45_Click(object sender, EventArgs e)
        {
            byte[] temp4 = new byte[] { 0x1f, 0x1b, 0x1f, 0x5f, 0x02, 0x03, 0x04, 0x07, 0x08, 0x09, };
            if (Connect_Printer())
            {
                string pid_txt = textBox_PID.Text;
                string vid_txt = textBox25_VID.Text;

                //验证是否输入PID或者VID
                if (pid_txt.Length != 4)
                {
                    MessageBox.Show("PID请输入4位数字");
                    Close_Printer();
                }
                else if (vid_txt.Length != 4)
                {
                    MessageBox.Show("VID请输入4位数字");
                    Close_Printer();
                }
                else
                {
                    byte[] pid_bytes = HexStrToByte(textBox_PID.Text);
                    byte[] vid_bytes = HexStrToByte(textBox25_VID.Text);
                    SendData_Printer(temp4);
                    SendData_Printer(pid_bytes);
                    SendData_Printer(vid_bytes);
                    // The success path closes through the Close_Printer(bool) overload, while the
                    // error paths above use the parameterless one.
                    Close_Printer(true);
                }

            }
        }

        private void textBox_namee_TextChanged(object sender, EventArgs e)
        {

        }

        private void label91_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sends the header and then the four digit bytes of the new PIN. Empty input, a length
        /// other than four, or any byte outside 0x30 to 0x39 ('0' to '9') shows a message and
        /// closes without sending.
        /// </summary>
        private void button47_Click_1(object sender, EventArgs e)
        {

            byte[] temp4 = new byte[] { 0x1f, 0x1b, 0x1f, 0xb1, 0x02, 0x03, 0x04 };
            if (Connect_Printer())
            {
                string newpin = textBox26_pin.Text;
                byte[] newpin_1 = System.Text.Encoding.Default.GetBytes(newpin);
                //变通填充pin码
                if (textBox26_pin.TextLength == 0)                                  //没有输入
                {
                    MessageBox.Show("请输入内容");
                    Close_Printer();
                }
                else if (textBox26_pin.TextLength != 4)      //不是4位数字
                {
                    MessageBox.Show("请输入4位数字");
                    Close_Printer();

                }
                else
                {
                    // The check runs on the encoded bytes, not the characters. A character that
                    // encodes outside 0x30..0x39 fails even if it looks like a digit.
                    for (int i = 0; i < newpin_1.Length; i++)
                    {
                        if (newpin_1[i] < 0x30 || newpin_1[i] > 0x39)
                        {
                            MessageBox.Show("请输入4位数字");
                            Close_Printer();
                            return;
                        }
                    }
                    SendData_Printer(temp4);
                    SendData_Printer(newpin_1);
                    Close_Printer();
                }

            }
        }

        /// <summary>
        /// The two headers differ only in their fifth byte. An index other than 0 or 1 sends
        /// nothing but still closes.
        /// </summary>
        private void button46_Click_1(object sender, EventArgs e)
        {
            byte[] temp1 = new byte[]{ 0x1f, 0x1b, 0x1f, 0x23, 0x55, 0x0a}; //设置Get usb自定义字符串
            byte[] temp2 = new byte[] { 0x1f, 0x1b, 0x1f, 0x23, 0x33, 0x0a};//设置COM自定义字符串
            if (Connect_Printer())
            {
                if (comboBox2_usb.SelectedIndex == 0)
                {
                    SendData_Printer(temp1);
                }
                else if (comboBox2_usb.SelectedIndex == 1)
                {
                    SendData_Printer(temp2);
                }
                Close_Printer();
            }
        }

        private void label85_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Same switch as button_mode_tspl_esc_Click, but it reads comboBox1_demoo with the order
        /// reversed: index 0 is TSPL and index 1 is ESC.
        /// </summary>
        private void button50_Click_1(object sender, EventArgs e)
        {
            byte[] esc_mode_cmd = new byte[] //进入命令
            {0x53, 0x45, 0x54, 0x20, 0x50, 0x52, 0x49, 0x4E, 0x54, 0x45, 0x52, 0x5F, 0x4D, 0x4F, 0x44, 0x45, 0x20, 0x45,
 0x53, 0x43, 0x0D, 0x0A}; //ESC模式指令

            byte[] tspl_mode_cmd = new byte[] { 0x1f, 0x1b, 0x1f, 0xFC, 0x01, 0x02, 0x03, 0x33 };
                                                                                                    //发送指令设置tspl模式

            if (Connect_Printer())
            {
                if (comboBox1_demoo.SelectedIndex == 0)
                {

                    SendData_Printer(tspl_mode_cmd);
                    Close_Printer();

                    show_groupbox(tspl_basic_set, 119, 199);
                    show_groupbox(groupBox_function_select, 18, 199);
                    gb_is_esc = false;
                    gb_is_tspl = true;
                    groupBox_udp_setting_fm1.Visible = false;
                    label86_demo.Text = "当前工具模式为：TSPL（条码）";
                }
                if (comboBox1_demoo.SelectedIndex == 1)
                {
                    SendData_Printer(esc_mode_cmd);
                    Close_Printer();

                    show_groupbox(groupBox_basicfunction, 119, 199);
                    show_groupbox(groupBox_function_select, 18, 199);
                    gb_is_esc = true;
                    gb_is_tspl = false;
                    groupBox_udp_setting_fm1.Visible = true;
                    label86_demo.Text = "当前工具模式为：ESC（票据）";
                }
                Close_Printer();
            }

            label94_printer_state.Text = "未知";
        }



        //异步读取USB

        public async Task USBReadThread()
        {
            // Waits 500 ms on a worker thread, reads the reply into the shared received buffer and
            // closes the connection. Then it maps the first byte to label text. When started from
            // a UI event handler, the code after await resumes on the UI thread, so it can set the
            // label.
            await Task.Run(() =>
            {
                Thread.Sleep(500);
                // received is a field shared by all three readers, so each read overwrites what
                // the previous one stored.
                NewUsb.ReadDataFmUSB(ref received);
                Close_Printer();

            });
            //判断读取状态指令
            switch (received[0])
            {
                // Two codes each map to standby, cover open and paper out. Any other byte shows
                // unknown.
                case 0:  label94_printer_state.Text = "正常待机"; break;
                case 22: label94_printer_state.Text = "正常待机"; break;
                case 1: label94_printer_state.Text = "开盖"; break;
                case 65: label94_printer_state.Text = "开盖"; break;
                case 4: label94_printer_state.Text = "缺纸"; break;
                case 30: label94_printer_state.Text = "缺纸"; break;
                default: label94_printer_state.Text = "未知"; break;
            }
        }

        public async Task USBReadTsplState()
        {
            // Same read sequence as USBReadThread, with the TSPL reply codes. 69, which is 65 with
            // the 4 bit added, shows both cover open and paper out.
            await Task.Run(() =>
            {
                Thread.Sleep(500);
                NewUsb.ReadDataFmUSB(ref received);
                Close_Printer();

            });
            //判断读取状态指令
            switch (received[0])
            {
                case 0: label94_printer_state.Text = "正常待机"; break;
                case 65: label94_printer_state.Text = "开盖"; break;
                case 4: label94_printer_state.Text = "缺纸"; break;
                case 69: label94_printer_state.Text = "开盖、缺纸"; break;
                case 8: label94_printer_state.Text = "未装碳带"; break;
                case 16: label94_printer_state.Text = "暂停打印"; break;
                case 128: label94_printer_state.Text = "打印头过热"; break;
                default: label94_printer_state.Text = "未知"; break;
            }
        }


        public async Task USBReadEscState()
        {
            // Interprets the byte by comboBox_esc, the same index that chose the query. One byte
            // can mean different things under different indexes: 22 is online under index 0 but
            // paper present with cover open under index 1. Index 3 matches no block, so the label
            // keeps its previous text.
            await Task.Run(() =>
            {
                Thread.Sleep(500);
                NewUsb.ReadDataFmUSB(ref received);
                Close_Printer();
            });
            //判断读取状态指令
            if (comboBox_esc.SelectedIndex == 0)
                switch (received[0])
                {
                    case 22: label94_printer_state.Text = "正常联机"; break;
                    case 30: label94_printer_state.Text = "脱机"; break;
                    case 18: label94_printer_state.Text = "联机、钱箱打开"; break;
                    case 26: label94_printer_state.Text = "脱机、钱箱打开"; break;
                    default: label94_printer_state.Text = "未知"; break;
                }
            if (comboBox_esc.SelectedIndex == 1)
                switch (received[0])
                {
                    case 18: label94_printer_state.Text = "正常联机"; break;
                    case 22: label94_printer_state.Text = "有纸、开盖"; break;
                    case 50: label94_printer_state.Text = "缺纸、合盖"; break;
                    case 54: label94_printer_state.Text = "缺纸、开盖"; break;
                    case 82: label94_printer_state.Text = "有错误状态"; break;
                    default: label94_printer_state.Text = "未知"; break;
                }
            if (comboBox_esc.SelectedIndex == 2)
                switch (received[0])
                {
                    case 22: label94_printer_state.Text = "无错误状态"; break;
                    case 86: label94_printer_state.Text = "过热保护"; break;
                    case 30: label94_printer_state.Text = "切刀错误"; break;
                    case 62: label94_printer_state.Text = "切刀错误"; break;
                    default: label94_printer_state.Text = "未知"; break;
                }
        }


        //读取打印机状态
        private void button51_printer_state_Click(object sender, EventArgs e)
        {
            // The mode flag set by the mode buttons selects the query bytes and the reader. The
            // query is sent and a reader task is stored in readIn without being awaited; then the
            // same query is sent and read again. The handler returns while the reads are still
            // pending, and each reader closes the connection when its read finishes.
            if (gb_is_tspl)
            {
                byte[] printer_state = new byte[] { 0x1B, 0x21, 0x3F };
                if (Connect_Printer())
                {
                    SendData_Printer(printer_state);
                }
                readIn = USBReadTsplState();
                if (Connect_Printer())
                {
                    SendData_Printer(printer_state);
                }
                readIn = USBReadTsplState();
            }
            else
            {
                //ESC
                byte[] printer_state1 = new byte[] { 0x10, 0x04, 0x01 };//串口/网口公用这个指令
                byte[] printer_state2 = new byte[] { 0x10, 0x04, 0x02 };//串口/网口公用这个指令
                byte[] printer_state3 = new byte[] { 0x10, 0x04, 0x03 };//串口/网口公用这个指令
                byte[] printer_state4 = new byte[] { 0x10, 0x04, 0x04 };//串口/网口公用这个指令
                // comboBox_esc indexes 0 to 3 pick the last query byte. With another index nothing
                // is sent, but the reader still runs.
                if (Connect_Printer())
                {
                    switch (comboBox_esc.SelectedIndex)
                    {
                        case 0:

                            SendData_Printer(printer_state1);
                            break;
                        case 1:
                            SendData_Printer(printer_state2);
                            break;
                        case 2:
                            SendData_Printer(printer_state3);
                            break;
                        case 3:
                            SendData_Printer(printer_state4);
                            break;
                    }
                }
                readIn = USBReadEscState();
                if (Connect_Printer())
                {
                    switch (comboBox_esc.SelectedIndex)
                    {
                        case 0:
                            SendData_Printer(printer_state1);
                            break;
                        case 1:
                            SendData_Printer(printer_state2);
                            break;
                        case 2:
                            SendData_Printer(printer_state3);
                            break;
                        case 3:
                            SendData_Printer(printer_state4);
                            break;
                    }
                }
                readIn = USBReadEscState();
            }
        }

        /// <summary>
        /// Two option bytes follow the header. The first comes from comboBox_reprint: 0xFF, 0x55,
        /// or 0x33 for index 2 and any other. The second comes from comboBox2_printcount: 0xFF or
        /// 0x55, and stays 0x00 for other indexes.
        /// </summary>
        private void button51_Click(object sender, EventArgs e)
        {
            byte[] temp1 = new byte[] { 0x1f, 0x1b, 0x1f, 0xea, 0x03, 0x04, 0x03 };
            byte[] temp = new byte[2];
            if (Connect_Printer())
            {
                switch (comboBox_reprint.SelectedIndex)
                {
                    case 0:
                        temp[0] = 0xFF;
                        break;
                    case 1:
                        temp[0] = 0x55;
                        break;
                    case 2:
                        temp[0] = 0x33;
                        break;
                    default:
                        temp[0] = 0x33;
                        break;

                }
                switch (comboBox2_printcount.SelectedIndex)
                {
                    case 0:
                        temp[1] = 0xFF;
                        break;
                    case 1:
                        temp[1] = 0x55;
                        break;
                }
                SendData_Printer(temp1);
                SendData_Printer(temp);
                Close_Printer();
            }
        }

        //设置重复打印方向
        private void button51_Click_1(object sender, EventArgs e)
        {
            // Indexes 0 to 3 map to 0x11 through 0x44. Any other index, including no selection,
            // sends 0x55.
            byte[] temp1 = new byte[] { 0x1f, 0x1b, 0x1f, 0xe9, 0x07, 0x08, 0x07 };
            byte[] temp = new byte[1];
            if (Connect_Printer())
            {
                switch (comboBox1_derection.SelectedIndex)
                {
                    case 0:
                        temp[0] = 0x11;
                        break;
                    case 1:
                        temp[0] = 0x22;
                        break;
                    case 2:
                        temp[0] = 0x33;
                        break;
                    case 3:
                        temp[0] = 0x44;
                        break;
                    default:
                        temp[0] = 0x55;
                        break;
                }
                SendData_Printer(temp1);
                SendData_Printer(temp);
                Close_Printer();
            }
        }

        private void comboBox_reprint_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #region   //按照模板样式打印

        private void button51_Click_2(object sender, EventArgs e)
        {
            int i = 0;
            int max = 0;
            max = 0;
            for (i = 0; i < max; i++)
            {
                string begins = Convert.ToString(max);  //把max转换为字符串
                string sn = Convert.ToString(i);   //把 i 转为 字符串

                string tsplcmd = "";


                tsplcmd = "SIZE 40 mm, 30 mm\r\n";
                tsplcmd += "GAP 2 mm, 0 mm\r\n";
                tsplcmd += "BEEP\r\n";
                tsplcmd += "SPEED 6  \r\n";
                tsplcmd += "DENSITY 8\r\n";
                tsplcmd += "DIRECTION 1\r\n";
                tsplcmd += "OFFSET 0 mm\r\n";
                tsplcmd += "REFERENCE 8,5\r\n";

                tsplcmd += "CLS\r\n";
                tsplcmd += "TEXT 0,48,\"TSS24.BF2\",0,1,1,\" 1- 4\"\r\n";
                tsplcmd += "TEXT 0,72,\"TSS24.BF2\",0,1,1,\"拿铁咖啡\"\r\n";
                tsplcmd += "TEXT 0,96,\"TSS24.BF2\",0,1,1,\"....0002\"\r\n";
                tsplcmd += "TEXT 0,120,\"TSS24.BF2\",0,1,1,\"[" + sn + "/" + begins + "]\"\r\n";
                tsplcmd += "TEXT 72,144,\"TSS24.BF2\",0,1,1,\"9\" \r\n";
                tsplcmd += "TEXT 0,168,\"TSS24.BF2\",0,1,1,\"SAMPLESHOP\"\r\n";
                tsplcmd += "TEXT 0,192,\"TSS24.BF2\",0,1,1,\": 0123 - 45678901\" \r\n";
                tsplcmd += "PRINT 1, 1\r\n";
                tsplcmd += "EOP\r\n";

                //发送数据到打印机
                if (Connect_Printer())
                {
                    SendData_Printer(tsplcmd);
                    Close_Printer();
                }


            }
        }

        /// <summary>
        /// Prints max copies of a fixed 40 x 30 mm template, with max read from textBox24_1. Each
        /// copy is a separate job on its own connection and carries "[i/max]", so max 3 prints
        /// [1/3], [2/3] and [3/3]. A max of 0 or less prints nothing, and non-numeric text throws
        /// before printing.
        /// </summary>
        private void button52_Click(object sender, EventArgs e)
        {

            int i = 0;
            int max = 0;
            max = System.Convert.ToInt32(textBox24_1.Text);
            for (i = 1; i <= max; i++)
            {
                string begins = Convert.ToString(max);  //把max转换为字符串
                string sn = Convert.ToString(i);   //把 i 转为 字符串
                string tsplcmd = "";


                // The full settings header is rebuilt into every job, because each copy's string
                // starts from scratch.
                tsplcmd = "SIZE 40 mm, 30 mm\r\n";
                tsplcmd += "GAP 2 mm, 0 mm\r\n";
                tsplcmd += "BEEP\r\n";
                tsplcmd += "SPEED 6  \r\n";
                tsplcmd += "DENSITY 8\r\n";
                tsplcmd += "DIRECTION 1\r\n";
                tsplcmd += "OFFSET 0 mm\r\n";
                tsplcmd += "REFERENCE 8,5\r\n";

                tsplcmd += "CLS\r\n";
                tsplcmd += "TEXT 0,48,\"TSS24.BF2\",0,1,1,\" 1- 4\"\r\n";
                tsplcmd += "TEXT 0,72,\"TSS24.BF2\",0,1,1,\"拿铁咖啡拿铁咖啡拿铁咖啡\"\r\n";
                tsplcmd += "TEXT 0,96,\"TSS24.BF2\",0,1,1,\"咖啡的编号：0002\"\r\n";
                // The counter line is the only one that changes between copies.
                tsplcmd += "TEXT 0,120,\"TSS24.BF2\",0,1,1,\"[" + sn + "/" + begins + "]\"\r\n";
                tsplcmd += "TEXT 72,144,\"TSS24.BF2\",0,1,1,\"9dasfafdsfasdfasdfasdf\" \r\n";
                tsplcmd += "TEXT 0,168,\"TSS24.BF2\",0,1,1,\"SAMPLESHOP 冷热酸甜冷热酸甜冷热酸甜\"\r\n";
                tsplcmd += "TEXT 0,192,\"TSS24.BF2\",0,1,1,\": 0123 - 45678901\" \r\n";
                tsplcmd += "PRINT 1, 1\r\n";
                tsplcmd += "EOP\r\n";


                //发送数据到打印机
                if (Connect_Printer())
                {
                    SendData_Printer(tsplcmd);
                    Close_Printer();
                }


            }
        }

        /// <summary>
        /// Same template run as button52_Click, counted from textBox25_2.
        /// </summary>
        private void button53_Click(object sender, EventArgs e)
        {

            int i = 0;
            int max = 0;
            max = System.Convert.ToInt32(textBox25_2.Text);
            for (i = 1; i <= max; i++)
            {
                string begins = Convert.ToString(max);  //把max转换为字符串
                string sn = Convert.ToString(i);   //把 i 转为 字符串

                string tsplcmd = "";


                tsplcmd = "SIZE 40 mm, 30 mm\r\n";
                tsplcmd += "GAP 2 mm, 0 mm\r\n";
                tsplcmd += "BEEP\r\n";
                tsplcmd += "SPEED 6  \r\n";
                tsplcmd += "DENSITY 8\r\n";
                tsplcmd += "DIRECTION 1\r\n";
                tsplcmd += "OFFSET 0 mm\r\n";
                tsplcmd += "REFERENCE 8,5\r\n";

                tsplcmd += "CLS\r\n";
                tsplcmd += "TEXT 0,48,\"TSS24.BF2\",0,1,1,\" 1- 4\"\r\n";
                tsplcmd += "TEXT 0,72,\"TSS24.BF2\",0,1,1,\"拿铁咖啡拿铁咖啡拿铁咖啡\"\r\n";
                tsplcmd += "TEXT 0,96,\"TSS24.BF2\",0,1,1,\"咖啡的编号：0002\"\r\n";
                tsplcmd += "TEXT 0,120,\"TSS24.BF2\",0,1,1,\"[" + sn + "/" + begins + "]\"\r\n";
                tsplcmd += "TEXT 72,144,\"TSS24.BF2\",0,1,1,\"9dasfafdsfasdfasdfasdf\" \r\n";
                tsplcmd += "TEXT 0,168,\"TSS24.BF2\",0,1,1,\"SAMPLESHOP 冷热酸甜冷热酸甜冷热酸甜\"\r\n";
                tsplcmd += "TEXT 0,192,\"TSS24.BF2\",0,1,1,\": 0123 - 45678901\" \r\n";
                tsplcmd += "PRINT 1, 1\r\n";
                tsplcmd += "EOP\r\n";

                //发送数据到打印机
                if (Connect_Printer())
                {
                    SendData_Printer(tsplcmd);
                    Close_Printer();
                }


            }

        }

        /// <summary>
        /// Same template run as button52_Click, counted from textBox24_3.
        /// </summary>
        private void button54_Click_1(object sender, EventArgs e)
        {
            int i = 0;
            int max = 0;
            max = System.Convert.ToInt32(textBox24_3.Text);
            for (i = 1; i <= max; i++)
            {
                string begins = Convert.ToString(max);  //把max转换为字符串
                string sn = Convert.ToString(i);   //把 i 转为 字符串

                string tsplcmd = "";


                tsplcmd = "SIZE 40 mm, 30 mm\r\n";
                tsplcmd += "GAP 2 mm, 0 mm\r\n";
                tsplcmd += "BEEP\r\n";
                tsplcmd += "SPEED 6  \r\n";
                tsplcmd += "DENSITY 8\r\n";
                tsplcmd += "DIRECTION 1\r\n";
                tsplcmd += "OFFSET 0 mm\r\n";
                tsplcmd += "REFERENCE 8,5\r\n";

                tsplcmd += "CLS\r\n";
                tsplcmd += "TEXT 0,48,\"TSS24.BF2\",0,1,1,\" 1- 4\"\r\n";
                tsplcmd += "TEXT 0,72,\"TSS24.BF2\",0,1,1,\"拿铁咖啡拿铁咖啡拿铁咖啡\"\r\n";
                tsplcmd += "TEXT 0,96,\"TSS24.BF2\",0,1,1,\"咖啡的编号：0002\"\r\n";
                tsplcmd += "TEXT 0,120,\"TSS24.BF2\",0,1,1,\"[" + sn + "/" + begins + "]\"\r\n";
                tsplcmd += "TEXT 72,144,\"TSS24.BF2\",0,1,1,\"9dasfafdsfasdfasdfasdf\" \r\n";
                tsplcmd += "TEXT 0,168,\"TSS24.BF2\",0,1,1,\"SAMPLESHOP 冷热酸甜冷热酸甜冷热酸甜\"\r\n";
                tsplcmd += "TEXT 0,192,\"TSS24.BF2\",0,1,1,\": 0123 - 45678901\" \r\n";
                tsplcmd += "PRINT 1, 1\r\n";
                tsplcmd += "EOP\r\n";

                //发送数据到打印机
                if (Connect_Printer())
                {
                    SendData_Printer(tsplcmd);
                    Close_Printer();
                }


            }

        }
        #endregion

        /// <summary>
        /// Fills the count boxes read by button52_Click, button53_Click and button54_Click with a
        /// first preset.
        /// </summary>
        private void button51_Click_3(object sender, EventArgs e)
        {

            textBox24_1.Text = "2";

            textBox25_2.Text = "6";

            textBox24_3.Text = "8";

        }

        /// <summary>
        /// Second preset for the same three count boxes.
        /// </summary>
        private void button55_Click(object sender, EventArgs e)
        {
            textBox24_1.Text = "3";

            textBox25_2.Text = "5";

            textBox24_3.Text = "7";
        }
    }
}
