/*
 * Scrolls ticker text across a label, one line at a time. Screens register numbers through
 * ScreenNumberAdd and ScreenNumberDelete. The list keeps the newest number last, and
 * CheckScreenNumber looks that number up in CsvbManager.TickerParameter. The matching localized
 * text is split into lines and passed to SetInfomation. NextText shows each line in turn, wraps
 * back to the first, and switches to a reserved set of lines when one is waiting.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bulletins : MonoBehaviour {

	public float m_offset = 70;

	public Transform 	m_right;
	public Transform 	m_left;
	public UILabel		m_infolabel;
	public TweenPosition m_textTween;
	public float 		m_showTime = 0;

	static private Bulletins m_instance = null;
	static public Bulletins Ref
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<Bulletins>();
			}
			return m_instance;
		}
	}

	private string[] 	m_infoString = null;//!< 実配列
	private int 		m_infoIndex = 0;

	private string[]	m_reserveInfoString = null;	//!< 予約を入れる
	/// <summary>
	/// Acts as a stack of screen numbers; the last element is the active screen.
	/// </summary>
	private List<int> 	m_screenNumber = null;

	public int CurrentScreenNumber()
	{
		if(  m_screenNumber == null || m_screenNumber.Count == 0 )
		{
			return 0;
		}
		// Count is always greater than Count - 1, so a non-empty list returns its last element.
		int maxindex = m_screenNumber.Count - 1;
		if( m_screenNumber.Count > maxindex )
		{
			return m_screenNumber[maxindex];
		}
		return 0;
	}

	// Use this for initialization
	void Start () 
	{
		if( m_screenNumber == null )
		{
			m_screenNumber = new List<int>();
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void ScreenNumberAdd( int no )
	{
		if( m_screenNumber == null )
		{
			m_screenNumber = new List<int>();
		}

		// Re-adding an existing number moves it to the end, making it active again without
		// duplicating it.
		if( m_screenNumber.Contains( no ) == true )
		{
			m_screenNumber.Remove( no );
		}
		m_screenNumber.Add( no );
        
        CheckScreenNumber();
	}

	public void ScreenNumberDelete( int no )
	{
		m_screenNumber.Remove( no );

        CheckScreenNumber();
	}

	public void ScreenNumberClear()
	{
		if( m_screenNumber != null )
		{
			m_screenNumber.Clear();
		}
	}

    private void CheckScreenNumber()
    {
        if( m_screenNumber != null && m_screenNumber.Count > 0 )
		{
			int endindex    = m_screenNumber.Count - 1;
            int screenNo    = m_screenNumber[endindex];

            // Only the first parameter whose m_no matches is used; with no match the current text
            // stays as it is.
            foreach( TickerParameter param in CsvbManager.TickerParameter )
    		{
                if( screenNo == param.m_no )
                {
    			    string[] infoString = LanguageManager.getText( param.m_word ).Split( '\n' );
                    SetInfomation( infoString );
                    break;
                }
            }
		}
    }


	/*
	 *! 引数処理開始
	 */
	public void SetInfomation( string[] str )
	{
		m_infoString = str;
		// Starting at -1 lets NextText's increment land on index 0.
		m_infoIndex = -1;

		NextText();
	}

	/*
	 *! 次の文章
	 */
	public void NextText()
	{
		// A reserved set replaces the current one at the next line change, so the running scroll
		// is not cut off.
		if( m_reserveInfoString != null )
		{
			m_infoString = m_reserveInfoString;
			m_infoIndex = -1;
			m_reserveInfoString = null;
		}
		m_infoIndex++;

		// Wraps around. For example, with three lines, index 3 becomes 0.
		if( m_infoString.Length <= m_infoIndex )
		{
			m_infoIndex = 0;
		}
		m_infolabel.text = m_infoString[m_infoIndex];

		// The label starts half its width plus m_offset past the right marker and ends the same
		// distance past the left one, so it enters and leaves fully outside them. For example,
		// right x=300, width 200 and offset 70 give from x=470.
		m_textTween.from = new Vector3( m_right.localPosition.x + ( m_infolabel.width * 0.5f ) + m_offset, 7.8f, 0.0f );
		m_textTween.to = new Vector3( m_left.localPosition.x  - m_offset - ( m_infolabel.width * 0.5f ), 7.8f, 0.0f );
		m_textTween.duration = m_showTime;
		m_textTween.ResetToBeginning();
		m_textTween.enabled = true;
	}

	/*
	 *! 引数を予約
	 */
	public void SetReserveInfomation( string[] str )
	{
		m_reserveInfoString = str;
	}
}
