// The game-server stand-in: the protocol handlers (one public method a protocol, named as the protocol), part 1: the player.
using System;
using System.Collections.Generic;
using System.Linq;
using GssSiteSystem.GameConnectProt;

namespace GameServer
{
	public partial class Api
	{
		// Refusals (_error_num), each with its row in the game's ErrorMessage table. 4901 and 4424 are the numbers the game itself reacts to.
		// E_TICKET: an auth key the player has left (a takeover gave another device a new one); E_MAINTENANCE, E_CLOSED: a
		// registered player's requests during maintenance (master "maintenance") or after the service closed (master "close");
		// E_AGE: a coin purchase over the month's limit for the player's age.
		public const int E_NO_USER = 9001, E_GOLD = 9002, E_COIN = 9003, E_QUEST_EN = 9004, E_NOT_HELD = 9005,
			E_PAYMENT = 9006, E_LOGIN = 9007, E_BAD = 9008, E_TICKET = 9009, E_MAINTENANCE = 9010, E_CLOSED = 9011, E_AGE = 9012,
			E_TEAM = 4901, E_CUSTOMIZE_DONE = 4424;

		static readonly string[] s_noPlayer = {
			"app_version_check", "resource_version_check", "data_version_check", "generate_auth_key", "user_entry",
			"user_model_change", "dbg_get_all_define_value", "server_information", "get_user_id_after_entry",
		};

		readonly Store S;
		readonly Master M;
		readonly Random R;
		readonly string Base;
		internal readonly Player P;

		internal Api(Store store, Master master, Random random, int userId, string baseUrl)
		{
			S = store;
			M = master;
			R = random;
			Base = baseUrl;
			P = store.Find(userId);
		}

		internal bool NeedsNoPlayer(string name)
		{
			return name.StartsWith("get_all_") || s_noPlayer.Contains(name);
		}

		// An answer with a field set by name: for fields whose type the client and the protocol classes may not agree on yet.
		static Newtonsoft.Json.Linq.JObject With(object answer, string name, object value)
		{
			Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.FromObject(answer);
			o[name] = Newtonsoft.Json.Linq.JToken.FromObject(value);
			return o;
		}

		// The server's clock is Japan time, written as the client parses it.
		static DateTime Jst { get { return DateTime.UtcNow.AddHours(9); } }
		static string Now() { return Jst.ToString("yyyyMMddHHmmss"); }

		static int Cmp(string a, string b)
		{
			Version va, vb;
			if (Version.TryParse(a, out va) && Version.TryParse(b, out vb)) {
				return va.CompareTo(vb);
			}
			return string.CompareOrdinal(a, b);
		}

		// ---- versions and accounts ----

		public object app_version_check(app_version_check_Q q)
		{
			int c = string.IsNullOrEmpty(M.app_version) || string.IsNullOrEmpty(q.current_version) ? 0 : Cmp(q.current_version, M.app_version);
			return new app_version_check_R { result = 1, version_flag = c < 0 ? 1 : c > 0 ? 2 : 0 };
		}

		public object resource_version_check(resource_version_check_Q q)
		{
			return new resource_version_check_R { result = 1, latest_version = M.resource_version, latest_version_url = M.resource_url ?? Base + "/res/",
				maintenance_flag = M.maintenance, close_flag = M.close };
		}

		public object data_version_check(data_version_check_Q q)
		{
			return new data_version_check_R { result = 1, latest_version = M.data_version, version_flag = q.current_version == M.data_version ? 0 : 1 };
		}

		public object generate_auth_key()
		{
			S.pending_auth_key = Guid.NewGuid().ToString("N");
			return new generate_auth_key_R { result = 1, auth_key = S.pending_auth_key };
		}

