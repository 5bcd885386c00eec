/*
 * Detects a flick from mouse button 0, or a touch, in the UI camera's world space and reports one
 * of four directions through a callback. Each frame it can first require that a ray at the pointer
 * hits the configured box collider on the "UILayer1" layer. On press it fills a small ring buffer
 * with the start position. While held it writes the current position into the buffer at fixed
 * intervals and measures the distance to the farthest buffered point. If that distance reaches the
 * threshold, during the hold or on release, the callback fires, at most once per press.
 */
using UnityEngine;

public class FlickCheck : MonoBehaviour {

    public Camera m_uiCamera;			//UIカメラ
    public BoxCollider m_boxColider;	//ふりっくを反応させる範囲のBCL
    /// <summary>
    /// The distance is in world units from ScreenToWorldPoint, not pixels.
    /// </summary>
    public float m_flickDistance = 50f;				//どれだけの距離を動かしたらフリックを反応させるか
    public float m_touchPointIntervalTime = 0.04f;	//現在より何秒前のタッチ座標を配列に格納するか
    /// <summary>
    /// The array is sized from this value only in Start, so later changes don't resize it. A value
    /// below 1 leaves no slot [0] to read.
    /// </summary>
    public int m_touchPointArrayNum = 2;				//配列の最大数
    public bool m_pressHold = true;					//押しっぱなし中にフリック判定を行うか

    //==============================================
    //※コールバック
    //==============================================
    public delegate void CallBack(FlickDirection direction);
    private CallBack m_flickCB;
    /// <summary>
    /// The setter is write-only. With no callback set, flicks are still detected but nothing is
    /// reported.
    /// </summary>
    public CallBack FlickCB { set { m_flickCB = value; } }


    //==============================================
    //※方向
    //==============================================
    public enum FlickDirection {
        UP,
        DOWN,
        LEFT,
        RIGHT, NULL = -1,
    }

    /// <summary>
    /// m_touchPointCnt is the next slot to write and wraps back to 0. It is not reset on a new
    /// press.
    /// </summary>
    private Vector3[] m_touchPointArray;			//座標を格納する配列
    private int m_touchPointCnt;					//配列に入れる時のカウント

    private bool m_firstTapNG;						//タッチ位置がBCL以外の時用(BCLの外では判定しない)

    private bool m_getMouseButtonDown;				//タッチ初めの瞬間
    private bool m_getMouseButtonUp;				//タッチ終わりの瞬間
    private bool m_getMouseButton;					//タッチ中

    private bool m_isFlick;							//フリック中か
    private float m_currentCalcTime;				//座標格納時の計算用TIME
    private FlickDirection m_direction;				//フリックに使う方向

	void Start () {
        if (m_uiCamera == null) {
            m_uiCamera = gameObject.transform.GetComponentInParent<Camera>();
        }
        m_touchPointArray = new Vector3[m_touchPointArrayNum];
	}

