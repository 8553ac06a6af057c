/*
 * Keeps the app's version record and the data version record in Unity PlayerPrefs as JSON text,
 * loading them lazily and writing them back after every change. getLocalVersion must run first: it
 * loads the stored VersionVO, or builds a new one when none is stored or when the stored app
 * version differs from the running one. updateVersion and updateDateVersion then patch fields and
 * persist the whole record, and DateVersion loads or creates the data version record. VersionVO
 * serialises itself by string concatenation and keeps its three sub-versions in an httpVersionVO,
 * which its setters create on demand.
 */
using System;
using UnityEngine;
using LitJson;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Model.Upgrade.VO
{
    public class LocalVersionVO
    {
        private VersionVO _verison;
        private DataVersionVO _dateVersion;
        /// <summary>
        /// These keys are already upper case, and loadFromJson relies on that because it looks keys
        /// up with ToUpper. A lower-case key here would be written but never read back.
        /// </summary>
        private string _versionPath = "VERSION_VERSION";
        private string _dataVersionPath = "VERSION_DATAVERSION";
        private string _assetVersionPath = "VERSION_ASSETVERSION";

        public LocalVersionVO()
        {

        }

        /// <summary>
        /// The record is loaded only once per instance. After _verison is set, later calls just
        /// invoke callAction synchronously, whatever version is passed.
        /// </summary>
        public void getLocalVersion(string version, Action callAction)
        {
            if (_verison == null)
            {
                //加载版本文件
                _verison = loadFromJson<VersionVO>(_versionPath);
                if (_verison != null)
                {
                    Debug.Log("读取了缓存的版本文件！");
                    // A stored record from another app version is replaced by a fresh one, so its
                    // stored data and asset versions fall back to the VersionVO defaults.
                    if (!_verison.appversion.Equals(version))
                    {
                        //app大版本变动了 数据走服务器的重置
                        _verison = null;
                        createVersion(version);
                        checkDateVersion();
                        checkAssetVersion();
                    }
                }
                else
                {
                    //第一次启动游戏
                    createVersion(version);
                }

            }
            callAction();
        }
        public DataVersionVO DateVersion
        {
            get
            {
                // The record is read from PlayerPrefs on first access. If nothing usable is
                // stored, a default DataVersionVO is created and saved so that later starts find
                // it.
                if (_dateVersion == null)
                {

                    _dateVersion = loadFromJson<DataVersionVO>(_dataVersionPath);
                    if (_dateVersion == null)
                    {
                        Debug.Log("DateVersion == null");
                        _dateVersion = new DataVersionVO();
                        PlayerPrefs.SetString(_dataVersionPath, _dateVersion.ToJsonString);
                        PlayerPrefs.Save();
                    }
                }
                Debug.Log(_dateVersion.ToJsonString);
                return _dateVersion;
            }
        }

        public void updateVersion(string data = null, string asset = null, string dasset = null)
        {
            // Does nothing until getLocalVersion has loaded or created the record. A null or empty
            // argument leaves the matching version unchanged.
            if (_verison == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(dasset))
            {
                _verison.dassetversion = dasset;
            }

            if (!string.IsNullOrEmpty(asset))
            {
                _verison.assetversion = asset;
            }

            if (!string.IsNullOrEmpty(data))
            {
                _verison.dataversion = data;
            }

            PlayerPrefs.DeleteKey(_versionPath);
            PlayerPrefs.SetString(_versionPath, _verison.ToJsonString);
            PlayerPrefs.Save();
        }

        public void updateDateVersion(string key,string value)
        {
            // Takes effect only after DateVersion has been read once. key must match a public
            // field of DataVersionVO exactly; reflection assigns the string value to it. The
            // record is saved again even when the key was missing.
            if (_dateVersion == null)
            {
                return;
            }
            Type _type = typeof(DataVersionVO);
            System.Reflection.FieldInfo _fieldInfo = _type.GetField(key);
            if (_fieldInfo == null)
            {
                Debug.LogWarning("miss key " + key);
            }
            else
            {
                _fieldInfo.SetValue(_dateVersion, value);
            }

            PlayerPrefs.DeleteKey(_dataVersionPath);
            PlayerPrefs.SetString(_dataVersionPath, _dateVersion.ToJsonString);
            PlayerPrefs.Save();
        }

        public VersionVO version
        {
            get
            {
                return _verison;
            }
        }

        T loadFromJson<T>(string path)
        {
            // A missing key, an empty stored string and text that fails to parse all yield
            // default(T). That is null for the class types used here, so callers treat null as
            // nothing stored.
            if (PlayerPrefs.HasKey(path.ToUpper()))
            {
                string local = PlayerPrefs.GetString(path.ToUpper());
                if (local != null && local.Length >= 1)
                {
                    try
                    {
                        return JsonMapper.ToObject<T>(local);                        
                    }
                    catch (JsonException e)
                    {
                        MLogger.LogWarning("LocalVersionVO loadFromJson JsonException: " + e.Message);
                        return default(T);
                    }
                }
                else
                {
                    return default(T);
                }
            }
            return default(T);
        }

        private void createVersion(string version)
        {
            _verison = new VersionVO();
            _verison.appversion = version;
            PlayerPrefs.DeleteKey(_versionPath);
            PlayerPrefs.SetString(_versionPath, _verison.ToJsonString);
            PlayerPrefs.Save();
        }

        void checkDateVersion()
        {
        }

        void checkAssetVersion()
        {

        }
    }

    //联网获取的版本文件
    public class VersionVO
    {
        /*
         * iOS : 是否执行立即更新操作
         * true : 立即更新
         * false : 不进行立即更新
         * Android : 是否强制让用户手动进行更新操作
         * true : 立即更新
         * false : 不进行立即更新
         */
        public bool update = false;
        public string appurl = string.Empty;
        public string appversion = string.Empty;
        public httpVersionVO http;
        public string cdn = string.Empty;

        public VersionVO()
        {

        }

        public string ToJsonString
        {
            get
            {
                // The update flag is written as the quoted text of bool.ToString. The http
                // sub-versions are read through the data, asset and dasset getters, so a null http
                // writes the fallback string for each.
                return @"{""http"":{""data"":""" + data + @""",""asset"":""" + asset + @""" ,""dasset"":""" + dasset +
                    @"""},""appversion"": """ + appversion + @""",""appurl"":""" + appurl + @""",""update"":""" + update + @""",""cdn"":""" + cdn + @"""}";
            }
        }

        public string data
        {
            // Without an http block, each getter returns the same fixed fallback string. The
            // write-only ...version setters create the block first, so setting one sub-version
            // leaves the other two as empty strings rather than at the fallback.
            get { if (http != null) return http.data; return "19800101.01"; }
        }
        public string dataversion
        {
            set { if (http == null) http = new httpVersionVO(); http.data = value; }
        }
        public string asset
        {
            get { if (http != null) return http.asset; return "19800101.01"; }
        }
        public string assetversion
        {
            set { if (http == null) http = new httpVersionVO(); http.asset = value; }
        }
        //静态的数据包版本
        public string dasset
        {
            get { if (http != null) return http.dasset; return "19800101.01"; }
        }
        public string dassetversion
        {
            set { if (http == null) http = new httpVersionVO(); http.dasset = value; }
        }

    }

    public class httpVersionVO
    {
        public string data = string.Empty;
        public string asset = string.Empty;
        public string dasset = string.Empty;

        public httpVersionVO() { }
    }

}
