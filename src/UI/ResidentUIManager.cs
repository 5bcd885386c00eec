/*
 * Each method forwards to the shortcut keys, the title board or the background. The private
 * properties look these up from their own Ref singletons when they are not set in the inspector.
 * Update watches the current scene object and lifts the button suspensions once per scene change.
 */
using UnityEngine;

/// <summary>
/// The UI that stays over every screen: the shortcut keys, the title board with its back
/// button, and the background. Screens switch and suspend it through Ref.
/// </summary>
public class ResidentUIManager : MonoBehaviour
{
	private static ResidentUIManager m_instance;

	public ShortCutKeys	m_shortCutKeys;		// ショートカットキー
	public TitleBoard	m_titleBoard;		// タイトルボード(戻るボタン)
	public GameObject	m_background;		// 背景

	// trueなら画面が破棄された時にボタンの休止を解除する(falseにするとその切り替えだけ休止を残す)
	public bool m_autoCheck = true;

	private int m_sceneId;		// 最後に見た画面(0:なし)

	public static ResidentUIManager Ref
	{
		get
		{
			if( m_instance == null )
			{
				// Falls back to a scene search when Ref is read before Awake has run.
				m_instance = GameObject.FindObjectOfType<ResidentUIManager>();
			}
			return m_instance;
		}
	}

	void Awake()
	{
		m_instance = this;
	}

	// 未設定の参照はシーン上から探す
	private ShortCutKeys shortCutKeys
	{
		get
		{
			if( m_shortCutKeys == null )
			{
				m_shortCutKeys = ShortCutKeys.Ref;
			}
			return m_shortCutKeys;
		}
	}

	private TitleBoard titleBoard
	{
		get
		{
			if( m_titleBoard == null )
			{
				m_titleBoard = TitleBoard.Ref;
			}
			return m_titleBoard;
		}
	}

	private GameObject background
	{
		get
		{
			// The background is looked up only while GlobalBackGroundManager.Ref exists; otherwise
			// null is returned and BackgroundActiveSwitch does nothing.
			if( m_background == null && GlobalBackGroundManager.Ref != null )
			{
				m_background = GlobalBackGroundManager.Ref.gameObject;
			}
			return m_background;
		}
	}

	void OnDestroy()
	{
		if( m_instance == this )
		{
			m_instance = null;
		}
	}

	void Update()
	{
		// 画面が破棄されたか入れ替わったら(次の画面のStartより前に)ボタンの休止を戻す
		GameObject scene = SceneManager.currentSceneObject;
		int id = ( scene != null ) ? scene.GetInstanceID() : 0;
		if( id != m_sceneId )
		{
			// Only a change away from a known scene counts: the first scene after 0 does not,
			// while going from scene A to no scene does. Setting m_autoCheck to false skips one
			// such reset and is then restored, so it has to be cleared again before the next
			// change.
			bool changed = ( m_sceneId != 0 );
			m_sceneId = id;
			if( changed )
			{
				if( m_autoCheck )
				{
					ShortcutkeySuspend( false );
					BackKeySuspend( false );
				}
				m_autoCheck = true;
			}
		}
	}

	// 常駐UIすべての表示
	public void AllEnable( bool flag )
	{
		if( shortCutKeys != null )
		{
			shortCutKeys.gameObject.SetActive( flag );
		}
		if( titleBoard != null )
		{
			titleBoard.gameObject.SetActive( flag );
		}
		BackgroundActiveSwitch( flag );
	}

	// ショートカットキーの休止
	public void ShortcutkeySuspend( bool flag )
	{
		if( shortCutKeys != null )
		{
			shortCutKeys.AllButtonSuspend( flag );
		}
	}

	// ショートカットキーの休止(コライダーのみ)
	public void AllButtonSuspendEasy( bool flag )
	{
		if( shortCutKeys != null )
		{
			shortCutKeys.AllButtonSuspendEasy( flag );
		}
	}

	// ショートカットキーと掲示板の表示
	public void ShortcutKeyActiveSwitch( bool flag, bool bulletinFlag )
	{
		if( shortCutKeys != null )
		{
			shortCutKeys.ShortCutKeyActive( flag, bulletinFlag );
		}
	}

	// 戻るボタンとバックキーの休止
	public void BackKeySuspend( bool flag )
	{
		if( titleBoard != null )
		{
			titleBoard.BackButtonSuspend( flag );
		}
	}

	// 背景の表示
	public void BackgroundActiveSwitch( bool flag )
	{
		if( background != null )
		{
			background.SetActive( flag );
		}
	}

	// ショップメニューを開く
	public void CallShopMenu()
	{
		if( shortCutKeys != null )
		{
			shortCutKeys.OnShopButton();
		}
	}
}
