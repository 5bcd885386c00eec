/*
 * Spawns one instance of each prefab in m_modelArray onto a 5x5 grid of slots, counts each
 * instance's meshes, vertices and triangles, and shows running totals in m_totalResultLabel. A
 * list of ModelData is the shared state: CreateModel appends to it, RemoveModel and the delete
 * callbacks take from it, and DispTotalResult re-sums it after each change. The name buttons built
 * in Start spawn another copy into the first free slot. A click on a model selects it by moving
 * m_lookat to it. The display, delete-all and delete-selected buttons act on the UI panels and on
 * that selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelManagerScript : MonoBehaviour
{
	public UIScrollView 	m_scrollView;
	public UIGrid 			m_grid;
	public GameObject 		m_modelButtonPrefab;
    public GameObject       m_messageWindowObject;
    public UILabel          m_totalResultLabel;
    public UIButton         m_dispButton;
    public UIButton         m_allDeleteButton;
    public UIButton         m_selectDeleteButton;
    public Transform        m_lookat;

    public GameObject[]     m_modelArray;
	public string[] 		m_modelNameArray;

    private List<ModelData> m_modelDataList;
    /// <summary>
    /// Index into m_modelDataList, not a grid slot; -1 means nothing is selected.
    /// </summary>
    private int             m_lookatModelNo = -1;
    /// <summary>
    /// Set by the UI callbacks and cleared at the end of each Update, so the mouse release that
    /// pressed one of those buttons is not also taken as a click on a model.
    /// </summary>
    private bool            m_buttonTapFlag;

	void Start () 
	{
        // モデル情報クラスリストの作成
        m_modelDataList = new List<ModelData>();

        // モデルインスタンスの作成
        for (int i = 0; i < m_modelArray.Length; i++ )
        {
            // モデルを画面上に出す位置
            CreateModel(m_modelArray[i], i);
        }

        // モデルボタンを生成する
		for(int i = 0; i < m_modelNameArray.Length; i++)
		{
            // ボタンを横に並べる
			GameObject newButton = GameObject.Instantiate(m_modelButtonPrefab) as GameObject;
			newButton.transform.parent = m_grid.transform;
			// Buttons are laid out 170 local units apart along x, so button i sits at x = 170 * i
			// inside the grid.
			newButton.transform.localPosition = new Vector3(170 * i, 0, 0);
			newButton.transform.localRotation = Quaternion.identity;
			newButton.transform.localScale = Vector3.one;
			newButton.GetComponent<UIDragScrollView>().scrollView = m_scrollView;
			// This label text is the key ModelButtonCB later matches against m_modelNameArray to
			// know which prefab to spawn.
			newButton.GetComponentInChildren<UILabel>().text = m_modelNameArray[i];

            // イベントを登録
			EventDelegate.Set(newButton.GetComponent<UIButton>().onClick, ModelButtonCB);
		}

        EventDelegate.Set(m_dispButton.onClick, DispUICB);
        EventDelegate.Set(m_allDeleteButton.onClick, AllDeleteCB);
        EventDelegate.Set(m_selectDeleteButton.onClick, SelectDeleteCB);
	}

    void Update()
    {
        // タッチした位置のモデルを選択する
        TouchModelSelect();
        // Cleared only after TouchModelSelect has run, so the flag suppresses selection just for
        // the frame in which a callback set it.
        m_buttonTapFlag = false;
    }

    /// <summary>
    /// モデルを選択する
    /// </summary>
    /// <param name="modelNo"></param>
    private void SeletModel(int modelNo)
    {
        // Any out-of-range number, including -1, clears the selection and parks m_lookat at the
        // world origin.
        if (modelNo < 0 || modelNo >= m_modelDataList.Count)
        {
            m_lookatModelNo = -1;
            m_lookat.position = new Vector3(-0.0f, 0.0f, -0.0f);
        }
        else
        {
            m_lookatModelNo = modelNo;
            m_lookat.position = m_modelDataList[modelNo].m_model.transform.position;
        }
        Debug.Log("Select Model " + m_lookatModelNo);
    }

    /// <summary>
    /// タッチしたら選択する
    /// </summary>
    private void TouchModelSelect()
    {
        if (m_buttonTapFlag)
        {
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 position = Vector3.zero;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition );
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                position = hit.point;
                // Only objects tagged in CreateModel can be picked; the hit's
                // MeshCalculateResultScript gives the grid slot, which is then mapped to its
                // current list index.
                if(hit.transform.tag == "Target")
                {
                    int registerNo = hit.transform.GetComponent<MeshCalculateResultScript>().m_registerNo;
                    for (int i = 0; i < m_modelDataList.Count; i++)
                    {
                        if (m_modelDataList[i].m_registerNo == registerNo)
                        {
                            SeletModel(i);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// モデルを作ってモデルクラスに登録する
    /// </summary>
    /// <param name="data"></param>
    /// <param name="create_position"></param>
    private void CreateModel(GameObject data, int create_position)
    {
        // Slot p maps to a 5x5 grid with cells four units apart: x = -8 + (p % 5) * 4 and z = 8 -
        // (p / 5) * 4, so slot 0 is (-8, 8), slot 7 is (0, 4) and slot 24 is (8, -8).
        float x = -8 + create_position % 5 * 4;
        float z = 8 - create_position / 5 * 4;

        // モデルのインスタンス生成
        GameObject instance = GameObject.Instantiate(data) as GameObject;
        instance.transform.parent = transform;
        instance.transform.localPosition = new Vector3(x, 0f, z);
        instance.transform.localRotation = Quaternion.Euler(Vector3.up * 180f);
        // With the instance scaled to 0.1, the 20-unit box collider set below spans 2 world units,
        // and its centre at y = 10 puts the box's base at the model's origin.
        instance.transform.localScale = Vector3.one * 0.1f;
        instance.tag = "Target";
        // Gravity is turned off so the added Rigidbody does not make the model fall; the collider
        // is what the click raycast hits.
        instance.AddComponent<Rigidbody>();
        instance.GetComponent<Rigidbody>().useGravity = false;
        instance.AddComponent<BoxCollider>();
        instance.GetComponent<BoxCollider>().size = new Vector3(20f, 20f, 20f);
        instance.GetComponent<BoxCollider>().center = new Vector3(0f, 10f, 0f);
        int vertexCount = 0;
        int faceCount = 0;
        SkinnedMeshRenderer[] skinnedMeshArray = instance.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach(SkinnedMeshRenderer renderer in skinnedMeshArray)
        {
            Mesh mesh = renderer.sharedMesh;
            vertexCount += mesh.vertexCount;
            // Each triangle takes three entries in the index array, so 36 indices count as 12
            // triangles.
            faceCount += mesh.triangles.Length / 3;
        }
        MeshFilter[] staticMeshArray = instance.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter  meshFilter in staticMeshArray)
        {
            vertexCount += meshFilter.mesh.vertexCount;
            faceCount += meshFilter.mesh.triangles.Length / 3;
        }
        // Every skinned renderer and every mesh filter found counts as one mesh.
        int meshCount = skinnedMeshArray.Length + staticMeshArray.Length;
        Debug.Log("Meshes : " + meshCount + "\nVertices : " + vertexCount + "\nTriangles : " + faceCount);

        // モデルデータリストに追加する
        ModelData modelData = new ModelData();
        modelData.m_model = instance;
        // The grid slot is stored both here and on the instance's script so a raycast hit can be
        // traced back to its list entry.
        modelData.m_registerNo = create_position;
        modelData.m_totalMeshCount = meshCount;
        modelData.m_totalVertexCount = vertexCount;
        modelData.m_totalTriangleCount = faceCount;
        m_modelDataList.Add(modelData);

        // モデルにスクリプトをアタッチして結果をセット
        instance.AddComponent<MeshCalculateResultScript>();
        instance.GetComponent<MeshCalculateResultScript>().m_registerNo = create_position;
        instance.GetComponent<MeshCalculateResultScript>().m_MeshNum = meshCount;
        instance.GetComponent<MeshCalculateResultScript>().m_VertexNum = vertexCount;
        instance.GetComponent<MeshCalculateResultScript>().m_TriangleNum = faceCount;

        // 計算結果画面を更新
        DispTotalResult();
    }

    /// <summary>
    /// 結果を表示
    /// </summary>
    private void DispTotalResult()
    {
        int totalMeshCount = 0;
        int totalVertexCount = 0;
        int totalFaceCount = 0;

        foreach (ModelData data in m_modelDataList)
        {
            if (data == null) continue;
            totalMeshCount += data.m_totalMeshCount;
            totalVertexCount += data.m_totalVertexCount;
            totalFaceCount += data.m_totalTriangleCount;
        }

        string totalText = "Total Meshes : " + totalMeshCount.ToString() + "\nTotal Vertices : " + totalVertexCount.ToString() + "\nTotal Triangles : " + totalFaceCount.ToString();
        m_totalResultLabel.text = totalText;
    }

    private void RemoveModel(ModelData modelData)
    {
        // Entries whose model is already gone are left in the list, and the totals are not
        // redrawn.
        if (modelData != null && modelData.m_model != null)
        {
            Destroy(modelData.m_model);
            m_modelDataList.Remove(modelData);
            DispTotalResult();
        }
    }

    #region CallBack
    private void ModelButtonCB()
    {
        int instanceModelNo = 0;
        // Finds the prefab by matching the pressed button's label to m_modelNameArray; if no name
        // matches, prefab 0 is used.
        for (int i = 0; i < m_modelNameArray.Length; i++ )
        {
            if (UIButton.current.GetComponentInChildren<UILabel>().text == m_modelNameArray[i])
            {
                instanceModelNo = i;
                break;
            }
        }

        // 再度生成の位置を検索する
        for (int i = 0; i < 25; i++)
        {
            bool positionEmpryFlag = false;
            for (int j = 0; j < m_modelDataList.Count; j++)
            {
                if (m_modelDataList[j].m_registerNo == i)
                {
                    // Marks slot i as taken by an existing model.
                    positionEmpryFlag = true;
                    continue;
                }
            }
            if (!positionEmpryFlag)
            {
                // 空いていた場所を見つけた
                CreateModel(m_modelArray[instanceModelNo], i);
                // ループを抜ける
                break;
            }
        }
    }
    private void DispUICB()
    {
        m_buttonTapFlag = true;
        // Toggles the message window, the model scroll view and both delete buttons together,
        // keyed on the window's current state.
        if (m_messageWindowObject.activeSelf)
        {
            m_messageWindowObject.SetActive(false);
            m_allDeleteButton.gameObject.SetActive(false);
            m_scrollView.gameObject.SetActive(false);
            m_selectDeleteButton.gameObject.SetActive(false);
        }
        else
        {
            m_messageWindowObject.SetActive(true);
            m_allDeleteButton.gameObject.SetActive(true);
            m_scrollView.gameObject.SetActive(true);
            m_selectDeleteButton.gameObject.SetActive(true);
        }
    }

    private void AllDeleteCB()
    {
        m_buttonTapFlag = true;
        // Walks backwards because RemoveModel removes each entry, which would shift later items
        // under a forward index.
        for (int i = m_modelDataList.Count-1; i >= 0 ; i--)
        {
            RemoveModel(m_modelDataList[i]);
        }
        // Also drops the entries RemoveModel skipped because their model was already destroyed.
        m_modelDataList.Clear();
        m_lookatModelNo = -1;
        SeletModel(m_lookatModelNo);
        DispTotalResult();
    }

    private void SelectDeleteCB()
    {
        m_buttonTapFlag = true;
        if (m_lookatModelNo >= 0 && m_lookatModelNo < m_modelDataList.Count)
        {
            Debug.Log("Remove Model " + m_lookatModelNo);
            // 選択されているモデルがあるときだけ
            RemoveModel(m_modelDataList[m_lookatModelNo]);
            // Removing shifts later entries down, so the same index now names the next model; if
            // it ran past the end, the selection is cleared.
            if (m_lookatModelNo >= m_modelDataList.Count)
            {
                m_lookatModelNo = -1;
            }
        }

        // Moves m_lookat to whichever model now holds the selected index, or to the origin if none
        // does.
        SeletModel(m_lookatModelNo);
    }
    #endregion

    /// <summary>
    /// One spawned model and its mesh totals; m_registerNo is its grid slot, 0 to 24, not its list
    /// index.
    /// </summary>
    public class ModelData
    {
        public GameObject m_model;
        public int m_registerNo;
        public int m_totalMeshCount;
        public int m_totalVertexCount;
        public int m_totalTriangleCount;
    }
}
