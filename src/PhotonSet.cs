/*
 * Two Photon components for networked characters live here. PhotonCharacterSyncronizer carries
 * per-frame character state: local code fills its send fields through the SetReceive setters, and
 * OnPhotonSerializeView writes them into the stream in a fixed order on the owner. The remote copy
 * reads the same order back into the receive fields, which the GetReceive getters expose.
 * PhotonSet is a base component that stores the unit and pilot ids, loads and plays pilot voices,
 * drives the appear and retreat effect, picks the model prefab, and receives PUN RPCs that it
 * forwards to the pilot's action controller. Bullet RPCs that arrive before the pilot is ready are
 * queued and replayed one per frame from Update.
 */
using Photon;
using System.Collections.Generic;
using UnityEngine;

#region CharacterSyncronizer クラス
/// <summary>
/// CharacterSyncronizerクラス
/// 各種キャラクターの同期情報を送受信する処理
/// </summary>
public class PhotonCharacterSyncronizer : Photon.MonoBehaviour
{
    #region 変数宣言
    /// <summary>送信で受け取った情報</summary>
    /// <summary>送信先のプレイヤーの位置</summary>
    private Vector3 m_receivePosition;
    /// <summary>送信先のプレイヤーの回転</summary>
    private Quaternion m_receiveRotation;
    /// <summary>送信先のアニメーションの速さ</summary>
    private float m_receiveAnimSpeed;
    /// <summary>送信先射撃ぶれの角度</summary>
    private float m_receiveShotDeg;
    /// <summary>送信先X軸ダッシュアニメーション速度補正</summary>
    private float m_receiveAnimXDash;
    /// <summary>送信先Z軸ダッシュアニメーション速度補正</summary>
    private float m_receiveAnimZDash;
    /// <summary>送信先目標地点高さ補正</summary>
    private float m_receiveHeightAim;
    /// <summary>送信先HP値</summary>
    private int m_receiveHitPoint;
    /// <summary>送信先最大HP値</summary>
    private int m_receiveMaxHitPoint;
    /// <summary>送信先ゲージ配列</summary>
    private int[] m_receiveSPGauge;
    /// <summary>現在のダウン値</summary>
    private float m_receiveCurrentDownValue;
    /// <summary>残りの小ダウン時間</summary>
    private float m_receiveCurrentDownTime;
    /// <summary>送信元の状態フラグ</summary>
    private int m_receiveIsParamKind;

    /// <summary>送信で送る情報</summary>
    /// <summary>送信先のプレイヤーの位置</summary>
    private Vector3 m_sendPosition;
    /// <summary>送信先のプレイヤーの回転</summary>
    private Quaternion m_sendRotation;
    /// <summary>送信先のアニメーションの速さ</summary>
    private float m_sendAnimSpeed;
    /// <summary>送信先射撃ぶれの角度</summary>
    private float m_sendShotDeg;
    /// <summary>送信先X軸ダッシュアニメーション速度補正</summary>
    private float m_sendAnimXDash;
    /// <summary>送信先Z軸ダッシュアニメーション速度補正</summary>
    private float m_sendAnimZDash;
    /// <summary>送信先目標地点高さ補正</summary>
    private float m_sendHeightAim;
    /// <summary>送信先HP値</summary>
    private int m_sendHitPoint;
    /// <summary>送信先最大HP値</summary>
    private int m_sendMaxHitPoint;
    /// <summary>送信先ゲージ配列</summary>
    private int[] m_sendSPGauge;
    /// <summary>現在のダウン値</summary>
    private float m_sendCurrentDownValue;
    /// <summary>残りの小ダウン時間</summary>
    private float m_sendCurrentDownTime;
    /// <summary>送信元の状態フラグ</summary>
    private int m_sendIsParamKind;

    /// <summary>PhotonCharacterSyncronizerが送信するパラメータの総数</summary>
    private int m_SendParamTotalNum;
    #endregion

    /// <summary>
    /// Each member is a single bit, so several states can be held at once in one int
    /// (m_sendIsParamKind and m_receiveIsParamKind) and tested or changed independently.
    /// </summary>
    public enum IsParamKind
    {
        /// <summary>不明</summary>
        Unknown = 0x01,
        /// <summary>射撃</summary>
        Fire = 0x02,
        /// <summary>ダッシュ</summary>
        Run = 0x04,
        /// <summary>ガード</summary>
        Guard = 0x08,
        /// <summary>ジャンプ</summary>
        Jump = 0x10,
        /// <summary>ブースト</summary>
        Dash = 0x20,
        /// <summary>地上系</summary>
        Ground = 0x40
    }

