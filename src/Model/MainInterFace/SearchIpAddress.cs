using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Galletor.Hunter.Model.MainInterFace
{
    /// <summary>
    /// 本机 IP 地址（取本机网卡上的第一个 IPv4 地址）
    /// </summary>
    public class SearchIpAddress
    {
        private string _ipAdd;

        public string IPAdd
        {
            get
            {
                // Looked up once, so later network changes are not seen. search never returns
                // null, so the cache holds after the first read.
                if (_ipAdd == null)
                {
                    _ipAdd = search();
                }
                return _ipAdd;
            }
        }

        private static string search()
        {
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces that are down and loopback adapters are skipped. Only IPv4 addresses
                // count.
                if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (var addr in ni.GetIPProperties().UnicastAddresses)
                {
                    if (addr.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return addr.Address.ToString();
                    }
                }
            }
            // With no usable address the result is 127.0.0.1.
            return IPAddress.Loopback.ToString();
        }
    }
}
