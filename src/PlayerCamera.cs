/*
 * Drives a Moba_Camera from the object tagged "GameCamera": each frame it builds a look-at point
 * from the player, the lock-on target, registered characters and look objects, limits that point,
 * eases the pivot and zoom toward it, and sets the camera rotation. It also switches between this
 * normal camera and a directional camera with an Animator, which ResourcesLoad instantiates from a
 * prefab, plus a burst mode that parks the directional rig under a given parent. The static
 * helpers find the component again by tag on every call, and state shared across them (mode flags,
 * the animator, the saved player) lives in static fields. Awake resets that static state and
 * configures Moba_Camera, and Start finds the main camera and calls DirectionModeOff to enter
 * normal mode. The directional features do nothing until ResourcesLoad has finished.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
//プレイヤーカメラ
///////////////////////////////////////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
public class PlayerCamera : MonoBehaviour
{
    /// <summary>
    /// Field of view that Awake writes to Camera.main.
    /// </summary>
    private const float m_fov = 14.0f;

    /// <summary>
    /// Object the camera follows and frames; SetPlayer also reloads the minimum zoom from its unit
    /// size.
    /// </summary>
    public GameObject m_player = null;

    /// <summary>
    /// Taken from this object in Awake; Update rewrites its zoom, movement and rotation settings
    /// every frame.
    /// </summary>
    Moba_Camera m_mobaCamera = null;
    /// <summary>
    /// Child object placed at the computed look-at point each frame and handed to Moba_Camera as
    /// its lock target.
    /// </summary>
    GameObject m_lookatDummy = null;

    /// <summary>
    /// MiddlePoint averages all entries into one point; NearestUnit looks at the single closest
    /// non-player entry.
    /// </summary>
    public LookatType m_lookatType = LookatType.MiddlePoint;
    /// <summary>
    /// Overwritten each frame from the player's bulletRange; LookatEntry pulls any entry farther
    /// than this back onto a sphere of this radius, and 0 turns that limit off.
    /// </summary>
    public float m_checkUnitDistMax = 0.0f;
    /// <summary>
    /// Set to m_checkUnitDistMax times m_checkUnitDistMaxUnlockRate, e.g. 10 × 0.7 = 7.
    /// </summary>
    public float m_checkUnitDistMaxUnlock = 0.0f;
	/// <summary>
	/// When true, minimum zoom comes from the per-size m_zoomMinD* values and the yaw follows the
	/// player's facing through m_directionRotation.
	/// </summary>
	public bool m_enableZoomUp = false;
    /// <summary>
    /// Each active, visible entry adds to the look-at point and the zoom distance while look
    /// objects are in use.
    /// </summary>
    public GameObject[] m_lookObjects = null;
    /// <summary>
    /// Above zero it turns on clamping the look-at point to the current room's rect, and it is
    /// passed as both margins to GetRoomRect.
    /// </summary>
    public float m_lookatInRoomRect = 0.0f;
    /// <summary>
    /// Yaw forced by the quest's camera style; kept at zero when no style is set.
    /// </summary>
    public float m_FixingYaw;

    /// <summary>
    /// Created on first use; nulls left by destroyed controllers are pruned in RegistCharacter.
    /// </summary>
    List<CharacterController> m_characterList = null;

    /////////////////////////////////////////////////////////////
    //以下ズーム調整用
    public bool m_zoomCustom = false;
    /// <summary>
    /// Only read or shown when m_zoomCustom is set; their 0..1 values scale across ZOOM_WIDTH or
    /// ZOOM_RATE_WIDTH.
    /// </summary>
    public UISlider m_sliderZminV = null;
    public UISlider m_sliderZminH = null;
    public UISlider m_sliderZmax = null;
    public UISlider m_sliderZrateV = null;
    public UISlider m_sliderZrateH = null;

    const float ZOOM_MIN = 0.1f;
    const float ZOOM_MAX = 500.0f;
    /// <summary>
    /// Slider scale: Start writes zoom / 499.9 (30 becomes about 0.060) and Update reads value ×
    /// 499.9, so the round trip gives back 30.
    /// </summary>
    const float ZOOM_WIDTH = (ZOOM_MAX - ZOOM_MIN);        //499.9(0.1～500.0)

    const float ZOOM_RATE_MIN = 0.01f;
    const float ZOOM_RATE_MAX = 100.0f;
    /// <summary>
    /// Same scale for rates: 1.09 / 99.99 is about 0.0109 on the slider.
    /// </summary>
    const float ZOOM_RATE_WIDTH = (ZOOM_RATE_MAX - ZOOM_RATE_MIN);     //99.99(0.01～100.0)

    /// <summary>
    /// Portrait minimum zoom; SetPlayer replaces it and m_zoomMinH from the table by unit size.
    /// </summary>
    public float m_zoomMinV = 30.0f;
    public float m_zoomMinH = 28.8f;
    /// <summary>
    /// This and the rates below are reread from ActionConstData every frame once that table is
    /// loaded, so these inspector values only hold before then.
    /// </summary>
    public float m_zoomMax = 100.0f;
    public float m_zoomSpeed = 30.0f;
    /// <summary>
    /// Portrait uses the V rates and landscape the H rates; the LockV variants apply when the lock
    /// target lies near the camera's forward or backward axis.
    /// </summary>
    public float m_zoomRateV = 1.09f;
    public float m_zoomRateVLockV = 1.09f;
    public float m_zoomRateH = 0.99f;
    public float m_zoomRateHLockV = 0.99f;

    /// <summary>
    /// Minimum zooms used instead of m_zoomMinV/H while m_enableZoomUp is on; the SizeL pair serves
    /// L and LL units.
    /// </summary>
    public float m_zoomMinDV = 12.533f;
    public float m_zoomMinDVSizeL = 33.7f;
    public float m_zoomMinDH = 22.398f;
    public float m_zoomMinDHSizeL = 25.2f;

    /// <summary>
    /// Angle in degrees: a target within this of straight ahead or straight behind the camera
    /// counts as zoom-out, e.g. with 20, angles of 15 or 170 do and 90 does not.
    /// </summary>
    float m_VAngle = 20.0f;
    /////////////////////////////////////////////////////////////

    int m_lockonTargetInstanceId = 0;
    /// <summary>
    /// Grows each frame and is added to Moba_Camera's lockTransitionRate, so the pivot catches up
    /// faster the longer it lags; reset to 0 whenever the lock target changes.
    /// </summary>
    float m_lookatAddSpeed = 0.0f;
    float m_lockOffSetTimer = 0.0f;

    /// <summary>
    /// Subtracted from the farthest entry distance before zoom is computed, e.g. 8 becomes 5.8,
    /// floored at 0.
    /// </summary>
    public float m_distOffset = 2.2f;
    //視点のための計算
    public float m_lookatDistMax = -1.0f;
    /// <summary>
    /// Above zero it limits how far the look-at point may stray from the midpoint between player
    /// and lock target.
    /// </summary>
    public float m_lockLineCenterDistMax = -1.0f;
    //視点のための計算(Unlock時の補正値)
    public float m_checkUnitDistMaxUnlockRate = 0.7f;
    /// <summary>
    /// Height added to the look-at point after all the horizontal limits.
    /// </summary>
    public float m_offsetLookatY = 1.03f;
    public bool m_enableLookObjects = true;
    /// <summary>
    /// Room rect used in the last clamp; its y axis maps to world z.
    /// </summary>
    public Rect m_lookatInRect = new Rect();
    /// <summary>
    /// Room number the rect was taken from; -1 until the player stands in a room with enemies left.
    /// </summary>
    int m_roomNoForlookatInRect = -1;
    /// <summary>
    /// Runtime switch, combined with m_enableLookObjects, that SetEnableLookatOnly toggles.
    /// </summary>
    bool m_enableLookObjectsNow = true;
    public bool enableLookObjectsNow
    {
        get { return m_enableLookObjectsNow; }
        set { m_enableLookObjectsNow = value; }
    }

	/// <summary>
	/// Update sets the yaw to 180 - m_yaw, so the default 45 gives 135, matching
	/// m_defualtRotation.y.
	/// </summary>
	public float m_yaw = 45.0f; //カメラ水平角度
    /// <summary>
    /// Factor in the yaw correction toward the lock target, multiplied by the angle still to turn.
    /// </summary>
    float m_yawSpeed = 0.008f;
    /// <summary>
    /// Its x is the pitch in normal mode; Awake copies x and y into Moba_Camera's default rotation.
    /// </summary>
    public Vector3 m_defualtRotation = new Vector3(-22.0f, 135.0f, 0.0f);

    /// <summary>
    /// Used with m_enableZoomUp: x is the pitch and y is added to the player's facing.
    /// </summary>
    public Vector3 m_directionRotation = new Vector3(-22.0f, 135.0f, 0.0f);
    
    /// <summary>
    /// Rotation used while the stage is space with right scrolling.
    /// </summary>
    public Vector3 m_spaceRotation = new Vector3(-22.0f, 180.0f, 0.0f);
    /// <summary>
    /// Only handed out through GetSpaceMoveRect.
    /// </summary>
    public Rect m_spaceMoveRect = new Rect(-5.6f, -21.3f, 10.0f, 61.0f);

    //对象LookatType
    public enum LookatType {MiddlePoint = 0, NearestUnit = 1}

    //演出用カメラアニメーター
    static Animator m_cameraDirectionalAnimator = null;
    /// <summary>
    /// Camera taken from the instantiated directional prefab; its parent transform is the rig that
    /// gets moved and reparented.
    /// </summary>
    public Camera m_cameraDirectional = null;
    static public Animator GetCameraAnimetor { get { return m_cameraDirectionalAnimator; } }

    //演出用カメラフラグ
    static bool m_directionMode = false;
    static bool m_burstMode = false;

    //メインカメラ設定
    Camera m_mainCamera = null;

    //PushPop
    static GameObject m_saveLookatObject;
    /// <summary>
    /// Player and its rotation saved by PushPlayer so PullPlayer can put both back.
    /// </summary>
    static Quaternion m_savelookatRotate;

    /// <summary>
    /// Directional field of view saved by BurstModeOn so BurstModeOff can restore it.
    /// </summary>
    float m_saveFov = 0.0f;

	/// <summary>
	/// Moba_Camera's pivot on the tagged camera, or null when none is found.
	/// </summary>
	static public Transform GetLookatTransform {
		get {
			PlayerCamera cameraScript = GetComponent ();
			if (cameraScript != null) {
				return cameraScript.m_mobaCamera.requirements.pivot;
			}
			return null;
		}
	}

	/// <summary>
	/// Reads the tagged component without checking it for null.
	/// </summary>
	static public Rect GetSpaceMoveRect {
        get {
            PlayerCamera camera = GetComponent();
            return camera.m_spaceMoveRect;
        }
    }

    /// <summary>
    /// Passes the same flag for both look-only mode and zoom-up.
    /// </summary>
    static public void SetEnableLookatOnly (bool onOff) {
        SetEnableLookatOnly(onOff, onOff);
	}
    /// <summary>
    /// True turns off look objects so only player and lock target frame the shot; either way ZoomUp
    /// is stored into m_enableZoomUp.
    /// </summary>
    static public void SetEnableLookatOnly(bool onOff , bool ZoomUp) {
		PlayerCamera cameraScript = GetComponent ();
		if (cameraScript != null) {
			if( onOff ) {
				cameraScript.enableLookObjectsNow = false;
				cameraScript.m_enableZoomUp = ZoomUp;
			} else {
				cameraScript.enableLookObjectsNow = true;
				cameraScript.m_enableZoomUp = ZoomUp;
			}
		} else {
			Debug.LogError("エラー: PlayerCameraコンポーネントが存在していないため、Cameraコンポーネントを取得できません.");
		}
	}
	/// <summary>
	/// First Camera under the tagged object, or null with an error when the component is not found.
	/// </summary>
	static public Camera GetCamera () {
		PlayerCamera cameraScript = GetComponent ();
		if (cameraScript != null) {
			return cameraScript.GetComponentInChildren<Camera>( );
		} else {
			Debug.LogError("エラー: PlayerCameraコンポーネントが存在していないため、Cameraコンポーネントを取得できません.");
		}
		return null;
	}

	/// <summary>
	/// Sets the followed object and, if it has an ActionControllerScript, reloads both minimum
	/// zooms from the entry that lies UnitSize places after the SS entry, so the entries for each
	/// size must follow the SS one in order.
	/// </summary>
	static public void SetPlayer (GameObject player) {
		PlayerCamera cameraScript = GetComponent ();
		if (cameraScript != null) {
            cameraScript.m_player = player;

            //カメラ距離補正
            int HeigtIndex = 2;
            if (player != null)
            {
                ActionControllerScript actionScript = player.GetComponent<ActionControllerScript>();
                if (actionScript != null)
                {
                    HeigtIndex = (int)actionScript.UnitSize;
                    cameraScript.m_zoomMinV = CsvbManager.ActionConstData[(int)ActionConst.MIN_ZOOM_SS + HeigtIndex].m_valueF;
                    cameraScript.m_zoomMinH = CsvbManager.ActionConstData[(int)ActionConst.MIN_ZOOM_REL_SS + HeigtIndex].m_valueF;
                }
            }
		} else {
			Debug.LogError("エラー: PlayerCameraコンポーネントが存在していないため、注視Objectをセットできません.");
		}
	}
	/// <summary>
	/// Followed object of the tagged component, or null with an error.
	/// </summary>
	static public GameObject GetPlayer () {
		PlayerCamera cameraScript = GetComponent ();
		if (cameraScript != null) {
			return cameraScript.m_player;
		} else {
			Debug.LogError("エラー: PlayerCameraコンポーネントが存在していないため、注視Objectを取得できません.");
		}
		return null;
	}

	/// <summary>
	/// Saves the current player and its rotation for PullPlayer; it dereferences the player, so a
	/// player must be set.
	/// </summary>
	static public void PushPlayer() {
		m_saveLookatObject = GetPlayer();
		m_savelookatRotate = m_saveLookatObject.transform.rotation;
	}
	static public GameObject GetSavePlayer() { return m_saveLookatObject; }

	/// <summary>
	/// Restores the saved rotation, which undoes the yaw DirectionModeOn sets for lookatLight, then
	/// makes the saved object the player again and clears the save so a second call does nothing.
	/// </summary>
	static public void PullPlayer() {
		if (m_saveLookatObject != null) {
			m_saveLookatObject.transform.rotation = m_savelookatRotate;
			SetPlayer (m_saveLookatObject);
			m_saveLookatObject = null;
		}
	}
    /// <summary>
    /// Transform of the look-at dummy, or null when no tagged component exists.
    /// </summary>
    static public Transform LookatTransform()
    {
        Transform lookat = null;
        PlayerCamera camera = PlayerCamera.GetComponent();
        if (camera != null)
        {
            lookat = camera.m_lookatDummy.transform;
        }
        return lookat;
    }
	/// <summary>
	/// Searches the scene by tag on every call, so each static helper costs a tag lookup.
	/// </summary>
	static public PlayerCamera GetComponent () {
		GameObject gameCamera = GameObject.FindGameObjectWithTag("GameCamera");
		if (gameCamera != null) {
			return gameCamera.GetComponent<PlayerCamera>();
		}
		return null;
    }

    /// <summary>
    /// Prunes destroyed entries before adding; a controller already present is added again.
    /// </summary>
    public void RegistCharacter(CharacterController chara)
    {
        if (m_characterList == null)
        {
            m_characterList = new List<CharacterController>();
        }
        for (int i = m_characterList.Count - 1; i >= 0; i--)
        {
            if (m_characterList[i] == null)
            {
                m_characterList.RemoveAt(i);
            }
        }
        m_characterList.Add(chara);
    }

    /// <summary>
    /// Creates the list if needed so removal never dereferences null.
    /// </summary>
    public void RemoveCharacter(CharacterController chara)
    {
        if (m_characterList == null)
        {
            m_characterList = new List<CharacterController>();
        }
        m_characterList.Remove(chara);
    }

    /////////////////////////////////////////////////////////////
    //バーストモードオン
    public void BurstModeOn(Transform parent)
    {
        // Switching cameras first means the directional camera is enabled and tagged before the
        // rig is moved.
        DirectionModeOn();

        // With this set, Update returns at once, so it will not reparent the rig off the given
        // parent.
        m_burstMode = true;

        // The rig sits at the parent's origin turned -90 degrees, with the camera itself at
        // identity under it.
        m_cameraDirectional.transform.parent.SetParent(parent, false);
        m_cameraDirectional.transform.parent.localPosition = Vector3.zero;
        m_cameraDirectional.transform.parent.localEulerAngles = new Vector3(0.0f, -90f, 0.0f);
        m_cameraDirectional.transform.parent.localScale = Vector3.one;

        m_cameraDirectional.transform.localPosition = Vector3.zero;
        m_cameraDirectional.transform.localRotation = Quaternion.identity;
        m_cameraDirectional.transform.localScale = Vector3.one;

        // Saving before the overwrite lets BurstModeOff put back the animated field of view.
        m_saveFov = m_cameraDirectional.fieldOfView;
        m_cameraDirectional.fieldOfView = 46.0f;

        //カメラアニメーション停止
        if (m_cameraDirectionalAnimator != null)
        {
            m_cameraDirectionalAnimator.enabled = false;
        }
    }

    //バーストモードオフ
    public void BurstModeOff()
    {
        // DirectionModeOff reparents the rig back, restores any saved player and re-enables the
        // normal cameras before the field of view is restored.
        DirectionModeOff();

        m_burstMode = false;
        m_cameraDirectional.fieldOfView = m_saveFov;

        //カメラアニメーション開始
        if (m_cameraDirectionalAnimator != null)
        {
            m_cameraDirectionalAnimator.enabled = true;
        }
    }

    //演出カメラON
    public void DirectionModeOn()
    {
        // Enables every Camera on the directional object and under it, moves the MainCamera tag
        // onto it so Camera.main resolves to it, then disables Moba_Camera and the main camera.
        m_directionMode = true;

        if (m_cameraDirectional != null)
        {
            m_cameraDirectional.enabled = true;
            m_cameraDirectional.tag = "MainCamera";
            Camera[] cams = m_cameraDirectional.transform.GetComponentsInChildren<Camera>();
            foreach (Camera cam in cams)
            {
                cam.enabled = true;
            }
        }

        if (m_mobaCamera != null)
        {
            m_mobaCamera.enabled = false;
        }

        if (m_mainCamera != null)
        {
            m_mainCamera.enabled = false;
            m_mainCamera.tag = "Untagged";
        }
    }

    //演出カメラON _邪魔な子ども用
    public void DirectionModeOn(string animationName, Vector3 wpos)
    {
        // Clearing the player makes Update parent the rig to this object's parent; the parent
        // property keeps world position, so the rig stays at wpos.
        DirectionModeOn();

        SetPlayer(null);
        PlayAnime(animationName);

        if (m_cameraDirectional != null)
        {
            m_cameraDirectional.transform.parent.position = wpos;
        }
    }

    //演出カメラON
    public void DirectionModeOn(string animationName, GameObject lookatObject)
    {
        // Same as the full overload with lookatLight false and no finish callback.
        DirectionModeOn(animationName, lookatObject, false);
    }

    //演出カメラON
    public void DirectionModeOn(string animationName, GameObject lookatObject, EventDelegate.Callback onFinished)
    {
        // Same as the full overload with lookatLight false.
        DirectionModeOn(animationName, lookatObject, false, onFinished);
    }

    //演出カメラON
    public void DirectionModeOn(string animationName, GameObject lookatObject, bool lookatLight)
    {
        // Same as the full overload with no finish callback.
        DirectionModeOn(animationName, lookatObject, lookatLight, null);
    }

    //演出カメラON
    public void DirectionModeOn(string animationName, GameObject lookatObject, bool lookatLight, EventDelegate.Callback onFinished)
    {
        // Makes lookatObject the player, which Update uses to attach the rig to it, then starts
        // the animation.
        DirectionModeOn();

        SetPlayer(lookatObject);
        PlayAnime(animationName, onFinished);

        // Turns the object to yaw 133, keeping its x and z angles; lookatObject must not be null
        // here.
        if (lookatLight)
        {
            lookatObject.transform.eulerAngles = new Vector3(lookatObject.transform.eulerAngles.x, 133.0f, lookatObject.transform.eulerAngles.z);
        }
    }

    //演出カメラOFF
    public void DirectionModeOff()
    {
        // Disables all directional cameras, hands the MainCamera tag back, reparents the rig
        // beside this object, re-enables Moba_Camera and the main camera, restores any pushed
        // player, freezes the animator and re-enables look objects with zoom-up off.
        m_directionMode = false;
        if (m_cameraDirectional != null)
        {
            bool enabled = false;
            Camera[] cams = m_cameraDirectional.transform.GetComponentsInChildren<Camera>();
            foreach (Camera cam in cams)
            {
                cam.enabled = enabled;
            }

            m_cameraDirectional.enabled = false;
            m_cameraDirectional.tag = "Untagged";
            // Rig returns under this object's parent, the same place SetDirectionalCamera first
            // put it.
            m_cameraDirectional.transform.parent.parent = this.transform.parent;
        }

        if (m_mobaCamera != null)
        {
            m_mobaCamera.enabled = true;
        }

        if (m_mainCamera != null)
        {
            m_mainCamera.enabled = true;
            m_mainCamera.tag = "MainCamera";
        }

        PullPlayer();
        StopAnime();
        // A single false turns look objects back on and sets m_enableZoomUp false.
        PlayerCamera.SetEnableLookatOnly(false);
    }

    /////////////////////////////////////////////////////////////
    //アニメーション再生(演出カメラ)
    private void PlayAnime(string name)
    {
        // Plays with no finish callback.
        PlayAnime(name, null);
    }
    //アニメーション再生(演出カメラ)
    private void PlayAnime(string name, EventDelegate.Callback onFinished)
    {
        // With no animator or no name it returns before storing the callback, so that callback is
        // never called.
        if (m_cameraDirectionalAnimator == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // Update calls this callback once IsPlayAnime reports the state finished, then clears it.
        m_directionalAnimatorOnFinish = onFinished;
        m_cameraDirectionalAnimator.speed = 1.0f;
        int animNameHash = Animator.StringToHash(name);
        // Starts the state on layer 0 at normalized time 0, with speed reset after StopAnime or
        // the ending speed-up.
        m_cameraDirectionalAnimator.Play(animNameHash, 0, 0);
        // Play does not switch the state until the animator next updates, so a zero-time update
        // applies it at once and IsPlayAnime can check normalizedTime of the new state directly.
        m_cameraDirectionalAnimator.Update(0.0f);
        // Records the new state's hash and length; m_animePlayTime is counted down in Update.
        m_isPlayAnim = true;
        m_animNameHash = m_cameraDirectionalAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
        m_animePlayTime = UtilityScript.AnimatorGetLength(m_cameraDirectionalAnimator);
    }

    /////////////////////////////////////////////////////////////
    //アニメーション停止(演出カメラ)
    private void StopAnime()
    {
        if (m_cameraDirectionalAnimator == null)
        {
            return;
        }

        // Speed 0 freezes the pose rather than leaving the state, and the callback is dropped so
        // it never fires after a stop.
        m_cameraDirectionalAnimator.speed = 0.0f;
        m_directionalAnimatorOnFinish = null;
    }

    /// <summary>
    /// Seconds left in the current animation, decremented in Update and floored at 0.
    /// </summary>
    float m_animePlayTime = 0.0f;
    static int m_animNameHash = 0;
    /// <summary>
    /// Static so the static IsPlayAnime can read them; Awake, OnDestroy and PlayAnime set the flag
    /// true.
    /// </summary>
    static bool m_isPlayAnim = false;
    private EventDelegate.Callback m_directionalAnimatorOnFinish = null;

    //演出攻撃カメラ再生判定
    static public bool IsPlayAnime()
    {
        Camera comp = m_cameraDirectionalAnimator.GetComponent<Camera>();
        if (comp == null)
        {
            return false;
        }
        if (comp.enabled == false)
        {
            return false;
        }

        AnimatorStateInfo currentState = m_cameraDirectionalAnimator.GetCurrentAnimatorStateInfo(0);
        // While the flag is false the result is true either way; a state change only sets the
        // flag.
        if (m_isPlayAnim == false)
        {
            if (currentState.nameHash != m_animNameHash)
            {
                m_isPlayAnim = true;
                return true;
            }
            return true;
        }

        if (currentState.normalizedTime < 1)
        {
            return true;
        }

        m_animNameHash = currentState.nameHash;
        return false;
    }

    //演出カメラ再生判定
    static public bool IsPlayingDirectionCamera()
    {
        // True from DirectionModeOn until DirectionModeOff.
        return m_directionMode;
    }
    //演出カメラ再生判定
    static public bool IsFinishDirectionCameraAnimation()
    {
        // Negation of IsPlayAnime, with the same requirement that the animator exists.
        return (!IsPlayAnime() ? true : false);
    }

    public Quake QuakeRef
    {
        // In direction mode it searches the directional camera and its parents for Quake;
        // otherwise only the main camera's own object.
        get 
        {
            if (m_directionMode)
            {
                return m_cameraDirectional.transform.GetComponentInParent<Quake>();
            }
            return m_mainCamera.transform.GetComponent<Quake>();
        }
    }

    ////////////////////////////////////////////////////////////
    //リソースロード
    static public void ResourcesLoad()
    {
        // On download completion it tries Resources first, then the asset bundle cache, and hands
        // any prefab found to SetDirectionalCamera on the tagged component.
        AssetBundleManagerScript.StartDownLoad("GameCameraDirectional" , delegate ( ) {
			GameObject gameCameraDirectional = Resources.Load<GameObject>("Prefabs/Action/GameCameraDirectional");
			//AssetBundle.assetではなく読み込み済みかをチェックからの取得
			if (gameCameraDirectional == null)
			{//AssetBundleキャッシュから取得
				gameCameraDirectional = AssetBundleManagerScript.GetAssetFromCache<GameObject>("GameCameraDirectional");
			}
			if (gameCameraDirectional == null)
			{//AssetBundleからリソース取得(登録漏れ？)
				Debug.LogError("演出用カメラ GameCameraDirectional が読み込めませんでした！");
			}
			else
			{
				GetComponent().SetDirectionalCamera (gameCameraDirectional);
			}
			// Checked after the attempt so both a failed load and a prefab with no Camera are
			// reported.
			if (GetComponent().m_cameraDirectional == null)
			{
				Debug.LogError("演出用カメラ GameCameraDirectional の準備に失敗しました！");
			}

			return;
		}, true);
	}

	/// <summary>
	/// Only the first call takes effect. The copy is placed beside the tagged camera under the same
	/// parent, its first Camera becomes the directional camera, and the Animator on that Camera's
	/// object is rebound; a Camera with no Animator would fail at Rebind.
	/// </summary>
	public void SetDirectionalCamera (GameObject directionCameraObject) {
		if (m_cameraDirectional != null) {
			return;
		}
        GameObject gameCameraDirectional_main = Instantiate(directionCameraObject) as GameObject;
		if (gameCameraDirectional_main != null) {
			UtilityScript.RemoveCloneName(gameCameraDirectional_main);
			gameCameraDirectional_main.gameObject.transform.SetParent(GetComponent().transform.parent);
			//演出専用カメラ適用
			Camera comp = gameCameraDirectional_main.GetComponentInChildren<Camera>();
			if (comp != null) {
				m_cameraDirectional = comp;
				if (m_cameraDirectional != null) {
					m_cameraDirectionalAnimator = m_cameraDirectional.GetComponent<Animator>();
                    m_cameraDirectionalAnimator.Rebind();
				}
			}
		}
	}

    ////////////////////////////////////////////////////////////
    void Awake()
    {
        // Moba_Camera must be on this object; the zoom rate set here is replaced every frame by
        // the orientation rates in Update.
        m_mobaCamera = GetComponent<Moba_Camera>();
        m_mobaCamera.settings.rotation.defualtRotation.x = m_defualtRotation.x;
        m_mobaCamera.settings.rotation.defualtRotation.y = m_defualtRotation.y;
        m_mobaCamera.settings.zoom.minZoom = m_zoomMinH; 
        m_mobaCamera.settings.zoom.maxZoom = m_zoomMax;
        m_mobaCamera.settings.zoom.zoomRate = 2f; //ズームしてる距離を視点の位置から決定

        m_mobaCamera.settings.movement.lockTransitionRate = 0.45f;  //カメラ移動適応割合

        // Created here so later calls to LookatTransform and Update can rely on it.
        m_lookatDummy = new GameObject("lookat");
        m_lookatDummy.transform.parent = this.transform;

        // Applied to whatever camera is Camera.main at Awake time.
        Camera.main.fieldOfView = m_fov;

        m_yaw = 45.0f;

        // Static fields keep their values across scene loads, so each new instance clears the
        // modes, the saved player and the animator before use.
        m_cameraDirectionalAnimator = null;
        m_directionMode = false;
        m_burstMode = false;
        m_savelookatRotate = new Quaternion();
        m_saveLookatObject = null;
        m_animNameHash = 0;
        m_isPlayAnim = true;
    }

    // Use this for initialization
    void Start()
    {
       
        // Shows the slider parents and loads them with the current values on the 0..1 scale, or
        // hides them when custom zoom is off.
        if(m_zoomCustom)
        {
            //Slider Obj表示
            if (m_sliderZminV != null) m_sliderZminV.transform.parent.gameObject.SetActive(true);
            if (m_sliderZminH != null) m_sliderZminH.transform.parent.gameObject.SetActive(true);
            if (m_sliderZmax != null) m_sliderZmax.transform.parent.gameObject.SetActive(true);
            if (m_sliderZrateV !=null) m_sliderZrateV.transform.parent.gameObject.SetActive(true);
            if (m_sliderZrateH != null) m_sliderZrateH.transform.parent.gameObject.SetActive(true);

            //Slider Set
            if (m_sliderZminV != null) m_sliderZminV.value = m_zoomMinV / ZOOM_WIDTH;
            if (m_sliderZminH != null) m_sliderZminH.value = m_zoomMinH / ZOOM_WIDTH;
            if (m_sliderZmax != null) m_sliderZmax.value = m_zoomMax / ZOOM_WIDTH;
            if (m_sliderZrateV != null) m_sliderZrateV.value = m_zoomRateV / ZOOM_RATE_WIDTH;
            if (m_sliderZrateH != null) m_sliderZrateH.value = m_zoomRateH / ZOOM_RATE_WIDTH;
        }
        else
        {
            if (m_sliderZminV != null) m_sliderZminV.transform.parent.gameObject.SetActive(false);
            if (m_sliderZminH != null) m_sliderZminH.transform.parent.gameObject.SetActive(false);
            if (m_sliderZmax != null) m_sliderZmax.transform.parent.gameObject.SetActive(false);
            if (m_sliderZrateV != null) m_sliderZrateV.transform.parent.gameObject.SetActive(false);
            if (m_sliderZrateH != null) m_sliderZrateH.transform.parent.gameObject.SetActive(false);
        }

        // Found after Awake, then DirectionModeOff puts the cameras into normal mode; PullPlayer
        // does nothing there because nothing has been saved yet.
        m_mainCamera = transform.GetComponentInChildren<Camera>();

        DirectionModeOff();
    }

    // Update 通常の更新
    void Update()
    {
        // 固定アングル

        bool isMysticLand = false;

        // A quest camera style above 0 fixes the yaw to that value; once it is gone the yaw goes
        // back to 45 on the first frame only.
        if (PhotonStageManager.Ref != null)
        {
            if (PhotonStageManager.Ref.m_questData != null)
            {
                if (PhotonStageManager.Ref.m_questData.m_cameraStyle > 0f)
                {
                    isMysticLand = true;
                }
            }
        }

        if (isMysticLand)
        {
            m_FixingYaw = PhotonStageManager.Ref.m_questData.m_cameraStyle;
            m_yaw = m_FixingYaw;
        }
        else
        {
            if (m_FixingYaw > 0.0f)
            {
                m_yaw = 45.0f;
            }
            m_FixingYaw = 0.0f;
        }

        //////////////////////////////////
        //数値CSV化
        if (CsvbManager.ActionConstData != null)
        {
            m_zoomMax = CsvbManager.ActionConstData[(int)ActionConst.MAX_ZOOM].m_valueF;
            m_zoomSpeed = CsvbManager.ActionConstData[(int)ActionConst.SPED_ZOOM].m_valueF;
            m_zoomRateV = CsvbManager.ActionConstData[(int)ActionConst.ZOOM_RATE_V].m_valueF;
            m_zoomRateVLockV = CsvbManager.ActionConstData[(int)ActionConst.ZOOM_RATE_V_VLOOK].m_valueF;
            m_zoomRateH = CsvbManager.ActionConstData[(int)ActionConst.ZOOM_RATE_H].m_valueF;
            m_zoomRateHLockV = CsvbManager.ActionConstData[(int)ActionConst.ZOOM_RATE_H_VLOOK].m_valueF;

            m_zoomMinDV					= CsvbManager.ActionConstData[(int)ActionConst.MAX_ZOOMED_V			].m_valueF;
            m_zoomMinDVSizeL			= CsvbManager.ActionConstData[(int)ActionConst.MAX_ZOOMED_V_SL		].m_valueF;
            m_zoomMinDH					= CsvbManager.ActionConstData[(int)ActionConst.MAX_ZOOMED_H			].m_valueF;
            m_zoomMinDHSizeL			= CsvbManager.ActionConstData[(int)ActionConst.MAX_ZOOMED_H_SL		].m_valueF;
            m_VAngle					= CsvbManager.ActionConstData[(int)ActionConst.CAMERA_VLOOK_ANGLE	].m_valueF;
        }

        // バーストモード
        if (m_burstMode)
        {
            return;
        }

        //演出カメラ
        if (m_directionMode)
        {
            //視点移動 同期割合
            m_mobaCamera.settings.movement.lockTransitionRate = 0.45f;

            if (m_cameraDirectional != null)
            {
                if (m_animePlayTime > 0.0f)
                {
                    m_animePlayTime -= Time.deltaTime;
                    if (m_animePlayTime < 0.0f)
                    {
                        m_animePlayTime = 0.0f;
                    }
                }

                if (m_player != null)
                {
                    m_cameraDirectional.transform.parent.parent = m_player.transform;
                    m_cameraDirectional.transform.parent.localPosition = Vector3.zero;
                }
                else
                {
                    m_cameraDirectional.transform.parent.parent = this.transform.parent;
                }

                m_cameraDirectional.transform.parent.localRotation = Quaternion.identity;
                m_cameraDirectional.transform.parent.localScale = Vector3.one;

                // 終焉の記録の際は加速させる
                if (ChronicleManager.Ref.IsPlaying(ChronicleManager.Timing.Ending))
                {
                    if (m_cameraDirectionalAnimator != null && m_cameraDirectionalAnimator.speed < 50.0f)
                    {
                        m_cameraDirectionalAnimator.speed += 1.0f;
                    }
                }

                // The callback is cleared after one call, so it fires once per PlayAnime.
                if (!PlayerCamera.IsPlayAnime())
                {
                    if (null != m_directionalAnimatorOnFinish)
                    {
                        m_directionalAnimatorOnFinish();
                        m_directionalAnimatorOnFinish = null;
                    }
                }
            }
            return;
        }

        // At zero time scale Moba_Camera is switched off and no look-at work is done.
        if (GlobalGameTimeManager.Instance.TimeScale <= 0.0f)
        {
            m_mobaCamera.enabled = false;
            return;
        }
        else
        {
            m_mobaCamera.enabled = true;
        }

        // Centering sets the limit to 0, which later pins the look-at point on the player;
        // otherwise the point may drift up to 6.4 from the player.
        if (StorageData.m_cameraCentering)
        {
            m_lookatDistMax = 0.0f;
        }
        else
        {
            m_lookatDistMax = 6.4f;
        }

        // Look objects are used only when both the inspector and runtime switches are on.
        bool useLookatObject = ((m_enableLookObjects && m_enableLookObjectsNow) ? true : false);

        //ズーム調整用
        if (m_zoomCustom)
        {
            m_zoomMinV = m_sliderZminV.value * ZOOM_WIDTH;
            m_zoomMinH = m_sliderZminH.value * ZOOM_WIDTH;
            m_zoomMax = m_sliderZmax.value * ZOOM_WIDTH;

            m_zoomRateV = m_sliderZrateV.value * ZOOM_RATE_WIDTH;
            m_zoomRateH = m_sliderZrateH.value * ZOOM_RATE_WIDTH;
        }


        m_mobaCamera.settings.zoom.maxZoom = m_zoomMax;
        // The table zoom speed read above only takes effect during SPSkill, which sets it back
        // below.
        m_zoomSpeed = 60.0f;

        //////////////////////////////////
        //視点計算
        bool IsZoomOut = false;
        Vector3 p1 = Vector3.zero;
        // v1 is the camera's forward and p1 points from player to the lock target plus its
        // MoveVelocity, both flattened; angle1 stays 90 when there is no target, which is never
        // zoom-out while m_VAngle is below 90.
        Vector3 v1 = m_mainCamera.transform.forward;
        v1.y = 0.0f;
        float angle1 = 90.0f;
        ActionControllerScript actionComp1 = null;
        ActionControllerScript actionComp2 = null;
        Transform lockTarget = null;
        if (m_player != null)
        {
            actionComp1 = m_player.transform.GetComponent<ActionControllerScript>();

            if (actionComp1 != null)
            {
                PilotPlayer pilot = actionComp1.GetComponent<PilotPlayer>();
                if (pilot != null)
                {
                    lockTarget = pilot.LockonTarget;
                    if (lockTarget != null)
                    {
                        actionComp2 = lockTarget.GetComponent<ActionControllerScript>();
                        p1 = lockTarget.position - m_player.transform.position;
                        //相手の予測位置を出す
                        if (actionComp2 != null)
                        {
                            p1 += actionComp2.MoveVelocity;
                        }
                        p1.y = 0;
                        angle1 = Vector3.Angle(v1, p1);
                    }
                }
            }
        }

        float ownEnemyYAngle = 0.0f;
        if (angle1 >= m_VAngle && angle1 <= (180.0f - m_VAngle))
        {
            IsZoomOut = false;
        }
        else
        {
            IsZoomOut = true;
        }

        // Portrait, not zoom-out: the yaw turns so the target or its opposite direction, whichever
        // lies within 90 degrees, lines up with forward, i.e. up the tall screen. Landscape,
        // zoom-out: the same angle is wrapped to -180..180 and shifted by 90, e.g. 10 becomes -80,
        // so the target ends up across the wide screen.
        switch (ScreenInformation.orientation)
        {
            case ScreenInformation.Orientation.Portrait:
                if (IsZoomOut)
                {
                    m_mobaCamera.settings.zoom.zoomRate = m_zoomRateVLockV;
                }
                else
                {
                    m_mobaCamera.settings.zoom.zoomRate = m_zoomRateV;

                    //ロックオン時縦画面の場合のカメラ回転の方向補正
                    if (angle1 <= 90.0f)
                    {
                        ownEnemyYAngle = Quaternion.FromToRotation(v1, p1).eulerAngles.y;
                    }
                    else
                    {
                        ownEnemyYAngle = Quaternion.FromToRotation(v1, -p1).eulerAngles.y;
                    }
                }

                // Zoom-up needs a player with ActionControllerScript, since its UnitSize picks the
                // table value.
                if( m_enableZoomUp == false ) {
					m_mobaCamera.settings.zoom.minZoom = m_zoomMinV;
				} else {
					//Unitサイズ毎に設定
					switch( actionComp1.UnitSize) {
					case UnitParameter.Size.SS:
					case UnitParameter.Size.S:
					case UnitParameter.Size.M:
                        m_mobaCamera.settings.zoom.minZoom = m_zoomMinDV;
						break;
					case UnitParameter.Size.L:
					case UnitParameter.Size.LL:
                        m_mobaCamera.settings.zoom.minZoom = m_zoomMinDVSizeL;
						break;
					default: break;
					}
				}
                break;
            case ScreenInformation.Orientation.Landscape:
                if (IsZoomOut)
                {
                    m_mobaCamera.settings.zoom.zoomRate = m_zoomRateHLockV;
                    //ロックオン時横画面の場合のカメラ回転の方向補正
                    if (angle1 <= 90.0f)
                    {
                        ownEnemyYAngle = Quaternion.FromToRotation(v1, p1).eulerAngles.y;
                    }
                    else
                    {
                        ownEnemyYAngle = Quaternion.FromToRotation(v1, -p1).eulerAngles.y;
                    }

                    ownEnemyYAngle = Mathf.DeltaAngle(0.0f, ownEnemyYAngle);
                    if (ownEnemyYAngle > 0.0f)
                    {
                        ownEnemyYAngle = -90.0f + ownEnemyYAngle;
                    }
                    else if (ownEnemyYAngle < 0.0f)
                    {
                        ownEnemyYAngle = 90.0f + ownEnemyYAngle;
                    }

                }
                else
                {
                    m_mobaCamera.settings.zoom.zoomRate = m_zoomRateH;
                }

				if( m_enableZoomUp == false ) {
					m_mobaCamera.settings.zoom.minZoom = m_zoomMinH;
				} else {
					//Unitサイズ毎に設定
					switch( actionComp1.UnitSize) {
					case UnitParameter.Size.SS:
					case UnitParameter.Size.S:
					case UnitParameter.Size.M:
						m_mobaCamera.settings.zoom.minZoom = m_zoomMinDH;
						break;
					case UnitParameter.Size.L:
					case UnitParameter.Size.LL:
						m_mobaCamera.settings.zoom.minZoom = m_zoomMinDHSizeL;
						break;
					default: break;
					}
				}
                break;
            default: break;
        }//視点計算
        //////////////////////////////////


        //カメラ上ボタンカクカク方向補正
        if (ChronicleManager.Ref.IsPlaying() == false &&
            PlayerCamera.IsPlayingDirectionCamera() == false)
        {
            if (lockTarget != null && ownEnemyYAngle != 0 && actionComp1 != null && actionComp2 != null)
            {
                //角度検出値-180～180を０～９０度へ補正する
                float rotateYAngle = Mathf.Abs(ownEnemyYAngle);
                rotateYAngle = Mathf.Clamp(rotateYAngle, 0.0f, 90.0f);
                switch (actionComp1.CurrentMoveState)
                {
                    case ActionControllerScript.MOVE_STATE.STAY:
                    case ActionControllerScript.MOVE_STATE.UNMOVED:
                    case ActionControllerScript.MOVE_STATE.ATTACK_TURN:
                        switch (actionComp2.CurrentMoveState)
                        {
                            case ActionControllerScript.MOVE_STATE.DASH:
                            case ActionControllerScript.MOVE_STATE.STEP:
                                break;
                            default:
                                m_yaw = Mathf.LerpAngle(m_yaw, m_yaw - ownEnemyYAngle, rotateYAngle * m_yawSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
                                break;
                        }
                        break;
                }
            }

            // A fixed yaw wins over the lock-on correction.
            if (m_FixingYaw > 0.0f)
            {
                m_yaw = m_FixingYaw;
            }
        }


        //////////////////////////////////
        //視点計算
        float minDist = 100000.0f;
        float mostFarDistance = 0.0f;
        int charaNum = 0;
        Vector3 centerPosition = new Vector3();
        if (m_player != null)
        {
            if (actionComp1 != null)
            {
                m_checkUnitDistMax = actionComp1.bulletRange;
                m_checkUnitDistMaxUnlock = m_checkUnitDistMax * m_checkUnitDistMaxUnlockRate;
            }
            // The player is always the first entry, lifted by the ActionConstData value at index 6
            // plus its unit size, the same height LookatEntry uses.
            centerPosition.x = m_player.transform.position.x;
            centerPosition.y = m_player.transform.position.y;
            centerPosition.z = m_player.transform.position.z;
            charaNum = 1;

            if (actionComp1 != null)
            {
                int HeigtIndex = 6 + (int)actionComp1.UnitSize;
                centerPosition.y += CsvbManager.ActionConstData[HeigtIndex].m_valueF;
            }

            //Burstではなく 必殺技撃<=やられ時はズームを遅くする
            if ( MissionManager.Ref.missionState == MissionManager.MissionState.SPSkill ){
                m_zoomSpeed = CsvbManager.ActionConstData[(int)ActionConst.SPED_ZOOM].m_valueF;
            }
            
            // The lock target joins only when look objects are off, i.e. m_enableLookObjects is
            // false while the runtime switch is on.
            if (m_enableLookObjectsNow && useLookatObject == false && lockTarget != null)
            {
                float dist = Vector3.Distance(lockTarget.position, m_player.transform.position);
                LookatEntry(lockTarget.gameObject, ref centerPosition, ref dist, ref minDist, ref charaNum, ref mostFarDistance);
            }
        }

        //演出用設定
        if (useLookatObject)
        {
            if (m_characterList == null)
            {
                m_characterList = new List<CharacterController>();
            }
            // Characters go in with a throwaway center and count, so they only widen the zoom (and
            // in NearestUnit tighten minDist) without moving the look-at point.
            foreach (CharacterController chara in m_characterList)
            {
                if (chara == null)
                {
                    continue;
                }

                float dist = 0.0f;
                if (m_player != null)
                {
                    dist = Vector3.Distance(chara.transform.position, m_player.transform.position);
                }

                Vector3 temp = Vector3.zero;
                int temp2 = 0;
                LookatEntry(chara.gameObject, ref temp, ref dist, ref minDist, ref temp2, ref mostFarDistance);
            }

            foreach (GameObject obj in m_lookObjects)
            {
                if (obj == null)
                {
                    continue;
                }

                if (!obj.activeInHierarchy)
                {
                    continue;
                }

                // An object with a renderer that no camera sees is skipped, while one without a
                // MeshRenderer always counts.
                MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
                if ((meshRenderer != null) && !meshRenderer.isVisible)
                {
                    continue;
                }

                float dist = 0.0f;
                Vector3 pos = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
                if (m_player != null)
                {
                    dist = Vector3.Distance(pos, m_player.transform.position);
                }
                LookatEntry(obj, ref centerPosition, ref dist, ref minDist, ref charaNum, ref mostFarDistance);
            }
        }

        // MiddlePoint divides the sum, e.g. player at height h at the origin plus a target at (4,
        // h, 0) over 2 entries gives (2, h, 0); with no entries the point falls back to the
        // origin. NearestUnit keeps the last accepted position, or the player's when none was
        // closer.
        switch (m_lookatType)
        {
            case LookatType.MiddlePoint:
                if (charaNum > 0)
                {
                    centerPosition /= (float)charaNum;
                }
                else
                {
                    centerPosition = Vector3.zero;
                }

                break;
            case LookatType.NearestUnit:

                break;
        }


        //ラインの中間をカメラ注視位置から制限する
        if (m_lockLineCenterDistMax > 0.0f && m_player != null && m_enableLookObjectsNow == true && lockTarget != null)
        {
            Vector3 centerPosition2;
            centerPosition2 = lockTarget.position + m_player.transform.position;
            centerPosition2 *= 0.5f;
            float dist2 = Vector3.Distance(centerPosition, centerPosition2);
            if (dist2 > m_lockLineCenterDistMax)
            {
                Vector3 dist = centerPosition - centerPosition2;
                dist.Normalize();
                centerPosition = dist * m_lockLineCenterDistMax + centerPosition2;
            }
        }

        if (m_player != null)
        {
            // Limit 0 replaces the point with the raised player position; a positive limit pulls
            // it back, e.g. 10 away with 6.4 becomes 6.4 toward it. Update sets the limit to 0 or
            // 6.4 each frame.
            if (m_lookatDistMax >= 0.0f)
            {
                if (m_lookatDistMax == 0.0f)
                {
                    if (m_player != null)
                    {
                        centerPosition = m_player.transform.position;
                        if (actionComp1 != null)
                        {
                            int HeigtIndex = 6 + (int)actionComp1.UnitSize;
                            centerPosition.y += CsvbManager.ActionConstData[HeigtIndex].m_valueF;
                        }
                    }
                }
                else if (m_lookatDistMax > 0.0f)
                {
                    Vector3 dist = centerPosition - m_player.transform.position;
                    float distance = Vector3.Distance(centerPosition, m_player.transform.position);
                    if (distance > m_lookatDistMax)
                    {
                        dist.Normalize();
                        centerPosition = dist * m_lookatDistMax + m_player.transform.position;
                    }
                }
            }

            // Applies only while the player is in a room with enemies left; x and z are clamped to
            // the room rect with margins.
            if (m_player != null && m_lookatInRoomRect > 0.0f)
            {
                RandomMapMaker.RoomInfo roomInfo = PhotonStageManager.Ref.GetRoomInfo(m_player.transform.position);
                if (roomInfo != null && MissionManager.Ref.GetRestRoomEnemyCount() > 0)
                {
                    if (roomInfo.m_no != m_roomNoForlookatInRect)
                    {
                        m_roomNoForlookatInRect = roomInfo.m_no;
                    }
                    if (m_roomNoForlookatInRect >= 0)
                    {
                        m_lookatInRect = PhotonStageManager.Ref.GetRoomRect(m_roomNoForlookatInRect, m_lookatInRoomRect, m_lookatInRoomRect);
                        centerPosition.x = Mathf.Clamp(centerPosition.x, m_lookatInRect.xMin, m_lookatInRect.xMax);
                        centerPosition.z = Mathf.Clamp(centerPosition.z, m_lookatInRect.yMin, m_lookatInRect.yMax);
                    }
                }
            }

            centerPosition.y += m_offsetLookatY;

            mostFarDistance -= m_distOffset;
            mostFarDistance = Mathf.Max(mostFarDistance, 0.0f);

            // Right-scroll space stages look at the world x/z origin, keeping only the height.
            if (PhotonStageManager.Ref.IsSpace && PhotonStageManager.Ref.m_RightScrollSpace)
            {
                centerPosition.x = 0f;
                centerPosition.z = 0f;
            }

            //カメラ補間
            Vector3 dist0 = m_mobaCamera.requirements.pivot.position - centerPosition;
            float distance0 = dist0.magnitude;
            bool isMaxDist = false;
            float lockDist = 1.0f;

            int lockTargetInstanceID = 0;
            //敵が居ない時
            if (PhotonStageManager.Ref.CheckActiveBattleField() == false && lockTarget == null || MissionManager.Ref.missionState == MissionManager.MissionState.SPSkill)
            {
                isMaxDist = true;
                lockDist = 4.0f;
            }//中央に戻す
            else if (StorageData.m_cameraCentering)
            {
                isMaxDist = true;
                lockDist = 4.0f;
            }//敵がロックオン中
            else if (lockTarget != null)
            {
                // A new target instance resets the transition rate and its growth to zero so the
                // pivot starts slowly toward the new framing; losing the target does the same
                // once.
                m_lockOffSetTimer = 0.0f;

                lockTargetInstanceID = lockTarget.gameObject.GetInstanceID();
                if (m_lockonTargetInstanceId != lockTargetInstanceID)
                {
                    m_lockonTargetInstanceId = lockTargetInstanceID;
                    if (m_lockonTargetInstanceId != 0)
                    {
                        m_mobaCamera.settings.movement.lockTransitionRate = 0.0f;
                        m_lookatAddSpeed = 0.0f;
                    }
                }
            }
            else if (m_lockonTargetInstanceId != 0)
            {
                m_mobaCamera.settings.movement.lockTransitionRate = 0.0f;
                m_lockonTargetInstanceId = lockTargetInstanceID;
                m_lookatAddSpeed = 0.0f;
            }

            //一定距離以上なら速く合わせる
            if (distance0 > 7.0f)
            {
                m_mobaCamera.settings.movement.lockTransitionRate = Mathf.Min(0.45f, m_mobaCamera.settings.movement.lockTransitionRate + m_lookatAddSpeed);
                m_lookatAddSpeed += 0.07f  * Time.deltaTime * lockDist;
            }
            else if (distance0 > 0.0f)
            {
                m_mobaCamera.settings.movement.lockTransitionRate = Mathf.Min(0.35f, m_mobaCamera.settings.movement.lockTransitionRate + m_lookatAddSpeed);
                if (m_lockonTargetInstanceId != 0 || StorageData.m_cameraCentering)
                {
                    m_lookatAddSpeed += 0.006f * Time.deltaTime * lockDist;
                }
                else
                {
                    //最後は余韻が残るように補間する
                    m_lookatAddSpeed += 0.001f * Time.deltaTime * lockDist;
                }
            }
            else
            {
                if (!isMaxDist)
                {
                    m_lookatAddSpeed = 0.0f;
                }
                m_mobaCamera.settings.movement.lockTransitionRate = 1.0f;
            }
                        
            if (m_mobaCamera != null)
            {
                //視点確定
                m_lookatDummy.transform.position = centerPosition;
                m_mobaCamera.settings.lockTargetTransform = m_lookatDummy.transform;


                m_mobaCamera.settings.cameraLocked = true;

                //ズーム計算
                float zoom = (mostFarDistance * m_mobaCamera.settings.zoom.zoomRate) + m_mobaCamera.settings.zoom.minZoom;

                float zoom0 = m_mobaCamera.currentZoomAmount;

                // Zoom moves toward the target at full speed when closing in and half speed when
                // pulling out, e.g. speed 60 at dt 0.02 moves 1.2 or 0.6 per frame, stopping at
                // the target.
                if (zoom < zoom0)
                {
                    zoom0 -= Time.deltaTime * m_zoomSpeed;
                    if (zoom > zoom0)
                    {
                        zoom0 = zoom;
                    }
                }
                else
                {
                    zoom0 += (Time.deltaTime * m_zoomSpeed) * 0.5f;
                    if (zoom < zoom0)
                    {
                        zoom0 = zoom;
                    }
                }

                m_mobaCamera.SetCameraZoom(zoom0);
            }

            //カメラ回転
            if (m_enableZoomUp)
            {
                // Zoom-up rotation follows the player's facing plus the offset, wrapped by
                // UtilityScript.RepeatAngle.
                float pitch = m_directionRotation.y;
                if (m_player != null)
                {
                    pitch += m_player.transform.rotation.eulerAngles.y;
                }

                pitch = UtilityScript.RepeatAngle(pitch);

                m_mobaCamera.SetCameraRotation(m_directionRotation.x, pitch);
            }
            else if (PhotonStageManager.Ref.IsSpace && PhotonStageManager.Ref.m_RightScrollSpace)
            {
                m_mobaCamera.SetCameraRotation(m_spaceRotation.x , m_spaceRotation.y);
            }
            else
            {
                // Normal mode uses the default pitch and 180 - m_yaw, so yaw 45 gives 135.
                m_mobaCamera.SetCameraRotation(m_defualtRotation.x, 180.0f - m_yaw);
            }
        }
    }

    void OnDestroy()
    {
        // Clears the static state so a later instance or scene does not see a stale animator, mode
        // or saved player.
        m_cameraDirectionalAnimator = null;
        m_directionMode = false;
        m_saveLookatObject = null;
        m_animNameHash = 0;
        m_isPlayAnim = true;
    }
    
    /// <summary>
    /// Adds one object to the framing and returns whether it was counted. The object or a parent
    /// must have ActionControllerScript, since its UnitSize picks the height row. MiddlePoint adds
    /// the raised position, or, beyond m_checkUnitDistMax, the point at that radius from the player
    /// toward it, with dist clamped too, e.g. range 10 and 15 away counts as 10. NearestUnit skips
    /// the player and anything not closer than minDist, otherwise replaces the point.
    /// </summary>
    bool LookatEntry(GameObject obj, ref Vector3 centerPosition, ref float dist, ref float minDist, ref int charaNum, ref float mostFarDistance)
    {
        ActionControllerScript comp = obj.transform.GetComponentInParent<ActionControllerScript>();
        int HeigtIndex = 6 + (int)comp.UnitSize;
        float objHeigt = CsvbManager.ActionConstData[HeigtIndex].m_valueF; 

        switch (m_lookatType)
        {
            case LookatType.MiddlePoint:
                if (m_checkUnitDistMax > 0.0f)
                {
                    if (dist > m_checkUnitDistMax)
                    {
                        dist = m_checkUnitDistMax;
                        Vector3 dist2 = obj.transform.position - m_player.transform.position;
                        dist2.y += objHeigt;
                        dist2.Normalize();

                        centerPosition += (dist2 * m_checkUnitDistMax + m_player.transform.position);
                    }
                    else
                    {
                        centerPosition += obj.transform.position;
                        centerPosition.y += objHeigt;
                    }
                }
                else
                {
                    centerPosition += obj.transform.position;
                    centerPosition.y += objHeigt;
                }
                break;
            case LookatType.NearestUnit:
                if (m_player != null)
                {
                    if (m_player.GetInstanceID() == obj.GetInstanceID())
                    {
                        return false;
                    }
                    if (dist >= minDist)
                    {
                        return false;
                    }
                    minDist = dist;
                }
                centerPosition = obj.transform.position;
                centerPosition.y += objHeigt;
                break;
        }

        // charaNum and mostFarDistance change only for entries that were accepted.
        charaNum++;

        if (mostFarDistance < dist)
        {
            mostFarDistance = dist;
        }

        return true;
    }
}
