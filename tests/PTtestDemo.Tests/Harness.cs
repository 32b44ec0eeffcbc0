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

        public App()
        {
            Form.Show();
            Pump();
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(Form);
        }

        public T Get<T>(string name, T value)
        {
            typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).SetValue(Form, value);
            return value;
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

        public void Dispose()
        {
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

        public LanPrinter()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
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
