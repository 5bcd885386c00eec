/*
 * Loads effect prefabs by name, caches them in a static table, and instantiates them under the
 * singleton manager. GetResource tries the cache, then Resources (Effects, then Bullets), then the
 * asset bundle cache. Failing those, it starts a download and returns null. For names starting
 * with fmcd, GetResource only preloads the effects they reference, and CreateModel builds them
 * under the acting character. Downloaded names are tracked so they can be unloaded together.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour {
	
	/// <summary>
	/// Maps a name to its prefab; a name is stored only once a load succeeds, so misses are retried
	/// on every call.
	/// </summary>
	static private Hashtable m_resourcesHash = new Hashtable();
	private static List<string> m_assetBundleEffect = new List<string>();

	private static EffectManager m_instance = null;
	
	/// <summary>
	/// エフェクトをインスタンス化して、指定した場所の子に置く
	/// </summary>
	/// <returns>生成したエフェクトオブジェクト</returns>
	/// <param name="effectName">エフェクト名</param>
	/// <param name="spSkillIndex">spスキルのindex</param>
	/// <param name="ac">行動キャラのアクションコントローラー</param>
	public static GameObject CreateModel(string effectName, int spSkillIndex, ActionControllerScript ac = null)
	{
		if (string.IsNullOrEmpty(effectName))
		{
			return null;
		}

		// "0" is handled like an empty name: no effect is created.
		if (effectName == "0")
		{
			// エフェクト生成なし
			return null;
		}

		//エフェクトを読み込んでインスタンスをもらう.
		GameObject _prefab = GetResource(effectName);
		if (_prefab == null)
		{
			// GetResource returns null for every fmcd name, so those names always take this
			// branch.
			if (effectName.StartsWith("fmcd"))
			{
				// もしeffectNameがFmcdで始まっているならば…、
				// FmcdによるEffectの生成

				//まずはBulletPrefabを取得
				_prefab = Resources.Load<GameObject>("Prefabs/Action/Bullets/BulletFmcd");
				//Prefabをインスタンス化
				GameObject _fmcdModel = Instantiate(_prefab) as GameObject;
				// 出身地を、行動したキャラの下に指定。
				_fmcdModel.transform.parent = ac.transform;
				// 作成済みのインスタンス化したゲームオブジェクトに、BulletPrefabにアタッチされているコンポーネントを追加設定させる！
				EffectObject.CreateFmcd(_fmcdModel, effectName, spSkillIndex, false);

                // ac is required for fmcd names, since its transform becomes the parent; this
                // return skips the PhotonView reset and the manager parenting below.
                return _fmcdModel;
			}
			else
			{
				// 何かケアができるならケアする...

				if( ac!=null && ac.AddBulletResources != null && ac.AddBulletResources.IsExist(effectName) )
				{
					// Prefabs from the character's extra bullet resources are used but are not
					// added to the cache.
					_prefab = ac.AddBulletResources.Get<GameObject>(effectName);
				}
				else
				{
					Debug.LogError("リソース("+effectName+")が見つかりません");
					return null;
				}
			}
		}

		PhotonView photonView = PhotonView.Get(_prefab);
		// Sets the PhotonView ID on the prefab itself to 0 before cloning.
		if (photonView != null) photonView.viewID = 0;
		
		GameObject go = Instantiate(_prefab) as GameObject;

		//親オブジェクトの下に移動.
		if( Ref!=null)
		{
			// Without a live manager, the effect stays at the scene root.
			go.transform.parent = Ref.transform;
		}
		
		return go;
	}

	/// <summary>
	/// Effectを探して返す（なければnull）
	/// </summary>
	/// <returns>The resource.</returns>
	/// <param name="effectName">指定Effect名</param>
	public static GameObject GetResource(string effectName)
	{
		if (string.IsNullOrEmpty(effectName))
		{
			return null;
		}

		if (effectName.StartsWith("fmcd"))
		{
			// FmcdによるEffectの生成


			// effectName（fmcd）に対しての指定されたフレームコマンドをセットした、フレームコマンドリストを取得。
			List<FrameCommand> _framecommands_list = CsvbManager.GetFrameCommandList(effectName);
			if (_framecommands_list != null)
			{
				// 取得したフレームコマンドリストから、各フレームコマンドごとにEffectNameを取得し、
				// 戻り値返却する必要は今のところないので...
				foreach (FrameCommand _framecommand in _framecommands_list)
				{
					if (string.IsNullOrEmpty(_framecommand.m_effectName))
					{
						// 何もしない。
					}
					else
					{
						// The result is discarded; the call only fills the cache or starts a
						// download.
						GetResource(_framecommand.m_effectName);
					}
				}
			}
			else
			{
				Debug.LogError(effectName+" この指定されたフレームコマンドは存在しません");
			}


			return null;
		}

		// まずはTableに存在するか調べる
		if (!m_resourcesHash.ContainsKey(effectName))
		{
			// 存在しない
			// 初めて参照したのでリソースを取得する
			GameObject go = Resources.Load<GameObject>("Prefabs/Action/Effects/" + effectName);
			if (go == null)
			{
				go = Resources.Load<GameObject>("Prefabs/Action/Bullets/" + effectName);
			}
			if (go == null)
			{
				go = AssetBundleManagerScript.GetAssetFromCache<GameObject>(effectName);
			}
			if (go == null)
			{
				// アセットバンドルを読み込んでみる
				if (AssetBundleManagerScript.IsExist(effectName))
				{
					Debug.Log("リソース<" + effectName + ">が見つからないのでアセットバンドルロードしてみます");
					// After the download, the callback looks the name up again to fill the cache,
					// then records it for UnloadAssetBundleResourcesAll.
					AssetBundleManagerScript.StartDownLoad(effectName, () => 
					{ 
						EffectManager.GetResource(effectName); 
						m_assetBundleEffect.Add(effectName);
					}, true);
				}
				// Returns null even when a download has started, so CreateModel logs the resource
				// as missing on that call.
				return null;
			}
			m_resourcesHash[effectName] = go;
		}

		return m_resourcesHash[effectName] as GameObject;
	}

	/// <summary>
	/// リソースが既にロードされているかどうか
	/// </summary>
	public static bool CheckResource(string effectName)
	{
		return m_resourcesHash.ContainsKey(effectName);
	}

	/// <summary>
	/// 動的読み込みしたエフェクトリソースを全て解放する
	/// </summary>
	public static void UnloadAssetBundleResourcesAll()
	{
		Debug.Log("---- すべてのEffectリソースを削除中 ----");
		Debug.Log( UtilityScript.GetStringUsingTotalMemory() );
		foreach (string effectName in m_assetBundleEffect)
		{
			AssetBundleManagerScript.UnLoad(effectName, false);
			if (CheckResource(effectName))
			{
				// Releases the cache's reference before UnloadUnusedAssets runs.
				m_resourcesHash.Remove(effectName);
			}
		}
		m_assetBundleEffect.Clear();
		Resources.UnloadUnusedAssets();

		Debug.Log(UtilityScript.GetStringUsingTotalMemory());
		Debug.Log("---- すべてのEffectリソースを削除完了 ----");
	}
	
	public static EffectManager Ref
	{
		get
		{
			return m_instance;
		}
	}
	
	void Awake()
	{
		if(m_instance!=null){
			Debug.LogError("シングルトン多重生成 ");
			// Destroying the duplicate still runs its OnDestroy, which clears the shared static
			// cache and unloads downloaded effects.
			GameObject.Destroy(gameObject);
			return;
		}
		
		m_instance = this;
	}

	void Start() {
	}

	void OnDestroy()
	{
		// The table is static, so it outlives this instance unless it is cleared here.
		m_resourcesHash.Clear();

		Resources.UnloadUnusedAssets();

		UnloadAssetBundleResourcesAll();
	}

	void Update() {
	}
}
