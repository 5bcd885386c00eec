/*
 * Opens a shared selection list by storing its settings as static values on SelectListTypeB and
 * then switching to the CommonItemSelector scene. When that scene's instance of this component
 * wakes, it creates the list prefab as its child. Open sets everything before the scene switch,
 * and Awake only builds the list object.
 */
using UnityEngine;

public class CommonItemSelector : MonoBehaviour {
    public GameObject m_listPrefab;
    private GameObject m_instance;
    /// <summary>
    /// The tickerUpdateId parameter is accepted, but the ticker id is always set to 0. unitSortName
    /// is passed as both arguments of SetSortName.
    /// </summary>
    public static void Open( SelectListTypeB.SelectType selectType, SceneNo backSceneNo, string titleName, bool iconMenuOriginal, EventDelegate.Callback onIconTouch, EventDelegate.Callback onBackButton, int tickerUpdateId = 0, string unitSortName = "ID順", string topMessage = null) {
        SelectListTypeB.m_backSceneNo = backSceneNo;
        SelectListTypeB.m_useType = SelectListTypeB.UseType.CommonSelector;
        SelectListTypeB.SetSortName (unitSortName, unitSortName);
        SelectListTypeB.CurSelectType = selectType;
        SelectListTypeB.SetUseOriginalStatusList(iconMenuOriginal);
        SelectListTypeB.SetTabEnable( false, false, false, false, false );
        SelectListTypeB.SetTitleName(titleName);
        SelectListTypeB.SetTopMessage(topMessage);
        SelectListTypeB.SetIconTouchCallback(onIconTouch);
        SelectListTypeB.SetBackButtonCallback(onBackButton);
        SelectListTypeB.SetTickerUpdateid(0);
        ScreenSwitch.GotoScene( SceneNo.CommonItemSelector, string.Empty );
    }

    private void Awake() {
        // The prefab is parented under this object, then reset to unit scale and zero local offset
        // so it sits at this object's origin.
        m_instance = Instantiate( m_listPrefab ) as GameObject;
        m_instance.transform.parent = transform;
        m_instance.transform.localScale = Vector3.one;
        m_instance.transform.localPosition = Vector3.zero;
    }

	void Start() {
    }

	void Update() {
    }
}