    #region プロパティ
    //送信で受け取った情報
    /// <summary>送信先のプレイヤーの位置取得プロパティ</summary>
    public Vector3 GetReceivePos{ get{ return m_receivePosition; } }
    /// <summary>送信先のプレイヤーの回転取得プロパティ</summary>
    public Quaternion GetReceiveRota{ get{ return m_receiveRotation; } }
    /// <summary>送信先のアニメーションの速さ取得プロパティ</summary>
    public float GetReceiveAnimSpeed{ get{ return m_receiveAnimSpeed; } }
    /// <summary>送信先射撃ぶれの角度取得プロパティ</summary>
    public float GetReceiveShotDeg{ get{ return m_receiveShotDeg; } }
    /// <summary>送信先X軸ダッシュアニメーション速度補正</summary>
    public float GetReceiveAnimXDash { get { return m_receiveAnimXDash; } }
    /// <summary>送信先Z軸ダッシュアニメーション速度補正</summary>
    public float GetReceiveAnimZDash { get { return m_receiveAnimZDash; } }
    /// <summary>送信先目標地点高さ補正</summary>
    public float GetReceiveHeightAim { get { return m_receiveHeightAim; } }
    /// <summary>送信先HP値</summary>
    public int GetReceiveHitPoint { get { return m_receiveHitPoint; } set { m_receiveHitPoint = value; } }
    /// <summary>送信先最大HP値</summary>
    public int GetReceiveMaxHitPoint { get { return m_receiveMaxHitPoint; } }
    /// <summary>送信先ゲージ配列</summary>
    public int[] GetReceiveSPGauge { get { return m_receiveSPGauge; } }
    /// <summary>送信先ダウン値</summary>
    public float GetReceiveCurrentDownValue { get { return m_receiveCurrentDownValue; } }
    /// <summary>送信先残りダウン時間</summary>
    public float GetReceiveCurrentDownTime { get { return m_receiveCurrentDownTime; } }
    /// <summary>送信先 IsKind フラグ</summary>
    public bool GetReceiveParamKind(IsParamKind isKind)
    {
        // Tests bits of the last received flags. With a received value of 0x22 (Fire and Dash),
        // asking for Fire or Dash gives true and asking for Run (0x04) gives false. A combined
        // value passed in returns true if any one of its bits is set.
        return ((m_receiveIsParamKind & (int)isKind) != 0);
    }

    //送信で送る情報
    /// <summary>送信先のプレイヤーの位置SETプロパティ</summary>
    public Vector3 SetReceivePos{ set{ m_sendPosition = value; } }
    /// <summary>送信先のプレイヤーの回転SETプロパティ</summary>
    public Quaternion SetReceiveRota{ set{ m_sendRotation = value; } }
    /// <summary>送信先のアニメーションの速さSETプロパティ</summary>
    public float SetReceiveAnimSpeed{ set{ m_sendAnimSpeed = value; } }
    /// <summary>送信先の射撃ぶれの角度SETプロパティ</summary>
    public float SetReceiveShotDeg{ set{ m_sendShotDeg = value; } }
    /// <summary>送信先X軸ダッシュアニメーション速度補正</summary>
    public float SetReceiveAnimXDash { set { m_sendAnimXDash = value; } }
    /// <summary>送信先Z軸ダッシュアニメーション速度補正</summary>
    public float SetReceiveAnimZDash { set { m_sendAnimZDash = value; } }
    /// <summary>送信先目標地点高さ補正</summary>
    public float SetReceiveHeightAim { set { m_sendHeightAim = value; } }
    /// <summary>送信先HP値</summary>
    public int SetReceiveHitPoint { set { m_sendHitPoint = value; } }
    /// <summary>送信先最大HP値</summary>
    public int SetReceiveMaxHitPoint { set { m_sendMaxHitPoint = value; } }
    /// <summary>送信先ゲージ配列</summary>
    public int[] SetReceiveSPGauge { set { m_sendSPGauge = value; } }
    /// <summary>送信先ダウン値</summary>
    public float SetReceiveCurrentDownValue { set { m_sendCurrentDownValue = value; } }
    /// <summary>送信先残りダウン時間</summary>
    public float SetReceiveCurrentDownTime { set { m_sendCurrentDownTime = value; } }
    /// <summary>送信先 IsKind フラグ</summary>
    public void SetReceiveParamKind(IsParamKind IsKind, bool isVal)
    {
        // Only the given bit changes and the others stay as they were, so callers can switch
        // states separately before the next serialization sends the whole int.
        if (isVal)
        {
            // Setting a bit ORs it in: 0x22 with Run set becomes 0x26.
            m_sendIsParamKind |= (int)IsKind;
        }
        else
        {
            // Clearing ANDs with the inverted mask: 0x26 with Fire cleared becomes 0x24.
            m_sendIsParamKind &= ~((int)IsKind);
        }
    }
    #endregion

