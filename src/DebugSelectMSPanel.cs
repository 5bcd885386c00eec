/*
 * Debug panel glue: checkboxes named check2 and check3 switch the second and third battle members
 * on or off. Start hooks nine named buttons to MissionManager's change-unit, sense and character
 * menu handlers, three buttons per handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugSelectMSPanel : MonoBehaviour
{

	private static Dictionary<string, int> s_dDebugSelectMSPanelCheckMap =
	new Dictionary<string, int>(2) {
		{ "check2", 0 }, { "check3", 1 },
	};
	public void OnChangeCheckBox() {
		// 機体Class１を削除する変更
		if( UIToggle.current.name == null ) return;
		int team;
		// Toggles whose name is not in the map are ignored; check2 maps to Wing1 and check3 to
		// Wing2.
		if( s_dDebugSelectMSPanelCheckMap.TryGetValue( UIToggle.current.name, out team ) ) {
			switch( team ) {
			case 0:
				StorageData.BattleMember( StorageData.TeamMember.Wing1 ).m_enable =
					UIToggle.current.value;
				break;
			case 1:
				StorageData.BattleMember( StorageData.TeamMember.Wing2 ).m_enable =
					UIToggle.current.value;
				break;
			}
		}
	}

	// Use this for initialization
	void Start() {
		// MissionManager.Ref must exist when Start runs, since every delegate below targets it by
		// method name.
		var ms = MissionManager.Ref;
		// 機体変更メニュー
		EventDelegate eChangeMS = new EventDelegate( ms, "OnPushChangeMS" );
		// センスメニュー
		EventDelegate eSenseMenu = new EventDelegate( ms, "OnPushSenseMenu" );
		// キャラクター変更メニューへ移行するメゾット
		EventDelegate eChara = new EventDelegate( ms, "OnPushCharaMenu" );
		// One EventDelegate instance is added to all three buttons of its group, so Change1 to
		// Change3 all invoke the same handler.
		var button1 = transform.GetComponentDeep<UIButton>( "Change1" );
		button1.onClick.Add( eChangeMS );
		var button2 = transform.GetComponentDeep<UIButton>( "Change2" );
		button2.onClick.Add( eChangeMS );
		var button3 = transform.GetComponentDeep<UIButton>( "Change3" );
		button3.onClick.Add( eChangeMS );
		var buttonSense1 = transform.GetComponentDeep<UIButton>( "Sense1" );
		buttonSense1.onClick.Add( eSenseMenu );
		var buttonSense2 = transform.GetComponentDeep<UIButton>( "Sense2" );
		buttonSense2.onClick.Add( eSenseMenu );
		var buttonSense3 = transform.GetComponentDeep<UIButton>( "Sense3" );
		buttonSense3.onClick.Add( eSenseMenu );
		var chara1Button = transform.GetComponentDeep<UIButton>( "Chara1" );
		chara1Button.onClick.Add( eChara );
		var chara2Button = transform.GetComponentDeep<UIButton>( "Chara2" );
		chara2Button.onClick.Add( eChara );
		var chara3Button = transform.GetComponentDeep<UIButton>( "Chara3" );
		chara3Button.onClick.Add( eChara );
	}

	// Update is called once per frame
	void Update() {
	}
}
