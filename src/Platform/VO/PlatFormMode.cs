namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// 平台枚举
    /// </summary>
    public enum PlatFormMode
    {
        /// <summary>
        /// Values run from 0 to 39 with no gaps: Android channels 1 to 25, Windows Phone 26 to 27,
        /// iOS 28 to 39. A new member needs a number above 39 to leave existing values unchanged.
        /// </summary>
        DEFAULT = 0, //默认

        #region Android 平台
        ANDROID_91 = 1,          //91渠道
        ANDROID_AMIGO = 2,       //AMIGO渠道
        ANDROID_ANYSDK = 3,      //ANYSDK渠道
        ANDROID_ANZHI = 4,       //安智渠道
        ANDROID_BAIDUGAME = 5,    //百度游戏渠道
        ANDROID_CHONGCHONG = 6,   //虫虫智能渠道
        ANDROID_DOWNJOY = 7,      //当乐游戏渠道
        ANDROID_DUOKU = 8,        //多酷渠道
        ANDROID_FEILIU = 9,       //飞流渠道
        ANDROID_HUAWEI = 10,      //华为渠道
        ANDROID_LENOVO = 11,      //联想渠道
        ANDROID_OPPO = 12,        //Oppo渠道
        ANDROID_QIHOO = 13,       //奇虎360渠道
        ANDROID_TENGXUN = 14,     //腾讯MSDK渠道
        ANDROID_WDJ = 15,         //豌豆荚渠道
        ANDROID_UCGAME = 16,      //UC游戏渠道
        ANDROID_XIAOMI = 17,      //小米渠道
        ANDROID_YK = 18,          //YK渠道
        ANDROID_VIVO = 19,        //VIVO渠道
        ANDROID_QIANBAO = 20,     //91钱宝渠道
        ANDROID_THARN = 21,       //搜狗渠道
		ANDROID_YOUYI = 22,        //优亦渠道
		ANDROID_DM = 23,			//当贝渠道
        ANDROID_456 = 24,
        ANDROID_YIJIE = 25, //益接渠道
		#endregion

        #region Window Phone 平台
        /// <summary>
        /// Numbering continues straight on from the Android channels; iOS picks up at 28.
        /// </summary>
        PSV = 26,            //Psv机型
        WP_MH = 27,          //Wp服
        #endregion
        /// <summary>
        /// IOS平台
        /// </summary>
        #region IOS 平台
        IOS_91 = 28,             //IOS 91助手渠道
        IOS_DangLe = 29,         //IOS 当乐渠道
        IOS_KY = 30,             //IOS 快用渠道
        IOS_HAIMA = 31,          //IOS 海马渠道
        IOS_I4 = 32,             //IOS i4渠道
        IOS_GUOPAN = 33,         //IOS 果盘渠道
        IOS_TONGBU = 34,         //IOS 同步推渠道
        IOS_LianZhong = 35,      //IOS 联众助手渠道
        IOS_FLJB = 36,           //IOS 凤凰金币渠道
        IOS_ITOOLS = 37,         //IOS ITools渠道
        IOS_25PP = 38,         //IOS 25PP渠道
        /// <summary>
        /// The highest value in the enum.
        /// </summary>
        IOS_JP = 39, //IOS 日本渠道
        #endregion
    }
}