    #region フレーム動作
    /// <summary>
    /// Unity側から提供されているメソッド
    /// 最初のフレームのアップデートが呼ばれる前に呼び出される
    /// 初期化処理とかに使う
    /// </summary>
    private void Start()
    {
        // Counts the instance fields whose names begin with "m_send" so the receiving side knows
        // how many items a complete update holds.
        System.Type type = typeof(PhotonCharacterSyncronizer);
        System.Reflection.MemberInfo[] members = type.GetMembers(System.Reflection.BindingFlags.Public |
                                                                 System.Reflection.BindingFlags.NonPublic |
                                                                 System.Reflection.BindingFlags.Instance);
        int num = 0;
        foreach (System.Reflection.MemberInfo member in members)
        {
            if (string.IsNullOrEmpty(member.Name) == true) continue;
            // StartsWith is case-sensitive here, so m_SendParamTotalNum itself is not counted, and
            // properties such as SetReceivePos fail the field check below. The thirteen m_send
            // fields give 13, matching the thirteen SendNext calls. A new sent value therefore
            // needs both an m_send field and a SendNext/ReceiveNext pair in the same position.
            if (member.Name.StartsWith("m_send") == false) continue;
            if (member.MemberType != System.Reflection.MemberTypes.Field) continue;

            num++;
        }
        // If nothing matched, the total stays 0. It is also 0 until Start has run, and in both
        // cases the length check in OnPhotonSerializeView lets every stream through.
        if (num > 0) m_SendParamTotalNum = num;
    }

    /// <summary>
    /// メッセージの送受信がある度に、呼ばれる
    /// </summary>
    /// <param name="stream">送受信したメッセージ本体</param>
    /// <param name="info">メッセージのメタ情報</param>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        //送信メッセージか判定
        if (stream.isWriting)
        {
            //送信する内容を順番に送る
            stream.SendNext(m_sendPosition);
            // The order of these calls is the wire format. The reading branch must unbox items in
            // exactly this sequence, or values land in the wrong fields or the casts throw.
            stream.SendNext(m_sendRotation);
            stream.SendNext(m_sendAnimSpeed);
            stream.SendNext(m_sendShotDeg);
            stream.SendNext(m_sendAnimXDash);
            stream.SendNext(m_sendAnimZDash);
            stream.SendNext(m_sendHeightAim);
            stream.SendNext(m_sendHitPoint);
            stream.SendNext(m_sendMaxHitPoint);
            // The gauge array is written as a single stream item; it stays null until
            // SetReceiveSPGauge has been given an array.
            stream.SendNext(m_sendSPGauge);
            stream.SendNext(m_sendCurrentDownValue);
            stream.SendNext(m_sendCurrentDownTime);
            // The flag int goes last as one value, carrying every bit set through
            // SetReceiveParamKind.
            stream.SendNext(m_sendIsParamKind);
        }
        else
        {
            //受信データ個数分の領域が無ければ受信メッセージ不完全なので受信処理を抜ける
            if (stream.Count < m_SendParamTotalNum) return;
            //受信したメッセージを順番に受け取る
            m_receivePosition = (Vector3)stream.ReceiveNext();
            // Each unboxing cast must match the type written at the same position by the sender;
            // for example, a float arriving where a Quaternion is expected throws here.
            m_receiveRotation = (Quaternion)stream.ReceiveNext();
            m_receiveAnimSpeed = (float)stream.ReceiveNext();
            m_receiveShotDeg = (float)stream.ReceiveNext();
            m_receiveAnimXDash = (float)stream.ReceiveNext();
            m_receiveAnimZDash = (float)stream.ReceiveNext();
            m_receiveHeightAim = (float)stream.ReceiveNext();
            // The received value overwrites anything a local caller stored through the
            // GetReceiveHitPoint setter, on every update.
            m_receiveHitPoint = (int)stream.ReceiveNext();
            m_receiveMaxHitPoint = (int)stream.ReceiveNext();
            // The received array replaces the previous reference rather than being copied into it,
            // so arrays fetched earlier through GetReceiveSPGauge keep their old contents.
            m_receiveSPGauge = (int[])stream.ReceiveNext();
            m_receiveCurrentDownValue = (float)stream.ReceiveNext();
            m_receiveCurrentDownTime = (float)stream.ReceiveNext();
            // Stored as one int; individual states are read back with GetReceiveParamKind.
            m_receiveIsParamKind = (int)stream.ReceiveNext();
        }
    }
    #endregion
}
#endregion

