/*
 * Runs a test battle scene in which the player drags from one of their unit icons to an enemy unit
 * icon to record a target link. Start frees unused assets and hides the settings panel, then hands
 * control through m_task to Init. Init builds the background materials and icon textures, then
 * hands m_task to SelectTarget. SelectTarget is a two-state machine: a press on a player icon
 * creates a link marker, later calls stretch and rotate it toward the pointer or an enemy icon,
 * and the release either keeps the link or discards it. Link state lives in
 * m_playerSelectTargetInfoList, indexed by m_currentPlayerSelectTargetId.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class TestBattle3Script : SceneModuleScript
{
    public UITexture m_playerBackgroundTexture;
    public UITexture m_enemyBackgroundTexture;
    public Camera m_camera;
    /// <summary>
    /// Player unit icons; SetUI textures them by index and SelectTarget builds one link entry per
    /// element.
    /// </summary>
    public GameObject[] m_playerUnitIconObjectArray;
    public GameObject[] m_enemyUnitIconObjectArray;

    public GameObject m_linkMarkerPrefab;
    public GameObject m_uiSettingRoot;
    public GameObject m_uiLinkMarkerRoot;

    //Debug
    public bool m_isDebug = true;

    public UILabel m_fpsLabel;
    /// <summary>
    /// m_fpsMax tracks the highest frame rate in the current 120-call window, and m_fpsMaxDisp
    /// holds the previous window's peak for display.
    /// </summary>
    float m_fpsMax;
    float m_fpsMaxDisp;
    int m_fpsCount;

    int m_dispPlayerUnitMaxNum;
    int m_dispEnemyUnitMaxNum;
    int m_dispPlayerUnitNum;
    int m_dispEnemyUnitNum;

    /// <summary>
    /// Stanby waits for a press on a player icon; PlayerUnitSelected means a marker is being
    /// dragged.
    /// </summary>
    SelectIconState m_selectIconState;
    /// <summary>
    /// Index into m_playerSelectTargetInfoList of the entry whose marker is being dragged.
    /// </summary>
    int m_currentPlayerSelectTargetId;
    /// <summary>
    /// Built lazily on the first player icon press, one entry per player icon with id equal to its
    /// index; toObject stays null until a drag ends over an enemy icon.
    /// </summary>
    List<SelectTargetInfo> m_playerSelectTargetInfoList;

    /// <summary>
    /// Link from one player icon to its chosen enemy icon, plus the marker object drawn between
    /// them.
    /// </summary>
    public class SelectTargetInfo
    {
        public int id;
        public GameObject fromObject;
        public GameObject toObject;
        public GameObject linkMarkerObject;

        /// <summary>
        /// Returns a z-axis rotation whose angle is the direction from fromPos to toPos in the x-y
        /// plane, counterclockwise from +x; z is ignored. Example: from (0,0) to (100,0) gives
        /// dx=-100, dy=0, Atan2(-100, -0) = -90°, plus 90 gives 0°; to (0,100) gives Atan2(0, 100)
        /// = 0°, plus 90 gives 90°.
        /// </summary>
        public static Quaternion AngleFrom2Target(Vector3 fromPos, Vector3 toPos)
        {
            float fromx = fromPos.x;
            float fromy = fromPos.y;
            float tox = toPos.x;
            float toy = toPos.y;

            float dx = fromx - tox;
            float dy = fromy - toy;

            float rad = Mathf.Atan2(dx, -dy);
            float deg = rad * Mathf.Rad2Deg + 90f;

            return Quaternion.AngleAxis(deg, Vector3.forward);
        }
    }

    private enum SelectIconState
    {
        Stanby,
        PlayerUnitSelected,
    }

    private IEnumerator Start()
    {
        // Waits for unused assets to unload, then collects twice around the finalizer wait so
        // objects freed by finalizers are reclaimed too.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        // Stays hidden until OpenSettingCB toggles it on.
        this.m_uiSettingRoot.SetActive(false);

        m_task = Init;
    }

    private static string m_shader = "Custom/Background";

    private void Init()
    {
        //Background-Player
        Material material = new Material(Shader.Find(m_shader));
        // Each background gets its own Material so the two textures are not shared; both are sized
        // 640 by 960.
        material.mainTexture = Resources.Load("Background/bg_space01", typeof(Texture2D)) as Texture2D;
        m_playerBackgroundTexture.material = material;
        m_playerBackgroundTexture.width = 640;
        m_playerBackgroundTexture.height = 960;

        //Background-Enemy
        material = new Material(Shader.Find(m_shader));
        material.mainTexture = Resources.Load("Background/colony", typeof(Texture2D)) as Texture2D;
        m_enemyBackgroundTexture.material = material;
        m_enemyBackgroundTexture.width = 640;
        m_enemyBackgroundTexture.height = 960;

        SetUI();

        // SelectTarget takes over only after backgrounds and icons are set up.
        m_task = SelectTarget;
    }

    private void SelectTarget()
    {
        if (m_isDebug)
        {
            DebugUpdate();
        }

        if (m_selectIconState == SelectIconState.Stanby)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Only a fresh left-button press starts a drag, and only when the hit object's
                // name starts with UnitIcon and its parent is named Unit(Player).
                Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitData;
                if (Physics.Raycast(ray, out hitData))
                {
                    if (hitData.transform.name.StartsWith("UnitIcon")
                        && hitData.transform.parent.name == "Unit(Player)")
                    {
                        m_selectIconState = SelectIconState.PlayerUnitSelected;

                        if (m_playerSelectTargetInfoList == null)
                        {
                            m_playerSelectTargetInfoList = new List<SelectTargetInfo>();
                            for (int i = 0; i < m_playerUnitIconObjectArray.Length; i++)
                            {
                                SelectTargetInfo data = new SelectTargetInfo();
                                data.id = i;
                                data.fromObject = m_playerUnitIconObjectArray[i];
                                data.toObject = null;
                                data.linkMarkerObject = null;
                                m_playerSelectTargetInfoList.Add(data);
                            }
                        }

                        GameObject unitIcon = hitData.transform.gameObject;
                        // The marker starts 40 units right of the icon, using the icon's local
                        // position plus its parent's; its sprite stays hidden until the drag
                        // passes the -220 check below.
                        GameObject marker = (GameObject)Instantiate(m_linkMarkerPrefab);
                        marker.transform.parent = m_uiLinkMarkerRoot.transform;
                        marker.transform.localPosition = unitIcon.transform.localPosition + unitIcon.transform.parent.localPosition + new Vector3(40f, 0f, 0f);
                        marker.transform.localRotation = Quaternion.identity;
                        marker.transform.localScale = Vector3.one;
                        marker.GetComponent<UISprite>().enabled = false;
                        // Pressing an icon that already has a link destroys its old marker and
                        // clears its target, so each player icon holds at most one marker.
                        for (int i = 0; i < m_playerSelectTargetInfoList.Count; i++)
                        {
                            if (m_playerSelectTargetInfoList[i].fromObject == unitIcon)
                            {
                                if (m_playerSelectTargetInfoList[i].linkMarkerObject != null)
                                {
                                    Destroy(m_playerSelectTargetInfoList[i].linkMarkerObject);
                                    m_playerSelectTargetInfoList[i].linkMarkerObject = null;
                                }
                                m_playerSelectTargetInfoList[i].linkMarkerObject = marker;
                                m_playerSelectTargetInfoList[i].toObject = null;
                                m_currentPlayerSelectTargetId = i;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        if (m_selectIconState == SelectIconState.PlayerUnitSelected)
        {
            // While a drag is in progress this runs on every call regardless of button state,
            // re-aiming the marker each time.
            Ray ray = m_camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitData;
            bool isHit = Physics.Raycast(ray, out hitData);

            bool isHitEnemyUnit = false;
            if (isHit
                && hitData.transform.name.StartsWith("UnitIcon")
                && hitData.transform.parent.name == "Unit(Enemy)")
            {
                isHitEnemyUnit = true;

                // Snaps the marker's end to 40 units left of the enemy icon. Width is the
                // truncated distance: from (0,0) to (30,40) gives 50.
                GameObject linkMarker = m_playerSelectTargetInfoList[m_currentPlayerSelectTargetId].linkMarkerObject;
                GameObject unitIcon = hitData.transform.gameObject;
                Vector3 pos1 = linkMarker.transform.localPosition;
                Vector3 pos2 = unitIcon.transform.localPosition + unitIcon.transform.parent.localPosition + new Vector3(-40f,0f,0f);
                float len = Vector3.Distance(pos1, pos2);
                linkMarker.GetComponent<UIWidget>().width = (int)len;
                linkMarker.transform.localRotation = SelectTargetInfo.AngleFrom2Target(pos1, pos2);
            }
            else
            {
                GameObject linkMarker = m_playerSelectTargetInfoList[m_currentPlayerSelectTargetId].linkMarkerObject;
                // Otherwise the end follows the pointer; the world point is converted into the
                // marker root's local space so it is comparable with the marker's localPosition.
                Vector3 mousePos = m_camera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 pos1 = linkMarker.transform.localPosition;
                Vector3 pos2 = linkMarker.transform.parent.InverseTransformPoint(mousePos);
                float len = Vector3.Distance(pos1, pos2);
                linkMarker.GetComponent<UIWidget>().width = (int)len;
                linkMarker.transform.localRotation = SelectTargetInfo.AngleFrom2Target(pos1, pos2);

                // The sprite appears once the pointer end passes x = -220 in root space and stays
                // shown until the marker is destroyed.
                if (pos2.x > -220f)
                {
                    linkMarker.GetComponent<UISprite>().enabled = true;
                }
            }

            // Release over anything but an enemy icon destroys the marker and leaves toObject
            // null; release over one keeps the marker and stores that icon, whose hitData is valid
            // because isHitEnemyUnit needs a hit. Either way the state returns to Stanby.
            if (Input.GetMouseButtonUp(0))
            {
                if (!isHitEnemyUnit)
                {
                    Destroy(m_playerSelectTargetInfoList[m_currentPlayerSelectTargetId].linkMarkerObject);
                    m_playerSelectTargetInfoList[m_currentPlayerSelectTargetId].linkMarkerObject = null;
                    m_selectIconState = SelectIconState.Stanby;
                    return;
                }
                m_playerSelectTargetInfoList[m_currentPlayerSelectTargetId].toObject = hitData.transform.gameObject;
                m_selectIconState = SelectIconState.Stanby;
            }
        }
    }

    private void OpenSettingCB()
    {
        // Toggles the settings panel between shown and hidden.
        if (m_uiSettingRoot.activeSelf)
        {
            m_uiSettingRoot.SetActive(false);
        }
        else
        {
            m_uiSettingRoot.SetActive(true);
        }
    }

    private void SetUI()
    {
        Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
        string[] playerUnitTextureArray = new string[6] {
            "icon_czaku"
          , "icon_geru"
          , "icon_biguro"
          , "icon_dom"
          , "icon_zaku2"
          , "icon_oggo"
          };
        // The i-th icon takes the i-th name, so each array is covered for at most six icons; every
        // icon gets its own material and half scale.
        for (int i = 0; i < m_playerUnitIconObjectArray.Length; i++)
        {
            material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = Resources.Load("Icon/" + playerUnitTextureArray[i], typeof(Texture2D)) as Texture2D;
            m_playerUnitIconObjectArray[i].GetComponentInChildren<UITexture>().material = material;
            m_playerUnitIconObjectArray[i].GetComponentInChildren<UITexture>().transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }

        string[] enemyUnitTextureArray = new string[6] {
            "icon_gundam",
            "icon_guncanon",
            "icon_guntank",
            "icon_gim",
            "icon_saver",
            "icon_ball"
          };
        for (int i = 0; i < m_enemyUnitIconObjectArray.Length; i++)
        {
            material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = Resources.Load("Icon/" + enemyUnitTextureArray[i], typeof(Texture2D)) as Texture2D;
            m_enemyUnitIconObjectArray[i].GetComponentInChildren<UITexture>().material = material;
            m_enemyUnitIconObjectArray[i].GetComponentInChildren<UITexture>().transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
    }

    private void SceneChangeCB()
    {
        // Clears the sub-scene stack, queues BattlePatternA, then destroys the current scene.
        SubSceneManagerScript.Clear();
        SubSceneManagerScript.Push(SubSceneManagerScript.SceneNo.BattlePatternA);
        SubSceneManagerScript.CurrentSceneDestroy();
    }

    private void ButtonBattleStartCB()
    {
    }

    private void DebugUpdate()
    {
        // Instantaneous rate from the last frame time; a deltaTime of 0.016 gives 62.5.
        float fps = 1f / Time.deltaTime;
        m_fpsMax = Mathf.Max(fps, m_fpsMax);

        // Every 120 calls the window's peak moves to m_fpsMaxDisp and the running peak resets, so
        // the shown maximum lags by up to one window.
        if (++m_fpsCount >= 120)
        {
            m_fpsCount = 0;
            m_fpsMaxDisp = m_fpsMax;
            m_fpsMax = 0f;
        }

        // Both values arrive as strings already formatted by ToString, so the text reads like FPS:
        // 62.5(63).
        m_fpsLabel.text = String.Format("FPS: {0:f1}({1:d})", fps.ToString("0.0"), m_fpsMaxDisp.ToString("0"));
    }
}
