/*
 * Copies a texture from one object onto a bullet. Setup searches every MeshRenderer under msm for
 * a main texture whose name equals the name of the bullet renderer's object, and assigns the first
 * match to the bullet material's _MainTex.
 */
using UnityEngine;

public class AutoAttachMsmTexure : MonoBehaviour {
	private MeshRenderer m_meshRenderer;

	public AutoAttachMsmTexure() {
	}
	static public void Setup(GameObject msm, GameObject bullet) {	// Msmには自個体情報を持つ、Bulletはテクスチャを拾ってMaterialを生成する
		if(msm == null) {
			return;
		}

		if(bullet == null) {
			return;
		}

		AutoAttachMsmTexure aamt = bullet.GetComponent<AutoAttachMsmTexure>();
		if(aamt == null) {
			return;
		}

		// Called here because Setup can run before the bullet's Start has cached its renderer.
		aamt.Initialize();
		string textureName = aamt.m_meshRenderer.name;
		MeshRenderer[] mrs = msm.GetComponentsInChildren<MeshRenderer>();
		if(mrs == null) {
			return;
		}

		foreach(MeshRenderer mr in mrs) {
			if(mr.material == null) {
				continue;
			}

			if(mr.material.mainTexture == null) {
				continue;
			}

			if(mr.material.mainTexture.name != textureName) {
				continue;
			}

			aamt.m_meshRenderer.material.SetTexture("_MainTex", mr.material.mainTexture);
			break;
		}
	}

	void Initialize () {
		if(m_meshRenderer == null) {
			m_meshRenderer = GetComponent<MeshRenderer>();
		}
	}

	void Start () {
		Initialize();
	}

	void Update () {

	}

	void OnDrawGizmos () {

	}
}
