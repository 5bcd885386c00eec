// The game-server stand-in: the protocol handlers, part 3: missions (start, end, rewards, continue, multiplay).
using System;
using System.Collections.Generic;
using System.Linq;
using GssSiteSystem.GameConnectProt;

namespace GameServer
{
	public partial class Api
	{
		s_mission_save_data MissionState(int id)
		{
			s_mission_save_data s = P.missions.FirstOrDefault(m => m.mission_id == id);
			if (s == null) {
				s_mission_base_param b = M.Mission(id);
				P.missions.Add(s = new s_mission_save_data { mission_id = id, mission_level = b == null ? 1 : b.mission_level,
					reward_id = new string[0], sp_condition_id = new int[0] });
			}
			return s;
		}

		// The three units and pilots of a team (an empty slot: a blank entry).
		s_ms_save_data[] TeamMs(s_team_save_data t)
		{
			return t.user_ms_ids.Take(3).Select(id => P.ms.FirstOrDefault(m => m.user_ms_id == id) ?? new s_ms_save_data { user_ms_id = "" }).ToArray();
		}

		s_pilot_save_data[] TeamPilots(s_team_save_data t)
		{
			return t.user_pilot_ids.Take(3).Select(id => P.pilots.FirstOrDefault(m => m.user_pilot_id == id) ?? new s_pilot_save_data { user_pilot_id = "" }).ToArray();
		}

		s_mission_unit_data[] Params(s_ms_save_data[] list)
		{
			return list.Select(ms => {
				s_ms_base_param b = M.Ms(ms.ms_mst_id);
				if (b == null) return new s_mission_unit_data();
				return new s_mission_unit_data { max_hp = ms.max_hp, now_hp = ms.hp, attack = Stat(b.atk, b.level, b.growth, ms.level),
					defense = Stat(b.def, b.level, b.growth, ms.level) };
			}).ToArray();
		}

		s_mission_base_param OpenMission(int id)
		{
			s_mission_base_param m = M.Mission(id);
			s_mission_save_data s = P.missions.FirstOrDefault(x => x.mission_id == id);
			if (m == null || s == null || s.mission_status == 0) {
				throw new ApiError(E_BAD);
			}
			return m;
		}

		void SpendQuestEn(s_mission_base_param m)
		{
			if (P.quest_en < m.quest_en) {
				throw new ApiError(E_QUEST_EN);
			}
			P.quest_en -= m.quest_en;
		}

		public object mission_start(mission_start_Q q)
		{
			s_mission_base_param m = OpenMission(q.mission_id);
			if (q.team_index < 0 || q.team_index >= P.teams.Length) {
				throw new ApiError(E_TEAM);
			}
			if (q.item_mst_id != 0) {
				UseItem(Math.Abs(q.item_mst_id), 1);
			}
			SpendQuestEn(m);
			s_ms_save_data[] ms = TeamMs(P.teams[q.team_index]);
			foreach (s_ms_save_data x in ms.Where(x => x.ms_mst_id != 0)) {
				Settle(x);
				RecoveryWindow(x);
			}
			s_pilot_save_data[] pilots = TeamPilots(P.teams[q.team_index]);
			Player guest = q.guest_id != 0 ? S.Find(q.guest_id) : null;
			if (guest != null && q.bench_index >= 0 && q.bench_index < 3) {
				ms[q.bench_index] = TeamMsOf(guest);
				pilots[q.bench_index] = guest.pilots.FirstOrDefault(x => x.user_pilot_id == guest.teams[0].user_pilot_ids[0]) ?? new s_pilot_save_data { user_pilot_id = "0" };
			}
			P.playing_mission = m.mission_id;
			if (MissionState(m.mission_id).mission_status == 3) {
				MissionState(m.mission_id).mission_status = 1;	// the new mark goes at the sortie, as the client turns its own copy
			}
			P.playing_team = q.team_index;
			P.playing_guest = guest != null && q.bench_index >= 0 && q.bench_index < 3 ? guest.user_id : 0;
			return new mission_start_R {
				result = 1, open_status = 1, time_data_num = 0, start_time_array = new string[0], end_time_array = new string[0],
				limit_time = m.time_limit, ms_list = ms, pilot_list = pilots.Where(x => x.pilot_mst_id != 0).ToArray(), param_list = Params(ms),
				reward_container_num = 0, reward_container_type_array = new byte[0], supply_container_type_array = new byte[0], rare_enemy_flag = 0,
				mission_level = m.mission_level, mission_max_level = m.mission_level,
			};
		}

		static s_ms_save_data TeamMsOf(Player p)
		{
			return p.ms.FirstOrDefault(x => x.user_ms_id == p.teams[0].user_ms_ids[0]) ?? new s_ms_save_data { user_ms_id = "0" };
		}

