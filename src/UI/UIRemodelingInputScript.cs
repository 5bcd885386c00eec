using UnityEngine;

/// <summary>
/// Marks a text input of the game's own remodelled kind, so that the sound setup gives it the
/// game's sounds.
/// </summary>
public class UIRemodelingInputScript : MonoBehaviour
{
}
