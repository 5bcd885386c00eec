/*
 * Makes this object follow a target Transform in LateUpdate, after other Updates have moved the
 * target that frame. In world mode, position and rotation are copied; in local mode, position,
 * rotation and scale are copied. Start first resets the local transform.
 */
using UnityEngine;

public class SyncTransform : MonoBehaviour
{
	public Transform m_transform;	// 同期対象Transform
	public bool m_worldSync = false;// trueの場合はワールド空間のTransformに、falseならローカルのTransformに同期

	//--------------------------------------------------------------------------------
	// Use this for initialization
	//--------------------------------------------------------------------------------
	void Start ()
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
	
	//--------------------------------------------------------------------------------
	// Update is called once per frame
	//--------------------------------------------------------------------------------
	void LateUpdate ()
	{
		if ( m_transform == null ) {
			return;
		}
		Copy();
	}

	//--------------------------------------------------------------------------------
	// 同期内容
	//--------------------------------------------------------------------------------
	void Copy()
	{
		if ( m_worldSync ) {
			// A value is written only when it differs by Unity's approximate equality, so
			// unchanged frames touch nothing.
			if ( transform.position != m_transform.position ) {
				transform.position = m_transform.position;
			}
			// World mode copies no scale, because Transform offers only a read-only lossyScale.
			if ( transform.rotation != m_transform.rotation ) {
				transform.rotation = m_transform.rotation;
			}
		}
		else {
			if ( transform.localPosition != m_transform.localPosition ) {
				transform.localPosition = m_transform.localPosition;
			}
			if ( transform.localRotation != m_transform.localRotation ) {
				transform.localRotation = m_transform.localRotation;
			}
			if ( transform.localScale != m_transform.localScale ) {
				transform.localScale = m_transform.localScale;
			}
		}
	}
}
