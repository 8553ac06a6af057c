/*
 * Brings the client's static game tables up to date and loads them into StaticHttpData.
 * loadServerJsonData asks the server for the current version of each table. The coroutine
 * checkVersionAndLoad then reads every table whose versioned cache file exists and parses, and
 * collects the rest for download through loadServerData. Each downloaded table is written to a new
 * versioned file and parsed. Once every response is back, either updateSuccess tells UpgradeModel
 * the data is ready, or, if any download failed, the whole check starts over; progress on the
 * login loading screen is ready tables over the length of the key list.
 */
using UnityEngine;
using System.Collections;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using LitJson;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Model.Upgrade;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.VO.Common;
using System.Linq;
using Galletor.Hunter.Framework.Resource;
using Galletor.Hunter.Model.Attribute;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Login;

namespace Galletor.Hunter.Model.Upgrade.Utils
{
    /// <summary>
    /// Obtained through SingletonMono.GetInstance; being a MonoBehaviour lets it run
    /// checkVersionAndLoad as a coroutine.
    /// </summary>
    [SingletonMonoAttribute]
    class DataUpdateUtil : MonoBehaviour
    {
        /// <summary>
        /// Prefix of cache file names, built as prefix + upper-case key + "_" + server version,
        /// e.g. key "role_exp" at version "12" gives "LOCAL_DATA_ROLE_EXP_12".
        /// </summary>
        public const string DATAPRE = "LOCAL_DATA_";
        /// <summary>
        /// Held from the moment a version request is sent until the round ends in updateSuccess or
        /// a retry, so overlapping calls to loadServerJsonData are ignored.
        /// </summary>
        bool _loadlock = false;
        /// <summary>
        /// Download responses still awaited; when it reaches zero the outcome of the round is
        /// decided.
        /// </summary>
        int _locknum = 0;
        /// <summary>
        /// Tables ready so far, from cache or download; numerator of the progress value.
        /// </summary>
        int _successnum = 0;
        /// <summary>
        /// Number of keys in the table list; denominator of the progress value.
        /// </summary>
        int _totalTask = 0;
        /// <summary>
        /// Downloads started but not yet successful; a nonzero value once all responses are in
        /// means at least one failed.
        /// </summary>
        int _loadTask = 0;
        float progress = 0;
        /// <summary>
        /// False while a round runs and true after updateSuccess.
        /// </summary>
        public  bool IsInit = false;
        /// <summary>
        /// Counts loadServerJsonData attempts since InitState, automatic retries included.
        /// </summary>
        private int DataInitNum = 0;
        public static DataUpdateUtil Instance
        {
            get
            {
                return SingletonMono.GetInstance<DataUpdateUtil>();
            }
        }
        /// <summary>
        /// 初始化所有东西
        /// </summary>
        public void InitState()
        {            
            // Clears every counter and the lock so a new round can start; UpgradeModel.startUpdate
            // calls this before loadServerJsonData. IsInit is left unchanged.
            _loadlock = false;
            DataInitNum = 0;
            _totalTask = 0;
            _locknum = 0;
            _successnum = 0;
            _loadTask = 0;
            progress = 0;
        }

        /// <summary>
        /// 加载服务器json格式静态数据
        /// </summary>
        public void loadServerJsonData()
        {
            // Returns at once while a round holds the lock, so a second caller cannot start a
            // parallel request.
            if (_loadlock)
            {
                return;
            }
            // Allows three attempts per InitState: the fourth consecutive call resets the counter
            // to zero and returns without sending anything, so no completion is reported for that
            // round and the next call starts counting again.
            DataInitNum++;
            if (DataInitNum > 3)
            {
                DataInitNum = 0;
                return;
            }
            _loadlock = true;
            IsInit = false;
            // The response data maps each table key to its current server version string. On an
            // error the lock is released and the request retried, which spends one of the three
            // attempts; on success the version map is handed to the coroutine.
            HTTP.JsonAct("?act=StaticData.getChangedData", null, delegate(GameResponse res)
            {
                if (res.IsError)
                {
                    _loadlock = false;
                    loadServerJsonData();
                }
                else
                {
                    StartCoroutine(checkVersionAndLoad(res));
                }
            }, false, true);
        }

