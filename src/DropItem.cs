/*
 * A dropped pickup item. DropObject starts it: the item rises on a tween, and its sprite is cut
 * from an atlas by rewriting the mesh UVs. After that, Update projects the item and the local
 * player into UI-camera space and collects the item through GetItem when the player's size-based
 * radius reaches it. A container item is also collected whenever the mission progress check
 * passes. A lifetime timer runs only while the mission state is Action. In the last 5 seconds the
 * item blinks. When the timer expires, the item hides, plays a vanish effect, and after 3 more
 * seconds calls the OnDestroyCB callback and destroys itself.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{

	public UnityEngine.MeshRenderer m_renderer;
	public UIAtlas m_atlas;
	/// <summary>
	/// Indexed by (int)ITEM_TYPE in DropObject, so it needs an entry at the position of every type
	/// that gets dropped.
	/// </summary>
	public string[] m_texturesName;
	public TweenPosition m_tweenPos;
	public delegate void CallBack(DropItem item);
	/// <summary>
	/// Invoked with this item right before Destroy, both on pickup and at the end of the vanish
	/// phase, so OnDestroyCB must be set before either can happen.
	/// </summary>
	private CallBack m_cb = null;
	public MeshRenderer m_shadowRenderer;	// 影

	/// <summary>
	/// DropObject tweens from m_lowPos to m_highPos, so the item rises one unit from its local
	/// origin.
	/// </summary>
	private Vector3 m_highPos = Vector3.up;
	private Vector3 m_lowPos = Vector3.zero;

	public CallBack OnDestroyCB {
		set { m_cb = value; }
	}

	//アイテムの種類
	public enum ITEM_TYPE{
		NONE =0,    //初期値
		ATK,		//攻撃
		ATK_P,		//攻撃（％）
		DEF,		//防御
		DEF_P,		//防御（％）
		SPD,		//機動性
		SPD_P,		//機動性（％）
		SP_P,		//SP回復量（％）
		SP_MAX,		//SP回復量
		HP_M,		//HP小回復
		HP_L,		//HP大回復
		SUPPORT,	//支援能力
		MATCHLESS,	//無双
		HP_M_TEAM,	//HP小回復（チーム
		HP_L_TEAM,	//HP大回復（チーム
		CONTAINER_B,//ブロンズ
		CONTAINER_S,//シルバー
		CONTAINER_G,//ゴールド
		/// <summary>
		/// NUM is an alias of ITEM_TYPE_NUM, which equals 18, the count of the values before it.
		/// </summary>
		ITEM_TYPE_NUM, NUM = ITEM_TYPE_NUM,
	}
	
	//デフォルト値
	private	ITEM_TYPE	m_itemType = ITEM_TYPE.NONE;
	private Material	m_material;

	private int		m_textureWidth;
	private	int		m_textureHeight;
	/// <summary>
	/// Default only; DropObject overwrites it with the caller's time.
	/// </summary>
	private float   m_lifeTime   = 20.0f;
	/// <summary>
	/// Counts up to m_lifeTime first, then is reset to 0 and reused to count the 3-second vanish
	/// phase.
	/// </summary>
	private float	m_currentTime = 0f;
	
    private EffectObject m_effectObject;
    private EffectObject m_effectDeleteObject;
	
	/// <summary>
	/// Once set, pickup checks stop and the timer counts the vanish delay instead of the lifetime.
	/// </summary>
	private bool	m_isDelete = false;
	
	private Vector3 m_itemPos_ui;
	private Vector3 m_itemPos_sc;
	private Camera m_2dcamera = null;
	private Camera m_3dCamera = null;

	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{

		// カメラ取得
		if (m_3dCamera == null) {
			m_3dCamera = Camera.main;
		}

		if(m_2dcamera == null){
			// The UI camera is looked up by tag each frame until it is found, then cached.
			m_2dcamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();

		}
		
		if(!m_isDelete && GlobalReferenceManager.GetPilotPlayerList != null && m_3dCamera != null && m_2dcamera != null)
		{
			//3D空間の座標を2Dに変換
			m_itemPos_sc	= m_3dCamera.WorldToScreenPoint(m_renderer.transform.position);
			// The item's screen point is taken into the UI camera's world space; only x and y are
			// compared later.
			m_itemPos_ui	= m_2dcamera.ScreenToWorldPoint(m_itemPos_sc);

			foreach (PilotPlayer p in GlobalReferenceManager.GetPilotPlayerList)
			{
				if(p == null) continue;
				
				// Only the locally controlled player can collect items here.
				if (p != PilotPlayer.PlayerController) continue; 

				PilotPlayer p2=p;
				
				if (p2.m_actionController == null){
					continue;
				}
				
				if(p2.m_actionController.CurrentHitPoint <= 0 ||
				   p2.m_actionController.IsGhost){
					continue;
				}

				Vector3 playerPos = p.transform.position;
				// Raises the measured point by a per-size offset from ActionConstData. A size not
				// listed gets no offset and a radius of 0, so it never collects by distance.
				switch((UnitParameter.Size) p2.m_actionController.UnitParameter.m_size){
				case UnitParameter.Size.SS:
					playerPos.y += CsvbManager.ActionConstData[233].m_valueF;
					break;
				case UnitParameter.Size.S:
					playerPos.y += CsvbManager.ActionConstData[235].m_valueF;
					break;
				case UnitParameter.Size.M:
					playerPos.y += CsvbManager.ActionConstData[237].m_valueF;
					break;
				case UnitParameter.Size.L:
					playerPos.y += CsvbManager.ActionConstData[239].m_valueF;
					break;
				case UnitParameter.Size.LL:
					playerPos.y += CsvbManager.ActionConstData[241].m_valueF;
					break;
				}
				//3D空間の座標を2Dに変換
				Vector3 playerPos_sc = m_3dCamera.WorldToScreenPoint(playerPos);
				Vector3 playerPos_ui = m_2dcamera.ScreenToWorldPoint(playerPos_sc);
				float raidus = 0f;
				switch((UnitParameter.Size) p2.m_actionController.UnitParameter.m_size){
				case UnitParameter.Size.SS:
					raidus = CsvbManager.ActionConstData[234].m_valueF;
					break;
				case UnitParameter.Size.S:
					raidus = CsvbManager.ActionConstData[236].m_valueF;
					break;
				case UnitParameter.Size.M:
					raidus = CsvbManager.ActionConstData[238].m_valueF;
					break;
				case UnitParameter.Size.L:
					raidus = CsvbManager.ActionConstData[240].m_valueF;
					break;
				case UnitParameter.Size.LL:
					raidus = CsvbManager.ActionConstData[242].m_valueF;
					break;
				}
				//距離を測る
				float Leng = Vector3.Distance(new Vector3(m_itemPos_ui.x, m_itemPos_ui.y, 0), new Vector3(playerPos_ui.x, playerPos_ui.y, 0));
				
				if (raidus > Leng) {
					//取得
					GetItem(p);
					break;
				} else if (MissionManager.Ref != null && MissionManager.Ref.MissionProgressCheck()) {
					switch(m_itemType)
					{
					case ITEM_TYPE.CONTAINER_B:
					case ITEM_TYPE.CONTAINER_S:
					case ITEM_TYPE.CONTAINER_G:
						GetItem(p);
						break;
					}

					break;
					
				}
			}
		}
		
		// Both the lifetime and the vanish delay freeze while the mission is not in the Action
		// state.
		if (IsCountTime ())
		{
			if (m_isDelete)
			{
				if (m_currentTime > 3.0f)
				{
				    m_cb(this);
	
				    Destroy(gameObject);

				}
				else
				{
					m_currentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				}

			} else
			{
                if (m_currentTime > m_lifeTime)
                {

					// Collision and the mesh are hidden at once, while the vanish effect plays
					// during the 3-second delay that follows.
					GetComponent<Collider>().enabled = false;
					GetComponentInChildren<MeshRenderer>().enabled = false;
					m_isDelete = true;
					m_currentTime = 0;
					DeleteObject();

                }
                else
                {
                    if (m_lifeTime - m_currentTime <= 5.0f)
                    {
                        // Visible only when the time mod 0.2 is above 0.1, so the item toggles
                        // every 0.1 s. At 15.05 it is hidden; at 15.15 it is shown.
                        m_renderer.enabled = (m_currentTime % 0.2f) > 0.1f;
                    }
                    m_currentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                }
			}
		}
	}


	/// <summary>
	/// ドロップアイテムの出現
	/// </summary>
	public void DropObject(ITEM_TYPE type,float time)
	{
		m_currentTime = 0f;
		m_lifeTime = time;
		m_tweenPos.from = m_lowPos;
		m_tweenPos.to = m_highPos;
		m_tweenPos.enabled = true;
		m_itemType = type;
		// The texture name picks the sprite whose region is written into the mesh UVs.
		SetUV (m_texturesName[(int)type]);
        m_effectObject = EffectObject.Create(gameObject, "effItemApper", -1, null);
        m_effectObject.SetSE("SESystem", "SE_SYSTEM06");
        m_effectObject.PlayOneShot(transform.position);
	}
	
	/// <summary>
	/// ドロップアイテムの消滅
	/// </summary>
	private void DeleteObject()
	{
        m_effectDeleteObject = EffectObject.Create(gameObject, "effItemApper", null, 2f, 1f, -1, null);
        m_effectDeleteObject.SetSE("SESystem", "SE_SYSTEM07");
        m_effectDeleteObject.PlayOneShot(transform.position);
		m_shadowRenderer.enabled = false;
	}
	
	private void SetUV(string texName)
	{
		// The material's main texture size is used to normalize the atlas sprite rectangle.
		m_material = GetComponentInChildren<Renderer>().sharedMaterial;
		Texture tex = m_material.mainTexture;
		
		m_textureWidth = tex.width;
		m_textureHeight = tex.height;
		
		UISpriteData sprite = m_atlas.GetSprite (texName);
		
		//スプライトがなかったら終了
		if(sprite == null) { return; }
		
		//アトラスからスプライトを撮ってくる
		int y = m_textureHeight - sprite.y - sprite.height;
		
		Vector2 minUV = new Vector2(sprite.x / (float)m_textureWidth, y / (float)m_textureHeight);
		// Holds the sprite's size in UV units, not its far corner; it is added to minUV below.
		Vector2 maxUV = new Vector2 (sprite.width / (float)m_textureWidth, sprite.height / (float)m_textureHeight);
		
		MeshFilter Filter = GetComponentInChildren<MeshFilter> ();
		
		// Reading MeshFilter.mesh gives this object its own mesh instance, so the UV change
		// affects only this item.
		Mesh mesh = Filter.mesh;
		
		// The UVs go in the order bottom-left, top-right, bottom-right, top-left, so the mesh's
		// four vertices must follow that order.
		mesh.uv = new Vector2[] {
			new Vector2(minUV.x, minUV.y),
			new Vector2(minUV.x+maxUV.x, minUV.y+maxUV.y),
			new Vector2(minUV.x+maxUV.x, minUV.y),
			new Vector2(minUV.x, minUV.y+maxUV.y),
		};
		
	}

	/// <summary>
	/// アイテム取得
	/// </summary>
	/// <param name="player">Player.</param>
	private void GetItem(PilotPlayer player)
	{
		//自分が操作している時はRPCを使用
		PhotonView view = player.m_actionController.MyPhotonView;
		
		// Only the client that owns the player's view sends the RPC to all clients, with the item
		// type as an int.
		if(view != null && view.isMine) {
			view.RPC ("GetItem", PhotonTargets.All, new System.Object[] { (int)m_itemType});
		}


		// The callback, Destroy and sound run on every client that detects the pickup, whether or
		// not it sent the RPC.
		m_cb(this);
		Destroy(gameObject);
		CriSoundManager.PlayCommonSe("SE_SYSTEM02");
	}

	/// <summary>
	/// ミッション中以外はカウントしない
	/// </summary>
	/// <returns><c>true</c>, if count time was ised, <c>false</c> otherwise.</returns>
	private bool IsCountTime()
	{
		// With no MissionManager present, time always counts.
		bool isCount = true;

		if (MissionManager.Ref != null) {
			MissionManager.MissionState state = MissionManager.Ref.missionState;
			if(state != MissionManager.MissionState.Action){
				isCount = false;
			}
		}
		return isCount;
	}
}
