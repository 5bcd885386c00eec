/*
 * Holds the bullet pools, network sync, SP-skill animation steps, body-shape offsets and damage
 * maths of the character controller. Bullets are created up front into per-kind lists, and the
 * GetUnuse methods later hand out the first disabled one. The SP flow runs SPAnime or SPWaitAnime,
 * then SPWaitAnimeUpdate and SPWaitEffectUpdate each frame, then SPActionAnime, and polls
 * SPisFinished before SPAnimeStop. Attacker parameter ids can carry an SP marker made by adding
 * SPSkillFlag; CalcDamageByRangeType strips that marker and then builds the damage in stages from
 * the attacker's and this unit's parameters.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class ActionControllerScript : MonoBehaviour
{
    /// <summary>
    /// Exposes the offset that is added to a gunner parameter id to mark the attack as an SP skill,
    /// so other classes can encode or compare ids the same way.
    /// </summary>
    static public int SpSkillFlagNum{
        get { return SPSkillFlag;}
    }
    // 追加コード②　範囲型兵器タイプのパラメータgunnerParameterNoにSpSkillFlagを足して渡す
    static public int gunnerParameterIdAddSpFlag(int gunnerParameterId, bool spFlag){
        // Strips any marker that is already there first, so passing an already-marked id does not
        // add SPSkillFlag twice: with marker F, id 5 gives 5+F, and 5+F also gives 5+F.
        gunnerParameterId = getGunnerParameterId(gunnerParameterId);
        if(spFlag){ gunnerParameterId = gunnerParameterId + SPSkillFlag; }
        return gunnerParameterId;
    }
    static public bool getSpFlag(int gunnerParameterIdAddSpFlag){
        // True only when the value is strictly above SPSkillFlag, so a value equal to SPSkillFlag
        // counts as unmarked.
        if(gunnerParameterIdAddSpFlag > SPSkillFlag){return true;}else{return false;}
    }
    static public int getGunnerParameterId(int gunnerParameterIdAddSpFlag){
        // Removes the marker once, undoing gunnerParameterIdAddSpFlag; ids at or below SPSkillFlag
        // come back unchanged.
        if(gunnerParameterIdAddSpFlag > SPSkillFlag){ gunnerParameterIdAddSpFlag -= SPSkillFlag; }
        return gunnerParameterIdAddSpFlag;
    }

    //--------------------
    // 弾管理
    //--------------------
    private void GeneratePhotonSPBullet(int num, int sp_skill_index)        // SPスキル用弾生成 [Optimaization]
    {
        // Both per-skill lists are created on demand, even when no bullets follow, so later
        // lookups by skill index find a list rather than null.
        if (m_spBulletList[sp_skill_index] == null){
            m_spBulletList[sp_skill_index] = new List<PhotonBullet>();
        }
        if (m_spBulletObjectList[sp_skill_index] == null){
            m_spBulletObjectList[sp_skill_index] = new List<GameObject>();
        }
        {
            String bulletName = m_spSkillCSVB[sp_skill_index].m_bulletEffectPrefabName;
            // An empty or "0" prefab name means this SP skill fires regular bullets; the lists
            // stay empty, which IsUnuseAllPhotonSPBullet treats as all unused.
            if (string.IsNullOrEmpty(bulletName) || bulletName == "0") { 
                return;
            }
            // Only the raw name is checked above; the name actually loaded is the colour-replaced
            // variant chosen by this unit's replacement setting.
            bulletName = ReplaceSpEffectNameColor(m_spSkillCSVB[sp_skill_index].m_bulletEffectPrefabName, m_csvbUnitParameter.m_spSkillEffectNameReplace);
            for (int i = 0; i < num; ++i)
            {
                // Each bullet is tagged with this controller as owner and with the skill index,
                // and is kept both as a component and as its GameObject.
                PhotonBullet bullet = PhotonBullet.Create(bulletName, this, -1, null, sp_skill_index);
                m_spBulletList[sp_skill_index].Add(bullet);
                m_spBulletObjectList[sp_skill_index].Add(bullet.gameObject);
            }
        }
    }

    /**
     * @brief   ビーム、リザルト表示用の爆発エフェクト弾の生成
     */
    private void GeneratePhotonExpBullet(int num)
    {
        // Creates num explosion bullets owned by this controller; nothing is stored from the
        // returned bullet here.
        for (int i = 0; i < num; ++i)
        {
            PhotonBullet bullet = PhotonBullet.Create("BulletExplosion", this, -1);
        }
    }

    /// <summary>
    /// 未使用のパスルを返す
    /// </summary>
    private GameObject GetUnusePhotonBullet()
    {
        // Linear scan for the first disabled regular bullet; returns null when every pooled bullet
        // is active, so callers must handle running out.
        for (int i = 0; i < m_bulletList.Count; ++i)
        {
            if (m_bulletList[i].GetEnabled() == false)
            {
                return m_bulletList[i].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 未使用のパスルを返す
    /// </summary>
    private GameObject GetUnusePhotonSPBullet()
    {
        // Looks only at the pool of m_currentSpSkillIndex, so that index must be set and
        // GeneratePhotonSPBullet must have created its list first.
        for (int i = 0; i < m_spBulletList[m_currentSpSkillIndex].Count; ++i)
        {
            if (m_spBulletList[m_currentSpSkillIndex][i].GetEnabled() == false)
            {
                return m_spBulletList[m_currentSpSkillIndex][i].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 未使用のビーム・爆発を返す
    /// </summary>
    private GameObject GetUnusePhotonExpBullet()
    {
        // Same first-free scan over the beam and explosion pool; null means that pool is
        // exhausted.
        for (int i = 0; i < m_ResBulletList.Count; ++i)
        {
            if (m_ResBulletList[i].GetEnabled() == false)
            {
                return m_ResBulletList[i].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 弾が全て未使用かを返す
    /// </summary>
    private bool IsUnuseAllPhotonSPBullet()
    {
        // 通常弾 使用
        if (string.IsNullOrEmpty(SPSkillCSVB.m_bulletEffectPrefabName) || SPSkillCSVB.m_bulletEffectPrefabName == "0")
        {
            // A skill without its own prefab fires from the regular pool, so that pool is checked;
            // a null or empty pool counts as all unused.
            if (m_bulletList == null || m_bulletList.Count == 0) { return true; }
            for (int i = 0; i < m_bulletList.Count; ++i)
            {
                if (m_bulletList[i].GetEnabled() == true)
                {
                    return false;
                }
            }
            return true;
        }

        // スパスキル用弾 使用
        {
            // Otherwise the current skill's own pool is checked, with the same rule that a missing
            // or empty list counts as all unused.
            if (m_spBulletList[m_currentSpSkillIndex] == null || m_spBulletList[m_currentSpSkillIndex].Count == 0) { return true; }
            for (int i = 0; i < m_spBulletList[m_currentSpSkillIndex].Count; ++i)
            {
                if (m_spBulletList[m_currentSpSkillIndex][i].GetEnabled() == true)
                {
                    return false;
                }
            }
            return true;
        }
    }


    /**
     * @brief   シンクロデータの送信
     *          射撃などの判定処理が入らないのでUpdate()で処理してOK
     */
    private void SendSyncronizeData()
    {
        // シンクロデータ送信できる状態かどうか
        if (m_photonView == null || m_photonView.isMine == false || m_isSendSyncroData == false) { return; }
		// Periodic sending is skipped during RPC sync, result screens, release and StrikersBurst;
		// it also needs an owned view and m_isSendSyncroData set.
		switch(MissionManager.Ref.missionState)
		{
		case MissionManager.MissionState.PhotonRpcSyncStart:
		case MissionManager.MissionState.PhotonRpcSyncWait:
		case MissionManager.MissionState.PhotonRpcSyncEnd:
		case MissionManager.MissionState.SuccessBefore:
		case MissionManager.MissionState.SuccessInfo:
		case MissionManager.MissionState.FailureBefore:
		case MissionManager.MissionState.FailureInfo:
		case MissionManager.MissionState.Release:
		case MissionManager.MissionState.StrikersBurst:
			return;
		}




        // 送信パラメータの設定処理
        m_syncronizer.SetReceivePos = transform.position;
        // Only values are written into the synchronizer here; sending itself is left to the
        // synchronizer.
        m_syncronizer.SetReceiveRota = transform.rotation;

        // Animator blend values are read only when the unit has an animator; otherwise the
        // synchronizer keeps its previous values.
        if (m_animatorNone == false)
        {
            m_syncronizer.SetReceiveAnimSpeed  = m_animator.GetFloat("Speed");
            m_syncronizer.SetReceiveAnimXDash  = m_animator.GetFloat("xDash");
            m_syncronizer.SetReceiveAnimZDash  = m_animator.GetFloat("zDash");
        }
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Fire, m_isFire);
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Run,  m_isRun);
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Guard, m_isGuard);
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Jump, m_isJump);
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Dash, m_isDash);
        // The six state flags are pushed every call, so a flag cleared since the last call is sent
        // as false.
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Ground, IsGrounded );

        m_syncronizer.SetReceiveHeightAim = m_heightAim;
        m_syncronizer.SetReceiveShotDeg = m_shotDeg;

        m_syncronizer.SetReceiveCurrentDownValue = m_currentDownValue;
        m_syncronizer.SetReceiveCurrentDownTime = m_currentDownTime;

        // The gauge is assigned only when present, leaving the synchronizer's value untouched for
        // units without one.
        if (m_spSkillGauge != null)
        {
            m_syncronizer.SetReceiveSPGauge = m_spSkillGauge;
        }
    }

	/**
	 * @brief	全パラメータを送信
	 *          射撃などの一瞬の判定処理があるので、処理直後に送信する。
	 */
	public void AllSendSyncroData()
	{
		// Unlike SendSyncronizeData, this ignores m_isSendSyncroData, so immediate events such as
		// shots still sync when periodic sending is off.
		if (m_photonView == null || m_photonView.isMine == false) { return; }
		// Its skip list is shorter: success and failure states still send, so final positions and
		// HP reach other clients.
		switch(MissionManager.Ref.missionState)
		{
		case MissionManager.MissionState.PhotonRpcSyncStart:
		case MissionManager.MissionState.PhotonRpcSyncWait:
		case MissionManager.MissionState.PhotonRpcSyncEnd:
		case MissionManager.MissionState.StrikersBurst:
		case MissionManager.MissionState.Release:
			return;
		}
		
		// 送信パラメータの設定処理
		m_syncronizer.SetReceivePos = transform.position;
		m_syncronizer.SetReceiveRota = transform.rotation;
		
		if (m_animatorNone == false)
		{
			m_syncronizer.SetReceiveAnimSpeed  = m_animator.GetFloat("Speed");
			m_syncronizer.SetReceiveAnimXDash  = m_animator.GetFloat("xDash");
			m_syncronizer.SetReceiveAnimZDash  = m_animator.GetFloat("zDash");
		}
		m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Fire, m_isFire);
		m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Run,  m_isRun);
		m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Guard, m_isGuard);
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Jump, m_isJump);
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Dash, m_isDash);
        m_syncronizer.SetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Ground, IsGrounded );
		
		m_syncronizer.SetReceiveHeightAim = m_heightAim;
		m_syncronizer.SetReceiveShotDeg = m_shotDeg;
		
		m_syncronizer.SetReceiveCurrentDownValue = m_currentDownValue;
		m_syncronizer.SetReceiveCurrentDownTime = m_currentDownTime;
		
		if (m_spSkillGauge != null)
		{
			m_syncronizer.SetReceiveSPGauge = m_spSkillGauge;
		}
		
		// HP値
		m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
		// HP and max HP are sent only by this full send, not by the periodic one.
		m_syncronizer.SetReceiveMaxHitPoint = m_maxHitPoint;
	}

    /// <summary>
    /// カメラ視点から見えるダメージ数値の配置
    /// カメラ座標 - オブジェクト座標を距離に応じて移動
    /// </summary>
    private Vector3 GetDamageNumDispPos(Vector3 world_pos)
    {
        // 被弾位置、カメラの位置から高さ基準補正を求める
        float height = Vector3.Distance(world_pos, m_mainCamera.transform.position);
        // Lift grows with camera distance at 0.02 per unit, so a hit 50 units away puts the number
        // 1 unit above the hit point.
        height *= 0.02f;
        Vector3 offset_pos = new Vector3(world_pos.x, world_pos.y + height, world_pos.z);

        // スクリーン座標から2D1対座標座標算出
        Vector3 screen_pos = m_mainCamera.WorldToScreenPoint(offset_pos);
        // Projects through the main camera to screen pixels, then back through the UI camera to
        // place the label in UI space.
        Vector3 original_ui_pos = m_screenCamera.ScreenToWorldPoint(screen_pos);

        // Z座標が運用によって左右されてしまうので、固定しておく
        return new Vector3(original_ui_pos.x, original_ui_pos.y, 0f);
    }

	/**
	 * @brief	ドローコールの計算
	 */
	private void CountDrawCall()
	{
		// ドローコール数表示
		if (m_labelDrawcall != null)
		{
			// ドローコールの計算
			var renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
			// Counts one draw call per material on each skinned renderer under this object, as an
			// estimate shown on the debug label.
			int drawCnt = 0;
			foreach (var renderer in renderers) {
				drawCnt += renderer.materials.Length;
			}
			m_labelDrawcall.text = "プレイヤーキャラのDrawcall数 : " + drawCnt;
		}
    }

    public void SPAnime()
    {
        // Firing is stopped and upper animator layers are zeroed before playing, so layer 0's SP
        // motion is not blended with other layers.
        SetFireFalseForSP();
        SetEnableAnimatorLayer(false);   // Layerオフ

        // インデックスによって紐づけを行う。
        if( isSpSkillMultiple() ){
            // In multi-skill mode index 0 plays SP1 and index 1 plays SP2; any other index, or
            // single-skill mode, plays SP.
            switch( m_currentSpSkillIndex ){
            case 0:
                m_animator.SetBool("SP",true);
                m_animator.Play("SP1");
                break;
            case 1:
                m_animator.SetBool("SP",true);
                m_animator.Play("SP2");
                break;
            default:
                m_animator.SetBool("SP",true);
                m_animator.Play("SP");
                break;
            }
        }else{
            m_animator.SetBool("SP",true);
            m_animator.Play("SP");
        }
    }

    /**
     * @brief  スパアニメの始まりと終わりの時差待ち用
     */ 
    public void SPWaitAnime(){
        // Only indices 0 and 1 in multi-skill mode load the pre-wait timers from the current skill
        // data; other paths leave the timers as they were.
        if( isSpSkillMultiple() ){
            switch( m_currentSpSkillIndex ){
            case 0:
                m_animator.SetBool("SP",true);
                m_animator.Play("SP1");
                m_spBeforeWaitTime = SPSkillCSVB.m_spBeforeWaitTime;
                m_spBeforeEffectWaitTime = SPSkillCSVB.m_spBeforeEffectWaitTime;
                break;
            case 1:
                m_animator.SetBool("SP",true);
                m_animator.Play("SP2");
                m_spBeforeWaitTime = SPSkillCSVB.m_spBeforeWaitTime;
                m_spBeforeEffectWaitTime = SPSkillCSVB.m_spBeforeEffectWaitTime;
                break;
            default:
                m_animator.SetBool("SP",true);
                m_animator.Play("SP");
                break;
            }
        }else{
            // In single-skill mode only the state is played and the SP bool is not set here.
            m_animator.Play("SP");
        }
    }

    /**
     * @brief  スパアニメ前のウエイト時間Wait
     *         updateで取得して時間経ったら弾射撃・effect生成するべし。
     */ 
    public bool SPWaitAnimeUpdate(){
        // Call every frame: returns true only once layer 0 has run past normalized time 1 and both
        // timers have reached zero; until then the timers count down by scaled time.
        bool timeFlag = false;
        if( isSpSkillMultiple() ){
            switch( m_currentSpSkillIndex ){
            case 0:
                if( UtilityScript.AnimatorGetNormalizeTime( m_animator, 0 ) > 1.0f && m_spBeforeWaitTime <= 0 && m_spBeforeEffectWaitTime <= 0 ){
                    m_spBeforeWaitTime = 0;
                    m_spBeforeEffectWaitTime = 0;
                    timeFlag = true;
                }else{
                    if( m_spBeforeWaitTime > 0 ){
                        // Scaled by the global time scale, so at timeScale 0.5 and deltaTime 0.02
                        // each frame removes 0.01 seconds.
                        m_spBeforeWaitTime -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
                    }
                    if( m_spBeforeEffectWaitTime > 0 ){
                        m_spBeforeEffectWaitTime -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
                    }
                }
                break;
            case 1:
                if( UtilityScript.AnimatorGetNormalizeTime( m_animator, 0 ) > 1.0f && m_spBeforeWaitTime <= 0 && m_spBeforeEffectWaitTime <= 0 ){
                    m_spBeforeWaitTime = 0;
                    m_spBeforeEffectWaitTime = 0;
                    timeFlag = true;
                }else{
                    if( m_spBeforeWaitTime > 0 ){
                        m_spBeforeWaitTime -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
                    }
                    if( m_spBeforeEffectWaitTime > 0 ){
                        m_spBeforeEffectWaitTime -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
                    }
                }
                break;
            default:
                // Skills without a wait phase report ready at once.
                timeFlag = true;
                break;
            }
        }else{
            timeFlag = true;
        }
        return timeFlag;
    }

    public void SPWaitEffectUpdate(string partsName, float posCnt)
    {
        if (string.IsNullOrEmpty(partsName)) { return; }
        if (SPSkillCSVB == null) { return; }

        // Needs the current skill data and a wait effect for the current index; otherwise nothing
        // is played.
        if (m_effectSpWait[m_currentSpSkillIndex] == null) { return; }
        float spBeforeEffectStartTime = SPSkillCSVB.m_spBeforeEffectStartTime;
        // The effect timer counts down, so this plays during the early part of the wait: with a
        // wait of 2.0 and a start time of 0.5 it loops for the first 1.5 seconds.
        if (m_spBeforeEffectWaitTime >= spBeforeEffectStartTime)
        {
            var parts = PartsLockonInfo(partsName);
            Vector3 effectPos = transform.position;
            Quaternion effectRota = transform.rotation;
            if (parts != null)
            {
                // Places the effect posCnt units along the part's forward axis; if the part is not
                // found, the unit's own position and rotation are used.
                effectPos = parts.m_node.position + parts.m_node.forward * posCnt;
                effectRota = parts.m_node.rotation;
            }
            m_effectSpWait[m_currentSpSkillIndex].PlayLoop(effectPos, effectRota);
        }
    }

    public void SPActionAnime()
    {
        // A layer-weight flag of 0 stops firing and zeroes the upper layers; otherwise the layers
        // stay on and a shot is fired at the SP target if there is one.
        if( SPSkillCSVB.m_startLayerWeightFlag == 0 ){
            SetFireFalseForSP();
            SetEnableAnimatorLayer(false);   // Layerオフ
        }else if( SPSkillTarget != null ){
            Fire(SPSkillTarget);
        }
        playSpAction();
    }

    public bool SPisFinished()
    {
        // Every index, and single-skill mode, uses the same test: finished once the SP bool is
        // cleared or layer 0 has passed normalized time 1.
        if( isSpSkillMultiple() ){
            switch( m_currentSpSkillIndex ){
            case 0:
                if( !m_animator.GetBool("SP") || UtilityScript.AnimatorGetNormalizeTime( m_animator, 0 ) > 1.0f ){
                    return true;
                }
                break;
            case 1:
                if( !m_animator.GetBool("SP") || UtilityScript.AnimatorGetNormalizeTime( m_animator, 0 ) > 1.0f ){
                    return true;
                }
                break;
            default:
                if( !m_animator.GetBool("SP") || UtilityScript.AnimatorGetNormalizeTime( m_animator, 0 ) > 1.0f ){
                    return true;
                }
                break;
            }
        }else{
            if( !m_animator.GetBool("SP") || UtilityScript.AnimatorGetNormalizeTime( m_animator, 0 ) > 1.0f ){
                return true;
            }
        }
        return false;
    }

    public void SPAnimeStop(bool is_return_layer)
    {
        // Each path clears the same SP bool, which also makes SPisFinished report true.
        if( isSpSkillMultiple() ){
            switch( m_currentSpSkillIndex ){
            case 0:
                m_animator.SetBool("SP",false);
                break;
            case 1:
                m_animator.SetBool("SP",false);
                break;
            default:
                m_animator.SetBool("SP",false);
                break;
            }
        }else{
            m_animator.SetBool("SP",false);
        }

        // Upper layers come back only when the caller asks, so a follow-up animation can keep them
        // off.
        if (is_return_layer)
        {
            SetEnableAnimatorLayer(true);    // Layerオン
        }
    }

    private void SPAnimeEnd()
    {
        // Runs the SP animation callback only when one has been set.
        if (m_spAnimeCB != null)
        {
            m_spAnimeCB();
        }
    }

    public void MissionClearAnime(int no)
    {
        SetFireOff();
        SetEnableAnimatorLayer(false);   // Layerオフ

        // Firing and upper layers are turned off first, so the integer chosen by no drives the
        // clear motion unmixed.
        m_animator.SetInteger("Clear", no);
    }

    public void SetEnableAnimatorLayer(bool onOff)
    {
        float wht = 0.0f;
        if (onOff == true) { wht = 1.0f; }
        // Starts at 1, so the base layer 0 keeps its weight; every other layer is set fully off
        // (0) or fully on (1).
        for (int i = 1; i < m_animator.layerCount; i++)
        {
            m_animator.SetLayerWeight(i, wht);
        }
    }

    // 輪郭情報初期化
    void PhysiqueInit()
    {
        // Pairs each bone whose lower-case name starts with PhysiqueNodeName with every bone whose
        // lower-case name equals the rest of that name; this nested search grows with the square
        // of the bone count.
        Transform[] allBones = this.GetComponentsInChildren<Transform>();

        foreach (var bone in allBones)
        {
            string offsetName = bone.name.ToLower();

            // "offset_"から始まるノードを対象とする
            if (!offsetName.StartsWith(PhysiqueNodeName))
            {
                continue;
            }

            // 変更対象のノードに変換
            offsetName = offsetName.Substring(PhysiqueNodeName.Length);

            foreach (var node in allBones)
            {
                string nodeName = node.name.ToLower();

                if (nodeName != offsetName)
                {
                    continue;
                }

                // オフセット値が設定されていないものは除外する
                if (bone.localPosition.magnitude <= 0.0f)
                {
                    continue;
                }

                var phy = new Physique();
                phy.m_node = node;
                phy.m_nodeOffset = bone;
                phy.m_offset.x = bone.localPosition.x;
                phy.m_offset.y = bone.localPosition.y;
                phy.m_offset.z = bone.localPosition.z;

                // Each call appends entries, and several bones with the same target name each give
                // their own entry.
                m_physiqueData.Add(phy);
            }
        }
    }

    // 輪郭
    void PhysiqueUpdate()
    {
        // 体型の変更を反映
        foreach (var phy in m_physiqueData)
        {
            // Animation rewrites the local position each frame; when the position still equals the
            // one saved after the last offset, it was not rewritten, and applying again would
            // stack offsets.
            if (phy.m_saveLocalPosition == phy.m_node.localPosition)
            {
                // 現在値が最後に反映した値と同じだったら何もしない
                continue;
            }
            // スケールがゼロの場合は適用しない（対象のノードオブジェクトを未表示にしていると位置がとんでもないことになる）
            Vector3 v = phy.m_nodeOffset.localScale;
            // Skips offsets whose offset bone is scaled to near zero on y, as the code's comment
            // says hidden nodes otherwise jump far away.
            if (v.y >= 0.001f)
            {
                // Translate moves the node by the stored offset in the node's own local axes, and
                // the resulting position is saved so the check above works next frame.
                phy.m_node.Translate(phy.m_offset);
            }
            phy.m_saveLocalPosition.x = phy.m_node.localPosition.x;
            phy.m_saveLocalPosition.y = phy.m_node.localPosition.y;
            phy.m_saveLocalPosition.z = phy.m_node.localPosition.z;
        }
    }

    /// <summary>
    /// Runs after the animator has written bone poses, so the physique offsets land on top of this
    /// frame's animation.
    /// </summary>
    void LateUpdate()
    {
        //アニメーションを適用した後のタイミング調整(輪郭情報、足元IKなど)はこの中で行うこと
        PhysiqueUpdate();
    }

    public int CalcDamage(int damageValue, ActionControllerScript gunnerAc, int gunnerParameterNo, out MissionManager.MSRangeTypeJudge typeWinLose, out float tolaranceRate, out int damageDiff )
    {
        // Thin wrapper that passes every argument and output straight to CalcDamageByRangeType.
        int ret_val = CalcDamageByRangeType(damageValue, gunnerAc, gunnerParameterNo, out typeWinLose, out tolaranceRate, out damageDiff);
        return ret_val;
    }

    /// <summary>
    /// Looks up the attacker's bullet type and turns this unit's resistance percent into a
    /// multiplier: a gun resistance of 30 gives (100 - 30) * 0.01 = 0.7.
    /// </summary>
    public float GetDamageRateByTolerance(int gunnerParameterNo)
    {
        //--- 属性検索 ---
        UnitParameter param = CsvbManager.UnitParam[gunnerParameterNo];
        float rate = 1.0f;
        // Beam, laser and saber share the beam resistance; every other bullet type keeps a rate of
        // 1.0.
        switch ((UnitParameter.PhotonBulletType)param.m_bulletType)
        {
            case UnitParameter.PhotonBulletType.Gun:
                rate = (100.0f - m_csvbUnitParameter.m_damageRateGun) * 0.01f;
                break;
            case UnitParameter.PhotonBulletType.Beam:
            case UnitParameter.PhotonBulletType.Laser:
            case UnitParameter.PhotonBulletType.BeamSaber:
                rate = (100.0f - m_csvbUnitParameter.m_damageRateBeam) * 0.01f;
                break;
        }
        return rate;
    }
    
    public int CalcDamageByRangeType(int damageValue, ActionControllerScript gunnerAc, int gunnerParameterNo, out MissionManager.MSRangeTypeJudge typeWinLose, out float toleranceRate, out int damageDiff)
    {
        // The SP marker must be read before the id is stripped, since the stripped id no longer
        // carries it.
        bool spFlag = getSpFlag( gunnerParameterNo );
        gunnerParameterNo = getGunnerParameterId(gunnerParameterNo);

        //--- ダメージ値の初期値 ---
        float damageValueF = (float)damageValue;

        //--- 戻り値初期設定 ---
        typeWinLose = MissionManager.MSRangeTypeJudge.Draw;
        // Outputs are set before the early return, so callers get Draw, a difference of 0 and a
        // rate of 1 even when no damage is dealt.
        damageDiff = 0;
        toleranceRate = 1.0f;

        //--- 被弾しない場合は、処理をここまで。 ---
        if (damageValueF <= 0.0f)
        {
            // Zero or negative incoming damage returns 0 and skips all later steps, including the
            // minimum of 1.
            return 0;
        }

        //--- ユニットパラメータ ---
        UnitParameter gunnerParam = CsvbManager.UnitParam[gunnerParameterNo];

        // Neutral multipliers; in a Draw judgment they stay at 1.
        float armorDyn = 1.0f;
        float damageDyn = 1.0f;
        float damageOtherSideDyn = 1.0f;

        //--- small確定 ---
        float armorDynDefault     = CsvbManager.ActionConstData[27].m_valueF;
        float damageDynDefault    = CsvbManager.ActionConstData[28].m_valueF;
        float armorDynSenseGood   = CsvbManager.ActionConstData[29].m_valueF;
        float damageDynSenseGood  = CsvbManager.ActionConstData[30].m_valueF;
        float armorDynsenseWeek = CsvbManager.ActionConstData[31].m_valueF;
        float damageDynsenseWeek = CsvbManager.ActionConstData[32].m_valueF;

        // SP attacks skip the range-type judgment, count as a Win and use the weak-side constants.
        if( spFlag ){
            armorDyn = armorDynsenseWeek;
            damageDyn = damageDynsenseWeek;
            typeWinLose = MissionManager.MSRangeTypeJudge.Win;
        }else{
            typeWinLose = MissionManager.JudgeMsRangeType(gunnerParam, m_csvbUnitParameter);

            // A Win raises the attacker's damage through damageDyn; a Lose adjusts it through
            // damageOtherSideDyn; each also scales this unit's armour by its sense rate.
            switch (typeWinLose)
            {
                case MissionManager.MSRangeTypeJudge.Win:
                    armorDyn = armorDynDefault * m_armorRateBySenseWeek;
                    damageDyn = damageDynDefault * gunnerAc.m_bulletDamageRateBySenseGood;
                    break;
                case MissionManager.MSRangeTypeJudge.Lose:
                    armorDyn = armorDynSenseGood * m_armorRateBySenseGood;
                    damageOtherSideDyn = damageDynSenseGood * gunnerAc.m_bulletDamageRateBySenseWeek;
                    break;
            }
        }

        //--- middle確定 ---
        float lineRateConstInfinityDyn              = CsvbManager.ActionConstData[18].m_valueF;
        float lineRateConstMoreThanLineBorder2Dyn   = CsvbManager.ActionConstData[19].m_valueF;
        float lineRateConstIndigitationConstDyn     = CsvbManager.ActionConstData[20].m_valueF;
        float lineRateConstEks2Dyn                  = CsvbManager.ActionConstData[21].m_valueF;
        float lineRateConstLineBorderDyn            = CsvbManager.ActionConstData[22].m_valueF;
        float lineRateConstLessThanLineBorder1Dyn   = CsvbManager.ActionConstData[23].m_valueF;
        float lineRateConstLimitValueCalcDyn        = CsvbManager.ActionConstData[24].m_valueF;
        float lineRateConstLimitDyn                 = CsvbManager.ActionConstData[25].m_valueF;
        float lineRateConstCalcLimitDyn             = CsvbManager.ActionConstData[26].m_valueF;

        //--- 1) ベースとなる値初期化、耐性を求める ---
        float damageMiddle = damageValueF;
        // 耐性
        toleranceRate = GetDamageRateByTolerance(gunnerParameterNo);

        // Both attacker multipliers apply to the raw damage; at most one of them differs from 1 in
        // a non-SP hit.
        float damageMiddleBaseValue = damageMiddle * damageOtherSideDyn * damageDyn;
        //--- 2) 装甲を算出する。 ---
        float armorBaseValue = armor;
        // This unit's armour, scaled by the multiplier chosen above.
        float armorMiddle = armorBaseValue * armorDyn;

        //--- 3) 補正値を算出 ---

        // 補正値を生成する。
        float lineRateConst = 1.0f;

        // 装甲とダメージの比率で補正値を決める
        float lineRateDetailInDecision = (armorMiddle / damageMiddleBaseValue);
        // The armour-to-damage ratio picks the curve constant: above the border one constant is
        // used, between the two thresholds another, and 1 otherwise.
        if (lineRateDetailInDecision > lineRateConstLineBorderDyn)
        {
            lineRateConst = lineRateConstLessThanLineBorder1Dyn;
        }
        else if (lineRateDetailInDecision > lineRateConstIndigitationConstDyn)
        {
            lineRateConst = lineRateConstEks2Dyn;
        }

        //--- 4) ダメージを算出する ---
        damageValueF = ((damageMiddleBaseValue + (damageMiddleBaseValue - armorMiddle) * lineRateConstInfinityDyn) * lineRateConstMoreThanLineBorder2Dyn
                        + damageMiddleBaseValue * damageMiddleBaseValue / armorMiddle * (1.0f - lineRateConstMoreThanLineBorder2Dyn)) * lineRateConst * lineRateConstCalcLimitDyn;

        //--- 5) リミット値追加 ---
        if ( damageValueF > lineRateConstLimitValueCalcDyn)
        {
            // The blended value mixes a linear term, D plus (D - A) times one constant, with a
            // quadratic term D*D/A; if it exceeds the limit it is replaced by the limit plus the
            // D/A ratio times a slope, so large hits grow more slowly.
            damageValueF = lineRateConstLimitValueCalcDyn + (damageMiddleBaseValue / armorMiddle) * lineRateConstLimitDyn;
        }

        //--- 6) こちらが受けるダメージレートを乗算する ---
        damageValueF *= toleranceRate;

        // SP攻撃のダメージ補正
        if (spFlag)
        {
            // Applied after the resistance rate and uses the attacker's own SP skill data.
            damageValueF = SpAttackDamageUp(damageValueF, gunnerAc.SPSkillCSVB);
        }

        // 7) スーパーアーマー
        if (gunnerAc != null)
        {
            // Melee-type bullets are scaled by combo position, except while the attacker performs
            // an SP action with an SP hit, which resets the combo hit count instead.
            if (gunnerAc.CurrentMoveState != ActionControllerScript.MOVE_STATE.SP_ACTION || spFlag == false)
            {
                switch ((UnitParameter.PhotonBulletType)gunnerParam.m_bulletType)
                {
                    case UnitParameter.PhotonBulletType.BeamSaber:
                    case UnitParameter.PhotonBulletType.ShootArmAndReturn:
                    case UnitParameter.PhotonBulletType.Strike:

                        // サーベルヒットカウントを甘くする
                        if(gunnerAc.m_slashCount - 1 == gunnerAc.m_slashHitCount + 1)
                        {
                            // When the hit count lags the slash count by two, it is raised to one
                            // below the slash count: 4 slashes with 2 hits becomes 3 hits.
                            gunnerAc.m_slashHitCount = gunnerAc.m_slashCount - 1;
                        }

                        float rate = (gunnerParam.m_saberLastFireRate + gunnerAc.m_senseSaberLastFireRate);
                        float offsetRate = 1.0f;
                        if (gunnerAc.m_slashCountMax > 1)
                        {
                            // Ramps linearly from 1.0 at hit 0 to the final rate at the last hit:
                            // with a rate of 1.5, a maximum of 3 and hit 1 it gives 1 + 0.5 * 1 /
                            // 2 = 1.25.
                            offsetRate = 1.0f + (rate - 1.0f) * gunnerAc.m_slashHitCount / (gunnerAc.m_slashCountMax - 1); 
                        }
                        else
                        {
                            offsetRate = 1.0f; 
                        }
                        damageValueF *= offsetRate;
                        break;
                }
            }
            else
            {
                gunnerAc.m_slashHitCount = 0;
            }
        }

        // A negative rate turns this SP damage adjustment off.
        if(spFlag && m_spSkillWeekRate>=0){
            damageValueF *= m_spSkillWeekRate; // effect付きSPの被弾量補正
        }


        //--- 8) ダメージ値を符号付き整数に戻し、1以上であることを保証する ---
        damageValueF = Mathf.Max((int)damageValueF, 1);

        // デバッグ用ダメージ値を通常より100000倍にする
        if (Debug.isDebugBuild)
        {
            // Debug builds only: damage from the player or the player team is multiplied when the
            // matching mission debug switch is on.
            if (gunnerAc != null)
            {
                if ((gunnerAc.IsPlayer == true && MissionManager.Ref.m_debugPlayer100000 == true) ||
                    (gunnerAc.IsPlayerTeam == true && MissionManager.Ref.m_debugPlayerTeam100000 == true))
                {
                    damageValueF *= 100000f;
                }
            }
        }

        //--- 乱数幅を追加する ---
        float basePow = Mathf.Max((int)(damageMiddleBaseValue * (damageMiddle / (damageMiddle + armorMiddle))),1);

        // The difference from the base value is taken before the random spread, so it does not
        // change between calls with the same input.
        damageDiff = (int)damageValueF - (int)basePow;
        if (damageValueF >= 2.0f)
        {
            int exp = 0;
            // Counts base-4 digits of the damage: 100 goes to 25, 6, 1, 0, giving exp 4 and a
            // spread of about plus or minus 4.
            int di = Mathf.Abs((int)damageValueF);
            while (di > 0)
            {
                di = di >> 2;
                ++exp;
            }
            // Only damage of 2 or more gets a spread, so a result of 1 stays 1.
            damageValueF += UnityEngine.Random.Range(-(float)exp, (float)exp);
        }
        //--- 1未満だった場合は１とする ---
        if (damageValueF < 1.0f)
        {
            // The spread can push small values below 1; this restores the minimum before the value
            // is cut down to an integer.
            damageValueF = 1.0f;
        }

        //--- 処理終了 ---
        return (int)damageValueF;
    }

}
