/*
 * Shows the remaining and maximum enemy counts for the current room during play. Update hides
 * every label unless the room is in game, nothing pauses or hides the UI, the mission is in Action
 * and, on fixed or space stages, the battle field is active. Otherwise it reads both counts and
 * shows them when the maximum is above 0. A changed count plays the group 0 scale tween, and
 * PopUpEnd writes the latest stored counts and plays the group 1 tween.
 */
using UnityEngine;

public class ObjectiveNumber : MonoBehaviour {
	
	public UILabel m_title;
	public UILabel m_rest;								// 残数
	public UILabel m_slash;								// "/"
	public UILabel m_max;								// 最大数
	public TweenScale[] m_twScale;
	
	int m_nowRoomNo;									// 自分が現在いる部屋の番号
	int m_restVal;
	int m_maxVal;
	/// <summary>
	/// 9999 stands for "nothing shown yet", so the first count after the labels appear always
	/// counts as a change.
	/// </summary>
	int m_beforeRest = 9999;
	
	void Start () {
		
		// Replaces any list set in the inspector with every TweenScale below this object.
		m_twScale = this.gameObject.GetComponentsInChildren<TweenScale>();
	}
	
	void Update () {
		
		bool bFlag = false;
		// プレイシーンではない
		if( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game
		 || SpecialPause.Ref.IsPause || ChronicleManager.Ref.IsUIHide() ) {
			bFlag = true;
		}
		
		switch(MissionManager.Ref.missionState) {
		case MissionManager.MissionState.Action:	// 実際にプレイ中
			break;
		default:
			bFlag = true;
			break;
		}
	
		if( bFlag ) {
			// 非表示
			LabelEnabled( false );
			return;
		}
		
		if( PhotonStageManager.Ref.IsFixedOrSpace ) {
			// 戦場若しくは宇宙の場合
			if( PhotonStageManager.Ref.CheckActiveBattleField() == false ) {
				// 非表示
				LabelEnabled( false );
				return;
			}
		}
		
		m_nowRoomNo = MissionManager.Ref.NowStageProgressRoomNo;			// 自分が現在いる部屋の番号
		// 部屋の残敵数(出航地点以外）
		m_restVal = MissionManager.Ref.GetRestRoomEnemyCount();
		// 各部屋ごとの最大数(出航地点以外）
		m_maxVal = MissionManager.Ref.GetRoomEnemyCount();
	
		if( m_maxVal > 0 ) {
			SetCount( m_restVal, m_maxVal );
			// 表示
			LabelEnabled( true );
		}
		else {
			// 非表示
			LabelEnabled( false );
		}
		
	}
	
	void LabelEnabled( bool flag ) {
		m_title.gameObject.SetActive(flag);
		m_rest.gameObject.SetActive(flag);
		m_slash.gameObject.SetActive(flag);
		m_max.gameObject.SetActive(flag);
		// 非表示
		if( flag == false ) {
			// Resetting here makes the next visible frame run the count update again.
			m_beforeRest = 9999;
		}
	}
	
	// 表示数更新
	public void SetCount( int rest, int max ) {
		
		if( rest != m_beforeRest ) {
			m_beforeRest = rest;
			// 最大数
			if( rest == max ) {
				// 最大数の場合
				m_rest.text = rest.ToString();
				m_max.text = max.ToString();		
			}else{
				// 最大数以外の場合
				foreach( TweenScale twScale in m_twScale ) {
					// Only the first tween of group 0 is restarted.
					if( twScale.tweenGroup == 0 ) {
						twScale.enabled = true;
						twScale.ResetToBeginning();
						break;
					}
				}
			}
		}

		
	}
	
	// ポップ中終了(Rest/Max )
	public void PopUpEnd(){
		m_rest.text = m_restVal.ToString();
		m_max.text = m_maxVal.ToString();		
		
		foreach( TweenScale twScale in m_twScale ) {
			if( twScale.tweenGroup == 1 ) {
				twScale.enabled = true;
				twScale.ResetToBeginning();
				break;
			}
		}
	}
	
	// ポップアウト終了(Kill )
	public void PopDownEnd(){
		
	}
}