		static T Clone<T>(T x) { return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(x)); }

		static s_result_data Copy(s_result_data r)
		{
			return new s_result_data { reward_id = r.reward_id, common_type = r.common_type, common_mst_id = r.common_mst_id, num = r.num };
		}

		s_result_data[] Grant(IEnumerable<s_result_data> list)
		{
			s_result_data[] given = list.Select(Copy).ToArray();
			foreach (s_result_data r in given) {
				Give(r.common_type, r.common_mst_id, r.num);
			}
			return given;
		}

		// What a finished mission gives and changes, shared by the single and the multiplay end.
		class Outcome
		{
			public s_ms_save_data[] ms;
			public s_pilot_save_data[] pilots;
			public int[] ms_exp = new int[3], ms_level = new int[3], pilot_exp = new int[3], pilot_level = new int[3];
			public s_result_data[] clear = new s_result_data[0], first = new s_result_data[0], lucky = new s_result_data[0];
			public byte[] lucky_types = new byte[0];
			public List<int> released = new List<int>();
			public int gold, exp, level_up, new_flag, chance;
		}

		Outcome EndMission(int missionId, int clear, int[] hpList, int[] containers, s_ms_save_data[] ms, s_pilot_save_data[] pilots)
		{
			s_mission_base_param m = OpenMission(missionId);
			Outcome o = new Outcome();
			o.ms = ms.Select(x => Clone(x)).ToArray();
			o.pilots = pilots.Select(x => Clone(x)).ToArray();
			for (int i = 0; i < ms.Length; i++) {
				if (ms[i].ms_mst_id != 0 && hpList != null && i < hpList.Length) {
					ms[i].hp = Math.Max(0, Math.Min(ms[i].max_hp, hpList[i]));
					RecoveryWindow(ms[i]);
					o.ms[i].hp = ms[i].hp;
					o.ms[i].hp_update_time = ms[i].hp_update_time;
					o.ms[i].max_hp_estimated_time = ms[i].max_hp_estimated_time;
				}
			}
			P.playing_mission = 0;
			if (clear != 1) {
				return o;
			}
			s_mission_save_data state = MissionState(m.mission_id);
			if (state.mission_status != 2) {
				o.first = Grant(m.first_clear_reward_data ?? new s_result_data[0]);
				o.new_flag = 1;
				state.mission_status = 2;
				s_mission_save_data next = m.release_mission_id != 0 && M.Mission(m.release_mission_id) != null ? MissionState(m.release_mission_id) : null;
				if (next != null && next.mission_status == 0) {
					next.mission_status = 3;
					o.released.Add(next.mission_id);
				}
			}
			o.clear = Grant(m.clear_reward_data ?? new s_result_data[0]);
			s_result_data[] pool = m.lucky_reward_data ?? new s_result_data[0];
			if (pool.Length > 0 && containers != null) {
				o.lucky = Grant(containers.Select(c => pool[R.Next(pool.Length)]));
				o.lucky_types = containers.Select(c => (byte)c).ToArray();
			}
			// the rewards met so far (their ids): the sortie screen's progress of a cleared mission
			state.reward_id = state.reward_id.Union(o.clear.Concat(o.first).Concat(o.lucky).Select(r => r.reward_id)).ToArray();
			state.reward_num = state.reward_id.Length;
			// the mission's chance reward: a thing drawn into each container, kept until the player opens them
			ChanceReward chance = (M.chance_reward ?? new ChanceReward[0]).FirstOrDefault(c => c.mission_id == m.mission_id);
			if (chance != null) {
				P.chance = new ChanceState { mission_id = m.mission_id, slots = chance.types.Select(t => {
					s_result_data[] pool = t == 2 ? chance.gold : t == 1 ? chance.silver : chance.bronze;
					return Copy(pool[R.Next(pool.Length)]);
				}).ToArray() };
				o.chance = 1;
			}
			o.gold = m.clear_get_gold;
			o.exp = m.clear_get_exp;
			P.gold += o.gold;
			int level = P.level;
			AddUserExp(o.exp);
			o.level_up = P.level > level ? 1 : 0;
			for (int i = 0; i < ms.Length && i < 3; i++) {
				if (ms[i].ms_mst_id != 0 && ms[i].level < ms[i].level_cap && P.ms.Contains(ms[i])) {
					o.ms_exp[i] = m.clear_ms_exp;
					o.ms_level[i] = GrowMs(ms[i], m.clear_ms_exp);
				}
				if (i < pilots.Length && pilots[i].pilot_mst_id != 0 && pilots[i].level < pilots[i].level_cap && P.pilots.Contains(pilots[i])) {
					o.pilot_exp[i] = m.clear_pilot_exp;
					o.pilot_level[i] = GrowPilot(pilots[i], m.clear_pilot_exp);
				}
			}
			return o;
		}

