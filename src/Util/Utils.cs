/*
 * Supplies device identifiers: the hardware address of a non-loopback network adapter, an empty
 * IMEI, and a random id kept in PlayerPrefs.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// 设备信息（SPP请求附带）
    /// </summary>
    public static class Utils
    {
        public static string getMac()
        {
            try
            {
                // Takes the first adapter in enumeration order that is not loopback and has a
                // hardware address, whether it is up or not; ToString gives its hex digits with no
                // separators.
                var nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                    n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
            }
            catch (Exception)
            {
                // Any failure while querying adapters yields an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// 非手机设备没有IMEI
        /// </summary>
        public static string getImei()
        {
            return string.Empty;
        }

        /// <summary>
        /// 设备唯一编号，第一次生成后保存
        /// </summary>
        public static string getUUID()
        {
            string uuid = PlayerPrefs.GetString("deviceUUID", string.Empty);
            if (string.IsNullOrEmpty(uuid))
            {
                // "N" gives 32 hex digits with no hyphens; saving it returns the same value on
                // later launches until PlayerPrefs is cleared.
                uuid = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString("deviceUUID", uuid);
                PlayerPrefs.Save();
            }
            return uuid;
        }
    }
}
