// The game-server stand-in: the protocol handlers, part 2: master data, units, pilots, parts, items, teams.
using System;
using System.Collections.Generic;
using System.Linq;
using GssSiteSystem.GameConnectProt;

namespace GameServer
{
	public partial class Api
	{
		// ---- master data ----

		public object get_all_ms_master() { return new get_all_ms_master_R { result = 1, mst_list = M.ms }; }
		public object get_all_pilot_master() { return new get_all_pilot_master_R { result = 1, mst_list = M.pilot }; }
		public object get_all_part_master() { return new get_all_part_master_R { result = 1, mst_list = M.part }; }
		public object get_all_item_master() { return new get_all_item_master_R { result = 1, mst_list = M.item }; }
		public object get_all_blueprint_master() { return new get_all_blueprint_master_R { result = 1, mst_list = M.blueprint }; }
		public object get_all_custom_parts_master() { return new get_all_custom_parts_master_R { result = 1, mst_list = M.custom_parts, cp_rank_mst_list = M.cp_rank }; }
		public object get_all_skill_master() { return new get_all_skill_master_R { result = 1, mst_list = M.skill }; }
		public object get_all_sp_skill_master() { return new get_all_sp_skill_master_R { result = 1, mst_list = M.sp_skill }; }
		public object get_all_sense_master() { return new get_all_sense_master_R { result = 1, mst_list = M.sense }; }
		public object get_all_material_type_master() { return new get_all_material_type_master_R { result = 1, mst_list = M.material_type }; }
		public object get_all_exp_type_master() { return new get_all_exp_type_master_R { result = 1, mst_list = M.exp_type }; }
		public object get_all_level_master() { return new get_all_level_master_R { result = 1, mst_list = M.level }; }
		public object get_all_rarity_master() { return new get_all_rarity_master_R { result = 1, mst_list = M.rarity }; }
		public object dbg_get_all_define_value() { return new dbg_get_all_define_value_R { result = 1, mst_list = M.define_value }; }

		public object get_all_mission_master(get_all_mission_master_Q q)
		{
			return new get_all_mission_master_R { result = 1, mission_mst_list = M.mission.Where(m => m.mission_type == q.mission_type).ToArray(),
				area_mst_list = M.area, story_mst_list = M.story,
				mission_multi_base_list = (M.mission_multi ?? new s_mission_multi_base_param[0]).Where(x => M.Mission(x.mission_id)?.mission_type == q.mission_type).ToArray() };
		}

		public object get_all_ex_mission_master() { return new get_all_ex_mission_master_R { mst_list = M.mission.Where(m => m.mission_type > 3).ToArray() }; }

		public object get_effectiveness_data() { return new get_effectiveness_data_R { effectiveness_data_array = new s_effectiveness_data[0] }; }

		// ---- growth (the game's own curves) ----

		static int Curve(int from, int to, int coefficient, int lv, int maxLv)
		{
			if (maxLv <= 1) {
				return from;
			}
			double v = (to - from) * (lv - 1.0) * (coefficient * (lv - 1.0) / ((maxLv - 1.0) * 10.0) + (1.0 - coefficient / 10.0)) / (maxLv - 1.0) + from;
			return (int)Math.Round(v, MidpointRounding.ToEven);
		}

		// A unit's stat (hp/atk/def) at a level, as the game computes it from the master's level caps.
		static int Stat(int[] values, int[] levels, int[] growth, int lv)
		{
			for (int i = 0; i < levels.Length; i++) {
				if (levels[i] < lv) {
					continue;
				}
				if (i == 0) {
					return Curve(values[0], values[1], growth[0], lv, levels[0]);
				}
				return Curve(values[i], values[i + 1], growth[1], lv - levels[0] + 1, levels[i] - levels[0] + 1);
			}
			return values[values.Length - 1];
		}

		// Experience a unit needs for a level (the game's NeedExpCalculation).
		int NeedExp(int lv, int expType)
		{
			s_exp_type_base_param t = M.exp_type.FirstOrDefault(e => e.exp_type_id == expType);
			double g = M.Define("BUILD_UP_GROWTH", 5);
			double need = (t == null ? 10000 : t.final_exp) * (lv - 1) * (g * (lv - 1) / (99 * 10) + (1 - g / 10)) / 99;
			return (int)Math.Floor(need);
		}

