/*
 * Defines the request bodies, one plain class per protocol with the _Q suffix, holding only public
 * fields that start at zero, null strings and null arrays. A caller creates one and assigns its
 * fields. For a few classes it first calls the make_ helpers so the arrays exist before it fills
 * them by index. Count fields such as num, ms_num or part_num sit beside arrays with no code tying
 * them to the array lengths, so the caller keeps them in step.
 */
namespace GssSiteSystem.GameConnectProt
{
	// 通信要求 (<protocol>_Q)

	public class age_restriction_check_Q
	{
		public int shop_id;
	}

	public class app_version_check_Q
	{
		public string current_version;
	}

	public class build_up_ms_Q
	{
		public string user_ms_id;
		/// <summary>
		/// A byte, so it runs from 0 to 255; nothing here checks it against the length of
		/// material_user_ms_id.
		/// </summary>
		public byte ms_num;
		public string[] material_user_ms_id;
		/// <summary>
		/// A byte count next to the two material_part arrays; those arrays are separate fields, and
		/// nothing here checks that their lengths agree with each other or with part_num.
		/// </summary>
		public byte part_num;
		public int[] material_part_mst_id;
		public short[] material_part_volume;
		public int gold;
		public int exp;
	}

	/// <summary>
	/// Same layout as build_up_ms_Q with pilot ids in place of the ms ids; the two classes share no
	/// base, so a change to one does not reach the other.
	/// </summary>
	public class build_up_pilot_Q
	{
		public string user_pilot_id;
		public byte pilot_num;
		public string[] material_user_pilot_id;
		public byte part_num;
		public int[] material_part_mst_id;
		public short[] material_part_volume;
		public int gold;
		public int exp;
	}

	public class call_for_support_arms_Q
	{
		public int ex_mission_id;
		public int ex_mission_cnt;
		public int type;
	}

	public class change_password_Q
	{
		public string password;
	}

	public class close_first_webview_Q
	{
	}

	public class continue_Q
	{
		public int type;
		public int mission_id;
	}

	public class create_multiplay_room_Q
	{
		public string room_name;
		public int user_id;
	}

	public class customize_ms_end_Q
	{
		public byte shop_number;
		public int user_id;
		public byte status;
	}

	public class customize_ms_remove_Q
	{
		public byte shop_number;
		public int user_id;
		/// <summary>
		/// Kept as an int while remove_number is a byte array; nothing ties remove_count to that
		/// array's length.
		/// </summary>
		public int remove_count;
		public byte[] remove_number;
		public string user_ms_id;
	}

	public class customize_ms_shortening_Q
	{
		public int shortening_type;
		public int user_id;
		public byte shop_number;
		public int haro_coin;
		public int item_mst_id;
		public int item_num;
	}

	/// <summary>
	/// Mixes an int count, custom_parts_num, with three byte counts (ms_num, part_num and item_num,
	/// each capped at 255) and seven separate arrays; none of the counts is derived from an array
	/// length.
	/// </summary>
	public class customize_ms_start_Q
	{
		public int[] material_part_mst_id;
		public byte[] equip_number;
		public int[] custom_parts_mst_id;
		public short[] material_part_volume;
		public int user_id;
		public byte shop_number;
		public string user_ms_id;
		public int custom_parts_num;
		public byte ms_num;
		public string[] material_user_ms_id;
		public byte part_num;
		public byte item_num;
		public int[] material_item_mst_id;
		public short[] material_item_volume;
		public int customize_sec;
		public int gold;
	}

	public class data_version_check_Q
	{
		public string current_version;
	}

	public class dbg_get_all_define_value_Q
	{
	}

	public class develop_ms_Q
	{
		public int[] material_part_mst_id;
		public short[] material_part_volume;
		public byte part_num;
		public string[] material_user_ms_id;
		public int blueprint_mst_id;
		public byte ms_num;
		public int gold;
	}

	public class disposal_item_Q
	{
		/// <summary>
		/// A short, so it holds at most 32767, while the make_ helpers take an int;
		/// make_disposal_ids(40000) succeeds, but that length cannot be stated in num.
		/// </summary>
		public short num;
		public int total_amount;
		public int[] disposal_ids;
		public int[] disposal_nums;

