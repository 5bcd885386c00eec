/*
 * Sound test screen: four type buttons set m_type and rebuild a list of playable names, and
 * picking an item plays it with the player that matches that type. Initialize runs once, lazily
 * from CreateSoundMenu, and prepares the action SE source and the voice tables; Start clears
 * m_init so it runs again after the component restarts. Voice entries are expanded to one row per
 * pilot and per suffix in m_voiceNameTbl, with m_voiceIdList holding the pilot index for each row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サウンドテスト
/// </summary>
public class SoundTest : MonoBehaviour
{
	public GameObject m_customListItemPrefab;			// サウンドのメニューボタン
	public GameObject m_listPanelObject;				// サウンドのメニューを生成するリストパネル

	UIGrid m_listGrid;
	bool m_init = false;
	CriAtomSource m_atomSEAction;
	List<int> m_voiceIdList = new List<int>();
	List<string> m_voiceNameList = new List<string>();
	/// <summary>
	/// The order here decides the suffix played: the row number modulo this table's length picks
	/// the entry.
	/// </summary>
	string[] m_voiceNameTbl = { "ST", "BF", "SP", "CL", "FL" };

	/// <summary>
	/// サウンドメニューのタイプ一覧
	/// </summary>
	private enum SoundType
	{
		BGM,			// メインBGM
		SESystem,		// システムSE
		SEAction,		// アクションSE
		Voice,			// ボイス
	}
	// サウンドのタイプ
	private SoundType m_type;

	// Use this for initialization
	void Start()
	{
		m_init = false;
	}

	// Update is called once per frame
	void Update()
	{
	}

	// テスト用初期化
	public void Initialize()
	{
		if (!m_init)
		{
			// アセットバンドルの準備ができていない時に呼ばれるのを防ぐ
			if( AssetBundleManagerScript.isFileListReadOK )
			{
				// シーンの呼び出しでInitializeが走る時問題になる
				SceneNo no = SceneManager.Ref.m_startSceneNo;
				// On-memory sound files are added only when no start scene has been recorded in
				// SceneManager, after switching asset loading to Resources.
				if( no == SceneNo.Invalid ){
					// 敵で読み込まれているアイテムを上書き読み込み
					AssetBundleManagerScript.m_loadFrom = AssetBundleLoaderScript.LoadFrom.Resources;
					CriSoundManager.AddOnMemoryAcb();
				}
			}

			// アクションSE発生用のサウンド情報初期化
			m_atomSEAction = CriSoundManager.AddComponentActionSeSource(gameObject, "SEAction");

			//-----------------------------------------
			// ボイス制御用名前情報作成
			m_voiceIdList.Clear();
			m_voiceNameList.Clear();
			for (int i = 0; i < CsvbManager.PilotParameter.Length; ++i)
			{
				var p = CsvbManager.PilotParameter[i];
				if (p.m_playerVoice == 0)
				{
					continue;
				}
				// Every voiced pilot adds exactly one row per suffix, in order. For example, if
				// pilots 0 and 2 are voiced, rows 0 to 4 belong to pilot 0 and rows 5 to 9 to
				// pilot 2; row 7 maps to pilot 2 and to suffix index 7 % 5 = 2.
				for (int k = 0; k < m_voiceNameTbl.Length; ++k)
				{
					m_voiceIdList.Add(i);
					m_voiceNameList.Add(p.m_no + ":" + p.m_name + " " + m_voiceNameTbl[k]);
				}
			}

			//-----------------------------------------
			m_init = true;
		}
	}

	// BGMメニュー移行ボタン
	public void SelectTypeBGM()
	{
		m_type = SoundType.BGM;

		// メニュー作成
		CreateSoundMenu();
	}

	// SEMenuメニュー移行ボタン
	public void SelectTypeSESystem()
	{
		m_type = SoundType.SESystem;

		// メニュー作成
		CreateSoundMenu();
	}

	// SEActionメニュー移行ボタン
	public void SelectTypeSEAction()
	{
		m_type = SoundType.SEAction;

		// メニュー作成
		CreateSoundMenu();
	}

	// Voiceメニュー移行ボタン
	public void SelectTypeVoice()
	{
		m_type = SoundType.Voice;

		// メニュー作成
		CreateSoundMenu();
	}
	
	// サウンドメニューの作成
	public void CreateSoundMenu()
	{
		Initialize();
		// Old rows are released before the checks below, so a missing prefab, panel or grid leaves
		// the list empty.
		ReleaseSoundMenu();

		if (m_customListItemPrefab == null) {
			return;
		}
		if (m_listPanelObject == null) {
			return;
		}

		// リストパネルの下にあるグリッド部分を探し設定
		var grid = m_listPanelObject.transform.GetComponentInChildren<UIGrid>();
		if (grid == null) {
			return;
		}

		m_listGrid = grid;

		// サウンドの種類に応じて表示するデータを変える
		List<string> nameList = CriSoundManager.GetMainBgmNameList();
		switch (m_type)
		{
			case SoundType.BGM:
				nameList = CriSoundManager.GetMainBgmNameList();
				break;
			case SoundType.SESystem:
				nameList = CriSoundManager.GetCommonSeNameList();
				break;
			case SoundType.SEAction:
				nameList = CriSoundManager.GetSEActionNameList();
				break;
			case SoundType.Voice:
				nameList = m_voiceNameList;
				break;
		}

		// listitem生成
		var scaleValue = 0.5f;
		int i = 0;
		foreach (var n in nameList)
		{
			var obj = (GameObject)Instantiate(m_customListItemPrefab);
			obj.layer = m_listGrid.gameObject.layer;
			obj.transform.parent = m_listGrid.transform;
			// Rows drop 60 units each (120 times the 0.5 scale): row 3 sits at y 250 - 180 = 70.
			obj.transform.localPosition = new Vector3(0.0f, 250.0f - 120.0f * scaleValue * i, 1.0f);
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one * scaleValue;
			obj.GetComponent<UIDragScrollView>().scrollView = m_listPanelObject.GetComponent<UIScrollView>();
			// Any {0} in a name is replaced by that row's index.
			obj.GetComponent<UICustomListItemScript>().LabelText = string.Format(n, i);
			obj.GetComponent<UICustomListItemScript>().uniqID = i;
			// The callback reads m_type at click time and indexes the nameList captured for this
			// build by the row number.
			obj.GetComponent<UICustomListItemScript>().itemSelectCB = no =>
			{
				switch (m_type)
				{
					case SoundType.BGM:
						{
							CriSoundManager.PlayMainBgm(nameList[no]);
						}
						break;
					case SoundType.SESystem:
						{
							CriSoundManager.PlayCommonSe(nameList[no]);
						}
						break;
					case SoundType.SEAction:
						{
							if (m_atomSEAction != null)
							{
								m_atomSEAction.Play(nameList[no]);
							}
						}
						break;
					case SoundType.Voice:
						{
							int id = m_voiceIdList[no];
							PilotParameter p = CsvbManager.PilotParameter[id];
							if (p != null)
							{
								// The cue sheet name is the pilot number zero-padded to six
								// digits, so 12 gives VOICE000012; the voice plays only after its
								// acb finishes loading.
								string name = string.Format("VOICE{0:D6}", p.m_no);
								CriSoundManager.SetActionVoiceCueSheet(name);
								CriSoundManager.StartLoadAcb(name, () =>
								{
									string pt = m_voiceNameTbl[no % m_voiceNameTbl.Length];
									CriSoundManager.PlayActionVoice(gameObject, name, pt);
								});
							}
						}
						break;
				}
			};

			++i;
		}
	}

	// サウンドメニューの削除
	private void ReleaseSoundMenu()
	{
		if (m_listGrid == null) {
			return;
		}

		for( int i = 0; i < m_listGrid.transform.childCount; ++i ){
			var trans = m_listGrid.transform.GetChild( i );
			var col = trans.GetComponent<BoxCollider>();
			// Destroy is deferred to the end of the frame, so childCount holds steady during the
			// loop; disabling the collider stops the rows being removed from taking clicks in the
			// meantime.
			col.enabled = false;
			Destroy( trans.gameObject );
		}
	}

	// 止めるボタン
	public void OnStop()
	{
		CriSoundManager.StopMainBgm();
		CriSoundManager.StopCommonSe();
		if (m_atomSEAction != null)
		{
			m_atomSEAction.Stop();
		}
	}

	// 地球レッドドームへボタン
	public void OnGoHome()
	{
		var sm = SceneManager.Ref;

		// サウンドテストから直接呼ばれている場合はここでシーン移動
		if( sm.m_startSceneNo != SceneNo.Invalid ){
			ScreenSwitch.GotoScene(SceneNo.MyPage, string.Empty);
		}
	}
}
