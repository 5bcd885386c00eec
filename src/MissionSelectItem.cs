/*
 * Fills and drives one row of a mission selection list. Setup takes a list index, a
 * QuestSelection.MissionListData entry and a selection callback, and from them sets the row's
 * labels, status icons, panel, lamp-free display info and background colour. The values stored by
 * the two SetInfo overloads are read back through the read-only properties. ButtonCB passes
 * m_uniqID to m_itemSelectCB when a callback is set.
 */
using System;
using UnityEngine;

public class MissionSelectItem : UICustomListItemScript
{
	public enum LampType
	{
		Blue = 0,
		Red = 1,
	}
	public enum Stage
	{
		GroundStage = 0,
		SpaceStage = 1,
	}

	public enum PanelType
	{
		/// <summary>
		/// Normal is an alias of Mission (both 0), so PanelSelect handles them the same way.
		/// </summary>
		Mission = 0, Normal = Mission,
		Story = 1,
	}

	public UILabel m_numLabel;
	public GameObject m_missionPanel;
	public GameObject m_storyPanel;
	public GameObject m_blueLamp;
	public GameObject m_redLamp;
	public GameObject m_newIcon;
	public GameObject m_clearedIcon;
	public GameObject m_completeIcon;
	public TweenAlpha[] m_tweenAlphas;
	public TweenAlpha[] m_tweenAlphasCleared;
	public TweenAlpha[] m_tweenAlphasComplete;
	public Color m_centerColor;
	public Color m_defaultColor;
	/// <summary>
	/// Channels are written as 0–255 values divided by 255 because Color takes 0–1 floats; alpha is
	/// left at its default of 1.
	/// </summary>
	public Color m_areaQuestBackgroundColor = new Color(143f / 255f, 126f / 255f, 212f / 255f);
	public Color m_chronicleQuestBackgroundColor = new Color(242f / 255f, 76f / 255f, 135f / 255f);
	public Color m_eventQuestBackgroundColor = new Color(78f / 255f, 202f / 255f, 149f / 255f);
	public Color m_multiplayBackgroundColor = new Color(1f, 200f / 255f, 200f / 255f);
	public UISprite m_backGroundSprite;
	public MultiPlayEnergyConsumption m_MultiPlayEnergyConsumption;
	public GameObject m_MissionType;

	private string m_level;

	private int m_time;

	private Stage m_stage;

	private string m_story;

	private string m_event;

	/// <summary>
	/// Set only by PanelSelect here: true just for the Story panel.
	/// </summary>
	protected bool m_isStory;

	public void SetInfo(string level, int time, Stage stage, string event_message )
	{
		m_level = level;
		m_time = time;
		m_stage = stage;
		m_event = event_message;
	}

	public void SetInfo( string story )
	{
		m_story = story;
	}

	public string Level
	{
		get
		{
			return m_level;
		}
	}

	public string TimeLimit
	{
		get 
		{
			// Zero or a negative time means no limit and shows an infinity sign instead of a
			// clock.
			if(m_time <= 0){
				return "∞";
			}

			// For example 125 seconds gives min = 2 and sec = 125 - 120 = 5, formatted "02:05";
			// minutes are not capped, so 6000 seconds gives "100:00".
			int min = Mathf.FloorToInt(m_time/60f);
			int sec = Mathf.FloorToInt(m_time - (min*60));
			string returnStr = string.Format("{0:D2}:{1:D2}", min, sec);
			
			return returnStr;
		}
	}

	public Stage MissionStage
	{
		get
		{
			return m_stage;
		}
	}

	public bool IsStory
	{
		get
		{
			return m_isStory;
		}
	}

	public string Story
	{
		get
		{
			return m_story;
		}
	}

	public string EventMessage
	{
		get
		{
			return m_event;
		}
	}
	public string NumLabelText {
		set {
			m_numLabel.text = value;
		}
	}

	public void SetTextColor(bool isCenter)
	{
		if(isCenter){
			m_label.color = m_centerColor;
		}else{
			m_label.color = m_defaultColor;
		}
	}

	private void SetBackgroundColor(Color color)
	{
		// The button's default colour is updated too, so BackgroundColor reads it back; this needs
		// a UIButtonColor on the same GameObject.
		m_backGroundSprite.color = color;
		// タップ時の色設定
		gameObject.GetComponent<UIButtonColor>().defaultColor = color;
	}

	public Color BackgroundColor
	{
		get
		{
			return gameObject.GetComponent<UIButtonColor>().defaultColor;
		}
	}

