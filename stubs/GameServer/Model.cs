// The game-server stand-in: the master data read from master.json and the players kept in the state file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GssSiteSystem.GameConnectProt;
using Newtonsoft.Json;

namespace GameServer
{
	// What the reward and present lists call each kind of thing (common_type).
	public static class Kind
	{
		public const int Part = 4, Ms = 10, CustomPart = 13, Pilot = 11, Blueprint = 23, Gold = 31, Coin = 30, ContinueItem = 34;
	}

	public class Gasha
	{
		public int gasha_id;
		public string name, type;		// type: the game's GashaType, by name or number
		public int price;				// haro coins a draw
		public int count;				// things a draw gives
		public s_result_data[] pool;	// drawn from at random
		public s_result_data next;		// the reward it announces for the next draw (none: no announcement)
	}

	// A month's coin purchases, in yen, for players under that age (the game's ActionConstData BuyHaroCoinLimit rows); older: no limit.
	public class CoinLimit
	{
		public int age, yen;
	}

	// A rank of the download's mini-game (the HaroNadeGameParameter rows): the score it needs and what it gives.
	public class MiniGameRank
	{
		public int need_point, common_type, common_mst_id, num;
	}

	// A special login bonus campaign: from the player's from_day-th day of signing in, one stamp a day, until the stamps run out.
	public class SpecialLoginBonus
	{
		public int img_id, from_day;
		public s_result_data[] stamps;
	}

	// A mission's chance reward: the containers shown after its clear (types: ContainerType 1 silver, 2 gold; the window has no bronze),
	// each holding one thing drawn from the pool of its type, and the in-game coins that open them.
	public class ChanceReward
	{
		public int mission_id, hc_price;
		public int[] types;
		public s_result_data[] gold, silver, bronze;
	}

	// The chance reward a cleared mission left for the player to open: its containers' contents.
	public class ChanceState
	{
		public int mission_id;
		public s_result_data[] slots;
	}

	public class StartKit
	{
		public int gold, haro_coin, quest_en;
		public int[] ms, pilots;
		public s_result_data[] things, presents;	// presents: waiting in the present box
	}

	public class Master
	{
		public string app_version, resource_version, resource_url, data_version;
		public int maintenance, close;
		public s_ms_base_param[] ms;
		public s_pilot_base_param[] pilot;
		public s_part_base_param[] part;
		public s_item_base_param[] item;
		public s_blueprint_base_param[] blueprint;
		public s_custom_parts_base_param[] custom_parts;
		public s_cp_rank_base_param[] cp_rank;
		public s_skill_base_param[] skill;
		public s_sp_skill_base_param[] sp_skill;
		public s_sense_base_param[] sense;
		public s_material_type_base_param[] material_type;
		public s_exp_type_base_param[] exp_type;
		public s_level_base_param[] level;
		public s_rarity_base_param[] rarity;
		public s_define_value[] define_value;
		public s_area_base_param[] area;
		public s_story_base_param[] story;
		public s_mission_base_param[] mission;
		public s_mission_multi_base_param[] mission_multi;
		public s_shop_data[] shop;
		public CoinLimit[] coin_limit;
		public Gasha[] gasha;
		public StartKit start;
		public s_result_data[] login_bonus;
		public SpecialLoginBonus special_login_bonus;
		public MiniGameRank[] mini_game;
		public ChanceReward[] chance_reward;
		public string[] information;
		public s_mypage_bnr_data[] banner;

		public static Master Load(string path)
		{
			return JsonConvert.DeserializeObject<Master>(File.ReadAllText(path));
		}

		public s_ms_base_param Ms(int id) { return ms.FirstOrDefault(m => m.ms_mst_id == id); }
		public s_pilot_base_param Pilot(int id) { return pilot.FirstOrDefault(m => m.pilot_mst_id == id); }
		public s_mission_base_param Mission(int id) { return mission.FirstOrDefault(m => m.mission_id == id); }

		public int Define(string name, int otherwise)
		{
			s_define_value d = define_value.FirstOrDefault(v => v.name == name);
			return d == null ? otherwise : (int)double.Parse(d.value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class Player
	{
		public int user_id;
		public string auth_key, nickname, password, security_id, birth_date = "";
		public int level = 1, exp, gold, haro_coin, quest_en, tutorial, total_play_sec, mini_game_score = -1, serial, stamp_total;
		public string last_login_day = "";
		public string last_login = "";	// the last sign-in (registration or the title's user_check), Japan time yyyyMMddHHmmss
		public int sp_stamp_total;
		public ChanceState chance;
		public string sp_login_day = "";
		public int playing_mission, playing_team, playing_guest;	// playing_guest: the user whose unit was rented at the sortie
		public int friend_point;	// friend points got by rentals
		public List<s_ms_save_data> ms = new List<s_ms_save_data>();
		public List<s_pilot_save_data> pilots = new List<s_pilot_save_data>();
		public List<s_part_save_data> parts = new List<s_part_save_data>();
		public List<s_item_save_data> items = new List<s_item_save_data>();
		public List<s_blueprint_save_data> blueprints = new List<s_blueprint_save_data>();
		public List<int> custom_parts = new List<int>();	// the custom part designs the player has (open to fit)
		public s_team_save_data[] teams;
		public List<s_mission_save_data> missions = new List<s_mission_save_data>();
		public List<s_present_data> presents = new List<s_present_data>();
		public List<s_customize_shop_data> customize = new List<s_customize_shop_data>();
		public List<int> friends = new List<int>(), offers_in = new List<int>(), offers_out = new List<int>();
		public Dictionary<int, string> offered_at = new Dictionary<int, string>();	// when each offer in offers_in was made, Japan time yyyyMMddHHmmss
		public Dictionary<int, int> mini_game = new Dictionary<int, int>();
		public Dictionary<int, long> customize_end = new Dictionary<int, long>();

		public string NextId() { serial++; return (user_id * 100000 + serial).ToString(); }	// numeric: the client int.Parses unit ids
	}

	// Every player, kept in the state file (when one is given) after each request.
	public class Store
	{
		public int next_user_id = 1001;
		public string pending_auth_key;
		public List<Player> players = new List<Player>();

		[JsonIgnore] public string path;

		public static Store Load(string path)
		{
			Store s = path != null && File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
			s.path = path;
			return s;
		}

		public void Save()
		{
			if (path != null) {
				File.WriteAllText(path, JsonConvert.SerializeObject(this));
			}
		}

		public Player Find(int id) { return players.FirstOrDefault(p => p.user_id == id); }
	}
}
