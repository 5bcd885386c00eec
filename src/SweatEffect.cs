/*
 * Keeps a set of sweat sprites over a character on the UI layer. It projects the target's world
 * position, shifted by the SetUp offsets, through the main camera to the screen and back through
 * the UI camera. Each frame it first disables the sprites when the character is a ghost, stunned,
 * out of hit points or below a down-value ratio. It then shows the whole object only in the Action
 * mission state and while chronicle UI is not hidden.
 */
using UnityEngine;

public class SweatEffect : MonoBehaviour
{
    private Transform				m_targetTransform;          // 対象のトランスフォーム

	private ActionControllerScript	m_actionController;

    private bool					m_isLerp;
    private float					m_offSetX;
    private float					m_offSetY;

	private Camera					m_mainCamera;				// メインカメラ
	private Camera					m_screenCamera;				// 画面描画用カメラ

	private UISprite[]				m_sweatSprits;

    private bool					m_enabled		= true;	// 表示、非表示

    private Vector3					m_onOffScale	= new Vector3(1, 1, 1);

	/// <summary>
	/// Hides by scaling to zero, which is independent of the sprite switch in Enabled.
	/// </summary>
	private void SetDisp(bool onOff) {
		if(onOff){
			m_onOffScale.Set(1,1,1);
		}else{
			m_onOffScale.Set(0,0,0);
		}

		// 自身スケールセット
		if(transform != null){
			transform.localScale	= m_onOffScale;
		}
	}


    private bool Enabled {
        set {
            // The main camera is fetched again on every enable, even when the state does not
            // change.
            if(value){
				m_mainCamera	= Camera.main;
			}

			if(m_enabled != value){
                m_enabled = value;
                foreach( UISprite sp in m_sweatSprits ) {
                    sp.enabled = value;
                }
			}
        }
    }


    // 初期設定
    public void SetUp( ActionControllerScript actionController, Transform target, float offSet ) {
		m_actionController		= actionController;
		m_targetTransform	= target;
        // The horizontal offset is fixed at 1; only the vertical offset comes from the caller.
        m_offSetX = 1.0f;
        m_offSetY = offSet;
    }


    // Use this for initialization
    void Start () {
		m_mainCamera	= Camera.main;
		m_screenCamera	= GameObject.FindWithTag("UICamera").camera;	// 画面描画用カメラ取得

        // 全てのスプライトスクリプトを取得
		m_sweatSprits		= GetComponentsInChildren<UISprite>();

    }

    // Update is called once per frame
    void Update () {
		if(m_actionController != null){
			// Example: a down value of 30 out of 100 gives 0.3, which hides the sprites when
			// constant 33 holds a larger value; the float casts keep the fraction.
			if(m_actionController.IsGhost || m_actionController.IsStun || (m_actionController.CurrentHitPoint <= 0) || (((float)(m_actionController.m_currentDownValue) / (float)(m_actionController.m_rankUpDownValue)) < (CsvbManager.ActionConstData[33].m_valueF)) ) {
				Enabled	= false;
				return ;
			}
			Enabled	= true;
		}

		if(m_targetTransform != null){
			Vector3		tempPos;		// 一次的な座標移動用
			Vector3		worldPos;		// 一次的な座標移動用
			Vector3		uiPos;			// 一次的な座標移動用

			Vector3	position		= m_targetTransform.position;
			tempPos		= new Vector3(position.x+(m_offSetX),m_targetTransform.position.y+(m_offSetY),m_targetTransform.position.z);
			worldPos	= m_mainCamera.WorldToScreenPoint( tempPos );
			uiPos		= m_screenCamera.ScreenToWorldPoint( worldPos );
			// Keeps its own z, so only x and y follow the target.
			Vector3		screenPos	= new Vector3(uiPos.x, uiPos.y, this.gameObject.transform.position.z);


            // With lerp, each frame closes deltaTime * 10 of the remaining gap, about a sixth at
            // 60 frames per second.
            if(m_isLerp){
                // X,Y成分を線形補間
                this.gameObject.transform.position	= Vector3.Lerp(this.gameObject.transform.position, screenPos, Time.deltaTime * 10);

            }else{
                // 補間無し
                this.gameObject.transform.position	= screenPos;
            }

		}



		switch(MissionManager.Ref.missionState){
        // 表示
		case MissionManager.MissionState.Action:
            SetDisp(true);
            break;
        // 非表示
        default:
            SetDisp(false);
            break;
        }

		// Checked last, so hidden chronicle UI overrides the display chosen for the Action state.
		if((ChronicleManager.Ref.IsUIHide())){
			SetDisp(false);
		}
    }
}
