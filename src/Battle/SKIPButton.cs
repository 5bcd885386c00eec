using UnityEngine;

/// <summary>
/// The skip button of the directing scenes: a tap runs ButtonCallBack.
/// </summary>
public class SKIPButton : MonoBehaviour
{
	public delegate void CallBack();

	public CallBack ButtonCallBack;

	void OnClick()
	{
		if (ButtonCallBack != null) {
			ButtonCallBack();
		}
	}
}
