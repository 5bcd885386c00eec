/*
 * Looks up data for the static StorageData state: boss unit and AI rows from quest master tables,
 * mission clear conditions, EX-mission and gacha results parsed from a string array, and dated
 * correction values fetched from the server. It also resets session fields at startup and computes
 * stat growth curves, experience and funds, using values from CsvbManager tables and
 * server-defined dictionaries. Hint-read state is kept in saveData as comma-separated integers,
 * each holding 32 bit flags, and is written back through SaveApp on every change. Server calls go
 * through GssSiteServer with response lambdas that store results in static fields or invoke caller
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GssSiteSystem;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;
using GameDatas;

public partial class StorageData
{
    #region 史跡獲得TIPS通知用

    /// <summary>
    /// Finds the quest row whose m_no equals missionId by linear search. It then gathers that row's
    /// non-empty enemy prefab names and returns the first UnitParamEx row matching any of them, or
    /// null when the quest or every name is unmatched.
    /// </summary>
    public static UnitParameterEx GetQuestInExBossInfo(int missionId)
    {
        //●史跡ミッションIDからBossのデータを割り出す

        //ミッションID(mst_ms_id)からMSMマスターデータ取得
        QuestData _w_missionMstData = null;
        foreach (QuestData _wd in CsvbManager.QuestDataParam)
        {
            if (_wd.m_no == missionId)
            {
                _w_missionMstData = _wd;
                break;
            }
        }
        // No quest row matched, so null is returned before any unit lookup.
        if (_w_missionMstData == null) return null;     //そもそも該当しない場合

        //出現するBossの取得
        UnitParameterEx _w_bossData = null;
        // Candidate order is gen1 No1, gen1 No2, then through gen6 No2, and the first name with a
        // unit row wins. For example, if gen1EnemyNo1 is empty and gen1EnemyNo2 is "X", then "X"
        // is tried first.
        List<string> _w_bossList = new List<string>();   //Boss出撃データ格納用(一体目)
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen1EnemyNo1)) _w_bossList.Add(_w_missionMstData.m_gen1EnemyNo1);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen1EnemyNo2)) _w_bossList.Add(_w_missionMstData.m_gen1EnemyNo2);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen2EnemyNo1)) _w_bossList.Add(_w_missionMstData.m_gen2EnemyNo1);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen2EnemyNo2)) _w_bossList.Add(_w_missionMstData.m_gen2EnemyNo2);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen3EnemyNo1)) _w_bossList.Add(_w_missionMstData.m_gen3EnemyNo1);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen3EnemyNo2)) _w_bossList.Add(_w_missionMstData.m_gen3EnemyNo2);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen4EnemyNo1)) _w_bossList.Add(_w_missionMstData.m_gen4EnemyNo1);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen4EnemyNo2)) _w_bossList.Add(_w_missionMstData.m_gen4EnemyNo2);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen5EnemyNo1)) _w_bossList.Add(_w_missionMstData.m_gen5EnemyNo1);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen5EnemyNo2)) _w_bossList.Add(_w_missionMstData.m_gen5EnemyNo2);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen6EnemyNo1)) _w_bossList.Add(_w_missionMstData.m_gen6EnemyNo1);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen6EnemyNo2)) _w_bossList.Add(_w_missionMstData.m_gen6EnemyNo2);

        foreach (var wk in _w_bossList)
        {
            //机体データ
            for (var i = 0; i < CsvbManager.UnitParamEx.Length; ++i)
            {
                // string.Compare without options performs a culture-sensitive comparison; 0 means
                // the names are equal.
                if (string.Compare(CsvbManager.UnitParamEx[i].m_prefabName, wk) == 0)
                {
                    _w_bossData = CsvbManager.UnitParamEx[i];
                    break;
                }
            }
            // Stops at the first candidate that produced a row; later candidates are not checked.
            if (_w_bossData != null) break;
        }
        return _w_bossData;
    }

    /// <summary>
    /// Works the same way as GetQuestInExBossInfo, but reads the AI name columns of the quest row
    /// and matches them against NPCAIParam m_name. It returns null if nothing matches.
    /// </summary>
    public static NPCAIParameter GetQuestInExBossAI(int missionId)
    {
        //●史跡ミッションIDからBossのAI戦術を割り出す

        //ミッションID(mst_ms_id)からMSMマスターデータ取得
        QuestData _w_missionMstData = null;
        foreach (QuestData _wd in CsvbManager.QuestDataParam)
        {
            if (_wd.m_no == missionId)
            {
                _w_missionMstData = _wd;
                break;
            }
        }
        if (_w_missionMstData == null) return null;     //そもそも該当しない場合

        //出現するBossの取得
        NPCAIParameter _w_bossData = null;
        // Same precedence as the unit lookup: gen1 No1 AI first through gen6 No2 AI last, with
        // empty names skipped.
        List<string> _w_bossList = new List<string>();   //Boss出撃データ格納用(一体目)
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen1EnemyNo1AI)) _w_bossList.Add(_w_missionMstData.m_gen1EnemyNo1AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen1EnemyNo2AI)) _w_bossList.Add(_w_missionMstData.m_gen1EnemyNo2AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen2EnemyNo1AI)) _w_bossList.Add(_w_missionMstData.m_gen2EnemyNo1AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen2EnemyNo2AI)) _w_bossList.Add(_w_missionMstData.m_gen2EnemyNo2AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen3EnemyNo1AI)) _w_bossList.Add(_w_missionMstData.m_gen3EnemyNo1AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen3EnemyNo2AI)) _w_bossList.Add(_w_missionMstData.m_gen3EnemyNo2AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen4EnemyNo1AI)) _w_bossList.Add(_w_missionMstData.m_gen4EnemyNo1AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen4EnemyNo2AI)) _w_bossList.Add(_w_missionMstData.m_gen4EnemyNo2AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen5EnemyNo1AI)) _w_bossList.Add(_w_missionMstData.m_gen5EnemyNo1AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen5EnemyNo2AI)) _w_bossList.Add(_w_missionMstData.m_gen5EnemyNo2AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen6EnemyNo1AI)) _w_bossList.Add(_w_missionMstData.m_gen6EnemyNo1AI);
        if (!string.IsNullOrEmpty(_w_missionMstData.m_gen6EnemyNo2AI)) _w_bossList.Add(_w_missionMstData.m_gen6EnemyNo2AI);

        foreach (var wk in _w_bossList)
        {
            //機体データ
            for (var i = 0; i < CsvbManager.NPCAIParam.Length; ++i)
            {
                if (string.Compare(CsvbManager.NPCAIParam[i].m_name, wk) == 0)
                {
                    _w_bossData = CsvbManager.NPCAIParam[i];
                    break;
                }
            }
            // The first AI name that resolves ends the search.
            if (_w_bossData != null) break;
        }
        return _w_bossData;
    }
    #endregion

    #region effectivenessData補正値情報

    /// <summary>
    /// ミッションクリア条件取得
    /// </summary>
    public static QuestData.MissionClearCondition GetMissionClearCondition()
    {
        // ミッションベース情報からミッションクリア条件を取る
        if (m_missionBase != null && 0 < m_missionBase.clear_type) return (QuestData.MissionClearCondition)m_missionBase.clear_type;

        //時限系ミッションはPhotonStageManagerにクリア条件がある

        //取得できない場合は以下処理
        if (PhotonStageManager.Ref != null)
        {
            // Reached when m_missionBase is null or its clear_type is 0 or negative. The stage
            // manager's quest data then supplies the condition.
            return (QuestData.MissionClearCondition)PhotonStageManager.Ref.m_questData.m_clearCondition;
        }
        else
        {
            Debug.LogError("不正なクエストクリア条件です ");
        }

        // Without mission base data or a stage manager, the error is logged and DestroyAll is
        // returned as the default.
        return QuestData.MissionClearCondition.DestroyAll;
    }

    /// <summary>
    /// ミッションクリア条件パラメータ取得
    /// </summary>
    public static int GetMissionClearConditionParam()
    {
        // ミッションベース情報からミッションクリア条件を取る
        if (m_missionBase != null) return m_missionBase.clear_volume;

        //時限系ミッションはPhotonStageManagerにクリア条件がある

        //取得できない場合は以下処理
        if (PhotonStageManager.Ref != null)
        {
            // Unlike GetMissionClearCondition, a non-null m_missionBase returns clear_volume even
            // when it is 0, so the stage manager is consulted only when m_missionBase is null.
            return PhotonStageManager.Ref.m_questData.m_clearConditionParam;
        }
        else
        {
            Debug.LogError("不正なクエストクリア条件です ");
        }

        // Default parameter of 1 when neither source is available.
        return 1;
    }

    /// <summary>
    /// マルチミッションか
    /// </summary>
    public static bool isMultiMission()
    {
        // Multi-mission status depends only on whether m_multiPlayInfo has been set.
        return (m_multiPlayInfo == null) ? false : true;
    }

    /// <summary>
    /// マルチプレイのデータがあるか
    /// </summary>
    public static bool CheckMultiPlay()
    {
        if (!isMultiMission()) return false;
        // Photon offline mode counts as not multiplayer, even when multiplay info exists.
        if (PhotonNetwork.offlineMode) return false;
        return true;
    }

    /// <summary>
    /// EXミッションのパラメータを設定
    /// </summary>
    public static void SetExMissionParameter(string[] unityCall)
    {
        // Expects alternating key/value slots: the tag at index 1 and values at indices 3, 5 and
        // 7, which become userId, exMissionId and count in that order.
        int _w_index = 1;
        // On any other tag the method returns and leaves the previous m_exMissionParam unchanged.
        if (unityCall[_w_index] != "exMissionAttack") return;
        _w_index += 2;

        // The new object is assigned before parsing. If int.Parse throws on a non-numeric slot, or
        // the array is too short, the partly filled object stays assigned.
        m_exMissionParam = new ExMissionParameter();
        m_exMissionParam.m_userId = int.Parse(unityCall[_w_index]);
        _w_index += 2;
        m_exMissionParam.m_exMissionId = int.Parse(unityCall[_w_index]);
        _w_index += 2;
        m_exMissionParam.m_count = int.Parse(unityCall[_w_index]);
    }

    /// <summary>
    /// 補正値情報があるか
    /// </summary>
    public static bool IsExistEffectivenessData(int mst_id, bool is_ms)
    {
        s_effectiveness_value_data[] _w_data = GetEffectivenessData(mst_id, is_ms);
        // Both null (no data or no matching entry) and an empty filtered array count as no data.
        return _w_data != null && _w_data.Length > 0;
    }

    /// <summary>
    /// 補正値情報取得
    /// </summary>
    public static s_effectiveness_value_data[] GetEffectivenessData(int mst_id, bool is_ms)
    {
        // Returns null until ConnectLoadEffectivenessData has stored a successful response.
        if (m_effectivenessData == null) return null;

        // is_ms selects common_type 10, otherwise 11. Only the first entry matching both mst_id
        // and that type is used.
        int _w_commonType = is_ms ? 10 : 11;
        foreach (s_effectiveness_data _wd in m_effectivenessData.effectiveness_data_array)
        {
            if (mst_id == _wd.mst_id && _wd.common_type == _w_commonType)
            {
                // The filtered array may be empty when no value is currently in its period or no
                // target mission is released.
                return GetEffectivenessDataArray(_wd);
            }
        }
        return null;
    }

    /// <summary>
    /// 期間内かつ対象ミッションが解放済の補正値のみ取得
    /// </summary>
    private static s_effectiveness_value_data[] GetEffectivenessDataArray(s_effectiveness_data data)
    {
        // Each value is kept only if the local time falls in the half-open window [start_date,
        // end_date) and at least one target mission is released.
        DateTime _w_now = DateTime.Now;
        List<s_effectiveness_value_data> _w_list = new List<s_effectiveness_value_data>();

        foreach (s_effectiveness_value_data _wd in data.effectiveness_value)
        {
            // Entries whose start is still in the future are skipped. The start instant itself
            // counts as inside.
            if (_w_now < GssSiteServer.GetDateTimeFromServerDateString(_wd.start_date)) continue;
            // The end instant counts as expired.
            if (_w_now >= GssSiteServer.GetDateTimeFromServerDateString(_wd.end_date)) continue;

            bool _w_released = false;
            // A mission counts as released when its save data exists and mission_status is above
            // 0. An empty target list therefore drops the entry.
            foreach (int missionId in _wd.target_mission_ids)
            {
                s_mission_save_data _w_mission = GetSaveDataMission(missionId);
                if (_w_mission != null && _w_mission.mission_status > 0)
                {
                    _w_released = true;
                    break;
                }
            }
            if (_w_released) _w_list.Add(_wd);
        }
        return _w_list.ToArray();
    }

    /// <summary>
    /// 補正値情報をサーバーから取得
    /// </summary>
    public static void ConnectLoadEffectivenessData(EventDelegate.Callback success, EventDelegate.Callback nextTask)
    {
        // The request is sent with no fields set; the response holds all correction data.
        get_effectiveness_data_Q transmitData = new get_effectiveness_data_Q();

        GssSiteServer.Connect<get_effectiveness_data_R>(transmitData,
            new GssSiteServer.OnResponseFunc((GssProtocolBase cR) =>
            {
                GameConnectError _wError = cR._error;
                if (_wError == GameConnectError.NONE)
                {
                    // The response is stored only when no error is reported, so a failed call
                    // keeps the previously loaded data.
                    m_effectivenessData = (get_effectiveness_data_R)cR;
                    if (success != null) { success(); }
                }

                // nextTask runs after both success and error, so a caller's flow continues either
                // way; success runs only on a clean response.
                if (nextTask != null) { nextTask(); }
                return;
            }));
    }

    #endregion

    #region ガシャ結果

    /// <summary>
    /// ガシャ結果を設定
    /// </summary>
    public static void SetGashaResult(string[] unityCall)
    {
        // Tag at index 0, then values at even indices: gashaId (2), type (4), item count N (6), N
        // triples of type/id/num, a next flag, an optional next triple, an addition count with its
        // triples, and finally the URL. With N=1, flag false and addition 0, the item occupies
        // 8/10/12, the flag 14, the addition count 16 and the URL 18.
        int _w_index = 0;
        if (unityCall[_w_index] != "gashaResult") return;
        _w_index += 2;

        GashaResult _w_result = new GashaResult();
        _w_result.m_gashaId = int.Parse(unityCall[_w_index]);
        _w_index += 2;
        // Enum.Parse accepts either a GashaType member name or its numeric value as text.
        _w_result.m_gashaType = (GashaType)Enum.Parse(typeof(GashaType), unityCall[_w_index]);
        _w_index += 2;
        _w_result.m_gashaDataNum = int.Parse(unityCall[_w_index]);
        _w_index += 2;

        // N=0 gives an empty array and skips the loop. A negative N makes the array allocation
        // throw OverflowException.
        _w_result.m_items = new GashaResultItem[_w_result.m_gashaDataNum];
        for (int i = 0; i < _w_result.m_gashaDataNum; ++i)
        {
            _w_result.m_items[i] = new GashaResultItem();
            _w_result.m_items[i].m_type = (ItemType)int.Parse(unityCall[_w_index]);
            _w_index += 2;
            _w_result.m_items[i].m_id = int.Parse(unityCall[_w_index]);
            _w_index += 2;
            _w_result.m_items[i].m_num = int.Parse(unityCall[_w_index]);
            _w_index += 2;
        }

        // bool.Parse accepts "True"/"False" in any letter case; other text throws FormatException.
        _w_result.m_nextFlag = bool.Parse(unityCall[_w_index]);
        _w_index += 2;
        // The next triple is read only when the flag is true, so every later index shifts by six
        // slots in that case.
        if (_w_result.m_nextFlag)
        {
            _w_result.m_nextType = (ItemType)int.Parse(unityCall[_w_index]);
            _w_index += 2;
            _w_result.m_nextId = int.Parse(unityCall[_w_index]);
            _w_index += 2;
            _w_result.m_nextNum = int.Parse(unityCall[_w_index]);
            _w_index += 2;
        }

        _w_result.m_addition_num = int.Parse(unityCall[_w_index]);
        _w_index += 2;
        // When the count is 0 or negative, m_additionItems is not assigned here and no slots are
        // consumed.
        if (_w_result.m_addition_num > 0)
        {
            _w_result.m_additionItems = new GashaResultItem[_w_result.m_addition_num];
            for (int i = 0; i < _w_result.m_addition_num; ++i)
            {
                GashaResultItem _w_item = new GashaResultItem();
                _w_result.m_additionItems[i] = _w_item;
                _w_item.m_type = (ItemType)int.Parse(unityCall[_w_index]);
                _w_index += 2;
                _w_item.m_id = int.Parse(unityCall[_w_index]);
                _w_index += 2;
                _w_item.m_num = int.Parse(unityCall[_w_index]);
                _w_index += 2;
            }
        }

        _w_result.m_url = WWW.UnEscapeURL(unityCall[_w_index]);

        // The result is published only after every slot has parsed, so an exception leaves the
        // previous m_gashaResult in place.
        m_gashaResult = _w_result;
    }

    #endregion

    #region 初期化

    /// <summary>
    /// 初期化
    /// </summary>
    public static void Init()
    {
        // Load runs first, and the assignments after it reset session-only fields to their start
        // values.
        Load();

        m_resourceVersion = "000000";
        m_photonNetworkServerURL = string.Empty;
        m_forceDebugUserId = 0;
        m_forceDebugUserAuthKey = string.Empty;
        m_needInputInvite = false;
        m_myPageCounter = 0;
        m_spLoginBonus = 0;
        m_loginBonus = 0;
        m_beforeSceneNo = SceneNo.MyPage;
        m_titleAgain = false;
        m_registeredUsers = false;
        m_haroDownLoad = false;
        m_pauseMenuOff = false;
        m_missionZeroClear = false;
        m_photonCloudMode = false;
        m_billingErrorMode = false;
        m_enableFreeBurst = false;
        m_releaseMissionIds = null;
        m_invitationIncomp = true;
        m_haroNadeNadeGamePlay = false;
        m_nouseDBTeam = false;
        m_battleCount = 0;
        m_achievementTipsEnable = false;
        m_achievementTipsData = null;

        m_enablePlayersNoDamage = -1;
        m_enableEnemysNoDamage = -1;
        m_enableAttackPlayers = true;
        m_enableMoveEnemys = true;
        m_enableAttackEnemys = true;
        m_enableMovePatners = true;
        m_enableAttackPatners = true;
        m_dispAttackButton = false;
        m_dispPlayButton = true;
        m_keepAiming = true;
        m_cameraCentering = true;
        m_isPadFixed = false;

        m_battleTeamLeaderID = 0;
        // The user data is replaced with a fresh empty object before RecoveryTeamBuffer and
        // SoundSetting run.
        m_userData = new s_player_save_data();

        RecoveryTeamBuffer();

        m_badgeData = null;
        m_gashaData = null;

        SoundSetting();
    }

    /// <summary>
    /// CSVB読込後の初期化
    /// </summary>
    public static void InitAfterCSVB()
    {
        // Sets fixed MSM ids 4, 47 and 254 for the leader and two wings, and enables both wings.
        // The leader's m_enable is left untouched.
        BattleMember(TeamMember.Leader).m_msmId = 4;
        BattleMember(TeamMember.Wing1).m_enable = true;
        BattleMember(TeamMember.Wing1).m_msmId = 47;
        BattleMember(TeamMember.Wing2).m_enable = true;
        BattleMember(TeamMember.Wing2).m_msmId = 254;
    }

    #endregion

    #region GET/POST

    /// <summary>
    /// 成長曲線の計算
    /// </summary>
    public static int GrowthCurveCalculation(int initialValue, int maxValue, int coefficient, int lv, int maxLv)
    {
        // Computes (max − init) × (lv − 1) × (c·(lv − 1)/((maxLv − 1)·10) + (1 − c/10)) / (maxLv −
        // 1) + init. With c=0 the curve is linear; with c=10 it grows with the square of the
        // level. It gives init at lv 1 and max at maxLv. For example, init 100, max 200, c 0, lv
        // 50, maxLv 100 gives 100 + 4900/99 ≈ 149.49, which rounds to 149.
        float _w_value = ((float)maxValue - (float)initialValue) * (lv - 1f)
            * (coefficient * (lv - 1f) / ((maxLv - 1f) * 10f) + (1f - coefficient / 10f)) / (maxLv - 1f) + initialValue;

        // NaN arises, for example, when lv and maxLv are both 1 (0/0); it maps to 0.
        if (double.IsNaN(_w_value)) return 0;

        // Mathf.RoundToInt returns the even integer when the fraction is exactly .5.
        return Mathf.RoundToInt(_w_value);
    }

    /// <summary>
    /// 限界突破後の成長曲線の計算
    /// </summary>
    public static int GrowthCurveCalculationOverLimit(int maxValue, int olMaxValue, int coefficient, int lv, int maxLv, int olMaxLv)
    {
        // The same curve as GrowthCurveCalculation, shifted so that maxLv acts as level 1 and
        // olMaxLv as the top. For example, maxValue 200, olMaxValue 260, c 0, maxLv 100, olMaxLv
        // 110 and lv 105 gives 60×5/10 + 200 = 230.
        float _w_lvRange = (float)olMaxLv - (float)maxLv;
        float _w_lvStep = (float)lv - (float)maxLv;
        float _w_value = ((float)olMaxValue - (float)maxValue) * _w_lvStep
            * (coefficient * _w_lvStep / (_w_lvRange * 10f) + (1f - coefficient / 10f)) / _w_lvRange + maxValue;

        if (double.IsNaN(_w_value)) return 0;

        return Mathf.RoundToInt(_w_value);
    }

    /// <summary>
    /// MSのパラメータ計算
    /// </summary>
    public static int GrowthCurveCalculationTotal(string type, int lv, s_ms_base_param base_param)
    {
        // Picks the first index i with level[i] ≥ lv, which assumes ascending levels. At i 0 the
        // normal curve runs from hp[0] to hp[1] up to level[0]. At higher i the over-limit curve
        // runs from value[i] to value[i+1] between level[0] and level[i]. So each stat array needs
        // one more entry than level, and an lv above every level returns 0.
        for (int i = 0; i < base_param.level.Length; ++i)
        {
            if (base_param.level[i] < lv) continue;

            if (i == 0)
            {
                switch (type)
                {
                    case "HP":
                    case "Hp":
                    case "hp":
                        return GrowthCurveCalculation(base_param.hp[i], base_param.hp[i + 1], base_param.growth[0], lv, base_param.level[0]);
                    case "ATK":
                    case "Atk":
                    case "atk":
                        return GrowthCurveCalculation(base_param.atk[i], base_param.atk[i + 1], base_param.growth[0], lv, base_param.level[0]);
                    case "DEF":
                    case "Def":
                    case "def":
                        return GrowthCurveCalculation(base_param.def[i], base_param.def[i + 1], base_param.growth[0], lv, base_param.level[0]);
                }
            }
            else
            {
                switch (type)
                {
                    case "HP":
                    case "Hp":
                    case "hp":
                        return GrowthCurveCalculationOverLimit(base_param.hp[i], base_param.hp[i + 1], base_param.growth[1], lv, base_param.level[0], base_param.level[i]);
                    case "ATK":
                    case "Atk":
                    case "atk":
                        return GrowthCurveCalculationOverLimit(base_param.atk[i], base_param.atk[i + 1], base_param.growth[1], lv, base_param.level[0], base_param.level[i]);
                    case "DEF":
                    case "Def":
                    case "def":
                        return GrowthCurveCalculationOverLimit(base_param.def[i], base_param.def[i + 1], base_param.growth[1], lv, base_param.level[0], base_param.level[i]);
                }
            }
            // An unrecognised type name ends the search at the first qualifying index, so the
            // result is 0.
            break;
        }
        return 0;
    }

    /// <summary>
    /// パイロットのパラメータ計算
    /// </summary>
    public static int GrowthCurveCalculationTotal(string type, int lv, s_pilot_base_param base_param)
    {
        // Same index selection as the MS overload, using s_atk_up, m_atk_up, l_atk_up or x_atk_up.
        // Here an unknown type continues the loop instead of breaking, but still ends in 0.
        for (int i = 0; i < base_param.level.Length; ++i)
        {
            if (base_param.level[i] < lv) continue;

            switch (type)
            {
                case "ATK_S":
                case "Atk_s":
                case "atk_s":
                    if (i == 0) return GrowthCurveCalculation(base_param.s_atk_up[i], base_param.s_atk_up[i + 1], base_param.growth[0], lv, base_param.level[0]);
                    return GrowthCurveCalculationOverLimit(base_param.s_atk_up[i], base_param.s_atk_up[i + 1], base_param.growth[1], lv, base_param.level[0], base_param.level[i]);
                case "ATK_M":
                case "Atk_m":
                case "atk_m":
                    if (i == 0) return GrowthCurveCalculation(base_param.m_atk_up[i], base_param.m_atk_up[i + 1], base_param.growth[0], lv, base_param.level[0]);
                    return GrowthCurveCalculationOverLimit(base_param.m_atk_up[i], base_param.m_atk_up[i + 1], base_param.growth[1], lv, base_param.level[0], base_param.level[i]);
                case "ATK_L":
                case "Atk_l":
                case "atk_l":
                    if (i == 0) return GrowthCurveCalculation(base_param.l_atk_up[i], base_param.l_atk_up[i + 1], base_param.growth[0], lv, base_param.level[0]);
                    return GrowthCurveCalculationOverLimit(base_param.l_atk_up[i], base_param.l_atk_up[i + 1], base_param.growth[1], lv, base_param.level[0], base_param.level[i]);
                case "ATK_X":
                case "Atk_x":
                case "atk_x":
                    if (i == 0) return GrowthCurveCalculation(base_param.x_atk_up[i], base_param.x_atk_up[i + 1], base_param.growth[0], lv, base_param.level[0]);
                    return GrowthCurveCalculationOverLimit(base_param.x_atk_up[i], base_param.x_atk_up[i + 1], base_param.growth[1], lv, base_param.level[0], base_param.level[i]);
            }
        }
        return 0;
    }

    /// <summary>
    /// MSレベルより獲得できるExpの計算
    /// </summary>
    public static int NeedExpCalculation(int lv, int rarity, int typeID)
    {
        // Uses a fixed top level of 100 with the growth-curve shape, from 0 up to final_exp, with
        // the coefficient taken from server data. For example, final_exp 9900, factor 0 and lv 50
        // gives 9900×49/99 = 4900. An unknown typeID throws KeyNotFoundException, and rarity must
        // be a valid ExpTable index.
        int i_maxlv = 100;
        ExpTable _w_expData = CsvbManager.ExpTable[rarity];
        int NeedExp = m_expTypeBaseParamDict[typeID].final_exp;


        double i_growthFactor = StorageData.GetGrowthFactor();

        // 下限値 ＋ （上限値 ―下限値） × 成長係数（レベル１の場合、成長係数をかけない）
        double OutExp = NeedExp * (lv-1) * (i_growthFactor * (lv - 1) / ((i_maxlv - 1) * 10) + (1 - i_growthFactor / 10)) / (i_maxlv - 1);

        //小数点以下切り捨て
        OutExp = Math.Floor(OutExp);

        int outExp = (int)OutExp;
        return outExp;

    }

    /// <summary>
    /// サーバーのデータで補正係数を返す
    /// </summary>
    public static double GetGrowthFactor()
    {
        // double.Parse uses the current culture's number format. A missing key throws
        // KeyNotFoundException.
        string str = m_defineValueBaseParamDict["BUILD_UP_GROWTH"].value;
        return double.Parse(str);
    }

    /// <summary>
    /// サーバーのデータで資金獲得の基礎になる基金率見るやつ①
    /// </summary>
    public static int GetBuildUp_BaseValue()
    {
        // Base amount per level, used by GetEnhancedFunds.
        string str = m_defineValueBaseParamDict["BUILD_UP_BASE_VALUE"].value;
        return int.Parse(str);
    }

    /// <summary>
    /// サーバーのデータで資金獲得の基礎になる基金率見るやつ②
    /// </summary>
    public static int GetBuildUp_BaseValueADD()
    {
        // GetEnhancedFunds computes (level × base + add) × num. For example, level 3, base 100,
        // add 50 and num 2 gives (300 + 50) × 2 = 700.
        string str = m_defineValueBaseParamDict["BUILD_UP_BASE_VALUE_ADD"].value;
        return int.Parse(str);
    }

    /// <summary>
    /// 強化時の資金量計算
    /// </summary>
    public static int GetEnhancedFunds(int level, int num)
    {
        //最終強化レベル * 基準資金量 * 消費したエナジー量
        return (level* GetBuildUp_BaseValue() + GetBuildUp_BaseValueADD()) * num;
    }

    /// <summary>
    /// エネルギーコアを使って強化した時にもらえる経験値
    /// </summary>
    public static int EnhanceExp(int typeID, int lv, int rarityID)
    {
        // Experience is base + (lv − 1) × base / 2, rounded half to even. For example, base 100 at
        // lv 4 gives 250, and base 103 at lv 2 gives 154.5, which rounds to 154.
        int i_base = m_materialTypeBaseParamDict[typeID].base_exp;
        float OutExp = (float)i_base + (float)(lv - 1) * (float)i_base / 2f;
        int i_out = Mathf.RoundToInt(OutExp);        //四捨五入
        return i_out;
    }

    /// <summary>
    /// ★4以降のレア度か
    /// </summary>
    public static bool RarityCheck(int rarityID)
    {
        // True only for the inclusive ranges 3–14, 17–28 and 31–42. Gaps such as 15–16 and 29–30,
        // values below 3 and values above 42 return false.
        if(rarityID >= 3 && rarityID <= 14)
        {
            return true;
        }
        if (rarityID >= 17 && rarityID <= 28)
        {
            return true;
        }
        if (rarityID >= 31 && rarityID <= 42)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ★5以降一律のアレだけ
    /// </summary>
    public static bool SR_RarityCheck(int rarityID)
    {
        // Any rarityID of 6 or more returns true, with no upper bound.
        if (rarityID >= 6)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns -1 when no saved MS matches ids. Otherwise it resolves the master id and passes it
    /// to the int overload.
    /// </summary>
    public static int GetMSSize(string ids)
    {
        s_ms_save_data _w_saveData = GetSaveDataMsm(ids);

        if (_w_saveData == null) return -1;

        int wkmsmID = GetSaveDataMsm(ids).ms_mst_id;

        return GetMSSize(wkmsmID);
    }

    /// <summary>
    /// Chains master id → prefab name (GetMsmName) → unit table row (GetUnitCsvbNo) → m_size of
    /// that UnitParam row.
    /// </summary>
    public static int GetMSSize(int mst_id)
    {
        //msナンバー
        string _w_prefabName = StorageData.GetMsmName(mst_id);

        //機体のデータの行数
        int wkunitNo = CsvbManager.GetUnitCsvbNo(_w_prefabName);

        //機体のサイズを取得
        return CsvbManager.UnitParam[wkunitNo].m_size;
    }

    #endregion

    #region パイロット定型文

    /// <summary>
    /// 出撃メッセージ取得
    /// </summary>
    public static string PilotSortieWord(int mstid)
    {
        // Returns an empty string when no pilot parameter exists for mstid.
        PilotParameter i_PilotParameter = CsvbManager.GetPilotParameter(mstid);
        if (i_PilotParameter != null)
        {
            return i_PilotParameter.m_sortieword;
        }
        return string.Empty;
    }

    /// <summary>
    /// SPメッセージ取得
    /// </summary>
    public static string PilotSPWord(int mstid)
    {
        // Same fallback as PilotSortieWord, but returns the SP line.
        PilotParameter i_PilotParameter = CsvbManager.GetPilotParameter(mstid);

        if (i_PilotParameter != null)
        {
            return i_PilotParameter.m_spword;
        }
        return string.Empty;
    }

    #endregion

    #region ニュース

    /// <summary>
    /// 日付形を文字列に変換
    /// yyyyMMddHHmmss -> yyyy/MM/dd
    /// </summary>
    public static string DateTimeParse(string dateStr)
    {
        // ParseExact with a null provider uses the current culture and throws FormatException if
        // the text does not match the 14-digit pattern. Month and day are written without zero
        // padding.
        string format = "yyyyMMddHHmmss";
        System.DateTime datetime = System.DateTime.ParseExact(dateStr, format, null);
        string retStr = datetime.Year.ToString()
            + "/" + datetime.Month.ToString()
            + "/" + datetime.Day.ToString();
        return retStr;
    }

    /// <summary>
    /// 最終更新日時からの経過を文字列に変換
    /// </summary>
    public static string LastTimeCheck(string dateStr)
    {
        string format = "yyyyMMddHHmmss";
        System.DateTime datetime = System.DateTime.ParseExact(dateStr, format, null);
        // A negative span (a future timestamp) also has Days ≤ 0 and takes the hours branch.
        var sub = System.DateTime.Now - datetime;

        if (sub.Days <= 0)
        {
            // Only the hours component (0–23) is shown. For example, 5 hours elapsed shows 5,
            // while 30 hours has Days 1 and takes the days branch instead.
            return string.Format(LanguageManager.getText("{0}時間前"), sub.Hours);
        }
        int Days = sub.Days;
        // Day counts are capped at 9999 for display.
        if (Days > 9999) Days = 9999;

        return string.Format(LanguageManager.getText("{0}日前"), Days);
    }

    #endregion

    #region ヒント

    /// <summary>
    /// ヒントを過去に読んだかをチェック
    /// </summary>
    public static bool HintReadCheck(int hintNo)
    {
        // hintNo / 32 picks the comma-separated element and hintNo % 32 picks the bit within it.
        // For example, hint 37 reads element 1 with mask 2^5 = 32.
        int _w_inNum = hintNo / 32;
        int _w_checkNum = hintNo % 32;

        int _w_checkNum_shift = 0;
        if (_w_checkNum > 0)
        {
            _w_checkNum_shift = (int)(Math.Pow(2, _w_checkNum));
        }
        else
        {
            _w_checkNum_shift = 1;
        }

        // Reading past the element count throws IndexOutOfRangeException. After HintFlagReset
        // there are eight elements, covering hints 0–255.
        string[] _w_stsAry = saveData.m_appData.m_hintReadFlag.Split(',');

        string _w_sts = _w_stsAry[_w_inNum];
        // An empty element is reported to SmartBeat and the log, including the previous element
        // when one exists, and the hint is treated as unread.
        if (string.IsNullOrEmpty(_w_sts))
        {
            SmartBeat.SmartBeat.addExtraData("Error", "HintReadCheck : hintNo=" + hintNo + ", index=" + _w_inNum 
                + (_w_inNum <= 0 ? string.Empty : ", PrevData=" + _w_stsAry[_w_inNum - 1]) + string.Empty);
            Debug.LogError("ヒントエラー: hintNo=" + hintNo + ", index=" + _w_inNum
                + (_w_inNum <= 0 ? string.Empty : ", PrevData=" + _w_stsAry[_w_inNum - 1]) + string.Empty);
            return false;
        }

        // The element is parsed as a decimal integer, and the hint is read if its bit is set.
        if ((int.Parse(_w_sts) & _w_checkNum_shift) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ヒントを閲覧済に変更
    /// </summary>
    public static void EnableHintReadFlag(int hintNo)
    {
        // Uses the same element/bit mapping as HintReadCheck. Here an empty element makes
        // int.Parse throw instead of being reported.
        int _w_inNum = hintNo / 32;
        int _w_checkNum = hintNo % 32;

        int _w_checkNum_shift = 0;
        if (_w_checkNum > 0)
        {
            _w_checkNum_shift = (int)(Math.Pow(2, _w_checkNum));
        }
        else
        {
            _w_checkNum_shift = 1;
        }

        string[] _w_stsAry = saveData.m_appData.m_hintReadFlag.Split(',');

        int _w_sts = int.Parse(_w_stsAry[_w_inNum]);

        // OR sets only this hint's bit; the other 31 flags in the element are kept.
        _w_sts = _w_sts | _w_checkNum_shift;        //OR

        _w_stsAry[_w_inNum] = _w_sts.ToString();

        // The rejoin keeps the element count and order, so other hints' indices are unchanged.
        string _w_setStr = string.Empty;

        for (int i = 0; i < _w_stsAry.Length; ++i)
        {
            _w_setStr += _w_stsAry[i];
            if (i < _w_stsAry.Length - 1)
            {
                _w_setStr += ",";
            }
        }

        Debug.Log("setStr:" + _w_setStr);

        saveData.m_appData.m_hintReadFlag = _w_setStr;

        // The change is persisted immediately through SaveApp.
        SaveApp();
    }

    /// <summary>
    /// ヒントを未読に変更
    /// </summary>
    public static void DisableHintReadFlag(int hintNo)
    {
        int _w_inNum = hintNo / 32;
        int _w_checkNum = hintNo % 32;

        int _w_checkNum_shift = 0;
        if (_w_checkNum > 0)
        {
            _w_checkNum_shift = (int)(Math.Pow(2, _w_checkNum));
        }
        else
        {
            _w_checkNum_shift = 1;
        }

        string[] _w_stsAry = saveData.m_appData.m_hintReadFlag.Split(',');

        int _w_sts = int.Parse(_w_stsAry[_w_inNum]);

        // AND with the complement clears only this hint's bit.
        _w_sts = _w_sts & (~_w_checkNum_shift);        //AND

        _w_stsAry[_w_inNum] = _w_sts.ToString();

        string _w_setStr = string.Empty;

        for (int i = 0; i < _w_stsAry.Length; ++i)
        {
            _w_setStr += _w_stsAry[i];
            if (i < _w_stsAry.Length - 1)
            {
                _w_setStr += ",";
            }

        }
        Debug.Log("setStr:" + _w_setStr);

        saveData.m_appData.m_hintReadFlag = _w_setStr;

        SaveApp();
    }

    /// <summary>
    /// ヒント閲覧済フラグを全てリセット
    /// </summary>
    public static void HintFlagReset()
    {
        // Eight zero elements mark all hints 0–255 as unread.
        saveData.m_appData.m_hintReadFlag = "0,0,0,0,0,0,0,0";
        SaveApp();
        Debug.Log("ヒントを全て初期化しました");
    }
    #endregion

    #region チュートリアル

    /// <summary>
    /// Reads and writes the saved app data directly; setting it does not call SaveApp.
    /// </summary>
    public static int tutorialFlag
    {
        get { return saveData.m_appData.m_tutorialFlag; }
        set { saveData.m_appData.m_tutorialFlag = value; }
    }

    /// <summary>
    /// Sends the current tutorialFlag. callbackSuccess runs only when there is no error and result
    /// is 1. Every other outcome, including result 1 with a null callbackSuccess, falls through to
    /// callbackFailure.
    /// </summary>
    public static void ConnectTutorialUpdate(EventDelegate.Callback callbackSuccess, EventDelegate.Callback callbackFailure)
    {
        update_tutorial_process_Q transmitData = new update_tutorial_process_Q();
        transmitData.number = tutorialFlag;

        GssSiteServer.ConnectWithTicket<update_tutorial_process_R>(transmitData,
            new GssSiteServer.OnResponseFunc((GssProtocolBase cR) =>
            {
                GameConnectError _wError = cR._error;
                if (_wError != GameConnectError.NONE)
                {
                    //ゲーム側エラー
                }
                else
                {
                    update_tutorial_process_R _w_responseDataRef = (update_tutorial_process_R)cR;
                    if (_w_responseDataRef.result == 1 && callbackSuccess != null)
                    {
                        //更新成功
                        callbackSuccess();
                        return;
                    }
                }

                if (callbackFailure != null) { callbackFailure(); }
                return;
            }));
    }

    /// <summary>
    /// The local flag is updated before the request, so it stays changed even if the server call
    /// fails. Success is ignored and only connectFailed is reported.
    /// </summary>
    public static void sendTutorialFlg(int TutorialId, EventDelegate.Callback connectFailed)
    {
        tutorialFlag = TutorialId;
        ConnectTutorialUpdate(
             delegate ()
             {
             },
             connectFailed
         );
    }
    #endregion

    #region 歴戦ミッション入った場合のやつ

    /// <summary>
    /// 歴戦モードを開始
    /// </summary>
    public static void GoMissionZero()
    {
        // Clears team, item, rental and mission-base selections before the scene change.
        // m_sortieMissionId uses the same 10020000 that CheckMissionZero compares against.
        saveData.m_appData.m_battleTeamId = 0;
        m_sortieMissionId = 10020000;
        SortieItemId = 0;
        m_rentalUnitInfo = null;
        m_missionBase = null;
        
        ScreenSwitch.GotoSceneSwitchAndFadeout(SceneNo.OfflineAction, false);
    }

    /// <summary>
    /// ミッションゼロ実行中かどうかチェック
    /// </summary>
    public static bool CheckMissionZero()
    {
        // True only when the stage manager and its quest data both exist and the quest number is
        // 10020000.
        if (PhotonStageManager.Ref != null)
        {
            if (PhotonStageManager.Ref.m_questData != null)
            {
                if (PhotonStageManager.Ref.m_questData.m_no == 10020000)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// ミッションゼロの時のMSMID取得
    /// </summary>
    public static int GetMsmIdMissionZero(int memberIndex)
    {
        // Index 0 maps to 200302 and index 1 to 200308; index 2 and any other index give 0.
        int _w_msm_id = 0;

        //0:リーダー1:ウイング１2:ウイング２
        switch (memberIndex)
        {
            case 0:
                _w_msm_id = 200302;
                break;
            case 1:
                _w_msm_id = 200308;
                break;

            case 2:
                _w_msm_id = 0;
                break;
        }

        return _w_msm_id;
    }
    /// <summary>
    /// ミッションゼロの時のパイロットID取得
    /// </summary>
    public static int GetPilotIdMissionZero(int memberIndex)
    {
        // Index 0 maps to 103, indexes 1 and 2 to 0, and any other index keeps -1.
        int _w_pilot_id = -1;

        //0:リーダー1:ウイング１2:ウイング２
        switch (memberIndex)
        {
            case 0:
                _w_pilot_id = 103;
                break;
            case 1:
                _w_pilot_id = 0;
                break;

            case 2:
                _w_pilot_id = 0;
                break;
        }

        return _w_pilot_id;
    }
    #endregion
}
