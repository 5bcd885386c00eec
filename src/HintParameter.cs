//
// ガイドの設定を記述したlistのデータ
//
public class HintParameter
{
	public int		m_no;
	public string	m_name;
	public string	m_textureName;
	
	public int		m_PageCode;
	/// <summary>
	/// The four MessageEndTrans fields together name where to go after the message: a scene, then
	/// its area type, mission type and mission number.
	/// </summary>
	public int		m_MessageEndTransScene;					// 終了後に遷移するシーン番号
	public int		m_MessageEndTransAreaType;				// 遷移するシーンのエリアタイプ
	public int		m_MessageEndTransMissionType;			// 遷移するシーンのミッションタイプ
	public int		m_MessageEndTransMission;				// 遷移するシーンのミッションNo
	
	// それぞれの情報
	public string	m_word;
	public string	m_onePictureName;		// ローカライズしない場合はそのまま、する場合は拡張子まで入れること

	// 条件
	public int		m_sceneNo;				//シーンNO
	public string	m_questId;				//クエストID
	public int		m_routeNo;				//ルート情報(１始まり)
	public int		m_tutorialEnable;		//チュートリアルが有効化いくつか
	public int		m_tutorialFlg;			//チュートリアルフラグ
	public int		m_endTutorialFlg;		//チュートリアル終了フラグ
	public int		m_userLevel;			//レベル

	// タップ有効化設定
	public int		m_arrowEnable;			//矢印を表示する
	public float	m_arrowX;				//矢印表示位置
	public float	m_arrowY;
	public int		m_arrowReversal;		//矢印方向(反転させる)

	/// <summary>
	/// Only five X/Y pairs exist, numbered 1 to 5, so this count has room for at most five areas.
	/// </summary>
	public int		m_TapEnableNum;			//tapを有効とする領域の数

	public float	m_tapEnableX1;			//タップが有効らとする座標
	public float	m_tapEnableY1;
	public float	m_tapEnableX2;
	public float	m_tapEnableY2;
	public float	m_tapEnableX3;
	public float	m_tapEnableY3;
	public float	m_tapEnableX4;
	public float	m_tapEnableY4;
	public float	m_tapEnableX5;
	public float	m_tapEnableY5;

	// オートスクロール設定
	public int		m_autoScrollEnable;		//オートスクロールを有効にする
	public float	m_autoScrollPosX;		//オートスクロール座標
	public float	m_autoScrollPosY;

	// ローカライズ後のファイル名
	public string OnePictureNameLocalize
	{
		get
		{
			// Computed again on every read: each access passes m_onePictureName to
			// StorageData.LocalizeBannerFileName and returns the result without caching it.
			return StorageData.LocalizeBannerFileName( m_onePictureName );
		}
	}
}