	void Update () {

        //インプットの取得
        m_getMouseButtonDown = Input.GetMouseButtonDown(0);
        m_getMouseButtonUp = Input.GetMouseButtonUp(0);
        m_getMouseButton = Input.GetMouseButton(0);

        //カメラを使ってタッチ座標の取得
        var pos = m_uiCamera.ScreenToWorldPoint(Input.mousePosition);
        
        //BCLの上だけでフリックを反応させる設定の時
        if (m_boxColider != null && m_getMouseButton) {
            //ふりっくを反応させるかさせないか判定してます
            Vector3 startPos = pos;
            // The ray starts at z -0.5 and runs 1 unit along +z, so it only finds UILayer1
            // colliders between z -0.5 and 0.5. The flick continues only if the nearest hit is
            // m_boxColider. A miss or another collider returns early, which also skips buffer
            // sampling for that frame.
            startPos.z = -0.5f;
            Vector3 dirPos = new Vector3(0, 0, 1);
            Ray rayTest = new Ray( startPos, dirPos );
            RaycastHit hitTest;
            hitTest = new RaycastHit();
            m_firstTapNG = Physics.Raycast( rayTest, out hitTest, 1, LayerMask.GetMask("UILayer1") );
            if (m_firstTapNG) {
                if (hitTest.collider.GetInstanceID() == m_boxColider.GetInstanceID()) {
                    m_firstTapNG = false;
                }
            } else {
                return;
            }
            if (m_firstTapNG) return;
        }

        //Inputの入力によって処理
        if (m_getMouseButtonDown) {
            m_isFlick = true;
            m_currentCalcTime = 0;
            for (int i = 0; i < m_touchPointArrayNum; i++) {
                m_touchPointArray[i] = pos;
            }
        }else if (m_getMouseButtonUp) {
            //指データ初期化時に初期座標で入れてる
            //それを使ってMAX距離の時に終わったタッチをフリックの計算にさせる
            //(時間的に押しっぱで2本目以内で離したり他の要素もあるので..)
            Vector3 vec3 = m_touchPointArray[0];
            float distTest = Vector3.Distance(pos, vec3);
            DirectionCheck(pos, vec3);

            //2個目からしかないいらない計算だけど..
            for (int i = 1; i < m_touchPointArrayNum; i++) {
                float distTmp = Vector3.Distance( pos, m_touchPointArray[i] );
                if (distTest < distTmp) {
                    distTest = distTmp;
                    vec3 = m_touchPointArray[i];

                    DirectionCheck(pos, m_touchPointArray[i]);
                }
            }

            // m_isFlick is already false if the hold check fired this press, so a flick isn't
            // reported twice.
            if (m_isFlick && distTest >= m_flickDistance && m_flickCB != null) {
                //動いていて、フリック判定が出ているのでCallbackを呼ぶ
                m_flickCB(m_direction);
            }

            //ここで完全終了
            m_isFlick = false;
        }

        //押しっぱなし中の処理
        if (m_getMouseButton) {

            //押しっぱなし中のフリック判定
            if (m_pressHold) {
                Vector3 vec3 = m_touchPointArray[0];
                float distTest = Vector3.Distance(pos, vec3);
                DirectionCheck(pos, vec3);

                //2個目からしかないいらない計算だけど..
                for (int i = 1; i < m_touchPointArrayNum; i++) {
                    float distTmp = Vector3.Distance(pos, m_touchPointArray[i]);
                    if (distTest < distTmp) {
                        distTest = distTmp;
                        vec3 = m_touchPointArray[i];

                        DirectionCheck(pos, m_touchPointArray[i]);
                    }
                }

                // The callback fires the moment the threshold is crossed, without waiting for
                // release.
                if (m_isFlick && distTest >= m_flickDistance && m_flickCB != null) {
                    //リアルタイムなのでその瞬間にコールバック呼ぶ
                    m_flickCB(m_direction);

                    //連続で呼ばれないようにここでフリック状態を解除
                    m_isFlick = false;
                }
            }

            //各自記憶しているタッチ情報の更新
            //この時点でフリック状態ならここを回す
            if (m_isFlick) {
                //配列の入ってる差データから比較してる
                //ようはブレ防止のための加工
                if (m_currentCalcTime >= m_touchPointIntervalTime) {
                    m_touchPointArray[m_touchPointCnt++] = pos;
                    if (m_touchPointCnt == m_touchPointArrayNum) {
                        m_touchPointCnt = 0;
                    }
                    m_currentCalcTime = 0f;
                }else {
                    m_currentCalcTime += Time.deltaTime;
                }
            }
        }
    }

    //==============================
    //※方向判定
    //==============================
    private void DirectionCheck(Vector3 pos, Vector3 farPos) {
        float farX = pos.x - farPos.x;
        float farY = pos.y - farPos.y;
        
        // The dominant axis decides the direction. On a tie, including no movement, the vertical
        // branch runs, so (5,5) gives UP and (0,0) gives DOWN.
        if (Mathf.Abs(farX) > Mathf.Abs(farY)) {
            if (farX > 0) {
                m_direction = FlickDirection.RIGHT;
            }
            else {
                m_direction = FlickDirection.LEFT;
            }
        }
        else {
            if (farY > 0) {
                m_direction = FlickDirection.UP;
            }
            else {
                m_direction = FlickDirection.DOWN;
            }
        }
    }
}
