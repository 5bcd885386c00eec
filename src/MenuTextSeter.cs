/*
 * World builds set the label to "Menu" on Start; Japan builds keep its text.
 */
using UnityEngine;

public class MenuTextSeter : MonoBehaviour {

	public UILabel			label;

	// Use this for initialization
	void Start () {
		switch (AppMainScript.BinaryTypeEnum) {
		case AppMainScript.BinaryType.Japan:
			break;
		case AppMainScript.BinaryType.World:
			if(label!=null){
				label.text = "Menu";
			}
			break;
		}		
	}
}
