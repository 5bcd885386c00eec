/*
 * Defines the reply bodies, one class per protocol with the _R suffix. Each derives from
 * GssProtocolBase, brought in by this using, so every reply carries the inherited _error next to
 * its own public fields. Fields start at null arrays and strings and zero numbers until assigned.
 * Only mission_end_R has helpers that allocate arrays and fill their slots. Count fields stand
 * beside arrays without any code keeping them equal, and several replies have no count at all,
 * leaving the array length as the only size.
 */
using GssSiteSystem.GameConnect;

namespace GssSiteSystem.GameConnectProt
{
	// 通信応答 (<protocol>_R)

	public class age_restriction_check_R : GssProtocolBase
	{
		public int result;
	}

	public class app_version_check_R : GssProtocolBase
	{
		public int version_flag;
		/// <summary>
		/// version_flag and result are separate ints; unlike data_version_check_R, this reply has
		/// no latest_version string.
		/// </summary>
		public int result;
	}

	public class build_up_ms_R : GssProtocolBase
	{
		public s_ms_save_data[] ms_data;
		public int diff_level;
		public int diff_exp;
		public int balance;
		public int success_type;
		public int diff_level_cap;
	}

	public class build_up_pilot_R : GssProtocolBase
	{
		public s_pilot_save_data[] pilot_data;
		public int diff_level;
		public int diff_exp;
		public int diff_level_cap;
		public int balance;
		public int success_type;
	}

	public class call_for_support_arms_R : GssProtocolBase
	{
		public int num;
	}

	public class change_password_R : GssProtocolBase
	{
		public int result;
	}

	public class close_first_webview_R : GssProtocolBase
	{
		public int result;
	}

	public class continue_R : GssProtocolBase
	{
		public int result;
	}

	public class create_multiplay_room_R : GssProtocolBase
	{
		/// <summary>
		/// Room data comes back as an array with no count beside it.
		/// </summary>
		public s_room_data[] room_data;
	}

	/// <summary>
	/// The four customize replies share result and unit_data, but only some carry shop_data or
	/// balance, so code that handles all four reads the fields class by class.
	/// </summary>
	public class customize_ms_end_R : GssProtocolBase
	{
		public int result;
		public s_ms_save_data[] unit_data;
		public s_customize_shop_data[] shop_data;
	}

	public class customize_ms_remove_R : GssProtocolBase
	{
		public int result;
		public s_ms_save_data[] unit_data;
	}

	public class customize_ms_shortening_R : GssProtocolBase
	{
		public s_customize_shop_data[] shop_data;
		public int result;
		public s_ms_save_data[] unit_data;
		public int balance;
	}

	public class customize_ms_start_R : GssProtocolBase
	{
		public int result;
		public s_customize_shop_data[] shop_data;
		public int balance;
		public s_ms_save_data[] unit_data;
	}

	public class data_version_check_R : GssProtocolBase
	{
		public int version_flag;
		public string latest_version;
		public int result;
	}

	public class dbg_get_all_define_value_R : GssProtocolBase
	{
		public int result;
		public s_define_value[] mst_list;
	}

	public class develop_ms_R : GssProtocolBase
	{
		public s_ms_save_data[] ms_data;
		public int balance;
		/// <summary>
		/// A short count for release_mission_ids, the same pairing that mission_end_R and
		/// update_present_R use.
		/// </summary>
		public short release_mission_num;
		public int[] release_mission_ids;
	}

	public class disposal_item_R : GssProtocolBase
	{
		public int result;
	}

	public class disposal_list_select_R : GssProtocolBase
	{
		public int gold;
	}

	public class disposal_ms_R : GssProtocolBase
	{
		public int result;
	}

	public class disposal_part_R : GssProtocolBase
	{
		public int result;
	}

	/// <summary>
	/// Declares no fields, so the inherited _error is the only outcome this reply and the four
	/// friend replies after it carry.
	/// </summary>
	public class friend_accept_R : GssProtocolBase
	{
	}

