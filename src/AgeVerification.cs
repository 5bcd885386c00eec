/*
 * Registers the user's birth date before coin purchase, using an input window, a confirmation
 * window and an error window selected by m_type. Each button press sets m_type and hides the
 * screen through ScreenSwitchingDirecting, and the hide callback swaps windows and redisplays it.
 * The typed values are zero-padded to yyyyMMdd and parsed, and a date that cannot be parsed or
 * lies in the future leads to the error window. Confirming sends the date to the server; on
 * success the date is stored in StorageData and the BuyHaroCoin scene replaces this one. Going
 * back from the input window returns to MyPage.
 */
using UnityEngine;

public class AgeVerification : MonoBehaviour
{
	/// <summary>
	/// Selects which window root ChangeWindow activates.
	/// </summary>
	public enum Type : int
	{
		AgeInput = 0,
		AgeCheck = 1,
		AgeError = 2,
	}

	public GameObject		m_titleBoardPrefab;			//タイトル
	public Transform		m_topRoot;					//top

	public GameObject		m_ageInputRoot;				//入力画面
	public GameObject		m_ageCheckRoot;				//確認画面
	public GameObject		m_ageErrorRoot;				//エラー画面

	public UIInput			m_year;
	public UIInput			m_month;
	public UIInput			m_day;

	public UILabel			m_yearCheck;
	public UILabel			m_monthCheck;
	public UILabel			m_dayCheck;

	public static SceneNo	m_shopBackScene;

	/// <summary>
	/// Local position given to the instantiated title board under m_topRoot.
	/// </summary>
	public Vector3			m_titleBoardPos = new Vector3( 0.0f,-162.0f, 0.0f);
	private TitleBoard		m_titleBoardScript;

	private Type			m_type;


	void Start()
	{
		// Starts in the input window; the title board's back button is bound to BackButton, and
		// the first window is shown before the purchase-limit dialog opens.
		m_type = Type.AgeInput;

		//タイトル生成
		GameObject obj	= (GameObject)Instantiate(m_titleBoardPrefab);
		obj.transform.parent		= m_topRoot;
		obj.transform.localPosition	= m_titleBoardPos;
		obj.transform.localScale	= Vector3.one;
		m_titleBoardScript			= obj.GetComponent<TitleBoard>();

		m_titleBoardScript.SetButtonType( TitleBoard.ButtonType.NoItem, string.Empty );
		m_titleBoardScript.SetTitle( "年齢確認", BackButton);
		ChangeWindow();

		// The dialog lists three age bands, each followed by its limit text taken from the
		// m_valueS string of the action constant table.
		CommonMessageDialogScript.Ref.OpenDialog(
						"生年月日を登録してください" +
						"\nあなたの年齢によって1ヶ月に購入できる" +
						"\n金額が決まっています" +
						"\n\n16歳未満     " + CsvbManager.ActionConstData[(int)ConstParam.START_NUM.BUYHARO_AGELIMIT_1ST].m_valueS +
						"\n16歳～19歳   " + CsvbManager.ActionConstData[(int)ConstParam.START_NUM.BUYHARO_AGELIMIT_2ND].m_valueS +
						"\n20歳以上     " + CsvbManager.ActionConstData[(int)ConstParam.START_NUM.BUYHARO_AGELIMIT_3RD].m_valueS,
						"OK",
						true,
						delegate { } );

	}

	void Update()
	{
	}

	/// <summary>
	///  戻るボタン
	/// </summary>
	public void BackButton()
	{
		// Back from the input window leaves for MyPage; back from the check or error window
		// returns to input.
		switch( m_type ){
		case Type.AgeInput:		//年齢入力
			SceneManager.Push( SceneNo.MyPage );
			// The scene is destroyed only after the hide transition finishes, from the ScreenHide
			// callback.
			ScreenSwitchingDirecting.Ref.ScreenHide( CurrentSceneDestroy );
			break;
		case Type.AgeCheck:
		case Type.AgeError:		//年齢不適
			m_type = Type.AgeInput;
			ScreenSwitchingDirecting.Ref.ScreenHide( ChangeWindow );
			break;
		}
	}

	/// <summary>
	/// Opens the regulation web view built by CBwv_Regulation.
	/// </summary>
	public void OnContract()
	{
		CBwv_Regulation();
	}