		public object user_entry(user_entry_Q q)
		{
			if (string.IsNullOrWhiteSpace(q.nick_name) || q.nick_name.Length > 10) {	// a name as the name search takes it: 10 characters at most
				throw new ApiError(E_BAD);
			}
			if (q.dry_run == 1) {
				return new user_entry_R { result = 1 };
			}
			Player p = new Player();
			p.user_id = S.next_user_id++;
			p.auth_key = S.pending_auth_key ?? Guid.NewGuid().ToString("N");
			p.nickname = q.nick_name;
			p.password = q.password;
			p.security_id = Guid.NewGuid().ToString("N").Substring(0, 10);
			p.last_login = Now();
			S.pending_auth_key = null;
			S.players.Add(p);
			Api api = new Api(S, M, R, p.user_id, Base);
			api.Begin();
			return new user_entry_R { result = 1, user_id = p.user_id, security_id = p.security_id, gpu_rendering_flag = 0, default_auto_play_flag = 0 };
		}

		// The new player's things: the start kit, three teams (the first filled), the first missions open.
		void Begin()
		{
			P.gold = M.start.gold;
			P.haro_coin = M.start.haro_coin;
			P.quest_en = M.start.quest_en;
			List<string> ms = M.start.ms.Select(id => NewMs(id).user_ms_id).ToList();
			List<string> pilots = M.start.pilots.Select(id => NewPilot(id).user_pilot_id).ToList();
			P.teams = new s_team_save_data[3];
			for (int t = 0; t < 3; t++) {
				s_team_save_data team = new s_team_save_data { team_index = (byte)t };
				team.user_ms_ids = Enumerable.Range(0, 3).Select(i => t == 0 && i < ms.Count ? ms[i] : "0").ToArray();
				team.user_pilot_ids = Enumerable.Range(0, 3).Select(i => t == 0 && i < pilots.Count ? pilots[i] : "0").ToArray();
				team.support_user_ms_ids = Enumerable.Repeat("0", 12).ToArray();
				team.support_user_pilot_ids = Enumerable.Repeat("0", 12).ToArray();
				P.teams[t] = team;
			}
			foreach (s_result_data r in M.start.things ?? new s_result_data[0]) {
				Give(r.common_type, r.common_mst_id, r.num);
			}
			// A state for every mission, as the master lists them (closed ones at 0); the unreleased ones open, new (3).
			HashSet<int> released = new HashSet<int>(M.mission.Select(m => m.release_mission_id));
			foreach (s_mission_base_param m in M.mission) {
				MissionState(m.mission_id).mission_status = (byte)(released.Contains(m.mission_id) ? 0 : 3);
			}
			foreach (s_result_data r in M.start.presents ?? new s_result_data[0]) {
				Present(r.common_type, r.common_mst_id, r.num, "welcome");
			}
		}

		public object user_check()
		{
			P.last_login = Now();
			return new user_check_R { result = 1, flag = 1, gpu_rendering_flag = 0 };
		}

		public object user_model_change(user_model_change_Q q)
		{
			Player p = S.Find(q.user_id);
			if (p == null || string.IsNullOrEmpty(p.password) || p.password != q.password || p.security_id != q.security_id) {
				throw new ApiError(E_LOGIN);
			}
			if (q.dry_run != 1) {
				p.auth_key = S.pending_auth_key ?? p.auth_key;
				S.pending_auth_key = null;
			}
			return new user_model_change_R { result = 1, user_id = p.user_id, nickname = p.nickname, total_play_sec = p.total_play_sec };
		}

		public object get_user_id_after_entry() { return new get_user_id_after_entry_R { result = 1 }; }

		public object change_password(change_password_Q q)
		{
			P.password = q.password;
			return new change_password_R { result = 1 };
		}

		public object get_password() { return new get_password_R { result = 1, password = P.password, security_id = P.security_id }; }

		public object ticket() { return new ticket_R { result = 1 }; }

		public object close_first_webview() { return new close_first_webview_R { result = 1 }; }

		public object get_tutorial_process() { return new get_tutorial_process_R { result = 1, number = P.tutorial }; }

		public object update_tutorial_process(update_tutorial_process_Q q)
		{
			P.tutorial = q.number;
			return new update_tutorial_process_R { result = 1 };
		}

		public object get_birth_date() { return new get_birth_date_R { code = P.birth_date }; }

		public object set_birth_date(set_birth_date_Q q)
		{
			P.birth_date = q.code ?? "";
			return new set_birth_date_R();
		}

