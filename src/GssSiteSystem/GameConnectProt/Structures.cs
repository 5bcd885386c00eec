/*
 * Plain data records for the requests, responses and master-data rows exchanged with the server.
 * They come in three kinds: base_param for master rows, save_data for per-user state, and screen
 * records such as shop, present and disposal lists. Only s_player_save_data and s_team_save_data
 * have methods, and those only replace arrays wholesale. Every member is a public field with no
 * constructor, so each array and string starts null unless a field initializer sets it; only
 * s_team_save_data's two three-slot arrays are initialized. Counts such as material_num sit beside
 * their arrays, and nothing here keeps a count equal to its array's Length.
 */
namespace GssSiteSystem.GameConnectProt
{
	// 要求・応答・マスターデータの中身 (s_*)

	public class s_area_base_param
	{
		public int area_id;
		public string name;
		public int wv_link_flag;
	}

	public class s_badge_data
	{
		public int num;
		public int badge_type;
	}

	public class s_blueprint_base_param
	{
		/// <summary>
		/// common_mst_id, common_type and material_volume are separate arrays read alongside
		/// material_num. Nothing here ties their lengths together, so code that reads all three at
		/// one position must check each length.
		/// </summary>
		public int[] common_mst_id;
		public int[] material_level;
		public int ms_mst_id;
		public int[] common_type;
		public int blueprint_mst_id;
		public int[] material_volume;
		public int material_num;
		public int price;
		public int disposal_price;
		public string name;
	}

	public class s_blueprint_save_data
	{
		public int blueprint_mst_id;
		public int num;
		public int develop_flag;
		/// <summary>
		/// Dates are held as strings throughout these records, and nothing here parses or validates
		/// them.
		/// </summary>
		public string first_get_date;
	}

	public class s_buildup_part_save_data
	{
		public int part_mst_id;
		public int lock_flag;
		public int num;
		public string first_get_date;
	}

	public class s_chronicle_challenge_data
	{
		public int area_id;
		public int story_id;
		public short clear_challenge_num;
		public short challenge_num;
	}

	public class s_cp_effect_param
	{
		public int[] effect_value_array;
	}

	public class s_cp_rank_base_param
	{
		public int use_hc;
		public int cp_rank;
	}

	public class s_custom_parts_base_param
	{
		public int[] effect_type;
		/// <summary>
		/// Each element carries its own int array, so a value is read two levels deep as
		/// effect_value_array[i].effect_value_array[j], and each inner array may have a different
		/// length.
		/// </summary>
		public s_cp_effect_param[] effect_value_array;
		public int[] common_mst_id;
		public int custom_parts_mst_id;
		public int equip_size;
		public string name;
		public string comment;
		public int[] common_type;
		public int[] material_volume;
		public int price;
		public int develop_sec;
		public int[] target_series_array;
		public int[] target_battle_type_array;
		public int[] target_group_array;
		public int[] target_rarity_array;
		/// <summary>
		/// These counts share stems with the arrays above (effect_type, target_series and the rest)
		/// but are separate fields, set apart from those arrays.
		/// </summary>
		public int effect_type_num;
		public int target_series_num;
		public int target_battle_type_num;
		public int target_group_num;
		public int target_rarity_num;
		public int cp_rank;
	}

	public class s_custom_parts_save_data
	{
		public int custom_parts_mst_id;
	}

	public class s_customize_shop_data
	{
		public int status;
		public int[] custom_parts_mst_id_array;
		public string user_ms_id;
		public int ms_mst_id;
		public int number;
		public int end_sec;
	}

	public class s_define_value
	{
		public string value;
		public string name;
	}

	public class s_disposal_list_data
	{
		public int total_amount;
		public int ms_num;
		/// <summary>
		/// Units and pilots are listed by string id only, while parts and blueprints each add a
		/// short array of counts beside their id array.
		/// </summary>
		public string[] disposal_ms_list;
		public int pilot_num;
		public string[] disposal_pilot_list;
		public int part_num;
		public string[] disposal_part_ids;
		public short[] disposal_part_nums;
		public int blueprint_num;
		public string[] disposal_blueprint_ids;
		public short[] disposal_blueprint_nums;
	}

