/*
 * Shows the player's user ID, security ID and password for carrying the account to another device,
 * and lets the player set a new password. Start builds the title board, fills the user ID from
 * StorageData and blanks the other two labels. GetPassword then asks the server and fills those
 * two labels from the reply. OnPasswordButton checks the two inputs before sending
 * change_password_Q. The back button pushes MyPage and then hands NextScene to ScreenHide.
 */
using UnityEngine;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// 引き継ぎ情報シーン. 別の端末で引き継ぎ（StartMenu の引き継ぎ情報入力）に使う、ユーザーID・セキュリティID・
/// パスワードを表示し、パスワードを設定する. その他メニューの「引き継ぎ情報」から開く.
/// </summary>
public class TransferInfo : MonoBehaviour
{
	public GameObject m_titleBoardPrefab;
	public Transform m_topRoot;
	public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);

	public UILabel m_userIdLabel;
	public UILabel m_securityIdLabel;
	public UILabel m_passwordLabel;
	public UIInput m_passwordInput;
	public UIInput m_repasswordInput;

	private TitleBoard m_titleBoardScript;

	void Start()
	{
		//タイトルボード
		GameObject titleBoardObj = Instantiate(m_titleBoardPrefab) as GameObject;
		titleBoardObj.transform.parent = m_topRoot;
		titleBoardObj.transform.localPosition = m_titleBoardPos;
		titleBoardObj.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoardObj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
		m_titleBoardScript.SetTitle("引き継ぎ情報", OnBackButton);
		TitleBoard.Ref.ItemButtonSuspend(true);

		m_userIdLabel.text = StorageData.MyUserId.ToString();
		m_securityIdLabel.text = string.Empty;
		m_passwordLabel.text = string.Empty;

		GetPassword();
	}

	// 引き継ぎ情報取得
	private void GetPassword()
	{
		// The screen is revealed in every case, so on an error or a result other than 1 the
		// security ID and password labels stay empty.
		GssSiteServer.ConnectWithTicket<get_password_R>(new get_password_Q(), delegate(GssProtocolBase cR)
		{
			if (cR._error == GssSiteSystem.GameConnectError.NONE)
			{
				get_password_R res = (get_password_R)cR;
				if (res.result == 1)
				{
					m_securityIdLabel.text = res.security_id;
					m_passwordLabel.text = res.password;
				}
			}
			ScreenSwitchingDirecting.Ref.ScreenDisplay();
		});
	}

	// パスワード設定ボタン
	public void OnPasswordButton()
	{
		// The checks run in order: an empty first field is reported before a mismatch, and nothing
		// is sent unless both fields match.
		if (string.IsNullOrEmpty(m_passwordInput.value))
		{
			CommonMessageDialogScript.Ref.OpenDialog("パスワードを入力してください。", "OK", true, null);
			return;
		}
		if (m_passwordInput.value != m_repasswordInput.value)
		{
			CommonMessageDialogScript.Ref.OpenDialog("パスワードが異なっています。\n入力した内容を確認してください。", "OK", true, null);
			return;
		}

		change_password_Q req = new change_password_Q();
		req.password = m_passwordInput.value;
		GssSiteServer.ConnectWithTicket<change_password_R>(req, delegate(GssProtocolBase cR)
		{
			if (cR._error == GssSiteSystem.GameConnectError.NONE && ((change_password_R)cR).result == 1)
			{
				// The label takes its text from the request rather than the reply, and only when
				// the server answered with result 1.
				m_passwordLabel.text = req.password;
				CommonMessageDialogScript.Ref.OpenDialog("パスワードを設定しました。", "OK", true, null);
			}
		});
	}

	public void OnBackButton()
	{
		SceneManager.Push(SceneNo.MyPage);
		ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
	}

	private void NextScene()
	{
		SceneManager.CurrentSceneDestroy();
	}
}
