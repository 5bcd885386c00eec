/*
 * Lerps each axis between from and to by the curve-shaped factor and writes the result to every
 * target's anchoredPosition3D, so all targets share one position.
 */
using UnityEngine;
using System.Collections.Generic;

public class uGUITweenPosition : uGUITweenBase
{
	public Vector3 from;
	public Vector3 to;
	public List<RectTransform> target = new List<RectTransform>();
	private Vector3 p;

	public override void _Update(float _factor)
	{
		p.x = Mathf.Lerp(from.x, to.x, _factor);
		p.y = Mathf.Lerp(from.y, to.y, _factor);
		p.z = Mathf.Lerp(from.z, to.z, _factor);

		foreach( RectTransform rect in target ) {
			rect.anchoredPosition3D = p;
		}
	}
}