/// <summary>
/// PhotonSetクラス
/// 各種キャラクターに必要な同一の複数クラスで使われるメンバ変数やメソッドの処理
/// </summary>
public class PhotonSet : Photon.MonoBehaviour
{
    #region 変数宣言
    /// <summary>MSM ID</summary>
    protected int m_msId;
    /// <summary>Pilot Master ID</summary>
    protected int m_pilotMasterId;
    /// <summary>Pilotスクリプト</summary>
    protected Pilot m_pilot;
    /// <summary>LinkEffectAid</summary>
    protected LinkAid m_LinkAid;
    /// <summary>登場・退散用エフェクト</summary>
    protected EffectObject m_effAppear;
    /// <summary>ボイス再生フラグ</summary>
    protected bool m_isVoicePlay;
    /// <summary>cue用acb名</summary>
    string m_voiceAcbName = string.Empty;

    List<string> m_tmpEffectName;
    List<string> m_tmpResEffectName;
    List<string> m_tmpAddBulletName;
    List<int> m_tmpId1;
    List<int> m_tmpResId1;
    List<int> m_tmpAddId1;
    List<int> m_tmp_fmcd_unit_param_no;
    List<int> m_tmp_Resfmcd_unit_param_no;
    List<int> m_tmp_Addfmcd_unit_param_no;
    List<int[]> m_tmp_fmcd_sp_param_no;
    List<int[]> m_tmp_Resfmcd_sp_param_no;
    List<int[]> m_tmp_Addfmcd_sp_param_no;
    List<int> m_tmp_spSkillIndex;
    List<int> m_tmpRes_spSkillIndex;
    bool m_reservedBulletWithViewID = false;
    bool m_reservedResBulletWithViewID = false;
    bool m_reservedAddBulletWithViewID = false;
    #endregion

    #region プロパティ

    /// <summary>プレハブのリソースルート</summary>
    static string m_prefabResourcesRoot = "Prefabs/Action/MsmModel/";
    #endregion

    /// <summary>
    /// MSM ID
    /// </summary>
    /// <param name="msId"></param>
    public void SetCreateMsId(int msId)
    {
        // The id is stored even when it fails the check; a value of zero or below only produces an
        // error log.
        m_msId = msId;

        if(0 >= m_msId){ Debug.LogError("MSM No Error= " + m_msId); }
    }

    /// <summary>
    /// MSM IDを返す.
    /// </summary>
    /// <returns>MSM ID</returns>
    public int GetMsId()
    {
        return m_msId;
    }

    /// <summary>
    /// PilotMasterId
    /// </summary>
    /// <param name="pilotMasterId"></param>
    /// <param name="voice"></param>
    public void SetPilotMasterId(int pilotMasterId, bool voice)
    {
        // The voice flag decides whether DownloadAssetBundleVoice and PlayVoice do anything at
        // all.
        m_pilotMasterId = pilotMasterId;
        m_isVoicePlay = voice;
  
        // Zero is accepted here; only a negative id logs an error, and the value is kept either
        // way.
        if (0 > m_pilotMasterId) { Debug.LogError("Pilot Master Id Error= " + m_pilotMasterId); }
    }

    /// <summary>
    /// Pilot Master IDを返す.
    /// </summary>
    /// <returns>Pilot Master ID</returns>
    public int GetPilotMasterId()
    {
        return m_pilotMasterId;
    }

    public void DownloadAssetBundleVoice()
    {
        // With voices off, no cue sheet is loaded, so m_voiceAcbName stays empty and PlayVoice
        // also returns early.
        if (!m_isVoicePlay)
        {
            return;
        }


        // Only pilots whose parameter row has m_playerVoice equal to 1 get a sheet; a missing row
        // is skipped without a log.
        PilotParameter PlaParam = CsvbManager.GetPilotParameter(m_pilotMasterId);
        if (PlaParam != null && PlaParam.m_playerVoice == 1)
        {
            // The sheet name is the pilot id padded to six digits; for example, pilot 42 gives
            // "VOICE000042".
            m_voiceAcbName = string.Format("VOICE{0:D6}", m_pilotMasterId);
            // The name is assigned before the load starts, so PlayVoice's name check passes from
            // then on. The cue sheet is registered for action voices only when the load callback
            // runs.
            CriSoundManager.StartLoadAcb(m_voiceAcbName, () =>
            {
                CriSoundManager.SetActionVoiceCueSheet(m_voiceAcbName);
            });
        }
    }