		const int QUICK_REPAIR_KIT = 1;	// the repair item the battle's quick repair capsule spends (QuickRepairCapsule.m_itemMasterId)

		public object mission_end(mission_end_Q q)
		{
			if (q.use_hp_potion_num > 0) {
				UseItem(QUICK_REPAIR_KIT, q.use_hp_potion_num);	// the capsules used in the battle
			}
			s_team_save_data team = P.teams[Math.Max(0, Math.Min(P.teams.Length - 1, P.playing_team))];
			Outcome o = EndMission(q.mission_id, q.clear, q.hp_list, q.get_reward_container_type_array, TeamMs(team), TeamPilots(team));
			// the unit rented at the sortie: friend points as the rental list shows them (a friend's 5, a guest's 20), kept by the player
			int guest = P.playing_guest, fp = guest == 0 ? 0 : P.friends.Contains(guest) ? 5 : 20;
			P.friend_point += fp;
			P.playing_guest = 0;
			mission_end_R r = new mission_end_R {
				result = 1, info_data = new[] { Info() }, ms_list = o.ms, pilot_list = o.pilots,
				ms_diff_exp = o.ms_exp, ms_diff_level = o.ms_level, ms_diff_level_cap = new short[3],
				pilot_diff_exp = o.pilot_exp, pilot_diff_level = o.pilot_level, pilot_diff_level_cap = new short[3],
				clear_reward_data = o.clear, clear_reward_num = (short)o.clear.Length, first_clear_reward_data = o.first, first_clear_reward_num = (short)o.first.Length,
				lucky_reward_data = o.lucky, lucky_reward_num = (short)o.lucky.Length, lucky_reward_container_type = o.lucky_types,
				special_reward_data = new s_result_data[0], special_reward_id = new byte[0], special_reward_num = 0,
				complete_reward_data = new s_result_data[0], complete_reward_num = 0,
				release_mission_ids = o.released.ToArray(), release_mission_num = (short)o.released.Count, supply_squad_mission_id_array = new int[0],
				exp = o.exp, gold = o.gold, user_level_up_flag = o.level_up, new_flag = (sbyte)o.new_flag, chance_reward_flag = o.chance,
				get_ms_exp = o.ms_exp.Sum(), get_pilot_exp = o.pilot_exp.Sum(), get_fp_data_num = guest == 0 ? 0 : 1,
				get_fp_user_ids = guest == 0 ? new int[0] : new[] { guest }, get_friend_point_array = guest == 0 ? new int[0] : new[] { fp },
			};
			return r;
		}

		public object @continue(continue_Q q)
		{
			s_item_save_data kit = P.items.FirstOrDefault(x => x.common_type == Kind.ContinueItem && x.num > 0);
			if (kit == null) {
				throw new ApiError(E_NOT_HELD);
			}
			UseItem(kit.item_mst_id, 1);
			return new continue_R { result = 1 };
		}

		public object get_continue_item_price()
		{
			s_item_base_param kit = M.item.FirstOrDefault(x => x.common_type == Kind.ContinueItem);
			return new get_continue_item_price_R { price = kit == null ? 0 : kit.price };
		}

		// A continue kit bought with in-game coins at its master price; refused when the coins are short.
		public object purchase_continue_item(purchase_continue_item_Q q)
		{
			s_item_base_param kit = M.item.FirstOrDefault(x => x.common_type == Kind.ContinueItem);
			if (kit == null) {
				throw new ApiError(E_BAD);
			}
			PayCoin(kit.price);
			Give(kit.common_type, kit.item_mst_id, 1);
			return new purchase_continue_item_R { haro_coin = P.haro_coin };
		}

		const int CHANCE_KEY = 28;	// the key item (ChanceRewardWindow.KEY_ID)

		ChanceReward PendingChance(int missionId)
		{
			ChanceReward c = (M.chance_reward ?? new ChanceReward[0]).FirstOrDefault(x => x.mission_id == missionId);
			return P.chance != null && P.chance.mission_id == missionId ? c : null;
		}

		// The containers the last clear left and what each kind can hold; none when nothing waits.
		public object get_mission_chance_reward(get_mission_chance_reward_Q q)
		{
			ChanceReward c = PendingChance(q.mission_id);
			if (c == null) {
				return new get_mission_chance_reward_R { chance_reward_type_array = new int[0], gold_chance_reward = new s_result_data[0],
					silver_chance_reward = new s_result_data[0], bronze_chance_reward = new s_result_data[0], hc_price = 0 };
			}
			return new get_mission_chance_reward_R { chance_reward_type_array = c.types, gold_chance_reward = c.gold, silver_chance_reward = c.silver,
				bronze_chance_reward = c.bronze, hc_price = c.hc_price };
		}