		int LevelFor(int exp, int expType, int cap)
		{
			int lv = 1;
			while (lv < cap && NeedExp(lv + 1, expType) <= exp) {
				lv++;
			}
			return lv;
		}

		// ---- things held ----

		s_ms_save_data NewMs(int id)
		{
			s_ms_base_param b = M.Ms(id);
			if (b == null) {
				throw new ApiError(E_BAD);
			}
			int hp = Stat(b.hp, b.level, b.growth, 1);
			s_ms_save_data ms = new s_ms_save_data {
				ms_mst_id = id, user_ms_id = P.NextId(), level = 1, level_cap = (short)b.level[0], exp = 0, hp = hp, max_hp = hp,
				equip_cp_ids = new int[0], equip_cp_position = new byte[0], hp_update_time = Now(), max_hp_estimated_time = Now(), get_date = Now(),
			};
			P.ms.Add(ms);
			return ms;
		}

		s_pilot_save_data NewPilot(int id)
		{
			s_pilot_base_param b = M.Pilot(id);
			if (b == null) {
				throw new ApiError(E_BAD);
			}
			s_pilot_save_data pilot = new s_pilot_save_data { pilot_mst_id = id, user_pilot_id = P.NextId(), level = 1, level_cap = (short)b.level[0], get_date = Now() };
			P.pilots.Add(pilot);
			return pilot;
		}

		// Adds what a reward, present or draw gives.
		void Give(int type, int id, int num)
		{
			switch (type) {
			case Kind.Ms:
				for (int i = 0; i < num; i++) NewMs(id);
				break;
			case Kind.Pilot:
				for (int i = 0; i < num; i++) NewPilot(id);
				break;
			case Kind.Part:
				s_part_save_data part = P.parts.FirstOrDefault(x => x.part_mst_id == id);
				if (part == null) {
					P.parts.Add(part = new s_part_save_data { part_mst_id = id, first_get_date = Now() });
				}
				part.num += num;
				break;
			case Kind.Blueprint:
				s_blueprint_save_data bp = P.blueprints.FirstOrDefault(x => x.blueprint_mst_id == id);
				if (bp == null) {
					P.blueprints.Add(bp = new s_blueprint_save_data { blueprint_mst_id = id, first_get_date = Now() });
				}
				bp.num += num;
				break;
			case Kind.CustomPart:
				if (!P.custom_parts.Contains(id)) P.custom_parts.Add(id);
				break;
			case Kind.Gold:
				P.gold += num;
				break;
			case Kind.Coin:
				P.haro_coin += num;
				break;
			default:
				s_item_base_param b = M.item.FirstOrDefault(x => x.item_mst_id == id);
				if (b == null) {
					throw new ApiError(E_BAD);
				}
				s_item_save_data item = P.items.FirstOrDefault(x => x.item_mst_id == id);
				if (item == null) {
					P.items.Add(item = new s_item_save_data { item_mst_id = id, common_type = b.common_type, status = 1 });
				}
				item.num += (short)num;
				break;
			}
		}

		s_ms_save_data HeldMs(string id)
		{
			s_ms_save_data ms = P.ms.FirstOrDefault(m => m.user_ms_id == id);
			if (ms == null) {
				throw new ApiError(E_NOT_HELD);
			}
			return ms;
		}

		s_pilot_save_data HeldPilot(string id)
		{
			s_pilot_save_data p = P.pilots.FirstOrDefault(m => m.user_pilot_id == id);
			if (p == null) {
				throw new ApiError(E_NOT_HELD);
			}
			return p;
		}

		bool InTeam(string id)
		{
			return P.teams.Any(t => t.user_ms_ids.Contains(id) || t.user_pilot_ids.Contains(id) || t.support_user_ms_ids.Contains(id) || t.support_user_pilot_ids.Contains(id));
		}

		void Pay(int gold)
		{
			if (gold < 0 || P.gold < gold) {
				throw new ApiError(E_GOLD);
			}
			P.gold -= gold;
		}

		void PayCoin(int coin)
		{
			if (coin < 0 || P.haro_coin < coin) {
				throw new ApiError(E_COIN);
			}
			P.haro_coin -= coin;
		}

