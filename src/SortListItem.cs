/*
 * A selectable sort-list row that reports its id through a callback when its button is clicked;
 * the id and callback are write-only and set from outside.
 */
using UnityEngine;
using System;

public class SortListItem : MonoBehaviour
{
	public UILabel m_label;
	public BoxCollider m_collider;
	public UIButton m_button;

	protected Action<int> m_itemSelectCB;
	public Action<int> itemSelectCB{ set{ m_itemSelectCB = value; } }
	
	protected int m_uniqID;
	public int uniqID{ set{ m_uniqID = value; } }
	
	void Start()
	{
		//----- ----- ----- ----- ----- -----
		// ▼▼↓　ボタン系
		//----- ----- ----- ----- ----- -----

		// オンクリック
		if( m_button != null )
		{
			EventDelegate.Set( m_button.onClick, SelectButton );
			// Hover is pinned to the default colour so hovering shows no change; ButtonLabelColor
			// keeps this rule when the colour changes.
			m_button.hover			= m_button.defaultColor;
		}
	}
	
	void Update()
	{
		
	}
	
	private void SelectButton()
	{
		// If no callback has been set, clicks do nothing.
		if( m_itemSelectCB != null )
		{
			m_itemSelectCB( m_uniqID );
		}
	}
	
	public void ButtonLabelColor( Color setcolor )
	{
		m_label.color			= setcolor;
		m_button.defaultColor	= setcolor;
		m_button.hover			= m_button.defaultColor;
	}
	
	public void ButtonPressedColor( Color setcolor )
	{
		m_button.pressed		= setcolor;
	}
	
	public void ButtonEnable( bool flag )
	{
		// Enabling turns the collider on before the button; disabling turns the button off first.
		if( flag )
		{
			m_collider.enabled	= true;
			m_button.enabled	= true;
		}
		else
		{
			m_button.enabled	= false;
			m_collider.enabled	= false;
		}
	}
}
