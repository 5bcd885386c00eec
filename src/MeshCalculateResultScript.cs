/*
 * Holds a registration number and mesh, vertex and triangle counts as public fields, with no
 * behaviour of its own.
 */
using UnityEngine;

public class MeshCalculateResultScript : MonoBehaviour {
	public int m_registerNo;
    public int m_MeshNum;
    public int m_VertexNum;
    public int m_TriangleNum;

 
}
