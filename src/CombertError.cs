/*
 * Holds an error message and tag as inspector-editable fields.
 */
using UnityEngine;

public class CombertError : MonoBehaviour 
{
	public string error_message = "Error\n改行";
	public string error_tag = "tag";
}