		/// <summary>
		/// Replaces any existing array with a new one of n zeros; an n of 0 gives an empty array,
		/// and a negative n throws OverflowException.
		/// </summary>
		public void make_disposal_ids(int n)
		{
			disposal_ids = new int[n];
		}

		/// <summary>
		/// Sized independently of disposal_ids, so a caller that makes 3 ids and 2 nums leaves the
		/// two arrays out of step.
		/// </summary>
		public void make_disposal_nums(int n)
		{
			disposal_nums = new int[n];
		}
	}

	public class disposal_list_select_Q
	{
		public s_disposal_list_data[] disposal_data;
	}

	public class disposal_ms_Q
	{
		public short num;
		public int total_amount;
		public string[] disposal_list;

		public void make_disposal_list(int n)
		{
			disposal_list = new string[n];
		}
	}

	/// <summary>
	/// Field for field the same as disposal_item_Q, helpers included, but a separate class, so an
	/// edit to one does not reach the other.
	/// </summary>
	public class disposal_part_Q
	{
		public short num;
		public int total_amount;
		public int[] disposal_ids;
		public int[] disposal_nums;

		public void make_disposal_ids(int n)
		{
			disposal_ids = new int[n];
		}

		public void make_disposal_nums(int n)
		{
			disposal_nums = new int[n];
		}
	}

	public class friend_accept_Q
	{
		public int friend_id;
	}

	public class friend_break_Q
	{
		public int friend_id;
	}

	public class friend_offer_Q
	{
		public int friend_id;
		public int invite_flag;
	}

	public class friend_offer_cancel_Q
	{
		public int friend_id;
	}

	public class friend_reject_Q
	{
		public int friend_id;
	}

	public class generate_auth_key_Q
	{
	}

	public class get_achievement_tips_Q
	{
	}

	public class get_all_blueprint_master_Q
	{
	}

	public class get_all_custom_parts_master_Q
	{
	}

	public class get_all_ex_mission_master_Q
	{
	}

	public class get_all_exp_type_master_Q
	{
	}

	public class get_all_item_master_Q
	{
	}

	public class get_all_level_master_Q
	{
	}

	public class get_all_material_type_master_Q
	{
	}

	public class get_all_mission_master_Q
	{
		public int mission_type;
	}

	public class get_all_ms_master_Q
	{
	}

	public class get_all_part_master_Q
	{
	}

	public class get_all_pilot_master_Q
	{
	}

	public class get_all_rarity_master_Q
	{
	}

	public class get_all_sense_master_Q
	{
	}

	public class get_all_shop_master_Q
	{
		public int app_type;
	}

	public class get_all_skill_master_Q
	{
	}

	public class get_all_sp_skill_master_Q
	{
	}

	public class get_badges_Q
	{
	}

	public class get_birth_date_Q
	{
	}

	public class get_continue_item_price_Q
	{
	}

	public class get_customize_shop_data_Q
	{
	}

	public class get_effectiveness_data_Q
	{
	}

	public class get_ex_mission_info_Q
	{
		public int discover_user_id;
		public int ex_mission_id;
		/// <summary>
		/// A short here, while call_for_support_arms_Q declares ex_mission_cnt as an int; a value
		/// above 32767 fits only the latter.
		/// </summary>
		public short ex_mission_cnt;
	}

	public class get_friend_list_Q
	{
	}

	public class get_friend_receive_list_Q
	{
	}

	public class get_friend_send_list_Q
	{
	}

	public class get_gasha_list_Q
	{
	}

	public class get_mini_game_score_Q
	{
		public int mini_game_id;
	}

	public class get_mission_chance_reward_Q
	{
		public int user_id;
		public int mission_id;
	}

	public class get_mycard_auth_code_Q
	{
		public int shop_id;
	}

	public class get_password_Q
	{
	}

	public class get_present_list_Q
	{
	}

	public class get_present_list_limited_Q
	{
		public short offset;
		public short limit;
		public int target_type;
	}

	public class get_rental_list_Q
	{
		public short cost;
	}

	public class get_tutorial_process_Q
	{
	}

	public class get_user_id_after_entry_Q
	{
	}

