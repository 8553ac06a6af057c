namespace Galletor.Hunter.Util.VO
{
    public enum DeviceInfoMode
    {
        /// <summary>
        /// DeviceUUID = 0 is the default; explicit values keep their numbers if members are
        /// reordered.
        /// </summary>
        DeviceUUID = 0,     //设备的唯一标识
        DeviceMAC = 1,      //MAC地址
        DeviceIDFA = 2,     //IOS 广告id
        DeviceIMEI = 3,     //手机串号
        DeviceTOKEN = 4     //推送的TOKEN
    }
}
