/*
 * A single shared cache for static game configuration tables. Each Initialize method takes an
 * array of value objects and replaces the stored table with a new dictionary keyed by one field of
 * those objects. A few tables are kept as plain lists instead. The Get methods then read these
 * collections. Key lookups return null for a missing key, and scans return the first match in
 * enumeration order. Apart from GetRandomNoticeByType, the readers dereference fields that only
 * their matching Initialize call sets, so they throw NullReferenceException if that call has not
 * run yet.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Vip;

#endregion

namespace Galletor.Hunter.Util
{
	/// <summary>
	/// Holds one field per configuration table. None of these fields is set at construction, so
	/// each stays null until its Initialize method runs.
	/// </summary>
	public class StaticHttpData : Singleton<StaticHttpData>
	{
		/// <summary>
		/// Cached result of GetLastStep. Zero means "not yet computed".
		/// </summary>
		private int lastStep;
		private Dictionary<int, NpcVO> _npcs;
		private Dictionary<int, BagVO> _bags;
		private Dictionary<int, ItemVO> _items;
		private Dictionary<int, SkillVO> _skills;
		private Dictionary<int, RoleExpVO> _roleExps;
		private Dictionary<int, EquipVO> _equips;
		private Dictionary<int, ArtifactVO> _artifacts;
		private Dictionary<int, AdvanceVO> _advances;
		private Dictionary<int, ShopItemVo> _ShopItem;
		private Dictionary<int, LoginAwardVO> _LoginAward;
		private Dictionary<int, SenceVO> _sences;
		private Dictionary<int, QuestVO> _quests;
		private List<NoticeVO> _Notice;
		private Dictionary<int, WorldBossVO> _worldBosses;
		private Dictionary<int, VIPVo> _Vip;
		private Dictionary<int, UnlockSystemVO> _unlockSystem;
		private Dictionary<int, TowerConfig> _towers;
		private Dictionary<int, EndlessConfig> _endlesses;
		private Dictionary<int, SenceCopyConfig> _senceCopies;
		private List<RechargeActivityVO> _rechargeActivitys;
		private Dictionary<int, ArtifactRewardVO> _artifactRewards;
		private Dictionary<int, DestinyChestVO> _destinyChests;
		private Dictionary<int, MeridiansVO> _meridians;
		private Dictionary<int, AcupointVO> _acupoints;
		private Dictionary<int, RechargeVO> _recharges;
		private List<RandomResetVO> _randomResets;
		private Dictionary<int, QuestionConfig> _questions;
		/// <summary>
		/// Guide entries are kept as raw LitJson data rather than typed objects, keyed by each
		/// entry's integer "step" field.
		/// </summary>
		private Dictionary<int, JsonData> _playerGuides;
		private Dictionary<int, ExcShopVO> _excShops;
		private Dictionary<int, GemVO> _gems;
		private Dictionary<int, GulidVO> _gulids;
		private List<GuildBossVO> _gulidBosses;
		private Dictionary<int, DevelopScoreVO> _developScore;
		private Dictionary<int, TitleVo> _titles;
		private Dictionary<int, GodHeadStar> _godHeadStars;
		private Dictionary<int, GodHeadUP> _godHeadUps;
		private Dictionary<int, GodSacrificeVO> _godSacrifices;
		private Dictionary<int, RankActiveVO> _rankActives;
		private Dictionary<int, VipSenceVO> _vipSences;
		private Dictionary<int, ComposeVO> _composes;
		private Dictionary<int, SocietyManorVO> _societyManors;

		public bool hasSetEnd;

		/// <summary>
		/// Replaces _npcs with a new dictionary keyed by npcId and presized to the array length. A
		/// repeated npcId makes Dictionary.Add throw ArgumentException, which leaves _npcs partly
		/// filled. The same holds for every dictionary-building Initialize method below. A null
		/// array throws before the old table is replaced.
		/// </summary>
		public void InitializeCards(NpcVO[] npcs)
		{
			_npcs = new Dictionary<int, NpcVO>(npcs.Length);
			foreach (var npc in npcs)
			{
				_npcs.Add(npc.npcId, npc);
			}
			
		}
		public void InitializeSkills(SkillVO[] skills)
		{
			_skills = new Dictionary<int, SkillVO>(skills.Length);
			foreach (var skill in skills)
			{
				_skills.Add(skill.id,skill);
			}
		}

		/// <summary>
		/// Keyed by level (lv). GetRoleExp reads this table.
		/// </summary>
		public void InitializeRoleExps(RoleExpVO[] roleExpsVO)
		{
			_roleExps = new Dictionary<int, RoleExpVO>(roleExpsVO.Length);
			foreach (var roleExp in roleExpsVO)
			{
				_roleExps.Add(roleExp.lv, roleExp);
			}
		}
		public void InitializeEquips(EquipVO[] equipsVO)
		{
			_equips = new Dictionary<int, EquipVO>(equipsVO.Length);
			foreach (var equip in equipsVO)
			{
				_equips.Add(equip.Id, equip);
			}
		}

		public void InitializeArtifact(ArtifactVO[] artifacts)
		{
			_artifacts = new Dictionary<int, ArtifactVO>(artifacts.Length);
			foreach (var artifact in artifacts)
			{
				_artifacts.Add(artifact.sid, artifact);
			}
		}

		/// <summary>
		/// Keyed by equip_id, so at most one advance entry can exist per equipment. A second entry
		/// for the same equipment throws on Add.
		/// </summary>
		public void InitializeAdvance(AdvanceVO[] advanceVO)
		{
			_advances = new Dictionary<int, AdvanceVO>(advanceVO.Length);
			foreach (var advances in advanceVO)
			{
				_advances.Add(advances.equip_id, advances);
			}
		}

		public void InitializeShopItem(ShopItemVo[] shopItemVO)
		{
			_ShopItem = new Dictionary<int, ShopItemVo>(shopItemVO.Length);
			foreach (var shopItem in shopItemVO)
			{
				_ShopItem.Add(shopItem.id, shopItem);
			}
		}

		public void InitializeLoginAward(LoginAwardVO[] loginAwardVo)
		{
			_LoginAward = new Dictionary<int, LoginAwardVO>(loginAwardVo.Length);
			foreach (var loginAward in loginAwardVo)
			{
				_LoginAward.Add(loginAward.sid, loginAward);
			}
		}
		/// <summary>
		/// Kept as a list in input order, because notices are selected by type rather than by a
		/// unique key.
		/// </summary>
		public void InitializeNotice(NoticeVO[] NoticeVo)
		{
            _Notice = NoticeVo.ToList();
		}

		/// <summary>
		/// Also a list, because GetRechargeByType returns every entry of a type and
		/// GetRechargeBySid scans for the first sid match.
		/// </summary>
		public void InitializeRechargeActivity(RechargeActivityVO[] RechargeVo)
		{
			_rechargeActivitys = RechargeVo.ToList();
		}

		public void InitializeSences(SenceVO[] sences)
		{
			_sences = new Dictionary<int, SenceVO>(sences.Length);
			foreach (var senceVO in sences)
			{
				_sences.Add(senceVO.sid, senceVO);
			}
		}

		public void InitializeQuests(QuestVO[] quests)
		{
			_quests = new Dictionary<int, QuestVO>(quests.Length);
			foreach (var quest in quests)
			{
				_quests.Add(quest.id, quest);
			}
		}

		public void InitializeArtifactRewards(ArtifactRewardVO[] rewards)
		{
			_artifactRewards = new Dictionary<int, ArtifactRewardVO>(rewards.Length);
			foreach (var reward in rewards)
			{
				_artifactRewards.Add(reward.sid, reward);
			}
		}

		public void InitializeDestinyChests(DestinyChestVO[] chests)
		{
			_destinyChests = new Dictionary<int, DestinyChestVO>(chests.Length);
			foreach (var chest in chests)
			{
				_destinyChests.Add(chest.sid, chest);
			}
		}

		public void InitializeMeridians(MeridiansVO[] meridians)
		{
			_meridians = new Dictionary<int, MeridiansVO>(meridians.Length);
			foreach (var meridian in meridians)
			{
				_meridians.Add(meridian.sid, meridian);
			}
		}

		public void InitializeAcupoints(AcupointVO[] acupoints)
		{
			_acupoints = new Dictionary<int, AcupointVO>(acupoints.Length);
			foreach (var acupoint in acupoints)
			{
				_acupoints.Add(acupoint.sid, acupoint);
			}
		}

		public void InitializeRecharge(RechargeVO[] recharges)
		{
			_recharges = new Dictionary<int, RechargeVO>(recharges.Length);
			foreach (var recharge in recharges)
			{
				_recharges.Add(recharge.id, recharge);
			}
		}

		/// <summary>
		/// Kept as a list because GetRandomResetByTypeAndLevel matches on two fields at once.
		/// </summary>
		public void InitializeRandomRest(RandomResetVO[] randoms)
		{
			_randomResets = randoms.ToList();
		}

		/// <summary>
		/// Each entry must carry an integer "step" field, which becomes its key. GetPlayerGuide and
		/// GetLastStep both rely on these step keys.
		/// </summary>
		public void InitializeGuide(JsonData[] datas)
		{
			_playerGuides = new Dictionary<int, JsonData>(datas.Length);
			foreach (var data in datas)
			{
				_playerGuides.Add((int)data["step"],data);
			}
		}

		public void InitializeExcShop(ExcShopVO[] shops)
		{
			_excShops = new Dictionary<int, ExcShopVO>(shops.Length);
			foreach (var shop in shops)
			{
				_excShops.Add(shop.id,shop);
			}
		}

		public void InitializeGem(GemVO[] gems)
		{
			_gems = new Dictionary<int, GemVO>(gems.Length);
			foreach (var gem in gems)
			{
				_gems.Add(gem.sid,gem);
			}
		}

		public void InitializeGulid(GulidVO[] gulids)
		{
			_gulids = new Dictionary<int, GulidVO>(gulids.Length);
			foreach (GulidVO gulid in gulids)
			{
				_gulids.Add(gulid.sid, gulid);
			}
		}

		/// <summary>
		/// Stored as a list in input order. GetGulideBossByLvs returns it whole.
		/// </summary>
		public void InitializeGulidBoss(GuildBossVO[] guliBossVos)
		{
			_gulidBosses = guliBossVos.ToList();
		}
		public void InitializeDevelopScore(DevelopScoreVO[] developScores)
		{
			_developScore = new Dictionary<int, DevelopScoreVO>(developScores.Length);
			foreach (DevelopScoreVO developScore in developScores)
			{
				_developScore.Add(developScore.sid, developScore);
			}
		}

		public void InitializeTitle(TitleVo[] titles)
		{
			_titles = new Dictionary<int, TitleVo>(titles.Length);
			foreach (TitleVo title in titles)
			{
				_titles.Add(title.id, title);
			}
		}

		public void InitializeGodHeadStar(GodHeadStar[] godHeadStars)
		{
			_godHeadStars = new Dictionary<int, GodHeadStar>(godHeadStars.Length);

			foreach (GodHeadStar godHeadStar in godHeadStars)
			{
				_godHeadStars.Add(godHeadStar.id, godHeadStar);
			}
		}

		public void InitializeGodHeadUP(GodHeadUP[] godHeadUps)
		{
			_godHeadUps = new Dictionary<int, GodHeadUP>(godHeadUps.Length);
			foreach (GodHeadUP godHeadUp in godHeadUps)
			{
				_godHeadUps.Add(godHeadUp.id, godHeadUp);
			}
		}

		public void InitializeSacrifice(GodSacrificeVO[] GodSacrifices)
		{
			_godSacrifices = new Dictionary<int, GodSacrificeVO>(GodSacrifices.Length);
			foreach (GodSacrificeVO GodSacrifice in GodSacrifices)
			{
				_godSacrifices.Add(GodSacrifice.id, GodSacrifice);
			}
		}

		public void InitializeRankActive(RankActiveVO[] RankActives)
		{
			_rankActives = new Dictionary<int, RankActiveVO>(RankActives.Length);
			foreach (RankActiveVO RankActive in RankActives)
			{
				_rankActives.Add(RankActive.sid, RankActive);
			}
		}

		public void InitializeVipSence(VipSenceVO[] vipSences)
		{
			_vipSences = new Dictionary<int, VipSenceVO>(vipSences.Length);
			foreach (VipSenceVO vipSence in vipSences)
			{
				_vipSences.Add(vipSence.sid, vipSence);
			}
		}

		public void InitializeCompose(ComposeVO[] composes)
		{
			_composes = new Dictionary<int, ComposeVO>(composes.Length);
			foreach (ComposeVO compose in composes)
			{
				_composes.Add(compose.sid, compose);
			}
		}
		
		public void InitializeSocietyManor(SocietyManorVO[] SManors)
		{
			_societyManors = new Dictionary<int, SocietyManorVO>(SManors.Length);
			foreach (SocietyManorVO SManor in SManors)
			{
				_societyManors.Add(SManor.sid, SManor);
			}
		}

		/// <summary>
		/// Projects each key back through the dictionary into a new list, so callers may add to or
		/// remove from the list without changing the cache. The value objects inside are the cached
		/// instances themselves.
		/// </summary>
		public List<NpcVO> GetAllNpcs()
		{
			return _npcs.Keys.Select((id) => { return _npcs[id]; }).ToList();
		}

		/// <summary>
		/// Uses TryGetValue, so an unknown id yields null instead of KeyNotFoundException. Every
		/// single-key getter below follows this pattern.
		/// </summary>
		public NpcVO GetNpc(int npcId)
		{
			NpcVO ret;
			return _npcs.TryGetValue(npcId, out ret) ? ret : null;
		}
		
		public List<SkillVO> GetAllSkills()
		{
			return _skills.Keys.Select((id) =>
			{
				return _skills[id];
			}).ToList();
		}

		public SkillVO GetSkill(int skillId)
		{
			SkillVO ret;
			return _skills.TryGetValue(skillId, out ret) ? ret : null;
		}

		public ArtifactVO GetArtifact(int sid)
		{
			ArtifactVO ret;
			return _artifacts.TryGetValue(sid, out ret) ? ret : null;
		}

		/// <summary>
		/// Returns 0 when the level has no entry, so a missing level looks the same to callers as a
		/// level that needs zero exp.
		/// </summary>
		public double GetRoleExp(int level)
		{
			RoleExpVO ret;
			RoleExpVO vo = _roleExps.TryGetValue(level, out ret) ? ret : null;
			return vo != null ? vo.exp : 0;
		}

		public SenceVO GetSence(int sid)
		{
			SenceVO ret;
			return _sences.TryGetValue(sid, out ret) ? ret : null;
		}

		public void InitializeBags(BagVO[] bags)
		{
			_bags = new Dictionary<int, BagVO>(bags.Length);
			foreach (var bag in bags)
			{
				_bags.Add(bag.Id, bag);
			}
		}
		public List<BagVO> GetAllBags()
		{
			return _bags.Keys.Select((id) =>
			{
				return _bags[id];
			}).ToList();
		}

		/// <summary>
		/// Sums the diamond strings, parsed with int.Parse, for list positions start up to count -
		/// 1. Here count is an end index, not a number of bags. Example: start 2 and count 5 add
		/// bags at positions 2, 3 and 4. If start &gt;= count, the result is 0. A non-numeric
		/// diamond value throws FormatException, and a count larger than the bag total throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public int GetAllBagsPrice(int start,int count)
		{
			int price = 0;
			for (int i = start; i < count; i++)
			{
				price += int.Parse(GetAllBags()[i].diamond);
			}
			return price;
		}

		public BagVO GetBag(int bagId)
		{
			BagVO ret;
			return _bags.TryGetValue(bagId, out ret) ? ret : null;
		}
		public void InitializeItems(ItemVO[] items)
		{
			_items = new Dictionary<int, ItemVO>(items.Length);
			foreach (var item in items)
			{
				_items.Add(item.itemId, item);
			}
		}

		public List<ItemVO> GetAllItems()
		{
			return _items.Keys.Select((id) =>
			{
				return _items[id];
			}).ToList();
		}
		public ItemVO GetItem(int itemId)
		{
			ItemVO ret;
			return _items.TryGetValue(itemId, out ret) ? ret : null;
		}
		
		public List<EquipVO> GetAllEquips()
		{
			return _equips.Keys.Select((Id) =>
			{
				return _equips[Id];
			}).ToList();
		}

		public EquipVO GetEquip(int equipId)
		{
			EquipVO ret;
			return _equips.TryGetValue(equipId, out ret) ? ret : null;
		}

		public List<AdvanceVO> GetAllAdvances()
		{
			return _advances.Keys.Select((id) =>
			{
				return _advances[id];
			}).ToList();
		} 
		/// <summary>
		/// The key is an equipment id, because InitializeAdvance keys advances by equip_id.
		/// </summary>
		public AdvanceVO GetAdvance(int equipId)
		{
			AdvanceVO ret;
			return _advances.TryGetValue(equipId, out ret) ? ret : null;
		}

		public ShopItemVo GetShopItem(int ShopItemId)
		{
			ShopItemVo ret;
			return _ShopItem.TryGetValue(ShopItemId, out ret) ? ret : null;
		}
		
		
		/// <summary>
		/// Finds the shop entry of type 1 with discount 10 for the given item. If the match count
		/// is not exactly one, it only logs an error. With several matches, the first in
		/// enumeration order is returned. With none, matches[0] throws ArgumentOutOfRangeException
		/// after the log.
		/// </summary>
		public ShopItemVo GetShopItemByItemId(int itemId)
		{
			List<ShopItemVo> matches = _ShopItem.Keys.Select((id) => { return _ShopItem[id]; }).Where(
				delegate(ShopItemVo item) { if(item.discount == 10 && item.type == 1 && item.item_id == itemId )return true; return false; }).ToList();
			if(matches.Count != 1)
				Debug.LogError("ret is error");
			return matches[0];
		}
		
		/// <summary>
		/// Dates above 7 are rejected with a logged error and null. Any other value, including zero
		/// or negatives, is used directly as the login-award sid.
		/// </summary>
		public LoginAwardVO GetSevenLoginAward(int Date)
		{
			if (Date > 7)
			{
				Debug.LogError("SevenDay Award Date >7");
				return null;
			}
			LoginAwardVO ret;
			return _LoginAward.TryGetValue(Date, out ret) ? ret : null;
		}
		
		/// <summary>
		/// Offsets the date by 7, so month entries follow the seven-day entries in the same table.
		/// Example: day 1 reads sid 8.
		/// </summary>
		public LoginAwardVO GetMonthLoginAward(int Date)
		{
			LoginAwardVO ret;
			return _LoginAward.TryGetValue(Date+7, out ret) ? ret : null;
		}

		/// <summary>
		/// Uses the cached notice list when InitializeNotice has run. Otherwise it loads
		/// Configs/Notice from Resources on every call and does not store the result.
		/// </summary>
		public string GetRandomNoticeByType(int type)
		{
			string desc;
			List<NoticeVO> list;
			if (_Notice != null)
			{
				list = _Notice;
			}
			else
			{
				var path = ResourceManager.GetPath(false, true, "Configs/Notice");
				var file = Resources.Load(path).ToString();
				var jsonData = JsonMapper.ToObject(file);
				var notice = jsonData.GetType<NoticeVO[]>();
				list = notice.ToList();  
			}
			var tempList = list.FindAll(
				delegate(NoticeVO vo)
				{
					if (vo.type == type)
						return true;

					return false;
				});
			// Unity's integer Random.Range excludes its upper bound, so the index falls in
			// 0..Count-1. When no notice has the requested type, Range(0, 0) returns 0 and
			// tempList[0] throws.
			var index = UnityEngine.Random.Range(0, tempList.Count);
			desc = tempList[index].desc;
			return desc;
		}

		public QuestVO GetQuest(int questId)
		{
			QuestVO ret;
			return _quests.TryGetValue(questId, out ret) ? ret : null;
		}

		/// <summary>
		/// Finds the predecessor in the quest chain, meaning the first quest whose next_quest_id
		/// equals questId. It returns null for a quest nothing points to.
		/// </summary>
		public QuestVO GetLastQuest(int questId)
		{
			QuestVO vo = null;
			foreach (var item in _quests)
			{
				if(item.Value.next_quest_id == questId)
				{
					vo = item.Value;
					break;
				}
			}
			return vo;
		}

		public void InitializeWorldBosses(WorldBossVO[] worldbosses)
		{
			_worldBosses = new Dictionary<int, WorldBossVO>(worldbosses.Length);
			foreach (var worldboss in worldbosses)
			{
				_worldBosses.Add(worldboss.id,worldboss);
			}
		}

		public WorldBossVO GetWorldBoss(int id)
		{
			WorldBossVO ret;
			return _worldBosses.TryGetValue(id, out ret) ? ret : null;
		}

		public List<WorldBossVO> GetAllWorldBoss()
		{
			return _worldBosses.Keys.Select(id => _worldBosses[id]).ToList();
		}

		public void InitializeVips(VIPVo[] vips)
		{
			_Vip = new Dictionary<int, VIPVo>(vips.Length);
			foreach (var vip in vips)
			{
				_Vip.Add(vip.vip,vip);
			}
		}

		public VIPVo GetVipByVipLevel(int lv)
		{
			VIPVo ret;
			return _Vip.TryGetValue(lv, out ret) ? ret : null;
		}
		
		
		/// <summary>
		/// Matches the highest VIP level only when levels run contiguously from 0. Example: levels
		/// 0 to 10 give 11 entries, so it returns 10.
		/// </summary>
		public int VipMaxLv()
		{
			return _Vip.Count-1;
		}
		
		public VipSenceVO GetVipSenceBySid(int sid)
		{
			VipSenceVO ret;
			return _vipSences.TryGetValue(sid, out ret) ? ret : null;
		}
		
		public List<VipSenceVO> GetAllVipSence()
		{
			return _vipSences.Keys.Select(sid => _vipSences[sid]).ToList();
		}

		public void InitializeUnlockSystem(UnlockSystemVO[] unlockSystems)
		{
			_unlockSystem = new Dictionary<int, UnlockSystemVO>(unlockSystems.Length);
			foreach (var v in unlockSystems)
			{
				_unlockSystem.Add(v.id, v);
			}
		}
		
		/// <summary>
		/// The module enum's integer value serves as the key into the unlock table.
		/// </summary>
		public UnlockSystemVO GetUnlockSystem(ModuleEnum id)
		{
			UnlockSystemVO ret;
			return _unlockSystem.TryGetValue((int)id, out ret) ? ret : null;
		}

		/// <summary>
		/// Returns the largest unlock_lv in the table, or 0 when the table is empty.
		/// </summary>
		public int GetMaxUnlockSystemLevel()
		{
			int max = 0;
			foreach (KeyValuePair<int,UnlockSystemVO> f in _unlockSystem)
			{
				if(f.Value.unlock_lv > max)
					max = f.Value.unlock_lv;
			}
			return max;
		}

		/// <summary>
		/// Returns null, not an empty array, when no system unlocks at exactly this level. Callers
		/// must check for null.
		/// </summary>
		public UnlockSystemVO[] GetUnlockSystemByLevel(int level)
		{
			List<UnlockSystemVO> list = new List<UnlockSystemVO>();
			foreach (KeyValuePair<int,UnlockSystemVO> f in _unlockSystem)
			{
				if(f.Value.unlock_lv == level)
				{
					list.Add(f.Value);
				}
			}
			return list.Count > 0 ? list.ToArray() : null; 
		}

		public void InitializeTowers(TowerConfig[] towers)
		{
			_towers = new Dictionary<int, TowerConfig>(towers.Length);
			foreach (var tower in towers)
			{
				_towers.Add(tower.id,tower);
			}
		}

		public TowerConfig GetTower(int id)
		{
			TowerConfig ret;
			return _towers.TryGetValue(id, out ret) ? ret : null;
		}

		public void InitializeEndless(EndlessConfig[] endlesses)
		{
			_endlesses = new Dictionary<int, EndlessConfig>(endlesses.Length);
			foreach (var endless in endlesses)
			{
				_endlesses.Add(endless.id,endless);
			}
		}

		public EndlessConfig GetEndless(int id)
		{
			EndlessConfig ret;
			return _endlesses.TryGetValue(id, out ret) ? ret : null;
		}

		public void InitializeSenceCopy(SenceCopyConfig[] senceCopies)
		{
			_senceCopies = new Dictionary<int, SenceCopyConfig>(senceCopies.Length);
			foreach (var senceCopy in senceCopies)
			{
				_senceCopies.Add(senceCopy.sid,senceCopy);
			}
		}

		public SenceCopyConfig GetSenceCopy(int id)
		{
			SenceCopyConfig ret;
			return _senceCopies.TryGetValue(id, out ret) ? ret : null;
		}

		/// <summary>
		/// Always returns a new list, which is empty when no activity has the type.
		/// </summary>
		public List<RechargeActivityVO> GetRechargeByType(int type)
		{
			List<RechargeActivityVO> list = _rechargeActivitys.FindAll(
				delegate(RechargeActivityVO item)
				{
					if (item.type == type)
						return true;
					return false;
				});

			return list;
		}

		/// <summary>
		/// List.Find yields null when no activity has this sid.
		/// </summary>
		public RechargeActivityVO GetRechargeBySid(int sid)
		{
			RechargeActivityVO list = _rechargeActivitys.Find(
				delegate(RechargeActivityVO item)
				{
					if (item.sid == sid)
						return true;
					return false;
				});
			return list;
		}

		public ArtifactRewardVO GetArtifactRewardBySid(int sid)
		{
			ArtifactRewardVO ret;
			return _artifactRewards.TryGetValue(sid, out ret) ? ret : null;
		}

		public DestinyChestVO GetChestBySid(int sid)
		{
			DestinyChestVO ret;
			return _destinyChests.TryGetValue(sid, out ret) ? ret : null;
		}

		public MeridiansVO GetMeridiansBySid(int sid)
		{
			MeridiansVO ret;
			return _meridians.TryGetValue(sid, out ret) ? ret : null;
		}

		public AcupointVO GetAcupointBySid(int sid)
		{
			AcupointVO ret;
			return _acupoints.TryGetValue(sid, out ret) ? ret : null;
		}

		public List<RechargeVO> GetAllRechargeList()
		{
			return _recharges.Keys.Select(id => _recharges[id]).ToList();
		}
		
		/// <summary>
		/// Returns the first recharge of the type in dictionary enumeration order, or null when
		/// there is none.
		/// </summary>
		public RechargeVO GetBuyRechargeByType(int type)
		{
			foreach (var recharge in _recharges)
			{
				if (recharge.Value.type == type)
				{
					return recharge.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Linear scan of the list in input order. It returns the first entry matching both type
		/// and level, or null.
		/// </summary>
		public RandomResetVO GetRandomResetByTypeAndLevel(int type,int level)
		{
			foreach (var random in _randomResets)
			{
				if (random.type == type && random.level == level)
					return random;
			}
			return null;
		}

		public void InitializeQuestions(QuestionConfig[] questions)
		{
			_questions = new Dictionary<int, QuestionConfig>(questions.Length);
			foreach (var question in questions)
			{
				_questions.Add(question.sid,question);
			}
		}

		public QuestionConfig GetQuestion(int id)
		{
			QuestionConfig ret;
			return _questions.TryGetValue(id, out ret) ? ret : null;
		}

		/// <summary>
		/// Returns the "sid" field of the entry for this step. A missing step leaves data null, and
		/// indexing it throws NullReferenceException instead of returning a default.
		/// </summary>
		public int GetPlayerGuide(int step)
		{
			JsonData ret;
			JsonData data = _playerGuides.TryGetValue(step, out ret) ? ret : null;
			return (int)data["sid"];
		}

		/// <summary>
		/// Counts upward from step 1 until a step has no entry, then caches the result. Example:
		/// steps 1, 2, 3 and 5 stop the loop at 4, so the method returns 3 and step 5 is never
		/// reached. A later InitializeGuide does not reset the cache. If step 1 is missing, the
		/// result is 0, nothing is cached, and the scan repeats on every call.
		/// </summary>
		public int GetLastStep()
		{
			if (lastStep != 0)
			{
				return lastStep;
			}
			int step = 1;
			while (true)
			{
				
				JsonData ret;
				JsonData data = _playerGuides.TryGetValue(step, out ret) ? ret : null;
				if (data == null)
				{
					break;
				}
				else
				{
					step++;
				}
			}
			// Subtracting one turns the first missing step into the last present step before
			// storing it.
			lastStep = step -= 1;
			return step;
		}

		public ExcShopVO GetExcShopBySid(int sid)
		{
			ExcShopVO ret;

			return _excShops.TryGetValue(sid, out ret) ? ret : null;
		}

		/// <summary>
		/// Same rule as GetShopItemByItemId, restricted to exchange entries of type 1. Zero or
		/// several matches are only logged, and zero matches then throw at ret[0].
		/// </summary>
		public ExcShopVO GetExcShopType1ByItem(int itemId)
		{
			List<ExcShopVO> ret = _excShops.Keys.Select(delegate(int id) { return _excShops[id]; }).Where(
				delegate(ExcShopVO item) { if (item.type == 1 && item.item_id == itemId)return true;
					return false; }).
				ToList();
			if (ret.Count != 1)
			{
				Debug.LogError("ret is error");
			}
			return ret[0];
		}

		public GemVO GetGemBySid(int sid)
		{
			GemVO ret;
			return _gems.TryGetValue(sid, out ret) ? ret : null;
		}

		public GulidVO getGulidBySid(int sid)
		{
			GulidVO ret;
			return _gulids.TryGetValue(sid, out ret) ? ret : null;
		}

		/// <summary>
		/// Returns every boss entry as a new array in input order. No level filtering happens here.
		/// </summary>
		public GuildBossVO[] GetGulideBossByLvs()
		{
			return _gulidBosses.ToArray();
		}
		public DevelopScoreVO getDevelopBySid(int sid)
		{
			DevelopScoreVO ret;
			return _developScore.TryGetValue(sid, out ret) ? ret : null;
		}
		public TitleVo getTitleById(int id)
		{
			TitleVo ret;
			return _titles.TryGetValue(id, out ret) ? ret : null;
		}
		public List<TitleVo> GetAllTitleList()
		{
			return _titles.Keys.Select(id => _titles[id]).ToList();
		}

		public GodHeadStar GetGodHeadStarById(int id)
		{
			GodHeadStar ret;
			return _godHeadStars.TryGetValue(id, out ret) ? ret : null;
		}
		
		/// <summary>
		/// Defaults to level 1 and star 1, so a call with only initId finds that base form. It
		/// returns the first entry matching all three fields, or null.
		/// </summary>
		public GodHeadStar GetGodHeadStarByIniId(int initId,int lv =1,int star=1)
		{
			GodHeadStar ret = null;
			foreach (var item in _godHeadStars)
			{
				if(item.Value.ini_id == initId && item.Value.lv == lv && item.Value.star == star)
				{
					ret = item.Value;
					break;
				}
			}
			return ret;
		}

		public GodHeadUP GetGodHeadLvById(int id)
		{
			GodHeadUP ret;
			return _godHeadUps.TryGetValue(id, out ret) ? ret : null;
		}

		public GodSacrificeVO GetGodSacrificeById(int id)
		{
			GodSacrificeVO ret;
			return _godSacrifices.TryGetValue(id, out ret) ? ret : null;
		}

		/// <summary>
		/// Returns the first rank activity of the type in enumeration order, or null.
		/// </summary>
		public RankActiveVO GetRankActiveByType(int type)
		{
			RankActiveVO ret = null;
			foreach (var item in _rankActives)
			{
				if(item.Value.type == type)
				{
					ret = item.Value;
					break;
				}
			}
			return ret;
		}

		public ComposeVO GetComposeBySid(int sid)
		{
			ComposeVO ret;
			return _composes.TryGetValue(sid, out ret) ? ret : null;
		}

		/// <summary>
		/// Compares only the segment of item1_id before the first underscore, using ordinal string
		/// equality. Example: an item1_id of "1001_3" matches the item "1001". A value with no
		/// underscore is compared whole.
		/// </summary>
		public ComposeVO GetComposeByFirstItem(string item)
		{
			ComposeVO ret = null;
			foreach (var vo in _composes)
			{
				string[] itemList = vo.Value.item1_id.Split('_');
				if(itemList[0] == item)
				{
					ret = vo.Value;
					break;
				}
			}
			return ret;
		}
		
		public SocietyManorVO GetSocietyManorBySid(int sid)
		{
			SocietyManorVO ret;
			return _societyManors.TryGetValue(sid, out ret) ? ret : null;
		}

		/// <summary>
		/// Number of manor entries loaded by InitializeSocietyManor.
		/// </summary>
		public int GetManorCount()
		{
			return _societyManors.Count;
		}
	}
}
