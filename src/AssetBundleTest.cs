/*
 * Each frame, once caching is ready and the file list has been read, finds the CacheClear and
 * Change buttons under the scene's UI root and hooks them to this component. If no load request is
 * pending, it starts loading one small and one large texture, picked by a rotating index. OnChange
 * clears the pending flag, so the next Update loads the next pair. OnClearCache passes the request
 * on to AppMainScript.
 */
using UnityEngine;
using System;

public class AssetBundleTest : MonoBehaviour
{
	/// <summary>
	/// Set once a pair of loads has started and cleared by OnChange, so each press of Change
	/// requests exactly one new pair.
	/// </summary>
	bool m_requestFlag = false;
	bool m_finishedLoadFileList = false;

	/// <summary>
	/// Counts requests and is taken modulo 7 to pick the pair, so the eighth request (index 7)
	/// picks case 0 again.
	/// </summary>
	int m_iconIndex = 0;

	public void OnChange()
	{
		m_requestFlag = false;
	}

	public void OnClearCache()
	{
		AppMainScript.ClearCache();
	}

	void Start()
	{
	}

	void Update()
	{
		// アッセットバンドルのキャッシュ準備が遅い場合があるので処理をスキップする。
		if( Caching.ready == false ) {
			return;
		}

		// リバージョンリスト読み込みが完了するまで処理をスキップする。
		if( AssetBundleManagerScript.isFileListReadOK == false ) {
			return;
		}

		ScenePrefabOption option = GetComponent<ScenePrefabOption>();
		Transform root = option.UIRootMenu;

		if( root == null ) {
			return;
		}

		UIButton cacheClear = FindUtilityScript.GetComponentDeep<UIButton>(root, "CacheClear");

		// A handler is added only while the list is empty, so the repeated Update calls don't
		// stack duplicate delegates on the button.
		if( cacheClear != null && cacheClear.onClick.Count <= 0 ) {
			cacheClear.onClick.Add(new EventDelegate(this, "OnClearCache"));
		}

		UIButton changeButton = FindUtilityScript.GetComponentDeep<UIButton>(root, "Change");

		if( changeButton != null && changeButton.onClick.Count <= 0 ) {
			changeButton.onClick.Add(new EventDelegate(this, "OnChange"));
		}

		if( m_requestFlag == false ) {
			AssetBundleTexture thumbnail = FindUtilityScript.GetComponentDeep<AssetBundleTexture>(root, "Thumbnail");

			// Remainders 0 to 5 pick fixed names and 6 falls to default; for example, index 9
			// gives 9 % 7 = 2.
			switch( m_iconIndex % 7 ) {
				case 0:
					thumbnail.StartLoad("S_MSM000004");
					break;
				case 1:
					thumbnail.StartLoad("S_MSM000012");
					break;
				case 2:
					thumbnail.StartLoad("S_MSM000015");
					break;
				case 3:
					thumbnail.StartLoad("S_MSM000023");
					break;
				case 4:
					thumbnail.StartLoad("S_MSM000047");
					break;
				case 5:
					thumbnail.StartLoad("S_MSM000254");
					break;
				default:
					thumbnail.StartLoad("S_MSM123456");
					break;
			}

			AssetBundleTexture picture = FindUtilityScript.GetComponentDeep<AssetBundleTexture>(root, "Picture");
			
			// Uses the same remainder as the thumbnail switch, so both loads share the same
			// numeric suffix.
			switch( m_iconIndex % 7 ) {
				case 0:
					picture.StartLoad("L_MSM000004");
					break;
				case 1:
					picture.StartLoad("L_MSM000012");
					break;
				case 2:
					picture.StartLoad("L_MSM000015");
					break;
				case 3:
					picture.StartLoad("L_MSM000023");
					break;
				case 4:
					picture.StartLoad("L_MSM000047");
					break;
				case 5:
					picture.StartLoad("L_MSM000254");
					break;
				default:
					picture.StartLoad("L_MSM123456");
					break;
			}

			picture.transform.localPosition = new Vector3(0.0f, 232.0f, 0.0f);

			m_iconIndex++;

			m_requestFlag = true;
		}
	}
}
