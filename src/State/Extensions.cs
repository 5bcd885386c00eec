/*
 * Adds extension methods so a Transform or GameObject can call the deep component lookup and the
 * get-or-add helper directly.
 */
using UnityEngine;

// Transform / GameObject から直接呼べる検索・追加
public static class ComponentExtensions
{
	public static T GetComponentDeep<T>( this Transform transform, string name ) where T : Component
	{
		return FindUtilityScript.GetComponentDeep<T>( transform, name );
	}

	public static T GetAddComponent<T>( this GameObject obj ) where T : Component
	{
		return UtilityScript.GetAddComponent<T>( obj );
	}
}