	public class friend_break_R : GssProtocolBase
	{
	}

	public class friend_offer_R : GssProtocolBase
	{
	}

	public class friend_offer_cancel_R : GssProtocolBase
	{
	}

	public class friend_reject_R : GssProtocolBase
	{
	}

	public class generate_auth_key_R : GssProtocolBase
	{
		public int result;
		public string auth_key;
	}

	public class get_achievement_tips_R : GssProtocolBase
	{
		public string achievement_text;
		public string[] one_reward_name;
		public int reward_num;
	}

	public class get_all_blueprint_master_R : GssProtocolBase
	{
		public int result;
		public s_blueprint_base_param[] mst_list;
	}

	public class get_all_custom_parts_master_R : GssProtocolBase
	{
		public int result;
		public s_custom_parts_base_param[] mst_list;
		public s_cp_rank_base_param[] cp_rank_mst_list;
	}

	/// <summary>
	/// Reuses s_mission_base_param, the element type of mission_mst_list in
	/// get_all_mission_master_R, and unlike most master replies has no result field.
	/// </summary>
	public class get_all_ex_mission_master_R : GssProtocolBase
	{
		public s_mission_base_param[] mst_list;
	}

	public class get_all_exp_type_master_R : GssProtocolBase
	{
		public int result;
		public s_exp_type_base_param[] mst_list;
	}

	public class get_all_item_master_R : GssProtocolBase
	{
		public int result;
		public s_item_base_param[] mst_list;
	}

	public class get_all_level_master_R : GssProtocolBase
	{
		public int result;
		public s_level_base_param[] mst_list;
	}

	public class get_all_material_type_master_R : GssProtocolBase
	{
		public int result;
		public s_material_type_base_param[] mst_list;
	}

	/// <summary>
	/// Returns four master lists in one reply; each array is an independent field and stays null
	/// until assigned.
	/// </summary>
	public class get_all_mission_master_R : GssProtocolBase
	{
		public int result;
		public s_mission_base_param[] mission_mst_list;
		public s_area_base_param[] area_mst_list;
		public s_story_base_param[] story_mst_list;
		public s_mission_multi_base_param[] mission_multi_base_list;
	}

	public class get_all_ms_master_R : GssProtocolBase
	{
		public int result;
		public s_ms_base_param[] mst_list;
	}

	public class get_all_part_master_R : GssProtocolBase
	{
		public int result;
		public s_part_base_param[] mst_list;
	}

	public class get_all_pilot_master_R : GssProtocolBase
	{
		public int result;
		public s_pilot_base_param[] mst_list;
	}

	public class get_all_rarity_master_R : GssProtocolBase
	{
		public int result;
		public s_rarity_base_param[] mst_list;
	}

	public class get_all_sense_master_R : GssProtocolBase
	{
		public int result;
		public s_sense_base_param[] mst_list;
	}

	public class get_all_shop_master_R : GssProtocolBase
	{
		/// <summary>
		/// Named shop_master rather than mst_list, with an int count num and no result field,
		/// unlike the other master replies.
		/// </summary>
		public s_shop_data[] shop_master;
		public int num;
	}

	public class get_all_skill_master_R : GssProtocolBase
	{
		public int result;
		public s_skill_base_param[] mst_list;
	}

	public class get_all_sp_skill_master_R : GssProtocolBase
	{
		public int result;
		public s_sp_skill_base_param[] mst_list;
	}

	public class get_badges_R : GssProtocolBase
	{
		public int result;
		public s_badge_data[] badge_data;
	}

	public class get_birth_date_R : GssProtocolBase
	{
		public string code;
	}

	public class get_continue_item_price_R : GssProtocolBase
	{
		public int price;
	}

	public class get_customize_shop_data_R : GssProtocolBase
	{
		public int result;
		public s_customize_shop_data[] customize_shop_data;
	}

