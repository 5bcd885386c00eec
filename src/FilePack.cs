/*
 * Holds Objects assigned to a GameObject and looks them up by name or index, logging an error when
 * a lookup finds nothing.
 */
using UnityEngine;

public class FilePack : MonoBehaviour {

	public Object[] m_files;


	/// 指定した名前のファイルを読みます
	public static TextAsset Get(string fileName,GameObject obj)
	{
		FilePack filePack = obj.GetComponent<FilePack>();
		// Assumes obj carries a FilePack component; the result is null when the matched object is
		// not a TextAsset.
		return filePack.Get<TextAsset>(fileName);
	}
	
	
	public T Get<T>(string fileName) where T : UnityEngine.Object {
		foreach( Object nowObj in m_files)
		{
			// The first entry whose name matches wins. A match of another type returns null
			// through the as cast, with no log.
			if ( nowObj != null && nowObj.name == fileName )
				{ return nowObj as T; }
		}
		Debug.LogError( "FilePackに" + fileName + "はアタッチされていません!" );
		return null;
	}

	public T Get<T>(int index) where T : UnityEngine.Object {
		if ( m_files.Length > index)
		{
			Object obj = m_files[index];
			if ( obj != null )
				{ return obj as T;}
		}

		Debug.LogError( "FilePackにm_files[" + index + "]はアタッチされていません!" );
		return null;
	}

	///特定の名前のファイルがあればTrueで答えます
	public bool IsExist(string fileName) {
		foreach( Object nowObj in m_files)
		{
			if ( nowObj != null && nowObj.name == fileName )
				{ return true; }
		}
		return false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
