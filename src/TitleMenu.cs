/*
 * Builds the title screen's option list from the Inspector array list, minus entries hidden for
 * release builds and for the Japan or World binary. A tapped row is routed by its position in the
 * full list, cast to TitleMenuId. A Language tap slides the panel out and sets endMode to 2, after
 * which finish hides this menu and spawns the localize menu, whose callback slides this one back
 * in. Other rows open a web page or a frame-rate dialog. CacheClearButton is a separate static
 * entry point that confirms, then clears the cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TitleMenu : MonoBehaviour {
	/// <summary>
	/// Values index DefRemoveMenuItemList, so the two must stay in the same order.
	/// </summary>
	enum RemoveMenuItemIndex{	// 削除するメニューのインデックスを管理
		RemoveMenu_Unknown = -1,
		RemoveMenu_LowLoad,		// 低負荷モードメニュー
		RemoveMenu_Language,	// 言語メニュー
		RemoveMenu_Community,	// コミュニティメニュー
		RemoveMenu_Inquiry,		// お問い合わせメニュー		
		RemoveMenu_Max,
	};		
	
	public TweenPosition inoutAnime;

	public GameObject m_listItem;
	/// <summary>
	/// 0 while shown, 1 when closing for good, 2 when handing over to the language menu; finish
	/// reads it.
	/// </summary>
	public int endMode;
	public GameObject m_addList;
	public GameObject m_localizeMenu;
	
	/// <summary>
	/// Order must match TitleMenuId, since a row's position here becomes its id. Names must equal
	/// DefRemoveMenuItemList entries for hiding to work.
	/// </summary>
	public string[] list;
	
	//リムーブメニュー名
	private string[] DefRemoveMenuItemList = new string[] { 	
			"（D）低負荷モード",
			"Language",
			"コミュニティ",
			"お問い合わせ",
	};
	
	/// <summary>
	/// Shared by all instances and kept at the last rate chosen in the frame-rate dialog.
	/// </summary>
	public static int m_frameRate=60;
	// Use this for initialization
	public void Start () {
		endMode=0;
		string [] removeMenuList = null;					// 除外したメニューリスト
		List<string> removeMenuNameList = new List<string>();	// 除外するメニューリストを作成するため
		
		//debugかbuild or releaseか判定
		if (!Debug.isDebugBuild) {
			removeMenuNameList.Add( DefRemoveMenuItemList[(int)RemoveMenuItemIndex.RemoveMenu_LowLoad] );
		}
		
		// ビルドチェック
		switch (AppMainScript.BinaryTypeEnum) {
		case AppMainScript.BinaryType.Japan:
			removeMenuNameList.Add( DefRemoveMenuItemList[(int)RemoveMenuItemIndex.RemoveMenu_Language] );
			break;
		case AppMainScript.BinaryType.World:
			removeMenuNameList.Add( DefRemoveMenuItemList[(int)RemoveMenuItemIndex.RemoveMenu_Community] );
			break;
		}
		
		// 削除対象リストを最新化
		removeMenuList = getRemoveMenuList( ref list, removeMenuNameList);
		
		if (removeMenuList != null) {
			for (int i = 0; i < removeMenuList.Length; i++) {
				var listItem = (GameObject)Instantiate (m_listItem);
				listItem.transform.parent = m_addList.transform;				//親の指定
				listItem.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);	//リストにあった拡大率に
				listItem.transform.localPosition = new Vector3 (0,(i*-120),0);	//リストの位置を移動
				listItem.transform.localRotation = new Quaternion ();
				
				// This local list shadows the field; the loop below uses this.list to reach the
				// full array.
				TopMenuListItem list = listItem.GetComponent<TopMenuListItem> ();
				list.BadgeAnimeSwich(false);
				list.BadgeEnable(false);
				list.LabelText = removeMenuList [i];
				int index = -1;
				
				// Finds the row's position in the unfiltered array; for duplicate names the first
				// match wins.
				for (int j = 0; j < this.list.Length; j++) {
					if (removeMenuList [i]==this.list[j]) {
						index=j;
						break;
					}
				}
				list.uniqID=index;
				list.itemSelectCB = TouchCallback;
			}
		}
		startAnime();
	}
	
	public void startAnime(){
		inoutAnime.from.Set (1000.0f,0.0f,0.0f);
		inoutAnime.to.Set (0.0f,0.0f,0.0f);
		inoutAnime.duration = 0.5f;
		inoutAnime.enabled=true;
		inoutAnime.ResetToBeginning ();		
	}
	public void endAnime()
	{	
		inoutAnime.from.Set (0.0f,0.0f,0.0f);
		inoutAnime.to.Set (1000.0f,0.0f,0.0f);
		inoutAnime.duration = 0.5f;
		inoutAnime.enabled=true;
		inoutAnime.ResetToBeginning ();
	}
	public void close(){
		endMode=1;
		endAnime();
	}
	
	/// <summary>
	/// endMode 1 destroys the panel. endMode 2 hides it and creates the localize menu with the same
	/// parent, scale, position and rotation.
	/// </summary>
	public void finish(){
		if (endMode==1) {
			DestroyImmediate (this.gameObject);
		} else if (endMode == 2) {
			gameObject.SetActive(false);
			// 言語メニュー
			var listItem = (GameObject)Instantiate (m_localizeMenu);
			listItem.transform.parent = transform.parent;			// 親の指定
			listItem.transform.localScale = transform.localScale;	// リストにあった拡大率に
			listItem.transform.localPosition = transform.localPosition;	//リストの位置を移動
			listItem.transform.localRotation = transform.localRotation;
			var _loc_=listItem.GetComponent<LocalizeMenu>();
			// When the localize menu finishes, this resets endMode, slides this menu back in and
			// reactivates it.
			_loc_.callback=(int p)=>{
					endMode=0;
					startAnime();
					gameObject.SetActive(true);
			};
		}
	}
	
	public void TouchCallback ( int i ){	
		switch((TitleMenuId)i){
		case TitleMenuId.Language:				//Language
			endAnime();
			// Set after endAnime so the next finish call takes the language branch.
			endMode=2;
			break;
		case TitleMenuId.LowPowerMode:		// 低負荷モード (debugビルド時にのみ表示)
			AppModeSetting();	// 設定変更できるようにテスト!!
			break;

		case TitleMenuId.Comunity:		// コミュニティ
			string url="";
			// Debug and release builds open different community pages.
			if (!Debug.isDebugBuild) {
				url = "https://portal.example/community/index?id=9955";
			} else {
				url = "https://cp.portal.example/community/index?id=9955";
			}
			if(url==null || url.Length==0)return;
			Application.OpenURL(url);
			
			
			break;

		case TitleMenuId.UserSuport:		// お問い合わせ
			string homepage = "";
			homepage = "https://faq.example/contact/faq_list/1665";
			if(homepage==null || homepage.Length==0)return;
			Application.OpenURL(homepage);
			break;
		}
		Debug.Log(i);
	}
	
	enum TitleMenuId{		// メニュー全体の参照ID
		Language=0,
		LowPowerMode,
		Comunity,
		UserSuport,
	}
	
	// アプリの動作モード変更のテスト
	public void AppModeSetting(){
		CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
		CommonMessageDialogScript.DialogSetting TextSetting = new CommonMessageDialogScript.DialogSetting ();
		TextSetting.SetMessage("App Frame Setting Mode!");
		string[] buttons={"60FPS","30FPS"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] ColorNum={CommonMessageDialogScript.DialogSetting.ButtonColor.Red,CommonMessageDialogScript.DialogSetting.ButtonColor.Blue};
		EventDelegate.Callback[] help={
			()=>{
				FrameRateSetting60FPS();
			},
			()=>{
				FrameRateSetting30FPS();
			}
		};
		TextSetting.SetButton(2,buttons,ColorNum,help);
		CommonMessageDialogScript.Ref.OpenDialog (TextSetting);	
	}
	
	public void FrameRateSetting60FPS(){
		CriSoundManager.PlayCommonSe("SE_SYSTEM18");
		CommonMessageDialogScript.DialogSetting TextSetting = new CommonMessageDialogScript.DialogSetting ();
		TextSetting.SetMessage("Set Frame Rate 60FPS!");
		string[] buttons={"OK"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] ColorNum={CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
		EventDelegate.Callback[] help={
			()=>{
				m_frameRate = 60;
				// Stores the rate in the shared static field, applies it as the target frame rate,
				// then destroys this menu.
				Application.targetFrameRate = m_frameRate;
				DestroyImmediate (this.gameObject);
			}
		};
		TextSetting.SetButton(1,buttons,ColorNum,help);
		CommonMessageDialogScript.Ref.OpenDialog (TextSetting);
	}
	
	public void FrameRateSetting30FPS(){
		CriSoundManager.PlayCommonSe("SE_SYSTEM18");
		CommonMessageDialogScript.DialogSetting TextSetting = new CommonMessageDialogScript.DialogSetting ();
		TextSetting.SetMessage("Set Frame Rate 30FPS!");
		string[] buttons={"OK"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] ColorNum={CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
		EventDelegate.Callback[] help={
			()=>{
				m_frameRate = 30;
				Application.targetFrameRate = m_frameRate;
				DestroyImmediate (this.gameObject);
			}
		};
		TextSetting.SetButton(1,buttons,ColorNum,help);
		CommonMessageDialogScript.Ref.OpenDialog (TextSetting);
	}	
	
	/// <summary>
	/// キャッシュクリアボタンが押されたとき
	/// </summary>
	/// <param name="success">確認OKコールバック</param>
	/// <param name="cancel">確認キャンセルコールバック</param>
	public static void CacheClearButton( EventDelegate.Callback success=null ,  EventDelegate.Callback cancel=null)
	{		
		CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
		
		CommonMessageDialogScript.DialogSetting TextSetting = new CommonMessageDialogScript.DialogSetting ();
		TextSetting.SetMessage("キャッシュをクリアしますか？");
		
		string[] buttons={"OK","CANCEL"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] ColorNum={CommonMessageDialogScript.DialogSetting.ButtonColor.Red,CommonMessageDialogScript.DialogSetting.ButtonColor.Blue};
		// OK runs CacheClearOK with success; cancel goes straight to the dialog as the second
		// button's handler.
		EventDelegate.Callback[] OKHelp={()=>{CacheClearOK(success);}, cancel};
		TextSetting.SetButton(2,buttons,ColorNum,OKHelp);
		CommonMessageDialogScript.Ref.OpenDialog (TextSetting);	
	}
	
	/// <summary>
	/// キャッシュクリアダイアログがOKで通過したとき
	/// </summary>
	static void CacheClearOK( EventDelegate.Callback success)
	{			
		// The cache is cleared before the result dialog opens; success runs only when that
		// dialog's OK is pressed.
		CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
		CriSoundManager.PlayCommonSe("SE_SYSTEM18");			
		// キャッシュクリア
		AppMainScript.ClearCache();
		// ダイアログ
		CommonMessageDialogScript.DialogSetting systemMsg = new CommonMessageDialogScript.DialogSetting();
		systemMsg.SetMessage("キャッシュをクリアしました");
		string[] buttons = { "OK" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] ColorNum = { CommonMessageDialogScript.DialogSetting.ButtonColor.Red };
		EventDelegate.Callback[] help = { success };
		systemMsg.SetButton(1, buttons, ColorNum, help);
		CommonMessageDialogScript.Ref.OpenDialog(systemMsg);			
	}
	
	/// <summary>
	/// menuListの要素からremoveMenuListにある要素を削除したリストを返す
	/// </summary>
	/// <returns>The remove menu list.</returns>
	/// <param name="menuList">Menu list.</param>
	private string [] getRemoveMenuList( ref string [] menuList, List<string> removeMenuList )
	{
		// A null menu array returns null, and an empty removal list returns the same array
		// unchanged rather than a copy.
		if (menuList == null) {
			return null;
		}
		if (removeMenuList.Count <= 0) {
			return menuList;
		}
		
		string [] retList = null;
		List<string> dstList = new List<string>();
		
		for (int i = 0; i < menuList.Length; i++) {
			string menuName = null;			
			// menuName ends up null only when the item matches some removal name, because each
			// non-matching pass sets it back to the item.
			foreach (var item in removeMenuList) {
				if (menuList[i].CompareTo( item ) == 0) {
					menuName = null;
					break;
				}
				menuName = menuList[i];
			}
			// Null or empty menu names are dropped as well.
			if (!string.IsNullOrEmpty( menuName )) {
				dstList.Add( menuName );
			}
		}
		
		retList = dstList.ToArray();
		return retList;
	}
}
