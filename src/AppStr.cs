/*
 * Holds a single public string, strMapData, with no logic around it.
 */
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;

internal class AppStr
{
    public string strMapData;
}