		// Opened with a key (answer 1) or with coins (answer 2): one container at random is won and given; all are shown.
		public object mission_chance_reward_result(mission_chance_reward_result_Q q)
		{
			ChanceReward c = PendingChance(q.mission_id);
			if (c == null || q.answer != 1 && q.answer != 2) {
				throw new ApiError(E_BAD);
			}
			if (q.answer == 1) {
				UseItem(CHANCE_KEY, 1);
			} else {
				PayCoin(c.hc_price);
			}
			s_result_data[] slots = P.chance.slots;
			int won = R.Next(slots.Length);
			Give(slots[won].common_type, slots[won].common_mst_id, slots[won].num);
			P.chance = null;
			return new mission_chance_reward_result_R { reward_info = slots, chance_reward_idx = new[] { won }, chance_reward = new[] { slots[won] } };
		}

		public object get_ex_mission_info(get_ex_mission_info_Q q) { return new get_ex_mission_info_R { result = 1 }; }

		// ---- multiplay (rooms are the Photon stand-in's; this only records the start and the end) ----

		public object create_multiplay_room(create_multiplay_room_Q q)
		{
			return new create_multiplay_room_R { room_data = new[] { new s_room_data { multiplay_room_id = Guid.NewGuid().ToString("N") } } };
		}

		public object mission_multiplay_start(mission_multiplay_start_Q q)
		{
			s_mission_base_param m = OpenMission(q.mission_id);
			if (q.item_mst_id != 0) {
				UseItem(Math.Abs(q.item_mst_id), 1);
			}
			SpendQuestEn(m);
			s_ms_save_data[] ms = (q.atk_ms_list ?? new s_ms_save_data[0]).Select(x => x ?? new s_ms_save_data()).ToArray();
			s_pilot_save_data[] pilots = (q.atk_pilot_list ?? new s_pilot_save_data[0]).Select(x => x ?? new s_pilot_save_data()).ToArray();
			P.playing_mission = m.mission_id;
			if (MissionState(m.mission_id).mission_status == 3) {
				MissionState(m.mission_id).mission_status = 1;	// the new mark goes at the sortie, as the client turns its own copy
			}
			P.playing_team = q.team_index;
			return new mission_multiplay_start_R { ms_list = ms, pilot_list = pilots, param_list = Params(ms), limit_time = m.time_limit,
				reward_container_num = 0, reward_container_type_array = new byte[0], rare_enemy_flag = 0 };
		}

		public object mission_multiplay_end(mission_multiplay_end_Q q)
		{
			s_team_save_data team = P.teams[Math.Max(0, Math.Min(P.teams.Length - 1, P.playing_team))];
			s_ms_save_data[] ms = TeamMs(team).Take(1).Concat(new[] { new s_ms_save_data(), new s_ms_save_data() }).ToArray();
			s_pilot_save_data[] pilots = TeamPilots(team).Take(1).Concat(new[] { new s_pilot_save_data(), new s_pilot_save_data() }).ToArray();
			Outcome o = EndMission(q.mission_id, q.clear, q.hp_list, q.get_reward_container_type_array, ms, pilots);
			return new mission_multiplay_end_R {
				result = 1, info_data = new[] { Info() }, ms_list = o.ms, pilot_list = o.pilots,
				ms_diff_exp = o.ms_exp, ms_diff_level = o.ms_level, ms_diff_level_cap = new short[3],
				pilot_diff_exp = o.pilot_exp, pilot_diff_level = o.pilot_level, pilot_diff_level_cap = new short[3],
				clear_reward_data = o.clear, clear_reward_num = (short)o.clear.Length, first_clear_reward_data = o.first, first_clear_reward_num = (short)o.first.Length,
				lucky_reward_data = o.lucky, lucky_reward_num = (short)o.lucky.Length, lucky_reward_container_type = o.lucky_types,
				special_reward_data = new s_result_data[0], special_reward_id = new byte[0], complete_reward_data = new s_result_data[0],
				release_mission_ids = o.released.ToArray(), release_mission_num = (short)o.released.Count,
				exp = o.exp, gold = o.gold, user_level_up_flag = o.level_up, new_flag = (sbyte)o.new_flag, chance_reward_flag = o.chance,
				get_ms_exp = o.ms_exp.Sum(), get_pilot_exp = o.pilot_exp.Sum(), get_fp_user_ids = new int[0], get_friend_point_array = new int[0],
			};
		}
	}
}
