/*
 * Builds a dialog object from a prefab under the main panel, then draws IMGUI test buttons that
 * each open it with a MessageInfoType, a callback array and sometimes a parameter list. The
 * m_isDiaLogOpen flag hides all buttons while a dialog is up. YesCB and NoCB both destroy the
 * dialog and clear the flag, so the next OnGUI pass creates a fresh one.
 */
using UnityEngine;

public class DiaLogTestScript : MonoBehaviour
{
	public GameObject m_diaLogPrefab;

	public GameObject m_mainPanel;

	private GameObject m_diaLogObject;

	public DiaLogTestScript()
	{
		return;
	}

	private void Start()
	{
		this.m_diaLogObject = Object.Instantiate(this.m_diaLogPrefab) as GameObject;
		// The dialog takes this object's layer; the same setup is repeated in OnGUI for
		// re-creation.
		this.m_diaLogObject.GetComponent<UIDialogScript>().layer = base.gameObject.layer;
		// Parenting to the panel and then resetting local position, rotation and scale keeps the
		// dialog centred and unscaled within the panel.
		this.m_diaLogObject.transform.parent = this.m_mainPanel.transform;
		this.m_diaLogObject.transform.localPosition = Vector3.zero;
		this.m_diaLogObject.transform.localRotation = Quaternion.identity;
		this.m_diaLogObject.transform.localScale = Vector3.one;

		return;
	}

	private void Update()
	{
		return;
	}
	private bool m_isDiaLogOpen;
	private void OnGUI()
	{
		// While a dialog is open, no buttons are drawn, so only one dialog can be opened at a
		// time.
		if (m_isDiaLogOpen)
			return;
		// This is true after a callback has destroyed the dialog and set the field to null, so
		// each new test gets a new instance.
		if( m_diaLogObject == null )
		{
			this.m_diaLogObject = Object.Instantiate(this.m_diaLogPrefab) as GameObject;
			this.m_diaLogObject.GetComponent<UIDialogScript>().layer = base.gameObject.layer;
			this.m_diaLogObject.transform.parent = this.m_mainPanel.transform;
			this.m_diaLogObject.transform.localPosition = Vector3.zero;
			this.m_diaLogObject.transform.localRotation = Quaternion.identity;
			this.m_diaLogObject.transform.localScale = Vector3.one;
		}

		//ギャラストップ確認
		if( GUILayout.Button("ButtonDLYesWindow") )
		{
			// Both entries close and destroy the dialog, so here it makes no difference which
			// button the dialog invokes.
			UIDialogScript.UIDialogCB[] yesslt = { new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB) };
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.AndAllDownloadConfirm, yesslt);
			m_isDiaLogOpen = true;
		}
		
		//フレンドポイント
		if( GUILayout.Button("ButtonHusokuWindow") )
		{
			UIDialogScript.UIDialogCB[] yesslt = { new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB), new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB), new UIDialogScript.UIDialogCB(YesCB) };
			// The month is not padded, while the day, hour, minute and second are padded to two
			// digits; for example, 3 March at 9:07:02 gives "3/05 09:07:02".
			string timeTemp = System.DateTime.Now.Month + "/" + string.Format("{0:d2}", System.DateTime.Now.Day) + " " + string.Format("{0:d2}", System.DateTime.Now.Hour) + ":" + string.Format("{0:d2}", System.DateTime.Now.Minute) + ":" + string.Format("{0:d2}", System.DateTime.Now.Second);
			string[]  args = new string[]{"1", "0", "2", "3", timeTemp };
			// In each case that passes values, SetParams is called before OpenWindow.
			m_diaLogObject.GetComponent<UIDialogScript>().SetParams(args);
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.HusokuBattlePoint, yesslt);
			m_isDiaLogOpen = true;
		}
		//ゲートエラー
		if( GUILayout.Button("ButtonRetryWindow") )
		{
			UIDialogScript.UIDialogCB[] gateslt = {new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB)};
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.ConnectError, gateslt);
			m_isDiaLogOpen = true;
		}

		//ビームショップ購入確認
		if( GUILayout.Button("ButtonShopBuyWindow") )
		{
			UIDialogScript.UIDialogCB[] shopslt = { new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB) };
			// Only this string array changes between cases; the two numbers are fixed test values.
			string[] x = {"10", "2"};
			m_diaLogObject.GetComponent<UIDialogScript>().SetParams(x);
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.HusokuBeam, shopslt);
			m_isDiaLogOpen = true;
		}

		//出品入札確認
		if( GUILayout.Button("ButtonThreeWindow") )
		{
			UIDialogScript.UIDialogCB[] exslt = { new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB) };
			string[] x = { "このダイアログは\nトレードの出品と入札確認時に使われました。\n\n\n\n" };
			m_diaLogObject.GetComponent<UIDialogScript>().SetParams(x);
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.ExhibitionConfirmation, exslt);
			m_isDiaLogOpen = true;
		}

		//カード破棄場確認
		if( GUILayout.Button("ButtonYesWindow") )
		{
			UIDialogScript.UIDialogCB[] yesslt = { new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB) };
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.SelectCardSellConfirm, yesslt);
			m_isDiaLogOpen = true;
		}
		//ビーム使用確認(スキルなど)
		if( GUILayout.Button("UseBeamConfirm") )
		{
			UIDialogScript.UIDialogCB[] yesslt = { new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB) };
			string[] x = {"10", "2"};
			m_diaLogObject.GetComponent<UIDialogScript>().SetParams(x);
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.HowManyBeam, yesslt);
			m_isDiaLogOpen = true;
		}

		//共通処理（名前、個数、BP）
		if( GUILayout.Button("WindowBigFrame") )
		{
			UIDialogScript.UIDialogCB[] yesslt 
				= { new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(YesCB), new UIDialogScript.UIDialogCB(NoCB) };
			// This holds one name followed by nine numeric strings.
			string[] x = {"テスト用カプセル", "1", "10", "3", "10", "5", "10", "7", "10", "20"};
			m_diaLogObject.GetComponent<UIDialogScript>().SetParams(x);
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.UseItem, yesslt);
			m_isDiaLogOpen = true;
		}
		//共通処理（数量そのほか）
		if( GUILayout.Button("WindowMiniFrame") )
		{
			// This case passes a single callback, unlike the others, which pass two, three or
			// five.
			UIDialogScript.UIDialogCB[] yesslt = { new UIDialogScript.UIDialogCB(YesCB) };
			string[] x = { "1000" };
			m_diaLogObject.GetComponent<UIDialogScript>().SetParams(x);
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.Sold, yesslt);
			m_isDiaLogOpen = true;
		}
	}

	/// <summary>
	/// Setting the field to null is what lets OnGUI rebuild the dialog. Clearing the flag shows the
	/// buttons again on the next OnGUI pass.
	/// </summary>
	private void YesCB()
	{
		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();
		Object.Destroy(m_diaLogObject);
		m_diaLogObject = null;
		m_isDiaLogOpen = false;
	}
	/// <summary>
	/// This does the same as YesCB, so every dialog choice in this script ends with the dialog torn
	/// down.
	/// </summary>
	private void NoCB()
	{
		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();
		Object.Destroy(m_diaLogObject);
		m_diaLogObject = null;
		m_isDiaLogOpen = false;
	}
}
