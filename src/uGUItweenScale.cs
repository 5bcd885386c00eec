/*
 * Sets each target's local scale to a per-axis lerp between from and to.
 */
using UnityEngine;
using System.Collections.Generic;

public class uGUItweenScale : uGUITweenBase
{
	public Vector3 from;
	public Vector3 to;
	public List<GameObject> target = new List<GameObject>();
	private Vector3 p;

	public override void _Update(float _factor)
	{
		// Re-evaluates the curve on the base's raw factor, which gives the same value as the
		// _factor argument the base passes in.
		float rate = animationCurve.Evaluate(factor);
		p.x = Mathf.Lerp(from.x, to.x, rate);
		p.y = Mathf.Lerp(from.y, to.y, rate);
		p.z = Mathf.Lerp(from.z, to.z, rate);

		foreach( GameObject obj in target ) {
			obj.transform.localScale = p;
		}
	}
}
