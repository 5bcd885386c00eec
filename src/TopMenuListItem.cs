/*
 * One top-menu list entry: it sets its label and shows or animates a badge.
 */
using UnityEngine;

public class TopMenuListItem : UIListItemScript {

	public UILabel	m_label;

	public UnityEngine.GameObject m_badgeRootObj;
	public TweenColor m_badgeTwCol;
	public TweenAlpha m_badgeTwAlp;

	public string LabelText {
		set {
			m_label.text = value;
		}
	}

	public void BadgeAnimeSwich( bool flag ) {
		// The badge tweens are optional; if either one is unassigned, neither is switched.
		if( m_badgeTwCol != null && m_badgeTwAlp != null ) {
			m_badgeTwCol.enabled = flag;
			m_badgeTwAlp.enabled = flag;
		}
	}

	public void BadgeEnable( bool flag ) {
		m_badgeRootObj.SetActive( flag );
	}

}
