/*
 * Drives the enhancement confirmation screen for one base unit or pilot. Other screens first fill
 * the shared static state: a base setter, then the material add, update and remove calls.
 * m_selectType must already say which kind of base is set. Start then builds the title board, the
 * info panel and a grid of material icons, and sums exp, funds and HP recovery from the material
 * list. Icon taps and the back button push a list scene, and the easy button picks materials
 * automatically and reloads this scene. EnhanceButton checks gold, walks a chain of warning
 * dialogs and sends the request; the response handlers update stored data, delete spent materials,
 * clear the list and push the result scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnhanceConf : MonoBehaviour
{
	// 管理情報

	public class MaterialState
	{
		/// <summary>
		/// Each entry fills only the save-data field that matches m_mateType; the other fields are
		/// never read for it. m_partUseNum is the piece count and only matters for Parts and
		/// EnhanceParts entries.
		/// </summary>
		public SelectListTypeB.SelectType	m_mateType;
		public GssSiteSystem.GameConnectProt.s_ms_save_data		m_msData;
		public GssSiteSystem.GameConnectProt.s_pilot_save_data	m_pilotData;
		public GssSiteSystem.GameConnectProt.s_part_save_data	m_partData;
		public GssSiteSystem.GameConnectProt.s_buildup_part_save_data	m_buildPartData;
		public int					m_partUseNum;

		/// <summary>
		/// Entries of different types never match. Units and pilots match by per-user id, so two
		/// owned copies of the same unit stay separate. Parts match by master id, so every piece of
		/// one part type collapses into a single entry whose count is m_partUseNum. Any other type
		/// returns false.
		/// </summary>
		public bool Compare(ref MaterialState mat)
		{
			if( mat.m_mateType != this.m_mateType ) return false;
			switch( this.m_mateType )
			{
			case SelectListTypeB.SelectType.Unit:
				if( this.m_msData.user_ms_id == mat.m_msData.user_ms_id ) return true;
				break;
			case SelectListTypeB.SelectType.Pilot:
				if( this.m_pilotData.user_pilot_id == mat.m_pilotData.user_pilot_id ) return true;
				break;
			case SelectListTypeB.SelectType.Parts:
				if( this.m_partData.part_mst_id == mat.m_partData.part_mst_id ) return true;
				break;
			case SelectListTypeB.SelectType.EnhanceParts:
				if( this.m_buildPartData.part_mst_id == mat.m_buildPartData.part_mst_id ) return true;
				break;
			}
			return false;
		}
	}

	/// <summary>
	/// Static, so it must be set before the scene loads. Start, EasySetting and EnhanceSend each
	/// branch on it to choose the unit or pilot path.
	/// </summary>
	public static SelectType m_selectType;
	public enum SelectType
	{
		Unit,
		Pilot
	};

	/// <summary>
	/// Only one base is live at a time: SetBaseUnit and SetBasePilot each null the other field.
	/// </summary>
	private static GssSiteSystem.GameConnectProt.s_ms_save_data		m_baseMsData;
	public static GssSiteSystem.GameConnectProt.s_ms_save_data BaseMSData
	{
		get { return m_baseMsData; }
	}
	private static GssSiteSystem.GameConnectProt.s_pilot_save_data	m_basepilotData;
	public static GssSiteSystem.GameConnectProt.s_pilot_save_data BasePilotData
	{
		get { return m_basepilotData; }
	}
	/// <summary>
	/// Static, so the selection survives this scene being destroyed and reloaded, and the material
	/// list screen edits it through the static methods below. Start draws and totals only the first
	/// m_iconNum entries.
	/// </summary>
	private static List<MaterialState>	m_materials;
	public static List<MaterialState> Materials
	{
		get { return m_materials; }
	}


	/// <summary>
	/// Only the panel that matches m_selectType is created, so the other one stays null.
	/// </summary>
	private UnitInfo					m_unitInfo;
	private PilotInfo					m_pilotInfo;
	private TitleBoard					m_titleBoardScript;
	
	public	GameObject					m_titleBoardPrefab;
	public	Transform					m_topRoot;
	public	Transform					m_iconRoot;
	public	GameObject					m_unitInfoRoot;
	public	GameObject					m_unitInfoPrefab;
	public	GameObject					m_pilotInfoPrefab;
	public	GameObject					m_iconItemPrefab;
	/// <summary>
	/// Local position of the title board under m_topRoot.
	/// </summary>
	public	Vector3						m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f );

	/// <summary>
	/// Number of icon slots built by Start, laid out five to a row. Materials past this count get
	/// no slot and are not added into the totals.
	/// </summary>
	public	int							m_iconNum = 10;
	UnitIconListItem[]					m_iconListItem;

	public	UILabel						m_foundValue;
	/// <summary>
	/// Funds cost summed in Start. EnhanceButton compares it with the player's gold and EnhanceSend
	/// sends it as the request's gold.
	/// </summary>
	private int							m_totalfound;

	/// <summary>
	/// Exp summed from every shown material. It is sent as the request's exp and only displayed
	/// when it is above zero.
	/// </summary>
	private int							m_totalExp;

	/// <summary>
	/// Level of the base, set in Start before the icon loop because each material's fund cost is
	/// computed from it.
	/// </summary>
	private int							m_baseLv;

	public	UIButton					m_enhanceButton;
	public	UIButtonControllerScript	m_enhanceButtonCont;
	public	UISprite					m_enhanceButtonEF;
	public	UISprite					m_enhanceButtonText;
	public	SpriteAnimationExpand		m_enhanceButtonAnime;

	/// <summary>
	/// Start resets this to false and sets it again only when the base can still be limit broken.
	/// It gates every percent and limit-break count in the icon loop.
	/// </summary>
	private	bool						m_limitBreakFlag = true;
	/// <summary>
	/// Set by EnhanceButton and read later inside the dialog OK callbacks, so the values must not
	/// change between the button press and the dialog closing.
	/// </summary>
	private	bool						m_limitEnhanceFlag;
	private	bool						m_customizeFlag;

	/// <summary>
	/// Sum of recovery times piece count over the part materials. The unit path shows it with
	/// SetGainHP and passes it to EnhanceResults.
	/// </summary>
	private int							m_recHPValue = 0;

	/// <summary>
	/// Screen numbers passed to m_tickerUpdate, one for each kind of base.
	/// </summary>
	public	int							m_enhanceConf_Unit = 4005;
	public	int							m_enhanceConf_Pilot = 4011;
	public TickerUpdate m_tickerUpdate;

	/// <summary>
	/// Ids of units and pilots placed in any team. InitTeamIdsList fills them at the end of Start,
	/// and EasySetting reads them to skip team members.
	/// </summary>
	private List<string> m_teamMsIdsList = new List<string>();
	private List<string> m_teamCharaIdsList = new List<string>();

	/// <summary>
	/// Order matters: the base panel and m_baseLv come first, then the icon loop that sums the
	/// totals, then the gain display and the button state. The team lists are built last, so they
	/// are ready before any easy-button tap.
	/// </summary>
	void Start()
	{
		//タイトルボード
		GameObject titleBoardObj = GameObject.Instantiate(m_titleBoardPrefab) as GameObject;
		titleBoardObj.transform.parent = m_topRoot;
		titleBoardObj.transform.localPosition = m_titleBoardPos;
		titleBoardObj.transform.localScale = Vector3.one;
		this.m_titleBoardScript = titleBoardObj.GetComponent<TitleBoard>();
		this.m_titleBoardScript.SetButtonType( TitleBoard.ButtonType.NoItem, string.Empty );

		// nonselMaxRare counts how many limit breaks the materials would add. rareExists records
		// that at least one partial-percent material is present; all such materials together add
		// one break, not one each.
		int nonselMaxRare = 0;
		bool rareExists = false;
		this.m_limitBreakFlag = false;

		switch( m_selectType )
		{
		case SelectType.Unit:
			{
				//タイトル
				this.m_titleBoardScript.SetTitle("強化ユニット", new EventDelegate.Callback(this.OnBackButton));

				//ユニット
				GameObject unitInfoObj = GameObject.Instantiate(m_unitInfoPrefab) as GameObject;
				unitInfoObj.transform.parent = this.m_unitInfoRoot.transform;
				unitInfoObj.transform.localPosition = new Vector3(0.0f,-20.0f,0.0f);
				unitInfoObj.transform.localScale = Vector3.one;
				this.m_unitInfo = unitInfoObj.GetComponent<UnitInfo>();
				// Turns off the ticker on the instantiated panel; the screen's own m_tickerUpdate
				// is used instead.
				this.m_unitInfo.GetComponent<TickerUpdate>().enabled = false;
				this.m_tickerUpdate.SetScreenNumber(m_enhanceConf_Unit);
				this.m_unitInfo.EnableSpSkill( false );
				this.m_unitInfo.SettingBoxCollider( new Vector3(0.0f, 67.0f, 0.0f), new Vector3(680.0f, 600.0f, 1.0f) );
				this.m_unitInfo.SetParameter( m_baseMsData, false, null );
				// The limit check below compares the master's level[1], the top cap, with the
				// base's level_cap. With level[1]=90 and level_cap=70, limit breaking is still
				// possible.
				this.m_baseLv = m_baseMsData.level;

				// モビルスーツが限界突破可能か
				if( StorageData.m_msBaseParamDict[ BaseMSData.ms_mst_id ].level[ 1 ] > BaseMSData.level_cap )
				{
					this.m_limitBreakFlag = true;
				}
			}
			break;
		case SelectType.Pilot:
			{
				//タイトル
				this.m_titleBoardScript.SetTitle("強化キャラ", new EventDelegate.Callback(this.OnBackButton));

				//パイロット
				GameObject pilotInfoObj = GameObject.Instantiate(m_pilotInfoPrefab) as GameObject;
				pilotInfoObj.transform.parent = this.m_unitInfoRoot.transform;
				pilotInfoObj.transform.localPosition = new Vector3(0.0f,-20.0f,0.0f);
				pilotInfoObj.transform.localScale = Vector3.one;
				this.m_pilotInfo = pilotInfoObj.GetComponent<PilotInfo>();
				this.m_pilotInfo.EnableSense( false ) ;
				this.m_pilotInfo.EnableSpSkill( false );
				this.m_pilotInfo.GetComponent<TickerUpdate>().enabled = false;
				this.m_tickerUpdate.SetScreenNumber(m_enhanceConf_Pilot);
				this.m_pilotInfo.SettingBoxCollider( new Vector3(0.0f, 67.0f, 0.0f), new Vector3(680.0f, 600.0f, 1.0f) );
				this.m_pilotInfo.SetParameter( m_basepilotData );
				// Same limit-break rule as for units, using the pilot master.
				this.m_baseLv = m_basepilotData.level;

				// パイロットが限界突破可能か
				if( StorageData.m_pilotBaseParamDict[ BasePilotData.pilot_mst_id ].level[ 1 ] > BasePilotData.level_cap )
				{
					this.m_limitBreakFlag = true;
				}
			}
			break;
		}

		//素材アイコンを生成
		this.m_iconListItem = new UnitIconListItem[m_iconNum];
		// row is the column within the current line; after five icons it wraps to a new line.
		int i,line,row;
		line = row = 0;
		this.m_totalExp = 0;
		this.m_totalfound = 0;
		this.m_recHPValue = 0;
		for( i=0; i<m_iconNum; ++i )
		{
			//アイコン生成
			GameObject iconObj = GameObject.Instantiate( m_iconItemPrefab ) as GameObject;
			iconObj.transform.parent = m_iconRoot;
			iconObj.transform.localScale = Vector3.one;
			iconObj.transform.localRotation = Quaternion.Euler( new Vector3(0.0f,0.0f,0.0f) );
			// Grid spacing is 105 across and 96 down. For i=6, row=1 and line=1, which gives
			// (-106, -169).
			iconObj.transform.localPosition = new Vector3( row*105-211,line*-96-73,0.0f);
			m_iconListItem[i] = iconObj.GetComponent<UnitIconListItem>();
			//個別ナンバー
			m_iconListItem[i].uniqID = i;

			// Slots past the material count show an empty silhouette labelled with its 1-based
			// slot number.
			if( i >= m_materials.Count )
			{
				//素材がセットされてない場合シルエットを入れる
				m_iconListItem[i].ChangeEMPTYIcon( i+1 );
			}
			else
			{
				//アイコンを入れていく
				bool	lockFlag = false;
				// A fixed placeholder texture is passed to SetIcon; the real picture comes from
				// LoadThumbnail after the info is set.
				Texture tex = Resources.Load("UnitIconTexture/icn_MSM000004") as Texture;
				var infoList = new List<string>();
				bool	customize = false;
				switch( m_materials[i].m_mateType )
				{
				case SelectListTypeB.SelectType.Unit:
					if( m_materials[i].m_msData.lock_flag == 1 )
					{
						//ロックされている
						lockFlag = true;
					}
					// Unit icons pass whether the material has custom parts equipped; the other
					// kinds pass false.
					m_iconListItem[i].SetIcon( tex, false, true, lockFlag ,CustomPartsCommon.isCustomPertsEquipment(m_materials[i].m_msData));
					infoList.Add("Lv."+m_materials[i].m_msData.level);
					if( m_limitBreakFlag )
					{
						// Only a material with the same master as the base adds limit-break
						// progress. Its rate is level_break_rate scaled by 0.01 and is shown as a
						// percent. Below 100, the first such material adds one to nonselMaxRare
						// and later ones add nothing. At 100 or more, each material adds one.
						if( StorageData.m_msBaseParamDict[ BaseMSData.ms_mst_id ].ms_mst_id == StorageData.m_msBaseParamDict[ m_materials[i].m_msData.ms_mst_id ].ms_mst_id )
						{// 同一のモビルスーツ
							float val = (float)StorageData.m_rarityBaseParamDict[ (int)StorageData.m_msBaseParamDict[ m_materials[i].m_msData.ms_mst_id ].rarity ].level_break_rate*0.01f;
							infoList.Add( val+"%");
							if( val < 100.0f )
							{
								// %が上昇する
								if( rareExists == false )
								{
									rareExists = true;
									nonselMaxRare ++;
								}
							}
							else if( val >= 100.0f )
							{
								// +1される
								nonselMaxRare ++;
							}
							customize = true;
						}
					}
					m_iconListItem[i].SetInfo(infoList.ToArray(), customize, false);
					m_iconListItem[i].LoadThumbnail(m_materials[i].m_msData.ms_mst_id, UnitIconListItem.IconType.Unit, null);
					m_iconListItem[i].SetLimitBreakNum( StorageData.GetLevelBreakNum( StorageData.m_msBaseParamDict[ m_materials[i].m_msData.ms_mst_id ], m_materials[i].m_msData ) );
					// Every unit material costs the funds for one item at the base level. Its exp
					// comes from the material's master type, its own level and its rarity.
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, 1);
					m_totalExp += StorageData.EnhanceExp(StorageData.GetMasterDataMsm(m_materials[i].m_msData.user_ms_id).material_type, m_materials[i].m_msData.level, StorageData.GetMasterDataMsm(m_materials[i].m_msData.user_ms_id).rarity);
					break;
				case SelectListTypeB.SelectType.Pilot:
					if( m_materials[i].m_pilotData.lock_flag == 1 )
					{
						//ロックされている
						lockFlag = true;
					}
					m_iconListItem[i].SetIcon( tex, false, true, lockFlag ,false);
					infoList.Add("Lv."+m_materials[i].m_pilotData.level);
					if( m_limitBreakFlag )
					{
						// Same-master pilots follow the same percent rule as units.
						if( StorageData.m_pilotBaseParamDict[ BasePilotData.pilot_mst_id ].pilot_mst_id == StorageData.m_pilotBaseParamDict[ m_materials[i].m_pilotData.pilot_mst_id ].pilot_mst_id )
						{// 同一のパイロット
							float val = (float)StorageData.m_rarityBaseParamDict[ (int)StorageData.m_pilotBaseParamDict[ m_materials[i].m_pilotData.pilot_mst_id ].rarity ].level_break_rate*0.01f;
							infoList.Add( val+"%");
							if( val < 100.0f )
							{
								// %が上昇する
								if( rareExists == false )
								{
									rareExists = true;
									nonselMaxRare ++;
								}
							}
							else if( val >= 100.0f )
							{
								// +1される
								nonselMaxRare ++;
							}
							customize = true;
						}
						else if( StorageData.m_skillBaseParamDict.ContainsKey( StorageData.m_pilotBaseParamDict[ m_materials[i].m_pilotData.pilot_mst_id ].skill_id[ 0 ] ) )
						{
							switch( StorageData.m_skillBaseParamDict[ StorageData.m_pilotBaseParamDict[ m_materials[i].m_pilotData.pilot_mst_id ].skill_id[ 0 ] ].skill_id )
							{
							case 5186:// 初代Device
								{
									int val = 5;
									infoList.Add( val+"%");
									if( rareExists == false )
									{
										nonselMaxRare ++;
										rareExists = true;
									}
									customize = true;
								}
								break;
							case 5187:// 2人目Device
								{
									int val = 10;
									infoList.Add( val+"%");
									if( rareExists == false )
									{
										nonselMaxRare ++;
										rareExists = true;
									}
									customize = true;
								}
								break;
							case 5188:// 3人目Device
								{
									int val = 15;
									infoList.Add( val+"%");
									if( rareExists == false )
									{
										nonselMaxRare ++;
										rareExists = true;
									}
									customize = true;
								}
								break;
							case 5189:// 4人目Device
								{
									int val = 20;
									infoList.Add( val+"%");
									if( rareExists == false )
									{
										nonselMaxRare ++;
										rareExists = true;
									}
									customize = true;
								}
								break;
							case 5190:// 5人目Device
								{
									int val = 25;
									infoList.Add( val+"%");
									if( rareExists == false )
									{
										nonselMaxRare ++;
										rareExists = true;
									}
									customize = true;
								}
								break;
							}
						}
					}
					// customize records whether a percent line was added, and is passed to
					// SetInfo.
					m_iconListItem[i].SetInfo(infoList.ToArray(), customize, false);
					m_iconListItem[i].LoadThumbnail(m_materials[i].m_pilotData.pilot_mst_id, UnitIconListItem.IconType.Pilot, m_materials[i].m_pilotData);
					m_iconListItem[i].SetLimitBreakNum( StorageData.GetLevelBreakNum( StorageData.m_pilotBaseParamDict[ m_materials[i].m_pilotData.pilot_mst_id ], m_materials[i].m_pilotData ) );
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, 1);
					m_totalExp += StorageData.EnhanceExp(StorageData.GetMasterDataPilot(m_materials[i].m_pilotData.user_pilot_id).material_type, m_materials[i].m_pilotData.level, StorageData.GetMasterDataPilot(m_materials[i].m_pilotData.user_pilot_id).rarity);
					break;
				// Parts show their piece count. When the part's effect type is REC_HP_EQUAL, its
				// effect volume is shown as a percent. A volume of 100 or more adds the whole
				// piece count to nonselMaxRare, so three pieces add three.
				case SelectListTypeB.SelectType.Parts:
					if(  m_materials[i].m_partData.lock_flag == (int)ParameterBase.LOCK_FLAG.LOCK )
					{
						lockFlag = true;
					}
					m_iconListItem[i].SetIcon( tex, false, true, lockFlag, false );
					infoList.Add("×"+m_materials[i].m_partUseNum);
					if( m_limitBreakFlag )
					{
						if( StorageData.m_partBaseParamDict[ m_materials[i].m_partData.part_mst_id ].item_effect_type == (int)StorageData.ItemEffectType.REC_HP_EQUAL )
						{
							infoList.Add( StorageData.m_partBaseParamDict[ m_materials[i].m_partData.part_mst_id ].item_effect_volume+"%");
							if( StorageData.m_partBaseParamDict[ m_materials[i].m_partData.part_mst_id ].item_effect_volume < 100 )
							{
								// %が上昇する
								if( rareExists == false )
								{
									rareExists = true;
									nonselMaxRare ++;
								}
							}
							else if( StorageData.m_partBaseParamDict[ m_materials[i].m_partData.part_mst_id ].item_effect_volume >= 100)
							{
								// +1される
								nonselMaxRare += m_materials[i].m_partUseNum;
							}
							customize = true;
						}
					}
					m_iconListItem[i].SetInfo(infoList.ToArray(), customize, false);
					m_iconListItem[i].LoadThumbnail(m_materials[i].m_partData.part_mst_id ,UnitIconListItem.IconType.Part, null);
					// Funds, exp and HP recovery all scale with the piece count. With 200 exp per
					// piece and 3 pieces, 600 exp is added.
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, m_materials[i].m_partUseNum);
					{
						int val = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[m_materials[i].m_partData.part_mst_id].material_type, 1, StorageData.m_partBaseParamDict[m_materials[i].m_partData.part_mst_id].rarity);
						m_totalExp += val * m_materials[i].m_partUseNum;
					}
					{// 従来の回復計算
						// Recovery is summed for every part type, whether or not it carries an
						// effect.
						int recHp = StorageData.m_partBaseParamDict[m_materials[i].m_partData.part_mst_id].recovery;
						m_recHPValue += recHp * m_materials[i].m_partUseNum;
					}
					break;
				// Build-up parts work exactly like Parts but read m_buildPartData; both look up
				// the same part master dictionary.
				case SelectListTypeB.SelectType.EnhanceParts:
					if(  m_materials[i].m_buildPartData.lock_flag == (int)ParameterBase.LOCK_FLAG.LOCK )
					{
						lockFlag = true;
					}
					m_iconListItem[i].SetIcon( tex, false, true, lockFlag, false );
					infoList.Add("×"+m_materials[i].m_partUseNum);
					if( m_limitBreakFlag )
					{
						if( StorageData.m_partBaseParamDict[ m_materials[i].m_buildPartData.part_mst_id ].item_effect_type == (int)StorageData.ItemEffectType.REC_HP_EQUAL )
						{
							infoList.Add( StorageData.m_partBaseParamDict[ m_materials[i].m_buildPartData.part_mst_id ].item_effect_volume+"%");
							if( StorageData.m_partBaseParamDict[ m_materials[i].m_buildPartData.part_mst_id ].item_effect_volume < 100 )
							{
								// %が上昇する
								if( rareExists == false )
								{
									rareExists = true;
									nonselMaxRare ++;
								}
							}
							else if( StorageData.m_partBaseParamDict[ m_materials[i].m_buildPartData.part_mst_id ].item_effect_volume >= 100)
							{
								// +1される
								nonselMaxRare += m_materials[i].m_partUseNum;
							}
							customize = true;
						}
					}
					m_iconListItem[i].SetInfo(infoList.ToArray(), customize, false);
					m_iconListItem[i].LoadThumbnail(m_materials[i].m_buildPartData.part_mst_id ,UnitIconListItem.IconType.Part, null);
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, m_materials[i].m_partUseNum);
					{
						int val = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[m_materials[i].m_buildPartData.part_mst_id].material_type, 1, StorageData.m_partBaseParamDict[m_materials[i].m_buildPartData.part_mst_id].rarity);
						m_totalExp += val * m_materials[i].m_partUseNum;
					}
					{// 従来の回復計算
						int recHp = StorageData.m_partBaseParamDict[m_materials[i].m_buildPartData.part_mst_id].recovery;
						m_recHPValue += recHp * m_materials[i].m_partUseNum;
					}
					break;
				}
			}
			
			row++;
			if( row >= 5 )
			{
				row=0;
				line++;
			}
			//アイコン選択時コールバック
			m_iconListItem[i].itemSelectCB = this.OnIconSelect;
		}

		switch( m_selectType )
		{
		case SelectType.Unit:
			{
				// Caps the gained breaks at what the base has left out of four. A base already
				// broken 3 times with nonselMaxRare=5 is clamped to 1.
				nonselMaxRare = Mathf.Clamp( nonselMaxRare, 0, 4 - StorageData.GetLevelBreakNum( StorageData.GetMsMaster( BaseMSData.ms_mst_id ), BaseMSData ) );
				//回復量を設定
				m_unitInfo.SetGainHP( m_recHPValue );

				//경험치도 설정
				if( this.m_totalExp > 0 )
				{
					m_unitInfo.SetGainExp(nonselMaxRare, rareExists, m_totalExp, m_baseMsData);
				}
			}
			break;
		case SelectType.Pilot:
			{
				// Pilots use the same clamp with the pilot master; the pilot path shows no HP
				// gain.
				nonselMaxRare = Mathf.Clamp( nonselMaxRare, 0, 4 - StorageData.GetLevelBreakNum( StorageData.m_pilotBaseParamDict[ BasePilotData.pilot_mst_id ], BasePilotData ) );
				//経験値設定
				if( this.m_totalExp > 0 )
				{
					m_pilotInfo.SetGainExp(nonselMaxRare, rareExists, m_totalExp, m_basepilotData);
				}
			}
			break;
		}
		
		bool flag = true;
		// With no materials the enhance button is disabled along with its effect sprite and
		// animation.
		if( m_materials == null || m_materials.Count <= 0 )
		{
			flag = false;
		}
		//ボタンOn,Off切り替え
		EnhanceButtonEnable(flag);
		// 必要資金
		m_foundValue.text = this.m_totalExp + "\n" + m_totalfound;

		{// チームの情報を見る
			this.InitTeamIdsList();
		}

		//画面をフェードイン
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
		HintStart();
	}


	void Update()
	{
	
	}
	
	/// <summary>
	/// Passes false, so build-up parts are tried from the lowest rarity up.
	/// </summary>
	public void OnTapEasyButton()
	{
		this.EasySetting( false );
	}

	/// <summary>
	/// Automatic material pick. It adds eligible duplicates of the base until four breaks are
	/// reached, then works out the exp needed at the projected level cap. Already chosen materials
	/// that are not auto-managed count toward that need, and unlocked build-up parts without
	/// effects fill the shortfall, using as few pieces as the order allows. The scene then reloads
	/// so Start recomputes everything.
	/// </summary>
	private void EasySetting( bool rarityPriorityHith )// レアリティを優先して素材を選ぶ、そうじゃないならば数を優先する
	{
		int upLevelBrekNum = 0;
		int getExp = 0;
		// Shallow copy of the current selection. Entries the method adds or re-adds are removed
		// from it, so that only the remaining selected materials are totalled into expTemp.
		List<MaterialState> copy = new List<MaterialState>();
		// 簡略化のために現在コピー
		if( m_materials != null )
		{
			foreach( MaterialState m in m_materials )
			{
				copy.Add( m );
			}
		}

		switch(m_selectType)
		{
		case SelectType.Unit:
			// マスターが無い場合は何もしない
			if( StorageData.m_msBaseParamDict.ContainsKey( BaseMSData.ms_mst_id ) == false ){ break; }
			GssSiteSystem.GameConnectProt.s_ms_base_param msMaster = StorageData.m_msBaseParamDict[ BaseMSData.ms_mst_id ];

			// m_materials の初期化如何に関わらずチームで使っているモビルスーツ以外で
			// 強化することが出来るモビルスーツを素材として足す
			upLevelBrekNum = StorageData.GetLevelBreakNum( msMaster , BaseMSData );
			{//モビルスーツを足す
				int expTemp = 0;
				List<GssSiteSystem.GameConnectProt.s_ms_save_data> msSaveDataList = StorageData.m_msSaveDataList;
				if( msSaveDataList != null )
				{
					foreach( GssSiteSystem.GameConnectProt.s_ms_save_data msSaveData in msSaveDataList )
					{
						// Stops as soon as four breaks are reached, so no more duplicates are
						// added than the base can use.
						if( 4 <= upLevelBrekNum ){ break; }

						// Skips the base itself, other masters, locked copies, copies whose
						// level_cap is above the master's starting cap (already broken), and
						// copies placed in a team.
						if( BaseMSData.user_ms_id == msSaveData.user_ms_id ){ continue; }
						// 基本情報
						if( BaseMSData.ms_mst_id != msSaveData.ms_mst_id ){ continue; }
						// ロック外す
						if( msSaveData.lock_flag > 0 ){ continue; }
						// 限界突破外す
						if(	msSaveData.level_cap > msMaster.level[ 0 ] ) {continue;}
						// チーム
						if( this.m_teamMsIdsList.Contains( msSaveData.user_ms_id ) ){ continue; }
						
						MaterialState mat = new MaterialState();
						mat.m_mateType = SelectListTypeB.SelectType.Unit;
						mat.m_msData = msSaveData;
						// 設置
						SetMaterial( mat );
						// Each added duplicate counts as one more break, and its exp, based on its
						// own level, goes into expTemp. It is then dropped from copy so an earlier
						// manual pick of the same unit is not counted twice. SetMaterial does not
						// add it again if it is already selected.
						upLevelBrekNum ++;
						expTemp += StorageData.EnhanceExp( msMaster.material_type, msSaveData.level, msMaster.rarity );
						copy.RemoveAll( delegate(MaterialState d) { if( d.m_mateType != SelectListTypeB.SelectType.Unit ) return false; if( d.m_msData.user_ms_id != msSaveData.user_ms_id ) return false; return true; } );
					}
				}
				// 強化がされるMSMの経験値量
				int recLv = msMaster.level[ 0 ] + (int)( (float)(msMaster.level[1] - msMaster.level[0]) * (float)upLevelBrekNum/4.0f );
				// recLv, computed just above, projects the cap after upLevelBrekNum breaks: with
				// level[0]=50, level[1]=90 and two breaks, 50 + 40*2/4 = 70. Adding the base's own
				// exp makes expTemp the running total that is compared with nextExp.
				expTemp += BaseMSData.exp;
				// 必要経験値
				int nextExp = StorageData.NeedExpCalculation( recLv, msMaster.rarity, msMaster.exp_type );

				// Build-up parts the player owns that this pick may use.
				List<GssSiteSystem.GameConnectProt.s_buildup_part_save_data> nowHaveAsItems = new List<GssSiteSystem.GameConnectProt.s_buildup_part_save_data>();

				// 強化合成素材
				if( StorageData.m_buildupPartSaveDataList != null )
				{
					// Keeps only parts meant for units, unlocked, and with no item effect; effect
					// parts are never auto-picked.
					foreach( GssSiteSystem.GameConnectProt.s_buildup_part_save_data buildupPartSaveData in StorageData.m_buildupPartSaveDataList )
					{
						GssSiteSystem.GameConnectProt.s_part_base_param partMaster = StorageData.m_partBaseParamDict[ buildupPartSaveData.part_mst_id ];
						// モビルスーツ用以外外す
						if( (int)partMaster.buildup_part_type != (int)BuildupPartType.MS ){ continue; }
						// ロック外す
						if( buildupPartSaveData.lock_flag > 0 ){ continue; }
						// 効果付きの素材を外す
						if( (StorageData.ItemEffectType)partMaster.item_effect_type != StorageData.ItemEffectType.NONE ){ continue; }
						// 追加
						nowHaveAsItems.Add( buildupPartSaveData );
					}
				


					//「強化合成素材」をレア度でソート
					nowHaveAsItems.Sort( delegate( GssSiteSystem.GameConnectProt.s_buildup_part_save_data x, GssSiteSystem.GameConnectProt.s_buildup_part_save_data y)
					                    {
						// True sorts highest rarity first; false sorts lowest first.
						GssSiteSystem.GameConnectProt.s_part_base_param a = StorageData.m_partBaseParamDict[ x.part_mst_id ];
						GssSiteSystem.GameConnectProt.s_part_base_param b = StorageData.m_partBaseParamDict[ y.part_mst_id ];
						if( rarityPriorityHith == true ){ return (int)b.rarity - (int)a.rarity; }
						return (int)a.rarity - (int)b.rarity;
					});
					
					// 強化合成素材は後で足し直すので外す
					foreach( GssSiteSystem.GameConnectProt.s_buildup_part_save_data buildupPartSaveData in nowHaveAsItems )
					{
						// Drops any earlier pick of these parts from copy; the fill loop below
						// decides their counts again from scratch.
						copy.RemoveAll( delegate(MaterialState d) { if( d.m_mateType != SelectListTypeB.SelectType.EnhanceParts ) return false; if( d.m_buildPartData.part_mst_id != buildupPartSaveData.part_mst_id ) return false; return true; } );
					}
					// 残っている素材の経験値を足す
					foreach( MaterialState mState in copy )
					{
						// Parts count once per piece used; units and pilots count once each.
						switch( mState.m_mateType )
						{
						// Units count once each at their own level; both part kinds count exp per
						// piece times pieces.
						case SelectListTypeB.SelectType.Unit:
							GssSiteSystem.GameConnectProt.s_ms_base_param msBaseParam = StorageData.m_msBaseParamDict[ mState.m_msData.ms_mst_id ];
							expTemp += StorageData.EnhanceExp( msBaseParam.material_type, mState.m_msData.level, msBaseParam.rarity );
							break;
						case SelectListTypeB.SelectType.EnhanceParts:
							GssSiteSystem.GameConnectProt.s_part_base_param rpPartMaster = StorageData.m_partBaseParamDict[ mState.m_buildPartData.part_mst_id ];
							expTemp += StorageData.EnhanceExp( rpPartMaster.material_type, 1, rpPartMaster.rarity ) * mState.m_partUseNum;
							break;
						case SelectListTypeB.SelectType.Parts:
							GssSiteSystem.GameConnectProt.s_part_base_param rPartMaster = StorageData.m_partBaseParamDict[ mState.m_partData.part_mst_id ];
							expTemp += StorageData.EnhanceExp( rPartMaster.material_type, 1, rPartMaster.rarity ) * mState.m_partUseNum;
							break;
						}
					}
					// 足りなかった場合追加
					foreach( GssSiteSystem.GameConnectProt.s_buildup_part_save_data buildupPartSaveData in nowHaveAsItems )
					{
						// useNum stays 0 when the need is already met or the part gives no exp.
						int useNum = 0, part_exp = 0;

						MaterialState mat = new MaterialState();
						mat.m_mateType = SelectListTypeB.SelectType.EnhanceParts;
						mat.m_buildPartData = buildupPartSaveData;

						// Once expTemp reaches nextExp, every later part in the order gets zero
						// pieces.
						if( expTemp < nextExp )
						{
							GssSiteSystem.GameConnectProt.s_part_base_param partMaster = StorageData.m_partBaseParamDict[ buildupPartSaveData.part_mst_id ];
							// 経験値を用意する
							part_exp += StorageData.EnhanceExp( partMaster.material_type, 1, partMaster.rarity );
							if( part_exp > 0 )
							{
								int a = nextExp - expTemp;
								// Ceiling division, capped by the pieces owned. With a shortfall
								// of 250 and 100 exp per piece, 250/100 + 1 = 3 pieces; if only 2
								// are owned, 2 are used.
								useNum = Mathf.Min( ( a / part_exp + ( a % part_exp > 0 ? 1 : 0 ) ), (int)buildupPartSaveData.num );
							}
						}
						// RemoveMaterial matches by part master id, so this drops any earlier
						// selection of the part; it does nothing when the part was not selected.
						if( useNum <= 0 )
						{// 使われなかったのでナシで
							RemoveMaterial( mat );
						}
						else
						{
							// Raises expTemp so later parts only cover what is still missing.
							expTemp += ( part_exp * useNum );
							mat.m_partUseNum = useNum;
							// If the part is already listed, SetMaterial only replaces its count.
							SetMaterial( mat );//←素材として入れる
						}
					}
				}
			}
			break;
		case SelectType.Pilot:

			// The pilot path checks the pilot save list rather than whether the master exists.
			if( StorageData.m_pilotSaveDataList == null )	{ break; }
			GssSiteSystem.GameConnectProt.s_pilot_base_param pilotMaster = StorageData.m_pilotBaseParamDict[ BasePilotData.pilot_mst_id ];

			// m_materials の初期化如何に関わらずチームで使っていないパイロット以外で
			// 強化することが出来るパイロットを素材として足す

			upLevelBrekNum = StorageData.GetLevelBreakNum( pilotMaster , BasePilotData );
			{
				int expTemp = 0;
				{
					List<GssSiteSystem.GameConnectProt.s_pilot_save_data> pilotSaveDataList = StorageData.m_pilotSaveDataList;
					if( pilotSaveDataList != null )
					{
						foreach( GssSiteSystem.GameConnectProt.s_pilot_save_data pilotSaveData in pilotSaveDataList )
						{
							// Same duplicate rules as the unit path, with the pilot team list.
							if( 4 <= upLevelBrekNum ){ break; }

							if( BasePilotData.user_pilot_id == pilotSaveData.user_pilot_id ){ continue; }
							// 基本情報
							if( BasePilotData.pilot_mst_id != pilotSaveData.pilot_mst_id ){ continue; }
							// ロック外す
							if( pilotSaveData.lock_flag > 0 ){ continue; }
							// 限界突破外す
							if(	pilotSaveData.level_cap > pilotMaster.level[ 0 ] ) {continue;}
							// チーム
							if( this.m_teamCharaIdsList.Contains( pilotSaveData.user_pilot_id ) ){ continue; }
							
							MaterialState mat = new MaterialState();
							mat.m_mateType = SelectListTypeB.SelectType.Pilot;
							mat.m_pilotData = pilotSaveData;
							// 設置
							SetMaterial( mat );
							upLevelBrekNum ++;
							expTemp += StorageData.EnhanceExp( pilotMaster.material_type, pilotSaveData.level, pilotMaster.rarity );
							copy.RemoveAll( delegate(MaterialState d) { if( d.m_mateType != SelectListTypeB.SelectType.Pilot ) return false; if( d.m_pilotData.user_pilot_id != pilotSaveData.user_pilot_id ) return false; return true; } );
						}
					}
				}

				// 強化がされるパイロットの経験値量
				int recLv = pilotMaster.level[ 0 ] + (int)( (float)(pilotMaster.level[1] - pilotMaster.level[0]) * (float)upLevelBrekNum/4.0f );
				// Projected cap and base exp work as in the unit path.
				expTemp += BasePilotData.exp;
				// 必要経験値
				int nextExp = StorageData.NeedExpCalculation( recLv, pilotMaster.rarity, pilotMaster.exp_type );

				List<GssSiteSystem.GameConnectProt.s_buildup_part_save_data> nowHaveAsItems = new List<GssSiteSystem.GameConnectProt.s_buildup_part_save_data>();

				// 強化合成素材を設定して
				if( StorageData.m_buildupPartSaveDataList != null )
				{
					foreach( GssSiteSystem.GameConnectProt.s_buildup_part_save_data buildupPartSaveData in StorageData.m_buildupPartSaveDataList )
					{
						GssSiteSystem.GameConnectProt.s_part_base_param partMaster = StorageData.m_partBaseParamDict[ buildupPartSaveData.part_mst_id ];
						// パイロット用以外外す
						if( (int)partMaster.buildup_part_type != (int)BuildupPartType.PILOT ){ continue; }
						// ロック外す
						if( buildupPartSaveData.lock_flag > 0 ){ continue; }
						// 効果付きの素材を外す
						if( (StorageData.ItemEffectType)partMaster.item_effect_type != StorageData.ItemEffectType.NONE ){ continue; }
						// 追加
						nowHaveAsItems.Add( buildupPartSaveData );
					}

					//「強化合成素材」をレア度でソート
					nowHaveAsItems.Sort( delegate( GssSiteSystem.GameConnectProt.s_buildup_part_save_data x, GssSiteSystem.GameConnectProt.s_buildup_part_save_data y)
					                    {
						GssSiteSystem.GameConnectProt.s_part_base_param a = StorageData.m_partBaseParamDict[ x.part_mst_id ];
						GssSiteSystem.GameConnectProt.s_part_base_param b = StorageData.m_partBaseParamDict[ y.part_mst_id ];
						if( rarityPriorityHith == true ){ return (int)b.rarity - (int)a.rarity; }
						return (int)a.rarity - (int)b.rarity;
					});

					// 強化合成素材は後で足し直すので外す
					foreach( GssSiteSystem.GameConnectProt.s_buildup_part_save_data buildupPartSaveData in nowHaveAsItems )
					{
						copy.RemoveAll( delegate(MaterialState d) { if( d.m_mateType != SelectListTypeB.SelectType.EnhanceParts ) return false; if( d.m_buildPartData.part_mst_id != buildupPartSaveData.part_mst_id ) return false; return true; } );
					}
					// 残っている素材の経験値を足す
					foreach( MaterialState mState in copy )
					{
						// Pilots count once each at their own level; parts count per piece.
						switch( mState.m_mateType )
						{
						case SelectListTypeB.SelectType.Pilot:
							GssSiteSystem.GameConnectProt.s_pilot_base_param pilotBaseParam = StorageData.m_pilotBaseParamDict[ mState.m_pilotData.pilot_mst_id ];
							expTemp += StorageData.EnhanceExp( pilotBaseParam.material_type, mState.m_pilotData.level, pilotBaseParam.rarity );
							break;
						case SelectListTypeB.SelectType.EnhanceParts:
							GssSiteSystem.GameConnectProt.s_part_base_param rpPartMaster = StorageData.m_partBaseParamDict[ mState.m_buildPartData.part_mst_id ];
							expTemp += StorageData.EnhanceExp( rpPartMaster.material_type, 1, rpPartMaster.rarity ) * mState.m_partUseNum;
							break;
						case SelectListTypeB.SelectType.Parts:
							GssSiteSystem.GameConnectProt.s_part_base_param rPartMaster = StorageData.m_partBaseParamDict[ mState.m_partData.part_mst_id ];
							expTemp += StorageData.EnhanceExp( rPartMaster.material_type, 1, rPartMaster.rarity ) * mState.m_partUseNum;
							break;
						}
					}
					// 足りなかった場合追加
					foreach( GssSiteSystem.GameConnectProt.s_buildup_part_save_data buildupPartSaveData in nowHaveAsItems )
					{
						int useNum = 0, part_exp = 0;
						
						MaterialState mat = new MaterialState();
						mat.m_mateType = SelectListTypeB.SelectType.EnhanceParts;
						mat.m_buildPartData = buildupPartSaveData;
						
						// Same shortfall fill as the unit path.
						if( expTemp < nextExp )
						{
							GssSiteSystem.GameConnectProt.s_part_base_param partMaster = StorageData.m_partBaseParamDict[ buildupPartSaveData.part_mst_id ];
							// 経験値を用意する
							part_exp += StorageData.EnhanceExp( partMaster.material_type, 1, partMaster.rarity );
							if( part_exp > 0 )
							{
								int a = nextExp - expTemp;
								useNum = Mathf.Min( ( a / part_exp + ( a % part_exp > 0 ? 1 : 0 ) ), (int)buildupPartSaveData.num );
							}
						}
						if( useNum <= 0 )
						{// 使われなかったのでナシで
							RemoveMaterial( mat );
						}
						else
						{
							expTemp += ( part_exp * useNum );
							mat.m_partUseNum = useNum;
							SetMaterial( mat );//←素材として入れる
						}
					}
				}
			}
			break;
		}

		// Reloading the scene reruns Start, which rebuilds the icons and totals from the updated
		// static list.
		ScreenSwitch.GotoScene(SceneNo.EnhanceConf, string.Empty );
	}

	/// <summary>
	/// チーム情報のIDリストの初期化
	/// </summary>
	private void InitTeamIdsList()
	{
		// mslist
		foreach( GssSiteSystem.GameConnectProt.s_team_save_data teamData in StorageData.m_userData.team_data)
		{
			// Empty slots and "0" mean no unit in that team slot and are skipped; an id placed in
			// several teams is added more than once.
			foreach( string ms_id in teamData.user_ms_ids )
			{
				if( string.IsNullOrEmpty( ms_id ) || ms_id == "0" ){ continue; }
				this.m_teamMsIdsList.Add( ms_id );
			}
		}
		// chlist
		foreach( GssSiteSystem.GameConnectProt.s_team_save_data teamData in StorageData.m_userData.team_data)
		{
			foreach( string user_pilot_id in teamData.user_pilot_ids )
			{
				if( string.IsNullOrEmpty( user_pilot_id ) || user_pilot_id == "0" ){ continue; }
				this.m_teamCharaIdsList.Add( user_pilot_id );
			}
		}
	}

	//-----------------------------:CallBack
	private void OnIconSelect(int uniqId)
	{
		// Makes the list screen open in material-selection mode.
		SelectListTypeB.m_useType = SelectListTypeB.UseType.EnhanceMaterial;

		//今選べる素材の種類を選んでおく
		if(m_materials.Count > uniqId)
		{
			// A filled slot preselects its own material type; an empty slot keeps whatever type
			// was last chosen.
			SelectListTypeB.CurSelectType = m_materials[uniqId].m_mateType;
		}
		// The next scene is pushed first, and the current one is destroyed only after the hide
		// transition calls NextScene.
		SceneManager.Push(SceneNo.EnhanceMaterialList);

		//画面終了
		ScreenSwitchingDirecting.Ref.ScreenHide(this.NextScene);
	}

	// 強化するユニットをセット
	public static void SetBaseUnit(GssSiteSystem.GameConnectProt.s_ms_save_data basedata)
	{
		// Changing the base drops every selected material. The old list is cleared, so any other
		// reference to it also sees it empty.
		if( m_materials != null )
		{
			m_materials.Clear();
		}
		m_materials = new List<MaterialState>();

		m_baseMsData = basedata;
		m_basepilotData = null;
	}
	/// <summary>
	/// Same reset as SetBaseUnit, but for a pilot base.
	/// </summary>
	public static void SetBasePilot(GssSiteSystem.GameConnectProt.s_pilot_save_data basedata)
	{
		if( m_materials != null )
		{
			m_materials.Clear();
		}
		m_materials = new List<MaterialState>();
		
		m_basepilotData = basedata;
		m_baseMsData = null;
	}

	// 素材を設定
	public static void SetMaterial(MaterialState material)
	{
		// Creates the list if needed, so materials can be added before any base is set.
		if( m_materials == null )
		{
			m_materials = new List<MaterialState>();
		}
		//既にあればリプレース
		MaterialState mState = m_materials.Find(delegate(MaterialState mat) { return mat.Compare(ref material); });
		// A match under Compare is never added twice. Parts only take the new piece count; a unit
		// or pilot that is already present is left unchanged.
		if( mState != null )
		{
			switch(mState.m_mateType)
			{
			case SelectListTypeB.SelectType.Parts:
			case SelectListTypeB.SelectType.EnhanceParts:
				mState.m_partUseNum = material.m_partUseNum;//数の変更だけOK、それ以外は新規取り直さんと駄目だろ
				break;
			}
			return;
		}
		m_materials.Add(material);
	}


	/// <summary>
	/// Clears the old list and swaps in a new one, as the base setters do.
	/// </summary>
	public static void ClearMaterial()
	{
		if( m_materials != null )
		{
			m_materials.Clear();
		}
		m_materials = new List<MaterialState>();
	}


	// 素材の更新するため
	public static bool UpdataPartMaterial( int part_mstId, int setNum )
	{
		// Updates the first part entry whose master id matches. It returns false when none does,
		// so the caller knows the part is not selected yet.
		foreach(MaterialState m_s in m_materials)
		{
			if( m_s.m_mateType == SelectListTypeB.SelectType.Parts && m_s.m_partData.part_mst_id == part_mstId )
			{
				m_s.m_partUseNum = setNum;
				return true;
			}
			else if( m_s.m_mateType == SelectListTypeB.SelectType.EnhanceParts && m_s.m_buildPartData.part_mst_id == part_mstId )
			{
				m_s.m_partUseNum = setNum;
				return true;
			}
		}
		return false;
	}

	// 素材を削除
	public static void RemoveMaterial(MaterialState material)
	{
		// Removes at most one entry, found by the same keys as Compare; with no match the list is
		// unchanged.
		for(int i = 0 ; i < m_materials.Count ; i++)
		{
			if(m_materials[i].m_mateType == material.m_mateType)
			{
				
				switch(material.m_mateType)
				{
				case SelectListTypeB.SelectType.Unit:
					if(m_materials[i].m_msData.user_ms_id == material.m_msData.user_ms_id)
					{
						m_materials.RemoveAt(i);
						return;
					}
					break;
				case SelectListTypeB.SelectType.Pilot:
					if(m_materials[i].m_pilotData.user_pilot_id == material.m_pilotData.user_pilot_id)
					{
						m_materials.RemoveAt(i);
						return;
					}
					break;
				case SelectListTypeB.SelectType.Parts:
					if(m_materials[i].m_partData.part_mst_id == material.m_partData.part_mst_id)
					{
						m_materials.RemoveAt(i);
						return;
					}
					break;
				case SelectListTypeB.SelectType.EnhanceParts:
					if(m_materials[i].m_buildPartData.part_mst_id == material.m_buildPartData.part_mst_id)
					{
						m_materials.RemoveAt(i);
						return;
					}
					break;
				}
			}
		}
	}
	
	
	
	
	//戻るボタン
	public void OnBackButton()
	{
		// Returns to the base list in base-selection mode.
		SelectListTypeB.m_useType = SelectListTypeB.UseType.EnhanceBase;
		SceneManager.Push(SceneNo.EnhanceBaseList);

		//画面終了
		ScreenSwitchingDirecting.Ref.ScreenHide(this.NextScene);
	}

	//次のシーンへ
	private void NextScene()
	{
		// Passed as the hide-transition callback, so the scene is destroyed only after the fade
		// ends.
		SceneManager.CurrentSceneDestroy();
	}
	
	//強化ボタン
	public void EnhanceButton()
	{
		//お金足りないわ
		if(m_totalfound > StorageData.m_userData.player_data[0].gold)
		{
			CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
			setting.SetMessage("資金が足りないので\n強化できません");
			string[] buttonName = new string[] { "OK" };
			CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[] {
				CommonMessageDialogScript.DialogSetting.ButtonColor.Red
			};
			EventDelegate.Callback[] buttonCB = 
				new EventDelegate.Callback[]{
				delegate(){/*close*/}      
			};
			setting.SetButton(1, buttonName, buttonColor, buttonCB);
			CommonMessageDialogScript.Ref.OpenDialog(setting);
			return;
		}

		//レア素材選択時にメッセージを表示する
		bool	rareFlag = false;
		// Reset on each press so that flags from an earlier press do not carry over.
		m_limitEnhanceFlag = false;
		m_customizeFlag = false;
		
		// Scans every material, not only the shown ones. The rarity check stops being called once
		// one material is rare. Units and pilots with a level_cap above the master's starting cap
		// set the limit flag. Only units can set the customize flag.
		foreach(MaterialState mState in m_materials)
		{
			switch(mState.m_mateType)
			{
			case SelectListTypeB.SelectType.Unit:
				{
					GssSiteSystem.GameConnectProt.s_ms_base_param msMaster = StorageData.m_msBaseParamDict[mState.m_msData.ms_mst_id];
					if( rareFlag == false )
					{
						rareFlag = StorageData.RarityCheck(msMaster.rarity);
					}
					// 限界突破
					if(mState.m_msData.level_cap > msMaster.level[ 0 ])
					{
						m_limitEnhanceFlag = true;
					}
					// カスタマイズ
					if (CustomPartsCommon.isCustomPertsEquipment(mState.m_msData))
					{
						m_customizeFlag = true;
					}
				}
				break;
			case SelectListTypeB.SelectType.Pilot:
				{
					GssSiteSystem.GameConnectProt.s_pilot_base_param pilotMaster = StorageData.m_pilotBaseParamDict[mState.m_pilotData.pilot_mst_id];
					if( rareFlag == false )
					{
						rareFlag = StorageData.RarityCheck(pilotMaster.rarity);
					}
					// 限界突破
					if(mState.m_pilotData.level_cap > pilotMaster.level[ 0 ])
					{
						m_limitEnhanceFlag = true;
					}
				}
				break;
			case SelectListTypeB.SelectType.Parts:
				if(rareFlag == false)
				{
					rareFlag = StorageData.RarityCheck(StorageData.m_partBaseParamDict[mState.m_partData.part_mst_id].rarity);
				}
				break;
			case SelectListTypeB.SelectType.EnhanceParts:
				if(rareFlag == false)
				{
					rareFlag = StorageData.RarityCheck(StorageData.m_partBaseParamDict[mState.m_buildPartData.part_mst_id].rarity);
				}
				break;
			}
		}
		//レア素材を含んでいる
		if( rareFlag )
		{
			RareCheck();
			return;
		}
		//限界突破素材を含んでいる
		if(m_limitEnhanceFlag)
		{
			LimitCheck();
			return;
		}
		//カスタマイズを含んでいる
		if (m_customizeFlag)
		{
			CustomizeCheck();
			return;

		}
		//通常に可
		EnhanceStart();
	}

	//レア素材を含んでいる時の警告ダイアログ
	private void RareCheck()
	{
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage("Ｒａｒｅ以上の強化素材が含まれています\n本当によろしいでしょうか？");
		
		string[] buttonName = new string[] { "OK" , "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[] {
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
		};
		
		EventDelegate.Callback[] buttonCB = 
			new EventDelegate.Callback[]{
			delegate(){ 
				// The OK callback reads the flags when it is clicked and continues the chain.
				if( m_limitEnhanceFlag )
				{
					LimitCheck();
				}
				else if (m_customizeFlag)
				{
					CustomizeCheck();
				}
				else
				{
					EnhanceStart();
				}
			},      
			delegate(){/*close*/}      
		};
		setting.SetButton(2, buttonName, buttonColor, buttonCB);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}
	
	//限界突破素材を含んでいる時の警告
	private void LimitCheck()
	{
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage("限界突破された強化素材が含まれています\n素材の限界突破数は加算されずに\n消えてしまいますがよろしいでしょうか？");
		
		string[] buttonName = new string[] { "OK" , "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[] {
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
		};
		
		EventDelegate.Callback[] buttonCB = 
			new EventDelegate.Callback[]{
			delegate(){ 
				// Moves on to the customize warning if needed, otherwise starts.
				if (m_customizeFlag)
				{
					CustomizeCheck();
				}
				else
				{
					EnhanceStart();
				}
			},      
			delegate(){/*close*/}      
		};
		setting.SetButton(2, buttonName, buttonColor, buttonCB);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}

	//カスタマイズを含んでいる時の警告
	private void CustomizeCheck()
	{
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage("カスタマイズされた強化素材が含まれています\n本当によろしいでしょうか？");

		string[] buttonName = new string[] { "OK" , "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[] {
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
		};

		EventDelegate.Callback[] buttonCB = 
			new EventDelegate.Callback[]{
			delegate(){ 
				// Last warning in the chain; OK starts the enhancement.
				EnhanceStart();
			},      
			delegate(){/*close*/}      
		};
		setting.SetButton(2, buttonName, buttonColor, buttonCB);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}

	//強化開始
	private void EnhanceStart()
	{
		// The request is sent only after the screen has faded out.
		ScreenSwitchingDirecting.Ref.ScreenHide(this.EnhanceSend);
	}
	
	//強化結果反映
	public void EnhanceSend()
	{
		//送信データー
		List<string> ms_ids		 = new List<string>();
		List<string> char_ids	 = new List<string>();
		List<int>	 mtrl_ids	 = new List<int>();
		List<short>	 mtrl_nums	 = new List<short>();

		// 素材のリスト
		foreach(MaterialState mState in m_materials)
		{
			switch(mState.m_mateType)
			{
			case SelectListTypeB.SelectType.Unit:
				ms_ids.Add(mState.m_msData.user_ms_id);
				break;
			case SelectListTypeB.SelectType.Pilot:
				char_ids.Add(mState.m_pilotData.user_pilot_id);
				break;
			case SelectListTypeB.SelectType.Parts:
				mtrl_ids.Add(mState.m_partData.part_mst_id);
				{
					int useNum = mState.m_partUseNum;
					mtrl_nums.Add((short)useNum);
				}
				break;
			case SelectListTypeB.SelectType.EnhanceParts:
				mtrl_ids.Add(mState.m_buildPartData.part_mst_id);
				mtrl_nums.Add((short)mState.m_partUseNum);
				break;
			}
		}

		switch( m_selectType )
		{
		case SelectType.Unit:
			{
				GssSiteSystem.GameConnectProt.build_up_ms_Q param = new GssSiteSystem.GameConnectProt.build_up_ms_Q();
				param.user_ms_id = m_baseMsData.user_ms_id;
				// Counts are sent as bytes and piece numbers as shorts.
				param.ms_num = (byte)ms_ids.Count;
				param.material_user_ms_id = ms_ids.ToArray();
				param.part_num = (byte)mtrl_ids.Count;
				param.material_part_mst_id = mtrl_ids.ToArray();
				param.material_part_volume = mtrl_nums.ToArray();
				// Gold and exp are the totals computed in Start, not recomputed here.
				param.gold = m_totalfound;
				param.exp = m_totalExp;

				// Stores the base's state before enhancing so the result screen can compare; the
				// pilot path stores only the level cap.
				EnhanceResults.m_beforeMaxHP = m_baseMsData.max_hp;
				EnhanceResults.m_beforeHp = StorageData.GetNowMsmHp(m_baseMsData.user_ms_id);
				EnhanceResults.m_recHp = m_recHPValue;
				EnhanceResults.m_beforeLevelCap = m_baseMsData.level_cap;
				
				// The response comes back through EnhanceMSResponse.
				GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.build_up_ms_R>(param, EnhanceMSResponse);
			}
			break;
		case SelectType.Pilot:
			{
				GssSiteSystem.GameConnectProt.build_up_pilot_Q param = new GssSiteSystem.GameConnectProt.build_up_pilot_Q();
				param.user_pilot_id = m_basepilotData.user_pilot_id;
				param.pilot_num = (byte)char_ids.Count;
				param.material_user_pilot_id = char_ids.ToArray();
				param.part_num = (byte)mtrl_ids.Count;
				param.material_part_mst_id = mtrl_ids.ToArray();
				param.material_part_volume = mtrl_nums.ToArray();
				param.gold = m_totalfound;
				param.exp = m_totalExp;
				
				EnhanceResults.m_beforeLevelCap = m_basepilotData.level_cap;
				
				GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.build_up_pilot_R>(param, EnhancePilotResponse);
			}
			break;
		}
	}

	
	private void EnhanceMSResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		// Any error returns at once, leaving local data and the material list untouched.
		GssSiteSystem.GameConnectError gsce = cR._error;
		if(gsce != GssSiteSystem.GameConnectError.NONE)
		{
			return;
		}
		
		GssSiteSystem.GameConnectProt.build_up_ms_R res = (GssSiteSystem.GameConnectProt.build_up_ms_R)cR;

		// Gold is replaced by the server's balance rather than reduced locally.
		StorageData.m_userData.player_data[0].gold = res.balance;
		//演出にパッケージ部下げる
		EnhanceResults.BuildUpMsResponse = res;
		//強化したデータ更新
		StorageData.UpdataSaveDataMsm(res.ms_data[0]);
		//成功か失敗か入れる
		EnhanceDirecting.SetSuccessType(res.success_type);
		//素材テクスチャー用に素材リスト入れる
		EnhanceDirecting.m_materialnumMAX = m_materials.Count;
		//素材のデータを入れる
		foreach(MaterialState mState in m_materials)
		{
			switch(mState.m_mateType)
			{
			case SelectListTypeB.SelectType.Unit:
				{
					EnhanceDirecting.LoadTexture(mState.m_msData.ms_mst_id, EnhanceDirecting.LoadType.MS, null);
					//信データーのデータ削除
					StorageData.DeleteSaveDataMsm(mState.m_msData.user_ms_id);

				}
				break;
			case SelectListTypeB.SelectType.Pilot:
				{
					EnhanceDirecting.LoadTexture(mState.m_pilotData.pilot_mst_id, EnhanceDirecting.LoadType.Pilot, mState.m_pilotData);
					//信データーのデータ削除
					StorageData.DeleteSaveDataPilot(mState.m_pilotData.user_pilot_id);
				}
				break;
			case SelectListTypeB.SelectType.Parts:
				{
					EnhanceDirecting.LoadTexture(mState.m_partData.part_mst_id, EnhanceDirecting.LoadType.Parts, null);
					//信データーのデータ削除

					StorageData.DeleteSaveDataPart(mState.m_partData.part_mst_id, mState.m_partUseNum);

				}
				break;
			case SelectListTypeB.SelectType.EnhanceParts:
				{
					EnhanceDirecting.LoadTexture(mState.m_buildPartData.part_mst_id, EnhanceDirecting.LoadType.Parts, null);
					//信データーのデータ削除
					StorageData.DeleteSaveDataBuildPart(mState.m_buildPartData.part_mst_id, mState.m_partUseNum);
				}
				break;
			}
		}

		//強化画面検証用に素材リストを空に
		m_materials.Clear();

		//演出画面呼び出し
		EnhanceResults.m_selectType = EnhanceResults.SelectType.Unit;
		// Loads the enhanced model, pushes the result scene and destroys this one.
		EnhanceDirecting.LoadModel(res.ms_data[0].ms_mst_id, EnhanceDirecting.LoadType.MS);
		SceneManager.Push(SceneNo.EnhanceDirecting);

		NextScene();
	}

	private void EnhancePilotResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		GssSiteSystem.GameConnectError gsce = cR._error;
		if(gsce != GssSiteSystem.GameConnectError.NONE)
		{
			return;
		}
		
		GssSiteSystem.GameConnectProt.build_up_pilot_R res = (GssSiteSystem.GameConnectProt.build_up_pilot_R)cR;

		// Same flow as EnhanceMSResponse, using the pilot response and the pilot result type.
		StorageData.m_userData.player_data[0].gold = res.balance;
		//演出にパッケージ部下げる
		EnhanceResults.BuildUpPilotResponse = res;
		//強化したデータ更新
		StorageData.UpdataSaveDataPilot(res.pilot_data[0]);
		//成功か失敗か入れる
		EnhanceDirecting.SetSuccessType(res.success_type);
		//素材テクスチャー用に素材リスト入れる
		EnhanceDirecting.m_materialnumMAX = m_materials.Count;
		//素材のデータを入れる
		foreach(MaterialState mState in m_materials)
		{
			switch(mState.m_mateType)
			{
			case SelectListTypeB.SelectType.Unit:
				{
					EnhanceDirecting.LoadTexture(mState.m_msData.ms_mst_id, EnhanceDirecting.LoadType.MS, null);
					//信データーのデータ削除
					StorageData.DeleteSaveDataMsm(mState.m_msData.user_ms_id);

				}
				break;
			case SelectListTypeB.SelectType.Pilot:
				{
					EnhanceDirecting.LoadTexture(mState.m_pilotData.pilot_mst_id, EnhanceDirecting.LoadType.Pilot, mState.m_pilotData);
					//信データーのデータ削除
					StorageData.DeleteSaveDataPilot(mState.m_pilotData.user_pilot_id);
				}
				break;
			case SelectListTypeB.SelectType.Parts:
				{
					EnhanceDirecting.LoadTexture(mState.m_partData.part_mst_id, EnhanceDirecting.LoadType.Parts, null);
					//信データーのデータ削除
					StorageData.DeleteSaveDataPart(mState.m_partData.part_mst_id, mState.m_partUseNum);
				}
				break;
			case SelectListTypeB.SelectType.EnhanceParts:
				{
					EnhanceDirecting.LoadTexture(mState.m_buildPartData.part_mst_id, EnhanceDirecting.LoadType.Parts, null);
					//信データーのデータ削除
					StorageData.DeleteSaveDataBuildPart(mState.m_buildPartData.part_mst_id, mState.m_partUseNum);
				}
				break;
			}
		}
		
		//強化画面検証用に素材リストを空に
		m_materials.Clear();
		
		//演出画面呼び出し
		EnhanceResults.m_selectType = EnhanceResults.SelectType.Pilot;
		EnhanceDirecting.LoadModel(res.pilot_data[0].pilot_mst_id, EnhanceDirecting.LoadType.Pilot);
		SceneManager.Push(SceneNo.EnhanceDirecting);
		
		NextScene();
	}

	private void EnhanceButtonEnable(bool flag)
	{
		// Sets the enabled state and suspend flag and swaps the label between the button's default
		// and disabled colors; the effect sprite and animation follow the same flag.
		if(flag)
		{
			m_enhanceButtonCont.isEnabled = true;
			m_enhanceButtonCont.suspend = false;
			m_enhanceButtonText.color = m_enhanceButton.defaultColor;
		}
		else
		{
			m_enhanceButtonCont.suspend = true;
			m_enhanceButtonCont.isEnabled = false;
			m_enhanceButtonText.color = m_enhanceButton.disabledColor;
		}

		m_enhanceButtonEF.enabled = flag;
		m_enhanceButtonAnime.enabled = flag;
	}

	#region HITN表示
	public	GameObject		m_hintStartPrefab;
	private GameObject		m_hintStartObj;
	private void HintStart()
	{
		// Destroys any earlier hint object, so only one exists under this transform.
		if( m_hintStartObj != null )
		{
			Destroy( m_hintStartObj );
		}
		m_hintStartObj = UnityEngine.GameObject.Instantiate( m_hintStartPrefab ) as GameObject;
		m_hintStartObj.transform.parent = this.transform;
		m_hintStartObj.transform.localPosition = Vector3.zero;
		m_hintStartObj.transform.localScale = Vector3.one;
	}
	#endregion
}