	public class get_effectiveness_data_R : GssProtocolBase
	{
		public s_effectiveness_data[] effectiveness_data_array;
	}

	public class get_ex_mission_info_R : GssProtocolBase
	{
		public int result;
	}

	public class get_friend_list_R : GssProtocolBase
	{
		public int num;
		public s_user_public[] user_public_array;
	}

	public class get_friend_receive_list_R : GssProtocolBase
	{
		public s_user_public[] user_public_array;
		public string[] time_array;
		public int num;
	}

	/// <summary>
	/// Unlike the receive list, this reply has no num, so the array length is the only count;
	/// nothing ties time_array's length to user_public_array.
	/// </summary>
	public class get_friend_send_list_R : GssProtocolBase
	{
		public s_user_public[] user_public_array;
		public string[] time_array;
	}

	public class get_gasha_list_R : GssProtocolBase
	{
		public s_gasha_data[] gasha_data;
	}

	public class get_mini_game_score_R : GssProtocolBase
	{
		public int high_score;
	}

	public class get_mission_chance_reward_R : GssProtocolBase
	{
		/// <summary>
		/// Gold, silver and bronze rewards are three separate s_result_data arrays, and
		/// chance_reward_type_array has no count beside it.
		/// </summary>
		public int[] chance_reward_type_array;
		public s_result_data[] gold_chance_reward;
		public s_result_data[] silver_chance_reward;
		public s_result_data[] bronze_chance_reward;
		public int hc_price;
	}

	public class get_mycard_auth_code_R : GssProtocolBase
	{
		public int result;
		public string auth_code;
	}

	public class get_password_R : GssProtocolBase
	{
		public int result;
		public string password;		// what the takeover asks for (TransferInfo shows them)
		public string security_id;
	}

	public class get_present_list_R : GssProtocolBase
	{
		public s_present_data[] present_data;
		public int result;
		public short num;
	}

	public class get_present_list_limited_R : GssProtocolBase
	{
		public s_present_data[] present_data;
		/// <summary>
		/// An int total, while get_present_list_R counts with a short num, so totals above 32767
		/// fit only here.
		/// </summary>
		public int all_num;
	}

	public class get_rental_list_R : GssProtocolBase
	{
		/// <summary>
		/// A short count beside two arrays, user_public_array and the byte array friend_status;
		/// nothing checks that all three agree.
		/// </summary>
		public short num;
		public s_user_public[] user_public_array;
		public byte[] friend_status;
	}

	public class get_tutorial_process_R : GssProtocolBase
	{
		public int result;
		/// <summary>
		/// An int, matching the field of the same name in update_tutorial_process_Q.
		/// </summary>
		public int number;
	}

	public class get_user_id_after_entry_R : GssProtocolBase
	{
		public int result;
	}

	public class get_user_public_R : GssProtocolBase
	{
		public s_user_public[] user_public_array;
		public int num;
	}

	public class get_user_public_detail_R : GssProtocolBase
	{
		public s_user_public_detail[] user_public_detail;
		public string board_connect_url;
	}

	public class load_all_blueprint_list_R : GssProtocolBase
	{
		public int result;
		public s_blueprint_save_data[] blueprint_array;
	}

	public class load_all_item_list_R : GssProtocolBase
	{
		public int result;
		public s_item_save_data[] item_array;
	}

	public class load_all_mission_state_R : GssProtocolBase
	{
		public int result;
		/// <summary>
		/// The same field name appears in regular_updates_R, so either reply can carry this url.
		/// </summary>
		public string photon_connect_url;
		public s_mission_save_data[] mission_save_array;
		public s_chronicle_challenge_data[] challenge_data_array;
		public int[] supply_squad_mission_id_array;
	}

	public class load_all_ms_list_R : GssProtocolBase
	{
		public int result;
		public s_ms_save_data[] ms_array;
	}

	public class load_all_part_list_R : GssProtocolBase
	{
		public int result;
		public s_part_save_data[] part_array;
	}