    /// <param name="cueName"></param>
    public void PlayVoice(string cueName)
    {
        //ボイス再生フラグがfalseなら再生しない
        if (!m_isVoicePlay)
        {
            return;
        }

        // Playback is skipped silently if voices are disabled, no cue is given, or
        // DownloadAssetBundleVoice set no sheet name, checked in that order.
        if (string.IsNullOrEmpty(cueName))
        {
            return;
        }

        if (string.IsNullOrEmpty(m_voiceAcbName))
        {
            return;
        }

        // The voice is played on this GameObject, using the sheet and cue names.
        CriSoundManager.PlayActionVoice(this.gameObject, m_voiceAcbName, cueName);
        return;
    }

    public virtual void InitAppear()
    {
        // This must run before PlayAppear, PlayRetreat or SetAppearSize, which all use m_effAppear
        // without a null check.
        m_effAppear = EffectObject.Create(this.gameObject, "effAppear", -1, null);
    }

    public virtual void PlayAppear()
    {
        // Reparenting puts the effect under the pilot so it follows it, then it plays once at the
        // pilot's current world position.
        m_effAppear.ObjectTransform.parent = m_pilot.transform;
        m_effAppear.PlayOneShot(new Vector3(m_pilot.transform.position.x, m_pilot.transform.position.y, m_pilot.transform.position.z));
        CriSoundManager.PlayCommonSe("SE_SYS_POPUP_ENEMY");
        // The same effect object serves both arrival and retreat. The "retreat" animator parameter
        // chooses between them: false here, true in PlayRetreat, each paired with its own common
        // sound effect.
        m_effAppear.SetAnimatorIntParameter("retreat", false);
    }

    /// <param name="size"></param>
    public virtual void SetAppearSize(UnitParameter.Size size)
    {
        // The size enum value offsets into two blocks of the constant table: index 67 plus size
        // gives the scale used for both x and z, and 72 plus size gives y. A size whose int value
        // is 2 reads entries 69 and 74.
        ActionConstData[] csvData = CsvbManager.ActionConstData;

        // xz平面の大きさに合わせる
        float xz = csvData[67 + (int)size].m_valueF;
        float y = csvData[72 + (int)size].m_valueF;
        // x and z share one value, so the effect keeps the same proportions on the ground plane
        // while its height scales separately.
        m_effAppear.ObjectTransform.localScale = new Vector3(xz, y, xz);
    }

    public virtual void PlayRetreat()
    {
        // Mirrors PlayAppear, differing only in the sound and in setting "retreat" to true.
        m_effAppear.ObjectTransform.parent = m_pilot.transform;
        m_effAppear.PlayOneShot(new Vector3(m_pilot.transform.position.x, m_pilot.transform.position.y, m_pilot.transform.position.z));
        CriSoundManager.PlayCommonSe("SE_SYSTEM17");
        m_effAppear.SetAnimatorIntParameter("retreat", true);
    }

    /// <returns></returns>
    public GameObject GetMsmResource()
    {
        // The unit row is looked up by m_msId, so SetCreateMsId must already have been called with
        // an id the table holds.
        UnitParameter parameter = CsvbManager.UnitParam[m_msId];
        GameObject obj = null;

        string modelName = parameter.GetModelName();
        //常駐プレハブの場合
        if (parameter.m_onMemory == 0)
        {
            // When m_onMemory is 0, the prefab is fetched by model name through
            // AssetBundleMsmPrefab.
            obj = AssetBundleMsmPrefab.GetResource(modelName);
            if (null == obj)
            {
                // The missing-prefab error is logged only while the room is in the Game state, but
                // the method returns null in every state, so callers have to check the result.
                if (PhotonRoomManager.roomState == PhotonRoomManager.RoomState.Game)
                {
                    Debug.LogError("アセットバンドルされたプレハブ " + modelName + "が見つかりません！");
                }
                return null;
            }
        }

        else //通常プレハブの場合
        {
            // Otherwise the prefab is loaded from Resources under the fixed root; a model name "X"
            // resolves to "Prefabs/Action/MsmModel/X".
            obj = Resources.Load(m_prefabResourcesRoot + modelName) as GameObject;
            if (null == obj)
            {
                if (PhotonRoomManager.roomState == PhotonRoomManager.RoomState.Game)
                {
                    Debug.LogError(m_prefabResourcesRoot + "にプレハブ " + modelName + "がありません");
                }
                return null;
            }

        }

        return obj;
    }