	public class get_user_public_Q
	{
		/// <summary>
		/// Holds two independent lists: int user_id entries with num, and string friend_id entries
		/// with friend_id_num; each count is set by hand.
		/// </summary>
		public int[] user_id;
		public int num;
		public int friend_id_num;
		public string[] friend_id;
	}

	public class get_user_public_detail_Q
	{
		public int target_user_id;
		public string friend_id;
	}

	public class load_all_blueprint_list_Q
	{
	}

	public class load_all_item_list_Q
	{
	}

	public class load_all_mission_state_Q
	{
	}

	public class load_all_ms_list_Q
	{
	}

	public class load_all_part_list_Q
	{
	}

	public class load_all_pilot_list_Q
	{
	}

	public class load_event_mission_state_Q
	{
	}

	public class load_save_data_Q
	{
	}

	public class load_team_Q
	{
	}

	public class load_user_info_Q
	{
	}

	public class mission_chance_reward_result_Q
	{
		public int user_id;
		public int mission_id;
		public int answer;
	}

	/// <summary>
	/// Several counts sit beside arrays of matching name, such as container_num with
	/// container_index or destroy_num with destroy_ids; the class keeps none of them in step.
	/// </summary>
	public class mission_end_Q
	{
		public int mission_id;
		public int clear;
		public string check_sum;
		public int time;
		public int break_num;
		public int break_time;
		public int damage;
		public int damage_num;
		public int container_num;
		public int[] container_index;
		public int destroy_num;
		public int[] destroy_ids;
		public int[] hp_list;
		public int time_left;
		public int ally_crushing_num;
		public int sp_skill_use_num;
		public int sp_skill_destroy_num;
		public int team_total_damage;
		public int team_total_damage_num;
		public int[] unit_damage;
		public int[] unit_damage_num;
		public int get_reward_container_num;
		public int[] get_reward_container_type_array;
		public int use_hp_potion_num;
		public short[] use_hp_potion_unit_array;
		public int destroy_rare_enemy_num;
		public int[] destroy_rare_enemy_ids;
		public int time_decimal;
		public int burst_finish_flag;
		public short[] break_num_array;
		public int[] target_hp_damage;
	}

	/// <summary>
	/// Repeats every mission_end_Q field and adds room, ticket and disconnect data, yet shares no
	/// base class with it, so a field added to mission_end_Q does not appear here.
	/// </summary>
	public class mission_multiplay_end_Q
	{
		public int user_id;
		public string ticket_id;
		public int mission_id;
		public int clear;
		public string check_sum;
		public int time;
		public int break_num;
		public int break_time;
		public int damage;
		public int damage_num;
		public int container_num;
		public int[] container_index;
		public int destroy_num;
		public int[] destroy_ids;
		public int[] hp_list;
		public int time_left;
		public int ally_crushing_num;
		public int sp_skill_use_num;
		public int sp_skill_destroy_num;
		public int team_total_damage;
		public int team_total_damage_num;
		public int[] unit_damage;
		public int[] unit_damage_num;
		public int get_reward_container_num;
		public int[] get_reward_container_type_array;
		public int use_hp_potion_num;
		public short[] use_hp_potion_unit_array;
		public int destroy_rare_enemy_num;
		public int[] destroy_rare_enemy_ids;
		public int user_type;
		public string multiplay_room_id;
		public int hp_gauge_max;
		public int break_hp_gauge_num;
		/// <summary>
		/// A byte count beside two int arrays, disconnect_user_ids and disconnect_battle_sec;
		/// nothing ties their lengths to it or to each other.
		/// </summary>
		public byte disconnect_user_num;
		public int total_packet;
		public int time_decimal;
		public int burst_finish_flag;
		public short[] break_num_array;
		public int[] target_hp_damage;
		public int[] disconnect_user_ids;
		public int[] disconnect_battle_sec;
	}

	public class mission_multiplay_start_Q
	{
		public int[] atk_user_id_array;
		public s_pilot_save_data[] atk_pilot_list;
		/// <summary>
		/// A byte, so at most 255, beside atk_user_id_array, atk_pilot_list and atk_ms_list, whose
		/// lengths are not checked against it.
		/// </summary>
		public byte atk_member_num;
		public s_ms_save_data[] atk_ms_list;
		public string multiplay_room_id;
		/// <summary>
		/// A byte here but an int in mission_multiplay_end_Q, so the same user_type is held in two
		/// widths.
		/// </summary>
		public byte user_type;
		public int user_id;
		public int mission_id;
		public int item_mst_id;
		public short team_index;
	}