	public class load_all_pilot_list_R : GssProtocolBase
	{
		public int result;
		public s_pilot_save_data[] pilot_array;
	}

	public class load_event_mission_state_R : GssProtocolBase
	{
		public int result;
	}

	public class load_save_data_R : GssProtocolBase
	{
		public int result;
		public s_player_save_data[] save_data;
	}

	public class load_team_R : GssProtocolBase
	{
		public int result;
	}

	public class load_user_info_R : GssProtocolBase
	{
		public int result;
		public s_player_info_data[] info_data;
	}

	public class mission_chance_reward_result_R : GssProtocolBase
	{
		public s_result_data[] reward_info;
		public int[] chance_reward_idx;
		public s_result_data[] chance_reward;
	}

	/// <summary>
	/// Holds several short counts next to the arrays they name, such as clear_reward_num with
	/// clear_reward_data; the make_ helpers allocate arrays but leave these counts unchanged.
	/// </summary>
	public class mission_end_R : GssProtocolBase
	{
		public s_player_info_data[] info_data;
		public s_result_data[] clear_reward_data;
		public s_result_data[] first_clear_reward_data;
		public s_ms_save_data[] ms_list;
		public s_pilot_save_data[] pilot_list;
		public int[] release_mission_ids;
		public s_result_data[] lucky_reward_data;
		public byte[] special_reward_id;
		public short clear_reward_num;
		public short special_reward_num;
		public short first_clear_reward_num;
		public int[] supply_squad_mission_id_array;
		public short lucky_reward_num;
		public s_result_data[] special_reward_data;
		public short release_mission_num;
		public short complete_reward_num;
		public byte[] lucky_reward_container_type;
		public int result;
		public s_result_data[] complete_reward_data;
		public int[] ms_diff_exp;
		public int[] ms_diff_level;
		public int[] pilot_diff_exp;
		public int exp;
		public int gold;
		public int user_level_up_flag;
		public sbyte here_comes_ex;
		public short[] ms_diff_level_cap;
		public int[] pilot_diff_level;
		public short[] pilot_diff_level_cap;
		public int chance_reward_flag;
		public sbyte new_flag;
		/// <summary>
		/// An sbyte here, from -128 to 127, whereas mission_start_R and mission_multiplay_start_R
		/// declare limit_time as an int.
		/// </summary>
		public sbyte limit_time;
		public int get_ms_exp;
		public int get_pilot_exp;
		public int get_fp_data_num;
		public int[] get_fp_user_ids;
		public int[] get_friend_point_array;
		public int supply_squad_flag;
		public int supply_squad_rate;
		public int user_level_up_params;
		public int ex_mission_id;
		public short ex_mission_cnt;
		public int supply_squad_num;

		/// <summary>
		/// Replaces clear_reward_data with an array of n and assigns a new s_result_data() to every
		/// slot, so make_clear_reward_data(2) leaves two separate entries ready to be written. An n
		/// of 0 gives an empty array, and a negative n throws OverflowException before any slot is
		/// filled.
		/// </summary>
		public void make_clear_reward_data(int n)
		{
			clear_reward_data = new s_result_data[n];
			for (int i = 0; i < n; i++) clear_reward_data[i] = new s_result_data();
		}

		/// <summary>
		/// Works like make_clear_reward_data but fills first_clear_reward_data;
		/// first_clear_reward_num is left as it was.
		/// </summary>
		public void make_first_clear_reward_data(int n)
		{
			first_clear_reward_data = new s_result_data[n];
			for (int i = 0; i < n; i++) first_clear_reward_data[i] = new s_result_data();
		}
	}

