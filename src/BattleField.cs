/*
 * Builds a ring-shaped wall around a generator's position out of repeated wall pieces. When a
 * generator is shown, a scale tween opens the ring. The ring's alpha then follows how close the
 * player is to its edge, and units that leave it are pulled back to its centre. Start loads the
 * prefabs, lays out the pieces under one root and hides it. DispOn(gen) positions and grows the
 * root, brings lagging wing units forward, shows the battle number and may play a pilot voice.
 * Update does any of this only in the Game room state and otherwise calls DispOff. The m_playOpen
 * flag is set by DispOn and cleared when the tween finishes; while it is set, fading and the
 * containment check are skipped. The static m_bfVoicePilotId is shared by all instances until
 * Initialize clears it.
 */
using UnityEngine;
using System.Collections.Generic;
[AddComponentMenu("Script/Action/Battle Field (バトルフィールド)")]
public class BattleField : MonoBehaviour {
/// <summary>
/// Number of wall effect objects Start creates into m_wallEffect.
/// </summary>
const int	m_wallEffectCount = 3;

	bool					m_playOpen;			//開く音を鳴らしたかどうか
	MeshColor				m_alphaController;
	/// <summary>
	/// Pieces per quarter circle; Start places four per step, so 5 gives a ring of 20 pieces, 18°
	/// apart.
	/// </summary>
	int						m_DivideSideCount = 5;
	/// <summary>
	/// Ring radius at root scale 1; DispOn scales the root by m_generatorRadius / m_radius so the
	/// ring matches the generator's field size.
	/// </summary>
	float					m_radius = 23;
	/// <summary>
	/// Divisor in Start that, together with m_localScale.x, turns one side length of the ring into
	/// a piece's x/z scale.
	/// </summary>
	float					m_modelSize = 6;
	int						m_objectCount;
	GameObject				m_root;
	List<GameObject>		m_objects = new List<GameObject>();
	/// <summary>
	/// x feeds each piece's width; y is used directly as each piece's y scale.
	/// </summary>
	Vector3					m_localScale = new Vector3(30,4,30);
	/// <summary>
	/// Reused vector for the root scale; x and z at 0 leave the ring flat until the tween grows
	/// them.
	/// </summary>
	Vector3					m_mainScale = new Vector3(0,1,0);
	// 最大値と移動距離、速さ
	float					m_generatorRadius;
	/// <summary>
	/// Multiplies the final alpha written in Update.
	/// </summary>
	float					m_alphaMax = 1.0f;
	/// <summary>
	/// Depth of the band inside the edge over which the target alpha runs from 0 to 1.
	/// </summary>
	float					m_alphaLength = 5.0f;
	/// <summary>
	/// Alpha change per second of game-scaled time while easing toward the target.
	/// </summary>
	float					m_alphaSpeed = 1.0f;
	GameObject				m_resourceModel;
	GameObject				m_resourceRootModel;
	// チェックインターバル
	float					m_checkIntervalTimeCount;
	/// <summary>
	/// Seconds of game-scaled time between containment checks.
	/// </summary>
	float					m_checkIntervalTime = 3.0f;
	// 壁エフェクト
	List<EffectObject>	m_wallEffect;
	// 表示するジェネレーター
	QuestSetting.Generator	m_dispGen;
	/// <summary>
	/// ジェネレーター拡張の拡大アニメ
	/// </summary>
	TweenScale				m_fieldTweenScale;
	/// <summary>
	/// バトルフィールド表示時のボイスを鳴らしたパイロット
	/// </summary>
	static int				m_bfVoicePilotId;

	//=======================================================================
	public bool isExpandMidFiledInPlayer() {
		// Returns false only while the ring is expanding, that is while the root's x scale is
		// above 0 but below the target scale. For example, a target of 2 and a current scale of
		// 1.2 gives false. A missing generator, manager or tween, a flat root, or a finished tween
		// gives true.
		if( m_dispGen == null ) { return true; }
		if( MissionManager.Ref == null ) { return true; }
		if( m_fieldTweenScale == null ) { return true; }
		if( m_fieldTweenScale.transform.localScale.x <= 0 ) { return true; }
		if( m_fieldTweenScale.transform.localScale.x > 0 ) {
			if(  GetFiledScale > m_fieldTweenScale.transform.localScale.x ) {
				return false;
			}
		}

		return true;
	}
	/// <summary>
	/// ゲーム開始時の初期化をすることによってゲームを何回も遊んだときに
	/// バトルフィールド音が初回以外鳴らない状態を防ぐ
	/// </summary>
	public static void Initialize() {
		m_bfVoicePilotId = 0;
	}

