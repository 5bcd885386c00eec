using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene stack of the test battle screens, run like SceneManager: the scene pushed last is made
/// from the prefab Scene/&lt;name&gt;Scene once the current one is gone.
/// </summary>
public class SubSceneManagerScript : MonoBehaviour
{
	public enum SceneNo
	{
		BattlePatternA,
		BattlePatternB,
		BattlePatternC,
	}

	static Stack<SceneNo>			m_sceneStack = new Stack<SceneNo>();
	static GameObject				m_currentSceneObject;

	public static void Clear()
	{
		m_sceneStack.Clear();
	}

	public static void Push( SceneNo sceneNo )
	{
		m_sceneStack.Push( sceneNo );
	}

	public static void CurrentSceneDestroy()
	{
		if( m_currentSceneObject != null )
		{
			Destroy( m_currentSceneObject );
		}
	}

	void Update()
	{
		if( m_currentSceneObject == null && m_sceneStack.Count > 0 )
		{
			SceneNo sceneNo = m_sceneStack.Pop();
			GameObject prefab = ( GameObject )Resources.Load( "Scene/" + sceneNo.ToString() + "Scene", typeof( GameObject ) );
			if( prefab != null )
			{
				m_currentSceneObject = Instantiate( prefab ) as GameObject;
			}
		}
	}
}
