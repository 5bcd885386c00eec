using UnityEngine;

/// <summary>
/// Does nothing until a MissionManager exists, then stays enabled for as long as the object lives.
/// </summary>
public class DebugAutoSally : MonoBehaviour {

	bool m_enable;
	int m_missionId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// 稼働中？
		if(m_enable)
		{
			// 画面IDに合せて処理を変更
			switch(SceneManager.currentSceneNo)
			{
				// マイルーム
				case SceneNo.MyPage:
					break;

				// スフィアマップ
				case SceneNo.QuestSelection:
					break;

				// ミッション選択
				case SceneNo.MissionSelection:
					break;

				// ミッション結果
				case SceneNo.MissionResult:
					break;

				// 出撃確認
				case SceneNo.SortieConfirmation:
					break;
			}
		}
		else
		{
			// Enabling waits for the first frame in which MissionManager.Ref is set.
			if(MissionManager.Ref==null)return;

			// 動作開始
			m_enable = true;
		}
	}
}
