using UnityEngine;

public class PressGauge : MonoBehaviour
{
    public UISprite m_gaugeSprite;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetGauge(float val)
    {
        // NGUI fills the sprite over 0 to 1, and the value is passed on unchanged.
        m_gaugeSprite.fillAmount = val;
    }
}
