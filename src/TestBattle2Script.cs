/*
 * Builds a two-sided battle scene from Unity UI widgets and keeps spawning explosion and weapon
 * effects between the two sides, with a settings panel for counts and a debug readout. The Start
 * coroutine frees memory, hides the settings panel and sets m_task to Init. Init sets up the
 * backgrounds, then calls SetUI (icons, toggles, slider) and SetUnit (units on both panels), and
 * finally hands m_task to DebugUpdate or clears it. StartAutoEffectCB later switches m_task
 * between AutoEffectGenerate and DebugUpdate, and the effect callbacks read flags and counts that
 * the toggles and settings buttons change. Effect targets are found each time by collecting the
 * active UITexture children of a unit panel, so units hidden through the settings stop being
 * targets.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// m_task is not declared in this class; it is the task field of SceneModuleScript, and this class
/// only assigns Init, DebugUpdate, AutoEffectGenerate or null to it.
/// </summary>
public class TestBattle2Script : SceneModuleScript
{
    // 背景に使用するシェーダー
    private static string m_shader = "Custom/Background";

    /// <summary>
    /// 一定間隔で生成しているか
    /// </summary>
	public bool m_isGenerateEffectDeltaTime;

    /// <summary>
    /// ユーザー側背景テクスチャ
    /// </summary>
    public UITexture m_playerBackgroundTexture;

    /// <summary>
    /// 敵側背景テクスチャ
    /// </summary>
    public UITexture m_enemyBackgroundTexture;

    /// <summary>
    /// ユーザー側ユニット配置パネル
    /// </summary>
    public GameObject m_unitPlayerPanelObject;

    /// <summary>
    /// 敵側ユニット配置パネル
    /// </summary>
    public GameObject m_unitEnemyPanelObject;

    /// <summary>
    /// ユニットプレハブ
    /// </summary>
    public GameObject m_unitPrefab;

    /// <summary>
    /// ユーザー側爆発ルート
    /// </summary>
    public GameObject m_explosionPlayerRoot;

    /// <summary>
    /// 敵側爆発ルート
    /// </summary>
    public GameObject m_explosionEnemyRoot;

    /// <summary>
    /// 爆発アニメーションプレハブ
    /// </summary>
    public GameObject m_explosionPrefab;

    /// <summary>
    /// 艦船テクスチャー
    /// </summary>
    public UITexture m_uiShipTexture;

    /// <summary>
    /// 敵ユニットテクスチャー
    /// </summary>
    public UITexture[] m_uiUnitTextureArray;

    /// <summary>
    /// パイロットテクスチャー
    /// </summary>
    public UITexture[] m_uiPilotTextureArray;

    /// <summary>
    /// ビーム兵器（ユーザー側）プレハブ
    /// </summary>
    public GameObject m_playerLaserPrefab;

    /// <summary>
    /// ビーム兵器（敵側）プレハブ
    /// </summary>
    public GameObject m_enemyLaserPrefab;

    /// <summary>
    /// フォトン系弾頭
    /// </summary>
    public GameObject m_bulletPrefab;
    /// <summary>
    /// Each of these projectile prefabs is fired by PlayerSidePhotonBullet or EnemySidePhotonBullet
    /// when its m_isUse flag is on. m_supportPrefab is passed to the two support attack methods
    /// instead.
    /// </summary>
    public GameObject m_bullet2Prefab;
    public GameObject m_bullet3Prefab;
    public GameObject m_bulletMPrefab;
    public GameObject m_missilePrefab;
    public GameObject m_supportPrefab;

    /// <summary>
    /// 設定画面用のルートGameObject
    /// </summary>
    public GameObject m_uiSettingRoot;

    /// <summary>
    /// 爆発発生数（表示）
    /// </summary>
    public UILabel m_setExplosionNumLabel;

    /// <summary>
    /// レーザー兵器発生数（表示）
    /// </summary>
    public UILabel m_setLaserNumLabel;

    /// <summary>
    /// ユーザーユニット数（表示）
    /// </summary>
    public UILabel m_setPlayerNumLabel;

    /// <summary>
    /// エネミーユニット数（表示）
    /// </summary>
    public UILabel m_setEnemyNumLabel;
	
    /// <summary>
    /// エフェクト総数（表示）
    /// </summary>
    public UILabel m_effectNumLabel;
	
    /// <summary>
    /// 戦艦総数（表示）
    /// </summary>
    public UILabel m_unitNumLabel;
	
    /// <summary>
    /// 爆発エフェクト数（表示）
    /// </summary>
    public UILabel m_explosionLabel;
	
    /// <summary>
    /// レーザーエフェクト数（表示）
    /// </summary>
    public UILabel m_laserLabel;

    /// <summary>
    /// 兵器表示切り替えトグル
    /// </summary>
    public UIToggle m_laserToggle;
    /// <summary>
    /// Each of these toggles drives exactly one m_isUse flag through the onChange callbacks
    /// registered in SetUI.
    /// </summary>
    public UIToggle m_bulletToggle;
    public UIToggle m_bullet2Toggle;
    public UIToggle m_bullet3Toggle;
    public UIToggle m_bulletMToggle;
    public UIToggle m_missileToggle;
    public UIToggle m_supportToggle;

    /// <summary>
    /// 間隔スライダー
    /// </summary>
    public UISlider m_intervalSlider;

    /// <summary>
    /// 間隔表示ラベル
    /// </summary>
    public UILabel m_sliderNumLabel;

    /// <summary>
    /// FPS表示ラベル
    /// </summary>
    public UILabel m_fpsLabel;
	
	/// <summary>
	/// 最小フレームレート（表示）
	/// </summary>
	private float m_fpsMinDisp;
	
	/// <summary>
	/// FPSのカウント
	/// </summary>
	private int m_fpsCount;
	
	/// <summary>
	/// FPSの平均 
	/// </summary>
	private int m_fpsAverage;
	
	/// <summary>
	/// FPSの合計
	/// </summary>
	private int m_fpsTotal;
	
	/// <summary>
	/// エフェクト最大値
	/// </summary>
	private int m_effectMax;
	/// <summary>
	/// Shown peak: DebugUpdate copies m_effectMax into it every 120 calls and then resets
	/// m_effectMax. The label therefore shows the previous window's peak while m_effectMax gathers
	/// the current one.
	/// </summary>
	private int m_effectMaxDisp;
	
	/// <summary>
	/// エクスプロージョン最大値
	/// </summary>
	private int m_explosionMax;
	/// <summary>
	/// Same window scheme as m_effectMaxDisp, applied to the explosion peak.
	/// </summary>
	private int m_explosionMaxDisp;
	
	/// <summary>
	/// 武器最大値
	/// </summary>
	private int m_weaponMax;
	/// <summary>
	/// Same window scheme as m_effectMaxDisp, applied to the weapon peak (all effects minus
	/// explosions).
	/// </summary>
	private int m_weaponMaxDisp;

    /// <summary>
    /// 表示対象のユーザー側ユニット最大数
    /// </summary>
    private int m_dispPlayerUnitMaxNum;

    /// <summary>
    /// 表示対象の敵側ユニット最大数
    /// </summary>
    private int m_dispEnemyUnitMaxNum;

    /// <summary>
    /// 表示対象のユーザー側ユニット数
    /// </summary>
    private int m_dispPlayerUnitNum;

    /// <summary>
    /// 表示対象の敵側ユニット数
    /// </summary>
    private int m_dispEnemyUnitNum;

    /// <summary>
    /// レーザー兵器を表示するか
    /// </summary>
    private bool m_isUseLaser;

    /// <summary>
    /// 弾頭表示の兵器（撃破）を表示するか
    /// </summary>
    private bool m_isUsePhotonBullet;

    /// <summary>
    /// 弾頭表示の兵器を表示するか
    /// </summary>
    private bool m_isUsePhotonBullet2;

    /// <summary>
    /// 弾頭表示の兵器を表示するか
    /// </summary>
    private bool m_isUsePhotonBullet3;

    /// <summary>
    /// 弾頭表示の兵器を表示するか
    /// </summary>
    private bool m_isUsePhotonBulletM;

    /// <summary>
    /// 弾頭表示の兵器（撃破）を表示するか
    /// </summary>
    private bool m_isUseMissile;

    /// <summary>
    /// 弾頭表示の兵器（支援）を表示するか
    /// </summary>
    private bool m_isUseSupport;

    /// <summary>
    /// デバッグ情報を表示するか
    /// </summary>
    public bool m_isDebug = true;

    // 爆発
    public int m_generateExplosionNum = 2;

    // 一時データ
    private float m_deltaTime;
    /// <summary>
    /// Call counter for the frame-interval mode of AutoEffectGenerate. StartAutoEffectCB resets it
    /// to zero.
    /// </summary>
    private int m_flameCount;

    // 兵器
    public int m_generateLaserNum = 3;

    /// <summary>
    /// Starts far above any real frame rate so the first Mathf.Min in DebugUpdate takes the
    /// measured value. It is reset to the same value after every 120-sample window.
    /// </summary>
    private float m_fpsMin = 100000.0f;
    // 自動生成中かどうか
    private bool m_isAutoEffect;

    // フレーム間隔
    private int m_intervalFlame;

    // 定数
    // ユニットの距離
    private enum Distance
    {
        /// <summary>
        /// The distance band picks a unit's position formula, its scale, its draw depth and its
        /// tint in CreateUnit. Ship is used for the single large unit on each side.
        /// </summary>
        Near = 0,
        Middle,
        Far,
        Ship
    }

    // ユニットのスケール設定
    private static Vector3 m_nearDistanceUnitScale = new Vector3(1.2f, 1.2f, 1.0f);
	/// <summary>
	/// Z stays 1 in every scale, so only the 2D size changes: far units shrink to 0.8 and the ship
	/// grows threefold.
	/// </summary>
	private static Vector3 m_middleDistanceUnitScale = new Vector3(1.0f, 1.0f, 1.0f);
	private static Vector3 m_farDistanceUnitScale = new Vector3(0.8f, 0.8f, 1.0f);
	private static Vector3 m_shipDistanceUnitScale = new Vector3(3.0f, 3.0f, 1.0f);

    // Use this for initialization
    IEnumerator Start()
    {
        // Waits for the unused-asset unload to finish before collecting. The second collect picks
        // up objects that only became free once their finalizers ran.
        yield return Resources.UnloadUnusedAssets();

        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();

        // 初期状態で非表示にしておく
        m_uiSettingRoot.SetActive(false);

        // Init is not called directly here; it runs when the task delegate is invoked.
        m_task = Init;
    }

    /// <summary>
    /// ゲーム初期化処理
    /// </summary>
    void Init()
    {
        // シーン背景セット
        Material material1 = new Material(Shader.Find(m_shader));
        material1.mainTexture = Resources.Load("Background/bg_space01", typeof(Texture2D)) as Texture2D;
        m_playerBackgroundTexture.material = material1;
        // Both background widgets get the same fixed 640x960 size and a separate material on the
        // custom background shader.
        m_playerBackgroundTexture.width = 640;
        m_playerBackgroundTexture.height = 960;

        // シーン背景セット
        Material material2 = new Material(Shader.Find(m_shader));
        material2.mainTexture = Resources.Load("Background/colony", typeof(Texture2D)) as Texture2D;
        m_enemyBackgroundTexture.material = material2;
        m_enemyBackgroundTexture.width = 640;
        m_enemyBackgroundTexture.height = 960;

        // UI用テクスチャを生成
        SetUI();

        // ユニットを生成する
        SetUnit();

        // Init replaces itself as the task, so it runs once. The debug readout continues only when
        // m_isDebug is set.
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
    /// UI表示用の情報設定
    /// </summary>
    private void SetUI()
    {
        // 艦船UI
        Material material0 = new Material(Shader.Find("Unlit/Transparent Colored"));
        // Every icon gets its own new Material instance, so changing one material's texture does
        // not affect the others.
        material0.mainTexture = Resources.Load("Icon/icon_musai", typeof(Texture2D)) as Texture2D;
        m_uiShipTexture.material = material0;

        // ユニットUI
        // ルート
        string[] unitNameAlaArray = { "icon_czaku", "icon_geru", "icon_biguro", "icon_dom", "icon_zaku2", "icon_oggo" };
        // The loop runs over the inspector array, but names come from unitNameAlaArray by the same
        // index. m_uiUnitTextureArray must therefore hold at most six entries.
        for (int i = 0; i < m_uiUnitTextureArray.Length; i++)
        {
            Material material1 = new Material(Shader.Find("Unlit/Transparent Colored"));
            material1.mainTexture = Resources.Load("Icon/" + unitNameAlaArray[i], typeof(Texture2D)) as Texture2D;
            m_uiUnitTextureArray[i].material = material1;
            // Unit icons are drawn at half size. The ship icon keeps its scale.
            m_uiUnitTextureArray[i].transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        }

        // ルート
        string[] pilotNameAlaArray = { "Pilot/dimitry", "Pilot/hayakawa", "Pilot/tokuwan" };
        // Same rule as the unit icons: m_uiPilotTextureArray must hold at most three entries, one
        // per path in pilotNameAlaArray.
        for (int i2 = 0; i2 < m_uiPilotTextureArray.Length; i2++)
        {
            Material material2 = new Material(Shader.Find("Unlit/Transparent Colored"));
            material2.mainTexture = Resources.Load(pilotNameAlaArray[i2], typeof(Texture2D)) as Texture2D;
            m_uiPilotTextureArray[i2].material = material2;
        }
        
        // 兵器の表示
        m_isUseLaser = true;
        // Every weapon kind starts enabled. The flags only change when a toggle fires onChange, so
        // they do not read the toggles' starting states.
        m_isUsePhotonBullet = true;
        m_isUsePhotonBullet2 = true;
        m_isUsePhotonBullet3 = true;
        m_isUsePhotonBulletM = true;
        m_isUseMissile = true;
        m_isUseSupport = true;

        // コールバック登録
        EventDelegate.Set(m_laserToggle.onChange, delegate()
        {
            // UIToggle.current is the toggle raising the event. EventDelegate.Set replaces
            // whatever delegates the onChange list already held.
            m_isUseLaser = UIToggle.current.value;
        });

        EventDelegate.Set(m_bulletToggle.onChange, delegate()
        {
            m_isUsePhotonBullet = UIToggle.current.value;
        });
        EventDelegate.Set(m_bullet2Toggle.onChange, delegate()
        {
            m_isUsePhotonBullet2 = UIToggle.current.value;
        });
        EventDelegate.Set(m_bullet3Toggle.onChange, delegate()
        {
            m_isUsePhotonBullet3 = UIToggle.current.value;
        });
        EventDelegate.Set(m_bulletMToggle.onChange, delegate()
        {
            m_isUsePhotonBulletM = UIToggle.current.value;
        });

        EventDelegate.Set(m_missileToggle.onChange, delegate()
        {
            m_isUseMissile = UIToggle.current.value;
        });

        EventDelegate.Set(m_supportToggle.onChange, delegate()
        {
            m_isUseSupport = UIToggle.current.value;
        });

        // スライダーの説明ラベルを設定する
        m_intervalFlame = 5;
        // The starting interval is 5 and is shown on the label. The slider formula below is only
        // applied once the slider actually changes.
        m_sliderNumLabel.text = m_intervalFlame.ToString();

        // スライダーの値が変更したら呼ばれるメソッド
        EventDelegate.Set(m_intervalSlider.onChange, delegate()
        {
            // Maps the 0 to 1 slider value to frames, truncated: 0 gives 3, 0.5 gives 8 + 3 = 11,
            // and 1 gives 16 + 3 = 19.
            m_intervalFlame = (int)((UIProgressBar.current.value / 0.0625f) + 3);
            m_sliderNumLabel.text = m_intervalFlame.ToString();
        });
    }

    // ユニット生成
    private void SetUnit()
    {
        // ユーザー側ユニット
        CreateUnit(0, "Unit/musai", Distance.Ship, 0, true);
        // Each side gets 14 units numbered 0 to 13 without gaps: 0 ship, 1 near, 2 and 3 middle
        // (ids 0 and 1), then 4 to 13 far (ids 0 to 9). The settings buttons show and hide units
        // by the name unit_NNN built from the visible count, so the numbers must stay consecutive
        // from 0.
        CreateUnit(1, "Unit/c_zaku", Distance.Near, 0, true);

        CreateUnit(2, "Unit/biguro", Distance.Middle, 0, true);
        CreateUnit(3, "Unit/geru", Distance.Middle, 1, true);
        for (int i = 0; i < 4; i++)
        {
            CreateUnit(i + 4, "Unit/oggo", Distance.Far, i, true);
        }

        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 8, "Unit/dom", Distance.Far, i + 4, true);
        }

        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 11, "Unit/zaku2", Distance.Far, i + 7, true);
        }

        // 敵側ユニット
        CreateUnit(0, "Unit/whitebase", Distance.Ship, 0, false);
        CreateUnit(1, "Unit/gundam", Distance.Near, 0, false);

        CreateUnit(2, "Unit/guncanon", Distance.Middle, 0, false);
        CreateUnit(3, "Unit/guntank", Distance.Middle, 1, false);
        for (int i = 0; i < 4; i++)
        {
            CreateUnit(i + 4, "Unit/ball", Distance.Far, i, false);
        }
        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 8, "Unit/saver", Distance.Far, i + 4, false);
        }
        for (int i = 0; i < 3; i++)
        {
            CreateUnit(i + 11, "Unit/gim", Distance.Far, i + 7, false);
        }

        // 表示対象のユニット数設定
        m_dispPlayerUnitMaxNum = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>().Length;
        m_dispEnemyUnitMaxNum = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>().Length;
        m_dispPlayerUnitNum = m_dispPlayerUnitMaxNum;
        m_dispEnemyUnitNum = m_dispEnemyUnitMaxNum;
    }

    // ユニットの作成と設定
    private void CreateUnit(int unit_no, string unit_name, Distance unit_distance, int unit_distance_id, bool is_player_side)
    {
        // ユニット生成
        GameObject unit = (GameObject)Instantiate(m_unitPrefab);
        // D3 pads to three digits, for example unit 7 becomes unit_007. The settings callbacks
        // rebuild exactly this format.
        unit.name = "unit_" + string.Format("{0:D3}", unit_no);

        // 親オブジェクトからポジション・スケール反映
        unit.transform.parent = (is_player_side ? m_unitPlayerPanelObject.transform : m_unitEnemyPanelObject.transform);
        unit.transform.localPosition = SetUnitPosition(unit_distance, unit_distance_id, is_player_side);
        // Enemy units are turned 180 degrees about Y so their textures face the player side.
        unit.transform.localRotation = (is_player_side ? Quaternion.identity : Quaternion.AngleAxis(180, Vector3.up));
        unit.transform.localScale = SetUnitScale(unit_distance);

        // 使用するマテリアルを作成
        Material unitMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
        unitMaterial.mainTexture = Resources.Load(unit_name, typeof(Texture2D)) as Texture2D;
        unit.GetComponent<UITexture>().material = unitMaterial;

		// 距離ごとに描画の深さを再設定
		switch(unit_distance)
		{
			case Distance.Near:
				// Higher depth draws on top: near 3, middle 2, far 1 and ship 0 at the back.
				// Middle and far units are also tinted darker, to 0.9 and 0.8.
				unit.GetComponent<UIWidget>().depth = 3;
				break;
			case Distance.Middle:
				unit.GetComponent<UIWidget>().depth = 2;
                unit.GetComponent<UITexture>().color = new Color(0.9f, 0.9f, 0.9f, 1.0f);
				break;
			case Distance.Far:
				unit.GetComponent<UIWidget>().depth = 1;
                unit.GetComponent<UITexture>().color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
				break;
			case Distance.Ship:
				unit.GetComponent<UIWidget>().depth = 0;
                // Only the ship loses the prefab's TweenPosition, so it stays still while the
                // other units keep whatever motion that tween gives them.
                Destroy(unit.GetComponent<TweenPosition>());
				break;
		}
    }

    // ユニットのポジション設定
    private Vector3 SetUnitPosition(Distance unit_distance, int unit_distance_id, bool is_player_side)
    {
        switch (unit_distance)
        {
            case Distance.Near:
                if (is_player_side)
                {
                    // The near unit sits at x = 200 on the player side and at x = -200 on the
                    // enemy side.
                    return new Vector3(200, 0, 0);
                }
                else
                {
                    return new Vector3(-200, 0, 0);
                }

            case Distance.Middle:
                {
                    float x = 0.0f;
                    float y = 0.0f;
                    if (is_player_side)
                    {
                        // Player middle id 0 gives x = -50 + 160 = 110 and y = 60 * -1 = -60. Id 1
                        // gives x = -100 + 160 = 60 and y = (60 + 30) * 1 = 90.
                        x = ((unit_distance_id + 1) * (-50)) + 160;
                        y = (60f + 30f * (unit_distance_id % 3)) * (unit_distance_id % 2 != 0 ? 1 : -1);
                    }
                    else
                    {
                        // Mirror of the player formula: x changes sign and so does the y sign
                        // choice. Enemy id 0 lands at (-110, 60) and id 1 at (-60, -90).
                        x = ((unit_distance_id + 1) * 50) - 160;
                        y = (60f + 30f * (unit_distance_id % 3)) * (unit_distance_id % 2 != 0 ? -1 : 1);
                    }

                    return new Vector3(x, y, 0);
                }

            case Distance.Far:
                {
                    float x = 0.0f;
                    float y = 0.0f;
                    if (is_player_side)
                    {
                        // Steps 25 along x per id and zigzags in y. Id 0 gives (-280, 10); id 1
                        // gives (-255, 10 + (-50 - 3) * 1) = (-255, -43); id 2 gives (-230, 10 +
                        // (-100 - 6) * -1) = (-230, 116).
                        x = -280 + (unit_distance_id * 25);
                        y = 10f + ((-50f * (unit_distance_id % 3))- 3f * unit_distance_id) * (unit_distance_id % 2 != 0 ? 1 : -1);
                    }
                    else
                    {
                        // Mirror of the player far formula. Enemy id 1 lands at (255, 10 + (-53) *
                        // -1) = (255, 63).
                        x = 280 - (unit_distance_id * 25);
                        y = 10f + ((-50f * (unit_distance_id % 3))- 3f * unit_distance_id) * (unit_distance_id % 2 != 0 ? -1 : 1);
                    }

                    return new Vector3(x, y, 0);
                }

            case Distance.Ship:
                if (is_player_side)
                {
                    // The ship sits at x = -120 on the player side and x = 120 on the enemy side.
                    return new Vector3(-120, 0, 0);
                }
                else
                {
                    return new Vector3(120, 0, 0);
                }
            default:
                // Only reached for a value outside the four enum members, which then gets the
                // panel origin.
                return Vector3.zero;
        }
    }

    // ユニットに対して設定するスケールを決定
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
                // Only reached for a value outside the four enum members. A zero scale leaves that
                // unit with no visible size.
                return Vector3.zero;
        }
    }

    // ユーザー側に爆発を生成
    private void ExplosionPlayerCB()
    {
        // Explosions go under the player effect root, while the weapons in the loop are built by
        // the enemy-side methods and the player-side support method. With all seven flags on and
        // m_generateLaserNum = 3, one call spawns 2 explosions and 21 weapon objects.
        for (int i = 0; i < m_generateExplosionNum; i++)
        {
            CreateExplosion(m_explosionPlayerRoot.transform);
        }

        // m_generateLaserNum sets how many rounds of every enabled weapon kind are fired, not just
        // lasers.
        for (int i = 0; i < m_generateLaserNum; i++)
        {
            // 敵側から弾道を対象に描ける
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
                EnemySidePhotonBullet(m_missilePrefab);
            }

            // ユーザー側から支援の描画
            if (m_isUseSupport)
            {
                PlayerSideSupportAttack(m_supportPrefab);
            }
        }
    }

    // 敵側に爆発を発生
    private void ExplosionEnemyCB()
    {
        // Mirror of ExplosionPlayerCB: explosions go under the enemy effect root, and weapons come
        // from the player-side methods plus enemy support.
        for (int i = 0; i < m_generateExplosionNum; i++)
        {
            CreateExplosion(m_explosionEnemyRoot.transform);
        }

        for (int i = 0; i < m_generateLaserNum; i++)
        {
            // ユーザー側から弾道を対象に描ける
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

            // 敵側から支援の描画
            if (m_isUseSupport)
            {
                EnemySideSupportAttack(m_supportPrefab);
            }
        }
    }

    // 爆発生成処理
    private void CreateExplosion(Transform expRoot)
    {
        // Reparenting is done before the transform is reset, so the reset values below are local
        // to expRoot.
        GameObject explosion = (GameObject)Instantiate(m_explosionPrefab);
        explosion.transform.parent = expRoot;

        // A random spot within x ±300 and y ±100 and a random uniform scale between 0.5 and 1.5
        // are written into every time sheet entry. The transform itself is left at the root's
        // origin.
        float x = UnityEngine.Random.Range(-300.0f, 300.0f);
        float y = UnityEngine.Random.Range(-100.0f, 100.0f);
        float scale = UnityEngine.Random.Range(0.5f, 1.5f);

        foreach (EffectAnimationScript.TimeSheet timesheet in explosion.GetComponent<EffectAnimationScript>().timeSheetTable)
        {
            timesheet.position = new Vector3(x, y, 0);
            timesheet.scale = new Vector2(scale, scale);
        }

        explosion.transform.localPosition = Vector3.zero;
        explosion.transform.localRotation = Quaternion.identity;
        explosion.transform.localScale = Vector3.one;

        // The lambda captures this explosion's local variable, so each instance destroys itself
        // when its EffectAnimationScript invokes the callback.
        explosion.GetComponent<EffectAnimationScript>().callBackFunc = () =>
        {
            Destroy(explosion);
        };
    }
    
    // ユーザー側ビーム兵器演出
    private void PlayerSideLaser()
    {
        // Only active UITextures are found, so units hidden in the settings are never targeted. An
        // empty panel spawns nothing.
        UITexture[] unitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        if (unitArray.Length == 0)
        {
            return;
        }

        // 狙うユニットを随機に指定
        int index = UnityEngine.Random.Range(0, unitArray.Length);
        UITexture hitUnit = unitArray[index];
        Vector3 unitPos = hitUnit.transform.localPosition;

        GameObject laser = (GameObject)Instantiate(m_playerLaserPrefab);
        laser.transform.parent = m_explosionPlayerRoot.transform;

        // 親要素に合わせて座標調整
        float viewX = unitPos.x - m_explosionPlayerRoot.transform.localPosition.x;
        float viewY = unitPos.y - m_explosionPlayerRoot.transform.localPosition.y;

        // 座標情報設定
        foreach (EffectAnimationScript.TimeSheet timesheet in laser.GetComponent<EffectAnimationScript>().timeSheetTable)
        {
            timesheet.position = new Vector3(viewX, viewY, 0);
            // The same position and a fixed 0.65 x 2.57 scale go into every time sheet entry. The
            // beam is turned -90 degrees about Z.
            timesheet.scale = new Vector2(0.65f, 2.57f);
        }

        // 位置調整
        laser.transform.localPosition = new Vector3(viewX, viewY, 0);
        laser.transform.localRotation = Quaternion.AngleAxis(-90, Vector3.forward);
        laser.transform.localScale = Vector3.one;

        laser.GetComponent<EffectAnimationScript>().callBackFunc = () =>
        {
            Destroy(laser);
        };
    }

    // 敵側ビーム兵器演出
    private void EnemySideLaser()
    {
        UITexture[] unitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        if (unitArray.Length == 0)
        {
            return;
        }

        // 狙うユニットを随機に指定
        int index = UnityEngine.Random.Range(0, unitArray.Length);
        UITexture hitUnit = unitArray[index];
        // Unlike the player laser, the enemy panel's own local position is added before the effect
        // root's position is subtracted.
        Vector3 unitPos = hitUnit.transform.localPosition + m_unitEnemyPanelObject.transform.localPosition;

        GameObject laser = (GameObject)Instantiate(m_enemyLaserPrefab);
        laser.transform.parent = m_explosionEnemyRoot.transform;

        // 親要素に合わせて座標調整
        float viewX = unitPos.x - m_explosionEnemyRoot.transform.localPosition.x;
        float viewY = unitPos.y - m_explosionEnemyRoot.transform.localPosition.y;

        // 座標情報設定
        foreach (EffectAnimationScript.TimeSheet timesheet in laser.GetComponent<EffectAnimationScript>().timeSheetTable)
        {
            timesheet.position = new Vector3(viewX, viewY, 0);
            // The enemy beam's time sheet width is 0.33 instead of the player's 0.65, with the
            // same 2.57 length.
            timesheet.scale = new Vector2(0.33f, 2.57f);
        }

        // 位置調整
        laser.transform.localPosition = new Vector3(viewX, viewY, 0);
        laser.transform.localRotation = Quaternion.AngleAxis(-90, Vector3.forward);
        laser.transform.localScale = Vector3.one;

        laser.GetComponent<EffectAnimationScript>().callBackFunc = () =>
        {
            Destroy(laser);
        };
    }

    // フォトン系弾頭兵器（ユーザー側のエフェクト）
    private void PlayerSidePhotonBullet(GameObject weaponPrefab)
    {
        // Same target choice as the lasers: a random active unit on the player panel, and nothing
        // is spawned when there is none.
        UITexture[] unitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        if (unitArray.Length == 0)
        {
            return;
        }

        // 狙うユニットを随機に指定
        int index = UnityEngine.Random.Range(0, unitArray.Length);
        UITexture hitUnit = unitArray[index];
        Vector3 unitPos = hitUnit.transform.localPosition;

        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionPlayerRoot.transform;

        // 親要素に合わせて座標調整
        float viewX = unitPos.x - m_explosionPlayerRoot.transform.localPosition.x;
        float viewY = unitPos.y - m_explosionPlayerRoot.transform.localPosition.y;

        // 位置調整
        bullet.transform.localPosition = new Vector3(viewX, viewY, 0);
        bullet.transform.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
        bullet.transform.localScale = Vector3.one;

        // ワークパネル内の大きさの変更
        bullet.GetComponent<UIWidget>().width /= 2;
        bullet.GetComponent<UIWidget>().height /= 2;

        // 描画開始位置
        bullet.GetComponent<TweenPosition>().from = unitPos - m_explosionPlayerRoot.transform.localPosition;

        // プレイヤーから見たカメラ位置に合わせて座標調整
        bullet.GetComponent<TweenPosition>().to = new Vector3(400.0f, unitPos.y, 1.0f) - m_explosionPlayerRoot.transform.localPosition;
        // 描画移動完了までの時間は距離で決定
        float moveDuration = (400.0f - unitPos.x) / 1200.0f; 
        bullet.GetComponent<TweenPosition>().duration = moveDuration;

        // TweenScale and TweenDimensions are optional on the prefab. When present, they get the
        // same duration so they finish together with the movement.
        if (bullet.GetComponent<TweenScale>() != null)
        {
            bullet.GetComponent<TweenScale>().duration = moveDuration;
        }

        if (bullet.GetComponent<TweenDimensions>() != null)
        {
            bullet.GetComponent<TweenDimensions>().duration = moveDuration;
        }

        // 描画の移動が完了した後に描画を破棄する
		Destroy(bullet.GetComponent<TweenAlpha>());
        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate()
        {
            Destroy(bullet);
        });
    }

    // フォトン系弾頭指定処理（エネミー側のエフェクト）
    private void EnemySidePhotonBullet(GameObject weaponPrefab)
    {
        UITexture[] unitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        if (unitArray.Length == 0)
        {
            return;
        }

        // 狙うユニットを随機に指定
        int index = UnityEngine.Random.Range(0, unitArray.Length);
        UITexture hitUnit = unitArray[index];
        Vector3 unitPos = hitUnit.transform.localPosition;

        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionEnemyRoot.transform;

        // 親要素に合わせて座標調整
        float viewX = unitPos.x - m_explosionEnemyRoot.transform.localPosition.x;
        float viewY = unitPos.y - m_explosionEnemyRoot.transform.localPosition.y;

        // 位置調整
        bullet.transform.localPosition = new Vector3(viewX, viewY, 0);
        // Enemy bullets are turned 180 degrees about Z so they point toward negative x.
        bullet.transform.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
        bullet.transform.localScale = Vector3.one;

        // 描画の大きさを半分に
        bullet.GetComponent<UIWidget>().width /= 2;
        bullet.GetComponent<UIWidget>().height /= 2;

        // 描画開始位置
        bullet.GetComponent<TweenPosition>().from = unitPos - m_explosionEnemyRoot.transform.localPosition;
        // プレイヤーから見たカメラ位置に合わせて座標調整
        bullet.GetComponent<TweenPosition>().to = new Vector3(-400.0f, unitPos.y, 1.0f) - m_explosionEnemyRoot.transform.localPosition;
        // 描画移動完了までの時間は距離で決定
        float moveDuration = (-400.0f - unitPos.x) / 1200.0f; 
        if (moveDuration < 0)
        {
            moveDuration *= -1;
        }
        bullet.GetComponent<TweenPosition>().duration = moveDuration;

        if (bullet.GetComponent<TweenScale>() != null)
        {
            bullet.GetComponent<TweenScale>().duration = moveDuration;
        }

        if (bullet.GetComponent<TweenDimensions>() != null)
        {
            bullet.GetComponent<TweenDimensions>().duration = moveDuration;
        }

        // 描画の移動が完了した後に描画を破棄する
		Destroy(bullet.GetComponent<TweenAlpha>());
        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate()
        {
            Destroy(bullet);
        });
    }

    // フォトン系弾頭指定処理（支援兵器類）ユーザー側から敵側に向けて描画する
    private void PlayerSideSupportAttack(GameObject weaponPrefab)
    {
        // Same target choice as the other player-side methods; nothing is spawned when no unit is
        // active.
        UITexture[] unitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        if (unitArray.Length == 0)
        {
            return;
        }

        // 狙うユニットを随機に指定
        int index = UnityEngine.Random.Range(0, unitArray.Length);
        UITexture hitUnit = unitArray[index];
        Vector3 unitPos = hitUnit.transform.localPosition;

        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionPlayerRoot.transform;

        // 親要素に合わせて座標調整・自ユニットの下から発生する
        float viewX = unitPos.x - m_explosionPlayerRoot.transform.localPosition.x + 100;
        float viewY = unitPos.y - m_explosionPlayerRoot.transform.localPosition.y + 50;

        // 位置調整
        bullet.transform.localPosition = new Vector3(viewX, viewY, 0);
        bullet.transform.localRotation = Quaternion.identity;
        bullet.transform.localScale = Vector3.one;

        // 描画開始位置（描画がされている位置）
        bullet.GetComponent<TweenPosition>().from = bullet.transform.localPosition;
        // ユーザー側から見た攻撃される側のユニット位置に応じて座標調整
        bullet.GetComponent<TweenPosition>().to = unitPos - m_explosionPlayerRoot.transform.localPosition;

        // Duration is not set here, so the prefab's own TweenPosition timing is used. The object
        // is destroyed when that tween finishes.
        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate()
        {
            Destroy(bullet);
        });
    }

    // フォトン系弾頭指定処理（支援兵器類）
    // 敵側から攻撃される側のユニットに向けて描画
    private void EnemySideSupportAttack(GameObject weaponPrefab)
    {
        UITexture[] unitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        if (unitArray.Length == 0)
        {
            return;
        }

        // 狙うユニットを随機に指定
        int index = UnityEngine.Random.Range(0, unitArray.Length);
        UITexture hitUnit = unitArray[index];
        // As in EnemySideLaser, the enemy panel's local position is added to the unit's position.
        Vector3 unitPos = hitUnit.transform.localPosition + m_unitEnemyPanelObject.transform.localPosition;

        GameObject bullet = (GameObject)Instantiate(weaponPrefab);
        bullet.transform.parent = m_explosionEnemyRoot.transform;

        // 親要素に合わせて座標調整・自ユニットの下から発生する
        float viewX = unitPos.x - m_explosionEnemyRoot.transform.localPosition.x - 100;
        float viewY = unitPos.y - m_explosionEnemyRoot.transform.localPosition.y + 50;

        // 位置調整
        bullet.transform.localPosition = new Vector3(viewX, viewY, 0);
        bullet.transform.localRotation = Quaternion.identity;
        bullet.transform.localScale = Vector3.one;

        // 描画開始位置（描画がされている位置）
        bullet.GetComponent<TweenPosition>().from = bullet.transform.localPosition;
        // 攻める側から見た攻撃される側のユニット位置に応じて座標調整
        bullet.GetComponent<TweenPosition>().to = unitPos - m_explosionEnemyRoot.transform.localPosition;

        EventDelegate.Set(bullet.GetComponent<TweenPosition>().onFinished, delegate()
        {
            Destroy(bullet);
        });
    }

    // 設定表示・非表示
    private void OpenSettingCB()
    {
        // 表示中なら非表示
        if (m_uiSettingRoot.activeSelf)
        {
            // The colliders on both effect roots are switched off while the panel is shown and
            // switched back on when it closes, so the roots do not take input during settings.
            m_uiSettingRoot.SetActive(false);
            m_explosionPlayerRoot.GetComponent<BoxCollider>().enabled = true;
            m_explosionEnemyRoot.GetComponent<BoxCollider>().enabled = true;
            return;
        }

        // 現在の設定値を反映しておく
        m_uiSettingRoot.SetActive(true);
        m_explosionPlayerRoot.GetComponent<BoxCollider>().enabled = false;
        m_explosionEnemyRoot.GetComponent<BoxCollider>().enabled = false;
        // The labels are refreshed on every open with three-digit values, for example 2 shows as
        // 002.
        m_setExplosionNumLabel.text = string.Format("{0:D3}", m_generateExplosionNum);
        m_setLaserNumLabel.text = string.Format("{0:D3}", m_generateLaserNum);
        m_setPlayerNumLabel.text = string.Format("{0:D3}", m_dispPlayerUnitNum);
        m_setEnemyNumLabel.text = string.Format("{0:D3}", m_dispEnemyUnitNum);
    }

    // 設定画面：－ボタン
    private void SettingNumDownCB(GameObject button)
    {
        // 爆発発生数が0なら処理しない
        string executeFunc = button.transform.parent.name;
        if (executeFunc == "ExplosionNumSet")
        {
            // The explosion and fire counts stop at 0 on the way down. SettingNumUpCB caps them at
            // 10.
            if (m_generateExplosionNum == 0)
            {
                return;
            }
            m_generateExplosionNum--;
            m_setExplosionNumLabel.text = string.Format("{0:D3}", m_generateExplosionNum);
        }
        // 発射数が0なら処理しない
        else if (executeFunc == "FireNumSet")
        {
            if (m_generateLaserNum == 0)
            {
                return;
            }
            m_generateLaserNum--;
            m_setLaserNumLabel.text = string.Format("{0:D3}", m_generateLaserNum);
        }
        else if (executeFunc == "PlayerUnitNumSet")
        {
            // 1なら処理しない
            if (m_dispPlayerUnitNum == 1)
            {
                return;
            }

            m_dispPlayerUnitNum--;

            // ユニットを非表示に書き換える
            string name = "unit_" + string.Format("{0:D3}", m_dispPlayerUnitNum);
            // FindChild looks only at direct children of the panel, where CreateUnit put every
            // unit.
            Transform unit = m_unitPlayerPanelObject.transform.FindChild(name);
            if (unit == null)
            {
                // If no child has that name, the count is restored so it keeps matching the units
                // actually shown.
                m_dispPlayerUnitNum++;
                return;
            }
            unit.gameObject.SetActive(false);

            m_setPlayerNumLabel.text = string.Format("{0:D3}", m_dispPlayerUnitNum);
        }
        else if (executeFunc == "EnemyUnitNumSet")
        {
            // 1なら処理しない
            if (m_dispEnemyUnitNum == 1)
            {
                // Same floor of one visible unit as on the player side; enemy units are hidden
                // from the highest number down.
                return;
            }

            m_dispEnemyUnitNum--;

            // ユニットを非表示に書き換える
            string name = "unit_" + string.Format("{0:D3}", m_dispEnemyUnitNum);
            Transform unit = m_unitEnemyPanelObject.transform.FindChild(name);
            if (unit == null)
            {
                m_dispEnemyUnitNum++;
                return;
            }
            unit.gameObject.SetActive(false);

            m_setEnemyNumLabel.text = string.Format("{0:D3}", m_dispEnemyUnitNum);
        }
    }

    // 設定画面：＋ボタン
    private void SettingNumUpCB(GameObject button)
    {
        // 爆発発生数　10以上なら処理しない
        string executeFunc = button.transform.parent.name;
        if (executeFunc == "ExplosionNumSet")
        {
            // The explosion count stops rising at 10.
            if (m_generateExplosionNum >= 10)
            {
                return;
            }
            m_generateExplosionNum++;
            m_setExplosionNumLabel.text = string.Format("{0:D3}", m_generateExplosionNum);
        }
        // 発射数　10以上は処理しない
        else if (executeFunc == "FireNumSet")
        {
            // The fire count, which sets the rounds of every weapon kind per batch, stops rising
            // at 10.
            if (m_generateLaserNum >= 10)
            {
                return;
            }
            m_generateLaserNum++;
            m_setLaserNumLabel.text = string.Format("{0:D3}", m_generateLaserNum);
        } else if (executeFunc == "PlayerUnitNumSet")
        {
            // 最大数なら処理しない
            if (m_dispPlayerUnitNum == m_dispPlayerUnitMaxNum)
            {
                return;
            }

            // ユニットを表示に書き換える
            string name = "unit_" + string.Format("{0:D3}", m_dispPlayerUnitNum);
            Transform unit = m_unitPlayerPanelObject.transform.FindChild(name);
            if (unit == null)
            {
                // If the child is missing, the count is left unchanged, so the label and the
                // visible units stay in step.
                return;
            }
            unit.gameObject.SetActive(true);
            
            m_dispPlayerUnitNum++;
            m_setPlayerNumLabel.text = string.Format("{0:D3}", m_dispPlayerUnitNum);
        } else if (executeFunc == "EnemyUnitNumSet")
        {
            // 最大数なら処理しない
            if (m_dispEnemyUnitNum == m_dispEnemyUnitMaxNum)
            {
                return;
            }

            // ユニットを表示に書き換える
            string name = "unit_" + string.Format("{0:D3}", m_dispEnemyUnitNum);
            Transform unit = m_unitEnemyPanelObject.transform.FindChild(name);
            if (unit == null)
            {
                return;
            }
            // Same show-then-increment order as the player side, capped at m_dispEnemyUnitMaxNum.
            unit.gameObject.SetActive(true);
            
            m_dispEnemyUnitNum++;
            m_setEnemyNumLabel.text = string.Format("{0:D3}", m_dispEnemyUnitNum);
        }
    }

    // 戻るボタン
    private void SceneChangeCB()
    {
        // The sub-scene stack is cleared, BattlePatternC is pushed, and then the current scene is
        // destroyed, in that order.
        SubSceneManagerScript.Clear();
        SubSceneManagerScript.Push(SubSceneManagerScript.SceneNo.BattlePatternC);
        SubSceneManagerScript.CurrentSceneDestroy();
    }

    private void StartAutoEffectCB()
    {
        // Both counters are reset on start and on stop, so each run begins its timing from zero.
        m_deltaTime = 0;
        m_flameCount = 0;
        m_task = null;
        
        // Each call flips auto generation. Stopping returns the task to DebugUpdate when m_isDebug
        // is set, otherwise to none.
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

    private void AutoEffectGenerate()
    {
        // 一定間隔で生成
        if (m_isGenerateEffectDeltaTime)
        {
            // Time is added after the check, and at most one batch fires per call. Subtracting 0.2
            // instead of zeroing carries any leftover time into the next interval; at a steady
            // 0.05 s per call a batch fires about every fourth call.
            const float baseDelta = 0.2f;
            if (m_deltaTime >= baseDelta)
            {
                m_deltaTime -= baseDelta;
                
                ExplosionPlayerCB();
                ExplosionEnemyCB();
            }
            m_deltaTime += Time.deltaTime;
        }
        // フレーム単位で生成数値を指定
        else
        {
            // 指定フレームを超えたら
            if (m_flameCount >= m_intervalFlame)
            {
                m_flameCount = 0;
                
                ExplosionPlayerCB();
                ExplosionEnemyCB();
            }
            m_flameCount++;
        }

        // デバッグ情報更新
        if (m_isDebug)
        {
            // AutoEffectGenerate takes the task slot from DebugUpdate, so it calls DebugUpdate
            // itself to keep the readout updating.
            DebugUpdate();
        }
    }

    /// <summary>
    /// デバッグ情報の更新
    /// </summary>
    void DebugUpdate()
    {
        // Every active UISprite under either effect root counts as one effect. A prefab with
        // several sprites therefore counts once per sprite.
        int numOfEffects = 0;

        UISprite[] explosionArray = m_explosionPlayerRoot.GetComponentsInChildren<UISprite>();
        numOfEffects += explosionArray.Length;

        UISprite[] enemyExplosionArray = m_explosionEnemyRoot.GetComponentsInChildren<UISprite>();
        numOfEffects += enemyExplosionArray.Length;

        m_effectMax = Mathf.Max(numOfEffects, m_effectMax);
        m_effectNumLabel.text = string.Format("Effects: {0:d}(Max {1:d})", numOfEffects, m_effectMaxDisp);
        
        int numOfUnits = 0;
        UITexture[] unitArray = m_unitPlayerPanelObject.GetComponentsInChildren<UITexture>();
        numOfUnits += unitArray.Length;

        UITexture[] enemyUnitArray = m_unitEnemyPanelObject.GetComponentsInChildren<UITexture>();
        numOfUnits += enemyUnitArray.Length;

        // The unit total covers only active UITextures, so it falls as units are hidden through
        // the settings.
        m_unitNumLabel.text = "Units:" + numOfUnits;
        
        int numOfExplosions = 0;
        foreach (UISprite explosion in explosionArray)
        {
            // Explosions are recognised by the name Unity gives an instantiated prefab, the prefab
            // name followed by (Clone). The rest of the effects count as weapons.
            if (explosion.gameObject.name == "Explosion(Clone)")
            {
                numOfExplosions++;
            }
        }
        foreach (UISprite explosion in enemyExplosionArray)
        {
            if (explosion.gameObject.name == "Explosion(Clone)")
            {
                numOfExplosions++;
            }
        }

        m_explosionMax = Mathf.Max(numOfExplosions, m_explosionMax);
        m_explosionLabel.text = string.Format("Explosions: {0:d}(Max {1:d})", numOfExplosions, m_explosionMaxDisp);

        // Weapons are derived as effects minus explosions; for example 30 sprites with 4
        // explosions counts 26 weapons.
        int numOfWeapons = numOfEffects - numOfExplosions;
        m_weaponMax = Mathf.Max(numOfWeapons, m_weaponMax);
        m_laserLabel.text = string.Format("Weapons: {0:d}(Max {1:d})", numOfWeapons, m_weaponMaxDisp);

        // FPS表示
        float fps = 1.0f / Time.deltaTime;
        m_fpsMin = Mathf.Min(fps, m_fpsMin);
        m_fpsTotal += (int)fps;

        // Every 120 samples, the window's minimum and peaks are published to the display fields
        // and reset. The integer average is computed then, for example a total of 7140 over 120
        // gives 59.
        if (++m_fpsCount >= 120)
        {
            m_fpsMinDisp = m_fpsMin;
            m_effectMaxDisp = m_effectMax;
            m_explosionMaxDisp = m_explosionMax;
            m_weaponMaxDisp = m_weaponMax;
            m_fpsMin = 100000.0f;
            m_effectMax = 0;
            m_explosionMax = 0;
            m_weaponMax = 0;
            m_fpsAverage = m_fpsTotal / m_fpsCount;
            m_fpsTotal = 0;
            m_fpsCount = 0;
        }

        // The current frame rate changes on every call, while the minimum and average only change
        // when a 120-sample window closes.
        m_fpsLabel.text = string.Format("FPS: {0:f1}(Min {1:d}  Ave {2:d})", fps.ToString("0.0"), m_fpsMinDisp.ToString("0"), m_fpsAverage);
    }
}