    #region RPCメソッド
    /// <summary>
    /// 受け取ったダメージ情報でダメージ処理を行う
    /// </summary>
    /// <param name="playerID">処理を行うプレイヤーのID</param>
    /// <param name="velocity">ダメージを受けたオブジェクトが取得していた速さ</param>
    /// <param name="csvbParameterNo">ダメージを与えた対象のCSVB_Parameter_No</param>
    [PunRPC]
    public virtual void CallDamage(int playerID, Vector3 velocity, int damageResult, int csvbParameterNo, int typeWinLose, float tolaranceRate, float damageDiff,
                                   bool addIsStun, float downValue, float currentDownValue, int forceDamage, bool isStrikersBurst, bool isPartsDamage)
    {
        //受けたパラメータから情報を処理
        m_pilot.m_actionController.CharacterDamage(playerID, velocity, damageResult,
                                                   csvbParameterNo, (MissionManager.MSRangeTypeJudge)typeWinLose,
                                                   tolaranceRate, damageDiff, addIsStun, downValue, currentDownValue, forceDamage, isStrikersBurst, isPartsDamage);
    }

    /// <summary>
    /// SPスキル開始
    /// </summary>
    /// <param name="in_SpSkillIndex">スキル番号</param>
    [PunRPC]
    public virtual void SPSkillStart(int in_SpSkillIndex)
    {
        //受けたパラメータから情報を処理
        m_pilot.m_actionController.SPSkillStart(in_SpSkillIndex);
    }

    /// <summary>
    /// SPスキル終了
    /// </summary>
    [PunRPC]
    public virtual void SpSkillEnd()
    {
        //受けたパラメータから情報を処理
        m_pilot.m_actionController.SpSkillEnd();
    }

    /// <summary>
    /// SPスキル強制終了
    /// </summary>
    [PunRPC]
    public virtual void PhotonSPSkillEndForce()
    {
        //受けたパラメータから情報を処理
        m_pilot.m_actionController.PhotonSPSkillEndForce();
    }

    /// <summary>
    /// パーツ破壊
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="pLockonName"></param>
    [PunRPC]
    public void PartsBreak(int damage, string pLockonName)
    {
        // Like the other forwarding RPCs here, this uses m_pilot.m_actionController directly, so
        // the pilot must already be set when the call arrives.
        m_pilot.m_actionController.PartsBreak(damage, pLockonName);
    }

    /// <summary>
    /// No arguments are passed; the action controller chooses the motion itself.
    /// </summary>
    [PunRPC]
    public void RequestSaberAttackMotion()
    {
        m_pilot.m_actionController.RequestSaberAttackMotion();
    }

    /// <summary>
    /// ステップ移動を行う
    /// </summary>
    [PunRPC]
    public void StepMove(float axisH, float axisV)
    {
        // The axis values are passed to the controller exactly as the sender supplied them.
        m_pilot.m_actionController.StepMove(axisH, axisV);
    }

    /// <summary>
    /// 同期バレットを追加する
    /// </summary>
    /// <param name="bulletName">バレット名</param>
    [PunRPC]
    public void AddBullet(string bulletName, int id1, int fmcd_unit_param_no, int[] fmcd_sp_param_no)
    {
        // If the pilot or its controller isn't ready, the call is stored instead of dropped, and
        // Update replays it later.
        if (m_pilot == null || m_pilot.m_actionController == null)
        {
            //ロケテも料金かからないし取りあえずゴリ押し
            m_reservedAddBulletWithViewID = true; // 予約を入れる

            // The lists are created on first need, and the reserve flag is only set alongside
            // them, so Update never indexes a list that doesn't exist yet.
            if (m_tmpAddBulletName == null) m_tmpAddBulletName = new List<string>();
            if (m_tmpAddId1 == null) m_tmpAddId1 = new List<int>();
            if (m_tmp_Addfmcd_unit_param_no == null) m_tmp_Addfmcd_unit_param_no = new List<int>();
            if (m_tmp_Addfmcd_sp_param_no == null) m_tmp_Addfmcd_sp_param_no = new List<int[]>();


            // The four lists run in parallel: entry i of each belongs to the same call, so they
            // must always be added to and removed from together.
            m_tmpAddBulletName.Add(bulletName);
            m_tmpAddId1.Add(id1);
            m_tmp_Addfmcd_unit_param_no.Add(fmcd_unit_param_no);
            m_tmp_Addfmcd_sp_param_no.Add(fmcd_sp_param_no);
            return;
        }

        //受けたパラメータから情報を処理
        m_pilot.m_actionController.AddBullet(bulletName, id1, fmcd_unit_param_no, fmcd_sp_param_no);
    }