	public class s_effectiveness_data
	{
		public int mst_id;
		public int common_type;
		/// <summary>
		/// Each entry has its own start_date, end_date and target_mission_ids, so one mst_id can
		/// carry several windows.
		/// </summary>
		public s_effectiveness_value_data[] effectiveness_value;
	}

	public class s_effectiveness_value_data
	{
		public int effectiveness_type;
		public string start_date;
		public string end_date;
		public int[] target_mission_ids;
	}

	public class s_exp_type_base_param
	{
		public int exp_type_id;
		public int final_exp;
	}

	public class s_gasha_data
	{
	}

	public class s_item_base_param
	{
		public int item_mst_id;
		/// <summary>
		/// Effect type and volume are short arrays here, while s_part_base_param keeps a single int
		/// of each. TbDefine.EffectTyp names values of item_effect_type.
		/// </summary>
		public short[] item_effect_type;
		public short[] item_effect_volume;
		public string name;
		public int common_type;
		public string item_description;
		public int price;
	}

	public class s_item_save_data
	{
		public short num;
		public int item_mst_id;
		public int common_type;
		public int status;
	}

	public class s_level_base_param
	{
		public int level;
	}

	public class s_material_type_base_param
	{
		public int coefficient;
		public int material_type_id;
		public int base_exp;
	}

	public class s_mission_base_param
	{
		public int mission_id;
		public int area_id;
		public s_result_data[] clear_reward_data;
		public string name;
		public int clear_reward_num;
		public int lucky_reward_num;
		public int first_clear_reward_num;
		/// <summary>
		/// TbDefine.ReleaseTbl names the values of mission_type: 1 for area, 2 for chronicle story
		/// and 3 for event.
		/// </summary>
		public int mission_type;
		public int sp_reward_num;
		/// <summary>
		/// This is a byte array here but an int array in s_mission_save_data, so copying between
		/// the two needs a conversion for each element.
		/// </summary>
		public byte[] sp_condition_id;
		public int mission_level;
		public int[] sp_condition_volume;
		public s_result_data[] lucky_reward_data;
		public s_result_data[] first_clear_reward_data;
		public s_result_data[] complete_reward_data;
		public int[] sp_reward_condition_id;
		public int[] sp_condition_type;
		public int map;
		public int sp_condition_num;
		public s_result_data[] sp_reward_data;
		public int time_limit;
		public int quest_en;
		public int clear_type;
		public int clear_volume;
		public int clear_ms_exp;
		public int clear_pilot_exp;
		public byte[] clear_reward_ev;
		public byte[] lucky_reward_ev;
		public byte[] sp_reward_ev;
		public byte[] complete_reward_ev;
		public byte[] first_clear_reward_ev;
		public int floor;
		public int multiplay_flag;
		public int clear_get_gold;
		public int clear_get_exp;
		public int complete_reward_num;
		public int release_mission_id;
	}

	public class s_mission_multi_base_param
	{
		public int mission_id;
		public int atk_member_num;
	}

	public class s_mission_save_data
	{
		/// <summary>
		/// This is a byte, and TbDefine.MissionStatus takes its OPEN and CLEAR_SUCCESS values from
		/// StorageData constants.
		/// </summary>
		public byte mission_status;
		public int mission_id;
		public int reward_num;
		public string[] reward_id;
		public int mission_level;
		public int[] sp_condition_id;
		public int sp_condition_num;
	}

	public class s_mission_unit_data
	{
		public int max_hp;
		public int attack;
		public int defense;
		public int now_hp;
	}

	public class s_ms_base_param
	{
		public int rarity;
		public int[] level;
		public int ms_mst_id;
		public int battle_type;
		public string name;
		public int exp_type;
		public short cost;
		public int[] hp;
		public int[] skill_id;
		public int[] group_id;
		public int[] atk;
		public int[] def;
		public int[] growth;
		public int material_type;
		public int landform_type;
		public int work;
		public string weapon_name;
		public int price;
	}