		// Takes parts or items: refused, with nothing taken, when one is short.
		void TakeParts(int[] ids, short[] nums, int count)
		{
			for (int i = 0; i < count; i++) {
				s_part_save_data p = P.parts.FirstOrDefault(x => x.part_mst_id == ids[i]);
				if (p == null || p.num < nums[i]) {
					throw new ApiError(E_NOT_HELD);
				}
			}
			for (int i = 0; i < count; i++) {
				P.parts.First(x => x.part_mst_id == ids[i]).num -= nums[i];
			}
			P.parts.RemoveAll(x => x.num <= 0);
		}

		void TakeItems(int[] ids, int[] nums, int count)
		{
			for (int i = 0; i < count; i++) {
				s_item_save_data p = P.items.FirstOrDefault(x => x.item_mst_id == ids[i]);
				if (p == null || p.num < nums[i]) {
					throw new ApiError(E_NOT_HELD);
				}
			}
			for (int i = 0; i < count; i++) {
				P.items.First(x => x.item_mst_id == ids[i]).num -= (short)nums[i];
			}
			P.items.RemoveAll(x => x.num <= 0);
		}

		void TakeMaterialMs(string[] ids, int count, string keep)
		{
			List<s_ms_save_data> list = (ids ?? new string[0]).Take(count).Select(HeldMs).ToList();
			if (list.Any(m => m.user_ms_id == keep || m.lock_flag != 0 || InTeam(m.user_ms_id))) {
				throw new ApiError(E_NOT_HELD);
			}
			P.ms.RemoveAll(list.Contains);
		}

		// ---- teams and locks ----

		public object save_team(save_team_Q q)
		{
			foreach (s_team_save_data t in q.team_array ?? new s_team_save_data[0]) {
				if (t.team_index >= P.teams.Length) {
					throw new ApiError(E_TEAM);
				}
				foreach (string id in (t.user_ms_ids ?? new string[0]).Concat(t.support_user_ms_ids ?? new string[0])) {
					if (!string.IsNullOrEmpty(id) && id != "0" && !P.ms.Any(m => m.user_ms_id == id)) throw new ApiError(E_TEAM);
				}
				foreach (string id in (t.user_pilot_ids ?? new string[0]).Concat(t.support_user_pilot_ids ?? new string[0])) {
					if (!string.IsNullOrEmpty(id) && id != "0" && !P.pilots.Any(m => m.user_pilot_id == id)) throw new ApiError(E_TEAM);
				}
			}
			foreach (s_team_save_data t in q.team_array ?? new s_team_save_data[0]) {
				s_team_save_data old = P.teams[t.team_index];
				old.user_ms_ids = t.user_ms_ids ?? old.user_ms_ids;
				old.user_pilot_ids = t.user_pilot_ids ?? old.user_pilot_ids;
				old.support_user_ms_ids = t.support_user_ms_ids ?? old.support_user_ms_ids;
				old.support_user_pilot_ids = t.support_user_pilot_ids ?? old.support_user_pilot_ids;
			}
			return new save_team_R { result = 1 };
		}

		public object save_ms_lock_flag(save_ms_lock_flag_Q q)
		{
			for (int i = 0; i < q.num; i++) {
				HeldMs(q.user_ms_ids[i]).lock_flag = q.flag_array[i];
			}
			return new save_ms_lock_flag_R { result = 1 };
		}

		public object save_pilot_lock_flag(save_pilot_lock_flag_Q q)
		{
			for (int i = 0; i < q.num; i++) {
				HeldPilot(q.user_pilot_ids[i]).lock_flag = q.flag_array[i];
			}
			return new save_pilot_lock_flag_R { result = 1 };
		}

		public object save_part_lock_flag(save_part_lock_flag_Q q)
		{
			for (int i = 0; i < q.num; i++) {
				s_part_save_data p = P.parts.FirstOrDefault(x => x.part_mst_id.ToString() == q.part_mst_ids[i]);
				if (p == null) {
					throw new ApiError(E_NOT_HELD);
				}
				p.lock_flag = q.flag_array[i];
			}
			return new save_part_lock_flag_R { result = 1 };
		}

		// ---- enhancing and developing ----