	public class mission_start_Q
	{
		public int mission_id;
		public int team_index;
		public int bench_index;
		public int item_mst_id;
		public int guest_id;
	}

	public class ms_hp_potion_Q
	{
		public string user_ms_id;
		public int item_mst_id;
	}

	public class ms_hp_potion_multi_Q
	{
		/// <summary>
		/// A byte count for two arrays of different element types, user_ms_id and user_item_list,
		/// neither of which is checked against it.
		/// </summary>
		public byte num;
		public string[] user_ms_id;
		public s_use_item_data[] user_item_list;
	}

	public class mypage_bnr_Q
	{
	}

	public class payment_haro_coin_by_mycard_Q
	{
		public int shop_id;
		public string auth_code;
		public string bank_currency_code;
		/// <summary>
		/// The price is held as a string, as in payment_haro_coin_receipt_only_Q, so no numeric
		/// range applies to it in these classes.
		/// </summary>
		public string price;
	}

	public class payment_haro_coin_receipt_only_Q
	{
		public string receipt;
		public string key;
		public string price;
		public string bank_currency_code;
	}

	public class purchase_continue_item_Q
	{
		public int mission_id;
	}

	public class regular_updates_Q
	{
		public string app_current_version;
		public string resource_current_version;
		public string data_current_version;
		public int total_play_sec;
	}

	public class resource_version_check_Q
	{
		public string current_version;
	}

	public class save_ms_lock_flag_Q
	{
		/// <summary>
		/// The make_ helpers size the arrays but never touch num: after make_user_ms_ids(3) and
		/// make_flag_array(3), num stays 0 until it is set to 3.
		/// </summary>
		public short num;
		public byte[] flag_array;
		public string[] user_ms_ids;

		public void make_user_ms_ids(int n)
		{
			user_ms_ids = new string[n];
		}

		public void make_flag_array(int n)
		{
			flag_array = new byte[n];
		}
	}

	public class save_part_lock_flag_Q
	{
		public byte[] flag_array;
		public short num;
		/// <summary>
		/// Part ids are strings here, while other requests carry part master ids as int arrays such
		/// as material_part_mst_id.
		/// </summary>
		public string[] part_mst_ids;

		public void make_part_mst_ids(int n)
		{
			part_mst_ids = new string[n];
		}

		public void make_flag_array(int n)
		{
			flag_array = new byte[n];
		}
	}

	public class save_pilot_lock_flag_Q
	{
		public short num;
		public byte[] flag_array;
		public string[] user_pilot_ids;

		public void make_user_pilot_ids(int n)
		{
			user_pilot_ids = new string[n];
		}

		public void make_flag_array(int n)
		{
			flag_array = new byte[n];
		}
	}

	public class save_team_Q
	{
		public short num;
		public s_team_save_data[] team_array;
	}

	public class search_friend_level_Q
	{
		public int level;
	}

	public class search_friend_name_Q
	{
		public string name;
	}

	public class server_information_Q
	{
	}

	public class set_birth_date_Q
	{
		public string code;
	}

	public class ticket_Q
	{
	}

	public class update_login_bonus_Q
	{
	}

	public class update_mini_game_score_Q
	{
		public int mini_game_id;
		public int score;
	}

	public class update_present_Q
	{
		/// <summary>
		/// A short count for catch_array; unlike the lock flag requests, this class has no helper,
		/// so the caller allocates catch_array itself.
		/// </summary>
		public short num;
		public string[] catch_array;
	}

	public class update_special_login_bonus_Q
	{
	}

	public class update_tutorial_process_Q
	{
		public int number;
	}

	public class use_quest_en_potion_Q
	{
		public int item_mst_id;
	}

	public class user_check_Q
	{
	}

	public class user_entry_Q
	{
		public string nick_name;
		public string password;
		public int dry_run;
	}

	public class user_model_change_Q
	{
		public int user_id;
		public string password;
		public string security_id;
		public int dry_run;
	}
}
