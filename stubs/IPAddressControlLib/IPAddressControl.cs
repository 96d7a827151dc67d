// Stand-in for the outside control IPAddressControlLib.IPAddressControl, which no package
// registry serves: a TextBox holding a dotted IPv4 address, with GetAddressBytes() parsed from
// its text. It is compiled into Upgrader.exe.
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
        /// <summary>
        /// The four octets of the address in the box; a missing or unreadable octet gives 0.
        /// </summary>
        public byte[] GetAddressBytes()
        {
            byte[] bytes = new byte[4];
            string[] octets = Text.Split('.');
            for (int i = 0; (i < bytes.Length) && (i < octets.Length); i++)
            {
                byte.TryParse(octets[i].Trim(), out bytes[i]);
            }
            return bytes;
        }
    }
}