	public class s_ms_save_data
	{
		public int ms_mst_id;
		public int level;
		public string user_ms_id;
		/// <summary>
		/// MyPage.Start divides StorageData.GetNowMsmHp(user_ms_id) by max_hp to fill the team HP
		/// gauge, so max_hp is the gauge's full scale. A current HP of 600 against a max_hp of 2400
		/// fills it to 0.25.
		/// </summary>
		public int max_hp;
		public short level_cap;
		public int[] equip_cp_ids;
		public int hp;
		public int exp;
		/// <summary>
		/// ParameterBase.LOCK_FLAG.LOCK, which is 1, names the locked value.
		/// </summary>
		public int lock_flag;
		public string hp_update_time;
		public byte[] equip_cp_position;
		public string get_date;
		public string max_hp_estimated_time;
		public int cp_extend_num_free;
		public int cp_extend_num_payment;
		public int equip_cp_num;
	}

	public class s_mypage_bnr_data
	{
		public string param;
		public byte type;
		public int bnr_id;
	}

	public class s_part_base_param
	{
		public int rarity;
		public int material_type;
		public int item_effect_volume;
		public int part_mst_id;
		public int item_effect_type;
		/// <summary>
		/// BuildupPartType names 1 as MS and 2 as PILOT.
		/// </summary>
		public int buildup_part_type;
		public string name;
		public int price;
		public int recovery;
	}

	public class s_part_save_data
	{
		public int part_mst_id;
		public int lock_flag;
		public int num;
		public string first_get_date;
	}

	public class s_pilot_base_param
	{
		public int[] level;
		public int rarity;
		public int exp_type;
		public int pilot_mst_id;
		public short cost;
		public int[] skill_id;
		public int[] sense_id;
		public string name;
		public int[] growth;
		public int[] sense_open_level;
		public int material_type;
		public int[] s_atk_up;
		public int[] m_atk_up;
		public int[] l_atk_up;
		public int[] x_atk_up;
		public int personality;
		public int[] group_id;
		public int work;
		public int price;
	}

	public class s_pilot_save_data
	{
		public int level;
		public int pilot_mst_id;
		public string user_pilot_id;
		public short level_cap;
		public int exp;
		public int lock_flag;
		public string get_date;
	}

	public class s_player_info_data
	{
		public int user_level_prev_exp;
		public int user_level_current_exp;
		public int user_level_next_exp;
		public string nickname;
		/// <summary>
		/// MyPage.Start reads this through player_data[0] and hides the beginner button only when
		/// user_level is strictly above its threshold row.
		/// </summary>
		public int user_level;
		public int gold;
		public int haro_coin;
		public int friend_max_num;
		public short party_cost_max;
		public int ms_max_num;
		public int pilot_max_num;
		public int part_max_num;
		public int user_id;
		public int quest_en;
	}

	public class s_player_save_data
	{
		/// <summary>
		/// MyPage.Start reads player_data only at element 0 and indexes team_data by
		/// StorageData.m_battleTeamId.
		/// </summary>
		public s_team_save_data[] team_data;
		public s_player_info_data[] player_data;
		public int team_num;
		public s_part_save_data[] part_save_array;
		public s_item_save_data[] item_save_array;
		public int ms_num;
		public s_ms_save_data[] ms_save_array;
		public s_pilot_save_data[] pilot_save_array;
		public int pilot_num;
		public int part_num;
		public int item_num;
		public s_blueprint_save_data[] blueprint_save_array;
		public s_buildup_part_save_data[] buildup_part_save_array;
		public s_custom_parts_save_data[] custom_parts_save_array;

		/// <summary>
		/// Replaces team_data with n new teams and drops any earlier ones; each new team gets its
		/// three-slot id arrays from its field initializers. An n of 0 gives an empty array. A
		/// negative n throws OverflowException before anything is assigned, so the old teams stay
		/// in place.
		/// </summary>
		public void make_team_data(int n)
		{
			team_data = new s_team_save_data[n];
			for (int i = 0; i < n; i++) team_data[i] = new s_team_save_data();
		}
	}