	/// <summary>
	/// Repeats every mission_end_R field except the four supply_squad ones, but has neither its
	/// make_ helpers nor a shared base beyond GssProtocolBase, so arrays here are allocated by hand
	/// and a change to one class does not reach the other.
	/// </summary>
	public class mission_multiplay_end_R : GssProtocolBase
	{
		public int result;
		public sbyte new_flag;
		public int exp;
		public int gold;
		public int user_level_up_flag;
		public int user_level_up_params;
		public sbyte limit_time;
		public s_ms_save_data[] ms_list;
		public s_pilot_save_data[] pilot_list;
		public short clear_reward_num;
		public s_result_data[] clear_reward_data;
		public short lucky_reward_num;
		public s_result_data[] lucky_reward_data;
		public short special_reward_num;
		public byte[] special_reward_id;
		public s_result_data[] special_reward_data;
		public short first_clear_reward_num;
		public s_result_data[] first_clear_reward_data;
		public sbyte here_comes_ex;
		public int ex_mission_id;
		public short ex_mission_cnt;
		public s_player_info_data[] info_data;
		public short release_mission_num;
		public int[] release_mission_ids;
		public short complete_reward_num;
		public s_result_data[] complete_reward_data;
		public byte[] lucky_reward_container_type;
		public int[] ms_diff_exp;
		public int[] ms_diff_level;
		public short[] ms_diff_level_cap;
		public int[] pilot_diff_exp;
		public int[] pilot_diff_level;
		public short[] pilot_diff_level_cap;
		public int get_ms_exp;
		public int get_pilot_exp;
		public int get_fp_data_num;
		public int[] get_fp_user_ids;
		public int[] get_friend_point_array;
		public int chance_reward_flag;
	}

	public class mission_multiplay_start_R : GssProtocolBase
	{
		public s_ms_save_data[] ms_list;
		public s_pilot_save_data[] pilot_list;
		public s_mission_unit_data[] param_list;
		public int limit_time;
		public int reward_container_num;
		public byte[] reward_container_type_array;
		public byte rare_enemy_flag;
	}

	public class mission_start_R : GssProtocolBase
	{
		public int result;
		public int open_status;
		/// <summary>
		/// An int count beside two string arrays, start_time_array and end_time_array, whose
		/// lengths are not tied to it or to each other.
		/// </summary>
		public int time_data_num;
		public string[] start_time_array;
		public string[] end_time_array;
		public int limit_time;
		public s_ms_save_data[] ms_list;
		public s_mission_unit_data[] param_list;
		public s_pilot_save_data[] pilot_list;
		public int reward_container_num;
		public byte[] reward_container_type_array;
		public byte rare_enemy_flag;
		public int mission_level;
		public int mission_max_level;
		public byte[] supply_container_type_array;
	}

	public class ms_hp_potion_R : GssProtocolBase
	{
		public int item_num;
		public int result;
		public int hp;
	}

	public class ms_hp_potion_multi_R : GssProtocolBase
	{
		/// <summary>
		/// Four separate arrays with no count field and no link between their lengths; the two time
		/// values are held as strings, not parsed dates.
		/// </summary>
		public string[] user_ms_id;
		public int[] hp;
		public string[] hp_update_time;
		public string[] max_hp_estimated_time;
	}

	public class mypage_bnr_R : GssProtocolBase
	{
		public int result;
		public s_mypage_bnr_data[] mypage_bnr_data;
		/// <summary>
		/// An int count kept next to mypage_bnr_data without any check on the array length.
		/// </summary>
		public int bnr_num;
	}

	public class payment_haro_coin_by_mycard_R : GssProtocolBase
	{
		public int result;
		public int haro_coin;
	}

	public class payment_haro_coin_receipt_only_R : GssProtocolBase
	{
		public int haro_coin;
		public int result;
	}

	public class purchase_continue_item_R : GssProtocolBase
	{
		public int haro_coin;
	}