        /// <summary>
        /// Compares the server's version of each table with the cache, loading what it can from
        /// disk and downloading the rest, and yields between tables so the work spreads over
        /// frames.
        /// </summary>
        private IEnumerator checkVersionAndLoad(GameResponse result)
        {
            // 42 keys; a key is stored only if initLocalJsonData has a case for it, and a key
            // without one (such as "name") still counts as ready because parsing reports no
            // failure.
            string[] arr_loads = { "npc", "bag", "item", "skill","role_exp",
                                   "equip", "artifact", "advanced", "shop", "login", "notice",
                                   "sence", "quest", "world_boss", "vip", "name", "unlock_system",  "tower_boss",
                                   "recharge_activity", "unlimited_boss", "artifact_reward", "sence_copy", "destiny_chest", "meridians",
                                   "acupoint", "recharge", "random_reset", "questions", "player_guide", "exc_shop",
                                   "gem", "gulid", "gulid_boss", "develop_score", "title", "godhead_star", "godhead_up",
                                   "sacrifice", "rankactivi", "vip_sence", "compose", "gulid_scene"
                                 };
            string ver_server = null;
            // Counters are reset here too because a retry round re-enters through
            // loadServerJsonData without InitState.
            _totalTask = arr_loads.Length;
            _locknum = 0;
            _successnum = 0;
            _loadTask = 0;
            progress = 0;
            int needLoad = 0;
            bool loadflag = false;
            Dictionary<string, string> dataMap = new Dictionary<string, string>();
            foreach (string key in arr_loads)
            {
                loadflag = false;
                // A key the response lacks is logged and skipped: it is neither counted as ready
                // nor downloaded, so progress then stays below 1.
                if (!result.data.Contains(key))
                {
                    MLogger.LogError("Static Data dont have key:" + key);
                    continue;
                }
                ver_server = result.data[key].ToString();
                // A file with the current version in its name exists only if that version was
                // cached before, so a version change alone forces a download.
                string fileName = DATAPRE + key.ToUpper() + "_" + ver_server;
                if (SFile.check_file_exsit(fileName))
                {
                    string json = SFile.file_get_contents(fileName, string.Empty);
                    // Yielding a plain string, which is not a Unity yield instruction, pauses the
                    // coroutine for one frame after the read.
                    yield return json;
                    // Cached content that fails to parse is treated like an absent file and
                    // downloaded again.
                    if (!initLocalJsonData(key, json))
                    {
                        loadflag = true;
                    }
                }
                else
                {
                    loadflag = true;
                }
                if (!loadflag)
                {
                    _successnum++;
                    // E.g. 21 of 42 tables ready gives 0.5.
                    progress = (float)_successnum / (float)_totalTask;
                    LoginLoadingController.Instance.SetProgress(progress);
                }
                // Waits 0.1 s after every table, so a full pass over 42 keys takes at least 4.2 s.
                yield return new WaitForSeconds(0.1f);
                if (loadflag)
                {
                    needLoad++;
                    dataMap.Add(key, ver_server);
                }
            }
            if(needLoad>0)
            {
                // Set to the full count before any request is sent, so responses arriving during
                // the loop cannot bring it to zero while requests remain to be sent.
                _locknum = dataMap.Count;
                // Old files for each key are deleted before its request, so if the download fails
                // the table has no cache and is fetched again on the retry round.
                foreach(string key in dataMap.Keys)
                {
                    //删除上个版本的缓存
                    SFile.DeleteFilesWithNameStart(DATAPRE + key.ToUpper());
                    loadServerData(key, "?act=StaticData.getConf", dataMap[key]);
                }
            }
            else
            {
                // Every table came from the cache or was absent from the response, so the round
                // completes without downloads.
                updateSuccess();
            }
        }

