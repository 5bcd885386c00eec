/*
 * Keeps the client-side state for custom parts and works out what the UI and stats code needs from
 * it. Custom-part master data, shop (dock) entries and callbacks live in static fields that both
 * server responses and snapshot diffs update. The shop array and its parallel timestamp array are
 * filled by setMasterDataCustomShop, and the remaining development time is measured against them.
 * The custom-part master list in StorageData drives id lookups, equip-slot capacity, creation
 * checks and attack/defence bonus sums. Unit-scale helpers fit a model into given bounds, and a
 * snapshot diff of owned parts tracks which ids are new.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;
using System;
using System.Collections.Generic;

/// <summary>
/// 機体の共通処理まとめ
/// </summary>
public class CustomPartsCommon
{
    //カスタムパーツ.カテゴリー
    public enum EquipmentType {
        AllWay = 0,             //全方位
        MachineGun = 1,         //機関銃
        Shooting = 2,           //射撃
        Bullet = 3,             //実弾
        Beam = 4,               //ビーム
        Wrestle = 5,            //格闘
        Attribute = 6,          //属性
        RarityUp = 7,           //レア度↑
        RarityDown = 8,         //レア度↓
        CostUp = 9,             //コスト↑
        CostDown = 10,          //コスト↓
        Fannel = 11,            //ファンネル
    }
    //--[ms_equip_cp][DBカラム][カスタムパーツ効果値.効果種類] 
    public enum PartsEffect {
        None=0,                 //なし
        Attack,					//攻撃力
        Deffence,				//防御力 
        Hp,						//HP 
        SpaceMoveSpeed,			//宇宙移動速度 
        GroundMoveSpeed,		//地上移動速度 
        StrikersBurstDamage, //ストライカー・バーストゲージ 
        ExBossPartsBreakDamage,	//EXBoss・パーツ破壊ゲージ 
        Sp,						//SP 
        WrestleResistance,		//格闘耐性 
        BulletsResistance,		//機関銃・射撃・実弾耐性 
        BeamResistance,			//ビーム耐性 
        RapidFire,				//速射 
        Penetration,			//貫通 
        ReamHammer,				//リアム・ハンマー 
        RareDrop,				//レアドロップ 
        RareEnemy,				//レアエネミー 
        Fannel,					//ファンネル 
        SingleDamageAttenuation,//1撃あたりのダメージ減衰 
        SPSizeAttackCorrection,	//SPサイズによる攻撃力補正 
        DownShortening,			//ダウン短縮 
        StrengthenDashWrestle,	//強化ダッシュ格闘 
        Tackle,					//タックル 
        Attack_Percentage,                        //攻撃力全体
        Deffence_Percentage,                      //防御力全体
        Hp_Percentage,                            //HP全体
        MAX,
    }

    //--[ms_equip_cp][DBカラム][カスタムパーツ.効果値];
    public enum PartsEffectValNum
    {
        /// <summary>
        /// Used as the index into effect_value_array; only slot 0 (the effect amount) is read by
        /// the bonus calculations here.
        /// </summary>
        EffectVal = 0,	//効果量 
        EffectTime,		//効果時間 
        Dummy1,			//預り枠1 
        Dummy2,			//預り枠1
        Dummy3,			//預り枠1
        /// <summary>
        /// Set to 5, which matches the five slots 0 to 4 declared above it.
        /// </summary>
        Max = 5
    }

    public enum PartsEffectValType
    {
        Add = 0,
        Multiple,
    }
    // local data
    public static int CUSTOM_PERTS_COMMON_TYPE = 13;              //カスタムパーツの共通素材　マスターID
    /// <summary>
    /// Upper bound on slot positions scanned by getCustomPertsVacancyIndex, which checks positions
    /// 0 to 5.
    /// </summary>
    public static int CUSTOM_PERTS_MAX = 6;                       //カスタムパーツの数

    /// <summary>
    /// Shop entries from the server. The array is replaced as a whole by the array overload of
    /// setMasterDataCustomShop, and single entries are replaced by the single-entry overload.
    /// </summary>
    private static GssSiteSystem.GameConnectProt.s_customize_shop_data[] _masterDataCustomShop = null;   //カスタムパーツショップのデータ

    /// <summary>
    /// Read-only view of the shop entries, so writes go through setMasterDataCustomShop, which also
    /// keeps m_connectTime aligned with them.
    /// </summary>
    public static GssSiteSystem.GameConnectProt.s_customize_shop_data[] m_masterDataCustomShop
    {
        get{
            return _masterDataCustomShop;
        }
    }

    /// <summary>
    /// Ids of owned parts that appeared since the previous snapshot. UpdateSaveDataCach appends to
    /// it, isNewCustomParts and isNewCustomPertsID read it, and delateNewFlag removes ids from it.
    /// </summary>
    static List<int> m_newData = new List<int>();                               //新しいカスタムパーツデータ

    /// <summary>
    /// Snapshot of the owned-parts list taken at the last UpdateSaveDataCach call, used to spot ids
    /// that were added later.
    /// </summary>
    private static GssSiteSystem.GameConnectProt.s_custom_parts_save_data[] _saveData;              //カスタムパーツ所有データ

    // callback
    private static EventDelegate.Callback s_callback;
    /// <summary>
    /// This field and s_callback are shared by both server requests in this class. The response
    /// that arrives calls whatever was stored last, so only one request should be in flight at a
    /// time.
    /// </summary>
    private static EventDelegate.Callback s_errorCallback;                      //エラーコールバック

    /// <summary>
    /// カスタムパーツショップ.マスターデータを設定
    /// </summary>
    /// <param name="data"></param>
    public static void setMasterDataCustomShop(GssSiteSystem.GameConnectProt.s_customize_shop_data[] data){
        // One timestamp is taken for all entries, so every development countdown starts from the
        // same moment of receipt.
        DateTime tm = DateTime.Now;
        _masterDataCustomShop = data;
        // A new timestamp array is built with the same length as the shop array, so index i in one
        // always matches index i in the other. It must exist before getDevelopmentTime or the
        // single-entry overload is called.
        m_connectTime = new DateTime[data.Length];

        //タイムアウトを検知
        for (int i = 0; i < m_connectTime.Length; i++) {
            m_connectTime[i] = tm;
        }
    }
    /// <summary>
    /// カスタムパーツショップ.マスターデータを更新
    /// </summary>
    /// <param name="data"></param>
    public static void setMasterDataCustomShop(GssSiteSystem.GameConnectProt.s_customize_shop_data data) {
        DateTime tm = DateTime.Now;
        int index = -1;
        // Matches by number rather than by position. This overload needs the array overload to
        // have run first, because it reads _masterDataCustomShop.Length.
        for (int i = 0; i < _masterDataCustomShop.Length; i++) {
            if (data.number == _masterDataCustomShop[i].number){
                index = i;
                break;
            }
        }
        // An entry whose number is not already present is dropped silently rather than appended.
        if (index>=0){
            _masterDataCustomShop[index] = data;
            // Only the replaced entry has its clock reset, so its end_sec is counted from now
            // while the other entries keep their earlier timestamps.
            m_connectTime[index] = tm;
        }
    }

    /// <summary>
    /// カスタムショップのデータ.サーバーから
    /// </summary>
    public static void LoadCustomizeShopDataFormServer(EventDelegate.Callback callback, EventDelegate.Callback error)
    {
        // The callbacks are kept in static fields until the response arrives. The response handler
        // clears them once one of them has run.
        s_callback = callback;
        s_errorCallback = error;
        get_customize_shop_data_Q cQ = new get_customize_shop_data_Q();
        GssSiteServer.Connect(cQ, get_all_customize_shop_data_Response);
    }

    /// <summary>
    /// リスポンスカスタムパーツ.マスターデータ.
    /// </summary>
    /// <param name="s"></param>
    private static void get_all_customize_shop_data_Response(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        GssSiteSystem.GameConnectProt.get_customize_shop_data_R bR;

        GssSiteSystem.GameConnect.GssProtocolBase c = cR;
        var error = c._error;
        // A transport error goes to the error callback. Both callbacks are cleared only when an
        // error callback was registered.
        if (error != GssSiteSystem.GameConnectError.NONE)
        {
            Debug.LogError("Load Customize Shop Data !");
            if (s_errorCallback != null) {
                s_errorCallback();
                s_callback = null;
                s_errorCallback = null;
            }
            return;
        }
        
        // The cast is done only after the error check, because a failed request is not assumed to
        // carry this response type.
        bR = (GssSiteSystem.GameConnectProt.get_customize_shop_data_R)cR;
        // When the result is not 1, the error callback fires as it does for a transport error.
        if (bR.result == 1)
        {
            // On success the array overload replaces all shop entries and restarts every timer.
            setMasterDataCustomShop(bR.customize_shop_data);                       //カスタムパーツ
            if (s_callback != null) { s_callback(); s_callback = null; s_errorCallback = null; }
        }
        else
        {
            Debug.LogError("Load Customize Shop Data !");
            if (s_errorCallback != null) { s_errorCallback(); s_callback = null; s_errorCallback = null; }
        }
    }

    /// <summary>
    /// 機体に装備デバフいるカスタムパーツを返却する
    /// </summary>
    /// <param name="ms"></param>
    /// <returns></returns>
    public static GssSiteSystem.GameConnectProt.s_custom_parts_base_param[] getEquipmentCustomParts(GssSiteSystem.GameConnectProt.s_ms_save_data ms){
        //機体セーブデータから、装備しているカスタムパーツマスターデータを返す
        if (ms.equip_cp_ids == null){
            // An empty array rather than null, so callers can loop over the result without a null
            // check.
            return new GssSiteSystem.GameConnectProt.s_custom_parts_base_param[0];
        }
        List<GssSiteSystem.GameConnectProt.s_custom_parts_base_param> cp = new List<GssSiteSystem.GameConnectProt.s_custom_parts_base_param>();
        for (int i = 0; i < ms.equip_cp_ids.Length; i++) {
            // The result has one element per slot in equip_cp_ids. An empty slot (id 0) or an id
            // missing from the master list gives null, which is why the stat methods skip null
            // entries.
            cp.Add(CustomPartsCommon.GetCustomPertsToID(ms.equip_cp_ids[i]));
        }
        return cp.ToArray();
    }

    /// <summary>
    /// カスタムショップ開発時間チェック
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static float getDevelopmentTime(int index){
        // Only status 1 has a countdown. Any other status reports zero seconds left.
        if (m_masterDataCustomShop[index].status != 1){
            return 0f;
        }
        DateTime d = DateTime.Now;
        // Remaining time is end_sec minus the seconds since the entry was received, clamped at
        // zero. For example, with end_sec 3600 and 600 seconds elapsed, the result is 3000.
        return Mathf.Max(0f, (float)((float)m_masterDataCustomShop[index].end_sec - (d - m_connectTime[index]).TotalSeconds));
    }
        
    /// <summary>
    /// カスタムパーツが、機体に装備できるかを、チェックする
    /// 　装備品がフィルタリングされていたり、レアリティ、所属している部隊に一致しているかを確認する
    ///   マスターID  0:指定なし 
    ///   系統  0:指定なし 
    ///   兵器  0:指定なし 
    ///   部隊  0:指定なし 
    ///   レアリティ 0:指定なし 
    /// </summary>
    /// <param name="cp"></param>
    /// <param name="mstID"></param>
    /// <returns></returns>
    public static bool isEquipmentCustomParts(GssSiteSystem.GameConnectProt.s_custom_parts_base_param cp, int mstID){
        // The unit's master row is looked up once and reused for all four category checks below.
        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(mstID);

        //系統
        bool flag = (cp.target_series_num > 0);
        for (int i = 0; i < cp.target_series_array.Length; i++) {
            if (ms.work == cp.target_series_array[i]){
                flag = false;
            }
        }
        // For example, with target_series_num 2, a target array of {3,4} and a unit work value of
        // 5, nothing matches and the check fails here with "series error".
        if (flag){
            Debug.LogError("series error");
            return false;
        }
        //兵器
        flag = (cp.target_battle_type_num > 0);
        for (int i = 0; i < cp.target_battle_type_array.Length; i++) {
            if (ms.battle_type == cp.target_battle_type_array[i]) {
                flag = false;
            }
        }
        if (flag) {
            Debug.LogError("battle type error");
            return false;
        }
        //部隊
        flag = (cp.target_group_num > 0);
        // Any of the unit's group ids may match any target group. Once a match clears the flag,
        // the inner loop breaks, and each later outer pass breaks after its first comparison.
        for (int j = 0; j < cp.target_group_array.Length; j++){
            for (int i = 0; i < ms.group_id.Length; i++){
                if (ms.group_id[i] == cp.target_group_array[j]){
                    flag = false;
                }
                if(!flag){
                    break;
                }
            }
        }

        if (flag){
            Debug.LogError("group error");
            return false;
        }

        //レアリティ
        flag = (cp.target_rarity_num > 0);
        for (int i = 0; i < cp.target_rarity_array.Length; i++) {
            if (ms.rarity == cp.target_rarity_array[i]){
                flag = false;
            }
        }
        if (flag){
            Debug.LogError("rarity error");
            return false;
        }

        return true;
    }

    /// <summary>
    /// 新しいカスタムパーツが存在するか
    /// </summary>
    public static bool isNewCustomParts(){
        // True whenever UpdateSaveDataCach has recorded an id that delateNewFlag has not yet
        // removed.
        return (m_newData.Count > 0);
    }

    /// <summary>
    /// 指定idのカスタムパーツがNewか
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool isNewCustomPertsID(int id){
        return !(m_newData.FindIndex(i => id == i) == -1);
    }

    /// <summary>
    /// Newフラグを解除する
    /// </summary>
    /// <param name="id"></param>
    public static void delateNewFlag(int id){
        // Only the first occurrence of the id is removed. An id that is not present is ignored.
        int index = m_newData.FindIndex(i => id == i);
        if (index < 0){ 
            return;
        }
        m_newData.RemoveAt(index);
        
    }

    /// <summary>
    /// カスタムショップのタブ.数取得
    /// </summary>
    /// <returns></returns>
    public static int getDockNum() {
        // Needs shop master data to have been set, because the property is null until then.
        return m_masterDataCustomShop.Length;
    }

    /// <summary>
    /// DUMP
    /// </summary>
    public static void dump() {
        
        // Logs the serialized custom-part master list, then the status of each shop entry.
        Debug.LogError(ComvertSystem.serialize(StorageData.saveData.m_masterDataCustomParts));
        if (m_masterDataCustomShop == null){
            Debug.LogError("CustomPertsCommon.m_masterDataCustomShop = null");
        }else{
            for (int i = 0; i < m_masterDataCustomShop.Length; i++) {
            
                Debug.LogError(m_masterDataCustomShop[i].status);
            }
        }
    }

    #region 計算

    /// <summary>
    /// IDから、カスタムパーツのマスターデータを、取得する　なければ nullを返す
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static GssSiteSystem.GameConnectProt.s_custom_parts_base_param GetCustomPertsToID(int id)
    {
        // Linear search of the master list by custom_parts_mst_id. The first match wins, and an id
        // of 0 or an unknown id gives null.
        for (int i = 0; i < StorageData.saveData.m_masterDataCustomParts.Length; i++)
        {
            if (StorageData.saveData.m_masterDataCustomParts[i].custom_parts_mst_id == id)
            {
                return StorageData.saveData.m_masterDataCustomParts[i];
            }
        }
        return null;
    }


    #endregion

    #region マスターデータ

    /// <summary>
    /// カスタムパーツのマスターデータ
    /// </summary>
    public static void get_all_custom_parts_master(EventDelegate.Callback callback)
    {
        // Overwrites the same s_callback used by LoadCustomizeShopDataFormServer. No error
        // callback is registered for this request.
        s_callback = callback;
        get_all_custom_parts_master_Q bQ = new get_all_custom_parts_master_Q();
        GssSiteServer.Connect<get_all_custom_parts_master_R>(bQ, get_all_custom_parts_masterResponse);
    }

    /// <summary>
    /// カスタムパーツのマスターデータのリスポンス
    /// </summary>
    /// <param name="s"></param>
    public static void get_all_custom_parts_masterResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        GssSiteSystem.GameConnectProt.get_all_custom_parts_master_R _r;
        GssSiteSystem.GameConnect.GssProtocolBase c = cR;
        var error = c._error;
        // A transport error leaves the master data as it was.
        if (error != GssSiteSystem.GameConnectError.NONE)
        {

        }
        else
        {
            _r = (GssSiteSystem.GameConnectProt.get_all_custom_parts_master_R)cR;
            if (_r.result == 1)
            {
                // The stored list is replaced only when the result is 1. Any other result also
                // keeps the previous list.
                StorageData.saveData.m_masterDataCustomParts = _r.mst_list;            //カスタムパーツ
            }
        }

        // The callback runs whether the request succeeded or failed, so the caller has to inspect
        // the stored master data itself.
        if (s_callback != null) s_callback();
        s_callback = null;

    }
    #endregion

    #region 　カスタムパーツコスト　Cost

    /// <summary>
    /// 機体でカスタムパーツを装備できる数を、装備できる枠に対して、装備できるかを計算する
    /// </summary>
    /// <param name="save"></param>
    /// <returns>すでに装備しているカスタムパーツと 配置したカスタムパーツの数の比較 </returns>
    public static int isAddUnitCustomPertsCost(GssSiteSystem.GameConnectProt.s_ms_save_data save){
        // The unit's rarity selects a rarity master row, and that row holds both the default slot
        // count and the extension limits.
        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ms_mst_id);
        GssSiteSystem.GameConnectProt.s_rarity_base_param _r = null;
        for (int i = 0; i < StorageData.saveData.m_masterDataRarity.Length; i++)
        {
            if (ms.rarity == StorageData.saveData.m_masterDataRarity[i].rarity_id)
            {
                _r = StorageData.saveData.m_masterDataRarity[i];
                break;
            }
        }
        // An unknown rarity reports no expansions left.
        if (_r == null)
        {
            return 0;
        }
        // Remaining slot expansions are the free limit minus free expansions used, plus the paid
        // limit minus paid expansions used. For example, (2 - 1) + (3 - 0) = 4.
        return (_r.free_equip_cp_extend - save.cp_extend_num_free) + (_r.payment_equip_cp_extend - save.cp_extend_num_payment);
    }

    /// <summary>
    /// 機体でカスタムパーツを装備できる数を計算する
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static int getUnitCustomPertsCost(GssSiteSystem.GameConnectProt.s_ms_save_data save){
        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ms_mst_id);
        GssSiteSystem.GameConnectProt.s_rarity_base_param _r = null;
        for (int i = 0; i < StorageData.saveData.m_masterDataRarity.Length; i++){
            if (ms.rarity == StorageData.saveData.m_masterDataRarity[i].rarity_id){
                _r = StorageData.saveData.m_masterDataRarity[i];
                break;
            }
        }
        if (_r == null){
            return 0;
        }
        // Total capacity is the default slot count plus all free and paid expansions. For example,
        // 3 + 1 + 2 = 6.
        return _r.default_equip_cp_num + save.cp_extend_num_free + save.cp_extend_num_payment;
    }

    /// <summary>
    /// カスタムパーツの装備数を得る
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public static int getCustomPertsCost(params int[] ids) {
        int cost = 0;
        // params lets callers pass single ids or an array. A null array costs 0.
        if (ids == null) { return cost; }
        for (int i = 0; i < ids.Length; i++) {
            if (ids[i] == 0){
                continue;
            }
            // Empty slots (id 0) and ids missing from the master list add nothing. For example,
            // ids {a, 0, b} with sizes 2 and 3 cost 5.
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(ids[i]);
            if (p == null){
                continue;
            }
            cost += p.equip_size;
        }
        return cost;
    }

    /// <summary>
    /// 機体でカスタムパーツを装備できる数のまだ使っていない数を取得
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static int getUnitCustomPertsCostRemainder(GssSiteSystem.GameConnectProt.s_ms_save_data save) {

        // A null save has no room at all, while a save with no equipped array gets its full
        // capacity.
        if (save == null){
            return 0;
        }

        if (save.equip_cp_ids == null){
            return getUnitCustomPertsCost(save);
        }


        int cost = 0;

        for (int i = 0; i < save.equip_cp_ids.Length; i++){
            if (save.equip_cp_ids[i] == 0){
                continue;
            }
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(save.equip_cp_ids[i]);
            if (p == null) {
                continue;
            }
            cost += p.equip_size;
        }



        // Capacity minus the total size of equipped parts, clamped at zero. For example, with a
        // capacity of 6 and parts of size 2 and 3, the result is 1.
        return Math.Max(0, CustomPartsCommon.getUnitCustomPertsCost(save) - cost);
    }

    #endregion

    #region　開発材料　カスタムパーツの開発を行うときに必要な素材の数

    /// <summary>
    /// カスタムパーツの開発素材で、所持している数を返す
    /// </summary>
    /// <param name="mst_id"></param>
    /// <returns></returns>
    public static int getDevPertsNum(int mst_id) {
        // A material that has no save record counts as zero owned.
        GssSiteSystem.GameConnectProt.s_part_save_data m = StorageData.GetSaveDataDevps(mst_id);

        if (m == null){
            return 0;
        }

        return m.num;
    }

    #endregion

    #region カスタムパーツ効果　Effect

    /// <summary>
    /// カスタムパーツと機体で重複しているカスタムパーツを装備出来ているか
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static bool isDuplicationCustomPerts(GssSiteSystem.GameConnectProt.s_custom_parts_base_param p, GssSiteSystem.GameConnectProt.s_ms_save_data ms){


        return true;
    }

    #endregion

    #region　カスタムパーツ装着条件（Cost）

    /// <summary>
    /// カスタムパーツを装着できるかを判定する
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static bool isEquipmentCustomPerts_Cost(GssSiteSystem.GameConnectProt.s_custom_parts_base_param p, GssSiteSystem.GameConnectProt.s_ms_save_data ms){
        // The part fits only if its equip_size is no greater than the free capacity left on the
        // unit.
        int msCustomPertsCost    = CustomPartsCommon.getUnitCustomPertsCostRemainder(ms);

        if (msCustomPertsCost < p.equip_size){
            return false;
        }

        return true;

    }

    #endregion

    #region　カスタムパーツ開発　Create

    /// <summary>
    /// カスタムパーツを作成するか
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static bool isCustomPertsCreate(GssSiteSystem.GameConnectProt.s_custom_parts_base_param p, GssSiteSystem.GameConnectProt.s_ms_save_data ms) {

        // Gold is checked first, then each material slot.
        if (StorageData.playerSaveData.gold < p.price){
            return false;
        }
        // common_mst_id and material_volume are read in parallel by index. A slot with id 0 is
        // skipped, so material_volume needs at least as many entries as there are non-zero ids.
        for (int i = 0; i < p.common_mst_id.Length; i++)
        {
            if (p.common_mst_id[i] == 0){
                continue;
            }
            if (CustomPartsCommon.getDevPertsNum(p.common_mst_id[i]) < p.material_volume[i]){
                return false;
            }
        }

        return true;

    }

    /// <summary>
    /// 複合型
    ///  カスタムパーツを作成して保存するか  
    ///     getUnitCustomPertsCost
    ///     
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static bool isCustomPertsSetAndCreateCheck(GssSiteSystem.GameConnectProt.s_custom_parts_base_param p, GssSiteSystem.GameConnectProt.s_ms_save_data ms, out string error) {

        // The confirmation prompt is the default message. It stays in error only when every check
        // passes.
        error = LanguageManager.getText("このカスタムパーツを装備しますか？");

        // The checks run in a fixed order, and the first failure sets its message and returns, so
        // the user sees one reason only.
        if (!CustomPartsCommon.isEquipmentCustomParts(p, ms.ms_mst_id)){
            error = LanguageManager.getText("このユニットには装備できません");
            return false;
        }

        if (!isDuplicationCustomPerts(p, ms))
        {
            error = LanguageManager.getText("同じ効果を持つカスタムパーツは装備できません");
            return false;
        }

        if (!CustomPartsCommon.isEquipmentCustomPerts_Cost(p, ms)){ //装備できるか
            
            error = LanguageManager.getText("カスタムパーツ枠に空きがありません");
            return false;
        }

        // Funds are checked here before isCustomPertsCreate, which checks gold again. As a result,
        // a false from that call can only come from materials, and the material message below is
        // accurate.
        if (StorageData.playerSaveData.gold < p.price){
            error = LanguageManager.getText("開発に必要な資金が不足しています");
            return false;
        }


        if (!isCustomPertsCreate(p, ms)){
            error = LanguageManager.getText("必要な開発素材が不足しています");
            return false;
        }

        return true;
    }

    #endregion









    #region ユニットカスタム Custom

    /// <summary>
    /// カスタムパーツショップ.ショップの開発状態
    /// </summary>
    /// <returns></returns>
    public static bool isCustomize(GssSiteSystem.GameConnectProt.s_ms_save_data save){

        // Returns false while shop data has not been loaded.
        if (m_masterDataCustomShop == null){
            return false;
        }

        for (int i = 0; i < m_masterDataCustomShop.Length; i++){

            // Entries with status 0 are skipped, so a unit counts as being customized only while
            // its entry has a non-zero status.
            if (m_masterDataCustomShop[i].status == 0){
                continue;
            }

            if (m_masterDataCustomShop[i].user_ms_id == save.user_ms_id){
                return true;
            }
        }

        return false;
    }
        
    /// <summary>
    /// カスタムショップの開発が、完了しているか
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static bool isCutomizeEnd(int index){

        // Status 2 is the finished state. Status 1 is the state that getDevelopmentTime counts
        // down.
        return (m_masterDataCustomShop[index].status == 2);
    }

    /// <summary>
    /// 自由用にカスタムパーツのレアリティを取得
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public static GssSiteSystem.GameConnectProt.s_cp_rank_base_param getCustomPertsRank(GssSiteSystem.GameConnectProt.s_custom_parts_base_param p){
        // Returns the first rank row whose cp_rank equals the part's rank, or null when none
        // matches.
        for (int i = 0; i < StorageData.saveData.m_masterDataCustomRankParts.Length; i++){
            if (StorageData.saveData.m_masterDataCustomRankParts[i].cp_rank == p.cp_rank){
                return StorageData.saveData.m_masterDataCustomRankParts[i];
            }
        }
        return null;

    }

    /// <summary>
    /// カスタムパーツを開発しているか
    /// </summary>
    /// <param name="mst_id"></param>
    /// <returns></returns>
    public static bool isOpenCustomPerts(int mst_id)
    {
        // A part counts as developed when the player's owned-parts list contains its master id.
        for (int i = 0; i < StorageData.m_custompartsSaveDataList.Count; i++){
            if (StorageData.m_custompartsSaveDataList[i].custom_parts_mst_id == mst_id){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 開発したカスタムパーツを取得
    /// </summary>
    /// <returns></returns>
    public static GssSiteSystem.GameConnectProt.s_custom_parts_base_param[] getOpenCutomPerts(){

        List<GssSiteSystem.GameConnectProt.s_custom_parts_base_param> r = new List<GssSiteSystem.GameConnectProt.s_custom_parts_base_param>();
        // The result keeps the order of the master list. Each master entry scans the whole owned
        // list, so the cost grows with the product of the two lengths.
        for (int i = 0; i < StorageData.saveData.m_masterDataCustomParts.Length; i++){
            if (isOpenCustomPerts(StorageData.saveData.m_masterDataCustomParts[i].custom_parts_mst_id)){
                r.Add(StorageData.saveData.m_masterDataCustomParts[i]);
            }
        }

        return r.ToArray();

    }

    /// <summary>
    /// 装備しているカスタムパーツの効果をすべて取得
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static string getCustomPertsEffectText(GssSiteSystem.GameConnectProt.s_ms_save_data save){
        string _value = string.Empty;
        // Unlike the int[] overload, this overload has no null check on save or equip_cp_ids.
        for (int i = 0; i < save.equip_cp_ids.Length; i++) {
            if (save.equip_cp_ids[i] == 0){
                continue;
            }
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(save.equip_cp_ids[i]);
            if (p == null){
                continue;
            }
            // Each part's comment ends with a newline, including the last one. Empty and unknown
            // slots add nothing.
            _value += p.comment + Environment.NewLine;
        }
        return _value;

    }

    /// <summary>
    /// 効果を
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public static string getCustomPertsEffectText(int[] ids)
    {
        // A null array gives an empty string, and so does an array with no resolvable ids.
        if (ids == null){
            return string.Empty;
        }
        string _value = string.Empty;
        for (int i = 0; i < ids.Length; i++)
        {
            if (ids[i] == 0)
            {
                continue;
            }
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(ids[i]);
            if (p == null)
            {
                continue;
            }
            _value += p.comment + Environment.NewLine;
        }
        return _value;

    }

    /// <summary>
    /// 空いてるインデックスを渡す
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static int getCustomPertsVacancyIndex(GssSiteSystem.GameConnectProt.s_ms_save_data save){
        int index = 0;
        // Returns the lowest position from 0 to CUSTOM_PERTS_MAX - 1 that no equipped part
        // occupies. For example, positions {0,1,3} give 2.
        for (int i = 0; i < CustomPartsCommon.CUSTOM_PERTS_MAX; i++) {
            bool setFlag = false;
            for (int k = 0; k < save.equip_cp_position.Length; k++) {
                if (i == save.equip_cp_position[k]) {
                    setFlag = true;
                    break;
                }
            }
            if (!setFlag){
                return i;
            }
        }
        //ここまで来たらあふれている
        return -1;
    }

    /// <summary>
    /// 残り時間String
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public static string getTimeStringFromFloat_Second(float t){
        TimeSpan ts = TimeSpan.FromSeconds(t);
        // TotalHours is used so that durations of a day or more keep counting in the hours field.
        // For example, 97385 seconds shows as 27:03:05.
        return (string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds));
    }

    /// <summary>
    /// 機体に装備しているカスタムパーツ・攻撃力効果の増加 最終攻撃力ではない
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static int getCustomPertsEffect_ATK(GssSiteSystem.GameConnectProt.s_ms_save_data save){
        if(save == null){return 0;}
        if(save.equip_cp_ids == null){return 0;}

        int _result = 0;

        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ms_mst_id);
        // Null entries from getEquipmentCustomParts stand for empty or unknown slots and are
        // skipped.
        foreach(GssSiteSystem.GameConnectProt.s_custom_parts_base_param p in CustomPartsCommon.getEquipmentCustomParts(save)){
            if (p == null){
                continue;
            }
            for (int i = 0; i < p.effect_type.Length; i++){

                // A part can carry several effects. Each matching effect entry adds to the total,
                // so two Attack effects stack.
                if (p.effect_type[i] == (int)CustomPartsCommon.PartsEffect.Attack){
                    //2を四捨五入
                    _result += (int)(p.effect_value_array[i].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f);
                }
                else if (p.effect_type[i] == (int)CustomPartsCommon.PartsEffect.Attack_Percentage){
                    //2を四捨五入
                    _result += (int)((p.effect_value_array[i].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f) * StorageData.GrowthCurveCalculationTotal("atk", (int)save.level, ms));
                }
            }
        }
        return _result;
    }

    /// <summary>
    /// 機体に装備しているカスタムパーツ・防御力効果の増加　最終防御力ではない
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static int getCustomPertsEffect_DEF(GssSiteSystem.GameConnectProt.s_ms_save_data save) {
        if (save == null) { return 0; }
        if (save.equip_cp_ids == null) { return 0; }

        int _result = 0;

        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ms_mst_id);

        foreach (GssSiteSystem.GameConnectProt.s_custom_parts_base_param p in CustomPartsCommon.getEquipmentCustomParts(save)) {
            if (p == null){
                continue;
            }
            for (int i = 0; i < p.effect_type.Length; i++) {

                // Uses the same effect-value arithmetic as the attack version, but matches
                // Deffence and Deffence_Percentage and reads the "def" growth total.
                if (p.effect_type[i] == (int)CustomPartsCommon.PartsEffect.Deffence) {
                    //③2を四捨五入　効果量÷100+0.05=効果値
                    _result += (int)(p.effect_value_array[i].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f);
                }
                else if (p.effect_type[i] == (int)CustomPartsCommon.PartsEffect.Deffence_Percentage){
                    //2を四捨五入
                    _result += (int)((p.effect_value_array[i].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f) * StorageData.GrowthCurveCalculationTotal("def", (int)save.level, ms));
                }


            }
        }
        return _result;
    }

    /// <summary>
    /// エース機に装備しているカスタムパーツ・攻撃力効果の増加 最終攻撃力ではない
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static int getCustomPertsEffect_ATK(GssSiteSystem.GameConnectProt.s_user_public save) {
        if (save == null) { return 0; }
        if (save.ace_ms_equip_cp == null) { return 0; }
        int _result = 0;

        // The ace-unit overloads read the unit id, level and equipped ids from the public user
        // data rather than from a unit save.
        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ace_ms_mst_id);

        for (int i = 0; i < save.ace_ms_equip_cp.Length; i++) {
            // Looks each id up directly instead of calling getEquipmentCustomParts. Slot id 0
            // gives null and is skipped.
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(save.ace_ms_equip_cp[i]);
            if(p == null){
                continue;
            }
            for (int k = 0; k < p.effect_type.Length; k++) {

                if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Attack) {
                    _result += (int)(p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f);
                }
                else if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Attack_Percentage) {
                    //2を四捨五入
                    _result += (int)((p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f) * StorageData.GrowthCurveCalculationTotal("atk", (int)save.ace_ms_level, ms));
                }
            }
        }
        return _result;
    }

    /// <summary>
    /// エース機に装備しているカスタムパーツ・防御力効果の増加　最終防御力ではない
    /// </summary>
    /// <param name="save"></param>
    /// <returns></returns>
    public static int getCustomPertsEffect_DEF(GssSiteSystem.GameConnectProt.s_user_public save) {
        if (save == null) { return 0; }
        if (save.ace_ms_equip_cp == null) { return 0; }

        int _result = 0;

        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ace_ms_mst_id);

        for (int i = 0; i < save.ace_ms_equip_cp.Length; i++) {
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(save.ace_ms_equip_cp[i]);
            if(p == null){
                continue;
            }
            for (int k = 0; k < p.effect_type.Length; k++){

                if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Deffence){
                    //③2を四捨五入　効果量÷100+0.05=効果値
                    _result += (int)(p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f);
                }
                else if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Deffence_Percentage) {
                    //2を四捨五入
                    _result += (int)((p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f) * StorageData.GrowthCurveCalculationTotal("def", (int)save.ace_ms_level, ms));
                }


            }
        }
        return _result;
    }

    /// <summary>
    /// 指定したカスタムパーツを機体に装備した場合の攻撃力効果の増加 最終攻撃力ではない
    /// </summary>
    /// <param name="save"></param>
    /// <param name="pt_ids"></param>
    /// <returns></returns>
    public static int getCustomPertsEffect_ATK(GssSiteSystem.GameConnectProt.s_ms_save_data save, int[] pt_ids) {
        // Computes the bonus for a proposed set of ids on this unit, which lets a preview be shown
        // before the ids are saved. The unit's level and growth curve still come from save.
        if (save == null) { return 0; }
        if (pt_ids == null) { return 0; }

        int _result = 0;

        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ms_mst_id);

        for (int i = 0; i < pt_ids.Length; i++) {
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(pt_ids[i]);
            if (p == null) {
                continue;
            }
            for (int k = 0; k < p.effect_type.Length; k++) {

                if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Attack) {
                    _result += (int)(p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f);
                }
                else if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Attack_Percentage) {
                    //2を四捨五入
                    _result += (int)((p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f) * StorageData.GrowthCurveCalculationTotal("atk", (int)save.level, ms));
                }
            }
        }
        return _result;
    }

    /// <summary>
    /// 指定したカスタムパーツを機体に装備した場合の防御力効果の増加　最終防御力ではない
    /// </summary>
    /// <param name="save"></param>
    /// <param name="pt_ids"></param>
    /// <returns></returns>
    public static int getCustomPertsEffect_DEF(GssSiteSystem.GameConnectProt.s_ms_save_data save, int[] pt_ids) {
        // Defence counterpart of the preview overload above. A null save or a null id list gives
        // 0.
        if (save == null) { return 0; }
        if (pt_ids == null) { return 0; }

        int _result = 0;

        GssSiteSystem.GameConnectProt.s_ms_base_param ms = StorageData.GetMsMaster(save.ms_mst_id);

        for (int i = 0; i < pt_ids.Length; i++) {
            GssSiteSystem.GameConnectProt.s_custom_parts_base_param p = GetCustomPertsToID(pt_ids[i]);
            if (p == null) {
                continue;
            }
            for (int k = 0; k < p.effect_type.Length; k++) {

                if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Deffence) {
                    //③2を四捨五入　効果量÷100+0.05=効果値
                    _result += (int)(p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f);
                }
                else if (p.effect_type[k] == (int)CustomPartsCommon.PartsEffect.Deffence_Percentage) {
                    //2を四捨五入
                    _result += (int)((p.effect_value_array[k].effect_value_array[(int)CustomPartsCommon.PartsEffectValNum.EffectVal] * 0.01f + 0.05f) * StorageData.GrowthCurveCalculationTotal("def", (int)save.level, ms));
                }
            }
        }
        return _result;
    }

    /// <summary>
    /// カスタムパーツをサーとネイル簿と重ねる
    /// </summary>
    /// <param name="tex"></param>
    public static void setThumbnailCustomPerts(UITexture tex, GameObject prefab){

        if (tex == null || prefab == null){
            return;
        }

        // The prefab's root object must carry a UISprite, because GetComponent is called on it
        // without a null check.
        GameObject _view = (GameObject)GameObject.Instantiate(prefab);
        UISprite back = _view.GetComponent<UISprite>();
        back.gameObject.transform.parent = tex.gameObject.transform;
        // One depth above the texture, so the sprite is drawn on top of it.
        back.depth = tex.depth+1;          //deph
        back.pivot = UIWidget.Pivot.Right;      //pivot
        float w = tex.width;                    //幅
        float h = 0;
        // After reparenting, the world position is set to the origin and the local scale is reset
        // to 1. Assigning transform.parent keeps the old world scale, so without the reset the
        // sprite would not take the parent's scale.
        back.gameObject.transform.position = new Vector3(0, 0, 0);
        back.gameObject.transform.localScale = new Vector3(1f, 1f, 1f); 
    }

    /// <summary>
    /// 機体にカスタムパーツが装備できているか
    /// </summary>
    /// <param name="ms"></param>
    /// <returns></returns>
    public static bool isCustomPertsEquipment(GssSiteSystem.GameConnectProt.s_ms_save_data ms){

        if (ms == null){
            return false;
        }
        if (ms.equip_cp_ids == null){
            return false;
        }
        for (int i = 0; i < ms.equip_cp_ids.Length; i++){
            // Any id above zero counts as equipped, so a unit with only empty slots (all 0)
            // reports false.
            if (ms.equip_cp_ids[i] > 0){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 機体にカスタムパーツが装備できているか
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public static bool isCustomPertsEquipment(int[] ids){

        if (ids == null){
            return false;
        }
        for (int i = 0; i < ids.Length; i++){
            if (ids[i] > 0){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 現在の機体の大きさを取得する　機体を大きくするための計算に使用する
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static Vector3 getUnitScalse(GameObject obj){
        // GetComponentInChildren also checks obj itself. The size comes from the shared mesh's
        // local bounds, so the object's transform scale is not applied.
        SkinnedMeshRenderer sm = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        if (sm == null){
            return Vector3.zero;
        }
        return sm.sharedMesh.bounds.size;
    }

    /// <summary>
    /// 機体って大きさを指定の大きさになるごとで倒れるスケール
    /// </summary>
    /// <param name="size"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Vector3 getUnitScalseParam(Vector3 size, Vector3 b){
        // Shrinks only when some axis is larger than the bounds, and uses the smallest per-axis
        // ratio so the whole model fits while keeping its proportions. For example, size (2,4,1)
        // with bounds (3,2,2) gives ratios 1.5, 0.5 and 2, so the scale is 0.5 on every axis.
        if (size.x > b.x || size.y > b.y || size.z > b.z){
            float x = size.x == 0 ? 0 : b.x / size.x;
            float y = size.y == 0 ? 0 : b.y / size.y; 
            float z = size.z == 0 ? 0 : b.z / size.z; 
            float min= Mathf.Min(x,y); 
            min = Mathf.Min(z,min);
            return new Vector3(min, min, min);
        }

        // A model that already fits is left at its natural scale and is never enlarged.
        return new Vector3(1, 1, 1);
    }


    #endregion
    #region　新規購入時の `セーブデータ`　 
    //新しく購入したカスタムパーツだけをリストに作る処理
    public static void UpdateSaveDataCach(){

        // The first call only takes a snapshot, so parts owned at that moment are never marked
        // new.
        if (_saveData == null){
            _saveData = StorageData.m_custompartsSaveDataList.ToArray();
            return;
        }

        // Each owned id that is not in the previous snapshot is added to m_newData. The check is
        // by master id, so a part that was already owned is not marked new again.
        for (int i = 0; i < StorageData.m_custompartsSaveDataList.Count; i++){
            bool find = false;
            for (int j = 0; j < _saveData.Length; j++){
                if (_saveData[j].custom_parts_mst_id == StorageData.m_custompartsSaveDataList[i].custom_parts_mst_id){

                    find = true;
                    break;
                }
            }
            if (find)
                continue;

            m_newData.Add(StorageData.m_custompartsSaveDataList[i].custom_parts_mst_id);
        }

        // The snapshot is replaced after the comparison, so the next call reports only ids that
        // were added after this one.
        _saveData = StorageData.m_custompartsSaveDataList.ToArray();
    }




    #endregion
    /// <summary>
    /// Time at which each shop entry was received, kept index-aligned with m_masterDataCustomShop.
    /// getDevelopmentTime measures elapsed seconds from these values.
    /// </summary>
    public static System.DateTime[] m_connectTime;
}
