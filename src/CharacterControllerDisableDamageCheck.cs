/*
 * Marker component holding one public bool, false by default, with no logic of its own.
 */
using UnityEngine;

public class CharacterControllerDisableDamageCheck : MonoBehaviour {

    public bool m_disable = false;
}
