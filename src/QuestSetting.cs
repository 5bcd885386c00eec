/*
 * Loads a per-quest stage layout from a text asset and publishes it through static members. Awake
 * maps quest ids to the assets in m_settingFiles. Setup(questId) then clears the shared static
 * state and parses the chosen asset line by line. It fills nodes (number→2D position), a route
 * (node numbers in order), generators keyed by route index, placed barricades, and item triggers.
 * Every static reader sees only what the most recent Setup call built. After parsing, the goal
 * route index goes to PhotonStageManager, and generators on the route are numbered in route order.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// クエストのステージセッティング
/// 　クエストIdが等しいファイル QS_????????.txt 
/// 　再抽選するたびに Setup(クエストId) を呼ぶこと
/// </summary>
public class QuestSetting: MonoBehaviour
{
	/// <summary>
	///  SerttingFile
	///  Inspectorで設定する
	/// </summary>
	public TextAsset[]	m_settingFiles ;

	/// <summary>
	/// クエストId、TextAssetファイル名、対応付け
	/// </summary>
	Dictionary<int,TextAsset>	m_index = new Dictionary<int, TextAsset>() ;

	/// <summary>
	/// STGにおける”根”の部分か否か？
	/// True: route要素が1以下
	/// </summary>
	public static bool	IsNonRootType {
		// True when the route is null or has zero or one entries.
		get {
			if( m_route == null ){
				return	true ;
			}
			if( m_route.Count <= 1 ){
				return	true ;
			}
			return	false ;
		}
	}
	/// <summary>
	/// ゴールに相当するROUTEのインデックス
	/// 未設定の場合は配列の一番最後のものを表す
	/// </summary>
	static int	m_goalRouteIndex = (-1) ;
	/// <summary>
	/// ゴールインデックス
	/// </summary>
	public static int	GoalRouteIndex {
		get {
			if( 0 <= m_goalRouteIndex ){
				return	m_goalRouteIndex ;
			}
			// With no goal set, a five-entry route returns 4 and an empty route returns -1.
			return	(m_route.Count - 1) ;	// 未設定の場合は、ルートの最後のインデックスを返す
		}
	}
	#region 局所構造体
	/// <summary>
	/// JenerateTagの代わり
	///  ▼情報
	///    ・STGノードリストの何番目のノードに配置されたか
	/// </summary>
	public class Generator
	{
		/// <summary>
		/// Holds -1 when the generator's node is not on the route.
		/// </summary>
		public int	m_routeIndex ;	// routeListの何番目のインデックスか
		public int	m_nodeIndex ;
		public	int	m_battleFieldNo ;
		public float	m_fieldSize ;
		/// <summary>
		/// MAPIDではなく障害物配置IDをセット
		/// </summary>
		public	int	m_csvbGenId ;
		/// <summary>
		/// Chains further generators placed at the same node, one for each extra id after the first
		/// on a gen line.
		/// </summary>
		public	Generator	m_link ;
		/// <summary>
		/// 構築
		/// </summary>
		public Generator( int	routeIndex, int nodeIndex,
						  float fieldSize, int csvbGenId )
		{
			m_routeIndex  = routeIndex ;
			m_nodeIndex   = nodeIndex ;
			m_fieldSize   = fieldSize ;
			m_csvbGenId   = csvbGenId ;
			m_link = null ;
			// Stays -1 unless Setup's final loop numbers it, which happens only for generators
			// stored under a route index.
			m_battleFieldNo = (-1) ;
		}
	}
	/// <summary>
	///  バリケード	MultiBarricadePoints.Instance.balistics[]相当
	/// </summary>
	public class Barricade
	{
		public	int	m_id ;
		public int	m_hp ;
		public	Vector2	m_pos ;
		public	DropItem.ITEM_TYPE	m_item ;	//	DropItemはクエスト終了ごとでクラス再生成され参照すると死ぬため、タイプだけ保持
		public Barricade( int id, int hp, float x, float z )
		{
			m_id	= id ;
			m_hp	= hp ;
			m_pos	= new Vector2( x, z ) ;
		}
		public Barricade( int id, int hp, float x, float z, DropItem.ITEM_TYPE item )
		{
			m_id	= id ;
			m_hp	= hp ;
			m_pos	= new Vector2( x, z ) ;
			m_item	= item ;	//	DropItemはクエスト終了ごとでクラス再生成され参照すると死ぬため、タイプだけ保持
		}
	}
	#endregion

	/// <summary>
	/// m_nodes is keyed by node number. m_route holds node numbers, not positions. m_generator is
	/// keyed by route index, or by the negated node number for off-route generators.
	/// </summary>
	static Dictionary<int, Vector2>	m_nodes = new Dictionary<int, Vector2>();
	static List<int>				m_route = new List<int>();
	static Dictionary<int,Generator>	m_generator = new Dictionary<int, Generator>() ;
	static List<Barricade>				m_barricade = new List<Barricade>() ;
	public static int	GeneratorCount {
		get {
			if( m_generator != null ){
				return	m_generator.Count ;
			}
			return	0 ;
		}
	}
	public static Generator	GetGenerator( int generatorIndex )
	{
		if( m_generator != null ){
			// The index is a position in the dictionary's enumeration order, not a route index; an
			// index outside 0..GeneratorCount-1 throws.
			Generator[]	gens = new Generator[ m_generator.Values.Count ] ;
			m_generator.Values.CopyTo( gens, 0 ) ;
			return	gens[generatorIndex] ;
		}
		return	null ;
	}
	public static Generator	GetGeneratorFromRouteIndex( int routeIndex )
	{
		// Returns null when no generator is stored under that route index.
		if( m_generator.ContainsKey( routeIndex ) ){
			return	m_generator[routeIndex] ;
		}
		return	null ;
	}
	public static Vector3	GetGeneratorPosition( Generator gen )
	{
		Vector3	v ;
		v = new Vector3() ;
		if( gen != null ){
			// The 2D node y becomes world z, and world y stays 0; a null gen yields the zero
			// vector.
			Vector2	p = m_nodes[gen.m_nodeIndex] ;
			v.x = p.x ;
			v.z = p.y ;
		}
		return	v ;
	}
	public static RandomMapMaker.RoomInfo	GetRoomInfo( int roomNo )
	{
		// Only -1 returns null; other negative or out-of-range numbers return a RoomInfo with no
		// fields set here.
		if( roomNo == (-1) ){	//	ROOM_INVALID
			return	null ;
		}

		RandomMapMaker.RoomInfo info = new RandomMapMaker.RoomInfo();

		float scale = PhotonStageManager.MapChipScale();

		if( roomNo >= 0 ){
			if( (m_route.Count > roomNo) ){
				int	ni = m_route[roomNo] ;
				// The node number is accepted when it is below the count of defined nodes.
				if( (m_nodes.Keys.Count > ni) ){
					Vector2		pos = m_nodes[ni] ;
					// Converts world position to map-chip units. For example, (30,12) at scale 4
					// gives (7.5,3), and truncation makes the center (7,3).
					Vector2		viewPos = new Vector2( pos.x/scale, pos.y/scale );
					info.m_no = roomNo ;
					info.m_centerFloat = viewPos ;
					info.m_center = new IPos2( (int)viewPos.x, (int)viewPos.y );
					info.m_sizeX = 1 ;
					info.m_sizeY = 1 ;
					Generator	gen = GetGeneratorFromRouteIndex(roomNo) ;
					if( gen != null ){
						// A room with a generator takes its field size, truncated, as both sizes;
						// otherwise it stays 1×1.
						info.m_sizeX = (int)gen.m_fieldSize ;
						info.m_sizeY = (int)gen.m_fieldSize ;
					}
				}
			}
		}
		return	info ;
	}
	public static int	GetNextRoomIndex( int nowRouteIndex )
	{
		int	index = nowRouteIndex ;
		if( index < 0 ){
			index = 0 ;	//	初期位置相当のINDEXを除く
		}
		// Scans from the given route index, inclusive, for the first index with a generator. With
		// generators at 2 and 5, a start of 3 gives 5. A start of 6 finds none and returns 6
		// unchanged.
		for( ; index < m_route.Count; index ++ ){
			if( m_generator.ContainsKey(index) ){
				
				return	index ;
			}
		}

		return	nowRouteIndex ;

	}
	public static Vector2	GetNode( int routeIndex )
	{
		// Throws if the route index is out of range or the node number was never defined.
		int	nodeIndex = m_route[routeIndex] ;	// ルートリストの番号からノードの番号を取得
		return	m_nodes[nodeIndex] ;
	}

	public static int	BarricadeCount {
		get {
			if( m_barricade != null ){
				return	m_barricade.Count ;
			}
			return	0 ;
		}
	}
	public static Barricade	GetBarricade( int barricadeIndex )
	{
		// Has no bounds check; the index must be below BarricadeCount.
		return	m_barricade[barricadeIndex] ;
	}
	/// <param name="questId">クエストID</param>
	public void Setup( int questId )
	{
		// An unknown id logs and returns, leaving the previous setup's static data in place.
		if( !m_index.ContainsKey( questId ) )
		{
			Debug.LogError( "クエストId(" + questId + "に対応したクエストセッティングファイル(QS_????????.txt)が見つかりませんでした." );
			return ;
		}
		TextAsset	ta = m_index[questId] ;

		m_generator.Clear();
		m_barricade.Clear();
		m_nodes.Clear();
		m_route.Clear();
		m_goalRouteIndex = (-1);

		if( DropItemManager.Ref != null ){
			DropItemManager.Ref.InitTrigger();
		}

		// Barricade templates live only for this parse, so a barr_set can use only templates from
		// earlier lines of the same file.
		Dictionary<int,Barricade>	barrList = new Dictionary<int, Barricade>(); ;

		// タブ・半角空白・全角空白⇒除去
		StringReader	sr = new StringReader( ta.text );

		int lineIndex = 0 ;
		for( string line = sr.ReadLine(); line != null; line = sr.ReadLine(), lineIndex ++ )
		{
			if( string.IsNullOrEmpty( line ) ){
				continue ;
			}

			// Every space, full-width space and tab is removed before text after // is cut and the
			// line is lowercased. So "Node, 1, 2.5" becomes "node,1,2.5".
			line = line.Replace( " ", string.Empty );
			line = line.Replace( "　", string.Empty );
			line = line.Replace( "\t", string.Empty );

			Debug.Log( line );
			int	index ;
			index = line.IndexOf( "//" ) ;
			if( index >= 0 ){
				line = UtilityScript.StringRemove( line, index );
			}
			if( string.IsNullOrEmpty( line ) ){
				continue ;
			}
			line = line.ToLower();
			string[]	tokens = line.Split(',') ;
			if( tokens == null ){
				continue ;
			}
			// Lines with an unrecognised first token are ignored.
			switch( tokens[0] )
			{
			case	"node":
				try{
					// A duplicate node number is logged, the first definition is kept, and parsing
					// moves to the next line.
					if( m_nodes.ContainsKey(int.Parse(tokens[1])) ){
						Debug.LogError( "QuestSetting<"+ta.name+">: Node" + tokens[1] + "番が多重に設定されています" );
						continue ;
					}
					m_nodes.Add(int.Parse(tokens[1]),new Vector2(float.Parse(tokens[2]),float.Parse(tokens[3]))) ;
				}
				catch{
					Debug.LogError( "QuestSetting<" + ta.name + ">: " + lineIndex +"行目でnodeエラー！\n" + line );
				}
				break ;
			case	"route":
				try{
					if( tokens == null || tokens.Length < 2 ){
						Debug.LogError( "QuestSetting<" + ta.name + ">:  routeが設定されていません" );
						continue ;
					}
					for( int i = 1; i < tokens.Length; i ++ )
					{
						int	nodeNo = -1 ;
						if( int.TryParse( tokens[i], out nodeNo ) ){
							// Each entry is checked against the node count, so nodes must be
							// defined before route lines. A non-integer entry ends the rest of
							// that line. Several route lines append to one route.
							if( m_nodes.Count <= nodeNo ){
								Debug.LogError( "QuestSetting<" + ta.name + ">: Node=" + nodeNo + "番が設定されていません" );
							}else{
								m_route.Add( nodeNo ) ;
							}
						}else{
							Debug.LogError( "QuestSetting<" + ta.name + ">: route設定に記載ミスがあるようです[ " + tokens[i] + " ]" );
							break ;
						}
					}
				}
				catch{
					Debug.LogError( "QuestSetting<" + ta.name + ">: " + lineIndex +"行目でrouteエラー！\n" + line );
				}
				break ;

			case	"gen":
				try{
					{
						int	nodeNo = int.Parse( tokens[1] ) ;
						if( !m_nodes.ContainsKey( nodeNo ) ){
							Debug.LogError( "QuestSetting<" + ta.name + ">: ジェネレーター" + nodeNo + "番と一致するNode番号が見つかりませんでした。" );
							continue ;
						}
						int	routeIndex = -1 ;
						// Only the first occurrence of the node in the route is used, so gen lines
						// must follow the route lines.
						for( int i = 0; i < m_route.Count; i ++ ){
							if( m_route[i] == nodeNo ){
								routeIndex = i ;
								break ;
							}
						}
						//	ROOT位置にも配置できるように
						if( routeIndex < 0 ){
							Debug.Log( "QuestSetting<" + ta.name + ">:  Route上にないNode（" + nodeNo + "番）位置にジェネレーターが配置されました。" );
						}else{
							Debug.Log( "QuestSetting<" + ta.name + ">:  Route" + routeIndex + "番の位置にジェネレーター(Node " + nodeNo + ")番が配置されました。" );
						}
						float fieldSize = float.Parse( tokens[2] );
						Generator gen = null;
						// Tokens from index 3 onward are obstacle-layout ids. The first creates
						// the stored generator, and each later one is linked after the previous.
						// For example, "gen,4,10,7,8" gives two linked generators of size 10.
						for( int i=3; i<tokens.Length; i++ )
						{
							string token = tokens[i];
							if( string.IsNullOrEmpty( token ) ){
								continue ;
							}
							if( i==3 )
							{
								gen = new Generator( routeIndex, nodeNo, fieldSize, int.Parse( token ) );
								int	genSetIndex = routeIndex ;
								if( routeIndex < 0 ){
									// Keys off-route generators by the negated node number,
									// keeping them apart from route indices.
									genSetIndex = (-nodeNo) ;
								}
								// A second generator for the same key makes Add throw; the catch
								// logs it as a gen error.
								m_generator.Add( genSetIndex , gen );
							} 
							else
							{
								gen.m_link = new Generator( routeIndex, nodeNo, fieldSize, int.Parse( token ) );
								gen = gen.m_link;
							}
						}
						// The goal becomes the greatest route index holding a generator.
						if( routeIndex >= 0 && m_goalRouteIndex < routeIndex ){
							m_goalRouteIndex = routeIndex ;
						}
					}
				}
				catch{
					Debug.LogError( "QuestSetting<" + ta.name + ">: " + lineIndex +"行目でgenエラー！\n" + line );
				}
				break;
		
			case "barr":	// 固定障害物定義
				try
				{
					// Format: barr,template number,id,hp; a repeated template number throws on Add
					// and is logged.
					int	barrNo		= int.Parse( tokens[1] ) ;
					int id			= int.Parse( tokens[2] ) ;
					int hp			= int.Parse( tokens[3] ) ;

					barrList.Add( barrNo, new Barricade( id, hp, 0, 0 ) );
				}
				catch{
					Debug.LogError( "QuestSetting<"+ta.name+">: " + lineIndex + "行目でbarrエラー！\n" + line );
				}
				break ;

			case "barr_set":	// バリケ配置
				try
				{
					int	barrNo	= int.Parse( tokens[1] );
					float x		= float.Parse( tokens[2] ) ;
					float z		= float.Parse( tokens[3] ) ;
					{
						DropItem.ITEM_TYPE	itemtype = DropItem.ITEM_TYPE.NONE ;
						System.Type	type = itemtype.GetType() ;
						if( tokens.Length >= 5 ){
							// Picks one item name at random from token 4 to the last and parses it
							// as an ITEM_TYPE; otherwise NONE. For example,
							// "barr_set,1,3,4,potion,bomb" yields POTION or BOMB.
							int i = UnityEngine.Random.Range( 4, tokens.Length);
							itemtype = (DropItem.ITEM_TYPE)System.Enum.Parse( type, tokens[i].ToUpper() ) ;
						}
						// Throws when the template number was not defined by an earlier barr line;
						// the catch logs it.
						Barricade barr	= barrList[barrNo];
						m_barricade.Add( new Barricade( barr.m_id, barr.m_hp, x, z, itemtype ) ) ;
					}
				
				}
				catch{
					Debug.LogError( "QuestSetting<"+ta.name+">: " + lineIndex + "行目でbarr_setエラー！\n" + line );
				}
				break ;

			case "preset_item":	// アイテム単発配置（現状は任意床のみ）
				{
					try
					{
						// Format: preset_item,floor type,count; the line is skipped when no
						// DropItemManager exists.
						if( DropItemManager.Ref != null ){
							int floortype      = int.Parse( tokens[1] );
							int num            = int.Parse( tokens[2] );
							DropItemManager.Ref.SetSupportItemTrigger( num, (DropItemManager.DropItemTrigger.FloorType)(floortype) );
						}
					}
					catch{
						Debug.LogError( "QuestSetting<"+ta.name+">: " + lineIndex + "行目でpreset_itemエラー！\n" + line );
					}
				}
				break ;
			}
		}
		sr.Close();
		// Runs only when the goal route index is above 0, and passes the goal index plus one to
		// the stage manager.
		if( 0 < m_goalRouteIndex ){
			if( PhotonStageManager.Ref != null ){
				PhotonStageManager.Ref.InitGeneratorList( (m_goalRouteIndex + 1) );
			}
		}
		Debug.Log( "QuestSetting<" + ta.name + ">: ノード情報---------------" );
		foreach( Vector2 pos in m_nodes.Values ){
			Debug.Log( pos.ToString() );
		}

		Debug.Log( "QuestSetting<" + ta.name + ">: ルート情報---------------" );
		// Battle field numbers start at 1 and follow route order.
		int	genIndex = 1 ;
		for( int i = 0; i < m_route.Count; i ++ ){
			int nodeNo = m_route[i] ;
			if( !m_generator.ContainsKey(i) ){
				Debug.Log( "[" + nodeNo + "]" );
			}else{
				Generator	gen = m_generator[i] ;
				Debug.Log( "[" + nodeNo + "]→Generator={ fieldSize=" + gen.m_fieldSize + ", CsvbGenId=" + gen.m_csvbGenId + ", node position("+ m_nodes[gen.m_nodeIndex].ToString() + ") }" );
				gen.m_battleFieldNo = genIndex ++ ;
			}
		}
	}

	void Initialize()
	{
		m_index.Clear();

		foreach( TextAsset ta in m_settingFiles )
		{
			if( ta == null ){
				continue;
			}
			// An asset named "QS_00000012" maps to id 12. A non-numeric remainder or a repeated id
			// throws from Awake.
			string idText = ta.name.Replace( "QS_", string.Empty );
			idText = idText.Replace( ".txt", string.Empty );
			int qid = int.Parse( idText );
			m_index.Add( qid, ta );
		}
	}
	private static bool	IsValidate {
		get {
			// Requires at least one node and one route entry.
			if( m_nodes.Count > 0 && m_route.Count > 0 ){
				return	true ;
			}
			return	false ;
		}
	}

	public	static void Reflesh()
	{
		// Clears only nodes and route; generators, barricades and the goal index keep their values
		// until the next Setup.
		m_nodes.Clear();
		m_route.Clear();
	}

	#region MonoBehaviour methods
	// Awake is called after creation game object.
	void Awake()
	{
		Initialize();
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	#endregion
}
