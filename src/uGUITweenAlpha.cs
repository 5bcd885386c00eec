/*
 * Lerps alpha from `from` to `to` by the curve-shaped factor the base tween passes in. It writes
 * that alpha to every listed Image and RawImage and keeps their RGB.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class uGUITweenAlpha : uGUITweenBase
{
	[Range(0.0f, 1.0f)]
	public float from = 1.0f;
	[Range(0.0f, 1.0f)]
	public float to = 1.0f;
	public List<Image> image = new List<Image>();
	public List<RawImage> rawimage = new List<RawImage>();

	public override void _Update(float _factor)
	{
		// For example, factor 0.5 with from 1 and to 0 gives alpha 0.5.
		float alpha = Mathf.Lerp(from, to, _factor);

		foreach( Image img in image ) {
			img.color = new Color(img.color.r, img.color.g, img.color.b, alpha);
		}

		foreach( RawImage raw in rawimage ) {
			raw.color = new Color(raw.color.r, raw.color.g, raw.color.b, alpha);
		}
	}
}
