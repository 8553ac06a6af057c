/*
 * Numeric status codes, each with an explicit value, so moving members around never changes what
 * they equal. IStatusHandler uses these values to pick a handler.
 */
using LitJson;

namespace Galletor.Hunter.Model.Application
{
    public enum StatusCode
    {
        OutOfBattlePoint = 96,        // 战斗点不足
        OutOfActionPoint = 97,   // 行动力不足
        InsufficientCrystal = 99,           // 水晶不足
        ServerIsUnderMaintenance = 888,     // 服务器正在维护
        PreventIndulge = 993,               // 防沉迷

        #region 系统错误码
        SessionExpired = 1,   // session失效
        SameIdLogin = 2,      // 同一玩家在多个设备登陆    
        #endregion

        AddFreeEnergyError = 2607,  //领取免费体力，时间没到。

    }
}
