/*
 * Paints every vertex of the collected meshes with _setColor. Awake gathers the MeshFilter meshes
 * on this object, or on its children too, and makes one color buffer for each mesh. Update
 * rewrites the vertex colors only when _setColor differs from the last color it applied, unless
 * m_testLowSpeed forces a write every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MeshColor : MonoBehaviour
{
	public Color _setColor = new Color(1f, 1f, 1f, 1f);
	private Color m_saveColor = new Color(0f, 0f, 0f, 0f);
	public bool m_enableChildren = false;

	/// <summary>
	/// These are parallel lists: index j holds a mesh and a buffer sized to that mesh's vertex
	/// count.
	/// </summary>
	private List<Mesh> m_meshs = new List<Mesh>();
	private List<Color[]> m_colors = new List<Color[]>();

	/// <summary>
	/// trueならカラーが変わっていなくても毎フレーム設定し直す
	/// </summary>
	private static bool m_testLowSpeed = false;

	/// <summary>
	/// 対象のメッシュとカラー配列を集める
	/// </summary>
	public void InitMeshColors()
	{
		MeshFilter[] mf;

		if (m_enableChildren)
		{
			mf = transform.GetComponentsInChildren< MeshFilter >();
		}
		else
		{
			mf = transform.GetComponents<MeshFilter>();
		}

		if (mf == null)
		{
			Debug.LogError (name + ": MeshFilterが見つかりません");
		}

		// Calling this method again appends the same meshes again, so each mesh is written once
		// per entry.
		foreach(MeshFilter m in mf)
		{
			Mesh d = m.mesh;

			m_meshs.Add(d);
			m_colors.Add(new Color[d.vertexCount]);
		}
	}

	private void SetMeshColors()
	{
		if (m_colors.Count <= 0) return;

		// m_saveColor starts at all zero, so the default white differs from it and is written on
		// the first Update.
		if (!m_testLowSpeed && m_saveColor == _setColor) return;

		int setCount = m_meshs.Count;

		for (int j = 0; j < setCount; j++)
		{
			Mesh m = m_meshs[j] as Mesh;
			Color[] c = m_colors[j] as Color[];

			int count = m.vertexCount;

			for (int i = 0; i < count; ++i)
			{
				c[i] = _setColor;
			}

			// Assigning the whole array is what pushes the colors into the mesh; filling c alone
			// does not.
			m.colors = c;

			m_saveColor.r = _setColor.r;
			m_saveColor.g = _setColor.g;
			m_saveColor.b = _setColor.b;
			m_saveColor.a = _setColor.a;
		}
	}

	private void Awake()
	{
		InitMeshColors();
	}

	private void Start()
	{
	}
	private void Update()
	{
		SetMeshColors();
	}
}
