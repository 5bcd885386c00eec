/*
 * Lerps Euler angles per axis between from and to and sets each target's local rotation. Because
 * the angles are lerped, 0 to 270 turns through 90 and 180 rather than through −90.
 */
using UnityEngine;
using System.Collections.Generic;

public class uGUITweenRotation : uGUITweenBase
{
	public Vector3 from;
	public Vector3 to;
	public List<GameObject> target = new List<GameObject>();

	public override void _Update(float _factor)
	{
		float x = Mathf.Lerp(from.x, to.x, _factor);
		float y = Mathf.Lerp(from.y, to.y, _factor);
		float z = Mathf.Lerp(from.z, to.z, _factor);

		foreach( GameObject obj in target ) {
			obj.transform.localRotation = Quaternion.Euler(x, y, z);
		}
	}
}