	/// <summary>
	///  文言ボタン
	/// </summary>
	public void OnOkButton()
	{
		switch( m_type ){
		case Type.AgeInput:		//年齢入力 -> 確認
            //生年月日
            string birthDay = m_year.value.PadLeft(4, '0') + m_month.value.PadLeft(2, '0') + m_day.value.PadLeft( 2, '0' );
		    // Each field is left-padded with zeros, for example 1990, 3 and 7 give 19900307; an
		    // empty month pads to 00, which ParseExact rejects.
		    try
		    {
				System.DateTime sysdate     = System.DateTime.Today;
				// With a null provider ParseExact uses the current culture; any format or range
				// failure throws and lands in the catch, which selects the error window.
				System.DateTime inputDay    = System.DateTime.ParseExact( birthDay, "yyyyMMdd", null );
			   
			   //エラー判定
				m_type = Type.AgeCheck;
			    // m_type is set to AgeCheck first, so a date of today or earlier stays valid; a
			    // negative result means today is earlier than the input, which is a future birth
			    // date.
			    if( sysdate.CompareTo( inputDay ) == -1 )
			    {
				    Debug.Log( "不正な値です！:年月日が未来" );
				    m_type = Type.AgeError;
			    }
		    }
		    catch
		    {
				Debug.Log( "不正な値です！:記入漏れor不正な年月日" );
				m_type = Type.AgeError;
		    }


			ScreenSwitchingDirecting.Ref.ScreenHide( ChangeWindow );
			break;
		case Type.AgeCheck:		//年齢確認 -> 保存
			// Saving starts after the hide transition, and the screen stays hidden until the
			// server response arrives.
			ScreenSwitchingDirecting.Ref.ScreenHide( SetBirthDay );
			break;
		case Type.AgeError:		//年齢入力 -> 年齢可能？
			m_type = Type.AgeInput;
			ScreenSwitchingDirecting.Ref.ScreenHide( ChangeWindow );
			break;
		}
	}

	/// <summary>
	///  閉じるボタン
	/// </summary>
	public void OnCloseButton()
	{
		//戻るボタンと同じ
		BackButton();
	}

	/// <summary>
	///  生年月日を保存
	/// </summary>
	private void SetBirthDay()
	{
        GssSiteSystem.GameConnectProt.set_birth_date_Q param	= new GssSiteSystem.GameConnectProt.set_birth_date_Q();
		// Built from the padded confirmation labels filled by ChangeWindow, so the sent code
		// matches what the user confirmed.
		param.code = m_yearCheck.text + m_monthCheck.text + m_dayCheck.text;

		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.set_birth_date_R>( param, SetBirthDayResponse );
	}
    private void SetBirthDayResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        // On a server error the screen is redisplayed with the confirmation window still active so
        // the user can retry; nothing is stored.
        if (cR._error != GssSiteSystem.GameConnectError.NONE)
        {
            ScreenSwitchingDirecting.Ref.ScreenDisplay();
            return;
        }

        // Stored locally only after the server has accepted the date.
        StorageData.m_userBirthDate = m_yearCheck.text + m_monthCheck.text + m_dayCheck.text;

        // 購入ページへ
        GotoBuyHaroCoin();
    }

    /// <summary>
    /// 購入ページへ
    /// </summary>
    private void GotoBuyHaroCoin()
    {
        // The purchase scene is pushed before the current scene is destroyed.
        SceneManager.Push(SceneNo.BuyHaroCoin);
        SceneManager.CurrentSceneDestroy();
    }

	/// <summary>
	///  現在のシーンを消す
	/// </summary>
	private void CurrentSceneDestroy()
	{
		SceneManager.CurrentSceneDestroy();
	}

	/// <summary>
	///  ウィンドウを変更する
	/// </summary>
	private void ChangeWindow()
	{
		//全て削除
		m_ageInputRoot.SetActive( false );	//入力
		// Every root is deactivated first so that only the one matching m_type ends up active.
		m_ageCheckRoot.SetActive( false );	//確認
		m_ageErrorRoot.SetActive( false );	//可否

		switch( m_type ){
		case Type.AgeInput:		//入力
			m_ageInputRoot.SetActive( true );
			break;
		case Type.AgeCheck:		//確認
			m_ageCheckRoot.SetActive( true );
			// Copies the padded input into the confirmation labels, which SetBirthDay later reads
			// instead of the input fields.
			m_yearCheck.text  = m_year.value.PadLeft( 4, '0' );
			m_monthCheck.text = m_month.value.PadLeft( 2, '0' );
			m_dayCheck.text   = m_day.value.PadLeft( 2, '0' );
			break;
		case Type.AgeError:		//可否
			m_ageErrorRoot.SetActive( true );
			break;
		}
		// Redisplaying the screen here ends the hide transition started by the button handlers.
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	//利用規約
	private void CBwv_Regulation()
	{
        // The query string consists of the regulation page, os_type, first=2 and app_type.
        string url = GssSiteServer.WebviewUrlHead("/wv/regulation/?os_type=" + AppMainScript.osType + "&page=regulation");

		//----------------------------------------
		// 未成年チェック
		//----------------------------------------
		url += "&first=2";
		//----------------------------------------

		//バイナリタイプの追加
		url += "&app_type=" + AppMainScript.binaryType;
		WebviewDispOn(url);
	}
	/// <summary>
	/// WebView表示
	/// </summary>
	private void WebviewDispOn(string url)
	{
		// An empty URL is ignored, and a web view that is already shown is not opened again.
		if( string.IsNullOrEmpty( url ) )
		{
			return;
		}

		DispLog.D("Webview URL= <"+url+">",true);
		if( !UIWebViewScript.IsDisp ) {
			UIWebViewScript.OpenWebView(url,true);
		}
	}
	/// <summary>
	/// WebView非表示
	/// </summary>
	private void WebviewDispOff()
	{
		// Closes the web view only when one is shown.
		if(UIWebViewScript.IsDisp) {
			UIWebViewScript.CloseWebView();
		}
	}

}