	public void isNew(bool flag)
	{
		m_newIcon.SetActive(flag);
		// The tweens are restarted whatever the flag is.
		foreach(var tween in m_tweenAlphas){
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	public void isCleared( bool flag )
	{
		// A true cleared flag hides the new icon, so Setup's order of new, cleared, complete lets
		// the latest status win.
		m_clearedIcon.SetActive(flag);
		if(flag){
			m_newIcon.SetActive(false);
		}
		foreach(var tween in m_tweenAlphasCleared){
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	public void isComplete(bool flag)
	{
		m_completeIcon.SetActive(flag);
		if(flag)
		{
			m_newIcon.SetActive(false);
			m_clearedIcon.SetActive(false);
		}
		foreach(var tween in m_tweenAlphasComplete){
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	public void ResetPlayNewTween()
	{
		// Restarts only when the icon is showing, so hidden icons do not animate.
		if(!m_newIcon.activeSelf){
			return;
		}
		foreach(var tween in m_tweenAlphas){
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	public void ResetPlayClearedTween()
	{
		if(!m_clearedIcon.activeSelf){
			return;
		}
		foreach(var tween in m_tweenAlphasCleared){
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	public void ResetPlayCompleteTween()
	{
		if(!m_completeIcon.activeSelf){
			return;
		}
		foreach(var tween in m_tweenAlphasComplete){
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}

	public void PanelSelect(PanelType panel)
	{
		switch(panel)
		{
			case PanelType.Mission:
				m_missionPanel.SetActive(true);
				m_storyPanel.SetActive(false);
				m_isStory = false;
				break;
			case PanelType.Story:
				m_missionPanel.SetActive(false);
				m_storyPanel.SetActive(true);
				m_isStory = true;
				break;
			// Reached only by a value cast outside the enum; both panels are hidden.
			default:
				m_missionPanel.SetActive(false);
				m_storyPanel.SetActive(false);
				m_isStory = false;
				break;
		}
	}

	public void LampSelect(LampType lamp)
	{
		switch(lamp)
		{
			case LampType.Red:
				m_redLamp.SetActive(true);
				m_blueLamp.SetActive(false);
				break;
			case LampType.Blue:
				m_redLamp.SetActive(false);
				m_blueLamp.SetActive(true);
				break;
			default:
				m_redLamp.SetActive(false);
				m_blueLamp.SetActive(false);
				break;
		}

	}

	public void ButtonCB(){
		if(m_itemSelectCB != null){
			m_itemSelectCB(m_uniqID);
		}
	}

	public void Setup(int _listIndex_, QuestSelection.MissionListData _listData_, System.Action<int> _selectCB_ )
	{
		uniqID = _listIndex_;

		LabelText = _listData_.m_missionName;

		// "00" pads to two digits: 7 becomes "07", while 123 stays "123".
		NumLabelText = _listData_.m_missionNum.ToString("00");

		isNew( _listData_.m_isNew );

		isCleared( _listData_.m_isClear );

		isComplete( _listData_.m_isComplete );

		PanelType type = (_listData_.m_isStory == true)? PanelType.Story : PanelType.Mission;
		PanelSelect( type );

		// Only m_map 1 is ground; any other value, including 0, is treated as space.
		Stage stage = (_listData_.m_map == 1)? Stage.GroundStage : Stage.SpaceStage;

		if(!_listData_.m_isStory)
		{
			// A saved level above 0 shows as, e.g., "Lv. 3"; otherwise a star and m_difficult are
			// shown. The cast to int drops any fraction of m_time.
			if( _listData_.m_missionSave != null && _listData_.m_missionSave.mission_level > 0 ){
				// Lv. で難易度表示
				SetInfo("Lv. "+_listData_.m_missionSave.mission_level, (int)_listData_.m_time, stage, _listData_.m_eventMessage );
			}else{
				// ★で難易度表示
				SetInfo("★"+_listData_.m_difficult, (int)_listData_.m_time, stage, _listData_.m_eventMessage );
			}
		}
		else
		{
			// Story rows store the event message as their story text; level, time and stage keep
			// whatever an earlier call set.
			SetInfo( _listData_.m_eventMessage );
		}

		// Multiplay colour takes priority over quest mode; a quest mode outside the three cases
		// leaves the background unchanged.
		if(_listData_.m_isMutilPlay){
			SetBackgroundColor(m_multiplayBackgroundColor);
		} else {
			// クエストモード
			switch (_listData_.m_questMode) {
				case StorageData.QuestMode.Area: // エリアクエスト
					SetBackgroundColor(m_areaQuestBackgroundColor);
					break;
				case StorageData.QuestMode.Chronicle: // クロニクルクエスト
					SetBackgroundColor(m_chronicleQuestBackgroundColor);
					break;
				case StorageData.QuestMode.Event: // イベントクエスト
					SetBackgroundColor(m_eventQuestBackgroundColor);
					break;
			}
		}

		// The energy display is optional; when present, it and the mission type object are shown
		// one at a time.
		if(m_MultiPlayEnergyConsumption != null){
			var isMulti = _listData_.m_isMutilPlay;
			m_MultiPlayEnergyConsumption.gameObject.SetActive(isMulti);
			if(m_MissionType != null){
				m_MissionType.SetActive(!isMulti);
			}
			m_MultiPlayEnergyConsumption.Num = _listData_.m_MultiPlayEnergyConsumption;
		}

		itemSelectCB = _selectCB_;
	}

}