        /// <summary>
        /// Downloads one table by posting its key as "dtype" and caches it under the given version.
        /// Every callback decrements _locknum, and the last one decides whether the round succeeded
        /// (_loadTask back to 0) or must be retried; e.g. three downloads with one failure end at
        /// _locknum 0 and _loadTask 1, so loadServerJsonData runs again.
        /// </summary>
        private void loadServerData(string key, string url, string version)
        {
            _loadTask++;
            WWWForm form = new WWWForm();
            form.AddField("dtype", key);

            HTTP.JsonAct(url, form, delegate(GameResponse res)
            {
                if (!res.IsError)
                {
                    _successnum++;
                    _loadTask--;
                    // The payload is read from the response under the same key and turned back
                    // into JSON text for the cache file.
                    loadDataSuccess(key, res.data[key].ToJson(), version);
                }
                _locknum--;
                if (_locknum == 0)
                {
                    if (_loadTask == 0)
                    {
                        updateSuccess();
                    }
                    else
                    {
                        // The retry re-requests all versions; tables saved in this round now match
                        // their cache files and are read from disk.
                        _loadlock = false;
                        loadServerJsonData();
                    }
                }
            }, false, true);
        }
        

        /// <summary>
        /// The flags are set before notifying UpgradeModel so code run from dataUpdateSuccess
        /// already sees IsInit true and the lock released.
        /// </summary>
        private void updateSuccess()
        {
            _loadlock = false;
            Singleton<StaticHttpData>.Instance.hasSetEnd = true;
            IsInit = true;
            UpgradeModel.Instance.dataUpdateSuccess();
        }

        /// <summary>
        /// Progress is updated first and the file is written before parsing; the parse result is
        /// ignored, so a downloaded table that fails to parse still counts as ready this round and
        /// is downloaded again at the next check when its cache file fails to parse.
        /// </summary>
        private void loadDataSuccess(string key, string save, string version)
        {
            progress = (float)_successnum / (float)_totalTask;
            LoginLoadingController.Instance.SetProgress(progress);
            SFile.file_write_contents(DATAPRE + key.ToUpper() + "_" + version, save);
            initLocalJsonData(key, save);
        }