		// Adds experience to a unit; returns the levels gained.
		int GrowMs(s_ms_save_data ms, int exp)
		{
			s_ms_base_param b = M.Ms(ms.ms_mst_id);
			int before = ms.level;
			ms.exp += exp;
			ms.level = LevelFor(ms.exp, b.exp_type, ms.level_cap);
			int hp = Stat(b.hp, b.level, b.growth, ms.level) - Stat(b.hp, b.level, b.growth, before);
			ms.max_hp += hp;
			ms.hp = Math.Min(ms.max_hp, ms.hp + hp);
			return ms.level - before;
		}

		int GrowPilot(s_pilot_save_data p, int exp)
		{
			int before = p.level;
			p.exp += exp;
			p.level = LevelFor(p.exp, M.Pilot(p.pilot_mst_id).exp_type, p.level_cap);
			return p.level - before;
		}

		public object build_up_ms(build_up_ms_Q q)
		{
			s_ms_save_data ms = HeldMs(q.user_ms_id);
			Pay(q.gold);
			TakeMaterialMs(q.material_user_ms_id, q.ms_num, ms.user_ms_id);
			TakeParts(q.material_part_mst_id, q.material_part_volume, q.part_num);
			int levels = GrowMs(ms, Math.Max(0, q.exp));
			return new build_up_ms_R { ms_data = new[] { ms }, diff_level = levels, diff_exp = q.exp, diff_level_cap = 0, balance = P.gold, success_type = 1 };
		}

		public object build_up_pilot(build_up_pilot_Q q)
		{
			s_pilot_save_data p = HeldPilot(q.user_pilot_id);
			Pay(q.gold);
			List<s_pilot_save_data> mats = (q.material_user_pilot_id ?? new string[0]).Take(q.pilot_num).Select(HeldPilot).ToList();
			if (mats.Any(m => m == p || m.lock_flag != 0 || InTeam(m.user_pilot_id))) {
				throw new ApiError(E_NOT_HELD);
			}
			P.pilots.RemoveAll(mats.Contains);
			TakeParts(q.material_part_mst_id, q.material_part_volume, q.part_num);
			int levels = GrowPilot(p, Math.Max(0, q.exp));
			return new build_up_pilot_R { pilot_data = new[] { p }, diff_level = levels, diff_exp = q.exp, diff_level_cap = 0, balance = P.gold, success_type = 1 };
		}

		public object develop_ms(develop_ms_Q q)
		{
			s_blueprint_base_param b = M.blueprint.FirstOrDefault(x => x.blueprint_mst_id == q.blueprint_mst_id);
			s_blueprint_save_data held = P.blueprints.FirstOrDefault(x => x.blueprint_mst_id == q.blueprint_mst_id);
			if (b == null || held == null || held.num <= 0) {
				throw new ApiError(E_NOT_HELD);
			}
			Pay(b.price);
			TakeMaterialMs(q.material_user_ms_id, q.ms_num, null);
			TakeParts(q.material_part_mst_id, q.material_part_volume, q.part_num);
			held.num--;
			held.develop_flag = 1;
			s_ms_save_data ms = NewMs(b.ms_mst_id);
			return new develop_ms_R { ms_data = new[] { ms }, balance = P.gold, release_mission_num = 0, release_mission_ids = new int[0] };
		}

		// ---- selling ----

		int SellMs(string[] ids, int count)
		{
			int gold = 0;
			foreach (string id in (ids ?? new string[0]).Take(count)) {
				s_ms_save_data ms = HeldMs(id);
				if (ms.lock_flag != 0 || InTeam(id)) throw new ApiError(E_NOT_HELD);
				gold += M.Ms(ms.ms_mst_id).price;
				P.ms.Remove(ms);
			}
			return gold;
		}

		int PartPrice(int[] ids, int[] nums, int count)
		{
			int gold = 0;
			for (int i = 0; i < count; i++) {
				s_part_base_param b = M.part.FirstOrDefault(x => x.part_mst_id == ids[i]);
				gold += (b == null ? 0 : b.price) * nums[i];
			}
			return gold;
		}

		public object disposal_ms(disposal_ms_Q q)
		{
			P.gold += SellMs(q.disposal_list, q.num);
			return new disposal_ms_R { result = 1 };
		}

		public object disposal_part(disposal_part_Q q)
		{
			TakeParts(q.disposal_ids, q.disposal_nums.Select(n => (short)n).ToArray(), q.num);
			P.gold += PartPrice(q.disposal_ids, q.disposal_nums, q.num);
			return new disposal_part_R { result = 1 };
		}

