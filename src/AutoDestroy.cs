/*
 * Destroys its own GameObject when the m_key trigger fires: on the first Update, when m_keyObject
 * goes inactive, or after m_time seconds. None never fires.
 */
using UnityEngine;

//-----------------------------------------------------------
// 自分自身を自動デストロイ
//-----------------------------------------------------------
public class AutoDestroy : MonoBehaviour
{
	public enum DestroyKey {
		None,
		ActiveOff,		// KeyObjectが非アクティブになる
		FirstUpdate,	// 最初のアップデートでデストロイ
		Timer,			// m_time秒後にデストロイ
	}

	public DestroyKey	m_key;	// デストロイを行うトリガー
	public GameObject	m_keyObject;	// アクティブ判定を行うオブジェクト 設定しないと自分自身が設定される
	public float		m_time;
	
	private float		m_timer;
	

	void Start ()
	{
		if ( m_keyObject == null )
		{
			m_keyObject	= gameObject;
		}

		m_timer	= m_time;
	}
	
	void Update ()
	{
		bool bDestroy	= false;

		switch ( m_key )
		{
		case DestroyKey.FirstUpdate:
			bDestroy	= true;
			break;
		case DestroyKey.ActiveOff:
			if ( m_keyObject.activeSelf == false )
			{
				bDestroy	= true;
			}
			break;
		case DestroyKey.Timer:
			// With m_time 0.5 the object goes on the first frame where the summed deltaTime
			// reaches 0.5; with 0 it goes on the first Update.
			m_timer	-= Time.deltaTime;
			if ( m_timer <= 0.0f )
			{
				bDestroy	= true;
			}
			break;
		}

		if ( bDestroy )
		{
			// Detaching first removes the object from its parent's hierarchy at once, because
			// Destroy only takes effect at the end of the frame.
			transform.parent	= null;
			
			Destroy(gameObject);
		}
	}
}