	//=======================================================================
	/// <summary>
	/// バトルフィールドが作られたルート
	/// </summary>
	/// <returns>バトルフィールド番号</returns>
	public int GetBattleFieldNo() {
		// m_dispGen is only set by DispOn, so this needs an earlier DispOn call.
		return m_dispGen.m_battleFieldNo;
	}

    /// <summary>
    /// フィールドの拡大率
    /// </summary>
    float GetFiledScale {
        get {
			float scale = 0.0f;
            // Example: a field size of 46 with m_radius 23 gives 2; a non-positive radius on
            // either side gives 0, which keeps the ring flat.
            if (m_generatorRadius > 0 && m_radius > 0) {
                scale = m_generatorRadius / m_radius;
            }
			return scale;
        }
    }
    /// <summary>
	/// 表示
    /// </summary>
	public void DispOn(QuestSetting.Generator gen) {
		// A null generator changes nothing and plays no sound.
		if( gen == null ) { return; }

		m_dispGen = gen;
		m_generatorRadius = m_dispGen.m_fieldSize;

		Vector3 position = QuestSetting.GetGeneratorPosition(m_dispGen);

		// The full opening runs only when the root exists and is hidden; a call while the ring is
		// shown just updates the generator and radius, then sets m_playOpen and plays the sound at
		// the end.
		if (m_root != null && isDisp == false)
		{
            // 敵ジェネレータがもつ範囲の初期化
			float scale = GetFiledScale;
			m_mainScale.Set(0, 1, 0);
			m_root.transform.localScale = m_mainScale;

			m_root.transform.position = position;

			m_root.SetActive(true);

			// スケールを上げる
			m_fieldTweenScale.to.Set(scale, m_mainScale.y, scale);
			// Puts the tween back at its start so it plays again from the beginning.
			m_fieldTweenScale.tweenFactor = 0.0f;

			// 完了したら全プレイヤー機をルームインさせる
			EventDelegate.Set(m_fieldTweenScale.onFinished, delegate() {
				// アニメ終了時のオートルームインチェック
				PhotonStageManager.RoomInPlayersForce(m_dispGen);

				m_playOpen = false;
			});
			m_fieldTweenScale.enabled = true;
			m_fieldTweenScale.Play(true);

            // 敵ジェネレータ範囲表示を行う際に、前の部屋に居る機体を
            // 表示される敵ジェネレータ範囲に移動させます。
            PilotPlayer u8Player = PilotPlayer.PlayerController;

            // 残りの機体を移動させる
            RandomMapMaker.RoomInfo m_nextInfo = PhotonStageManager.Ref.GetNextRoomInfoForAutoMove(u8Player.transform);

            if (m_nextInfo != null)
            {

            // The room one step before the player's next room; for example, next room 4 gives
            // index 3, whose centre times MapChipScale becomes the drop point.
            int m_nowPathNo = m_nextInfo.m_no - 1;

            // A negative index means the next room is number 0; nothing is moved and an error is
            // logged.
            if (0 <= m_nowPathNo)
            {
                RandomMapMaker.RoomInfo m_nowRoom = QuestSetting.GetRoomInfo(m_nowPathNo);
                Vector3 m_hitPosition = new Vector3(m_nowRoom.m_centerFloat.x, 0f, m_nowRoom.m_centerFloat.y) * PhotonStageManager.MapChipScale();

                // 重ならないようにずらす座標
                List<ActionControllerScript> m_u8OtherPlayers = MissionManager.Ref.PlayersList;
                foreach (ActionControllerScript m_aCon in m_u8OtherPlayers)
                {
                    if (m_aCon.IsWing == true)
                    {
                        RandomMapMaker.RoomInfo m_otherNextRoom = PhotonStageManager.Ref.GetNextRoomInfoForAutoMove(m_aCon.transform);
                        if (m_otherNextRoom != null)
                        {
                            // Only wing units whose own next room is numbered below that room are
                            // moved; each move shifts the drop point by 1.6 on x and z, so the
                            // second unit lands at +1.6 and the third at +3.2.
                            if (m_otherNextRoom.m_no < m_nowPathNo)
                            {
                                m_aCon.transform.position = new Vector3(m_hitPosition.x, 0f, m_hitPosition.z);
                                m_hitPosition += new Vector3(1.6f, 0, 1.6f);
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Route０番にジェネレータが設定されている可能性：　できれば１番以降から設定してください！");
            }
            }

            // 新しい地点でのオートルームインチェック
            PhotonStageManager.RoomInPlayersForce(m_dispGen);

            // バトルフィールドの番号表示
            if (QuestSetting.GeneratorCount > 1 && m_dispGen.m_battleFieldNo > 0) {
				// Shown only when there is more than one generator and the battle number is
				// positive, for example "BATTLE 2 / 3".
				GenericMessage.Ref.MessageAnimeStart("BATTLE " +
				                                     m_dispGen.m_battleFieldNo +
				                                     " / " +
				                                     QuestSetting.GeneratorCount);
			}

            // 警告ボイスはパイロットが変わったときだけ鳴らす
            PilotPlayer m_player = null;
            m_player = PilotPlayer.PlayerController;
            if (m_player != null)
            {
                PhotonSet u8Set = m_player.transform.GetComponentInParent<PhotonSet>();

                if (u8Set != null)
                {
                    // The voice plays on the first field after Initialize, or when the pilot
                    // master id differs from the last one that played it; the same pilot on
                    // consecutive fields stays silent.
                    if (m_bfVoicePilotId == 0 ||
                        m_bfVoicePilotId != u8Set.GetPilotMasterId())
                    {
                        m_bfVoicePilotId = u8Set.GetPilotMasterId();
                        u8Set.PlayVoice("BF");
                    }
                }
            }

			// Restarts the containment timer so the first check comes one full interval after
			// opening.
			m_checkIntervalTimeCount = 0;
		}
		// Set on every non-null call, so fading stays suspended until the tween's finish callback
		// clears it.
		m_playOpen = true;
		CriSoundManager.PlayCommonSe("SE_SYSTEM14");
	}
	/// <summary>
	/// すべての表示を消す
	/// </summary>
	public void DispOff() {

		if (m_root != null && isDisp) {
			// スケールをもとに戻す
			m_mainScale.Set(0, 1, 0);
			// The flat scale makes the next DispOn grow the ring from nothing, and disabling the
			// tween keeps it from writing the scale back.
			m_root.transform.localScale = m_mainScale;

			m_fieldTweenScale.enabled = false;
			m_root.SetActive(false);
		}
		m_playOpen = false;
	}
	/// <summary>
	/// バトルフィールドを表示しているかどうかを返す
	/// </summary>
	public bool isDisp {
		get {
			// Shown means the root's own active flag, not whether it is visible in the hierarchy.
			return (m_root != null) ? m_root.activeSelf : false;
		}
	}
	/// <summary>
	/// ジェネレーターの居場所
	/// </summary>
	public Vector3 Position {
		get {
			if( m_root != null ) {
				return m_root.transform.position;
			}
			// Zero until Start has created the root.
			return Vector3.zero;
		}
	}
	public static void RequestHitWall(Vector3 hitPosition) {
	}
	public void HitPhotonBullet(Collider col) {

		// ターゲットでなければ無視
		if( col.tag != "Target" ) { return; }
		// 機体を探す
		PilotPlayer pilot = col.gameObject.GetComponentInParent<PilotPlayer>();
		if( pilot == null ) { return; }
		// プレイヤーのみ
		if( pilot.PlayerMode != PilotPlayer.Mode.player ) { return; }

		// Only colliders tagged Target that belong to a PilotPlayer in player mode get here.
		RequestHitWall(col.transform.position);
	}


	//=======================================================================
	// Use this for initialization
	void Start ()
	{
		// Prefabs are loaded only if they are not already assigned, and the root is created only
		// once.
		if( m_resourceModel == null ) {
			m_resourceModel = Resources.Load<GameObject>("Prefabs/Action/Fields/BattleField");
		}
		if( m_resourceRootModel == null ) {
			m_resourceRootModel = Resources.Load<GameObject>("Prefabs/Action/Fields/BattleFieldRoot");
		}
		// 4分割したら*4
		m_objectCount = m_DivideSideCount*4;

		m_objects.Clear();
		if (m_root == null)
		{
			m_root = GameObject.Instantiate(m_resourceRootModel) as GameObject;
			UtilityScript.RemoveCloneName(m_root);
		}
		m_root.transform.parent = transform;

		// The root prefab must carry a TweenScale, because Start and DispOn use it without a null
		// check.
		m_fieldTweenScale = m_root.GetComponent<TweenScale>();
		m_fieldTweenScale.enabled = false;

		// The root stays at scale 1 during layout, so each piece is placed at the unscaled radius
		// m_radius.
		m_mainScale.Set(1, 1, 1);
		m_root.transform.localScale = m_mainScale;

		// 配置
		{
			GameObject obj;
			Vector3 vect;
			// 一つ分の角度
			float angle = 90.0f/m_DivideSideCount;
			// クオータニオン初期値
			float quaternion = 0;
			// 三角測量から一面の長さを求め
			float _length = Mathf.Tan(Mathf.Deg2Rad*angle * 0.5f)*m_radius * 2;
			// With the defaults: angle is 18°, the side length is 2·23·tan 9° ≈ 7.29, and the
			// width is 30·7.29/6 ≈ 36.4 on x and z.
			float _width = (m_localScale.x * _length)/m_modelSize;
			Vector3 scale = new Vector3(_width, m_localScale.y, _width);

			// Each step places four pieces 90° apart (left, right, back, front) and then turns by
			// angle, so five steps covering 0°–72° fill the whole circle.
			for(int pi = 0 ; pi < m_DivideSideCount ; ++pi ) {
				// 左右
				{
					obj = GameObject.Instantiate(m_resourceModel) as GameObject;
					m_objects.Add(obj);
					obj.transform.parent = m_root.transform;
					vect = new Vector3(-m_radius, 0, 0);
					vect = Quaternion.Euler(0, quaternion, 0)*vect;
					obj.transform.position = vect;
					obj.transform.rotation = Quaternion.Euler(0, 90 + quaternion, 0);
					obj.transform.localScale = scale;
					OnTriggerEnterForChild script1 = obj.GetComponent<OnTriggerEnterForChild>();
					if( script1 != null ) {
						// Registers this object and component with the piece's trigger script.
						script1.SetupTriggerEnterObject(this.gameObject, this);
					}
				}
				{
					obj = GameObject.Instantiate(m_resourceModel) as GameObject;
					m_objects.Add(obj);
					obj.transform.parent = m_root.transform;
					vect = new Vector3(m_radius, 0, 0);
					vect = Quaternion.Euler(0, quaternion, 0)*vect;
					obj.transform.position = vect;
					obj.transform.rotation = Quaternion.Euler(0, -90 + quaternion, 0);
					obj.transform.localScale = scale;
					OnTriggerEnterForChild script2 = obj.GetComponent<OnTriggerEnterForChild>();
					if( script2 != null ) {
						script2.SetupTriggerEnterObject(this.gameObject, this);
					}
				}
				// 前後
				{
					obj = GameObject.Instantiate(m_resourceModel) as GameObject;
					m_objects.Add(obj);
					obj.transform.parent = m_root.transform;
					vect = new Vector3(0, 0, -m_radius);
					vect = Quaternion.Euler(0, quaternion, 0)*vect;
					obj.transform.position = vect;
					obj.transform.rotation = Quaternion.Euler(0, 0 + quaternion, 0);
					obj.transform.localScale = scale;
					OnTriggerEnterForChild script3 = obj.GetComponent<OnTriggerEnterForChild>();
					if( script3 != null ) {
						script3.SetupTriggerEnterObject(this.gameObject, this);
					}
				}
				{
					obj = GameObject.Instantiate(m_resourceModel) as GameObject;
					m_objects.Add(obj);
					obj.transform.parent = m_root.transform;
					vect = new Vector3(0, 0, m_radius);
					vect = Quaternion.Euler(0, quaternion, 0)*vect;
					obj.transform.position = vect;
					obj.transform.rotation = Quaternion.Euler(0, 180 + quaternion, 0);
					obj.transform.localScale = scale;
					OnTriggerEnterForChild script4 = obj.GetComponent<OnTriggerEnterForChild>();
					if( script4 != null ) {
						script4.SetupTriggerEnterObject(this.gameObject, this);
					}
				}
				quaternion += angle;
			}
		}
		// メッシュの設定を取ってくる
		m_alphaController = UtilityScript.GetAddComponent<MeshColor>(m_root);
		m_alphaController.m_enableChildren = true;
		m_alphaController.InitMeshColors();
		// DispOff acts only if the root is active; the SetActive after it hides the root either
		// way.
		DispOff();
		m_root.SetActive(false);

		// 壁エフェクト
		m_wallEffect = new List<EffectObject>();
		for(int wi = 0; wi < m_wallEffectCount ; ++ wi) {
			m_wallEffect.Add(EffectObject.Create(this.gameObject, "effBattleFieldWall"));
		}
	}
	
	// 終了
	void OnDestroy() {
		GameObject obj = null;
		// Destroys the pieces first, then the root.
		foreach(var elem in m_objects) {
			obj = elem;
			if(obj != null ) { Destroy(obj); }
		}
		UtilityScript.SafeDestroy(ref m_root);
		m_objects.Clear();
	}
	// Update is called once per frame
	void Update ()
	{
		// Any room state other than Game hides the field every frame.
		switch (PhotonRoomManager.roomState)
		{
		default:
			DispOff();
			return;

		case PhotonRoomManager.RoomState.Game:
			break;
		}

		if (isDisp)
		{
			// オープン音以外だと境界に近づくほど濃くなる
			float alpha = 1.0f;
			// While opening, alpha stays at 1 and no containment check runs.
			if (!m_playOpen)
			{
				GameObject obj = PlayerCamera.GetPlayer();
				if (obj != null)
				{
					// 高さは無視する
					Vector3 vect = obj.transform.position - m_root.transform.position;
					vect.y = 0;
					// Example: field radius 46 with the player 43 from the centre horizontally
					// gives 3, so the target is 0.4. At the centre the clamp gives 5 and the
					// target is 0. At or beyond the edge the target is 1.
					float dist = m_generatorRadius - vect.magnitude;
					dist = Mathf.Clamp(dist, 0, m_alphaLength);
					float _alpha = (m_alphaLength - dist)/m_alphaLength;

					// Alpha eases from its current value toward the target without overshooting;
					// if no player is found, alpha stays 1.
					alpha = m_alphaController._setColor.a;
					if (alpha > _alpha)
					{
						alpha -= m_alphaSpeed*Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale;
						if (alpha < _alpha)
						{
							alpha = _alpha;
						}
					}
					else if (alpha < _alpha)
					{
						alpha += m_alphaSpeed*Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale;
						if (alpha > _alpha)
						{
							alpha = _alpha;
						}
					}
				}

				// 範囲にプレイヤーが進入していないかどうか
				CheckInFieldPlayerUnits();
			}

			// 必須なもの
			m_alphaController._setColor.a = alpha * m_alphaMax;
		}


	}

	// 範囲内から出てしまった場合は強制的にバトルフィールド内に
	// プレイヤー機を移動させます。
    private void CheckInFieldPlayerUnits()
    {
        // A hidden or missing root resets the timer, so checks restart from zero on the next
        // opening.
        if (m_root == null || m_root.activeSelf == false)
        {
			m_checkIntervalTimeCount = 0;
			return;
		}
        if (m_checkIntervalTimeCount >= m_checkIntervalTime)
        {
			m_checkIntervalTimeCount = 0;
            foreach (ActionControllerScript m_scCon in MissionManager.Ref.PlayersList)
            {
				if (m_scCon == null) { continue; }
                if (m_scCon.IsGhost) { continue; }

				// Uses the full 3D distance, unlike the horizontal distance used for fading; any
				// unit beyond the radius is placed at the centre.
				float m_distance = Vector3.Distance(m_root.transform.position, m_scCon.transform.position);
				if (m_distance >  m_generatorRadius)
	            {
    	            // 強制的にバトルフィールドの中心点に移動させます
        	        m_scCon.transform.position = m_root.transform.position;
            	}
        	}
		} else {
			// The timer counts up, so the check runs on the first frame after the interval is
			// reached, and the timer then starts over from 0.
			m_checkIntervalTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
    }
}
