/*
 * Lets a debug screen pick a level for one unit record. loaderStart stores the record, the
 * completion callback and the object to reactivate, then starts the picture load. The level
 * buttons change lv. ok passes the record and lv to the callback, while cancel skips the callback;
 * both reactivate the return object and destroy this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DebugUnitState : MonoBehaviour {


	GssSiteSystem.GameConnectProt.s_ms_base_param param;
	GssSiteSystem.GameConnectProt.s_ms_base_param msParam;

	public Text lvText;
	public Text hpText;
	public Text atkText;
	public Text defText;
	public Text rangeText;
	public Text costText;
	public Text spaceText;
	public Text groundText;
	public Text nameText;
	public Text ralText;
	public Text weaponText;
	public Text spText;
	public Text spSkillText;
	public Text ralMaxText;
	public Text dpsText;
	public DebugTextureLoader loader;

	public GameObject returnObject;

	DebugUnitIcon.Callback callback;

	/// <summary>
	/// Starts at 1, and the decrease methods clamp back to 1: at lv 5, lvdown10 gives -5, which
	/// becomes 1.
	/// </summary>
	int lv = 1;

	public void lvdown() {
		lv--;
		if (lv <= 0){
			lv=1;
		}
		setup();
	}

	public void lvup(){
		lv ++;
		setup ();
	}
	public void lvdown10() {
		lv-=10;
		if (lv <= 0){
			lv=1;
		}
		setup();
	}
	
	public void lvup10(){
		lv +=10;
		setup ();
	}

	public void loaderStart(GssSiteSystem.GameConnectProt.s_ms_base_param p, DebugUnitIcon.Callback c, GameObject r) {
		param = p;
		callback = c;
		returnObject = r;
		loader.StartLoadMsmPicture (param.ms_mst_id, null);
		setup();
	}

	void setup(){
	
	}

	public void ok() {

		if (returnObject != null) {
			returnObject.SetActive(true);
		}
		if (callback != null) {
			callback (param, lv);
		}
		UnityEngine.Object.Destroy (this.gameObject);
	}
	public void cancel() {
		if (returnObject != null) {
			returnObject.SetActive(true);
		}
		UnityEngine.Object.Destroy (this.gameObject);
	}
}