		public object disposal_item(disposal_item_Q q)
		{
			TakeItems(q.disposal_ids, q.disposal_nums, q.num);
			for (int i = 0; i < q.num; i++) {
				s_item_base_param b = M.item.FirstOrDefault(x => x.item_mst_id == q.disposal_ids[i]);
				P.gold += (b == null ? 0 : b.price) * q.disposal_nums[i];
			}
			return new disposal_item_R { result = 1 };
		}

		public object disposal_list_select(disposal_list_select_Q q)
		{
			foreach (s_disposal_list_data d in q.disposal_data ?? new s_disposal_list_data[0]) {
				int gold = SellMs(d.disposal_ms_list, d.ms_num);
				foreach (string id in (d.disposal_pilot_list ?? new string[0]).Take(d.pilot_num)) {
					s_pilot_save_data p = HeldPilot(id);
					if (p.lock_flag != 0 || InTeam(id)) throw new ApiError(E_NOT_HELD);
					gold += M.Pilot(p.pilot_mst_id).price;
					P.pilots.Remove(p);
				}
				int[] partIds = (d.disposal_part_ids ?? new string[0]).Select(int.Parse).ToArray();
				TakeParts(partIds, d.disposal_part_nums, d.part_num);
				gold += PartPrice(partIds, (d.disposal_part_nums ?? new short[0]).Select(n => (int)n).ToArray(), d.part_num);
				for (int i = 0; i < d.blueprint_num; i++) {
					int id = int.Parse(d.disposal_blueprint_ids[i]);
					s_blueprint_save_data bp = P.blueprints.FirstOrDefault(x => x.blueprint_mst_id == id);
					if (bp == null || bp.num < d.disposal_blueprint_nums[i]) throw new ApiError(E_NOT_HELD);
					bp.num -= d.disposal_blueprint_nums[i];
					gold += M.blueprint.First(x => x.blueprint_mst_id == id).disposal_price * d.disposal_blueprint_nums[i];
				}
				P.gold += gold;
			}
			return new disposal_list_select_R { gold = P.gold };
		}

		// ---- repair and energy ----

		s_item_save_data UseItem(int id, int num)
		{
			TakeItems(new[] { id }, new[] { num }, 1);
			return P.items.FirstOrDefault(x => x.item_mst_id == id);
		}

		// A damaged unit recovers by itself, HP_RECOVERY_PER_MINUTE HP a minute, linearly from hp_update_time until
		// max_hp_estimated_time (as the client counts it: whole minutes). Settle stores what it has got back by now.
		void Settle(s_ms_save_data ms)
		{
			DateTime from, to;
			if (ms.hp < ms.max_hp && DateTime.TryParseExact(ms.hp_update_time, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out from)
				&& DateTime.TryParseExact(ms.max_hp_estimated_time, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out to) && to > from) {
				double minutes = Math.Max(0, Math.Floor((Jst - from).TotalMinutes));
				ms.hp = Math.Min(ms.max_hp, ms.hp + (int)((ms.max_hp - ms.hp) * minutes / (to - from).TotalMinutes));
			}
		}

		// The recovery window from now for the HP the unit lacks.
		void RecoveryWindow(s_ms_save_data ms)
		{
			int perMinute = Math.Max(1, M.Define("HP_RECOVERY_PER_MINUTE", 10));
			ms.hp_update_time = Now();
			ms.max_hp_estimated_time = Jst.AddMinutes(Math.Ceiling(Math.Max(0, ms.max_hp - ms.hp) / (double)perMinute)).ToString("yyyyMMddHHmmss");
		}

		// HP an item gives a unit (item_effect_type: 1 full, 5 a percentage of max HP, 6 a number), up to its max.
		void Repair(s_ms_save_data ms, int itemId, int num)
		{
			Settle(ms);
			s_item_base_param b = M.item.First(x => x.item_mst_id == itemId);
			for (int i = 0; i < b.item_effect_type.Length; i++) {
				int v = b.item_effect_volume[i];
				ms.hp += num * (b.item_effect_type[i] == 1 ? ms.max_hp : b.item_effect_type[i] == 5 ? ms.max_hp * v / 100 : b.item_effect_type[i] == 6 ? v : 0);
			}
			ms.hp = Math.Min(ms.hp, ms.max_hp);
			RecoveryWindow(ms);
		}