		public object get_mini_game_score(get_mini_game_score_Q q)
		{
			int score;
			return new get_mini_game_score_R { high_score = P.mini_game.TryGetValue(q.mini_game_id, out score) ? score : -1 };
		}

		public object update_mini_game_score(update_mini_game_score_Q q)
		{
			int score;
			if (!P.mini_game.TryGetValue(q.mini_game_id, out score) || q.score > score) {
				P.mini_game[q.mini_game_id] = q.score;
			}
			// every rank the score reaches
			s_result_data[] bonus = (M.mini_game ?? new MiniGameRank[0]).Where(r => q.score >= r.need_point)
				.Select(r => new s_result_data { reward_id = "", common_type = (byte)r.common_type, common_mst_id = r.common_mst_id, num = r.num }).ToArray();
			foreach (s_result_data r in bonus) {
				Give(r.common_type, r.common_mst_id, r.num);
			}
			return new update_mini_game_score_R { bonus_item_data = bonus };
		}

		public object regular_updates(regular_updates_Q q)
		{
			if (q.total_play_sec > P.total_play_sec) {
				P.total_play_sec = q.total_play_sec;
			}
			string[] info = M.information ?? new string[0];
			return With(new regular_updates_R {
				result = 1, time = DateTime.UtcNow.AddHours(9).ToString("yyyyMMddHHmmss"), photon_connect_url = "", resource_latest_version = M.resource_version,
				resource_latest_version_url = M.resource_url ?? Base + "/res/",
				first_login_flag = P.last_login_day == Jst.ToString("yyyy-MM-dd") ? 0 : 1, special_login_bonus_flag = SpecialStampDue() ? 1 : 0,
				info_num = info.Length, information = info,
			}, "data_version_flag", q.data_current_version == null || q.data_current_version == M.data_version ? 0 : 1);
		}

		public object update_login_bonus()
		{
			s_result_data[] stamps = M.login_bonus ?? new s_result_data[0];
			string today = Jst.ToString("yyyy-MM-dd");
			if (P.last_login_day != today && stamps.Length > 0) {
				s_result_data r = stamps[P.stamp_total % stamps.Length];
				Give(r.common_type, r.common_mst_id, r.num);
				P.stamp_total++;
			}
			P.last_login_day = today;
			return new update_login_bonus_R { result = 1, stamp_bonus_item_data = stamps, stamp_pattern = Math.Max(1, stamps.Length),
				stamp_total = P.stamp_total, stamp_img_id = 1, regular_bonus_item_data = new s_result_data[0], regular_bonus_num = 0, quest_en = P.quest_en };
		}

		// A special stamp is due on a day the player has not had one yet, from the campaign's day of the player's (the days
		// stamped by the login bonus, today counted), while the campaign has stamps left.
		bool SpecialStampDue()
		{
			string today = Jst.ToString("yyyy-MM-dd");
			int days = P.stamp_total + (P.last_login_day == today ? 0 : 1);
			return M.special_login_bonus != null && days >= M.special_login_bonus.from_day && P.sp_login_day != today
				&& P.sp_stamp_total < M.special_login_bonus.stamps.Length;
		}

		public object update_special_login_bonus()
		{
			SpecialLoginBonus b = M.special_login_bonus ?? new SpecialLoginBonus { img_id = 1, stamps = new s_result_data[0] };
			if (SpecialStampDue()) {
				s_result_data r = b.stamps[P.sp_stamp_total];
				Give(r.common_type, r.common_mst_id, r.num);
				P.sp_stamp_total++;
				P.sp_login_day = Jst.ToString("yyyy-MM-dd");
			}
			return new update_special_login_bonus_R { stamp_bonus_item_data = b.stamps, stamp_pattern = Math.Max(1, b.stamps.Length), img_id = b.img_id, stamp_total = P.sp_stamp_total };
		}

		public object server_information() { return new server_information_R { result = 1, information = M.information ?? new string[0] }; }

