/*
 * Places a pilot icon prefab under a parent and shows that pilot's thumbnail, hiding the icon when
 * no save data is given.
 */
using UnityEngine;

/// <summary>
/// A pilot's icon shown on a user's profile.
/// </summary>
public class CharacterIconScript : MonoBehaviour
{
	public AssetBundleTexture m_iconTexture;	// アイコン画像

	// プレハブから作って attach の下に置く
	public static CharacterIconScript Create( Transform attach, GameObject prefab )
	{
		GameObject obj = Instantiate( prefab ) as GameObject;
		obj.transform.parent = attach;
		// The prefab's own transform is reset so the icon sits unrotated and unscaled at the
		// parent's origin.
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		return obj.GetComponent<CharacterIconScript>();
	}

	// パイロットのアイコンを表示する(セーブデータが無ければ隠す)
	public void Setup( TitleBoard titleBoard, GameObject owner, GssSiteSystem.GameConnectProt.s_pilot_save_data saveData )
	{
		gameObject.SetActive( saveData != null );
		if( saveData != null )
		{
			m_iconTexture.StartLoadPilotThumbnail( saveData.pilot_mst_id, saveData );
		}
	}
}
