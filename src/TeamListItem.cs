/*
 * Builds and drives one team panel of three slots, each pairing an MS with a pilot, for either the
 * main or the support team. TeamMemberSet must run first. It allocates the per-slot stat arrays,
 * matches the saved ids against the StorageData lists and the passed master dictionaries, fills
 * labels and icons, and sums the cost. Update then flashes empty MS frames that hold a pilot and
 * refreshes main-team HP every frame. The tap and press handlers only forward a slot index, change
 * type and team type to callbacks set by the owner, while the ParamWindow methods read the stored
 * stat arrays to fill a shared pop-up bubble.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class TeamListItem : MonoBehaviour
{
	/// <summary>
	/// Tells a callback which part of a slot was touched; it is always passed together with a slot
	/// index from 0 to 2.
	/// </summary>
	public enum ChangeType{
		MS,
		Pilot,
	}
	
	/// <summary>
	/// Chooses the layout in TeamMemberSet: Main shows HP, attack and defence, while Support shows
	/// a reduced attack only and uses the index-3 widgets as slot 0.
	/// </summary>
	public enum TeamType{
		Main,
		Support,
	}

	public UILabel	 	m_teamName;		//支援名表示

	/// <summary>
	/// Leader markers; the support layout hides element 0 and shows element 1, and the Main layout
	/// leaves both as they are.
	/// </summary>
	public GameObject[] m_leaderObj;
	/// <summary>
	/// The widget arrays that have a fourth element are indexed by slot 0 to 2, and the support
	/// layout copies element 3 into element 0 before filling them.
	/// </summary>
	public GameObject[]	m_iconFrame;	//選択枠
	public GameObject[] m_unitIcon;		//ＭＳアイコン
	public GameObject[] m_pilotIcon;	//パイロットアイコン
	public UILabel[]	m_unitNamelabel;//ＭＳ名
	public UIProgressBar[] m_hpGauge;	//HPゲージ
	public UILabel[]	m_hplabel;		//固定表示計算後のＨＰ値表示
	public UILabel[]	m_hpValue;		//固定表示パラメーター値ＨＰ
	public UILabel[]	m_atkValue;		//固定表示パラメーター値攻撃
	public UILabel[]	m_defValue;		//固定表示パラメーター値守備
	public GameObject[]	m_aptitude;
	public GameObject[]	m_charaskill;
	
	public UILabel[]	 	m_statusName;	//データ生成用
	public GameObject[]	m_notSet;	//支援部隊があったら表示
	public GameObject[]	m_unSelectable;	//支援部隊があったら非表示

	/// <summary>
	/// Every controller is enabled or suspended together at the end of TeamMemberSet, according to
	/// noTeamMember.
	/// </summary>
	public UIButtonControllerScript[] m_iconControllers;

	public UISprite		m_hukidashiObj;			//吹き出しオブジェクト
	public GameObject	m_hukidashitoge;		//吹き出しトゲオブジェクト
	public UILabel		m_basiclabel;			//吹き出しステータス数字
	public UILabel		m_correctionlabel;		//吹き出し補正数字
	/// <summary>
	/// Bubble Y position per slot, read at indexes 0 to 2 by the three ParamWindowPress methods.
	/// </summary>
	public float[]		m_hukidashiYPos;		//吹き出しY座標
	/// <summary>
	/// The difference between these two heights (70 with the defaults) is subtracted from the
	/// bubble Y and also used for the spike Y in the support layout.
	/// </summary>
	public int m_hukidashiYsizeM = 170;			//吹き出しYサイズ（本部隊）
	public int m_hukidashiYsizeS = 100;			//吹き出しYサイズ（支援部隊）
	/// <summary>
	/// Entries 0 to 2 are the MS circles and 3 to 5 the pilot circles; TeamMemberSet sets
	/// m_gaugeCreate on each of them, and OnPressEvent4 to 6 read it.
	/// </summary>
	public OnPressEvent[]	m_onPressEvent;		//プレスイベント
	public OnPressEvent[]	m_supportEvent;		//支援部隊プレスイベント

	public TweenPosition m_twPos;

	public GameObject[] m_specialEffectUnit;
	public GameObject[] m_specialEffectChara;

	/// <summary>
	/// Set by TeamMemberSet and passed to every callback, so the owner can tell the two panels
	/// apart.
	/// </summary>
	TeamType 			m_teamType;				//部隊タイプ

	private int[]		m_msHp;					//MSHP
	/// <summary>
	/// Sum of the MS and pilot costs of every filled slot, recounted from zero on each
	/// TeamMemberSet call; for example an MS of cost 300 with a pilot of cost 100, plus a lone MS
	/// of cost 200, gives 600.
	/// </summary>
	public int TeamCOST{
		get{return m_totalCost;}
	}
	
	/// <summary>
	/// Sums the per-slot values; like the other Team totals it throws NullReferenceException until
	/// TeamMemberSet has allocated the arrays.
	/// </summary>
	public int TeamMSHP{
		get{
			int ret = 0;
			for(int i = 0; i < m_msHp.Length; i++){
				ret += m_msHp[i];
			}
			return ret;
		}
	}
	
	private int[]		m_msAtk;				//MS攻撃
	public int TeamMSATK{
		get{
			int ret = 0;
			for(int i = 0; i < m_msAtk.Length; i++){
				ret += m_msAtk[i];
			}
			return ret;
		}
	}

	private int[]		m_msDef;				//MS守備
	public int TeamMSDEF{
		get{
			int ret = 0;
			for(int i = 0; i < m_msDef.Length; i++){
				ret += m_msDef[i];
			}
			return ret;
		}
	}

	private int[]		m_pilotHp;				//パイロットHP
	public int TeamPILOTHP{
		get{
			int ret = 0;
			for(int i = 0; i < m_pilotHp.Length; i++){
				ret += m_pilotHp[i];
			}
			return ret;
		}
	}	
	
	private int[]		m_pilotAtk;				//パイロット攻撃
	public int TeamPILOTATK{
		get{
			int ret = 0;
			for(int i = 0; i < m_pilotAtk.Length; i++){
				ret += m_pilotAtk[i];
			}
			return ret;
		}
	}
	
	private int[]		m_pilotDef;				//パイロット守備
	public int TeamPILOTDEF{
		get{
			int ret = 0;
			for(int i = 0; i < m_pilotDef.Length; i++){
				ret += m_pilotDef[i];
			}
			return ret;
		}
	}
	
	/// <summary>
	/// Per-slot costs returned by UnitCost and PilotCost; a slot without a matching save entry
	/// keeps 0.
	/// </summary>
	private int[]		m_unitCost;				//コストMS
	private int[]		m_pilotCost;			//コスト
	private int			m_totalCost;				//トータルコスト

	/// <summary>
	/// Bonus added to the shown values in the final label pass; it starts at 0, collects skill
	/// bonuses in TeamMemberSet, and SupportADDSet replaces the whole array.
	/// </summary>
	private int[]		m_addHp;				//追加HP
	public int TeamADDHP{
		get{
			int ret = 0;
			for(int i = 0; i < m_addHp.Length; i++){
				ret += m_addHp[i];
			}
			return ret;
		}
	}
	
	private int[]		m_addAtk;				//追加攻撃
	public int TeamADDATK{
		get{
			int ret = 0;
			for(int i = 0; i < m_addAtk.Length; i++){
				ret += m_addAtk[i];
			}
			return ret;
		}
	}

	private int[]		m_addDef;				//追加守備
	public int TeamADDDEF{
		get{
			int ret = 0;
			for(int i = 0; i < m_addDef.Length; i++){
				ret += m_addDef[i];
			}
			return ret;
		}
	}

	/// <summary>
	/// Collect the skill entries whose effect target is 4; TeamMemberSet fills them but never shows
	/// them, and they are reachable through the _SUP properties.
	/// </summary>
	private int[]		m_addHp_Sup;				//追加HP
	private int[]		m_addAtk_Sup;				//追加攻撃
	private int[]		m_addDef_Sup;				//追加守備

	
	/// <summary>
	/// Filled per slot from m_iconFrame in TeamMemberSet; m_iconButton stays null until then, which
	/// keeps Update idle.
	/// </summary>
	UISprite[] 			m_iconSprite;			//選択枠のスプライト
	UIButton[]			m_iconButton;			//選択枠のボタン
	TweenColor[]		m_iconTw;				//選択枠のTweenColor

	/// <summary>
	/// Main-team save entry per slot, or null for an empty slot or for the support layout; Update
	/// refreshes HP only for a non-null entry.
	/// </summary>
	s_ms_save_data[]	m_teamSave_data;		//要素のＭＳ情報リスト
	/// <summary>
	/// Effect target of the last skill entry processed; it is kept across TeamMemberSet calls and
	/// decides whether the final label pass runs.
	/// </summary>
	int 				m_addTarget;			//加算対象
	public UISprite[]         m_customizeIcon;      //カスタマイズパーツ装備中アイコン

	protected System.Action<int,ChangeType,TeamType>		m_itemButtonCB;		//ボタン用デリゲート
	/// <summary>
	/// Setter only; when the callback is null, the matching tap handlers do nothing.
	/// </summary>
	public System.Action<int,ChangeType,TeamType> ItemButtonCB{set{m_itemButtonCB = value;}}
	
	protected System.Action<int,ChangeType,TeamType>		m_longPressCB;		//プレスイベント用デリゲート
	public System.Action<int,ChangeType,TeamType> LongPressCB{set{m_longPressCB = value;}}

	public int[] MSHP{
		get{return m_msHp;}
	}
	
	public int[] MSATK{
		get{return m_msAtk;}
	}
	
	public int[] MSDEF{
		get{return m_msDef;}
	}
	
	public int[] PILOTHP{
		get{return m_pilotHp;}
	}

	public int[] PILOTATK{
		get{return m_pilotAtk;}
	}

	public int[] PILOTDEF{
		get{return m_pilotDef;}
	}
	
	/// <summary>
	/// Returns and assigns the array itself, so a caller that edits the returned array changes what
	/// the Team totals and later label passes see.
	/// </summary>
	public int[] ADDHP
	{
		get{return m_addHp;}
		set {m_addHp = value;}
	}

	public int[] ADDATK{
		get{return m_addAtk;}
		set {m_addAtk = value;}
	}

	public int[] ADDDEF{
		get{return m_addDef;}
		set {m_addDef = value;}
	}

	public int[] ADDHP_SUP
	{
		get{return m_addHp_Sup;}
		set {m_addHp_Sup = value;}
	}
	
	public int[] ADDATK_SUP{
		get{return m_addAtk_Sup;}
		set {m_addAtk_Sup = value;}
	}
	
	public int[] ADDDEF_SUP{
		get{return m_addDef_Sup;}
		set {m_addDef_Sup = value;}
	}
	public int ADDTarget{
		get{ return m_addTarget;}
	}

	/// <summary>
	/// Binds the six press slots to handlers 1 to 6, and the two support press slots to handlers 1
	/// and 4, so the first MS and first pilot circles of the support panel report slot 0 just like
	/// the main ones.
	/// </summary>
	void Start()
	{
		//メンバーイベント割り当て
		EventDelegate.Set(m_onPressEvent[0].onPress,OnPressEvent1);
		EventDelegate.Set(m_onPressEvent[1].onPress,OnPressEvent2);
		EventDelegate.Set(m_onPressEvent[2].onPress,OnPressEvent3);
		EventDelegate.Set(m_onPressEvent[3].onPress,OnPressEvent4);
		EventDelegate.Set(m_onPressEvent[4].onPress,OnPressEvent5);
		EventDelegate.Set(m_onPressEvent[5].onPress,OnPressEvent6);

		//支援部隊イベント割り当て
		EventDelegate.Set(m_supportEvent[0].onPress,OnPressEvent1);
		EventDelegate.Set(m_supportEvent[1].onPress,OnPressEvent4);
	}
	
	/// <summary>
	/// Does nothing until TeamMemberSet has run; after that it checks all three slots every frame.
	/// </summary>
	void Update(){
		//メンバーが選択されていない際の設定
		if(m_iconButton != null){
			for(int i = 0; i < 3; i++){
				// tweenTarget is the button's own object only when TeamMemberSet found a pilot
				// without an MS. On the first such frame the frame tween becomes a 0.5 second red
				// ping-pong, and the style check stops it from being set up again.
				if(m_iconButton[i] != null && m_iconButton[i].tweenTarget == m_iconButton[i].gameObject 
				   && m_iconTw[i].style != UITweener.Style.PingPong){
					m_iconTw[i].to = m_iconButton[i].defaultColor;
					m_iconTw[i].from = Color.red;
					m_iconTw[i].duration = 0.5f;
					m_iconTw[i].style = UITweener.Style.PingPong;
					m_iconTw[i].enabled = true;
				}
				//現在HPの更新
				if(m_teamSave_data[i] != null){
					// Reads the live HP every frame; for example 300 out of a max_hp of 600 gives
					// a gauge of 0.5 and the text 300/600.
					int hp = StorageData.GetNowMsmHp(m_teamSave_data[i].user_ms_id);
					float hpf = (float)hp/(float)m_teamSave_data[i].max_hp;
					m_hpGauge[i].value = hpf;
					m_hplabel[i].text = hp.ToString() + "/" + m_teamSave_data[i].max_hp.ToString();
				}
			}
		}
	}

	/// <summary>
	/// 各種パラメーターを表示するよ
	/// なおパイロットは配置されていないところは非表示にするよ
	/// </summary>
	/// <param name="teamSave">Team save.</param>
	/// <param name="type">Type.</param>
	/// <param name="msDic">Ms dic.</param>
	/// <param name="piDic">Pi dic.</param>
	public void TeamMemberSet(s_team_save_data teamSave, TeamType type, 
	                          System.Collections.Generic.Dictionary<int,s_ms_base_param>msDic,
	                          System.Collections.Generic.Dictionary<int,s_pilot_base_param>piDic){

		//配置情報と配置ボタン情報を初期化
		m_teamSave_data = new s_ms_save_data[3];
		// Every per-slot array is recreated on each call, so stats from an earlier team are not
		// kept; only m_addTarget and the remapped widget arrays carry over.
		m_msHp = new int[3];
		m_msAtk = new int[3];
		m_msDef = new int[3];
		m_pilotHp = new int[3];
		m_pilotAtk = new int[3];
		m_pilotDef = new int[3];
		m_unitCost = new int[3];
		m_pilotCost = new int[3];

		m_addHp = new int[3];
		m_addAtk = new int[3];
		m_addDef = new int[3];

		m_addHp_Sup = new int[3];
		m_addAtk_Sup = new int[3];
		m_addDef_Sup = new int[3];

		for(int i = 0; i < m_addHp.Length; i++){
			m_addHp[i] = 0;
			m_addAtk[i] = 0;
			m_addDef[i] = 0;

			m_addHp_Sup[i] = 0;
			m_addAtk_Sup[i] = 0;
			m_addDef_Sup[i] = 0;
		}

		// Controls the m_notSet, m_unSelectable and m_iconControllers toggles at the end of the
		// method.
		bool noTeamMember = true;
		
		m_iconButton = new UIButton[3];
		m_iconSprite = new UISprite[3];
		m_iconTw = new TweenColor[3];
		
		m_teamType = type;
		//指定の部隊を選択
		if(type == TeamType.Main){
			m_teamName.text = "出撃チーム";	//部隊欄名(主はチーム名を出撃チームに)
			m_hukidashiObj.height = m_hukidashiYsizeM;
		}
		else{
			// Support layout: element 3 of each widget array replaces element 0, so the loop below
			// writes slot 0 into the index-3 widgets, and press slots 0 and 3 become the two
			// support press events.
			m_iconFrame[0] = m_iconFrame[3];
			
			m_unitIcon[0] = m_unitIcon[3];
			m_pilotIcon[0] = m_pilotIcon[3];
			m_unitNamelabel[0] = m_unitNamelabel[3];
			m_hpGauge[0] = m_hpGauge[3];
			m_hplabel[0] = m_hplabel[3];
			m_hpValue[0] = m_hpValue[3];
			m_atkValue[0] = m_atkValue[3];
			m_defValue[0] = m_defValue[3];
			m_aptitude[0] = m_aptitude[3];
			m_charaskill[0] = m_charaskill[3];

			m_statusName[0] = m_statusName[3];

			//プレスイベント
			m_onPressEvent[0] = m_supportEvent[0];
			m_onPressEvent[3] = m_supportEvent[1];

			m_leaderObj[0].SetActive (false);
			m_leaderObj[1].SetActive (true);

			
			m_teamName.text = "支援チーム";	//支援部隊欄名
			m_hukidashiObj.height = m_hukidashiYsizeS;

		}

		// Reset before the loop adds the cost of each MS and pilot it finds.
		m_totalCost = 0;


		// Per-slot scratch values, reset at the top of each pass; battle_type stays 0 when the
		// slot has no MS, which leaves the pilot attack at 0 below.
		int maxHP,atk,def;
		int nowHP;
		int battle_type;
		//部隊のデータを表示するよ
		for(int unit = 0; unit < 3; unit++){

			//情報をクリア
			m_msHp [unit] = 0;
			m_msAtk [unit] = 0;
			m_msDef [unit] = 0;
			m_pilotHp [unit] = 0;
			m_pilotAtk [unit] = 0;
			m_pilotDef [unit] = 0;

			maxHP = 0;
			atk = 0;
			def = 0;
			nowHP = 0;
			battle_type = 0;

			//共通
			//ウィンドウバク表示の対応
			m_iconTw[unit] = m_iconFrame[unit].GetComponent<TweenColor>();			
			// The UIButton sits on the frame's parent, while the tween and the sprite are on the
			// frame itself.
			m_iconButton[unit] = m_iconFrame[unit].transform.parent.GetComponent<UIButton>();
			m_iconSprite[unit] = m_iconFrame[unit].GetComponent<UISprite>();	
			if(type == TeamType.Main){

				// The id string "0" marks an empty MS position.
				if(teamSave.user_ms_ids[unit] == "0"){
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用不可能
					m_onPressEvent[unit].m_gaugeCreate = false;
					m_unitNamelabel[unit].text = string.Empty;
					m_unitIcon[unit].SetActive(false);
					m_hpValue[unit].text = string.Empty;
					m_atkValue[unit].text = string.Empty;
					m_defValue[unit].text = string.Empty;
					m_hpValue[unit].enabled = false;
					m_atkValue[unit].enabled = false;
					m_defValue[unit].enabled = false;
					// A pilot without an MS makes the button tween its own object, which Update
					// turns into a flashing frame; otherwise the frame goes back to the button's
					// default colour.
					if(teamSave.user_pilot_ids[unit] != "0"){
						//ボタンのTween開始
						m_iconButton[unit].tweenTarget = m_iconButton[unit].gameObject;
						m_iconTw[unit].enabled = true;
					}
					else{
						//ボタンのTween終了
						m_iconButton[unit].tweenTarget = m_iconSprite[unit].gameObject;
						m_iconTw[unit].enabled = false;
						m_iconSprite[unit].color = m_iconButton[unit].defaultColor;

					}
					m_hpGauge[unit].gameObject.SetActive (false);
					m_statusName[unit].gameObject.SetActive (false);
					m_specialEffectUnit[unit].SetActive (false);

					// カスタムパーツ
					m_customizeIcon[unit].gameObject.SetActive(false);
				}
				else{
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用可能
					m_onPressEvent[unit].m_gaugeCreate = true;
					//ボタンのTween終了    
					m_iconButton[unit].tweenTarget = m_iconSprite[unit].gameObject;
					m_iconTw[unit].enabled = false;
					m_iconSprite[unit].color = m_iconButton[unit].defaultColor;
					
					//ユーザーＭＳ情報から
					foreach (s_ms_save_data data in StorageData.m_msSaveDataList) {
						if(data.user_ms_id == teamSave.user_ms_ids[unit]){
							m_teamSave_data[unit] = data;
							m_unitNamelabel[unit].text = msDic[data.ms_mst_id].name;

							//リストからレベルを参照して
							atk = StorageData.GrowthCurveCalculationTotal("atk", data.level ,msDic[data.ms_mst_id])+CustomPartsCommon.getCustomPertsEffect_ATK(data);
							def = StorageData.GrowthCurveCalculationTotal("def", data.level ,msDic[data.ms_mst_id])+CustomPartsCommon.getCustomPertsEffect_DEF(data);
							battle_type = msDic[data.ms_mst_id].battle_type;

							m_atkValue[unit].text = atk.ToString();
							m_defValue[unit].text = def.ToString();

							//保持情報更新
							nowHP = StorageData.GetNowMsmHp(data.user_ms_id);

							// The stored HP is max_hp, not current HP; current HP is used only for
							// the HP gauge.
							m_msHp[unit] = data.max_hp;
							m_msAtk[unit] = atk;
							m_msDef[unit] = def;

							//コスト
							m_unitCost[unit] = msDic[data.ms_mst_id].cost;
							m_totalCost += msDic[data.ms_mst_id].cost;

							//アイコン表示
							AssetBundleTexture.StartLoadMsmThumbnail(data.ms_mst_id,m_unitIcon[unit]);

							// カスタムパーツ
							m_customizeIcon[unit].gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(data));

							m_specialEffectUnit
							[unit].SetActive(StorageData.IsExistEffectivenessData(data.ms_mst_id));

							break;
						}
					}
					
					//表示
					m_unitIcon[unit].SetActive(true);
					m_hpGauge[unit].gameObject.SetActive (true);
					m_statusName[unit].gameObject.SetActive (true);
					m_hpValue[unit].enabled = true;
					m_atkValue[unit].enabled = true;
					m_defValue[unit].enabled = true;
				}
				
				//パイロット情報
				if(teamSave.user_pilot_ids[unit] == "0"){
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用不可能
					m_onPressEvent[unit+3].m_gaugeCreate = false;
					// An MS without a pilot still shows a pilot circle, loaded with the thumbnail
					// for id 100000, and its press event stays usable.
					if(teamSave.user_ms_ids[unit] != "0"){
						m_pilotIcon[unit].SetActive(true);
						AssetBundleTexture.StartLoadPilotThumbnail(100000,m_pilotIcon[unit]);

						//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用可能
						m_onPressEvent[unit+3].m_gaugeCreate = true;
					}
					else{
						m_pilotIcon[unit].SetActive(false);
					}

					m_specialEffectChara[unit].SetActive(false);
				}
				else{
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用可能
					m_onPressEvent[unit+3].m_gaugeCreate = true;

					int pilotAtk = 0;
					
					foreach (s_pilot_save_data data in StorageData.m_pilotSaveDataList) {
						//パラメーター計算(表示上はMSに加算するよ)
						if(data.user_pilot_id == teamSave.user_pilot_ids[unit]){
							//マスターデータから補正値と加成を算出
							switch(battle_type)
							{
							case 1:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_s", data.level, piDic[data.pilot_mst_id]);
								break;
							case 2:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_m", data.level, piDic[data.pilot_mst_id]);
								break;
							case 3:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_l", data.level, piDic[data.pilot_mst_id]);
								break;
							case 4:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_x", data.level, piDic[data.pilot_mst_id]);
								break;										
							}

							// A pilot adds only attack; its HP and defence are stored as 0.
							m_pilotHp[unit] = 0;
							m_pilotAtk[unit] = pilotAtk;
							m_pilotDef[unit] = 0;

							//コスト
							m_pilotCost[unit] = piDic[data.pilot_mst_id].cost;
							m_totalCost += piDic[data.pilot_mst_id].cost;

							//アイコン表示
							AssetBundleTexture.StartLoadPilotThumbnail(data.pilot_mst_id,m_pilotIcon[unit],data);

							m_specialEffectChara[unit].SetActive(StorageData.IsExistEffectivenessData(data.pilot_mst_id,false));

							break;
						}
					}
					//選択MSがいたら加算表示
					if(teamSave.user_ms_ids[unit] != "0"){
						atk += pilotAtk;
						m_atkValue[unit].text = atk.ToString();
					}
					
					//表示
					m_pilotIcon[unit].SetActive(true);
					
				}

				//HP処理
				m_hpGauge[unit].value = (float)nowHP/(float)maxHP;
				m_hplabel[unit].text = nowHP.ToString() + "/" + maxHP.ToString();
				m_aptitude[unit].SetActive (false);

				//キャラスキル情報を取得
				if( StorageData.CheckCharaSkill(teamSave,teamSave.user_pilot_ids[unit]) ){
					//存在しているのでマスターデータ取得
					m_charaskill [unit].SetActive (true);
					StorageData.SkillRisingStatus[] charaSkill = StorageData.CharaSkillRisingStatus (teamSave, teamSave.user_pilot_ids [unit]);
					if(charaSkill != null){
						for (int i = 0; i < charaSkill.Length; i++) {
							//対象が主だったら本データに加算
							m_addTarget = charaSkill [i].m_effect_target;
							// Targets other than 4 go to the main bonuses only for slots that hold
							// an MS, with the attack bonus matching that MS's battle type; target
							// 4 adds every attack variant to the _Sup arrays whatever the slot
							// holds.
							if(m_addTarget != 4){
								if(teamSave.user_ms_ids[i] != "0"){
									s_ms_base_param ms_data =StorageData.GetMasterDataMsm(teamSave.user_ms_ids[i]);
									m_addHp [i] += charaSkill [i].m_rising_Unit_Hp;

									m_addAtk [i] += charaSkill [i].m_rising_Unit_Atk;
									//バトルタイプ別の補正
									switch(ms_data.battle_type)
									{
									case 1:
										m_addAtk [i] += charaSkill [i].m_rising_S_Atk;
										break;
									case 2:
										m_addAtk [i] += charaSkill [i].m_rising_M_Atk;
										break;
									case 3:
										m_addAtk [i] += charaSkill [i].m_rising_L_Atk;
										break;
									case 4:
										m_addAtk [i] += charaSkill [i].m_rising_X_Atk;
										break;
									}
									
									m_addDef [i] += charaSkill [i].m_rising_Unit_Def;
								}

							}
							else{
								m_addHp_Sup [i] += charaSkill [i].m_rising_Unit_Hp;
								
								m_addAtk_Sup [i] += charaSkill [i].m_rising_Unit_Atk;
								//バトルタイプ別の補正
								m_addAtk_Sup [i] += charaSkill [i].m_rising_S_Atk;
								m_addAtk_Sup [i] += charaSkill [i].m_rising_M_Atk;
								m_addAtk_Sup [i] += charaSkill [i].m_rising_L_Atk;
								m_addAtk_Sup [i] += charaSkill [i].m_rising_X_Atk;

								m_addDef_Sup [i] += charaSkill [i].m_rising_Unit_Def;
							}

						}
					}
				}
				else{
					m_charaskill [unit].SetActive (false);
				}
			}
			else{
				//攻撃表示色変更
				m_defValue[unit].enabled = false;
				//共通
				m_statusName[unit].text = "攻撃力補正：";
				
				if(teamSave.support_user_ms_ids[unit] == "0"){
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用不可能
					m_onPressEvent[unit].m_gaugeCreate = false;
					m_unitNamelabel[unit].text = string.Empty;
					m_unitIcon[unit].SetActive(false);
					m_hpValue[unit].text = string.Empty;
					m_atkValue[unit].text = string.Empty;
					m_defValue[unit].text = string.Empty;
					m_hpValue[unit].enabled = false;
					m_atkValue[unit].enabled = false;
					m_defValue[unit].enabled = false;

					if(teamSave.support_user_pilot_ids[unit] != "0"){
						//ボタンのTween開始
						m_iconButton[unit].tweenTarget = m_iconButton[unit].gameObject;
						m_iconTw[unit].enabled = true;
					}
					else{
						//ボタンのTween終了
						m_iconButton[unit].tweenTarget = m_iconSprite[unit].gameObject;
						m_iconTw[unit].enabled = false;
						m_iconSprite[unit].color = m_iconButton[unit].defaultColor;
					}

					m_statusName[unit].gameObject.SetActive (false);

					
				}
				else{
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用可能
					m_onPressEvent[unit].m_gaugeCreate = true;
					
					//ボタンのTween終了
					m_iconButton[unit].tweenTarget = m_iconSprite[unit].gameObject;
					m_iconTw[unit].enabled = false;
					m_iconSprite[unit].color = m_iconButton[unit].defaultColor;
					
					
					//ユーザーＭＳ情報から
					foreach (s_ms_save_data data in StorageData.m_msSaveDataList) {
						if(data.user_ms_id == teamSave.support_user_ms_ids[unit]){
							m_unitNamelabel[unit].text = msDic[data.ms_mst_id].name;
							
							//リストからレベルを参照して
							atk = StorageData.GrowthCurveCalculationTotal("atk", data.level ,msDic[data.ms_mst_id])+CustomPartsCommon.getCustomPertsEffect_ATK(data);
							// Support attack is one fifteenth, rounded down; for example 1000
							// becomes 66.
							atk = Mathf.FloorToInt(atk/15.0f);
							battle_type = msDic[data.ms_mst_id].battle_type;
							m_atkValue[unit].text = atk.ToString();
							
							//保持情報更新
							m_msHp[unit] = 0;
							m_msAtk[unit] = atk;
							m_msDef[unit] = 0;

							//コスト
							m_unitCost[unit] = msDic[data.ms_mst_id].cost;
							m_totalCost += msDic[data.ms_mst_id].cost;

							//アイコン表示
							AssetBundleTexture.StartLoadMsmThumbnail(data.ms_mst_id,m_unitIcon[unit]);
						
							// カスタムパーツ
							m_customizeIcon[unit].gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(data));

							break;
						}
					}

					//非表示
					m_hpValue[unit].text = string.Empty;
					m_defValue[unit].text = string.Empty;
					
					//表示
					m_unitIcon[unit].SetActive(true);
					m_statusName[unit].gameObject.SetActive (true);
					m_atkValue[unit].enabled = true;
				}
				
				//パイロット情報
				if(teamSave.support_user_pilot_ids[unit] == "0"){
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用不可能
					m_onPressEvent[unit+3].m_gaugeCreate = false;

					if(teamSave.support_user_ms_ids[unit] != "0"){
						m_pilotIcon[unit].SetActive(true);
						AssetBundleTexture.StartLoadPilotThumbnail(100000,m_pilotIcon[unit]);
					}
					else{
						m_pilotIcon[unit].SetActive(false);
					}
				}
				else{
					//ﾌﾟﾚｽｲﾍﾞﾝﾄ利用可能
					m_onPressEvent[unit+3].m_gaugeCreate = true;
					int pilotAtk = 0;
					
					foreach (s_pilot_save_data data in StorageData.m_pilotSaveDataList) {
						//パラメーター計算(表示上はMSに加算するよ)
						if(data.user_pilot_id == teamSave.support_user_pilot_ids[unit]){
							//マスターデータから補正値と加成を算出
							switch(battle_type)
							{
							case 1:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_s", data.level, piDic[data.pilot_mst_id]);
								break;
							case 2:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_m", data.level, piDic[data.pilot_mst_id]);
								break;
							case 3:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_l", data.level, piDic[data.pilot_mst_id]);
								break;
							case 4:
								pilotAtk = StorageData.GrowthCurveCalculationTotal("atk_x", data.level, piDic[data.pilot_mst_id]);
								break;										
							}
							
							//コスト
							m_pilotCost[unit] = piDic[data.pilot_mst_id].cost;
							m_totalCost += piDic[data.pilot_mst_id].cost;

							//アイコン表示
							AssetBundleTexture.StartLoadPilotThumbnail(data.pilot_mst_id,m_pilotIcon[unit],data);
							break;
						}
					}
					
					m_pilotHp[unit] = 0;
					// Pilot attack is also cut to one fifteenth after the search; for example 500
					// becomes 33, so an MS at 66 shows 99.
					m_pilotAtk[unit] = Mathf.FloorToInt(pilotAtk/15.0f);
					m_pilotDef[unit] = 0;
					//選択MSがいたら加算表示
					if(teamSave.support_user_ms_ids[unit] != "0"){
						atk += m_pilotAtk[unit];
						m_atkValue[unit].text = atk.ToString();
					}
					
					//表示
					m_pilotIcon[unit].SetActive(true);
					
				}


				// Support slots never show an HP gauge and never set m_teamSave_data, so Update
				// does not refresh them.
				m_hpGauge[unit].gameObject.SetActive (false);
				m_aptitude[unit].SetActive (false);

			}
		}

		//参照加算されていなかったら
		if(m_addTarget != 4){
			for(int i = 0; i < m_addHp.Length; i++){
				m_hpValue[i].text = (m_msHp[i]+m_pilotHp[i]+m_addHp[i]).ToString();
				m_atkValue[i].text = (m_msAtk[i]+m_pilotAtk[i]+m_addAtk[i]).ToString();
				m_defValue[i].text = (m_msDef[i]+m_pilotDef[i]+m_addDef[i]).ToString();
			}
		}

		//選択不可能オブジェクトの非表示表示切り替え
		foreach(GameObject obj in m_notSet){
			obj.SetActive(noTeamMember);
		}
		foreach(GameObject obj in m_unSelectable){
			obj.SetActive(!noTeamMember);
		}
		
		//ボタン系のアイコンコントローラーを制御する
		foreach(UIButtonControllerScript control in m_iconControllers){
			if (noTeamMember)
			{
				control.isEnabled = true;
				control.suspend = false;
			}
			else
			{		
				control.suspend = true;
				control.isEnabled = false;	
			}
		 }

	}
	/// <summary>
	/// Tap handlers for the three MS slots and the three pilot slots: each reports its fixed slot
	/// index and change type together with the current team type.
	/// </summary>
	public void OnUnit1Button(){
		if(m_itemButtonCB != null){
			m_itemButtonCB.Invoke(0,ChangeType.MS,m_teamType);
		}
	}
	
	public void OnUnit2Button(){
		if(m_itemButtonCB != null){
			m_itemButtonCB.Invoke(1,ChangeType.MS,m_teamType);
		}
	}

	public void OnUnit3Button(){
		if(m_itemButtonCB != null){
			m_itemButtonCB.Invoke(2,ChangeType.MS,m_teamType);
		}
	}

	public void OnPilot1Button(){
		if(m_itemButtonCB != null){
			m_itemButtonCB.Invoke(0,ChangeType.Pilot,m_teamType);
		}
	}
	
	public void OnPilot2Button(){
		if(m_itemButtonCB != null){
			m_itemButtonCB.Invoke(1,ChangeType.Pilot,m_teamType);
		}
	}
	
	public void OnPilot3Button(){
		if(m_itemButtonCB != null){
			m_itemButtonCB.Invoke(2,ChangeType.Pilot,m_teamType);
		}
	}

	//ユニット１円Pressイベント
	public void OnPressEvent1(){
		if(m_longPressCB != null){
			m_longPressCB.Invoke(0,ChangeType.MS,m_teamType);
		}
	}
	public void OnPressEvent2(){
		if(m_longPressCB != null){
			m_longPressCB.Invoke(1,ChangeType.MS,m_teamType);
		}
	}
	public void OnPressEvent3(){
		if(m_longPressCB != null){
			m_longPressCB.Invoke(2,ChangeType.MS,m_teamType);
		}
	}
	public void OnPressEvent4(){
		if(m_longPressCB != null && m_onPressEvent[3].m_gaugeCreate){
			m_longPressCB.Invoke(0,ChangeType.Pilot,m_teamType);
		}
	}
	public void OnPressEvent5(){
		if(m_longPressCB != null && m_onPressEvent[4].m_gaugeCreate){
			m_longPressCB.Invoke(1,ChangeType.Pilot,m_teamType);
		}
	}
	public void OnPressEvent6(){
		if(m_longPressCB != null && m_onPressEvent[5].m_gaugeCreate){
			m_longPressCB.Invoke(2,ChangeType.Pilot,m_teamType);
		}
	}

	/// <summary>
	/// 吹き出しを表示
	/// </summary>
	public void ParamWindowPress1()
	{
		Vector3 pos = m_hukidashiObj.transform.localPosition;
		pos.y = m_hukidashiYPos[0];

		string correction = CorrectionValueText(m_teamType,m_pilotHp[0]+m_addHp[0],m_pilotAtk[0]+m_addAtk[0],m_pilotDef[0]+m_addDef[0]);
		
		if(m_teamType == TeamType.Main)
		{
			m_basiclabel.text = m_msHp[0] + "\n" + m_msAtk[0] + "\n" + m_msDef[0];
			m_correctionlabel.text = correction;
		}
		else{
			m_basiclabel.text = m_msAtk[0].ToString();
			m_correctionlabel.text = correction;
			pos.y -= (m_hukidashiYsizeM - m_hukidashiYsizeS); //加算分引く
			//トゲ位置
			Vector3 togepos = m_hukidashitoge.transform.localPosition;
			togepos.y = m_hukidashiYsizeM - m_hukidashiYsizeS - 157+4;
			m_hukidashitoge.transform.localPosition = togepos;
			
			
		}

		m_hukidashiObj.transform.localPosition = pos;
		m_hukidashiObj.gameObject.SetActive(true);
	}
	/// <summary>
	/// 吹き出しを非表示にする
	/// </summary>
	public void ParamWindowRelease1()
	{
		m_hukidashiObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// 吹き出し表示
	/// </summary>
	public void ParamWindowPress2()
	{
		Vector3 pos = m_hukidashiObj.transform.localPosition;
		pos.y = m_hukidashiYPos[1];

		string correction = CorrectionValueText(m_teamType,m_pilotHp[1]+m_addHp[1],m_pilotAtk[1]+m_addAtk[1],m_pilotDef[1]+m_addDef[1]);

		if(m_teamType == TeamType.Main)
		{
			m_basiclabel.text = m_msHp[1] + "\n" + m_msAtk[1] + "\n" + m_msDef[1];
			m_correctionlabel.text = correction;
		}
		else{
			m_basiclabel.text = m_msAtk[1].ToString();
			m_correctionlabel.text = correction;
			pos.y -= (m_hukidashiYsizeM - m_hukidashiYsizeS); //加算分引く

			//トゲ位置
			Vector3 togepos = m_hukidashitoge.transform.localPosition;
			togepos.y = m_hukidashiYsizeM - m_hukidashiYsizeS - 157+4;
			m_hukidashitoge.transform.localPosition = togepos;
			

		}
		m_hukidashiObj.transform.localPosition = pos;
		m_hukidashiObj.gameObject.SetActive(true);
	}
	/// <summary>
	/// 吹き出しを非表示にする
	/// </summary>
	public void ParamWindowRelease2()
	{
		m_hukidashiObj.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 吹き出し表示
	/// </summary>
	public void ParamWindowPress3()
	{
		Vector3 pos = m_hukidashiObj.transform.localPosition;
		pos.y = m_hukidashiYPos[2];

		string correction = CorrectionValueText(m_teamType,m_pilotHp[2]+m_addHp[2],m_pilotAtk[2]+m_addAtk[2],m_pilotDef[2]+m_addDef[2]);

		if(m_teamType == TeamType.Main)
		{
			m_basiclabel.text = m_msHp[2] + "\n" + m_msAtk[2] + "\n" + m_msDef[2];
			m_correctionlabel.text = correction;
		}
		else{
			m_basiclabel.text = m_msAtk[2].ToString();
			m_correctionlabel.text = correction;
			pos.y -= (m_hukidashiYsizeM - m_hukidashiYsizeS); //加算分引く
			//トゲ位置
			Vector3 togepos = m_hukidashitoge.transform.localPosition;
			togepos.y = m_hukidashiYsizeM - m_hukidashiYsizeS - 157+4;
			m_hukidashitoge.transform.localPosition = togepos;
			

		}
		m_hukidashiObj.transform.localPosition = pos;
		m_hukidashiObj.gameObject.SetActive(true);
	}
	/// <summary>
	/// 吹き出しを非表示にする
	/// </summary>
	public void ParamWindowRelease3()
	{
		m_hukidashiObj.gameObject.SetActive(false);
	}


	/// <summary>
	/// 加算値の表示テキスト
	/// </summary>
	/// <returns>The value text.</returns>
	/// <param name="type">Type.</param>
	/// <param name="value1">Value1.</param>
	/// <param name="value2">Value2.</param>
	/// <param name="value3">Value3.</param>
	string CorrectionValueText(TeamType type, int value1,int value2,int value3)
	{
		string[] plus = new string[3];

		if(value1 >= 0){
			plus[0] = "+";
		}
		else{
			plus[0] = string.Empty;
		}
		if(value2 >= 0){
			plus[1] = "+";
		}
		else{
			plus[1] = string.Empty;
		}
		if(value3 >= 0){
			plus[2] = "+";
		}
		else{
			plus[2] = string.Empty;
		}

		string tempret = string.Empty;
		if(type == TeamType.Main){			
			tempret = "(" + plus[0] + value1 + ")"
				+"\n"+ "(" + plus[1] + value2 + ")"
				+"\n"+ "(" + plus[2] + value3 + ")";
		}
		else{			
			tempret = "(" + plus[1] + value2 + ")";
		}
		return tempret;
	}

	/// <summary>
	/// MSコストの取得
	/// </summary>
	/// <returns>The cost.</returns>
	/// <param name="id">Identifier.</param>
	public int UnitCost(int id){

		return m_unitCost [id];

	}


	/// <summary>
	/// パイロットコストの取得
	/// </summary>
	/// <returns>The cost.</returns>
	/// <param name="id">Identifier.</param>
	public int PilotCost(int id){
		
		return  m_pilotCost [id];

	}

	//TweenPosition
	/// <summary>
	/// tweenPositionのスタート
	/// </summary>
	/// <param name="movePos">Move position.</param>
	/// <param name="eveDelegate">Eve delegate.</param>
	public void TweenPositionStart(Vector3 movePos, EventDelegate eveDelegate)
	{
		m_twPos.from = gameObject.transform.localPosition;
		m_twPos.to = movePos;

	    m_twPos.enabled = true;

		m_twPos.ResetToBeginning();
		if(eveDelegate != null){
			m_twPos.onFinished.Add(eveDelegate);
		}

	}

	/// <summary>
	/// 指定デリゲート削除
	/// </summary>
	/// <param name="eveDelegate">Eve delegate.</param>
	public void TweenPositionDelegateRemove(EventDelegate eveDelegate)
	{
		m_twPos.RemoveOnFinished(eveDelegate);
	}

	/// <summary>
	/// 支援加算表示の更新
	/// </summary>
	/// <param name="hp">Hp.</param>
	/// <param name="atk">Atk.</param>
	/// <param name="def">Def.</param>
	public void SupportADDSet(int[] hp,int[] atk,int[] def){

		m_addHp = hp;
		m_addAtk = atk;
		m_addDef = def;

		for(int i = 0; i < m_addHp.Length; i++){
			m_hpValue[i].text = (m_msHp[i]+m_pilotHp[i]+m_addHp[i]).ToString();
			m_atkValue[i].text = (m_msAtk[i]+m_pilotAtk[i]+m_addAtk[i]).ToString();
			m_defValue[i].text = (m_msDef[i]+m_pilotDef[i]+m_addDef[i]).ToString();
		}

	}

}
