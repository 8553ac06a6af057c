using LitJson;
using UnityEngine;

namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// Public lowercase fields carry the raw reply. The properties below only expose those fields.
    /// </summary>
    public class GameResponse
    {
        /// <summary>
        /// 时间
        /// </summary>
        public int ct;
        /// <summary>
        /// 返回数据
        /// </summary>
        public JsonData data;
        /// <summary>
        /// 返回提示消息
        /// </summary>
        public string msg;
        /// <summary>
        /// 请求的返回结果
        /// </summary>
        public int code;
        /// <summary>
        /// system字段
        /// </summary>
        public JsonData system;
        /// <summary>
        /// 接口地址
        /// </summary>
        public string url;

        /// <summary>
        /// 响应的数据
        /// </summary>
        public JsonData Data
        {
            get
            {
                return this.data;
            }
        }
        /// <summary>
        /// 是否是错误包
        /// </summary>
        public bool IsError
        {
            // Any nonzero code counts as an error, including positive values.
            get { return this.code != 0; }
        }
        /// <summary>
        /// 消息
        /// </summary>
        public string Msg
        {
            get { return this.msg; }
        }
        /// <summary>
        /// 获得状态
        /// </summary>
        public int Status
        {
            get
            {
                return this.code;
            }
        }
        /// <summary>
        /// 获取系统消息
        /// </summary>
        public JsonData System
        {
            get { return this.system; }
        }

        /// <summary>
        /// 获取Data中的内容
        /// </summary>
        /// <typeparam name="T">返回数据的类型</typeparam>
        public T Get<T>()
        {
            // Uses a generic GetType extension on JsonData to convert data, not object.GetType.
            return this.data.GetType<T>();
        }
    }
}
