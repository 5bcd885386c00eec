/*
 * Opens the sale list: on Awake it copies the static return-scene number into SelectListTypeB,
 * switches that list to sale use, and instantiates the list prefab as a child of this object at
 * unit scale with zero local offset.
 */
using UnityEngine;

public class SellList : MonoBehaviour
{
	//################################################
	// クラス：SellList
	//
	// スクリプトファイル：SellList.cs
	//================================================
	// 基底クラス：MonoBehaviour
	//################################################
	// ★処理概要
	//  売却処理
	//################################################

	//==============================
	// 変数の宣言
	//==============================
#region
	// インスペクタに値を表示し編集する。
	public GameObject m_listPrefab;
	
	// staticを付けるとクラスの値として一つしか持てなくなる。
	public static SceneNo m_backSceneNo;// 戻るときのシーン番号
#endregion

	//==============================
	// デフォルトのメソッド
	//==============================
#region
	void Awake()
	{
		// Both statics are written before the prefab is instantiated, so any code in the new list
		// that reads them on creation already sees them.
		SelectListTypeB.m_backSceneNo = m_backSceneNo;
		SelectListTypeB.m_useType = SelectListTypeB.UseType.Sale;
		GameObject _instListPrefab = Instantiate(m_listPrefab) as GameObject;
		_instListPrefab.transform.parent = gameObject.transform;
		_instListPrefab.transform.localScale = Vector3.one;
		_instListPrefab.transform.localPosition = Vector3.zero;
	}
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
#endregion
}