		public object mypage_bnr()
		{
			// a page of this server (a path in the master data) at this server's address
			s_mypage_bnr_data[] b = (M.banner ?? new s_mypage_bnr_data[0]).Select(x => new s_mypage_bnr_data { bnr_id = x.bnr_id, type = x.type,
				param = x.param != null && x.param.StartsWith("/") ? Base + x.param : x.param }).ToArray();
			return new mypage_bnr_R { result = 1, mypage_bnr_data = b, bnr_num = b.Length };
		}

		public object get_achievement_tips() { return new get_achievement_tips_R { achievement_text = "", one_reward_name = new string[0], reward_num = 0 }; }

		public object get_badges()
		{
			return new get_badges_R { result = 1, badge_data = new[] {
				new s_badge_data { badge_type = 2, num = P.presents.Count },
				new s_badge_data { badge_type = 4, num = P.offers_in.Count },
			} };
		}

		public object get_gasha_list() { return new get_gasha_list_R { gasha_data = M.gasha.Select(g => new s_gasha_data()).ToArray() }; }

		public object get_all_shop_master(get_all_shop_master_Q q)
		{
			return new get_all_shop_master_R { shop_master = M.shop, num = M.shop.Length };
		}

		// ---- payments: always refused (the age check passes or refuses) ----

		// The price asked against the month's limit for the player's age (from the stored birth date, in Japan time).
		public object age_restriction_check(age_restriction_check_Q q)
		{
			s_shop_data shop = M.shop.FirstOrDefault(x => x.shop_id == q.shop_id);
			DateTime birth;
			if (shop == null || !DateTime.TryParseExact(P.birth_date, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out birth)) {
				throw new ApiError(E_AGE);
			}
			DateTime today = Jst.Date;
			int age = today.Year - birth.Year;
			age -= birth > today.AddYears(-age) ? 1 : 0;
			CoinLimit limit = (M.coin_limit ?? new CoinLimit[0]).OrderBy(l => l.age).FirstOrDefault(l => age < l.age);
			if (limit != null && shop.show_price > limit.yen) {
				throw new ApiError(E_AGE);
			}
			return new age_restriction_check_R { result = 1 };
		}
		public object payment_haro_coin_by_mycard(payment_haro_coin_by_mycard_Q q) { throw new ApiError(E_PAYMENT); }
		public object payment_haro_coin_receipt_only(payment_haro_coin_receipt_only_Q q) { throw new ApiError(E_PAYMENT); }
		public object get_mycard_auth_code(get_mycard_auth_code_Q q) { throw new ApiError(E_PAYMENT); }

		// ---- the player's data ----

		s_player_info_data Info()
		{
			return new s_player_info_data {
				user_id = P.user_id, nickname = P.nickname, user_level = P.level, gold = P.gold, haro_coin = P.haro_coin, quest_en = P.quest_en,
				user_level_prev_exp = UserExp(P.level), user_level_current_exp = P.exp, user_level_next_exp = UserExp(P.level + 1),
				friend_max_num = 20, party_cost_max = (short)(50 + P.level * 2), ms_max_num = 100, pilot_max_num = 100, part_max_num = 999,
			};
		}

		// Experience at which the player reaches a level.
		static int UserExp(int level) { return 50 * level * (level - 1); }

		int QuestEnMax() { return 10 + P.level; }

		void AddUserExp(int exp)
		{
			P.exp += exp;
			while (P.exp >= UserExp(P.level + 1)) {
				P.level++;
				P.quest_en = Math.Max(P.quest_en, QuestEnMax());
			}
		}

		s_player_save_data SaveData()
		{
			s_part_save_data[] parts = Parts();
			return new s_player_save_data {
				player_data = new[] { Info() }, team_data = P.teams, team_num = P.teams.Length,
				ms_save_array = P.ms.ToArray(), ms_num = P.ms.Count, pilot_save_array = P.pilots.ToArray(), pilot_num = P.pilots.Count,
				part_save_array = parts, part_num = parts.Length, item_save_array = P.items.ToArray(), item_num = P.items.Count,
				blueprint_save_array = P.blueprints.ToArray(), buildup_part_save_array = BuildupParts(),
				custom_parts_save_array = P.custom_parts.Select(id => new s_custom_parts_save_data { custom_parts_mst_id = id }).ToArray(),
			};
		}