	public class regular_updates_R : GssProtocolBase
	{
		/// <summary>
		/// Held as a string, so the reply carries no parsed time value.
		/// </summary>
		public string time;
		public int result;
		public string photon_connect_url;
		public string resource_latest_version;
		public int first_login_flag;
		public int special_login_bonus_flag;
		/// <summary>
		/// An int count for information; server_information_R carries information with no count at
		/// all.
		/// </summary>
		public int info_num;
		public string[] information;
		public int version_flag;
		public int data_version_flag;
		public string resource_latest_version_url;
	}

	public class resource_version_check_R : GssProtocolBase
	{
		public int result;
		public string latest_version;
		public string latest_version_url;
		public int maintenance_flag;
		public int close_flag;
	}

	public class save_ms_lock_flag_R : GssProtocolBase
	{
		public int result;
	}

	public class save_part_lock_flag_R : GssProtocolBase
	{
		public int result;
	}

	public class save_pilot_lock_flag_R : GssProtocolBase
	{
		public int result;
	}

	public class save_team_R : GssProtocolBase
	{
		public int result;
	}

	public class search_friend_level_R : GssProtocolBase
	{
		public s_user_public[] user_public_array;
	}

	public class search_friend_name_R : GssProtocolBase
	{
		public s_user_public[] user_public_array;
	}

	public class server_information_R : GssProtocolBase
	{
		public int result;
		public string[] information;
	}

	/// <summary>
	/// Empty like the friend replies, so only _error reports the outcome, while get_birth_date_R
	/// carries a code string named like the field in set_birth_date_Q.
	/// </summary>
	public class set_birth_date_R : GssProtocolBase
	{
	}

	public class ticket_R : GssProtocolBase
	{
		public int result;
	}

	public class update_login_bonus_R : GssProtocolBase
	{
		public s_result_data[] stamp_bonus_item_data;
		public int stamp_pattern;
		public s_result_data[] regular_bonus_item_data;
		/// <summary>
		/// An int count for regular_bonus_item_data; stamp_bonus_item_data has no count field of
		/// its own.
		/// </summary>
		public int regular_bonus_num;
		public int stamp_total;
		public int result;
		/// <summary>
		/// Named stamp_img_id here but img_id in update_special_login_bonus_R, so code that reads
		/// both replies uses each class's own name.
		/// </summary>
		public int stamp_img_id;
		public int quest_en;
	}

	public class update_mini_game_score_R : GssProtocolBase
	{
		public s_result_data[] bonus_item_data;
	}

	public class update_present_R : GssProtocolBase
	{
		/// <summary>
		/// received_num is an int, while release_mission_num beside release_mission_ids is a short,
		/// as in the mission end replies.
		/// </summary>
		public int received_num;
		public short release_mission_num;
		public int[] release_mission_ids;
		public int result;
	}

	public class update_special_login_bonus_R : GssProtocolBase
	{
		public s_result_data[] stamp_bonus_item_data;
		public int stamp_pattern;
		public int img_id;
		public int stamp_total;
	}

	public class update_tutorial_process_R : GssProtocolBase
	{
		public int result;
	}

	public class use_quest_en_potion_R : GssProtocolBase
	{
		public int result;
	}

	public class user_check_R : GssProtocolBase
	{
		public int flag;
		/// <summary>
		/// gpu_rendering_flag appears in user_check_R, user_entry_R and user_model_change_R, always
		/// as an int.
		/// </summary>
		public int gpu_rendering_flag;
		public int result;
	}

	public class user_entry_R : GssProtocolBase
	{
		public int result;
		public int user_id;
		public int gpu_rendering_flag;
		/// <summary>
		/// A string, also returned by get_password_R and carried by user_model_change_Q.
		/// </summary>
		public string security_id;
		public int default_auto_play_flag;
	}

	public class user_model_change_R : GssProtocolBase
	{
		public int result;
		public int user_id;
		public string nickname;		// the player's name, kept in the save data as a registration keeps it
		public int gpu_rendering_flag;
		/// <summary>
		/// An int, matching total_play_sec in regular_updates_Q.
		/// </summary>
		public int total_play_sec;
	}
}
