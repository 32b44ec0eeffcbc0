using System.Windows.Forms;
using System.IO.Ports;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using System.Web;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;



namespace PTtestDemo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Code page of the text sent to the printer, the one of the Chinese template text.
        /// </summary>
        const string EncodingType = "GB2312";
        /// <summary>
        /// Raw TCP port of a network printer.
        /// </summary>
        const int LanPort = 9100;
        /// <summary>
        /// UDP port that printers answer the search request on, and the request itself; each
        /// answer is "mac,ip,netmask,gateway" in ASCII.
        /// </summary>
        const int SearchPort = 9101;
        const string SearchRequest = "SEARCH PRINTER\r\n";

        bool gb_is_esc = true;
        bool gb_is_tspl = false;

        byte[] received = new byte[64];
        Task readIn;
        byte[] Data;
        byte[] SendBmpData;
        uint sendWidth;
        uint sendHeight;
        int countNUM = 0;
        bool Is_Count = false;
        bool Is_ContinueTest = false;
        bool isConn = false;
        Thread thdContinueTest;
        bool SelectBinFile = false;

        SerialPort serialPort;
        Socket lanSocket;

        /// <summary>
        /// Opens the port chosen in groupBox_portselect, closing one still open first. Says so in
        /// a MessageBox and returns false when it can't.
        /// </summary>
        public bool Connect_Printer()
        {
            Close_Printer();
            try
            {
                if (radioButton_USB.Checked)
                {
                    if (!NewUsb.FindUSBPrinter())
                    {
                        MessageBox.Show("未找到USB打印机！");
                        return false;
                    }
                }
                else if (radioButton_COM.Checked)
                {
                    serialPort = new SerialPort(comboBox_com_port.Text, Convert.ToInt32(comboBox_baudrate.Text));
                    serialPort.Open();
                }
                else
                {
                    lanSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    lanSocket.Connect(IPAddress.Parse(ipAddressControl1.Text.Trim()), LanPort);
                    isConn = true;
                }
                return true;
            }
            catch (Exception ex)
            {
                Close_Printer();
                MessageBox.Show("连接打印机失败：" + ex.Message);
                return false;
            }
        }

        public void SendData_Printer(byte[] data)
        {
            if (lanSocket != null)
                lanSocket.Send(data);
            else if (serialPort != null)
                serialPort.Write(data, 0, data.Length);
            else
                NewUsb.WriteDataToUSB(data);
        }

        public void SendData_Printer(string data)
        {
            SendData_Printer(Encoding.GetEncoding(EncodingType).GetBytes(data));
        }

        public void SendData2USB(string data)
        {
            NewUsb.WriteDataToUSB(Encoding.GetEncoding(EncodingType).GetBytes(data));
        }

        public void SendData2USB(byte[] data)
        {
            NewUsb.WriteDataToUSB(data);
        }

        /// <summary>
        /// Closes what Connect_Printer opened; does nothing when nothing is open.
        /// </summary>
        public void Close_Printer()
        {
            Close_Printer(false);
        }

        /// <summary>
        /// With shutdown, a LAN connection is shut down first, so that the printer takes every
        /// byte before the port goes.
        /// </summary>
        public void Close_Printer(bool shutdown)
        {
            if (shutdown && lanSocket != null)
                ShutdownLongConnect();
            // The state reads close from another thread, so each handle is taken before it closes.
            Socket socket = Interlocked.Exchange(ref lanSocket, null);
            if (socket != null)
                socket.Close();
            SerialPort serial = Interlocked.Exchange(ref serialPort, null);
            if (serial != null)
                serial.Close();
            NewUsb.CloseUSBPort();
        }

        /// <summary>
        /// Shuts the LAN socket down in both directions; Close_Printer then closes it.
        /// </summary>
        public void ShutdownLongConnect()
        {
            if (lanSocket != null)
                lanSocket.Shutdown(SocketShutdown.Both);
            isConn = false;
        }

        /// <summary>
        /// Moves box to (x, y) and shows it in front, hiding the other mode panel standing there.
        /// </summary>
        private void show_groupbox(GroupBox box, int x, int y)
        {
            foreach (GroupBox panel in new GroupBox[] { groupBox_basicfunction, tspl_basic_set })
                if (panel != box && panel.Location == new System.Drawing.Point(x, y))
                    panel.Visible = false;
            box.Location = new System.Drawing.Point(x, y);
            box.Visible = true;
            box.BringToFront();
        }

        /// <summary>
        /// The counting worker: sends the send box over the open connection, counts it in
        /// label_countNUM and pauses half a second, again while Is_Count. The first round does not
        /// wait for Is_Count, which button_begin_count_Click sets only after starting the thread.
        /// </summary>
        private void SetContinueTest()
        {
            do
            {
                byte[] data = null;
                Invoke(new delegateDisplay(() => data = check_sendbox_hex.Checked
                    ? HexStrToByte(textBox_input.Text)
                    : Encoding.GetEncoding(EncodingType).GetBytes(textBox_input.Text)));
                SendData_Printer(data);
                countNUM++;
                Invoke(new delegateDisplay(() => label_countNUM.Text = Convert.ToString(countNUM)));
                Thread.Sleep(500);
            } while (Is_Count);
        }

        /// <summary>
        /// Sends the search request to SearchAddress and lists each printer that answers within
        /// about two seconds as "IP MAC netmask gateway".
        /// </summary>
        private void search_wifi_printer()
        {
            using (Socket udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                udp.EnableBroadcast = true;
                udp.Bind(new IPEndPoint(IPAddress.Any, 0));
                IPAddress address = IPAddress.Parse(ConfigurationManager.AppSettings["SearchAddress"]);
                udp.SendTo(Encoding.ASCII.GetBytes(SearchRequest), new IPEndPoint(address, SearchPort));
                DateTime end = DateTime.Now.AddSeconds(2);
                while (DateTime.Now < end)
                {
                    ReceiveObject state = new ReceiveObject { Client = udp };
                    udp.BeginReceive(state.Buffer, 0, state.Buffer.Length, SocketFlags.None, SearchReceived, state);
                    if (!state.ReceiveDone.WaitOne(end - DateTime.Now))
                        break;
                    string[] answer = Encoding.ASCII.GetString(state.Stream.ToArray()).Trim().Split(',');
                    if (answer.Length != 4)
                        continue;
                    fm1_lan_parameters printer = new fm1_lan_parameters { mac = answer[0], ip = answer[1], netmask = answer[2], gateway = answer[3] };
                    listBox_searchip_fm1.Invoke(new OneStringParameterDelegate((message, listbox) => listbox.Items.Add(message)),
                        printer.ip + " " + printer.mac + " " + printer.netmask + " " + printer.gateway, listBox_searchip_fm1);
                }
            }
        }

        private static void SearchReceived(IAsyncResult result)
        {
            ReceiveObject state = (ReceiveObject)result.AsyncState;
            try
            {
                int count = state.Client.EndReceive(result);
                state.Stream.Write(state.Buffer, 0, count);
                state.ReceiveDone.Set();
            }
            catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
            {
                // The socket was closed when the search time ran out.
            }
        }

        /// <summary>
        /// Hex tokens such as "41" to text in the given encoding.
        /// </summary>
        private string HexStrToStr(string[] hex, Encoding encoding)
        {
            byte[] bytes = new byte[hex.Length];
            for (int i = 0; i < hex.Length; i++)
                bytes[i] = Convert.ToByte(hex[i], 16);
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// "1A2B" to 1A 2B; spaces between the bytes are passed over.
        /// </summary>
        private byte[] HexStrToByte(string hex)
        {
            hex = hex.Replace(" ", "");
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        private void TimedSendAppend(string text)
        {
            textBox_sendtxt.AppendText(text);
        }

        private void SendAppend(string text)
        {
            textBox_input.AppendText(text);
        }

        private byte[] StreamToBytes(Stream stream)
        {
            MemoryStream memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        private byte[] ReadBinFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// Low byte first, as ESC/POS's xL xH.
        /// </summary>
        private void ConvertIntToByteArray(short value, ref byte[] bytes)
        {
            bytes[0] = (byte)(value & 0xFF);
            bytes[1] = (byte)((value >> 8) & 0xFF);
        }
    }
}