		// Each held part stands in one of the game's two part lists (the game takes a part from the list it was picked from): an
		// enhance part (buildup_part_type set) in the enhance parts (the enhance's enhance-parts tab, sale), any other in the parts
		// (develop, customize, sale, the enhance's parts tab).
		bool Enhances(s_part_save_data p) { return M.part.Any(b => b.part_mst_id == p.part_mst_id && b.buildup_part_type != 0); }

		s_part_save_data[] Parts() { return P.parts.Where(p => !Enhances(p)).ToArray(); }

		s_buildup_part_save_data[] BuildupParts()
		{
			return P.parts.Where(Enhances)
				.Select(p => new s_buildup_part_save_data { part_mst_id = p.part_mst_id, lock_flag = p.lock_flag, num = p.num, first_get_date = p.first_get_date }).ToArray();
		}

		public object load_save_data() { return new load_save_data_R { result = 1, save_data = new[] { SaveData() } }; }
		public object load_user_info() { return new load_user_info_R { result = 1, info_data = new[] { Info() } }; }
		public object load_all_ms_list() { return new load_all_ms_list_R { result = 1, ms_array = P.ms.ToArray() }; }
		public object load_all_pilot_list() { return new load_all_pilot_list_R { result = 1, pilot_array = P.pilots.ToArray() }; }
		public object load_all_part_list() { return new load_all_part_list_R { result = 1, part_array = Parts() }; }
		public object load_all_item_list() { return new load_all_item_list_R { result = 1, item_array = P.items.ToArray() }; }
		public object load_all_blueprint_list() { return new load_all_blueprint_list_R { result = 1, blueprint_array = P.blueprints.ToArray() }; }
		public object load_team() { return new load_team_R { result = 1 }; }
		public object load_event_mission_state() { return new load_event_mission_state_R { result = 1 }; }

		public object load_all_mission_state()
		{
			return new load_all_mission_state_R { result = 1, photon_connect_url = "", mission_save_array = P.missions.ToArray(),
				challenge_data_array = new s_chronicle_challenge_data[0], supply_squad_mission_id_array = new int[0] };
		}

		// ---- presents ----

		void Present(int type, int id, int num, string text)
		{
			P.presents.Add(new s_present_data { common_type = type, common_mst_id = id, num = (short)num, text = text,
				present_box_id = P.NextId(), limit_date = Jst.AddDays(30).ToString("yyyyMMddHHmmss") });
		}

		public object get_present_list()
		{
			return new get_present_list_R { result = 1, present_data = P.presents.ToArray(), num = (short)P.presents.Count };
		}

		// The gift box's categories (target_type): 0 all, 1 units, 2 pilots, 3 parts, 4 blueprints, 5 items, 6 gold and coins.
		bool InCategory(s_present_data p, int target)
		{
			switch (target) {
			case 0: return true;
			case 1: return p.common_type == Kind.Ms;
			case 2: return p.common_type == Kind.Pilot;
			case 3: return p.common_type == Kind.Part;
			case 4: return p.common_type == Kind.Blueprint;
			case 5: return M.item.Any(i => i.common_type == p.common_type);
			case 6: return p.common_type == Kind.Gold || p.common_type == Kind.Coin;
			}
			return false;
		}

		public object get_present_list_limited(get_present_list_limited_Q q)
		{
			List<s_present_data> shown = P.presents.Where(p => InCategory(p, q.target_type)).ToList();
			return new get_present_list_limited_R { present_data = shown.Skip(q.offset).Take(q.limit > 0 ? q.limit : int.MaxValue).ToArray(),
				all_num = shown.Count };
		}

		public object update_present(update_present_Q q)
		{
			int received = 0;
			foreach (string id in q.catch_array ?? new string[0]) {
				s_present_data p = P.presents.FirstOrDefault(x => x.present_box_id == id);
				if (p != null) {
					Give(p.common_type, p.common_mst_id, p.num);
					P.presents.Remove(p);
					received++;
				}
			}
			return new update_present_R { result = 1, received_num = received, release_mission_num = 0, release_mission_ids = new int[0] };
		}

