/*
 * Writes an incoming iOS memory warning message to the Unity log as an error.
 */
using UnityEngine;
using System.Text;

public class MemoryWarningReciever : MonoBehaviour {

    /// <summary>
    /// The message follows a fixed prefix; a null message appends nothing.
    /// </summary>
    public void DidReceiveMemoryWarning(string message)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("IOS Memory Warning:");
        sb.Append(message);
        Debug.LogError(sb.ToString());
        sb.Length = 0;
    }

}
