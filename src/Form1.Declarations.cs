/*
 * Declares static state, helper types and delegate signatures shared by the main form: a print
 * document, a USB printer interface GUID, a file path, the entered text and a print counter. It
 * also declares a holder for per-socket receive state and a struct for a device's MAC, IP, netmask
 * and gateway text. Being static, these fields are shared by every Form1 instance.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using RestSharp;
using IPAddressControlLib;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SqlClient;
using System.CodeDom.Compiler;


namespace PTtestDemo
{
    public partial class Form1 : Form
    {
        static PrintDocument fPrintDocument = new PrintDocument();
        static Guid GUID_DEVINTERFACE_USBPRINT = new Guid("28D78FAD-5A12-11D1-AE5B-0000F803A8C2");
        static string sendFilePath = "";
        static string inputtextvalue = "";  //输入框输入的数据
        static int printCount = 0;
        private class ReceiveObject
        {
            public Socket Client;
            public byte[] Buffer = new byte[4096];
            public MemoryStream Stream = new MemoryStream();
            /// <summary>
            /// Created unsignaled, so any wait on it blocks until it is set.
            /// </summary>
            public ManualResetEvent ReceiveDone = new ManualResetEvent(false);
        }
        public delegate void ContinueTest();
        private delegate void OneStringParameterDelegate(string message,ListBox listbox_databuff2);
        private delegate void delegateDisplay();
        struct fm1_lan_parameters
        {
            public string mac;               
            public string ip;     
            public string netmask;       
            public string gateway;
        }
    }
}