		// ---- friends ----

		s_user_public Public(Player p)
		{
			s_ms_save_data ace = p.ms.FirstOrDefault(m => m.user_ms_id == p.teams[0].user_ms_ids[0]) ?? new s_ms_save_data();
			s_pilot_save_data pilot = p.pilots.FirstOrDefault(m => m.user_pilot_id == p.teams[0].user_pilot_ids[0]) ?? new s_pilot_save_data();
			return new s_user_public {
				user_id = p.user_id, nickname = p.nickname, user_level = (short)p.level, friend_num = p.friends.Count, friend_max_num = 20,
				last_login = p.last_login, ace_ms_mst_id = ace.ms_mst_id, ace_ms_level = ace.level, ace_ms_max_hp = ace.max_hp,
				ace_ms_equip_cp = ace.equip_cp_ids ?? new int[0], ace_ms_cp_num = ace.equip_cp_num,
				ace_pilot_mst_id = pilot.pilot_mst_id, ace_pilot_level = pilot.level,
			};
		}

		Player Other(int id)
		{
			Player p = S.Find(id);
			if (p == null || p == P) {
				throw new ApiError(p == null ? E_NO_USER : E_BAD);	// oneself: a wrong input, shown on the screen it came from
			}
			return p;
		}

		public object get_friend_list()
		{
			return new get_friend_list_R { num = P.friends.Count, user_public_array = P.friends.Select(id => Public(S.Find(id))).ToArray() };
		}

		public object get_friend_receive_list()
		{
			return new get_friend_receive_list_R { num = P.offers_in.Count, user_public_array = P.offers_in.Select(id => Public(S.Find(id))).ToArray(),
				time_array = P.offers_in.Select(id => P.offered_at[id]).ToArray() };
		}

		public object get_friend_send_list()
		{
			return new get_friend_send_list_R { user_public_array = P.offers_out.Select(id => Public(S.Find(id))).ToArray(),
				time_array = P.offers_out.Select(id => S.Find(id).offered_at[P.user_id]).ToArray() };
		}

		public object friend_offer(friend_offer_Q q)
		{
			Player o = Other(q.friend_id);
			if (!P.friends.Contains(o.user_id) && !P.offers_out.Contains(o.user_id)) {
				P.offers_out.Add(o.user_id);
				o.offers_in.Add(P.user_id);
				o.offered_at[P.user_id] = Now();
			}
			return new friend_offer_R();
		}

		public object friend_offer_cancel(friend_offer_cancel_Q q)
		{
			Player o = Other(q.friend_id);
			P.offers_out.Remove(o.user_id);
			o.offers_in.Remove(P.user_id);
			return new friend_offer_cancel_R();
		}

		public object friend_accept(friend_accept_Q q)
		{
			Player o = Other(q.friend_id);
			if (!P.offers_in.Remove(o.user_id)) {
				throw new ApiError(E_NOT_HELD);
			}
			o.offers_out.Remove(P.user_id);
			P.friends.Add(o.user_id);
			o.friends.Add(P.user_id);
			return new friend_accept_R();
		}

		public object friend_reject(friend_reject_Q q)
		{
			Player o = Other(q.friend_id);
			P.offers_in.Remove(o.user_id);
			o.offers_out.Remove(P.user_id);
			return new friend_reject_R();
		}

		public object friend_break(friend_break_Q q)
		{
			Player o = Other(q.friend_id);
			P.friends.Remove(o.user_id);
			o.friends.Remove(P.user_id);
			return new friend_break_R();
		}

		IEnumerable<Player> Others() { return S.players.Where(p => p != P); }

		public object search_friend_level(search_friend_level_Q q)
		{
			return new search_friend_level_R { user_public_array = Others().Where(p => p.level == q.level).Select(Public).ToArray() };
		}

		public object search_friend_name(search_friend_name_Q q)
		{
			return new search_friend_name_R { user_public_array = Others().Where(p => p.nickname != null && p.nickname.Contains(q.name ?? "")).Select(Public).ToArray() };
		}