		public object ms_hp_potion(ms_hp_potion_Q q)
		{
			s_ms_save_data ms = HeldMs(q.user_ms_id);
			s_item_save_data left = UseItem(q.item_mst_id, 1);
			Repair(ms, q.item_mst_id, 1);
			return new ms_hp_potion_R { result = 1, hp = ms.hp, item_num = left == null ? 0 : left.num };
		}

		public object ms_hp_potion_multi(ms_hp_potion_multi_Q q)
		{
			List<s_ms_save_data> list = (q.user_ms_id ?? new string[0]).Take(q.num).Select(HeldMs).ToList();
			s_use_item_data[] uses = (q.user_item_list ?? new s_use_item_data[0]).Take(list.Count).ToArray();
			foreach (s_use_item_data use in uses) {
				TakeItems(use.item_mst_id, use.use_num.Select(n => (int)n).ToArray(), Math.Min(use.item_mst_id.Length, use.use_num.Length));
			}
			for (int u = 0; u < uses.Length; u++) {
				for (int i = 0; i < Math.Min(uses[u].item_mst_id.Length, uses[u].use_num.Length); i++) Repair(list[u], uses[u].item_mst_id[i], uses[u].use_num[i]);
			}
			return new ms_hp_potion_multi_R { user_ms_id = list.Select(m => m.user_ms_id).ToArray(), hp = list.Select(m => m.hp).ToArray(),
				hp_update_time = list.Select(m => m.hp_update_time).ToArray(), max_hp_estimated_time = list.Select(m => m.max_hp_estimated_time).ToArray() };
		}

		public object use_quest_en_potion(use_quest_en_potion_Q q)
		{
			UseItem(q.item_mst_id, 1);
			P.quest_en = Math.Max(P.quest_en, QuestEnMax());
			return new use_quest_en_potion_R { result = 1 };
		}

		// ---- customizing (two docks; a job ends at its end time) ----

		List<s_customize_shop_data> Docks()
		{
			while (P.customize.Count < 2) {
				P.customize.Add(new s_customize_shop_data { number = P.customize.Count, custom_parts_mst_id_array = new int[0], user_ms_id = "0" });
			}
			long now = DateTimeOffset.Now.ToUnixTimeSeconds();
			foreach (s_customize_shop_data d in P.customize) {
				if (d.status == 1 && P.customize_end.ContainsKey(d.number)) {
					d.end_sec = (int)Math.Max(0, P.customize_end[d.number] - now);
					if (d.end_sec == 0) d.status = 2;
				}
			}
			return P.customize;
		}

		s_customize_shop_data Dock(int number)
		{
			s_customize_shop_data d = Docks().FirstOrDefault(x => x.number == number);
			if (d == null) {
				throw new ApiError(E_BAD);
			}
			return d;
		}

		public object get_customize_shop_data() { return new get_customize_shop_data_R { result = 1, customize_shop_data = Docks().ToArray() }; }

		public object customize_ms_start(customize_ms_start_Q q)
		{
			s_customize_shop_data d = Dock(q.shop_number);
			s_ms_save_data ms = HeldMs(q.user_ms_id);
			if (d.status != 0 || P.customize.Any(x => x.status != 0 && x.user_ms_id == ms.user_ms_id)) {
				throw new ApiError(E_BAD);
			}
			int[] cps = (q.custom_parts_mst_id ?? new int[0]).Take(Math.Max(1, q.custom_parts_num)).ToArray();
			int price = cps.Sum(id => CustomPart(id).price);
			Pay(price);
			TakeMaterialMs(q.material_user_ms_id, q.ms_num, ms.user_ms_id);
			TakeParts(q.material_part_mst_id, q.material_part_volume, q.part_num);
			TakeItems(q.material_item_mst_id, (q.material_item_volume ?? new short[0]).Select(n => (int)n).ToArray(), q.item_num);
			d.status = 1;
			d.user_ms_id = ms.user_ms_id;
			d.ms_mst_id = ms.ms_mst_id;
			d.custom_parts_mst_id_array = cps;
			P.customize_end[d.number] = DateTimeOffset.Now.ToUnixTimeSeconds() + cps.Sum(id => CustomPart(id).develop_sec);
			return new customize_ms_start_R { result = 1, shop_data = new[] { Dock(d.number) }, balance = P.gold, unit_data = new[] { ms } };
		}

