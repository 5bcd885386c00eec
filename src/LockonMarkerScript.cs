/*
 * Shows a lock-on marker as one of four mesh renderers (lock-on or manual, each in blue or red)
 * and animates the object's own transform. The renderer choice reads MarkerColor only when
 * DispEnabled or DispManualEnabled is assigned, so set the colour before toggling display. Update
 * runs the scale, colour-pulse and rotation animations only in the Action, SPSkill and
 * StrikersBurst mission states. In any other state it sets Enabled to false and skips them. All
 * three animations advance by frame time multiplied by GlobalGameTimeManager's TimeScale.
 */
using UnityEngine;

public class LockonMarkerScript : MonoBehaviour {
    public enum MARKER_COLOR {
        BLUE,
        RED
    }

	public MeshRenderer m_lockOnMarkerBlue;
    public MeshRenderer m_lockOnMarkerRed;
    public MeshRenderer m_manualMarkerBlue;
    public MeshRenderer m_manualMarkerRed;

    private MARKER_COLOR m_currentMarkerColor;
	private bool m_isEnabled;
    private bool m_isDispEnabled;
    private bool m_isPlayScaleAnimation;
    private Vector3 m_scaleFrom;
    private Vector3 m_scaleTo;
    private float m_duration;
    private float m_timeScale;
    private float m_timeCount;
    private bool m_isPlayColorAnimation;
    private float m_timeCountForColor;
    private float m_timeCountForRotation;

    public MARKER_COLOR MarkerColor
    {
        get { return m_currentMarkerColor; }
        set { m_currentMarkerColor = value; }
    }

    public bool Enabled 
	{
		get { return m_isEnabled; }
		// Assigning Enabled also assigns DispEnabled, so switching it off hides every renderer.
		set { m_isEnabled = value; DispEnabled = value; }
	}

    public bool DispEnabled
    {
        get { return m_isDispEnabled; }
        set
        {
            m_isDispEnabled = value;
            // Only the blue renderers are checked. When one is missing, the value is already
            // stored, a SmartBeat extra-data entry is added, and no renderer changes.
            if (m_lockOnMarkerBlue == null)
            {
                SmartBeat.SmartBeat.addExtraData("LockonMaker.DispEnabled", "m_lockOnMarkerBlue");
                return;
            }
            if (m_manualMarkerBlue == null)
            {
                SmartBeat.SmartBeat.addExtraData("LockonMaker.DispEnabled", "m_manualMarkerBlue");
                return;
            }
            // Only the lock-on renderer of the current colour follows the flag. The other three,
            // including both manual markers, are always switched off here.
            if (m_currentMarkerColor == MARKER_COLOR.BLUE)
            {
                m_lockOnMarkerBlue.enabled = m_isDispEnabled;
                m_manualMarkerBlue.enabled = false;
                m_lockOnMarkerRed.enabled = false;
                m_manualMarkerRed.enabled = false;
            }
            else
            {
                m_lockOnMarkerBlue.enabled = false;
                m_manualMarkerBlue.enabled = false;
                m_lockOnMarkerRed.enabled = m_isDispEnabled;
                m_manualMarkerRed.enabled = false;
            }
        }
    }

    public bool DispManualEnabled
    {
        get
        {
            if (m_currentMarkerColor == MARKER_COLOR.BLUE)
            {
                return m_manualMarkerBlue.enabled;
            }
            else
            {
                return m_manualMarkerRed.enabled;
            }
        }
        set
        {
            // The current colour's manual renderer takes the value and the other colour's manual
            // renderer is turned off. Lock-on renderers are left unchanged.
            if (m_currentMarkerColor == MARKER_COLOR.BLUE)
            {
                m_manualMarkerBlue.enabled = value;
                m_manualMarkerRed.enabled = false;
            }
            else
            {
                m_manualMarkerBlue.enabled = false;
                m_manualMarkerRed.enabled = value;
            }
        }
    }

	public Vector3 Size {set{transform.localScale = value;}}

    public void PlayScaleAnimation(Vector3 from, Vector3 to, float duration)
    {
        m_isPlayScaleAnimation = true;
        m_scaleFrom = from;
        m_scaleTo = to;
        // A zero duration becomes 1 so that ScaleAnimation never divides by zero.
        m_duration = duration == 0f ? 1f : duration;
        m_timeScale = 0f;
        m_timeCount = 0f;
        // The start scale is applied at once, before the first Update.
        transform.localScale = from;
    }

    public void PlayColorAnimation(bool is_play)
    {
        m_isPlayColorAnimation = is_play;
        // Restarting resets the pulse phase, so alpha begins at 1.
        m_timeCountForColor = 0f;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        switch (MissionManager.Ref.missionState)
        {
            case MissionManager.MissionState.Action:
            case MissionManager.MissionState.SPSkill:
            case MissionManager.MissionState.StrikersBurst:
                break;
            default:
                Enabled = false;
                return;
        }

        this.ScaleAnimation();
        this.ColorAnimation();
        this.RotateAnimation();
	}

    private void ScaleAnimation()
    {
        if (!m_isPlayScaleAnimation)
            return;

        // m_timeScale is the interpolation fraction. For example, with duration 0.5, deltaTime 0.1
        // and time scale 1, it grows by 0.2 each frame.
        m_timeScale += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale / m_duration;
        float x = m_scaleFrom.x + (m_scaleTo.x - m_scaleFrom.x) * m_timeScale;
        float y = m_scaleFrom.y + (m_scaleTo.y - m_scaleFrom.y) * m_timeScale;
        float z = m_scaleFrom.z + (m_scaleTo.z - m_scaleFrom.z) * m_timeScale;

        Vector3 scale = new Vector3(x, y, z);
        // The check uses the elapsed time from before this frame's increment. With duration 0.5
        // and 0.1 per frame, frame 5 lerps to fraction 1.0 and frame 6 (fraction 1.2, elapsed 0.5)
        // snaps to m_scaleTo, so the overshoot is never applied.
        if (m_timeCount >= m_duration)
        {
            m_isPlayScaleAnimation = false;
            scale = m_scaleTo;
        }

        m_timeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

        transform.localScale = scale;
    }

    private void ColorAnimation()
    {
        // When not pulsing, only the current colour's lock-on material is reset to opaque white.
        if (!m_isPlayColorAnimation)
        {
            if (m_currentMarkerColor == MARKER_COLOR.BLUE)
            {
                m_lockOnMarkerBlue.material.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                m_lockOnMarkerRed.material.color = new Color(1f, 1f, 1f, 1f);
            }
            return;
        }
            
        m_timeCountForColor += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

        // This is a triangle wave with a period of 2/3 second of scaled time. At t=0 alpha is 1,
        // at t=1/3 it is 0, and at t=2/3 it is 1 again.
        var alpha = Mathf.Abs(1f - m_timeCountForColor * 3f % 2f);

        if (m_currentMarkerColor == MARKER_COLOR.BLUE)
        {
            m_lockOnMarkerBlue.material.color = new Color(1f, 1f, 1f, alpha);
        }
        else
        {
            m_lockOnMarkerRed.material.color = new Color(1f, 1f, 1f, alpha);
        }
    }

    private void RotateAnimation()
    {
        m_timeCountForRotation += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

        // The rotation is set absolutely at 100 degrees per scaled second around world up, and the
        // modulo keeps the angle in [0, 360).
        transform.rotation = Quaternion.AngleAxis(m_timeCountForRotation * 100 % 360, Vector3.up);
    }
}