        /// <summary>
        /// Parses a table's JSON with LitJson into an array of its value type and passes it to the
        /// matching StaticHttpData initializer. Returns false only when deserialisation or the
        /// initializer throws; a null array skips the initializer and still returns true, as does a
        /// key with no case.
        /// </summary>
        public bool initLocalJsonData(string key, string json)
        {
            bool res = true;
            try
            {
                // Case labels must match the keys listed in checkVersionAndLoad exactly.
                switch (key)
                {
                    case "npc":
                        NpcVO[] card_vos = JsonMapper.ToObject<NpcVO[]>(json);
                        if (card_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeCards(card_vos);
                        break;
                    case "bag":
                        BagVO[] bag_vos = JsonMapper.ToObject<BagVO[]>(json);
                        if (bag_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeBags(bag_vos);
                        break;
                    case "item":
                        ItemVO[] item_vos = JsonMapper.ToObject<ItemVO[]>(json);
                        if (item_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeItems(item_vos);
                        break;
                    case "skill":
                        SkillVO[] skill_vos = JsonMapper.ToObject<SkillVO[]>(json);
                        if (skill_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeSkills(skill_vos);
                        break;
                    case "role_exp":
                        RoleExpVO[] role_exp_vos = JsonMapper.ToObject<RoleExpVO[]>(json);
                        if (role_exp_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeRoleExps(role_exp_vos);
                        break;
                    case "equip":
                        EquipVO[] equip_vos = JsonMapper.ToObject<EquipVO[]>(json);
                        if(equip_vos!=null)
                            Singleton<StaticHttpData>.Instance.InitializeEquips(equip_vos);
                        break;
                    case "advanced":
                        AdvanceVO[] advanced_vos = JsonMapper.ToObject<AdvanceVO[]>(json);
                        if(advanced_vos!=null)
                            Singleton<StaticHttpData>.Instance.InitializeAdvance(advanced_vos);
                        break;
                    case "artifact":
                        ArtifactVO[] artifactVos = JsonMapper.ToObject<ArtifactVO[]>(json);
                        if (artifactVos != null)
                        {
                            Singleton<StaticHttpData>.Instance.InitializeArtifact(artifactVos);
                        }
                        break;
                    case "shop":
                        ShopItemVo[] shop_vos = JsonMapper.ToObject<ShopItemVo[]>(json);
                        if(shop_vos!=null)
                            Singleton<StaticHttpData>.Instance.InitializeShopItem(shop_vos);
                        break;
                    case "login":
                        LoginAwardVO[] login_vos = JsonMapper.ToObject<LoginAwardVO[]>(json);
                        if(login_vos!=null)
                            Singleton<StaticHttpData>.Instance.InitializeLoginAward(login_vos);
                        break;
                    case "notice":
                        NoticeVO[] notice_vos = JsonMapper.ToObject<NoticeVO[]>(json);
                        if(notice_vos!=null)
                            Singleton<StaticHttpData>.Instance.InitializeNotice(notice_vos);
                        break;
                    case "sence":
                        SenceVO[] sence_vos = JsonMapper.ToObject<SenceVO[]>(json);
                        if(sence_vos!=null)
                            Singleton<StaticHttpData>.Instance.InitializeSences(sence_vos);
                        break;
                    case "quest":
                        QuestVO[] quest_vos = JsonMapper.ToObject<QuestVO[]>(json);
                        if (quest_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeQuests(quest_vos);
                        break;
                    case "world_boss":
                        WorldBossVO[] world_boss_vos = JsonMapper.ToObject<WorldBossVO[]>(json);
                        if (world_boss_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeWorldBosses(world_boss_vos);
                        break;
                    case "vip":
                        Galletor.Hunter.Model.Vip.VIPVo[] vip_vos = JsonMapper.ToObject<Galletor.Hunter.Model.Vip.VIPVo[]>(json);
                        if (vip_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeVips(vip_vos);
                        break;
                    case "unlock_system":
                        UnlockSystemVO[] system_vos = JsonMapper.ToObject<UnlockSystemVO[]>(json);
                        if (system_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeUnlockSystem(system_vos);
                        break;
                    case "tower_boss":
                        TowerConfig[] tower_vos = JsonMapper.ToObject<TowerConfig[]>(json);
                        if (tower_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeTowers(tower_vos);
                        break;
                    case "recharge_activity":
                        RechargeActivityVO[] recharge_vos = JsonMapper.ToObject<RechargeActivityVO[]>(json);
                        if (recharge_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeRechargeActivity(recharge_vos);
                        break;
                    case "unlimited_boss":
                        EndlessConfig[] endless_vos = JsonMapper.ToObject<EndlessConfig[]>(json);
                        if (endless_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeEndless(endless_vos);
                        break;
                    case "artifact_reward":
                        ArtifactRewardVO[] artifact_rewards = JsonMapper.ToObject<ArtifactRewardVO[]>(json);
                        if (artifact_rewards != null)
                            Singleton<StaticHttpData>.Instance.InitializeArtifactRewards(artifact_rewards);
                        break;
                    case "sence_copy":
                        SenceCopyConfig[] senc_copy = JsonMapper.ToObject<SenceCopyConfig[]>(json);
                        if (senc_copy != null)
                            Singleton<StaticHttpData>.Instance.InitializeSenceCopy(senc_copy);
                        break;
                    case "destiny_chest":
                        DestinyChestVO[] destiny_chest = JsonMapper.ToObject<DestinyChestVO[]>(json);
                        if (destiny_chest != null)
                            Singleton<StaticHttpData>.Instance.InitializeDestinyChests(destiny_chest);
                        break;
                    case "meridians":
                        MeridiansVO[] meridianVOs = JsonMapper.ToObject<MeridiansVO[]>(json);
                        if (meridianVOs != null)
                            Singleton<StaticHttpData>.Instance.InitializeMeridians(meridianVOs);
                        break;
                    case "acupoint":
                        AcupointVO[] acupointVos = JsonMapper.ToObject<AcupointVO[]>(json);
                        if (acupointVos != null)
                            Singleton<StaticHttpData>.Instance.InitializeAcupoints(acupointVos);
                        break;
                    case "recharge":
                        RechargeVO[] rechargeVos = JsonMapper.ToObject<RechargeVO[]>(json);
                        if (rechargeVos != null)
                            Singleton<StaticHttpData>.Instance.InitializeRecharge(rechargeVos);
                        break;
                    case "random_reset":
                        RandomResetVO[] randomReset = JsonMapper.ToObject<RandomResetVO[]>(json);
                        if (randomReset != null)
                            Singleton<StaticHttpData>.Instance.InitializeRandomRest(randomReset);
                        break;
                    case "questions":
                        QuestionConfig[] questions_vos = JsonMapper.ToObject<QuestionConfig[]>(json);
                        if (questions_vos != null)
                            Singleton<StaticHttpData>.Instance.InitializeQuestions(questions_vos);
                        break;
                    case "player_guide":
                        // The guide table is passed on as raw JsonData rows rather than a typed
                        // array.
                        JsonData[] guide = JsonMapper.ToObject<JsonData[]>(json);
                        if (guide != null)
                            Singleton<StaticHttpData>.Instance.InitializeGuide(guide);
                        break;
                    case "exc_shop":
                        ExcShopVO[] excShop = JsonMapper.ToObject<ExcShopVO[]>(json);
                        if (excShop != null)
                            Singleton<StaticHttpData>.Instance.InitializeExcShop(excShop);
                        break;
                    case "gem":
                        GemVO[] gem = JsonMapper.ToObject<GemVO[]>(json);
                        if (gem != null)
                            Singleton<StaticHttpData>.Instance.InitializeGem(gem);
                        break;
                    case "gulid":
                        GulidVO[] gulid = JsonMapper.ToObject<GulidVO[]>(json);
                        if (gulid != null)
                            Singleton<StaticHttpData>.Instance.InitializeGulid(gulid);
                        break;
                    case "gulid_boss":
                        GuildBossVO[] gulidBoss = JsonMapper.ToObject<GuildBossVO[]>(json);
                        if (gulidBoss != null)
                            Singleton<StaticHttpData>.Instance.InitializeGulidBoss(gulidBoss);
                        break;
                    case "develop_score":
                        DevelopScoreVO[] develops = JsonMapper.ToObject<DevelopScoreVO[]>(json);
                        if (develops != null)
                            Singleton<StaticHttpData>.Instance.InitializeDevelopScore(develops);
                        break;
                    case "title":
                        TitleVo[] titles = JsonMapper.ToObject<TitleVo[]>(json);
                        if (titles != null)
                            Singleton<StaticHttpData>.Instance.InitializeTitle(titles);
                        break;
                    case "godhead_star":
                        GodHeadStar[] stars = JsonMapper.ToObject<GodHeadStar[]>(json);
                        if (stars != null)
                            Singleton<StaticHttpData>.Instance.InitializeGodHeadStar(stars);
                        break;
                    case "godhead_up":
                        GodHeadUP[] ups = JsonMapper.ToObject<GodHeadUP[]>(json);
                        if (ups != null)
                            Singleton<StaticHttpData>.Instance.InitializeGodHeadUP(ups);
                        break;
                    case "sacrifice":
                        GodSacrificeVO[] sacrifices = JsonMapper.ToObject<GodSacrificeVO[]>(json);
                        if (sacrifices != null)
                            Singleton<StaticHttpData>.Instance.InitializeSacrifice(sacrifices);
                        break;
                    case "rankactivi":
                        RankActiveVO[] actives = JsonMapper.ToObject<RankActiveVO[]>(json);
                        if (actives != null)
                            Singleton<StaticHttpData>.Instance.InitializeRankActive(actives);
                        break;
                    case "vip_sence":
                        VipSenceVO[] vips = JsonMapper.ToObject<VipSenceVO[]>(json);
                        if (vips != null)
                            Singleton<StaticHttpData>.Instance.InitializeVipSence(vips);
                        break;
                    case "compose":
                        ComposeVO[] compose = JsonMapper.ToObject<ComposeVO[]>(json);
                        if (compose != null)
                            Singleton<StaticHttpData>.Instance.InitializeCompose(compose);
                        break;
                    case "gulid_scene":
                        SocietyManorVO[] gulidScene = JsonMapper.ToObject<SocietyManorVO[]>(json);
                        if (gulidScene != null)
                            Singleton<StaticHttpData>.Instance.InitializeSocietyManor(gulidScene);
                        break;
                }
            }
            catch (Exception e)
            {
                // Only the stack trace is logged, not the message; the false result makes
                // checkVersionAndLoad download the table again.
                MLogger.LogWarning("解析失败：" + e.StackTrace);
                res = false;
            }
            return res;
        }
    }
}
