/// <summary>
/// Holds one error entry (its code, message, target scene number and system flag) and translates
/// that scene number into a SceneNo.
/// </summary>
public class ErrorMessage
{
	public enum GoToScene
	{
		Stay = 0,				// 何もしない
		Title,					// タイトルに遷移
		Mypage,					// マイページに遷移
		BackKey,				// BACKキーを押したことにする
		Maintenance,			// メンテナンス				 常時：BACKキー無効にする
		LoadUserDataAndGoHome,	// ユーザ情報を読み込んでマイページに遷移	(autoLogin時の失敗想定)
		QuestSelectAndLoadQuestData, // クエスト情報を読み込んでクエスト選択画面に遷移	(autoLogin時の失敗想定)
	}


	public int m_code;
	public string m_message;
	public int m_scene;
	public int m_isUseSystem;

	/// <summary>
	/// Title maps to Title, Mypage and LoadUserDataAndGoHome both map to MyPage, and
	/// QuestSelectAndLoadQuestData maps to QuestSelection. Stay, BackKey, Maintenance and any
	/// out-of-range number such as 99 fall to default and return SceneNo.Invalid, since casting an
	/// int to the enum never fails.
	/// </summary>
	public static SceneNo GetGotoSceneNo(int scene_no)
	{
		switch ((GoToScene)scene_no)
		{
		case GoToScene.Title:
			return SceneNo.Title;
		case GoToScene.Mypage:
		case GoToScene.LoadUserDataAndGoHome:
			return SceneNo.MyPage;
		case GoToScene.QuestSelectAndLoadQuestData:
			return SceneNo.QuestSelection;
		default:
			return SceneNo.Invalid;
		}
	}
}
