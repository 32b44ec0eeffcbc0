using System.Windows.Forms;
using System.IO.Ports;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using System.Web;



namespace PTtestDemo
{
}
