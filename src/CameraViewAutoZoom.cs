/*
 * Sets the object's local z each frame from the screen aspect ratio, by straight-line
 * interpolation between the z values given for 1:1 and for 2:3 or 3:2.
 */
using UnityEngine;

public class CameraViewAutoZoom : MonoBehaviour {

	public float m_z_Aspect1_1;	//1:1
	public float m_z_Aspect2_3;	//2:3
	public float m_z_Aspect3_2;//3:2
	
	public static float Aspect1_1 = 1.0f;			//1:1の時
	public static float Aspect2_3 = (2f/3f);	//2:3の時
	public static float Aspect3_2 = (3f/2f);	//3:2の時
	//--end
	public static float GetTransformZ(float z_Aspect1_1,float z_Aspect2_3,float z_Aspect3_2)
	{
		//アスペクト比を比較して値を決める.
		float currentAspect = (float)Screen.width / (float)Screen.height;	//1よりも大きいならワイド(16:9とか)
		
		float z_result = z_Aspect1_1;
		
		// Narrower than square uses the 1:1 and 2:3 points, and wider uses 1:1 and 3:2. Exactly
		// square keeps the 1:1 value, and aspects beyond 2:3 or 3:2 are extrapolated along the
		// same line.
		if(currentAspect<Aspect1_1) {
			//近似値を計算.
			float rate = (z_Aspect2_3-z_Aspect1_1)/(Aspect2_3-Aspect1_1);
			float subVal = (currentAspect-Aspect1_1);
			float result = rate * subVal + z_Aspect1_1;		//求める値.
			z_result = result;
			
		}else if(currentAspect>Aspect1_1) {
			//近似値を計算.
			float rate = (z_Aspect3_2-z_Aspect1_1)/(Aspect3_2-Aspect1_1);
			float subVal = (currentAspect-Aspect1_1);
			float result = rate * subVal + z_Aspect1_1;		//求める値.
			z_result = result;
		}
		//------------------
		return z_result;
	}
	
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 wk = transform.localPosition;
		wk.z=GetTransformZ(m_z_Aspect1_1,m_z_Aspect2_3,m_z_Aspect3_2);
		transform.localPosition = wk;
	}
}
