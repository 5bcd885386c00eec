/*
 * Holds a serialized array of Sprites; it has no behaviour of its own.
 */
using UnityEngine;

public class uGUISpriteManager : MonoBehaviour {
	
	public Sprite[]			sprites;

}
