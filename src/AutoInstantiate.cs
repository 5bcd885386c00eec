/*
 * Instantiates prefabs at startup, the Awake list during Awake and the Start list during Start,
 * each through Create. Create clones the prefab and can strip the clone suffix from its name. It
 * can then reparent the clone under m_parent or this object, and finally sets the clone's local
 * transform according to m_transformSetting. Null prefab entries are skipped.
 */
using UnityEngine;

//-----------------------------------------------------------
// 自動Instance生成
//-----------------------------------------------------------
public class AutoInstantiate : MonoBehaviour
{
	// 設定クラス /////////////////////////////////////////////

	// 座標設定
	public enum TransformSetting
	{
		Reset,		// リセット
		KeepWorld,	// ワールド空間にある状態を維持
		KeepLocal,	// ローカル空間にある状態を維持
	}

	// インスペクタ設定変数 //////////////////////////////////

	public GameObject[]		m_awakeList;			// エントリーするインスタンスGameObject配列
	public GameObject[]		m_startList;			// エントリーするインスタンスGameObject配列
	public bool				m_setParent = true;		// 設定すると指定したオブジェクト下に移動する
	public bool				m_eraseCloneOfName = true;		// 末尾の(Clone)文字を削除する
	public Transform		m_parent;				// セット先
	public TransformSetting	m_transformSetting;		// どのような状態でインスタンスするか

	void Awake()
	{
		foreach( GameObject nowObject in m_awakeList )
		{
			Create( nowObject );
		}
	}

	void Start()
	{
		foreach( GameObject nowObject in m_startList )
		{
			Create( nowObject );
		}
	}

	//-----------------------------------------------------------
	// インスタンス生成
	//-----------------------------------------------------------
	void	Create( GameObject obj )
	{
		if ( obj == null )
		{
			return;
		}

		// 一旦インスタンスをロカールにもってくる
		GameObject instance	= Instantiate(obj) as GameObject;
		if ( instance == null )
		{
			return;
		}

		if ( m_eraseCloneOfName==true )
		{
			UtilityScript.RemoveCloneName( instance );
		}

		///// ローカル情報バックアップ /////////////////////////////////

		Vector3	localPosition	= new Vector3();	
		Vector3	localRotation	= new Vector3();
		Vector3	localScale		= new Vector3();
		
		// Instantiate without a parent puts the clone at the scene root, so these local values
		// equal the prefab root's own pose. They are saved now because assigning a parent below
		// keeps the world pose and rewrites the local values.
		if ( m_transformSetting == TransformSetting.KeepLocal )
			{
				localPosition.Set( instance.transform.localPosition.x,	instance.transform.localPosition.y,		instance.transform.localPosition.z );
				localRotation.Set( instance.transform.localEulerAngles.x,instance.transform.localEulerAngles.y,	instance.transform.localEulerAngles.z );
				localScale.Set(	   instance.transform.localScale.x,instance.transform.localScale.y,				instance.transform.localScale.z );
			}

		//////////////////////////////////////////////////////////////

		// 設定
		if ( m_setParent==true )
		{
			// A null m_parent falls back to this component's own transform.
			if ( m_parent == null )
			{
				instance.transform.parent = transform;
			}
			else
			{
				instance.transform.parent = m_parent;
			}
		}


		///// ローカル情報反映 /////////////////////////////////

		switch ( m_transformSetting )
		{
		// Resets relative to the new parent, or to the scene root when m_setParent is false.
		case TransformSetting.Reset:
			instance.transform.localPosition	= Vector3.zero;
			instance.transform.localEulerAngles	= Vector3.zero;
			instance.transform.localScale		= Vector3.one;
			break;

		// Assigning transform.parent already kept the world pose, so nothing more is needed.
		case TransformSetting.KeepWorld:
			break;

		case TransformSetting.KeepLocal:
			{
				instance.transform.localPosition	= localPosition;
				instance.transform.localEulerAngles	= localRotation;
				instance.transform.localScale		= localScale;
			}
			break;
		}
	}
}
