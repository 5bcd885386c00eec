using System;
using UnityEngine;
using GssSiteSystem.GameConnect;
using GssSiteSystem;

public class SetDefaultServerURL : MonoBehaviour
{
	public string m_defaultURL = "https://game-server.example/";

	// Use this for initialization
	void Start() {
		// An empty default URL leaves the server setting as it is.
		if ( !String.IsNullOrEmpty( m_defaultURL ) ) {
			GssSiteServer.SetURL( m_defaultURL );
		}
	}

	// Update is called once per frame
	void Update() {
	}
}
