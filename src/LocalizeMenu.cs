/*
 * Shows one row per entry in Localization.LanguageText and switches the saved language after two
 * dialogs. A tap opens a confirm dialog. Its OK opens a second dialog, whose OK clears the cache,
 * stores the language and reboots. endAnime sets endMode so that finish destroys the panel and
 * calls callback, which TitleMenu uses to bring its own menu back.
 */
using UnityEngine;

public class LocalizeMenu : MonoBehaviour {
	public TweenPosition inoutAnime;
	
	public GameObject m_listItem;
	public bool endMode;
	public GameObject m_addList;

	public string[] texts1 = {
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）" ,
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）" ,
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）" ,
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）"
	};
	public string[] texts2 = {
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）" ,
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）" ,
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）" ,
		"言語を「LocalizeText」に切り替えます\nよろしいですか？（設定後、再起動します。）"
	};

	public System.Action<int> callback;
	// Use this for initialization
	public void Start () {
		endMode=false;
		for (int i =0; i<Localization.LanguageText.Length;i++) {
			var listItem = (GameObject)Instantiate (m_listItem);
			listItem.transform.parent = m_addList.transform;				//親の指定
			listItem.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);	//リストにあった拡大率に
			// Rows are stacked 120 units apart downward, so row 2 sits at y = -240.
			listItem.transform.localPosition = new Vector3 (0,(i*-120),0);	//リストの位置を移動
			listItem.transform.localRotation = new Quaternion ();
			
			TopMenuListItem list = listItem.GetComponent<TopMenuListItem> ();
			list.BadgeAnimeSwich(false);
			list.BadgeEnable(false);
			list.LabelText = Localization.LanguageText[i];
			// uniqID is the row's index. It comes back through TouchCallback and is cast to
			// Localization.LangType in Setup, so LanguageText must be ordered like that enum.
			list.uniqID=i;
			list.itemSelectCB = TouchCallback;
		}
		startAnime();
	}
	
	public void startAnime()
	{
		if (OtherMenuTop.Ref != null) {
			OtherMenuTop.Ref.gameObject.SetActive (false);
		}
		// Slides in from x = 1000 to 0 over half a second; endAnime runs the same path in reverse.
		inoutAnime.from.Set (1000.0f,0.0f,0.0f);
		inoutAnime.to.Set (0.0f,0.0f,0.0f);
		inoutAnime.duration = 0.5f;
		inoutAnime.enabled=true;
		inoutAnime.ResetToBeginning ();	
		
		CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
	}
	public void endAnime()
	{
		
		inoutAnime.from.Set (0.0f,0.0f,0.0f);
		inoutAnime.to.Set (1000.0f,0.0f,0.0f);
		inoutAnime.duration = 0.5f;
		inoutAnime.enabled=true;
		endMode=true;
		inoutAnime.ResetToBeginning ();
	}
	
	public void finish(){
		// Acts only after endAnime, so finish calls made during the slide-in do nothing.
		if (endMode) {
			DestroyImmediate (this.gameObject);
			if(callback!=null){
				callback(0);
			}
		}
	}
	
	public void TouchCallback ( int i ){	
		SetupLocalize(Localization.LanguageText[i],i);
		Debug.Log (i);
	}
	public void SetupLocalize(string t,int id)
	{
		CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
		// id indexes texts1, which holds four entries, so it must be below 4. "LocalizeText" in
		// the translated message is replaced by the language name.
		string text=LanguageManager.getText(texts1[id]).Replace( "LocalizeText",t);
		var TextSetting = new CommonMessageDialogScript.DialogSetting ();
		TextSetting.SetMessage(text);
		string[] buttons={"OK","CANCEL"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] ColorNum={CommonMessageDialogScript.DialogSetting.ButtonColor.Red,CommonMessageDialogScript.DialogSetting.ButtonColor.Blue};
		// Cancel only reactivates this object; OK goes on to Setup.
		EventDelegate.Callback[] help={()=>{Setup(id);},()=>{gameObject.SetActive(true);}};
		TextSetting.SetButton(2,buttons,ColorNum,help);
		CommonMessageDialogScript.Ref.OpenDialog (TextSetting);
	}
	private void Setup(int id){
		StorageData.saveData.m_appData.m_masterDataVersion = "000000";	// リソースを再DLさせたいので、バージョンを0にしておく。
		StorageData.SaveApp();
		CriSoundManager.PlayCommonSe("SE_SYSTEM18");
		var TextSetting = new CommonMessageDialogScript.DialogSetting ();
		TextSetting.SetMessage("言語を切り替えました。\n再起動します");
		string[] buttons={"OK"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] ColorNum={CommonMessageDialogScript.DialogSetting.ButtonColor.Red};
		EventDelegate.Callback[] help={()=>{
				AppMainScript.ClearCache2 ();
				// The language is stored only on this second OK, while the zeroed master data
				// version has already been saved.
				StorageData.saveData.m_appData.m_language=(Localization.LangType)id;
				StorageData.SaveApp();
				SceneManager.Ref.RebootApplication(false);
				ColliderOff();
			}};
		TextSetting.SetButton(1,buttons,ColorNum,help);
		CommonMessageDialogScript.Ref.OpenDialog(TextSetting);
	}
	private void ColliderOff(){
		var list=m_addList.GetComponentsInChildren<BoxCollider>();
		foreach (var item in list) {
			item.enabled=false;
		}
	}
}
