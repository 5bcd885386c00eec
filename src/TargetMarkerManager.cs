/*
 * Keeps one main lock-on marker and a pooled list of sub markers that follow targets on screen,
 * each drawn either as a 2D UI sprite or as a 3D model driven by a LockonMarkerScript. Start
 * publishes the instance statically so markers can project world positions into UI space through
 * the main and UI cameras. Callers register targets and switch markers on or off through the
 * public Regist, Enabled and Disp methods. Each frame Update resolves any missing cameras,
 * re-applies changed display settings, lets every marker position or disable itself, and toggles
 * the main target's FastShadow. A marker's display flag vetoes any request to show it, while its
 * enabled flag and target decide whether it is live or free for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ターゲットマーカー制御マネージャークラス.
/// </summary>
public class TargetMarkerManager : MonoBehaviour {

    /// <summary>
    /// ターゲットマーカー.
    /// </summary>
    public class TargetMarker
    {
        /// <summary>
        /// ターゲットマーカー色.
        /// </summary>
        public enum MARKER_COLOR
        {
            /// <summary>
            /// ChangeColor handles BLUE in its own branch and treats every other value as RED.
            /// </summary>
            BLUE,
            RED,
        }

        /// <summary>
        /// ターゲットマーカータイプ.
        /// </summary>
        public enum TARGET_MARKER_TYPE
        {
            /// <summary>
            /// UI.
            /// </summary>
            UI,

            /// <summary>
            /// モデル.
            /// </summary>
            MODEL,
        }

        /// <summary>
        /// マーカータイプ.
        /// </summary>
        private TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE m_markerType;

        /// <summary>
        /// ターゲットのActionController.
        /// </summary>
        private ActionControllerScript m_targetActionController;

        /// <summary>
        /// ターゲットマーカースプライト.
        /// </summary>
        private UISprite m_targetMarkerSprite;

        /// <summary>
        /// ターゲットマーカーモデル.
        /// </summary>
        private GameObject m_targetMarkerObject;

        /// <summary>
        /// ターゲット.
        /// </summary>
        private Transform m_target;

        /// <summary>
        /// 有効フラグ.
        /// </summary>
        private bool m_isEnabled;

        /// <summary>
        /// 表示フラグ.
        /// </summary>
        private bool m_isDisp;

        /// <summary>
        /// サイズ.
        /// </summary>
        private Vector3 m_size;

        /// <summary>
        /// ターゲットマーカースプライトプロパティ.
        /// </summary>
        public UISprite MarkerSprite
        {
            get
            {
                return m_targetMarkerSprite;
            }
            set
            {
                // Hides whatever visual is current before the swap, then hides again under the new
                // UI type, so a newly assigned sprite starts hidden until the marker is enabled.
                EnabledMarker = false;
                m_targetMarkerSprite = value;
                m_markerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI;
                EnabledMarker = false;
            }
        }

        /// <summary>
        /// ターゲットマーカーモデルプロパティ.
        /// </summary>
        public GameObject MarkerObject
        {
            get
            {
                return m_targetMarkerObject;
            }
            set
            {
                // Same pattern as MarkerSprite: the old visual is hidden, the model is stored, the
                // type becomes MODEL and the new model starts hidden.
                EnabledMarker = false;
                m_targetMarkerObject = value;
                m_markerType = TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL;
                EnabledMarker = false;
            }
        }

        /// <summary>
        /// ターゲットプロパティ.
        /// </summary>
        public Transform Target
        {
            get
            {
                return m_target;
            }
            set
            {
                // The controller is looked up on the target first and otherwise through a
                // FlatHeightColliderScript child's TopHierarchyActionController; a null target
                // clears the controller.
                m_target = value;
                if (m_target != null)
                {
                    m_targetActionController = m_target.GetComponent<ActionControllerScript>();

                    if (m_targetActionController == null)
                    {
                        FlatHeightColliderScript script = m_target.GetComponentInChildren<FlatHeightColliderScript>();
                        if (script != null)
                        {
                            m_targetActionController = script.TopHierarchyActionController;
                        }
                    }
                }
                else
                {
                    m_targetActionController = null;
                }

                // m_size is recomputed only when a controller was found, so a target without one
                // keeps the size left by the previous target.
                if (m_target != null && m_targetActionController != null)
                {
                    // Each unit size reads its own entry from the constant table, entries 62 to 66
                    // for SS to LL, as the X and Z footprint with Y fixed at 1; for example a
                    // value of 1.5 gives (1.5, 1, 1.5). A size outside these five cases leaves
                    // m_size unchanged.
                    switch (m_targetActionController.UnitSize)
                    {
                        case UnitParameter.Size.SS:
                            float ss_size = CsvbManager.ActionConstData[62].m_valueF;
                            m_size = new Vector3(ss_size, 1.0f, ss_size);
                            break;

                        case UnitParameter.Size.S:
                            float s_size = CsvbManager.ActionConstData[63].m_valueF;
                            m_size = new Vector3(s_size, 1.0f, s_size);
                            break;

                        case UnitParameter.Size.M:
                            float m_size_ = CsvbManager.ActionConstData[64].m_valueF;
                            m_size = new Vector3(m_size_, 1.0f, m_size_);
                            break;

                        case UnitParameter.Size.L:
                            float l_size = CsvbManager.ActionConstData[65].m_valueF;
                            m_size = new Vector3(l_size, 1.0f, l_size);
                            break;

                        case UnitParameter.Size.LL:
                            float ll_size = CsvbManager.ActionConstData[66].m_valueF;
                            m_size = new Vector3(ll_size, 1.0f, ll_size);
                            break;
                    }

                    // Only model markers receive the size here; StartLockonAnimation also scales
                    // model markers from m_size, while UI sprites never use it.
                    if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                        m_targetMarkerObject != null)
                    {
                        m_targetMarkerObject.GetComponent<LockonMarkerScript>().Size = m_size;
                    }
                }
            }
        }

        /// <summary>
        /// ターゲットのActionControllerプロパティ.
        /// </summary>
        public ActionControllerScript TargetActionController
        {
            get
            {
                return m_targetActionController;
            }
        }

        /// <summary>
        /// マーカータイププロパティ.
        /// </summary>
        public TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE MarkerType
        {
            get
            {
                return m_markerType;
            }
            set
            {
                EnabledMarker = false;
                m_markerType = value;
                EnabledMarker = false;
            }
        }

        /// <summary>
        /// スクリーン座標プロパティ.
        /// </summary>
        public Vector3 GetScreenPosition
        {
            // Returns the marker's position in UI world space, the same space
            // WorldToUIWorldPosition produces and GetTapPositionTarget compares taps in.
            get
            {
                Vector3 screenPosition = Vector3.zero;

                if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI &&
                    m_targetMarkerSprite != null)
                {
                    // Update already moves the sprite's parent into UI space, so its position is
                    // returned as it stands.
                    screenPosition = m_targetMarkerSprite.transform.parent.position;
                }

                if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                    m_targetMarkerObject != null)
                {
                    // Model markers sit in the 3D world and must be projected; if no visual of the
                    // current type exists the result stays Vector3.zero.
                    screenPosition = TargetMarkerManager.GetTargetMarkerManager().WorldToUIWorldPosition(m_targetMarkerObject.transform.position);
                }

                return screenPosition;
            }
        }

        /// <summary>
        /// 有効フラグプロパティ.
        /// </summary>
        public bool EnabledMarker
        {
            get
            {
                return m_isEnabled;
            }
            set
            {
                // Enabling immediately asks DispMarker to show the visual, which still keeps it
                // hidden while the display flag is off.
                m_isEnabled = value;
                DispMarker(value);
            }
        }

        /// <summary>
        /// 表示フラグプロパティ.
        /// </summary>
        public bool DispEnabledMarker
        {
            set
            {
                // Stores the display setting that DispMarker uses as a veto and applies the value
                // straight away through DispMarker.
                m_isDisp = value;
                DispMarker(value);
            }
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public void Update()
        {
            // ミッションステートがバトル中ではないとき、非表示にして終了.
            if (MissionManager.Ref.missionState != MissionManager.MissionState.Action)
            {
                // These three early exits only hide the visual and leave m_isEnabled untouched,
                // unlike the target check below, which clears the enabled flag itself.
                DispMarker(false);
                return;
            }

            // 台詞UI演出中の時は、非表示
            if (PlayerCamera.IsPlayingDirectionCamera())
            {
                DispMarker(false);
                return;
            }

            // バトルUI非表示中.
            if (ChronicleManager.Ref.IsUIHide())
            {
                DispMarker(false);
                return;
            }

            // ターゲットがnull.
            if (m_target == null ||
                (m_targetActionController != null &&
                m_targetActionController.IsGhost) ||
                (m_targetActionController != null &&
                !m_targetActionController.IsLockonCurrentTargetMoveState()))
            {
                // A missing target, a ghost, or a target not in a lock-on-able move state disables
                // the marker; a target with no controller skips the ghost and move-state tests and
                // stays enabled.
                EnabledMarker = false;
                return;
            }

            // スプライトマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI &&
                m_targetMarkerSprite != null &&
                m_isEnabled)
            {
                // キャラクターコントローラの重心.
                Vector3 center = m_target.GetComponent<CharacterController>() != null ? m_target.GetComponent<CharacterController>().center : Vector3.zero;

                // マーカー位置をスクリーン座標に変換.
                Vector3 screenPosition = TargetMarkerManager.GetTargetMarkerManager().WorldToUIWorldPosition(m_target.position + center * 0.1F);
                // The point projected is the target position plus a tenth of the
                // CharacterController center, for example a center of (0, 1, 0) lifts it by 0.1;
                // the sprite's parent is moved so every sprite under that parent follows.
                m_targetMarkerSprite.transform.parent.position = screenPosition;
            }

            // モデルマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                m_targetMarkerObject != null &&
                m_isEnabled)
            {
                // 対象が地面より下にいる時は、高さ0に表示
                Vector3 pos = m_target.position;
                Vector3 markerPos = new Vector3(pos.x, m_target.position.y, pos.z);
                // X and Z follow the target while Y is clamped to at least 0, so a target at (3,
                // -2.5, 4) puts the marker at (3, 0, 4).
                if (markerPos.y < 0)
                {
                    markerPos.y = 0;
                }
                m_targetMarkerObject.transform.position = markerPos;
            }
        }

        /// <summary>
        /// マーカー表示.
        /// </summary>
        /// <param name="enabled">ON/OFF.</param>
        public void DispMarker(bool enabled)
        {
            // 表示フラグがOFF
            if (m_isDisp == false)
            {
                // The display flag vetoes showing: with m_isDisp false every call here hides the
                // marker, whatever was requested.
                enabled = false;
            }

            // スプライトマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI &&
                m_targetMarkerSprite != null)
            {
                m_targetMarkerSprite.enabled = enabled;
                // Hiding also disables every other UISprite under the sprite's parent, but showing
                // only re-enables the main sprite; the other sprites come back on only through
                // ChangeColor with a non-BLUE colour.
                if (enabled == false)
                {
                    // 表示フラグをすべてオフに設定
                    UISprite[] childSprites = m_targetMarkerSprite.transform.parent.GetComponentsInChildren<UISprite>();
                    foreach (UISprite childSprite in childSprites)
                    {
                        if (childSprite == m_targetMarkerSprite)
                        {
                            continue;
                        }
                        childSprite.enabled = false;
                    }
                }
            }

            // モデルマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                m_targetMarkerObject != null)
            {
                // Assumes the model carries a LockonMarkerScript; visibility for models is
                // delegated to its DispEnabled.
                m_targetMarkerObject.GetComponent<LockonMarkerScript>().DispEnabled = enabled;
            }
        }

        /// <summary>
        /// マーカー色変更.
        /// </summary>
        /// <param name="color">色.</param>
        public void ChangeColor(TargetMarkerManager.TargetMarker.MARKER_COLOR color)
        {
            // スプライトマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI &&
                m_targetMarkerSprite != null)
            {
                // BLUE selects sprite ui_target_01 and switches every other sprite under the
                // parent off; any other colour selects ui_target_00 and switches them on.
                if (color == TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE)
                {
                    // スプライトマーカーを味方色に変更.
                    m_targetMarkerSprite.spriteName = "ui_target_01";

                    // 表示フラグをすべてオフに設定
                    UISprite[] childSprites = m_targetMarkerSprite.transform.parent.GetComponentsInChildren<UISprite>();
                    foreach (UISprite childSprite in childSprites)
                    {
                        if (childSprite == m_targetMarkerSprite)
                        {
                            continue;
                        }
                        childSprite.enabled = false;
                    }
                }
                else
                {
                    // スプライトマーカーを敵色に変更.
                    m_targetMarkerSprite.spriteName = "ui_target_00";

                    // 表示フラグをすべてオンに設定
                    UISprite[] childSprites = m_targetMarkerSprite.transform.parent.GetComponentsInChildren<UISprite>();
                    // These child sprites are switched on without consulting m_isDisp or
                    // m_isEnabled.
                    foreach (UISprite childSprite in childSprites)
                    {
                        if (childSprite == m_targetMarkerSprite)
                        {
                            continue;
                        }
                        childSprite.enabled = true;
                    }
                }
            }

            // モデルマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                m_targetMarkerObject != null)
            {
                // The marker colour maps one to one onto the LockonMarkerScript colour, with every
                // non-BLUE value becoming RED.
                if (color == TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE)
                {
                    // モデルマーカーを味方色に変更.
                    m_targetMarkerObject.GetComponent<LockonMarkerScript>().MarkerColor = LockonMarkerScript.MARKER_COLOR.BLUE;
                }
                else
                {
                    // モデルマーカーを敵色に変更.
                    m_targetMarkerObject.GetComponent<LockonMarkerScript>().MarkerColor = LockonMarkerScript.MARKER_COLOR.RED;
                }
            }
        }

        /// <summary>
        /// ロックオンアニメーションを再生する.
        /// </summary>
        public void StartLockonAnimation()
        {
            // スプライトマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI &&
                m_targetMarkerSprite != null &&
                m_targetMarkerSprite.GetComponent<TweenScale>() != null)
            {
                // スプライトのTweenを最初から再生
                m_targetMarkerSprite.GetComponent<TweenScale>().ResetToBeginning();
                // Restarts the sprite's TweenScale and every TweenPosition under its parent from
                // the beginning; the block requires a TweenScale on the sprite, so without one no
                // TweenPosition plays either.
                m_targetMarkerSprite.GetComponent<TweenScale>().Play();

                TweenPosition[] positions = m_targetMarkerSprite.transform.parent.GetComponentsInChildren<TweenPosition>();
                foreach (TweenPosition position in positions)
                {
                    position.ResetToBeginning();
                    position.Play();
                }
            }

            // モデルマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                m_targetMarkerObject != null)
            {
                // The model scales from three times its footprint down to m_size, for example from
                // (6, 3, 6) to (2, 1, 2), with 0.3f passed as the third argument.
                m_targetMarkerObject.GetComponent<LockonMarkerScript>().PlayScaleAnimation(m_size * 3f, m_size, 0.3f);
            }
        }

        /// <summary>
        /// 色アニメーション.
        /// </summary>
        /// <param name="enabled">ON/OFF.</param>
        public void ColorAnimation(bool enabled)
        {
            // モデルマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                m_targetMarkerObject != null)
            {
                // Colour animation exists only for model markers; UI markers ignore this call.
                m_targetMarkerObject.GetComponent<LockonMarkerScript>().PlayColorAnimation(enabled);
            }
        }

        /// <summary>
        /// タップロックオン解除.
        /// </summary>
        /// <param name="enabled">ON/OFF.</param>
        public void ManualLockonDispChange(bool enabled)
        {
            // モデルマーカーが有効.
            if (m_markerType == TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL &&
                m_targetMarkerObject != null)
            {
                // Only model markers have a manual-lockon display; UI markers ignore this call.
                m_targetMarkerObject.GetComponent<LockonMarkerScript>().DispManualEnabled = enabled;
            }
        }
    }

    /// <summary>
    /// ターゲットマーカー管理マネージャー.
    /// </summary>
    private static TargetMarkerManager m_targetMarkerManager;

    /// <summary>
    /// サブマーカー有効フラグ.
    /// </summary>
    public bool m_useSubTargetMarker;

    /// <summary>
    /// メインカメラ.
    /// </summary>
    public Camera m_mainCamera;

    /// <summary>
    /// UIカメラ.
    /// </summary>
    public Camera m_uiCamera;

    /// <summary>
    /// スプライトマーカープレハブ.
    /// </summary>
    public GameObject m_2dTargetMarkerPrefab;

    /// <summary>
    /// モデルマーカープレハブ.
    /// </summary>
    public GameObject m_3dTargetMarkerPrefab;

    /// <summary>
    /// UIマーカーの親.
    /// </summary>
    public Transform m_2dTargetMarkerRootParent;

    /// <summary>
    /// モデルマーカーの親.
    /// </summary>
    public Transform m_3dTargetMarkerRootParent;

    /// <summary>
    /// 現在のメインマーカー有効フラグ.
    /// </summary>
    private bool m_currentIsUseMain;

    /// <summary>
    /// 現在のサブマーカー有効フラグ.
    /// </summary>
    private bool m_currentIsUseSub;

    /// <summary>
    /// メインターゲットマーカー.
    /// </summary>
    private TargetMarker m_mainTargetMarker;

    /// <summary>
    /// サブターゲットマーカーリスト.
    /// </summary>
    private List<TargetMarker> m_subTargetMarkerList;

    /// <summary>
    /// メインマーカー有効フラグ.
    /// </summary>
    public bool m_useMainTargetMarker = true;

    /// <summary>
    /// ターゲットタップ判定半径.
    /// </summary>
    public float m_targetTapRadius = 0.25f;

    /// <summary>
    /// UIターゲットマーカー取得.
    /// </summary>
    /// <returns>このクラスのインスタンス.</returns>
    public static TargetMarkerManager GetTargetMarkerManager()
    {
        // Returns the instance stored by Start, which is null until a TargetMarkerManager's Start
        // has run; if several run, the last one wins.
        return m_targetMarkerManager;
    }

    /// <summary>
    /// タップ位置のターゲットを取得する.
    /// </summary>
    /// <returns>ターゲット.</returns>
    /// <param name="tapPos">タップ位置.</param>
    public Transform GetTapPositionTarget(Vector3 tapPos)
    {
        // tapPos must be in UI world space, since it is compared with GetScreenPosition; null is
        // returned when no sub marker was ever registered, even if the main marker is visible.
        if (m_subTargetMarkerList == null)
        {
            return null;
        }

        Transform targetTransform = null;
        float minDistance = 0.0F;

        foreach (TargetMarker marker in m_subTargetMarkerList)
        {
            if ((marker.Target == null) || (marker.EnabledMarker == false))
            {
                continue;
            }

            // Only sub markers that are enabled and have a target are candidates; any farther than
            // m_targetTapRadius are skipped.
            float distance = Vector3.Distance(marker.GetScreenPosition, tapPos);
            if (distance > m_targetTapRadius)
            {
                continue;
            }

            // A minDistance of zero means nothing has been found yet; among candidates the nearest
            // wins, so with radius 0.25, markers at 0.1 and 0.2 pick the 0.1 one.
            if ((minDistance == 0.0F) || (minDistance > distance))
            {
                minDistance = distance;
                targetTransform = marker.Target;
            }
        }

        // サブの次にメインマーカーが表示中ならメインマーカーの現在ターゲットと判定する
        if (m_mainTargetMarker != null && m_mainTargetMarker.Target != null && m_mainTargetMarker.EnabledMarker)
        {
            // The main marker is tested last with the same radius and wins only when strictly
            // closer than the best sub marker, so on a tie the sub marker's target is returned.
            float distanceForMain = Vector3.Distance(m_mainTargetMarker.GetScreenPosition, tapPos);
            if (distanceForMain <= m_targetTapRadius)
            {
                if (minDistance == 0.0F || minDistance > distanceForMain)
                {
                    minDistance = distanceForMain;
                    targetTransform = m_mainTargetMarker.Target;
                }
            }
        }

        // Null when no marker lies within the radius.
        return targetTransform;
    }

    /// <summary>
    /// メインターゲットマーカー登録.
    /// </summary>
    /// <param name="target">ターゲット.</param>
    /// <param name="type">マーカータイプ.</param>
    /// <param name="color">マーカー色.</param>
    public void RegistMainTargetMarker(Transform target, TargetMarker.TARGET_MARKER_TYPE type, TargetMarker.MARKER_COLOR color)
    {
        // The single main marker is created on first use; a visual is instantiated only when none
        // of the requested type exists yet, so the type is switched here only when a new visual is
        // created.
        if (m_mainTargetMarker == null)
        {
            m_mainTargetMarker = new TargetMarker();
        }

        if (type == TargetMarker.TARGET_MARKER_TYPE.UI)
        {
            if (m_mainTargetMarker.MarkerSprite == null)
            {
                m_mainTargetMarker.MarkerSprite = Instantiate2DMarker();
            }
        }
        else
        {
            if (m_mainTargetMarker.MarkerObject == null)
            {
                m_mainTargetMarker.MarkerObject = Instantiate3DMarker();
            }
        }

        // 表示非表示を共通設定に戻す.
        m_mainTargetMarker.DispEnabledMarker = m_useMainTargetMarker;

        //使用していたターゲット対象の影を有効にする
        if ((m_mainTargetMarker.Target != null) && (m_mainTargetMarker.Target.GetComponent<FastShadow>()) && (m_mainTargetMarker.TargetActionController != null) && !m_mainTargetMarker.TargetActionController.IsGhost)
        {
            // Before the target changes, the previous non-ghost target's FastShadow is turned back
            // on, undoing the hiding done in EnabledMainTargetMarker and Update; this must run
            // before Target is reassigned.
            m_mainTargetMarker.Target.GetComponent<FastShadow>().enabled = true;
        }

        // ターゲット設定.
        m_mainTargetMarker.Target = target;

        // 色変更.
        m_mainTargetMarker.ChangeColor(color);

        // 表示更新.
        m_mainTargetMarker.Update();
    }

    /// <summary>
    /// サブターゲットマーカー登録.
    /// </summary>
    /// <param name="target">ターゲット.</param>
    /// <param name="type">マーカータイプ.</param>
    /// <param name="color">マーカー色.</param>
    public void RegistSubTargetMarker(Transform target, TargetMarker.TARGET_MARKER_TYPE type, TargetMarker.MARKER_COLOR color)
    {
        // The sub list is created on first registration, which GetPoolMarker relies on.
        if (m_subTargetMarkerList == null)
        {
            m_subTargetMarkerList = new List<TargetMarker>();
        }

        // Reuses a marker whose target was cleared and that already owns a visual of the requested
        // type.
        TargetMarker marker = GetPoolMarker(type);

        if (marker == null)
        {
            // The visual is assigned before Target so the size can reach a model, and the display
            // setting is applied before EnabledMarker so its veto holds when the marker is shown.
            marker = new TargetMarker();
            if (type == TargetMarker.TARGET_MARKER_TYPE.UI)
            {
                marker.MarkerSprite = Instantiate2DMarker();
            }
            else
            {
                marker.MarkerObject = Instantiate3DMarker();
            }
            marker.DispEnabledMarker = m_useSubTargetMarker;
            marker.Target = target;
            marker.ChangeColor(color);
            marker.EnabledMarker = true;
            marker.Update();
            m_subTargetMarkerList.Add(marker);
        }
        else
        {
            // A pooled marker can own both visuals, so the type is set first to choose which one
            // the following calls drive; the setter hides both before use.
            marker.MarkerType = type;
            marker.DispEnabledMarker = m_useSubTargetMarker;
            marker.Target = target;
            marker.ChangeColor(color);
            marker.EnabledMarker = true;
            marker.Update();
        }
    }

    /// <summary>
    /// メインターゲットマーカー有効.
    /// </summary>
    /// <param name="enabled">有効フラグ.</param>
    /// <param name="type">マーカータイプ.</param>
    /// <param name="color">マーカー色.</param>
    public void EnabledMainTargetMarker(bool enabled, TargetMarker.TARGET_MARKER_TYPE type, TargetMarker.MARKER_COLOR color)
    {
        // Does nothing until RegistMainTargetMarker has created the main marker.
        if (m_mainTargetMarker == null)
        {
            return;
        }

        //ターゲットマーカーが有効ならば影を消す
        if (m_mainTargetMarker.Target != null)
        {
            // A non-ghost target's FastShadow is switched off while the marker is enabled and back
            // on when it is disabled; a ghost or controller-less target has its shadow turned off
            // either way.
            if ((m_mainTargetMarker.Target.GetComponent<FastShadow>()) && (m_mainTargetMarker.TargetActionController != null) && !m_mainTargetMarker.TargetActionController.IsGhost)
            {
                m_mainTargetMarker.Target.GetComponent<FastShadow>().enabled = !enabled;
            }
            else if (m_mainTargetMarker.Target.GetComponent<FastShadow>())
            {
                m_mainTargetMarker.Target.GetComponent<FastShadow>().enabled = false;
            }
        }

        // The type is switched before the lock-on animation so it plays on the intended visual.
        if (enabled)
        {
            // マーカータイプ切り替え.
            m_mainTargetMarker.MarkerType = type;

            // ロックオンアニメーションを再生する.
            m_mainTargetMarker.StartLockonAnimation();
        }

        // 有効フラグ設定.
        m_mainTargetMarker.EnabledMarker = enabled;
        // EnabledMarker has already hidden the old type; switching type then hides the other
        // visual too, and clearing the target stops Update from positioning it.
        if (enabled == false)
        {
            // マーカータイプ切り替え.
            m_mainTargetMarker.MarkerType = type;

            // ターゲットをnullに設定.
            m_mainTargetMarker.Target = null;
        }

        // 色変更.
        m_mainTargetMarker.ChangeColor(color);

        // 表示更新.
        m_mainTargetMarker.Update();
    }

    /// <summary>
    /// サブターゲットマーカー有効.
    /// </summary>
    /// <param name="target">ターゲット.</param>
    /// <param name="enabled">有効フラグ.</param>
    /// <param name="type">マーカータイプ.</param>
    /// <param name="color">マーカー色.</param>
    public bool EnabledSubTargetMarker(Transform target, bool enabled, TargetMarker.TARGET_MARKER_TYPE type, TargetMarker.MARKER_COLOR color)
    {
        // Returns false when no sub marker exists or none matches; the first marker whose target
        // equals target is used, and a null target matches any free marker.
        if (m_subTargetMarkerList == null)
        {
            return false;
        }

        foreach (TargetMarker marker in m_subTargetMarkerList)
        {
            if (marker.Target == target)
            {
                // On a type change the missing visual is created and coloured; if a visual of that
                // type already exists, the colour is not reapplied.
                if (marker.MarkerType != type)
                {
                    marker.MarkerType = type;
                    if ((type == TargetMarker.TARGET_MARKER_TYPE.UI) && (marker.MarkerSprite == null))
                    {
                        marker.MarkerSprite = Instantiate2DMarker();
                        marker.ChangeColor(color);
                    }
                    else if ((type == TargetMarker.TARGET_MARKER_TYPE.MODEL) && (marker.MarkerObject == null))
                    {
                        marker.MarkerObject = Instantiate3DMarker();
                        marker.ChangeColor(color);
                    }
                }

                // Enabling shows the visual through DispMarker, still subject to the display
                // setting.
                marker.EnabledMarker = enabled;

                if (enabled == false)
                {
                    // Clearing the target on disable frees the marker for GetPoolMarker to reuse.
                    marker.Target = null;
                }

                // Update then positions the marker, or disables it again if the target fails its
                // checks.
                marker.Update();

                // Reports that a marker for target was found and updated.
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// メインターゲットマーカー表示.
    /// </summary>
    /// <param name="enabled">ON/OFF.</param>
    public void DispMainTargetMarker(bool enabled)
    {
        // Changes only visibility, not m_isEnabled; when showing, the lock-on animation restarts
        // first.
        if (m_mainTargetMarker == null)
        {
            return;
        }

        // 有効.
        if (enabled)
        {
            // ロックオンアニメーションを再生する.
            m_mainTargetMarker.StartLockonAnimation();
        }

        // Still subject to the display veto set from m_useMainTargetMarker.
        m_mainTargetMarker.DispMarker(enabled);
    }

    /// <summary>
    /// サブターゲットマーカー表示.
    /// </summary>
    /// <param name="target">ターゲット.</param>
    /// <param name="enabled">ON/OFF.</param>
    /// <param name="type">マーカータイプ.</param>
    public bool DispSubTargetMarker(Transform target, bool enabled, TargetMarker.TARGET_MARKER_TYPE type)
    {
        if (m_subTargetMarkerList == null)
        {
            return false;
        }

        foreach (TargetMarker marker in m_subTargetMarkerList)
        {
            // Only an enabled marker with the same type and target is affected, and only the first
            // match.
            if ((marker.EnabledMarker) && (marker.MarkerType == type) && (marker.Target == target))
            {
                marker.DispMarker(enabled);

                // True means a matching sub marker had its visibility set.
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// メインターゲットタップロックオンTween処理.
    /// </summary>
    /// <param name="enabled">ON/OFF.</param>
    public void MainTargetMarkerTapLockonAnimation(bool enabled)
    {
        // Does nothing before the main marker exists; the lock-on animation restarts only when
        // enabled is false, the reverse of DispMainTargetMarker, then the colour animation is
        // switched for model markers.
        if (m_mainTargetMarker == null)
        {
            return;
        }

        // 無効.
        if (enabled == false)
        {
            // ロックオンアニメーションを再生する.
            m_mainTargetMarker.StartLockonAnimation();
        }

        // 色をアニメーション.
        m_mainTargetMarker.ColorAnimation(enabled);
    }

    /// <summary>
    /// メインターゲットタップロックオン解除.
    /// </summary>
    /// <param name="enabled">ON/OFF.</param>
    public void MainTargetMarkerTapLockonChange(bool enabled)
    {
        // Does nothing before the main marker exists; when enabled the lock-on animation restarts
        // before the manual-lockon display is set.
        if (m_mainTargetMarker == null)
        {
            return;
        }

        // 有効.
        if (enabled)
        {
            // ロックオンアニメーションを再生する.
            m_mainTargetMarker.StartLockonAnimation();
        }

        // Only model markers react to this display change.
        m_mainTargetMarker.ManualLockonDispChange(enabled);
    }

    /// <summary>
    /// 色変更.
    /// </summary>
    /// <param name="color">色.</param>
    /// <param name="is_tap_lockon">タップロックオン中か.</param>
    public void MainTargetMarkerChangeColor(TargetMarker.MARKER_COLOR color, bool is_tap_lockon)
    {
        if (m_mainTargetMarker == null)
        {
            return;
        }
        // Recolours, then asks to show the marker, which the display veto can still block, and
        // sets the tap lock-on display for model markers.
        m_mainTargetMarker.ChangeColor(color);
        m_mainTargetMarker.DispMarker(true);
        m_mainTargetMarker.ManualLockonDispChange(is_tap_lockon);
    }

    /// <summary>
    /// ワールド座標をUIのワールド座標に変換する.
    /// </summary>
    /// <returns>UIのワールド座標.</returns>
    /// <param name="worldPos">ワールド座標.</param>
    public Vector3 WorldToUIWorldPosition(Vector3 worldPos)
    {
        // The main camera turns the world point into screen pixels plus depth, and the UI camera
        // maps that back into its own world space; Z is then dropped so the result lies on the UI
        // plane. Both cameras must be set, which Setup does lazily.
        Vector3 pos = m_mainCamera.WorldToScreenPoint(worldPos);
        Vector3 uiPos = m_uiCamera.ScreenToWorldPoint(pos);
        return new Vector3(uiPos.x, uiPos.y, 0);
    }

    /// <summary>
    /// 全てのマーカーを隠す.
    /// </summary>
    public void AllHiddenMarker()
    {
        // Disables every marker and clears its target, which frees every sub marker for reuse;
        // AllDispHiddenMarker only hides visuals and keeps flags and targets.
        if (m_mainTargetMarker != null)
        {
            m_mainTargetMarker.EnabledMarker = false;
            m_mainTargetMarker.Target = null;
        }

        if (m_subTargetMarkerList != null)
        {
            foreach (TargetMarker marker in m_subTargetMarkerList)
            {
                marker.EnabledMarker = false;
                marker.Target = null;
            }
        }
    }

    /// <summary>
    /// 全てのマーカー表示を隠す.
    /// </summary>
    public void AllDispHiddenMarker()
    {
        // Visual-only hide: flags and targets stay, so later Update calls keep moving the markers.
        if (m_mainTargetMarker != null)
        {
            m_mainTargetMarker.DispMarker(false);
        }

        if (m_subTargetMarkerList != null)
        {
            foreach (TargetMarker marker in m_subTargetMarkerList)
            {
                marker.DispMarker(false);
            }
        }
    }


    /// <summary>
    /// 開始処理.
    /// </summary>
    void Start () {

        // Publishes this instance for GetTargetMarkerManager and snapshots the use flags so Update
        // can detect inspector changes.
        m_targetMarkerManager = this;

        m_currentIsUseMain = m_useMainTargetMarker;
        m_currentIsUseSub = m_useSubTargetMarker;
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    private void Setup()
    {
        // Runs every frame but only fills references that are still null, so assigned values are
        // kept.
        if (m_mainCamera == null)
        {
            m_mainCamera = PlayerCamera.GetCamera();
        }

        if (m_uiCamera == null)
        {
            // Picks the first active object tagged UICamera whose direct parent is not named
            // UIRootMenu.
            GameObject[] uiCameraObjs = GameObject.FindGameObjectsWithTag("UICamera");
            if (uiCameraObjs != null)
            {
                foreach (GameObject uiCameraObj in uiCameraObjs)
                {
                    if (uiCameraObj == null)
                    {
                        continue;
                    }
                    if (uiCameraObj.activeSelf == false)
                    {
                        continue;
                    }
                    if (uiCameraObj.transform.parent != null && uiCameraObj.transform.parent.gameObject.name == "UIRootMenu")
                    {
                        continue;
                    }
                    // Once a UI camera is stored, later calls skip this search.
                    m_uiCamera = uiCameraObj.camera;
                    break;
                }
            }
        }

        // Only the 2D root is looked up; m_3dTargetMarkerRootParent is used as set, and if it is
        // null, model markers are created without a parent.
        if (m_2dTargetMarkerRootParent == null)
        {
            GameObject go = GameObject.Find("TargetMarker");
            if (go != null)
            {
                m_2dTargetMarkerRootParent = go.transform;
            }
        }
    }

    /// <summary>
    /// 更新.
    /// </summary>
    void Update()
    {
        // セットアップ.
        Setup();

        if (m_mainTargetMarker != null)
        {
            // The main display setting is re-applied only when the inspector flag changed since
            // the last frame.
            if (m_useMainTargetMarker != m_currentIsUseMain)
            {
                // 表示非表示を共通設定に戻す.
                m_mainTargetMarker.DispEnabledMarker = m_useMainTargetMarker;
                m_currentIsUseMain = m_useMainTargetMarker;
            }

            // メインターゲットマーカー更新.
            m_mainTargetMarker.Update();

            //ターゲットマーカーが有効ならば影を消す
            if (m_mainTargetMarker.Target != null) {
                // During SPSkill and StrikersBurst the locked target's shadow is turned on; in
                // other states it is on only while the main model's LockonMarkerScript reports
                // Enabled as false, so a main marker with no MarkerObject keeps the shadow off.
                switch (MissionManager.Ref.missionState) {
                    case MissionManager.MissionState.SPSkill:
                    case MissionManager.MissionState.StrikersBurst:
                        if ((m_mainTargetMarker.Target.GetComponent<FastShadow>()) && (m_mainTargetMarker.TargetActionController != null) && !m_mainTargetMarker.TargetActionController.IsGhost) {
                            m_mainTargetMarker.Target.GetComponent<FastShadow>().enabled = true;
                        }
                        break;
                    default:
                        if ((m_mainTargetMarker.Target.GetComponent<FastShadow>()) && (m_mainTargetMarker.TargetActionController != null) && !m_mainTargetMarker.TargetActionController.IsGhost)
                        {
                            bool enabled = false;

                            LockonMarkerScript lockonmark = m_mainTargetMarker.MarkerObject != null ? m_mainTargetMarker.MarkerObject.GetComponentInChildren<LockonMarkerScript>() : null;
                            if (lockonmark != null && lockonmark.Enabled == false) {
                                enabled = true;
                            }
                            m_mainTargetMarker.Target.GetComponent<FastShadow>().enabled = enabled;
                        }
                        break;
                }
            }

        }

        if (m_subTargetMarkerList != null)
        {
            // m_currentIsUseSub is updated inside the loop, so with an empty list the change is
            // re-checked each frame until a marker is added.
            if (m_useSubTargetMarker != m_currentIsUseSub)
            {
                // 表示非表示を共通設定に戻す.
                foreach(TargetMarker marker in m_subTargetMarkerList)
                {
                    marker.DispEnabledMarker = m_useSubTargetMarker;
                    m_currentIsUseSub = m_useSubTargetMarker;
                }
            }

            // サブターゲットマーカーリスト更新.
            foreach (TargetMarker marker in m_subTargetMarkerList)
            {
                if (marker != null)
                {
                    // A sub marker on the main marker's target is disabled so only the main marker
                    // shows there; if the main target is null, free sub markers also match and are
                    // disabled.
                    if ((m_mainTargetMarker != null) && (marker.Target == m_mainTargetMarker.Target))
                    {
                        marker.EnabledMarker = false;
                        continue;
                    }
                    else if (marker.Target != null)
                    {
                        // Other sub markers with a target are enabled again each frame; model-type
                        // ones are then hidden through DispMarker, leaving them enabled but not
                        // visible.
                        marker.EnabledMarker = true;

                        // UIタイプの場合はモデル非表示、モデルのタイプの場合はできるかぎり、非表示に近づける
                        if (marker.MarkerType == TargetMarker.TARGET_MARKER_TYPE.MODEL)
                        {
                            marker.DispMarker(false);
                        }

                    }
                }
                // Each marker then positions itself, or disables itself if its target is gone, a
                // ghost or out of lock-on state.
                marker.Update();
            }
        }
    }

    /// <summary>
    /// スプライトマーカーの生成.
    /// </summary>
    /// <returns>スプライト.</returns>
    private UISprite Instantiate2DMarker()
    {
        // The instance is placed under the 2D root with an identity local transform and unit
        // scale.
        GameObject marker = (GameObject)Instantiate(m_2dTargetMarkerPrefab);
        marker.transform.parent = m_2dTargetMarkerRootParent;
        marker.transform.localPosition = Vector3.zero;
        marker.transform.localRotation = Quaternion.identity;
        marker.transform.localScale = Vector3.one;

        // The first UISprite found in the instance becomes the marker sprite; its parent is the
        // transform Update moves and whose child sprites are toggled.
        return marker.GetComponentInChildren<UISprite>();
    }

    /// <summary>
    /// モデルマーカーの生成.
    /// </summary>
    /// <returns>モデル.</returns>
    private GameObject Instantiate3DMarker()
    {
        GameObject marker = (GameObject)Instantiate(m_3dTargetMarkerPrefab);
        marker.transform.parent = m_3dTargetMarkerRootParent;
        marker.transform.localPosition = Vector3.zero;
        marker.transform.localRotation = Quaternion.identity;
        // Model markers keep the prefab's own local scale rather than unit scale.
        marker.transform.localScale = m_3dTargetMarkerPrefab.transform.localScale;

        return marker;
    }

    /// <summary>
    /// プールしているマーカーを取得する.
    /// </summary>
    /// <param name="type">マーカータイプ.</param>
    /// <returns>ターゲットマーカー.</returns>
    private TargetMarker GetPoolMarker(TargetMarker.TARGET_MARKER_TYPE type)
    {
        // Returns the first marker without a target that owns a visual of the requested type, or
        // null; the list must already exist, which RegistSubTargetMarker ensures.
        foreach (TargetMarker marker in m_subTargetMarkerList)
        {
            if (marker.Target == null)
            {
                // UIマーカー.
                if (type == TargetMarker.TARGET_MARKER_TYPE.UI && marker.MarkerSprite != null)
                {
                    return marker;
                }

                // モデルマーカー.
                if (type == TargetMarker.TARGET_MARKER_TYPE.MODEL && marker.MarkerObject != null)
                {
                    return marker;
                }
            }
        }

        return null;
    }
}