		s_custom_parts_base_param CustomPart(int id)
		{
			s_custom_parts_base_param b = M.custom_parts.FirstOrDefault(x => x.custom_parts_mst_id == id);
			if (b == null) {
				throw new ApiError(E_BAD);
			}
			return b;
		}

		// Haro coins (the part's rank price) finish the job at once; an item takes off its seconds (effect 50) each.
		// A job brought to its end is finished: the parts are fitted and the dock is free again.
		public object customize_ms_shortening(customize_ms_shortening_Q q)
		{
			s_customize_shop_data d = Dock(q.shop_number);
			if (d.status != 1) {
				throw new ApiError(E_CUSTOMIZE_DONE);
			}
			long now = DateTimeOffset.Now.ToUnixTimeSeconds();
			if (q.item_mst_id != 0) {
				int num = Math.Max(1, q.item_num);
				s_item_base_param b = M.item.FirstOrDefault(x => x.item_mst_id == q.item_mst_id);
				int sec = b == null ? 0 : b.item_effect_type.Select((t, i) => t == 50 ? b.item_effect_volume[i] : 0).Sum();
				UseItem(q.item_mst_id, num);
				P.customize_end[d.number] -= (long)sec * num;
			} else {
				s_cp_rank_base_param rank = M.cp_rank.FirstOrDefault(r => r.cp_rank == CustomPart(d.custom_parts_mst_id_array[0]).cp_rank);
				PayCoin(rank == null ? q.haro_coin : rank.use_hc);
				P.customize_end[d.number] = now;
			}
			s_ms_save_data ms = HeldMs(d.user_ms_id);
			if (P.customize_end[d.number] <= now) {
				Fit(d, ms);
			}
			return new customize_ms_shortening_R { result = 1, shop_data = new[] { Dock(d.number) }, balance = P.haro_coin, unit_data = new[] { ms } };
		}

		// The client's status: 1 finishes a job whose time is up (fits its parts), 2 stops it (nothing fitted, nothing returned).
		public object customize_ms_end(customize_ms_end_Q q)
		{
			s_customize_shop_data d = Dock(q.shop_number);
			if (d.status == 0 || q.status == 1 && d.status != 2) {
				throw new ApiError(E_BAD);
			}
			s_ms_save_data ms = HeldMs(d.user_ms_id);
			if (q.status == 1) {
				Fit(d, ms);
			} else {
				Free(d);
			}
			return new customize_ms_end_R { result = 1, unit_data = new[] { ms }, shop_data = new[] { Dock(d.number) } };
		}

		void Fit(s_customize_shop_data d, s_ms_save_data ms)
		{
			ms.equip_cp_ids = (ms.equip_cp_ids ?? new int[0]).Concat(d.custom_parts_mst_id_array).ToArray();
			ms.equip_cp_position = Enumerable.Range(0, ms.equip_cp_ids.Length).Select(i => (byte)i).ToArray();
			ms.equip_cp_num = ms.equip_cp_ids.Length;
			Free(d);
		}

		void Free(s_customize_shop_data d)
		{
			d.status = 0;
			d.user_ms_id = "0";
			d.ms_mst_id = 0;
			d.custom_parts_mst_id_array = new int[0];
			d.end_sec = 0;
			P.customize_end.Remove(d.number);
		}

		public object customize_ms_remove(customize_ms_remove_Q q)
		{
			s_ms_save_data ms = HeldMs(q.user_ms_id);
			HashSet<int> gone = new HashSet<int>((q.remove_number ?? new byte[0]).Take(q.remove_count).Select(b => (int)b));
			ms.equip_cp_ids = (ms.equip_cp_ids ?? new int[0]).Where((id, i) => !gone.Contains(i)).ToArray();
			ms.equip_cp_position = Enumerable.Range(0, ms.equip_cp_ids.Length).Select(i => (byte)i).ToArray();
			ms.equip_cp_num = ms.equip_cp_ids.Length;
			return new customize_ms_remove_R { result = 1, unit_data = new[] { ms } };
		}
	}
}