		public object get_user_public(get_user_public_Q q)
		{
			IEnumerable<int> ids = (q.user_id ?? new int[0]).Concat((q.friend_id ?? new string[0]).Select(s => { int i; int.TryParse(s, out i); return i; }));
			s_user_public[] found = ids.Select(id => S.Find(id)).Where(p => p != null).Select(Public).ToArray();
			return new get_user_public_R { user_public_array = found, num = found.Length };
		}

		public object get_user_public_detail(get_user_public_detail_Q q)
		{
			int id = q.target_user_id;
			if (id == 0) {
				int.TryParse(q.friend_id, out id);
			}
			Player p = S.Find(id);
			if (p == null) {
				throw new ApiError(E_NO_USER);
			}
			return new get_user_public_detail_R { board_connect_url = "", user_public_detail = new[] { new s_user_public_detail {
				ms_num = p.ms.Count, ms_max_num = 100, pilot_num = p.pilots.Count, pilot_max_num = 100, kills = 0,
				friend_status = P.friends.Contains(p.user_id) ? 1 : P.offers_out.Contains(p.user_id) ? 2 : P.offers_in.Contains(p.user_id) ? 3 : 0,
			} } };
		}

		public object get_rental_list(get_rental_list_Q q)
		{
			Player[] list = Others().OrderByDescending(p => P.friends.Contains(p.user_id)).Take(10).ToArray();
			return new get_rental_list_R { num = (short)list.Length, user_public_array = list.Select(Public).ToArray(),
				friend_status = list.Select(p => (byte)(P.friends.Contains(p.user_id) ? 0 : 1)).ToArray() };	// as the rental list reads it: 0 a friend, 1 a guest
		}

		public object call_for_support_arms(call_for_support_arms_Q q) { return new call_for_support_arms_R { num = P.friends.Count }; }

		// ---- the item shop (the web-view page /wv/shop/...?item_id=N): one item for its price in haro coins ----

		internal string BuyItem(int itemId)
		{
			s_item_base_param b = M.item.FirstOrDefault(x => x.item_mst_id == itemId);
			if (b == null) {
				throw new ApiError(E_BAD);
			}
			PayCoin(b.price);
			Give(b.common_type, itemId, 1);
			return "dataReload";
		}

		// ---- gasha (drawn from the web-view page /wv/gasha/...?gasha_id=N) ----

		// Draws, stores what was drawn and returns the game's "gashaResult" call (values at every second token; the url: the
		// gacha page, which the game opens again after the result).
		// The game's item type of a reward: 0 unit, 1 pilot, 2 part.
		static string ItemKind(int commonType)
		{
			return (commonType == Kind.Ms ? 0 : commonType == Kind.Pilot ? 1 : 2).ToString();
		}

		internal string DrawGasha(int gashaId, string pageUrl)
		{
			Gasha g = M.gasha.FirstOrDefault(x => x.gasha_id == gashaId);
			if (g == null) {
				throw new ApiError(E_BAD);
			}
			if (P.haro_coin < g.price) {
				throw new ApiError(E_COIN);
			}
			P.haro_coin -= g.price;
			List<string> call = new List<string> { "gashaResult", "id", g.gasha_id.ToString(), "type", g.type ?? "0", "num", g.count.ToString() };
			for (int i = 0; i < g.count; i++) {
				s_result_data r = g.pool[R.Next(g.pool.Length)];
				Give(r.common_type, r.common_mst_id, r.num);
				call.AddRange(new[] { "kind", ItemKind(r.common_type), "mst", r.common_mst_id.ToString(), "cnt", r.num.ToString() });
			}
			call.AddRange(new[] { "next", (g.next != null).ToString() });
			if (g.next != null) {
				call.AddRange(new[] { "kind", ItemKind(g.next.common_type), "mst", g.next.common_mst_id.ToString(), "cnt", g.next.num.ToString() });
			}
			call.AddRange(new[] { "add", "0", "url", Uri.EscapeDataString(pageUrl) });
			return string.Join(",", call);
		}
	}
}