    /// <summary>
    /// 同期バレットを生成する
    /// </summary>
    /// <param name="effectName">エフェクト名（プレハブ名）</param>
    [PunRPC]
    public void CreateBulletWithViewID(string effectName, int id1, int fmcd_unit_param_no, int[] fmcd_sp_param_no, int spSkillIndex)
    {
        // Besides a missing pilot or controller, this call is also deferred while EffectManager
        // can't supply the effect prefab.
        if (m_pilot == null || m_pilot.m_actionController == null || EffectManager.GetResource(effectName) == null)
        {
            //ロケテも料金かからないし取りあえずゴリ押し
            m_reservedBulletWithViewID = true; // 予約を入れる

            if (m_tmpEffectName == null) m_tmpEffectName = new List<string>();
            if (m_tmpId1 == null) m_tmpId1 = new List<int>();
            if (m_tmp_fmcd_unit_param_no == null) m_tmp_fmcd_unit_param_no = new List<int>();
            if (m_tmp_fmcd_sp_param_no == null) m_tmp_fmcd_sp_param_no = new List<int[]>();
            if (m_tmp_spSkillIndex == null) m_tmp_spSkillIndex = new List<int>();


            // The same parallel-list rule applies here, across five lists that include the skill
            // index.
            m_tmpEffectName.Add(effectName);
            m_tmpId1.Add(id1);
            m_tmp_fmcd_unit_param_no.Add(fmcd_unit_param_no);
            m_tmp_fmcd_sp_param_no.Add(fmcd_sp_param_no);
            m_tmp_spSkillIndex.Add(spSkillIndex);
            return;
        }

        //受けたパラメータから情報を処理
        m_pilot.m_actionController.CreateBulletWithViewID(effectName, id1, fmcd_unit_param_no, fmcd_sp_param_no, spSkillIndex);
    }

    /// <summary>
    /// viewId付きの同期バレットを生成する
    /// </summary>
    /// <param name="effectName"></param>
    /// <param name="viewId"></param>
    /// <param name="fmcd_unit_param_no"></param>
    /// <param name="fmcd_sp_param_no"></param>
    /// <param name="spSkillIndex"></param>
    [PunRPC]
    public void CreateResBulletWithViewID(string effectName, int viewId, int fmcd_unit_param_no, int[] fmcd_sp_param_no, int spSkillIndex)
    {
        // Only the pilot and controller are checked before deferring; the effect resource is not.
        if (m_pilot == null || m_pilot.m_actionController == null)
        {
            //ロケテも料金かからないし取りあえずゴリ押し
            m_reservedResBulletWithViewID = true; // 予約を入れる

            if (m_tmpResEffectName == null) m_tmpResEffectName = new List<string>();
            if (m_tmpResId1 == null) m_tmpResId1 = new List<int>();
            if (m_tmp_Resfmcd_unit_param_no == null) m_tmp_Resfmcd_unit_param_no = new List<int>();
            if (m_tmp_Resfmcd_sp_param_no == null) m_tmp_Resfmcd_sp_param_no = new List<int[]>();
            if (m_tmpRes_spSkillIndex == null) m_tmpRes_spSkillIndex = new List<int>();


            m_tmpResEffectName.Add(effectName);
            // The view id is kept in m_tmpResId1 and replayed as the viewId argument.
            m_tmpResId1.Add(viewId);
            m_tmp_Resfmcd_unit_param_no.Add(fmcd_unit_param_no);
            m_tmp_Resfmcd_sp_param_no.Add(fmcd_sp_param_no);
            m_tmpRes_spSkillIndex.Add(spSkillIndex);
            return;
        }

        //受けたパラメータから情報を処理
        m_pilot.m_actionController.CreateResBulletWithViewID(effectName, viewId, fmcd_unit_param_no, fmcd_sp_param_no, spSkillIndex);
    }


    /// <summary>
    /// 各プレイヤーのアニメーションステートをあわせる
    /// </summary>
    [PunRPC]
    public void SyncAnimationManagerState()
    {
        // Skipped when no AnimationManager instance exists on this client.
        if (AnimationManager.GetInstance != null)
        {
            AnimationManager.GetInstance.setForceSkip();
        }
    }


    /// <summary>
    /// センス系パラメータを加算する
    /// </summary>
    /// <param name="senseType">対応するバレットのsenseType</param>
    /// <param name="addParam">加算値</param>
    /// <param name="addTime">加算時間</param>
    /// <param name="bulletViewId">バレットのviewId</param>
    [PunRPC]
    public void photonSenseAddParam(int senseType, float addParam, float addTime, int bulletViewId)
    {
        // The arguments go to the action controller unchanged.
        m_pilot.m_actionController.photonSenseAddParam(senseType, addParam, addTime, bulletViewId);
    }
    #endregion

