/*
 * Sets up a two-sided battle scene of textured units and repeatedly spawns explosion, laser,
 * bullet and support effects so their cost can be watched on screen. Start frees unused assets,
 * then hands Init to m_task. Init loads backgrounds, icons and 14 units per side and then puts
 * DebugUpdate or nothing in its place. Each weapon method picks random active units from the two
 * panels, converts their positions into an effect root's space, and schedules its own Destroy when
 * its animation or tween ends. Settings callbacks adjust counts, toggles and visible units, and
 * StartAutoEffectCB switches m_task between AutoEffectGenerate and the stats update.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

public class TestBattleScript : SceneModuleScript
{
    /// <summary>
    /// Selects each unit's position formula, scale, draw depth, tint and bobbing amplitude in
    /// CreateUnit, SetUnitPosition and SetUnitScale.
    /// </summary>
    private enum Distance
    {
        Near,
        Middle,
        Far,
        Ship
    }

    /// <summary>
    /// Shader for both background materials built in Init; the other materials use the built-in
    /// unlit transparent shader instead.
    /// </summary>
    private static readonly string m_shader = "Custom/Background";

    /// <summary>
    /// Per-distance unit scales on x and y only, with z kept at 1; ships are drawn four times
    /// larger than far units.
    /// </summary>
    private static readonly Vector3 m_nearDistanceUnitScale = new Vector3(1.7f, 1.7f, 1f);
    private static readonly Vector3 m_middleDistanceUnitScale = new Vector3(1.5f, 1.5f, 1f);
    private static readonly Vector3 m_farDistanceUnitScale = new Vector3(1f, 1f, 1f);
    private static readonly Vector3 m_shipDistanceUnitScale = new Vector3(4f, 4f, 1f);

    /// <summary>
    /// Decides whether Init and StartAutoEffectCB install DebugUpdate, and whether
    /// AutoEffectGenerate calls it after generating.
    /// </summary>
    public bool m_isDebug = true;
    /// <summary>
    /// When true, AutoEffectGenerate fires every 0.2 seconds of accumulated time; when false, it
    /// fires every m_intervalFlame calls.
    /// </summary>
    public bool m_isGenerateEffectDeltaTime = false;

    public UITexture m_playerBackgroundTexture;
    public UITexture m_enemyBackgroundTexture;

    public GameObject m_unitPlayerPanelObject;
    public GameObject m_unitEnemyPanelObject;
    public GameObject m_unitPrefab;

    public GameObject m_explosionPlayerRoot;
    public GameObject m_explosionEnemyRoot;
    public GameObject m_explosionPrefab;

    /// <summary>
    /// Starts at 100000 so the first Mathf.Min in DebugUpdate takes the real frame rate; the *Disp
    /// fields hold the values the labels show, refreshed once per 120-call window.
    /// </summary>
    private float m_fpsMin = 100000f;
    private float m_fpsMinDisp = 0f;
    private int m_fpsCount = 0;
    private int m_fpsAverage = 0;
    private int m_fpsTotal = 0;

    /// <summary>
    /// Peak count inside the current window; the matching *Disp field holds the previous window's
    /// peak.
    /// </summary>
    private int m_effectMax = 0;
    private int m_effectMaxDisp = 0;

    private int m_explosionMax = 0;
    private int m_explosionMaxDisp = 0;

    private int m_weaponMax = 0;
    private int m_weaponMaxDisp = 0;

    public UITexture m_uiShipTexture;
    public UITexture[] m_uiUnitTextureArray;
    public UITexture[] m_uiPilotTextureArray;

    public GameObject m_playerLaserPrefab;
    public GameObject m_enemyLaserPrefab;
    public GameObject m_bulletPrefab;
    public GameObject m_bullet2Prefab;
    public GameObject m_bullet3Prefab;
    public GameObject m_bulletMPrefab;
    public GameObject m_missilePrefab;
    public GameObject m_supportPrefab;

    /// <summary>
    /// Max values are fixed once SetUnit finishes; the current values are changed only by the
    /// settings callbacks, which keep them between 1 and the max.
    /// </summary>
    private int m_dispPlayerUnitMaxNum;
    private int m_dispEnemyUnitMaxNum;
    private int m_dispPlayerUnitNum;
    private int m_dispEnemyUnitNum;

    public GameObject m_uiSettingRoot;
    /// <summary>
    /// Explosions per side and weapon rounds per generation call; the settings callbacks keep both
    /// within 0 to 10.
    /// </summary>
    public int m_generateExplosionNum = 2;
    public int m_generateLaserNum = 3;

    public UILabel m_setExplosionNumLabel;
    public UILabel m_setLaserNumLabel;
    public UILabel m_setPlayerNumLabel;
    public UILabel m_setEnemyNumLabel;

    public UILabel m_effectNumLabel;
    public UILabel m_unitNumLabel;
    public UILabel m_explosionLabel;
    public UILabel m_laserLabel;
    public UIToggle m_laserToggle;
    public UIToggle m_bulletToggle;
    public UIToggle m_bullet2Toggle;
    public UIToggle m_bullet3Toggle;
    public UIToggle m_bulletMToggle;
    public UIToggle m_missileToggle;
    public UIToggle m_supportToggle;
    public UISlider m_intervalSlider;
    public UILabel m_sliderNumLabel;
    public UILabel m_fpsLabel;

    /// <summary>
    /// Weapon enable flags read by ExplosionPlayerCB and ExplosionEnemyCB on every round.
    /// </summary>
    private bool m_isUseLaser;
    private bool m_isUsePhotonBullet;
    private bool m_isUsePhotonBullet2;
    private bool m_isUsePhotonBullet3;
    private bool m_isUsePhotonBulletM;
    private bool m_isUseMissile;
    private bool m_isUseSupport;

    /// <summary>
    /// m_deltaTime accumulates seconds in time mode, m_flameCount counts calls in frame mode, and
    /// m_intervalFlame is the frame interval set from the slider, 3 to 19.
    /// </summary>
    private float m_deltaTime;
    private int m_flameCount;
    private bool m_isAutoEffect;
    private int m_intervalFlame;

    /// <summary>
    /// Runs as a coroutine so the rest of setup waits until the asset unload finishes.
    /// </summary>
    private IEnumerator Start()
    {
        yield return Resources.UnloadUnusedAssets();
        // Collecting, waiting for finalizers, then collecting again lets objects whose finalizers
        // ran in the first pass be reclaimed by the second.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        // The settings panel starts hidden; OpenSettingCB toggles it afterwards.
        m_uiSettingRoot.SetActive(false);

        // Defers scene building to Init via m_task instead of doing it inside the coroutine.
        m_task = Init;
    }

    /// <summary>
    /// Builds backgrounds, UI and units, then replaces itself in m_task so this setup runs only
    /// once.
    /// </summary>
    private void Init()
    {
        // Each background gets its own Material instance, so setting one texture does not change
        // the other.
        Material mat = new Material(Shader.Find(m_shader));
        {
            mat.mainTexture = (Texture2D)Resources.Load(@"Background/bg_space01_short", typeof(Texture2D));
            m_playerBackgroundTexture.material = mat;
            m_playerBackgroundTexture.width = 640;
            m_playerBackgroundTexture.height = 326;
            // Player background is 640x326 at y=318 and the enemy background at the origin; the
            // enemy's depth 2 is above the player's depth 1.
            m_playerBackgroundTexture.transform.localPosition = new Vector3(0f, 318f, 0f);
            m_playerBackgroundTexture.GetComponent<UIWidget>().depth = 1;
        }
        mat = new Material(Shader.Find(m_shader));
        {
            mat.mainTexture = (Texture2D)Resources.Load(@"Background/colony_short", typeof(Texture2D));
            m_enemyBackgroundTexture.material = mat;
            m_enemyBackgroundTexture.width = 640;
            m_enemyBackgroundTexture.height = 326;
            m_enemyBackgroundTexture.transform.localPosition = new Vector3(0f, 0f, 0f);
            m_enemyBackgroundTexture.GetComponent<UIWidget>().depth = 2;
        }

        SetUI();

        SetUnit();

        // After setup, m_task becomes the stats update in debug mode or is cleared otherwise.
        if (m_isDebug)
        {
            m_task = DebugUpdate;
        }
        else
        {
            m_task = null;
        }
    }

    /// <summary>
    /// Assigns icon materials, resets the weapon flags and binds toggles and the interval slider to
    /// fields read by the generators.
    /// </summary>
    private void SetUI()
    {
        Material mat = new Material(Shader.Find(@"Unlit/Transparent Colored"));

        {
            mat.mainTexture = (Texture2D)Resources.Load(@"Icon/icon_musai", typeof(Texture2D));
            m_uiShipTexture.material = mat;
        }

        // iconArray is indexed by the loop over m_uiUnitTextureArray, so that array must hold at
        // most six entries or the lookup throws IndexOutOfRangeException; pilotArray below has the
        // same rule with three.
        string[] iconArray = { "icon_czaku", "icon_geru", "icon_biguro", "icon_dom", "icon_zaku2", "icon_oggo" };
        for (int i = 0; i < m_uiUnitTextureArray.Length; i++)
        {
            mat = new Material(Shader.Find(@"Unlit/Transparent Colored"));

            mat.mainTexture = (Texture2D)Resources.Load(@"Icon/" + iconArray[i], typeof(Texture2D));
            m_uiUnitTextureArray[i].material = mat;
            // Unit icons are shrunk to half size on x and y.
            m_uiUnitTextureArray[i].transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }

        string[] pilotArray = {
            @"Pilot/dimitry", @"Pilot/hayakawa", @"Pilot/tokuwan" };
        for (int i = 0; i < m_uiPilotTextureArray.Length; i++)
        {
            mat = new Material(Shader.Find(@"Unlit/Transparent Colored"));

            mat.mainTexture = (Texture2D)Resources.Load(pilotArray[i], typeof(Texture2D));
            m_uiPilotTextureArray[i].material = mat;
        }

        // Every weapon starts enabled whatever the toggles show; each flag follows its toggle only
        // after that toggle's onChange fires.
        m_isUseLaser = true;
        m_isUsePhotonBullet = true;
        m_isUsePhotonBullet2 = true;
        m_isUsePhotonBullet3 = true;
        m_isUsePhotonBulletM = true;
        m_isUseMissile = true;
        m_isUseSupport = true;

        // EventDelegate.Set replaces the list's delegates with this one; UIToggle.current is the
        // toggle raising the event, so each handler copies that toggle's state.
        EventDelegate.Set(m_laserToggle.onChange, delegate ()
        {
            m_isUseLaser = UIToggle.current.value;
        });
        EventDelegate.Set(m_bulletToggle.onChange, delegate ()
        {
            m_isUsePhotonBullet = UIToggle.current.value;
        });
        EventDelegate.Set(m_bullet2Toggle.onChange, delegate ()
        {
            m_isUsePhotonBullet2 = UIToggle.current.value;
        });
        EventDelegate.Set(m_bullet3Toggle.onChange, delegate ()
        {
            m_isUsePhotonBullet3 = UIToggle.current.value;
        });
        EventDelegate.Set(m_bulletMToggle.onChange, delegate ()
        {
            m_isUsePhotonBulletM = UIToggle.current.value;
        });
        EventDelegate.Set(m_missileToggle.onChange, delegate ()
        {
            m_isUseMissile = UIToggle.current.value;
        });
        EventDelegate.Set(m_supportToggle.onChange, delegate ()
        {
            m_isUseSupport = UIToggle.current.value;
        });

        // The interval starts at 5 frames and the label shows it before the slider is ever moved.
        m_intervalFlame = 5;
        m_sliderNumLabel.text = m_intervalFlame.ToString();
        EventDelegate.Set(m_intervalSlider.onChange, delegate ()
        {
            // Maps slider value 0..1 to a frame interval by adding one frame per 1/16 step and
            // truncating: 0 gives 3, 0.5 gives 8 + 3 = 11, 1 gives 16 + 3 = 19.
            m_intervalFlame = (int)((UIProgressBar.current.value / 0.0625f)+3f);
            m_sliderNumLabel.text = m_intervalFlame.ToString();
        });
    }

    /// <summary>
    /// Creates 14 units per side, numbered 0 to 13: ship 0, near 1, middle 2 and 3, far 4 to 13.
    /// Their names unit_000 to unit_013 are what the settings callbacks look up to hide and show
    /// units.
    /// </summary>
    private void SetUnit()
    {
        CreateUnit(0, @"Unit/musai", Distance.Ship, 0, true);
        CreateUnit(1, @"Unit/c_zaku", Distance.Near, 0, true);
        CreateUnit(2, @"Unit/biguro", Distance.Middle, 0, true);
        CreateUnit(3, @"Unit/geru", Distance.Middle, 1, true);

        // Far slot ids run 0 to 9 across the three loops (i, i + 4, i + 7), so every far unit gets
        // its own place.
        for (int i = 0; i < 4; i++)
        {
            CreateUnit(i + 4, @"Unit/oggo", Distance.Far, i, true);
        }

        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 8, @"Unit/dom", Distance.Far, i + 4, true);
        }

        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 11, @"Unit/zaku2", Distance.Far, i + 7, true);
        }

        // The enemy side repeats the same numbering and slot ids, and SetUnitPosition mirrors the
        // slots.
        CreateUnit(0, @"Unit/whitebase", Distance.Ship, 0, false);
        CreateUnit(1, @"Unit/gundam", Distance.Near, 0, false);
        CreateUnit(2, @"Unit/guncanon", Distance.Middle, 0, false);
        CreateUnit(3, @"Unit/guntank", Distance.Middle, 1, false);

        for (int i = 0; i < 4; i++)
        {
            CreateUnit(i + 4, @"Unit/ball", Distance.Far, i, false);
        }

        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 8, @"Unit/saver", Distance.Far, i + 4, false);
        }

        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 11, @"Unit/gim", Distance.Far, i + 7, false);
        }

        // Counts UITextures on each panel and its active descendants, so the max is 14 only if
        // nothing else with a UITexture is active there; both current counts start at the max,
        // with every unit visible.
        m_dispPlayerUnitMaxNum = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>().Length;
        m_dispEnemyUnitMaxNum = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>().Length;
        m_dispPlayerUnitNum = m_dispPlayerUnitMaxNum;
        m_dispEnemyUnitNum = m_dispEnemyUnitMaxNum;
    }

    /// <summary>
    /// Instantiates one unit, parents it to its side's panel, places, rotates and scales it by
    /// distance, textures it, and sets depth, tint and bob tween.
    /// </summary>
    private void CreateUnit(int unit_no, string unit_name, Distance unit_distance, int unit_distance_id, bool is_player_side)
    {
        GameObject unitCube = (GameObject)Instantiate(m_unitPrefab);
        // D3 zero-pads to three digits: unit_no 7 becomes "unit_007".
        unitCube.name = @"unit_" + string.Format(@"{0:D3}", unit_no);
        // The parent is set before the local transform values so they are read in the panel's
        // space.
        unitCube.transform.parent = is_player_side ? m_unitPlayerPanelObject.transform : m_unitEnemyPanelObject.transform;
        unitCube.transform.localPosition = SetUnitPosition(unit_distance, unit_distance_id, is_player_side);
        // Enemy units are turned 180 degrees about y, which mirrors their textures horizontally.
        unitCube.transform.localRotation = !is_player_side ? Quaternion.AngleAxis(180f, Vector3.up) : Quaternion.identity;
        unitCube.transform.localScale = SetUnitScale(unit_distance);
        Material mat = new Material(Shader.Find(@"Unlit/Transparent Colored"));

        mat.mainTexture = (Texture2D)Resources.Load(unit_name, typeof(Texture2D));
        unitCube.GetComponent<UITexture>().material = mat;

        // Near draws above middle, middle above far, and far above the ship; middle and far units
        // are tinted 0.9 and 0.8 grey so distance reads as dimmer.
        switch (unit_distance)
        {
            case Distance.Near:
                unitCube.GetComponent<UIWidget>().depth = 3;
                break;
            case Distance.Middle:
                unitCube.GetComponent<UIWidget>().depth = 2;
                unitCube.GetComponent<UITexture>().color = new Color(0.9f, 0.9f, 0.9f, 1f);
                break;
            case Distance.Far:
                unitCube.GetComponent<UIWidget>().depth = 1;
                unitCube.GetComponent<UITexture>().color = new Color(0.8f, 0.8f, 0.8f, 1f);
                break;
            case Distance.Ship:
                unitCube.GetComponent<UIWidget>().depth = 0;
                // Ships lose their TweenPosition so they stay put; the second switch removes it
                // too.
                Destroy(unitCube.GetComponent<TweenPosition>());
                break;
            default:
                break;
        }

        // The bob range is read back from localPosition, so this must come after SetUnitPosition;
        // amplitudes are ±2, ±1.5 and ±1 by distance, and a random delay of 0 to 1 second keeps
        // units from bobbing together.
        switch (unit_distance)
        {
            case Distance.Near:
                {
                    Vector3 p = unitCube.transform.localPosition;
                    unitCube.GetComponent<TweenPosition>().from = new Vector3(p.x, p.y + 2f, 0f);
                    unitCube.GetComponent<TweenPosition>().to = new Vector3(p.x, p.y - 2f, 0f);
                    unitCube.GetComponent<TweenPosition>().delay = UnityEngine.Random.Range(0f, 1f);
                }
                break;
            case Distance.Middle:
                {
                    Vector3 p = unitCube.transform.localPosition;
                    unitCube.GetComponent<TweenPosition>().from = new Vector3(p.x, p.y + 1.5f, 0f);
                    unitCube.GetComponent<TweenPosition>().to = new Vector3(p.x, p.y - 1.5f, 0f);
                    unitCube.GetComponent<TweenPosition>().delay = UnityEngine.Random.Range(0f, 1f);
                }
                break;
            case Distance.Far:
                {
                    Vector3 p = unitCube.transform.localPosition;
                    unitCube.GetComponent<TweenPosition>().from = new Vector3(p.x, p.y + 1f, 0f);
                    unitCube.GetComponent<TweenPosition>().to = new Vector3(p.x, p.y - 1f, 0f);
                    unitCube.GetComponent<TweenPosition>().delay = UnityEngine.Random.Range(0f, 1f);
                }
                break;
            case Distance.Ship:
                Destroy(unitCube.GetComponent<TweenPosition>());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns a unit's panel-local position. Every enemy slot is the matching player slot with x
    /// and y negated, a point reflection through the panel origin.
    /// </summary>
    private Vector3 SetUnitPosition(Distance unit_distance, int unit_distance_id, bool is_player_side)
    {
        switch (unit_distance)
        {
            case Distance.Near:
                return is_player_side ? new Vector3(220f, -30f, 0f) : new Vector3(-220f, 30f, 0f);
            case Distance.Middle:
                {
                    float localPositionX = 0f;
                    float localPositionY = 0f;

                    if (is_player_side)
                    {
                        // Player middle id 0: x = 230 × -1 = -230, y = -30; id 1: x = (230 - 160)
                        // × 1 = 70, y = -60. The enemy gets (230, 30) and (-70, 60).
                        localPositionX = (230f - 160f * (unit_distance_id % 3)) * ((unit_distance_id % 2 != 0) ? 1 : -1);
                        localPositionY = (unit_distance_id + 1) * -30f;
                    }
                    else
                    {
                        localPositionX = (230f - 160f * (unit_distance_id % 3)) * ((unit_distance_id % 2 != 0) ? -1 : 1);
                        localPositionY = (unit_distance_id + 1) * 30f;
                    }

                    Vector3 tmp = new Vector3(localPositionX, localPositionY, 0f);
                    return tmp;
                }
            case Distance.Far:
                {
                    float localPositionX = 0f;
                    float localPositionY = 0f;

                    if (is_player_side)
                    {
                        // Player far slots alternate sides by parity and creep up 15 per id: id 0
                        // gives (-280, -220), id 1 gives (197, -205), id 2 gives (-114, -190), id
                        // 9 gives (253, -85).
                        localPositionX = (280f - 80f * (unit_distance_id % 3) - 3f * unit_distance_id) * ((unit_distance_id % 2 != 0) ? 1 : -1);
                        localPositionY = -220f + unit_distance_id * 15f;
                    }
                    else
                    {
                        localPositionX = (280f - 80f * (unit_distance_id % 3) - 3f * unit_distance_id) * ((unit_distance_id % 2 != 0) ? -1 : 1);
                        localPositionY = 220f - unit_distance_id * 15f;
                    }

                    Vector3 caltmp = new Vector3(localPositionX, localPositionY, 0f);
                    return caltmp;
                }
            case Distance.Ship:
                return is_player_side ? new Vector3(0f, -100f, 0f) : new Vector3(0f, 100f, 0f);
            default:
                break;
        }

        // Reached only for a value outside the four named distances.
        return Vector3.zero;
    }

    /// <summary>
    /// Returns the static per-distance scale; Vector3 is a struct, so callers get a copy and cannot
    /// change the constants.
    /// </summary>
    private Vector3 SetUnitScale(Distance unit_distance)
    {
        switch (unit_distance)
        {
            case Distance.Near:
                return m_nearDistanceUnitScale;
            case Distance.Middle:
                return m_middleDistanceUnitScale;
            case Distance.Far:
                return m_farDistanceUnitScale;
            case Distance.Ship:
                return m_shipDistanceUnitScale;
            default:
                break;
        }

        return Vector3.one;
    }

    /// <summary>
    /// Spawns m_generateExplosionNum explosions under the player root, then runs m_generateLaserNum
    /// rounds where each enabled weapon fires once. With defaults and all weapons on, that makes 2
    /// + 3 × 7 = 23 effect objects, fewer if a side has no active units.
    /// </summary>
    private void ExplosionPlayerCB()
    {
        for (int i = 0; i < m_generateExplosionNum; i++)
        {
            CreateExplosion(m_explosionPlayerRoot.transform);
        }

        for (int i = 0; i < m_generateLaserNum; i++)
        {
            if (m_isUseLaser)
            {
                EnemySideLaser();
            }
            if (m_isUsePhotonBullet)
            {
                EnemySidePhotonBullet(m_bulletPrefab);
            }
            if (m_isUsePhotonBullet2)
            {
                EnemySidePhotonBullet(m_bullet2Prefab);
            }
            if (m_isUsePhotonBullet3)
            {
                EnemySidePhotonBullet(m_bullet3Prefab);
            }
            if (m_isUsePhotonBulletM)
            {
                EnemySidePhotonBullet(m_bulletMPrefab);
            }
            if (m_isUseMissile)
            {
                // Missiles reuse the bullet path with their own prefab.
                EnemySidePhotonBullet(m_missilePrefab);
            }
            if (m_isUseSupport)
            {
                PlayerSideSupportAttack(m_supportPrefab);
            }
        }
    }

    /// <summary>
    /// Mirror of ExplosionPlayerCB: explosions go under the enemy root and the attack directions
    /// are swapped.
    /// </summary>
    private void ExplosionEnemyCB()
    {
        for (int i = 0; i < m_generateExplosionNum; i++)
        {
            CreateExplosion(m_explosionEnemyRoot.transform);
        }

        for (int i = 0; i < m_generateLaserNum; i++)
        {
            if (m_isUseLaser)
            {
                PlayerSideLaser();
            }
            if (m_isUsePhotonBullet)
            {
                PlayerSidePhotonBullet(m_bulletPrefab);
            }
            if (m_isUsePhotonBullet2)
            {
                PlayerSidePhotonBullet(m_bullet2Prefab);
            }
            if (m_isUsePhotonBullet3)
            {
                PlayerSidePhotonBullet(m_bullet3Prefab);
            }
            if (m_isUsePhotonBulletM)
            {
                PlayerSidePhotonBullet(m_bulletMPrefab);
            }
            if (m_isUseMissile)
            {
                PlayerSidePhotonBullet(m_missilePrefab);
            }
            if (m_isUseSupport)
            {
                EnemySideSupportAttack(m_supportPrefab);
            }
        }
    }

    /// <summary>
    /// Spawns one explosion under expRoot at a random spot and size, and destroys it when its
    /// animation calls back.
    /// </summary>
    private void CreateExplosion(Transform expRoot)
    {
        GameObject explosion = (GameObject)Instantiate(m_explosionPrefab);
        explosion.transform.parent = expRoot;
        // Position is uniform in x -300..300 and y -100..100, scale in 0.5..2, applied equally to
        // x and y.
        float posX = UnityEngine.Random.Range(-300f, 300f);
        float posY = UnityEngine.Random.Range(-100f, 100f);
        float scale = UnityEngine.Random.Range(0.5f, 2f);

        // Every time sheet entry gets the same position and scale; the transform itself is reset
        // to the root's origin, so placement is carried only by the sheets.
        foreach (EffectAnimationScript.TimeSheet it in explosion.GetComponent<EffectAnimationScript>().timeSheetTable)
        {
            it.position = new Vector3(posX, posY, 0f);
            it.scale = new Vector2(scale, scale);
        }

        explosion.transform.localPosition = Vector3.zero;
        explosion.transform.localRotation = Quaternion.identity;
        explosion.transform.localScale = Vector3.one;

        // The closure captures this call's explosion local, so each instance destroys itself and
        // no other.
        explosion.GetComponent<EffectAnimationScript>().callBackFunc = delegate ()
        {
            Destroy(explosion);
        };
    }

    /// <summary>
    /// Fires a laser from a random player unit toward a random enemy unit.
    /// </summary>
    private void PlayerSideLaser()
    {
        // GetComponentsInChildren skips inactive objects, so units hidden by the settings never
        // fire and are never targeted.
        UITexture[] myUnitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        UITexture[] enemyUnitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();

        // Without this guard, Random.Range(0, 0) returns 0 and indexing an empty array throws.
        if (myUnitArray.Length == 0 || enemyUnitArray.Length == 0)
        {
            return;
        }

        int myUnitNo = UnityEngine.Random.Range(0, myUnitArray.Length);
        int enemyUnitNo = UnityEngine.Random.Range(0, enemyUnitArray.Length);

        UITexture myUnit = myUnitArray[myUnitNo];
        UITexture enemyUnit = enemyUnitArray[enemyUnitNo];
        // Adding the panel's localPosition moves a unit into the panels' shared parent space; this
        // holds when panels and effect roots are siblings with no rotation or scale.
        Vector3 myPos = myUnit.transform.localPosition + m_unitPlayerPanelObject.transform.localPosition;
        Vector3 enemyPos = enemyUnit.transform.localPosition + m_unitEnemyPanelObject.transform.localPosition;
        float localPositionX = myPos.x - enemyPos.x;
        float localPositionY = myPos.y - enemyPos.y;
        // Atan2(dx, -dy) of origin minus target turns local +y toward the target. Example: shooter
        // (0, -100), target (0, 100) gives Atan2(0, 200) = 0, pointing straight up; a target
        // directly to the right gives -90 degrees.
        float p = Mathf.Atan2(localPositionX, -localPositionY);
        // 57.29578 is 180/π, radians to degrees.
        float valueD = p * 57.29578f;
        GameObject laser = (GameObject)Instantiate(m_playerLaserPrefab);
        laser.transform.parent = m_explosionPlayerRoot.transform;
        // Subtracting the root's localPosition re-expresses the shooter's position in the laser's
        // parent root space.
        float posX = myPos.x - m_explosionPlayerRoot.transform.localPosition.x;
        float posY = myPos.y - m_explosionPlayerRoot.transform.localPosition.y;

        // Laser scale 0.65 by 2.57 goes into every sheet entry; the transform is also placed and
        // rotated to match.
        foreach (EffectAnimationScript.TimeSheet it in laser.GetComponent<EffectAnimationScript>().timeSheetTable)
        {
            it.position = new Vector3(posX, posY, 0f);
            it.scale = new Vector2(0.65f, 2.57f);
        }

        laser.transform.localPosition = new Vector3(posX, posY, 0f);
        laser.transform.localRotation = Quaternion.AngleAxis(valueD, Vector3.forward);
        laser.transform.localScale = Vector3.one;

        laser.GetComponent<EffectAnimationScript>().callBackFunc = delegate ()
        {
            Destroy(laser);
        };
    }

    /// <summary>
    /// Fires a laser from a random enemy unit at a random player unit. Here the offset is target
    /// minus origin, so the same formula turns local -y toward the target: enemy (0, 100) aiming at
    /// player (0, -100) gives angle 0, pointing down. The beam is thinner, 0.33 wide.
    /// </summary>
    private void EnemySideLaser()
    {
        UITexture[] playerUnitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        UITexture[] myUnitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        if (playerUnitArray.Length == 0 || myUnitArray.Length == 0)
        {
            return;
        }

        int myUnitNo = UnityEngine.Random.Range(0, playerUnitArray.Length);
        int enemyUnitNo = UnityEngine.Random.Range(0, myUnitArray.Length);
        UITexture playerUnit = playerUnitArray[myUnitNo];
        UITexture myUnit = myUnitArray[enemyUnitNo];
        Vector3 playerPos = playerUnit.transform.localPosition + m_unitPlayerPanelObject.transform.localPosition;
        Vector3 myPos = myUnit.transform.localPosition + m_unitEnemyPanelObject.transform.localPosition;
        float localPositionX = playerPos.x - myPos.x;
        float localPositionY = playerPos.y - myPos.y;
        float p = Mathf.Atan2(localPositionX, -localPositionY);
        float valueD = p * 57.29578f;
        GameObject laser = (GameObject)Instantiate(m_enemyLaserPrefab);
        laser.transform.parent = m_explosionEnemyRoot.transform;
        float posX = myPos.x - m_explosionEnemyRoot.transform.localPosition.x;
        float posY = myPos.y - m_explosionEnemyRoot.transform.localPosition.y;

        foreach (EffectAnimationScript.TimeSheet it in laser.GetComponent<EffectAnimationScript>().timeSheetTable)
        {
            it.position = new Vector3(posX, posY, 0f);
            it.scale = new Vector2(0.33f, 2.57f);
        }

        laser.transform.localPosition = new Vector3(posX, posY, 0f);
        laser.transform.localRotation = Quaternion.AngleAxis(valueD, Vector3.forward);
        laser.transform.localScale = Vector3.one;

        laser.GetComponent<EffectAnimationScript>().callBackFunc = delegate ()
        {
            Destroy(laser);
        };
    }

    /// <summary>
    /// Shoots a tweened bullet from a random player unit to a random enemy unit using the given
    /// prefab.
    /// </summary>
    private void PlayerSidePhotonBullet(GameObject weaponPrefab)
    {
        UITexture[] myUnitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        UITexture[] enemyUnitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        if (myUnitArray.Length == 0 || enemyUnitArray.Length == 0)
        {
            return;
        }

        int myUnitNo = UnityEngine.Random.Range(0, myUnitArray.Length);
        int enemyUnitNo = UnityEngine.Random.Range(0, enemyUnitArray.Length);
        UITexture myUnit = myUnitArray[myUnitNo];
        UITexture enemyUnit = enemyUnitArray[enemyUnitNo];
        Vector3 myPos = myUnit.transform.localPosition + m_unitPlayerPanelObject.transform.localPosition;
        Vector3 enemyPos = enemyUnit.transform.localPosition + m_unitEnemyPanelObject.transform.localPosition;
        float localPositionX = myPos.x - enemyPos.x;
        float localPositionY = myPos.y - enemyPos.y;
        float p = Mathf.Atan2(localPositionX, -localPositionY);
        // The extra 90 degrees turns local +x toward the target: shooter (0, 0), target (100, 0)
        // gives -90 + 90 = 0, so +x points right at it.
        float valueD = p * 57.29578f + 90f;
        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionPlayerRoot.transform;
        float posX = myPos.x - m_explosionPlayerRoot.transform.localPosition.x;
        float posY = myPos.y - m_explosionPlayerRoot.transform.localPosition.y;
        bullet.transform.localPosition = new Vector3(posX, posY, 0f);
        bullet.transform.localRotation = Quaternion.AngleAxis(valueD, Vector3.forward);
        bullet.transform.localScale = Vector3.one;
        // Tween endpoints are shooter and target expressed in the player root's space, like the
        // start position.
        bullet.GetComponent<TweenPosition>().from = myPos - m_explosionPlayerRoot.transform.localPosition;
        bullet.GetComponent<TweenPosition>().to = enemyPos - m_explosionPlayerRoot.transform.localPosition;

        float localDistance = Mathf.Sqrt(localPositionX * localPositionX + localPositionY * localPositionY);

        // Bullets move at 800 units per second: a distance of 400 takes 0.5 s, and zero distance
        // gives a zero duration.
        float duration = localDistance / 800f;
        bullet.GetComponent<TweenPosition>().duration = duration;
        // TweenAlpha must exist on the prefab; TweenScale and TweenDimensions are optional and get
        // the same duration when present.
        bullet.GetComponent<TweenAlpha>().duration = duration;

        if (bullet.GetComponent<TweenScale>() != null)
        {
            bullet.GetComponent<TweenScale>().duration = duration;
        }

        if (bullet.GetComponent<TweenDimensions>() != null)
        {
            bullet.GetComponent<TweenDimensions>().duration = duration;
        }

        // The bullet is destroyed when its position tween finishes.
        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate ()
        {
            Destroy(bullet);
        });
    }

    /// <summary>
    /// Despite the names, myUnitArray is the player side and enemyUnitArray the enemy side; the
    /// bullet starts at the enemy unit and flies to the player unit under the enemy root.
    /// </summary>
    private void EnemySidePhotonBullet(GameObject weaponPrefab)
    {
        UITexture[] myUnitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        UITexture[] enemyUnitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();

        if (myUnitArray.Length == 0 || enemyUnitArray.Length == 0)
        {
            return;
        }

        int myUnitNo = UnityEngine.Random.Range(0, myUnitArray.Length);
        int enemyUnitNo = UnityEngine.Random.Range(0, enemyUnitArray.Length);
        UITexture myUnit = myUnitArray[myUnitNo];
        UITexture enemyUnit = enemyUnitArray[enemyUnitNo];
        Vector3 myPos = myUnit.transform.localPosition + m_unitPlayerPanelObject.transform.localPosition;
        Vector3 enemyPos = enemyUnit.transform.localPosition + m_unitEnemyPanelObject.transform.localPosition;
        float localPositionX = myPos.x - enemyPos.x;
        float localPositionY = myPos.y - enemyPos.y;
        float p = Mathf.Atan2(localPositionX, -localPositionY);
        // Subtracting 90 turns local +x toward the player unit: enemy (100, 0), player (0, 0)
        // gives -90 - 90 = -180, pointing left.
        float valueD = p * 57.29578f - 90f;
        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionEnemyRoot.transform;
        float posX = enemyPos.x - m_explosionEnemyRoot.transform.localPosition.x;
        float posY = enemyPos.y - m_explosionEnemyRoot.transform.localPosition.y;
        bullet.transform.localPosition = new Vector3(posX, posY, 0f);
        bullet.transform.localRotation = Quaternion.AngleAxis(valueD, Vector3.forward);
        bullet.transform.localScale = Vector3.one;
        bullet.GetComponent<TweenPosition>().from = enemyPos - m_explosionEnemyRoot.transform.localPosition;
        bullet.GetComponent<TweenPosition>().to = myPos - m_explosionEnemyRoot.transform.localPosition;

        float localDistance = Mathf.Sqrt(localPositionX * localPositionX + localPositionY * localPositionY);

        float duration = localDistance / 800f;
        bullet.GetComponent<TweenPosition>().duration = duration;
        bullet.GetComponent<TweenAlpha>().duration = duration;

        if (bullet.GetComponent<TweenScale>() != null)
        {
            bullet.GetComponent<TweenScale>().duration = duration;
        }

        if (bullet.GetComponent<TweenDimensions>() != null)
        {
            bullet.GetComponent<TweenDimensions>().duration = duration;
        }

        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate ()
        {
            Destroy(bullet);
        });
    }

    /// <summary>
    /// Spawns a support effect 100 right and 50 above a random player unit and tweens it onto that
    /// unit; duration comes from the prefab and rotation stays identity.
    /// </summary>
    private void PlayerSideSupportAttack(GameObject weaponPrefab)
    {
        UITexture[] myUnitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        if (myUnitArray.Length == 0)
        {
            return;
        }

        int myUnitNo = UnityEngine.Random.Range(0, myUnitArray.Length);
        UITexture myUnit = myUnitArray[myUnitNo];
        Vector3 myPos = myUnit.transform.localPosition + m_unitPlayerPanelObject.transform.localPosition;
        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionPlayerRoot.transform;
        float posX = myPos.x - m_explosionPlayerRoot.transform.localPosition.x + 100f;
        float posY = myPos.y - m_explosionPlayerRoot.transform.localPosition.y + 50f;
        bullet.transform.localPosition = new Vector3(posX, posY, 0f);
        bullet.transform.localRotation = Quaternion.identity;
        bullet.transform.localScale = Vector3.one;
        bullet.GetComponent<TweenPosition>().from = bullet.transform.localPosition;
        bullet.GetComponent<TweenPosition>().to = myPos - m_explosionPlayerRoot.transform.localPosition;
        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate ()
        {
            Destroy(bullet);
        });
    }

    /// <summary>
    /// Enemy mirror of the support attack; the effect starts 100 to the left of the chosen enemy
    /// unit.
    /// </summary>
    private void EnemySideSupportAttack(GameObject weaponPrefab)
    {
        UITexture[] myUnitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        if (myUnitArray.Length == 0)
        {
            return;
        }

        int myUnitNo = UnityEngine.Random.Range(0, myUnitArray.Length);
        UITexture myUnit = myUnitArray[myUnitNo];
        Vector3 myPos = myUnit.transform.localPosition + m_unitEnemyPanelObject.transform.localPosition;
        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionEnemyRoot.transform;
        float posX = myPos.x - m_explosionEnemyRoot.transform.localPosition.x - 100f;
        float posY = myPos.y - m_explosionEnemyRoot.transform.localPosition.y + 50f;
        bullet.transform.localPosition = new Vector3(posX, posY, 0f);
        bullet.transform.localRotation = Quaternion.identity;
        bullet.transform.localScale = Vector3.one;
        bullet.GetComponent<TweenPosition>().from = bullet.transform.localPosition;
        bullet.GetComponent<TweenPosition>().to = myPos - m_explosionEnemyRoot.transform.localPosition;
        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate ()
        {
            Destroy(bullet);
        });
    }

    /// <summary>
    /// Toggles the settings panel. While it is shown, the BoxColliders on both effect roots are
    /// disabled, and opening refreshes all four counters as three-digit text, e.g. 2 becomes "002".
    /// </summary>
    private void OpenSettingCB()
    {
        if (m_uiSettingRoot.activeSelf)
        {
            m_uiSettingRoot.SetActive(false);
            m_explosionPlayerRoot.GetComponent<BoxCollider>().enabled = true;
            m_explosionEnemyRoot.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            m_uiSettingRoot.SetActive(true);
            m_explosionPlayerRoot.GetComponent<BoxCollider>().enabled = false;
            m_explosionEnemyRoot.GetComponent<BoxCollider>().enabled = false;
            m_setExplosionNumLabel.text = string.Format(@"{0:D3}", m_generateExplosionNum);
            m_setLaserNumLabel.text = string.Format(@"{0:D3}", m_generateLaserNum);
            m_setPlayerNumLabel.text = string.Format(@"{0:D3}", m_dispPlayerUnitNum);
            m_setEnemyNumLabel.text = string.Format(@"{0:D3}", m_dispEnemyUnitNum);
        }
    }

    /// <summary>
    /// Decrements the counter named by the button's parent object; any other parent name is
    /// ignored.
    /// </summary>
    private void SettingNumDownCB(GameObject button)
    {
        string buttonName = button.transform.parent.name;

        if (buttonName == @"ExplosionNumSet")
        {
            // Explosion and fire counts bottom out at 0.
            if (m_generateExplosionNum == 0)
            {
                return;
            }
            m_generateExplosionNum--;
            m_setExplosionNumLabel.text = string.Format(@"{0:D3}", m_generateExplosionNum);
        }
        else if (buttonName == @"FireNumSet")
        {
            if (m_generateLaserNum == 0)
            {
                return;
            }
            m_generateLaserNum--;
            m_setLaserNumLabel.text = string.Format(@"{0:D3}", m_generateLaserNum);
        }
        else if (buttonName == @"PlayerUnitNumSet")
        {
            // Visible units are always unit_000 up to unit_(n-1), so decrementing n and hiding
            // unit_n removes the highest-numbered one: 14 becomes 13 and unit_013 is hidden. The
            // floor of 1 keeps unit_000 shown.
            if (m_dispPlayerUnitNum == 1)
            {
                return;
            }
            m_dispPlayerUnitNum--;
            string unitName = @"unit_" + string.Format(@"{0:D3}", m_dispPlayerUnitNum);
            Transform unitTransform = m_unitPlayerPanelObject.transform.FindChild(unitName);
            if (unitTransform == null)
            {
                // If no child has that name, the count is restored so it keeps matching the
                // visible units.
                m_dispPlayerUnitNum++;
                return;
            }
            else
            {
                unitTransform.gameObject.SetActive(false);
            }

            m_setPlayerNumLabel.text = string.Format(@"{0:D3}", m_dispPlayerUnitNum);
        }
        else if (buttonName == @"EnemyUnitNumSet")
        {
            if (m_dispEnemyUnitNum == 1)
            {
                return;
            }
            m_dispEnemyUnitNum--;
            string unitName = @"unit_" + string.Format(@"{0:D3}", m_dispEnemyUnitNum);
            Transform unitTransform = m_unitEnemyPanelObject.transform.FindChild(unitName);
            if (unitTransform == null)
            {
                m_dispEnemyUnitNum++;
                return;
            }
            else
            {
                unitTransform.gameObject.SetActive(false);
            }

            m_setEnemyNumLabel.text = string.Format(@"{0:D3}", m_dispEnemyUnitNum);
        }
    }

    /// <summary>
    /// Increments the counter named by the button's parent object, up to the limits below.
    /// </summary>
    private void SettingNumUpCB(GameObject button)
    {
        string buttonName = button.transform.parent.name;

        if (buttonName == @"ExplosionNumSet")
        {
            // Explosion and fire counts are capped at 10.
            if (m_generateExplosionNum >= 10)
            {
                return;
            }
            m_generateExplosionNum++;
            m_setExplosionNumLabel.text = string.Format(@"{0:D3}", m_generateExplosionNum);
        }
        else if (buttonName == @"FireNumSet")
        {
            if (m_generateLaserNum >= 10)
            {
                return;
            }
            m_generateLaserNum++;
            m_setLaserNumLabel.text = string.Format(@"{0:D3}", m_generateLaserNum);
        }
        else if (buttonName == @"PlayerUnitNumSet")
        {
            if (m_dispPlayerUnitNum == m_dispPlayerUnitMaxNum)
            {
                return;
            }
            // Re-shows unit_n before incrementing, the one most recently hidden: 13 shows unit_013
            // and becomes 14. FindChild searches direct children by name, inactive ones included.
            string unitName = @"unit_" + string.Format(@"{0:D3}", m_dispPlayerUnitNum);
            Transform unitTransform = m_unitPlayerPanelObject.transform.FindChild(unitName);
            if (unitTransform == null)
            {
                return;
            }
            else
            {
                unitTransform.gameObject.SetActive(true);
                m_dispPlayerUnitNum++;
            }

            m_setPlayerNumLabel.text = string.Format(@"{0:D3}", m_dispPlayerUnitNum);
        }
        else if (buttonName == @"EnemyUnitNumSet")
        {
            if (m_dispEnemyUnitNum == m_dispEnemyUnitMaxNum)
            {
                return;
            }
            string unitName = @"unit_" + string.Format(@"{0:D3}", m_dispEnemyUnitNum);
            Transform unitTransform = m_unitEnemyPanelObject.transform.FindChild(unitName);
            if (unitTransform == null)
            {
                return;
            }
            else
            {
                unitTransform.gameObject.SetActive(true);
                m_dispEnemyUnitNum++;
            }

            m_setEnemyNumLabel.text = string.Format(@"{0:D3}", m_dispEnemyUnitNum);
        }
    }

    /// <summary>
    /// Clears the sub-scene stack, pushes the BattlePatternB scene, then destroys the current one.
    /// </summary>
    private void SceneChangeCB()
    {
        SubSceneManagerScript.Clear();
        SubSceneManagerScript.Push(SubSceneManagerScript.SceneNo.BattlePatternB);
        SubSceneManagerScript.CurrentSceneDestroy();
    }

    /// <summary>
    /// Switches automatic generation on or off; counters reset each time so a new run starts a full
    /// interval from zero.
    /// </summary>
    private void StartAutoEffectCB()
    {
        m_deltaTime = 0;
        m_flameCount = 0;

        // m_task is cleared first, then reassigned in every branch below.
        m_task = null; 

        if (!m_isAutoEffect)
        {
            m_isAutoEffect = true;
            m_task = AutoEffectGenerate;
        }
        else
        {
            m_isAutoEffect = false;

            if (m_isDebug)
            {
                m_task = DebugUpdate;
            }
            else
            {
                m_task = null;
            }
        }
    }

    /// <summary>
    /// Fires both sides' generators on a time or frame cadence, then runs the stats update when
    /// debugging.
    /// </summary>
    private void AutoEffectGenerate()
    {
        if (m_isGenerateEffectDeltaTime)
        {
            // The check comes before adding this frame's time, and subtracting 0.2 instead of
            // zeroing keeps the remainder; at most one firing happens per call, so a long frame's
            // backlog drains over later calls.
            if (m_deltaTime >= 0.2f)
            {
                m_deltaTime -= 0.2f;

                ExplosionPlayerCB();
                ExplosionEnemyCB();
            }

            m_deltaTime += Time.deltaTime;
        }
        else
        {
            // Firing resets the count to 0, then it is incremented to 1; with interval 5 the first
            // firing is on call 6 and then every 5 calls after.
            if (m_flameCount >= m_intervalFlame)
            {
                m_flameCount = 0;
                ExplosionPlayerCB();
                ExplosionEnemyCB();
            }

            m_flameCount++;
        }

        // AutoEffectGenerate holds m_task in place of DebugUpdate, so it calls the stats update
        // itself.
        if (m_isDebug)
        {
            DebugUpdate();
        }
    }

    /// <summary>
    /// Counts active effects and units, tracks windowed peaks and frame rate, and writes them to
    /// the labels.
    /// </summary>
    private void DebugUpdate()
    {
        int effectTotal = 0;
        // Every active UISprite under either root counts as an effect.
        UISprite[] explosionPlayerArray = m_explosionPlayerRoot.GetComponentsInChildren<UISprite>();
        effectTotal += explosionPlayerArray.Length;
        UISprite[] explosionEnemyArray = m_explosionEnemyRoot.GetComponentsInChildren<UISprite>();
        effectTotal += explosionEnemyArray.Length;

        m_effectMax = Mathf.Max(effectTotal, m_effectMax);
        // The label shows the previous window's peak, 0 until the first 120-call window completes.
        m_effectNumLabel.text = string.Format("Effects: {0:d}(Max {1:d})", effectTotal, m_effectMaxDisp);

        int unitTotal = 0;
        UITexture[] unitPlayerArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        unitTotal += unitPlayerArray.Length;
        unitPlayerArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        unitTotal += unitPlayerArray.Length;
        m_unitNumLabel.text = "Units:" + unitTotal;

        int explosionTotal = 0;
        foreach (UISprite it in explosionPlayerArray)
        {
            // Only sprites named exactly "Explosion(Clone)" count as explosions; all other sprites
            // fall into the weapon count below.
            if (it.gameObject.name == "Explosion(Clone)")
            {
                explosionTotal++;
            }
        }
        foreach (UISprite it in explosionEnemyArray)
        {
            if (it.gameObject.name == "Explosion(Clone)")
            {
                explosionTotal++;
            }
        }

        m_explosionMax = Mathf.Max(explosionTotal, m_explosionMax);
        m_explosionLabel.text = string.Format("Explosions: {0:d}(Max {1:d})", explosionTotal, m_explosionMaxDisp);

        int fireTotal = effectTotal - explosionTotal;

        m_weaponMax = Mathf.Max(fireTotal, m_weaponMax);
        m_laserLabel.text = string.Format("Weapons: {0:d}(Max {1:d})", fireTotal, m_weaponMaxDisp);

        // Frame rate is derived from this frame's duration, e.g. 0.02 s gives 50.
        float fps = 1f / Time.deltaTime;

        m_fpsMin = Mathf.Min(fps, m_fpsMin);

        // Each sample is truncated before summing, so 120 frames at 59.7 add up to 7080, and 7080
        // / 120 = 59.
        m_fpsTotal += (int)fps;
        // Every 120 calls, the peaks and minimum are copied into the display fields and reset, and
        // the average is taken over the window.
        if (++m_fpsCount >= 120)
        {
            m_fpsMinDisp = m_fpsMin;
            m_effectMaxDisp = m_effectMax;
            m_explosionMaxDisp = m_explosionMax;
            m_weaponMaxDisp = m_weaponMax;

            m_fpsMin = 100000f;
            m_effectMax = 0;
            m_explosionMax = 0;
            m_weaponMax = 0;

            m_fpsAverage = m_fpsTotal / m_fpsCount;
            m_fpsTotal = 0;
            m_fpsCount = 0;
        }

        m_fpsLabel.text = string.Format("FPS: {0:f1}(Min {1:d}  Ave {2:d})", fps.ToString("0.0"), m_fpsMinDisp.ToString("0"), m_fpsAverage);
    }
}