	public class s_present_data
	{
		public int common_type;
		public int common_mst_id;
		public string present_box_id;
		public string limit_date;
		public short num;
		public string text;
	}

	public class s_rarity_base_param
	{
		public int level_break_rate;
		public int free_equip_cp_extend;
		public int payment_equip_cp_extend;
		public int default_equip_cp_num;
		public int rarity_id;
	}

	public class s_result_data
	{
		public string reward_id;
		/// <summary>
		/// This is a byte, so only values up to 255 fit; RESULT_DATA_TYPE's GOLD (5) and
		/// CHARGE_ITEM (32) both do.
		/// </summary>
		public byte common_type;
		public int num;
		public int common_mst_id;
	}

	public class s_room_data
	{
		public string multiplay_room_id;
	}

	public class s_sense_base_param
	{
		public string comment;
		public string name;
		public int sense_mst_id;
	}

	public class s_shop_data
	{
		public string item_id;
		public short show_price;
		public short shop_id;
		public string item_name;
		public string item_text;
		public int give_haro_coin;
	}

	public class s_skill_base_param
	{
		public int[] trigger_param;
		public int trigger_id;
		public int skill_id;
		public string name;
		public string comment;
		// what the skill raises in each unit of the team when it works (StorageData.CharaSkillRisingStatus)
		public int effect_target;
		public int rising_unit_hp;
		public int rising_unit_atk;
		public int rising_unit_def;
		public int rising_s_atk;
		public int rising_m_atk;
		public int rising_l_atk;
		public int rising_x_atk;
	}

	public class s_sp_skill_base_param
	{
		public string name;
		public string comment;
		public int sp_skill_mst_id;
	}

	public class s_story_base_param
	{
		public int story_id;
		public string name;
		public int area_id;
		public string outline;
	}

	public class s_team_save_data
	{
		public string[] user_ms_ids = new string[3];		// a new team has its three slots (SortieConfirmation fills them in place)
		public string[] user_pilot_ids = new string[3];
		/// <summary>
		/// The support arrays stay null until make_support_user_ms_ids or
		/// make_support_user_pilot_ids is called.
		/// </summary>
		public string[] support_user_ms_ids;
		public string[] support_user_pilot_ids;
		public byte team_index;

		/// <summary>
		/// Each make_* call discards the current array and every id in it. For example,
		/// make_user_ms_ids(5) on a new team leaves five null slots in place of the default three.
		/// </summary>
		public void make_user_ms_ids(int n)
		{
			user_ms_ids = new string[n];
		}

		public void make_user_pilot_ids(int n)
		{
			user_pilot_ids = new string[n];
		}

		public void make_support_user_ms_ids(int n)
		{
			support_user_ms_ids = new string[n];
		}

		public void make_support_user_pilot_ids(int n)
		{
			support_user_pilot_ids = new string[n];
		}
	}

	public class s_use_item_data
	{
		public int num;
		public int[] item_mst_id;
		public short[] use_num;
		public int[] common_type;
	}

	public class s_user_public
	{
		public int ace_ms_mst_id;
		public int ace_pilot_mst_id;
		public int[] ace_ms_equip_cp;
		public int ace_ms_level;
		public int user_id;
		public int ace_pilot_level;
		public string nickname;
		/// <summary>
		/// user_level is short here but int in s_player_info_data, so copying a value across needs
		/// an explicit cast.
		/// </summary>
		public short user_level;
		public int ace_ms_max_hp;
		public int friend_num;
		public int friend_max_num;
		public string last_login;
		public int ace_ms_level_break_cnt;
		public int ace_ms_cp_num;
		public int ace_pilot_level_break_cnt;
	}

	public class s_user_public_detail
	{
		public int ms_num;
		public int ms_max_num;
		public int pilot_num;
		public int pilot_max_num;
		public int kills;
		public int friend_status;
	}
}
