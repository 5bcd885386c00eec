/*
 * Decides whether a pilot's skill trigger holds for a saved team line-up, where "0" marks an empty
 * unit or pilot slot. CheckCharaSkill reads the pilot's first skill from master data and the skill
 * group keyed by its trigger_id. The group's comparison target then picks which team slots feed
 * two ID lists. Those IDs are resolved to save data and master parameters, and the comparison ID
 * tests each nonzero trigger parameter against one attribute through ComparisonResult. Condition
 * code 5 changes "any match returns true" into "every collected unit must match", and that outcome
 * is returned at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public partial class StorageData
{
	/// <summary>
	/// スキル効果の条件を精査し、発揮できるか否かの判断を行います
	/// </summary>
	/// <returns><c>true</c>, if skill was checked, <c>false</c> otherwise.</returns>
	/// <param name="teamData">Team data.</param>
	/// <param name="targetPilot">Target pilot.</param>
	public static bool CheckCharaSkill( s_team_save_data teamData, string targetPilot){
		//パイロットを持っていない場合は条件2と3以外は判定を行いません
		if (targetPilot == "0") {
			// A pilot ID of "0" is the empty-slot marker used for every slot in this method, so a
			// target with no pilot never triggers.
			return false;
		}
		//パイロットマスターデータの取得
		s_pilot_base_param pilot = GetMasterDataPilot (targetPilot);
		//パイロットのスキルを取得
		s_skill_base_param pilotSkill = new s_skill_base_param ();

		// Only the first entry of the pilot's skill_id array is examined. A missing skill record
		// logs a message and gives false instead of failing on the lookup below.
		if (!m_skillBaseParamDict.ContainsKey (pilot.skill_id [0])) {
			
			Debug.Log ("ID"+ pilot.skill_id [0]+ "のスキルマスターデータが見つかりません");
			return false;
		}
		// This replaces the empty instance created above with the master record.
		pilotSkill = m_skillBaseParamDict[pilot.skill_id [0]];

		//条件なし(機体あるのが前提)
		if (pilotSkill.trigger_id == 1) {
			return true;
		}

		//CSVBからパイロットのスキル条件を判定するパラメータの取得
		SkillGroupParameter skillGroup = CsvbManager.SkillGroupParameter [pilotSkill.trigger_id];

		// A null group means no comparison rules exist for this trigger, so the skill is treated
		// as not met.
		if (skillGroup == null) {
			
			Debug.Log ("CSVBにこのスキルグループが見つかりません");
			return false;
		}

		// These hold the IDs of the team slots chosen by the comparison target, and only these two
		// lists feed the checks below.
		List<string> userMsIdList = new List<string>();
		List<string> userPilotIdList = new List<string> ();

		//マスターデータから取得したMS系の情報を格納するリスト
		List<s_ms_save_data> userMsSavaDataList = new List<s_ms_save_data>();
		List<s_pilot_save_data> userPilotSaveDataList = new List<s_pilot_save_data>();

		//マスターデータから取得したMS系の情報を格納するリスト
		List<s_ms_base_param> saveDataMsIdList = new List<s_ms_base_param> ();
		// Master parameters are added in the same loop step as the save data, so saveDataMsIdList
		// stays index-aligned with userMsSavaDataList; the attack and defence checks rely on that.
		List<s_pilot_base_param> savaDataPilotIdList = new List<s_pilot_base_param> ();

		//追加スキルを持っているのが、一番左側の機体か否かを確認
		bool LeftFlag = false;

		//比較対象で格納先の変換を行う
		switch (skillGroup.m_comparisonTarget) {
		// Target 1 collects only non-empty pilot slots and leaves the unit list empty, so
		// unit-based comparisons see nothing.
		case 1:
			//比較対象がパイロットの時はMSへの紐づき情報の中身を削る

			foreach (string pilotId in teamData.user_pilot_ids) {
				if (pilotId != "0") {
					userPilotIdList.Add (pilotId);
				}
			}
			break;
		// Target 2 collects only non-empty unit slots, so pilot comparisons see an empty list.
		case 2:
			//比較対象がMSの時はパイロットへの紐づき情報の中身を削る

			foreach (string msIds in teamData.user_ms_ids) {
				if (msIds != "0") {
					userMsIdList.Add (msIds);
				}
			}
			break;
			//MSとパイロットの紐づきは存在している事が条件
		case 3:
			// Target 3 requires every pilot slot to be filled. A single "0" ends the check with
			// false before any attribute is compared.
			foreach (string pilotId in teamData.user_pilot_ids) {
				//パイロットの持ち込み数は可変なので持ち込まれていない分は「0」を格納しているため「0」のものを排除する
				if (pilotId != "0") {
					userPilotIdList.Add (pilotId);
				} else {
					//中身が「0」のパイロットが存在している場合はこの時点で条件を満たしていないことになるので
					//条件を満たしていないので即刻抜ける
					return false;
				}
			}
			break;
		case 4://比較対象がMS⇔パイロットのセット
			// Target 4 walks unit and pilot slots by shared index: each occupied unit slot needs a
			// pilot, and only the pilots are collected. Example: units [a, b, "0"] with pilots [p,
			// "0", q] fails at slot 1, while pilots [p, r, "0"] collects p and r.
			for (int i = 0; i < teamData.user_ms_ids.Length; i++) {
				if (teamData.user_ms_ids [i] != "0") {
					if (teamData.user_pilot_ids [i] != "0") {
						userPilotIdList.Add (teamData.user_pilot_ids [i]);
					} else {
						return false;
					}
				}
			}
			break;
		// Targets 5 and 6 gather both the non-empty pilots and the non-empty units in the same
		// way.
		case 5:
			//パイロットと機体どちらも比較の対象となる
			foreach (string pilotId in teamData.user_pilot_ids) {
				//ナルの場合は渡さない
				if (pilotId != "0") {
					userPilotIdList.Add (pilotId);
				}
			}
			foreach (string msIds in teamData.user_ms_ids) {
				//パイロットの持ち込み数は可変なので持ち込まれていない分は「0」を格納しているため「0」のものを排除する
				if (msIds != "0") {
					userMsIdList.Add (msIds);
				}
			}
			break;
		case 6:
			//両方比較の対象となる
			foreach (string pilotId in teamData.user_pilot_ids) {
				if (pilotId != "0") {
					userPilotIdList.Add (pilotId);
				}
			}
			foreach (string msIds in teamData.user_ms_ids) {
				//パイロットの持ち込み数は可変なので持ち込まれていない分は「0」を格納しているため「0」のものを排除する
				if (msIds != "0") {
					userMsIdList.Add (msIds);
				}
			}
			break;
		//自分だけ条件を満たせば良いスキルになる
		case 7:
			// Target 7 looks only at the slot holding the target pilot and collects the unit at
			// that same index. LeftFlag records whether that slot is 0, and comparison 12 reads it
			// later. If the target pilot is not in the team, nothing is collected.
			for(int i = 0;i < teamData.user_pilot_ids.Length; i ++){
				if (teamData.user_pilot_ids [i] == targetPilot) {
					userMsIdList.Add (teamData.user_ms_ids [i]);
					if (i == 0) {
						LeftFlag = true;
					}
					// The loop stops at the first slot holding the target pilot, so a duplicate
					// later in the array is ignored.
					break;
				} 		
			}
			break;
		case 8:
				// Target 8 collects every other non-empty pilot and skips every slot whose ID
				// equals the target pilot.
				for(int i = 0;i < teamData.user_pilot_ids.Length; i++){
				if (teamData.user_pilot_ids [i] != targetPilot && teamData.user_pilot_ids [i] != "0") {
					userPilotIdList.Add (teamData.user_pilot_ids [i]);
				}
			}
			break;
		}

		//マスターデータから機体情報の取得
		for (int c = 0; c < userMsIdList.Count; c++) {
			// Unit IDs with no save record are dropped. Each record that is found adds its master
			// parameters, looked up by ms_mst_id, at the same index.
			s_ms_save_data savaData = GetSaveDataMsm (userMsIdList [c]);
			if (savaData != null) {
				userMsSavaDataList.Add (savaData);
				saveDataMsIdList.Add (m_msBaseParamDict[savaData.ms_mst_id]);
			}
		}
		//マスターデータからパイロット情報の取得
		for (int c = 0; c < userPilotIdList.Count; c++) {
			// Pilots are resolved the same way, so these lists can be shorter than the ID list
			// when save records are missing.
			s_pilot_save_data savaData = GetSaveDataPilot (userPilotIdList [c]);
			if (savaData != null) {
				userPilotSaveDataList.Add (savaData);
				savaDataPilotIdList.Add (m_pilotBaseParamDict [savaData.pilot_mst_id]);
			}
		}

		// matched flags the current unit or pilot during one scan and is cleared after it is
		// counted, so each unit adds at most one to its tally.
		bool matched = false;

		// allMatched holds the result of the latest comparison branch that applied the all-units
		// rule. It stays false if no branch does.
		bool allMatched = false;
		//配列の格納した数
		int mscount = 0;
		// mscount and pilotCount count the units and pilots that matched under condition 5. They
		// are compared with the list sizes to decide allMatched.
		int pilotCount = 0;

		//条件を満たす条件が必要か否か
		bool conditionsFlag = false;


		//パイロットスキルの条件分岐の分だけ繰り返す
		for (int i = 0; i < pilotSkill.trigger_param.Length; i++) {
			//特定の継承スキルの条件を満たし場合はそこで内容を抜けて比較を行わない条件
			if (pilotSkill.trigger_param [i] == 0 && skillGroup.m_comparisonID != 12) {
				// Zero trigger parameters are skipped, except for comparison 12, which never reads
				// the parameter and decides by slot position alone.
				continue;
			}
			//コンパリストフラグが立っている
			if(skillGroup.m_conditions == 5){
				// Condition 5 needs every collected unit to match, so matches are counted instead
				// of returned at once.
				conditionsFlag = true;
			}else{
				conditionsFlag = false;
			}
			//精査を行うスキルグループが何の関する分岐か(原作属性、作品属性、トリガーの単体、トリガーの対象)
			switch (skillGroup.m_comparisonID) {
				//原作属性
			case 1:
				// With conditionsFlag false, the first matching group ID returns true at once.
				// Otherwise each unit is counted at most once, even if several of its group IDs
				// match, because matched is reset after counting.
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//ms_group_type IDの格納数だけ確認(通常は1つしか存在しない→今後拡張性を考慮して配列で保管)
					for (int k = 0; k < saveDataMsIdList [j].group_id.Length; k++) {
						//内容一致しているかの確認
						if (ComparisonResult (skillGroup.m_conditions, saveDataMsIdList [j].group_id [k], pilotSkill.trigger_param [i])) {
							//コンパリストを満たす条件が必要ではない場合
							if (!conditionsFlag) {
								return true;
							}
							matched = true;
						}
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {
							
							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}

				}
				// Pilots are scanned after units with the same group-ID test; under condition 5
				// only pilotCount rises here.
				for (int j = 0; j < savaDataPilotIdList.Count; j++) {
					//ms_group_type IDの格納数だけ確認(通常は1つしか存在しない→今後拡張性を考慮して配列で保管)
					for (int k = 0; k < savaDataPilotIdList [j].group_id.Length; k++) {
						//内容一致しているかの確認
						//内容一致しているかの確認
						if (ComparisonResult (skillGroup.m_conditions, savaDataPilotIdList [j].group_id [k], pilotSkill.trigger_param [i])) {
							//コンパリストを満たす条件が必要ではない場合
							if (!conditionsFlag) {
								return true;
							}
							matched = true;
						}
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							pilotCount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//機体、パイロットそれぞれで持っている場合はどちらも持っていないと条件が満たされていない
					if (saveDataMsIdList.Count >= 1 && savaDataPilotIdList.Count >= 1) {
						// Example: 3 units and 2 pilots collected, with mscount 3 and pilotCount
						// 2, gives allMatched true; mscount 2 gives false.
						if (mscount == saveDataMsIdList.Count && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}
					} else {

						//片方でもちの場合は共存できるため、その値が正しければいいので
						if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
							// When only one list has entries, the unit check runs first and the
							// pilot check may then overwrite it. Example: no units and 2 pilots
							// with pilotCount 2 gives false from the unit test, then true from the
							// pilot test. With both lists empty, allMatched stays false.
							allMatched = true;
						} else {
							allMatched = false;
						}

						if (savaDataPilotIdList.Count >= 1 && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else if (savaDataPilotIdList.Count >= 1) {
							allMatched = false;
						}
					}
				}
				break;
				//作品属性
			case 2:
				// Comparison 2 tests the work value of each unit and each pilot, following the
				// same any-match or count-all pattern as comparison 1.
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, saveDataMsIdList[j].work, pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}

				}
				for (int j = 0; j < savaDataPilotIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, savaDataPilotIdList [j].work, pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							pilotCount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//機体、パイロットそれぞれで持っている場合はどちらも持っていないと条件が満たされていない
					if (saveDataMsIdList.Count >= 1 && savaDataPilotIdList.Count >= 1) {
						// As in comparison 1, when both lists have entries, units and pilots must
						// each be fully counted.
						if (mscount == saveDataMsIdList.Count && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}
					} else {

						//片方でもちの場合は共存できるため、その値が正しければいいので
						if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}

						if (savaDataPilotIdList.Count >= 1 && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else if (savaDataPilotIdList.Count >= 1) {
							allMatched = false;
						}
					}
				}
				break;
			// Comparison 3 tests the individual cost of each unit and each pilot.
			case 3:
				//コスト
				//MSのコスト
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, saveDataMsIdList[j].cost, pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				//パイロットのコスト
				for (int j = 0; j < savaDataPilotIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, savaDataPilotIdList[j].cost, pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							pilotCount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//機体、パイロットそれぞれで持っている場合はどちらも持っていないと条件が満たされていない
					if (saveDataMsIdList.Count >= 1 && savaDataPilotIdList.Count >= 1) {
						if (mscount == saveDataMsIdList.Count && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}
					} else {
						//機体
						//片方でもちの場合は共存できるため、その値が正しければいいので
						if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}

						//パイロット
						if (savaDataPilotIdList.Count >= 1 && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else if (savaDataPilotIdList.Count >= 1) {
							allMatched = false;
						}
					}
				}
				break;
			case 4:
				// Comparison 4 adds up the cost of every collected unit and pilot and tests the
				// total once. Example: unit costs 200 and 300 with a pilot cost of 100 give 600,
				// and condition 1 with parameter 500 returns true. A failed total moves on to the
				// next trigger parameter without touching allMatched.
				int costValue = 0;

				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					costValue += saveDataMsIdList [j].cost;
				}
				for (int k = 0; k < savaDataPilotIdList.Count; k++) {
					costValue += savaDataPilotIdList [k].cost;
				}
				if (ComparisonResult (skillGroup.m_conditions, costValue, pilotSkill.trigger_param [i])) {
					return true;
				} else {
					//当てはまらない
					continue;
				}
			// Comparison 5 tests only the first skill ID of each unit and pilot master record.
			case 5:
				//当てはまるかを比べる数値を保持する

				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, saveDataMsIdList[j].skill_id[0], pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				for (int j = 0; j < savaDataPilotIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, savaDataPilotIdList[j].skill_id[0], pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							pilotCount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//機体、パイロットそれぞれで持っている場合はどちらも持っていないと条件が満たされていない
					if (saveDataMsIdList.Count >= 1 && savaDataPilotIdList.Count >= 1) {
						if (mscount == saveDataMsIdList.Count && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}
					} else {

						//片方でもちの場合は共存できるため、その値が正しければいいので
						if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}

						if (savaDataPilotIdList.Count >= 1 && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else if (savaDataPilotIdList.Count >= 1) {
							allMatched = false;
						}
					}
				}
				break;
			case 6://実装可能なユニット数
				
				// Comparison 6 tests the number of units whose save records were found, not the
				// number of slots. Example: three unit IDs with one missing save record give 2,
				// which fails condition 2 with parameter 3.
				if (ComparisonResult (skillGroup.m_conditions, saveDataMsIdList.Count, pilotSkill.trigger_param [i])) {
					return true;
				} else {
					//当てはまらない
					continue;
				}
			case 7:
				// Comparison 7 tests each unit's attack: the growth-curve value at its saved level
				// plus the custom parts attack, taking save data and master data at the same index
				// j. Pilots are not checked, so only the unit tally decides allMatched.
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, GrowthCurveCalculationTotal ("atk", (int)userMsSavaDataList [j].level, saveDataMsIdList[j]) + CustomPartsCommon.getCustomPertsEffect_ATK (userMsSavaDataList [j]) ,pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}

				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//コスト別センタリング使用ユニットフラグもfalseでmscountが0以上ならばこの動きになりそう

					if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
						// Only units are counted in this branch, so the result is true when at
						// least one unit was collected and every collected unit matched.
						allMatched = true;
					} else {
						allMatched = false;
					}
				}				
				break;
			case 8:
				// Comparison 8 sums that attack value over all collected units and tests the sum
				// once; pilots add nothing.
				int atkValue = 0;

				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					atkValue += GrowthCurveCalculationTotal ("atk", (int)userMsSavaDataList [j].level, saveDataMsIdList [j])  + CustomPartsCommon.getCustomPertsEffect_ATK (userMsSavaDataList [j]);
				}
				if (ComparisonResult (skillGroup.m_conditions, atkValue, pilotSkill.trigger_param [i])) {
					return true;
				} else {
					//当てはまらない
					continue;
				}
			case 9:
				// Comparison 9 reads max_hp from the unit's save data instead of from its master
				// parameters.
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, userMsSavaDataList[j].max_hp ,pilotSkill.trigger_param [i])) {
						//「取得したMSのHP initial + limit_info - 1(レアリティが1になる時のHP)」
						//「HP initial + limit_info - 1(レアリティが1になる時のHP)」 + 「過程曲線の差分」+（「limit_infoが2以上の数値の時の執着部分」+「追加カスタムパーツのステータス効果」）
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}

				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//コスト別センタリング使用ユニットフラグもfalseでmscountが0以上ならばこの動きになりそう

					if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
						allMatched = true;
					} else {
						allMatched = false;
					}
				}				break;
			case 10:
				// Comparison 10 mirrors comparison 7, using the defence growth curve and the
				// custom parts defence.
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, GrowthCurveCalculationTotal ("def", (int)userMsSavaDataList [j].level, saveDataMsIdList[j]) + CustomPartsCommon.getCustomPertsEffect_DEF (userMsSavaDataList [j])	,pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}

				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//コスト別センタリング使用ユニットフラグもfalseでmscountが0以上ならばこの動きになりそう

					if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
						allMatched = true;
					} else {
						allMatched = false;
					}
				}
				break;
			case 11:
				// Comparison 11 tests the rarity of each unit and each pilot master record.
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, saveDataMsIdList[j].rarity ,pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}

				}
				for (int j = 0; j < savaDataPilotIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, savaDataPilotIdList[j].rarity ,pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							pilotCount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//機体、パイロットそれぞれで持っている場合はどちらも持っていないと条件が満たされていない
					if (saveDataMsIdList.Count >= 1 && savaDataPilotIdList.Count >= 1) {
						if (mscount == saveDataMsIdList.Count && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}
					} else {

						//片方でもちの場合は共存できるため、その値が正しければいいので
						if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
							allMatched = true;
						} else {
							allMatched = false;
						}

						if (savaDataPilotIdList.Count >= 1 && pilotCount == savaDataPilotIdList.Count) {
							allMatched = true;
						} else if (savaDataPilotIdList.Count >= 1) {
							allMatched = false;
						}
					}
				}
				break;
			case 12://「リミッター解除状態未所持機体」
				// Comparison 12 uses the condition code as a position rule instead of a comparison
				// operator, and it reads LeftFlag, which only comparison target 7 can set. Codes 2
				// and 4 can return true; codes 1, 3 and 5 and any other code fall through without
				// a result.
				switch (skillGroup.m_conditions) {
				case 1://全滅
					break;
				case 2://特殊配置済み
					if (LeftFlag) {
						return true;
					}
					break;
				case 3://単騎
					break;
				case 4://特殊配置外
					// LeftFlag is false for every target other than 7, so code 4 returns true
					// whenever another target is used, as long as trigger_param has at least one
					// entry.
					if (!LeftFlag) {
						return true;
					}
					break;
				case 5://all
					break;
				}
				break;
			// Comparison 13 tests each unit's battle type; pilots are not checked.
			case 13:
				//機体の戦闘タイプ
				for (int j = 0; j < saveDataMsIdList.Count; j++) {
					//内容一致しているかの確認
					if (ComparisonResult (skillGroup.m_conditions, saveDataMsIdList[j].battle_type ,pilotSkill.trigger_param [i])) {
						//コンパリストを満たす条件が必要ではない場合
						if (!conditionsFlag) {
							return true;
						}
						matched = true;
					}
					//コンパリストを満たす条件が必要な場合
					if (conditionsFlag) {
						//条件を満たしている場合はそのMSを持っているチームの格納数を計算していく
						if (matched) {

							//条件を満たしているので次の確認を行う為
							mscount++;
							//フラグを戻す
							matched = false;
						}
					}
				}
				//チームに「どちからのユニットを持っている場合に適用されるスキル」かパイロットをセットしているか機体をセットしているかの判断を抜ける
				//このswitchでコンパリストを満たす条件が必要な場合の判定を行うが分岐先が存在していないのでallMatchedでソート判別を行う
				if (conditionsFlag) {
					//コスト別センタリング使用ユニットフラグもfalseでmscountが0以上ならばこの動きになりそう

					if (saveDataMsIdList.Count >= 1 && mscount == saveDataMsIdList.Count) {
						allMatched = true;
					} else {
						allMatched = false;
					}
				}
				break;
			default:
				// An unknown comparison ID skips to the next trigger parameter.
				continue;
			}
		}
		//のちにコンパリストの条件を満たしているかを確認して返す
		//どっちも存在している
		if (skillGroup.m_conditions == 5) {
			// The per-unit "all must match" result in allMatched is returned whenever the condition
			// code is 5; otherwise, reaching the end of the loop without an early true
			// gives false.
			return allMatched;
		}
		return false;
	}

	/// <summary>
	/// 条件と値から条件を満たしているか且つ持ち込んでいるかを確認し判断する
	/// </summary>
	/// <returns><c>true</c>, if result was comparisoned, <c>false</c> otherwise.</returns>
	/// <param name="conditions">Conditions.</param>
	/// <param name="teamValue">Team value.</param>
	/// <param name="skillValue">Skill value.</param>
	private static bool ComparisonResult(int conditions,int teamValue,int skillValue){

		// Maps a condition code to an operator with the team value on the left: 1 is >=, 2 and 5
		// are equality, 3 is <= and 4 is !=. Example: code 3 with teamValue 4 and skillValue 5
		// returns true, and any code outside 1 to 5 returns false.
		switch(conditions){
		case 1://「以上」
			if (teamValue >= skillValue) {
				return true;
			}
			break;
		case 2://「=」（同一）
			if (teamValue == skillValue) {
				return true;
			}
			break;
		case 3://「以下」
			if (teamValue <= skillValue) {
				return true;
			}
			break;
		case 4://「！＝」
			if (teamValue != skillValue) {
				return true;
			}
			break;
		case 5://コンパリストを満たす条件が必要
			if (teamValue == skillValue) {
				return true;
			}
			break;
		}

		//ここまで来たら条件に当てはまらないことになるので抜ける
		return false;
	}

}
