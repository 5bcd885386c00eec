/*
 * Turns a 3D marker placed in front of a character toward the exit that leads to the next room.
 * Start puts the marker at m_distance ahead and m_height up, finds the owning PhotonPlayerSet and
 * maps one atlas sprite onto the mesh UVs. With m_autoSearch on, Update shows the marker to pilots
 * only while the current room has a passage to a higher-numbered room, caches that room's exit
 * tiles when the room number changes, and picks which tile to aim at. Every frame ends by turning
 * m_rootObj toward m_directionPosition.
 */
using UnityEngine;

public class TravelingDirection : MonoBehaviour
{
	public GameObject	m_rootObj;				//	親のオブジェクト
	public UIAtlas		m_atlas;				//	スプライトのアトラス
	public string		m_textureName;			//	遷移先の方向に変化するスプライトテクスチャの名前
	public Vector3		m_directionPosition;	//	方向を指すポジション

	public MeshRenderer			m_meshRenderer;		//	メッシュレンダラー
	public float				m_distance = 2.5f;	//	オブジェクトを表示する距離
	public float				m_height = 0.5f;	//	オブジェクトの表示座標を高さ方向に動かす
	public bool					m_autoSearch = true;//	自動で方向を割り出す機能をオンにする(falseで使うと手動になる)

	private Material			m_material;			//	マテリアル
	private int					m_textureWidth;		//	テクスチャ横幅
	private int					m_textureHeight;	//	テクスチャ縦幅
	private PhotonStageManager	m_stageManager;		//	ステージマネージャー
	private IPos2[]				m_doorwaysPos;		//	部屋連接入口の座標
	/// <summary>
	/// 9999 acts as a no-room value, so the first room found always differs and triggers an exit
	/// lookup.
	/// </summary>
	private int					m_nowRoomNo = 9999;	//	現在の部屋番号

	private bool 				m_isExitDoor;		//	ドアが見つかったフラグ

	private PhotonPlayerSet		m_charaSet;

	void Start ()
	{
		m_stageManager = PhotonStageManager.Ref;
		// Update applies the same offset again every frame, so changes to distance or height take
		// effect while running.
		transform.localPosition = new Vector3(0,m_height,m_distance);
		
		m_charaSet = transform.GetComponentInParent<PhotonPlayerSet>();
		
		SetUV (m_textureName);
	}

	void Update ()
	{
		if (m_autoSearch == true) {
			transform.localPosition = new Vector3(0,m_height,m_distance);
			RandomMapMaker.RoomInfo info = m_stageManager.GetRoomInfo(m_rootObj.transform.position);
			if(m_charaSet.m_playerMode == Pilot.PLAYER_MODE.PILOT )
			{
			if (info != null)
			{
				m_isExitDoor = false;
				
				// The marker is shown only when CheckDestroyRoomGenerator is true for the room and
				// a passway leads to a higher room number with at least one tile; the inner loop
				// breaks at its first element, so it only tests for a non-empty list.
				if (m_stageManager.CheckDestroyRoomGenerator(info.m_no))
				{
					foreach (RandomMapMaker.PasswayInfo passwayInfo in info.m_passWayInfo)
					{
						if (passwayInfo.m_nextRoomNo > info.m_no)
						{
							foreach (IPos2 pos in passwayInfo.m_passways)
							{
								m_isExitDoor = true;
								break;
							}
						}
					}
				}
				
				m_meshRenderer.enabled = m_isExitDoor;
			}
			else
			{
				// Outside any room, a pilot always sees the marker.
				m_meshRenderer.enabled = true ;

			}
		} else {
			m_meshRenderer.enabled = false ;
		}

			if (info != null && info.m_doorways != null)
			{
				if (m_nowRoomNo != info.m_no)
				{
					m_nowRoomNo = info.m_no;
					// Exits are requested from the current room to the next number, for example
					// from room 3 to room 4.
					m_doorwaysPos = PhotonStageManager.Ref.GetExitPositionToNextRoom(m_nowRoomNo,m_nowRoomNo+1);
				}

				if (m_doorwaysPos != null)
				{
					// It aims at the first doorway tile. Once the root is closer to it than
					// m_distance (say 2.0 against 2.5), it aims at the second tile instead, so the
					// marker keeps pointing onward; this needs at least two tiles.
					Vector3 pos = m_stageManager.MapChipToWorldPosition(m_doorwaysPos[0].x, 0.0f, m_doorwaysPos[0].y);
					
					m_directionPosition = pos;
					
					float distance = Vector3.Distance(m_rootObj.transform.position, m_directionPosition);
					if (distance < m_distance)
					{
						m_directionPosition = m_stageManager.MapChipToWorldPosition(m_doorwaysPos[1].x, 0.0f, m_doorwaysPos[1].y);
					}
				}
			}
			else if (m_doorwaysPos != null)
			{
				// Outside a room, it keeps aiming at the second doorway tile of the last room
				// visited.
				m_directionPosition = m_stageManager.MapChipToWorldPosition(m_doorwaysPos[1].x, 0.0f, m_doorwaysPos[1].y);
			}
		}
		// This runs even with m_autoSearch off, using whatever m_directionPosition was set by
		// hand.
		m_rootObj.transform.LookAt (m_directionPosition);
	}

	//----------------------------------------------------------------------------
	/*!
	 * @brief	UV情報の設定処理
	 * @param	texName 作成したいスプライトの名前を指定
	*/
	//----------------------------------------------------------------------------
	void SetUV (string texName)
	{
		// The texture size comes from the renderer's shared material, not from the atlas object.
		m_material = renderer.sharedMaterial;
		Texture texture = m_material.mainTexture;
		m_textureWidth = texture.width;
		m_textureHeight = texture.height;
		
		UISpriteData spData = m_atlas.GetSprite( texName );
		
		Vector2 coordinates;
		Vector2 size;
		
		// Atlas sprite rectangles count y from the top, UVs from the bottom: with a
		// 1024-pixel-high texture and a sprite at y 100 and 50 pixels high, yy is 874 and v is
		// about 0.853.
		int yy = m_textureHeight - spData.y - spData.height;
		coordinates = new Vector2( (float)spData.x / m_textureWidth, (float)yy / m_textureHeight);
		size		= new Vector2( (float)spData.width / m_textureWidth, (float)spData.height / m_textureHeight );
		
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// MeshFilter.mesh gives this renderer its own mesh instance, so the UV change does not
		// affect other objects sharing the mesh.
		Mesh mesh = meshFilter.mesh;
		
		float x = coordinates.x;
		float y = coordinates.y;
		float width = size.x;
		float height = size.y;
		
		// UVs are assigned as bottom-left, top-right, bottom-right, top-left, and this order must
		// match the mesh's vertex order.
		mesh.uv = new Vector2[] {
			new Vector2( x, y),
			new Vector2( x+width, y+height ),
			new Vector2( x+width, y),
			new Vector2( x, y+height ),
		};
	}
	
}
