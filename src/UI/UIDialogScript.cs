/*
 * Shows a message window. Callers set the lines with SetParams and may pick a back-key button with
 * SetBackKey, then call OpenWindow, which reads both. While suspend is set, every button is greyed
 * out and OnButton also ignores clicks. DeactiveObject hides the window and clears the back-key
 * choice.
 */
using UnityEngine;

/// <summary>
/// A dialog window: OpenWindow shows the lines given by SetParams and one button for each
/// callback, in order; a button calls its callback and leaves closing to the caller.
/// </summary>
public class UIDialogScript : MonoBehaviour
{
	public delegate void UIDialogCB();

	public UILabel		m_messageLabel;		// 本文
	public UIButton[]	m_buttons;			// ボタン

	private string[]		m_params = new string[0];
	private UIDialogCB[]	m_callbacks = new UIDialogCB[0];
	private int				m_backKeyIndex = -1;
	private bool			m_suspend;

	// ダイアログ以下のレイヤー
	public int layer
	{
		get { return gameObject.layer; }
		set
		{
			// Passing true includes inactive children, so the buttons hidden for this opening
			// change layer too.
			foreach( Transform t in GetComponentsInChildren<Transform>( true ) )
			{
				t.gameObject.layer = value;
			}
		}
	}

	// ボタン操作の休止
	public bool suspend
	{
		get { return m_suspend; }
		set
		{
			m_suspend = value;
			if( m_buttons != null )
			{
				foreach( UIButton button in m_buttons )
				{
					button.isEnabled = !value;
				}
			}
		}
	}

	// 表示する文言(1行ずつ)
	public void SetParams( string[] args )
	{
		m_params = args;
	}

	// バックキーで押すボタンの番号
	public void SetBackKey( int index )
	{
		m_backKeyIndex = index;
	}

	public void OpenWindow( MessageInfoType type, UIDialogCB[] callbacks )
	{
		m_callbacks = callbacks;
		gameObject.SetActive( true );

		m_messageLabel.text = string.Join( "\n", m_params );

		for( int i = 0; i < m_buttons.Length; i++ )
		{
			UIButton button = m_buttons[i];
			// With 3 buttons and 2 callbacks, the third button is hidden.
			bool use = i < callbacks.Length;
			button.gameObject.SetActive( use );
			if( !use )
			{
				continue;
			}
			// Each loop pass gets its own copy, so each click handler calls back with its own
			// button index.
			int no = i;
			EventDelegate.Set( button.onClick, delegate() { OnButton( no ); } );
			button.isEnabled = !m_suspend;

			// バックキーは指定ボタンのみ
			BackKey backKey = button.GetComponent<BackKey>();
			// The default of -1, which DeactiveObject restores, matches no button, so no back key
			// is active.
			if( i == m_backKeyIndex )
			{
				if( backKey == null )
				{
					backKey = button.gameObject.AddComponent<BackKey>();
				}
				backKey.enabled = true;
			}
			else if( backKey != null )
			{
				backKey.enabled = false;
			}
		}
	}

	private void OnButton( int no )
	{
		if( m_suspend || no >= m_callbacks.Length || m_callbacks[no] == null )
		{
			return;
		}
		m_callbacks[no]();
	}

	// 閉じる
	public void DeactiveObject()
	{
		m_backKeyIndex = -1;
		gameObject.SetActive( false );
	}
}
