/*
 * Static helpers for finding components and objects in a Transform hierarchy. GetComponentDeep
 * searches a transform and all its descendants by GameObject name, inactive ones included. Its
 * WithError variant throws when nothing is found, and its WithWarning variant logs instead. The
 * other helpers pick a camera that renders an object's layer, collect components from a subtree
 * into a caller-supplied list, and walk up to the topmost ancestor.
 */
using UnityEngine;
using System;
using System.Collections;

//-----------------------------------------------------------
// Findメソッド
//-----------------------------------------------------------
public class FindUtilityScript
{
	//-----------------------------------------------------------
	// 自分の子供からObjectの名前を検索 なかったらエラー
	//-----------------------------------------------------------
	public static TComponent 	GetComponentDeepWithError<TComponent>(Transform _transform,string transformName) where TComponent : Component
	{
		TComponent ret	= GetComponentDeep<TComponent>( _transform, transformName );
		if( ret==null )
		{
			throw new Exception( transformName + " is not found. " + _transform.gameObject.name + "]");
		}
		return ret;
	}

	//-----------------------------------------------------------
	// 自分の子供からObjectの名前を検索 なかったらワーニング
	//-----------------------------------------------------------
	public static TComponent 	GetComponentDeepWithWarning<TComponent>(Transform _transform,string transformName) where TComponent : Component
	{
		TComponent ret	= GetComponentDeep<TComponent>( _transform, transformName );
		if( ret==null )
		{
			Debug.LogWarning( "Component is not found. [" + _transform.gameObject.name + "]");
		}
		return ret;
	}

	//-----------------------------------------------------------
	// GetComponentsInChildren は、ゲームオブジェクトが非アクティブだと子供のオブジェクトが含まれない。
	// これを回避する。
	//-----------------------------------------------------------
	public static TComponent 	GetComponentDeep<TComponent>(Transform _transform,string transformName) where TComponent : Component
	{
		// 自分自身のゲームオブジェクトで取得。
		{
			// Checks the transform itself first; the search below also covers it, so this only
			// returns the same match sooner.
			TComponent componentChild	= _transform.GetComponent<TComponent>();
			if ( componentChild != null && componentChild.gameObject.name == transformName )
			{
				return componentChild;
			}
		}

		// Passing true includes components on inactive descendants; the first one whose GameObject
		// name matches is returned.
		TComponent[] componentsChild = _transform.GetComponentsInChildren<TComponent>(true);
		if(componentsChild != null)
		{
			foreach(TComponent componentChild in componentsChild)
			{
				if(componentChild.gameObject.name == transformName)
				{
					return componentChild;
				}
			}
		}
		
		// ゲームオブジェクトが見つからなかった場合
		return null;
	}

	/// 該当レイヤーを描画するカメラを拾ってきます
	public static Camera  findCamerainHierarchy(GameObject _gameObject){
		// Turns the layer number into its culling-mask bit; for example, layer 5 gives 32.
		int targetLayer = 1 << _gameObject.layer;
		
		
		UnityEngine.Object[] cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera));
		
		foreach(Camera camera in cameras){
			
			if(camera == null )
			{
				continue;
			}
			
			if ((camera.cullingMask & targetLayer) == 0)
			{
				continue;
			}
			
			// Returns the first camera, in FindObjectsOfType order, whose mask includes the layer.
			return camera;
		}
		
		return null;
	}


	// 階層下に存在するプレハブを指定して、指定したコンポーネントをアタッチされているオブジェクトを取得する
	// ※後で使う場合は取得した結果をリストに保存しておくとよい
	public static void AddComponentsListDeepInPrefab<TComponent>(Transform topTrans,ArrayList componentsList) where TComponent : Component
	{
		
		// コンポーネントをリストに保存
		TComponent targetComponent	= topTrans.GetComponent<TComponent>();
		// Depth-first, pre-order: a parent's component is appended before its children's, and the
		// caller's list is only added to, never cleared.
		if(targetComponent != null)
		{
			componentsList.Add(targetComponent);
		}
		
		// 再帰呼び出しと、他のコンポーネントが子供に存在しないかをチェック 
		foreach(Transform child in topTrans)
		{
			AddComponentsListDeepInPrefab<TComponent>(child,componentsList);
		}
	}

	public static GameObject GetRootObject( Transform trans )
	{
		if ( trans!=null )
		{
			Transform root	= _GetRootObject( trans );
			if ( root!= null )
			{
				return root.gameObject;
			}
			return null;
		}
		return null;
	}

	static Transform _GetRootObject( Transform trans )
	{
		// Recurses until a transform has no parent, which is the root.
		if ( trans.parent!=null )
		{
			return _GetRootObject( trans.parent );
		}
		return trans;
	}
}
