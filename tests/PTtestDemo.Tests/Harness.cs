using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PTtestDemo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PTtestDemo.Tests
{
    /// <summary>
    /// The main window as Program makes it, shown, with the controls reached by their names.
    /// </summary>
    sealed class App : IDisposable
    {
        public readonly Form1 Form = new Form1();
        /// <summary>The text of each message box and the type of each other dialog, closed as they open.</summary>
        public readonly List<string> Dialogs = new List<string>();
        /// <summary>The file that a file dialog chooses.</summary>
        public string File;
        readonly System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 50 };
        readonly HashSet<Form> answered = new HashSet<Form>();

        public App()
        {
            answer.Tick += Answer;
            answer.Start();
            Form.Show();
            Pump();
        }

        void Answer(object sender, EventArgs e)
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (dialog == Form || !answered.Add(dialog))
                    continue;
                if (dialog.GetType().Name == "DialogForm")
                {
                    dialog.Controls.OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown).Text = File;
                    dialog.Controls.OfType<Button>().First(button => button.Text == "Open").PerformClick();
                    continue;
                }
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Dialogs.Add(text != null ? (string)text.GetValue(dialog) : dialog.GetType().Name);
                dialog.Close();
            }
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(Form);
        }

        /// <summary>Shows the panel and tab page that hold the control, as a person would open them.</summary>
        public T Show<T>(string name) where T : Control
        {
            T control = Get<T>(name);
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                parent.Visible = true;
                if (parent is TabPage page)
                    ((TabControl)page.Parent).SelectedTab = page;
            }
            Pump();
            return control;
        }

        public void Click(string name)
        {
            Show<Button>(name).PerformClick();
            Pump();
        }

        public void Text(string name, string text)
        {
            Show<Control>(name).Text = text;
        }

        public void Select(string name, int index)
        {
            Show<ComboBox>(name).SelectedIndex = index;
        }

        public void Check(string name, bool value = true)
        {
            Control box = Show<Control>(name);
            if (box is RadioButton radio) radio.Checked = value;
            else ((CheckBox)box).Checked = value;
            Pump();
        }

        public void Lan()
        {
            Check("radioButton_LAN");
            Text("ipAddressControl1", "127.0.0.1");
        }

        /// <summary>A file made for the test, with the given bytes.</summary>
        public static string TempFile(byte[] bytes, string extension = ".txt")
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>A 10 x 3 white bitmap whose top left pixel is black.</summary>
        public static string MadeBitmap()
        {
            string path = TempFile(new byte[0], ".bmp");
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(10, 3))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                    graphics.Clear(System.Drawing.Color.White);
                bitmap.SetPixel(0, 0, System.Drawing.Color.Black);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            return path;
        }

        public static void Pump(int milliseconds = 0)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            } while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>Pumps the window's messages until the condition holds, five seconds at most.</summary>
        public static bool Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
                Pump(20);
            return condition();
        }

        /// <summary>Waits for the last state read, which closes the shared USB port when it ends.</summary>
        public void AwaitStateRead()
        {
            System.Threading.Tasks.Task read = Get<System.Threading.Tasks.Task>("readIn");
            Assert.True(read == null || Until(() => read.IsCompleted));
            Pump(100);
        }

        public void Dispose()
        {
            AwaitStateRead();
            answer.Stop();
            Form.Dispose();
        }
    }

    /// <summary>
    /// A network printer inside the test: takes connections on 127.0.0.1:9100 and keeps every byte.
    /// </summary>
    sealed class LanPrinter : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 9100);
        readonly MemoryStream received = new MemoryStream();
        int connections;

        TcpClient current;

        public LanPrinter()
        {
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = current = listener.AcceptTcpClient())
                    {
                        Interlocked.Increment(ref connections);
                        NetworkStream stream = client.GetStream();
                        byte[] buffer = new byte[65536];
                        int count;
                        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                            lock (received) received.Write(buffer, 0, count);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public int Connections { get { return connections; } }

        /// <summary>What has reached the printer, once nothing more comes for a moment.</summary>
        public byte[] Bytes()
        {
            long last = -1;
            for (int i = 0; i < 50; i++)
            {
                App.Pump(100);
                lock (received)
                {
                    if (received.Length == last) break;
                    last = received.Length;
                }
            }
            lock (received) return received.ToArray();
        }

        public string Text()
        {
            return Encoding.GetEncoding("GB2312").GetString(Bytes());
        }

        public void Dispose()
        {
            listener.Stop();
            current?.Close();
        }
    }

    /// <summary>
    /// stubs/printer.py started for one test: USB at /dev/usb/lp0, its TCP port moved out of the
    /// way of LanPrinter, and every line it prints kept.
    /// </summary>
    sealed class StubPrinter : IDisposable
    {
        readonly Process process;
        readonly List<string> lines = new List<string>();

        public StubPrinter(string options = "")
        {
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/printer.py"));
            process = Process.Start(new ProcessStartInfo("python3", "-u " + script + " --tcp-port 0 " + options)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            Assert.True(App.Until(() => Lines("ready").Any()), "the stand-in printer did not start");
        }

        public string[] Lines(string port)
        {
            lock (lines) return lines.Where(line => line.StartsWith(port)).ToArray();
        }

        /// <summary>The bytes that reached the stand-in on a port, joined.</summary>
        public byte[] Bytes(string port)
        {
            return Lines(port).SelectMany(line => line.Split('\t')[1].Split(' ')).Select(hex => Convert.ToByte(hex, 16)).ToArray();
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit();
        }
    }
}
