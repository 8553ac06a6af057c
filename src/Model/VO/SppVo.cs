/*
 * Defines the plain data shapes for server-list and login responses, plus the login payload that
 * is posted back. SppResult wraps a return code, a message and untyped JSON data, while
 * SppServerListRet and SppIndex each carry an array of SppServerItem. SppPuinfo is the only type
 * with behaviour: it writes its fields either into a Unity WWWForm or into a hand-built JSON
 * string.
 */
using UnityEngine;

namespace Galletor.Hunter.Model.VO
{
    public class SppVo
    {
    }

    /// <summary>
    /// 游戏的首服务器列表和log地址
    /// </summary>
    public class SppIndex
    {
        /// <summary>
        /// 总的默认的服务器编号
        /// </summary>
        public int defaultServerId;
        /// <summary>
        /// 所有的服务器列表
        /// </summary>
        public SppServerItem[] serverList;
        /// <summary>
        /// 最后登录的服务器编号
        /// </summary>
        public int lastLoginServerId;

        /// <summary>
        /// A resolved server entry kept next to defaultServerId; it starts out null.
        /// </summary>
        public SppServerItem defaultServer;
    }

    /// <summary>
    /// Generic response envelope: data stays as LitJson JsonData so each caller reads its own
    /// fields from it.
    /// </summary>
    public class SppResult
    {
        public int retcode;
        public string message;
        public LitJson.JsonData data;
    }

    public class SppServerListRet
    {
        public SppServerItem[] serverlist;
        public int defaultsid;
    }

    public class SppServerItem
    {
        public int lv;
        public int serverId;
        public string serverName;
        public string serverUrl;
        /// <summary>
        /// 服务器状态：1正常，2维护，3暂停，4推荐 5爆满
        /// </summary>
        public int status;
        public int ServerStatus2 = -1; // 服务器状态,默认为-1,服务器连上以后设置为0，连不上，则要重新设置为-1
        public string chatServer; //聊天服务器地址

        public int chatPort; //聊天服务器端口号
        public int ServerHasRole; //服务器是否创建角色
        public string ServerExt1; //扩展字段
        public string ServerExt2;
        public string ServerExt3;
    }

    public class SppLoginResult
    {
        public SppPuinfo puinfo;
    }

    public class SppPuinfo
    {
        /// <summary>
        /// Starts as an empty string rather than null, unlike the other string fields here.
        /// </summary>
        public string platUid = string.Empty;
        public uint ptime;
        public string puid;
        public string sign;
        public string Puname;
        public string PSign;
        public string PWSign;
        public int IsBind;
        public string guid, gname;
        public string access_token;
        public string bstr; //点点先玩玩年龄段

        /// <summary>
        /// Always writes platUid, puid, sign and ptime, in that order; ptime becomes its decimal
        /// text, so 1500 posts as "1500".
        /// </summary>
        public void addToForm(WWWForm form)
        {
            form.AddField("platUid", platUid);
            form.AddField("puid", puid);
            form.AddField("sign", sign);
            form.AddField("ptime", ptime.ToString());
            // access_token is posted only when it is neither null nor empty, so a login without a
            // token sends just the four base fields.
            if (!string.IsNullOrEmpty(access_token))
            {
                form.AddField("access_token", access_token);
            }
        }


        /// <summary>
        /// Builds the JSON by string concatenation with every value quoted, so ptime and IsBind
        /// come out as strings; for example, IsBind 1 gives "IsBind":"1".
        /// </summary>
        public string toJsonString
        {
            get
            {
                // The "sign" key takes PSign, not the sign field, and platUid, sign and bstr are
                // left out of the output.
                return "{\"puid\":\"" + puid + "\",\"Puname\":\"" + Puname + "\",\"gname\":\"" + gname + "\",\"access_token\":\"" + access_token + "\" ,\"sign\":\"" + PSign + "\",\"ptime\": \"" + ptime + "\",\"PWSign\":\"" + PWSign + "\",\"IsBind\":\"" + IsBind + "\",\"guid\":\"" + guid + "\"}";
            }
        }
    }
}
