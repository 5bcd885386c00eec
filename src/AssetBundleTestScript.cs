/*
 * Test harness that loads one card texture through AssetBundleLoadWrapperScript from Resources and
 * shows it on a UITexture by building a new material for it.
 */
using UnityEngine;

public class AssetBundleTestScript : MonoBehaviour
{
	
	public GameObject m_loadWrapperTexture;

	// Use this for initialization
	void Start ()
	{
		//通常テスト
		AssetBundleManagerScript.m_loadFrom = AssetBundleLoaderScript.LoadFrom.Resources;

		LoadUnitIconStart();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void LoadUnitIconStart()
	{
		// Formats to "card_S_000001"; the callback builds the same name to fetch the loaded asset.
		string fname  = string.Format( "card_S_{0:D6}", 1 );
		Debug.Log( "TextureLoadStart>"+ fname );
		AssetBundleLoadWrapperScript.Clear();
		AssetBundleLoadWrapperScript.AddLoadFname( fname );
		AssetBundleLoadWrapperScript.LoadStart( LoadUnitIconCB );
	}

	void LoadUnitIconCB( bool result )
	{
		// A failed load leaves the texture unchanged.
		if( result == false )return;
		
		string fname  = string.Format( "card_S_{0:D6}", 1 );
		
		Texture2D texture = AssetBundleLoadWrapperScript.GetAsset<Texture2D>( fname );
		
		// A new material is created on each callback and the loaded texture set as its main
		// texture.
		Material shader = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
		shader.mainTexture = texture;
		
		m_loadWrapperTexture.GetComponent<UITexture>().material = shader ;
	}
}
