// Stand-in for the IP address control library, which no package registry serves: a plain text
// control whose Text is the dotted address, enough for the designer and the connection code.
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
    }
}