    #region フレーム動作
    /// <summary>
    /// Unity側から提供されているメソッド
    /// 最初のフレームのアップデートが呼ばれる前に呼び出される
    /// 初期化処理とかに使う
    /// </summary>
    void Start()
    {
        
    }

    /// <summary>
    /// Unity側から提供されている関数群
    /// 毎フレームの更新ごとに呼び出される
    /// Updateの処理順序はランダム
    /// コルーチンで再開される場合は最後に呼ばれる
    /// </summary>
    public virtual void Update()
    {
        // Subclasses that override Update must call this base version, or queued calls are never
        // replayed. At most one deferred CreateBulletWithViewID is replayed per frame, oldest
        // first. If the front entry's effect is still unavailable, the later entries wait behind
        // it, so three queued calls need three frames once everything is ready.
        if (m_reservedBulletWithViewID && m_pilot != null && m_pilot.m_actionController != null && EffectManager.GetResource(m_tmpEffectName[0]) != null)
        {
            // Going back through the RPC method repeats its readiness checks; they already hold
            // here, so it forwards to the controller.
            this.CreateBulletWithViewID(m_tmpEffectName[0], m_tmpId1[0], m_tmp_fmcd_unit_param_no[0], m_tmp_fmcd_sp_param_no[0], m_tmp_spSkillIndex[0]);

            // Removing index 0 from every list keeps them aligned.
            m_tmpEffectName.RemoveAt(0);
            m_tmpId1.RemoveAt(0);
            m_tmp_fmcd_unit_param_no.RemoveAt(0);
            m_tmp_fmcd_sp_param_no.RemoveAt(0);
            m_tmp_spSkillIndex.RemoveAt(0);

            // The flag drops only once every list is empty; otherwise the next frame takes the
            // next entry.
            if (m_tmpEffectName.Count <= 0 && m_tmpId1.Count <= 0 && m_tmp_fmcd_unit_param_no.Count <= 0 && m_tmp_fmcd_sp_param_no.Count <= 0 && m_tmp_spSkillIndex.Count <= 0)
            {
                m_reservedBulletWithViewID = false;
            }
        }

        // The same one-per-frame replay runs for view-id bullets, without the effect resource
        // check.
        if (m_reservedResBulletWithViewID && m_pilot != null && m_pilot.m_actionController != null)
        {
            this.CreateResBulletWithViewID(m_tmpResEffectName[0], m_tmpResId1[0], m_tmp_Resfmcd_unit_param_no[0], m_tmp_Resfmcd_sp_param_no[0], m_tmpRes_spSkillIndex[0]);

            m_tmpResEffectName.RemoveAt(0);
            m_tmpResId1.RemoveAt(0);
            m_tmp_Resfmcd_unit_param_no.RemoveAt(0);
            m_tmp_Resfmcd_sp_param_no.RemoveAt(0);
            m_tmpRes_spSkillIndex.RemoveAt(0);

            if (m_tmpResEffectName.Count <= 0 && m_tmpResId1.Count <= 0 && m_tmp_Resfmcd_unit_param_no.Count <= 0 && m_tmp_Resfmcd_sp_param_no.Count <= 0 && m_tmpRes_spSkillIndex.Count <= 0)
            {
                m_reservedResBulletWithViewID = false;
            }
        }


        // Queued AddBullet calls go straight to the controller rather than through AddBullet, then
        // the front entry is popped from each of the four lists.
        if (m_reservedAddBulletWithViewID && m_pilot != null && m_pilot.m_actionController != null)
        {
            m_pilot.m_actionController.AddBullet(m_tmpAddBulletName[0], m_tmpAddId1[0], m_tmp_Addfmcd_unit_param_no[0], m_tmp_Addfmcd_sp_param_no[0]);

            m_tmpAddBulletName.RemoveAt(0);
            m_tmpAddId1.RemoveAt(0);
            m_tmp_Addfmcd_unit_param_no.RemoveAt(0);
            m_tmp_Addfmcd_sp_param_no.RemoveAt(0);

            if (m_tmpAddBulletName.Count <= 0 && m_tmpAddId1.Count <= 0 && m_tmp_Addfmcd_unit_param_no.Count <= 0 && m_tmp_Addfmcd_sp_param_no.Count <= 0)
            {
                m_reservedAddBulletWithViewID = false;
            }
        }
    }
    #endregion

}
