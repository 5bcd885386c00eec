//--------------------------------------------
//  クエスト制作ツール.
//--------------------------------------------
using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode()]
public class QuestCreate : MonoBehaviour {

    public enum ObjectType
    {
        Node = 0,
        Generator,
        BarricadeSetting,
        Barricade,
        PresetItem,
    }

    public List<PointObjectForNode> m_nodeList = new List<PointObjectForNode>();
    public List<PointObjectForNode> m_routeList = new List<PointObjectForNode>();
    public List<PointObjectForGenerator> m_generatorList = new List<PointObjectForGenerator>();
    public List<PointObjectForBarricadeSetting> m_barricadeSettingList = new List<PointObjectForBarricadeSetting>();
    public List<PointObjectForBarricade> m_barricadeList = new List<PointObjectForBarricade>();
    public List<PointObjectForPresetItem> m_presetItemList = new List<PointObjectForPresetItem>();
    public ObjectType m_objectType;

    public string m_filePath = "_Arts/Prefabs/QuestSettings";
    public string m_fileName = "QS_xxxxyyyy";

    public string m_routeString = string.Empty;

#region 描画関数

    void OnDrawGizmos()
    {
        CreateDrawGizmos();
        ReCreateList();
    }

    void CreateDrawGizmos()
    {
        //ルートの表示
        if (m_routeList.Count > 1)
        {
            for (int i = 0; i < m_routeList.Count - 1; i++)
            {
                if (m_routeList[i] != null && m_routeList[i + 1] != null)
                {
                    Vector3 from = m_routeList[i].gameObject.transform.localPosition;
                    Vector3 to = m_routeList[i + 1].gameObject.transform.localPosition;
                    Gizmos.color = Color.blue;

                    Gizmos.DrawLine(from, to);
                }
            }
        }

        //ノードの表示
        for (int i = 0; i < m_nodeList.Count; ++i)
        {
            if (m_nodeList[i] != null)
            {
                Vector3 pos = m_nodeList[i].gameObject.transform.localPosition;
                float size = 1.0f;
                if (m_routeList.Count > 0 && m_nodeList[i] == m_routeList[0])
                {
                    size = 3.0f;
                }
                Gizmos.color = Color.blue;
                Gizmos.DrawWireCube(pos, new Vector3(size,size,size));

                m_nodeList[i].gameObject.name = "Node_" + i;
                m_nodeList[i].Index = i;
            }
        }

        //ジェネレータの表示
        for (int i = 0; i < m_generatorList.Count; ++i)
        {
            if (m_generatorList[i] != null)
            {
                Vector3 pos = m_generatorList[i].gameObject.transform.localPosition;
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(pos, m_generatorList[i].FieldSize);

                m_generatorList[i].gameObject.name = "Generator_" + i;

                if (m_generatorList[i].Node != null)
                {
                    m_generatorList[i].transform.localPosition = m_generatorList [i].Node.transform.localPosition;
                }
            }
        }

        //障害物設定の表示
        for (int i = 0; i < m_barricadeSettingList.Count; ++i)
        {
            if (m_barricadeSettingList[i] != null)
            {
                m_barricadeSettingList[i].gameObject.name = "BarricadeSetting_" + i;
                m_barricadeSettingList[i].BarricadeId = i;
            }
        }

        //障害物の表示
        for (int i = 0; i < m_barricadeList.Count; ++i)
        {
            if (m_barricadeList[i] != null)
            {
                if (m_barricadeList[i].BarricadeSetting != null)
                {
                    Vector3 pos = m_barricadeList[i].transform.localPosition;
                    Gizmos.color = Color.green;
                    if (m_barricadeList[i].BarricadeSetting.Endurance <= 0)
                    {
                        Gizmos.color = Color.red;
                    }

                    float size = 4.0f;
                    Gizmos.DrawWireCube(pos, new Vector3(size, size, size));
                }

                m_barricadeList[i].gameObject.name = "Barricade_" + i;
            }
        }

        //補助アイテムの表示
        for (int i = 0; i < m_presetItemList.Count; ++i)
        {
            if (m_presetItemList[i] != null)
            {
                m_presetItemList[i].gameObject.name = "PresetItem_" + i;
            }
        }
    }

    void ReCreateList()
    {
        List<PointObjectForNode> nodeList = new List<PointObjectForNode>();
        for (int i = 0; i < m_nodeList.Count; i++)
        {
            if (m_nodeList[i] != null)
            {
                nodeList.Add(m_nodeList[i]);
            }
        }
        m_nodeList = nodeList;

        List<PointObjectForNode> routeList = new List<PointObjectForNode>();
        for (int i = 0; i < m_routeList.Count; i++)
        {
            if (m_routeList[i] != null)
            {
                routeList.Add(m_routeList[i]);
            }
        }
        m_routeList = routeList;

        List<PointObjectForGenerator> generatorList = new List<PointObjectForGenerator>();
        for (int i = 0; i < m_generatorList.Count; i++)
        {
            if (m_generatorList[i] != null)
            {
                generatorList.Add(m_generatorList[i]);
            }
        }
        m_generatorList = generatorList;

        List<PointObjectForBarricadeSetting> barricadeSettingList = new List<PointObjectForBarricadeSetting>();
        for (int i = 0; i < m_barricadeSettingList.Count; i++)
        {
            if (m_barricadeSettingList[i] != null)
            {
                barricadeSettingList.Add(m_barricadeSettingList[i]);
            }
        }
        m_barricadeSettingList = barricadeSettingList;

        List<PointObjectForBarricade> barricadeList = new List<PointObjectForBarricade>();
        for (int i = 0; i < m_barricadeList.Count; i++)
        {
            if (m_barricadeList[i] != null)
            {
                barricadeList.Add(m_barricadeList[i]);
            }
        }
        m_barricadeList = barricadeList;

        List<PointObjectForPresetItem> item = new List<PointObjectForPresetItem>();
        for (int i = 0; i < m_presetItemList.Count; ++i)
        {
            if (m_presetItemList[i] != null)
            {
                item.Add(m_presetItemList[i]);
            }
        }
        m_presetItemList = item;
    }

#endregion

#region テキスト生成関数

    public string CreateQuestTextData()
    {
        string retText = string.Empty;

        retText += "// ■ルートノード設定\n";
        for (int i = 0; i < m_nodeList.Count; ++i)
        {
            Vector3 pos = m_nodeList[i].gameObject.transform.localPosition;
            retText += "node, " + i + ", " + pos.x + ", " + pos.z + "\n";
        }
        retText += "\n";

        retText += "// ■ルート設定（オート移動の際に、ノードを順番に移動します）\n";
        if (m_nodeList.Count > 1)
        {
            retText += "route";
            for (int i = 0; i < m_routeList.Count; i++)
            {
                retText += ", " + m_routeList[i].Index;
            }
            retText += "\n\n";
        }

        retText += "// ■ジェネレータ設定\n";
        for (int i = 0; i < m_generatorList.Count; ++i)
        {
            retText += "gen, ";
            if (m_generatorList[i].Node != null)
            {
                retText += m_generatorList[i].Node.Index + ", ";
            }
            else
            {
                retText += "1, ";
            }
            retText += m_generatorList[i].FieldSize + ", ";

            if (m_generatorList[i].CSVBGenIdList.Count > 0)
            {
                for (int j = 0; j < m_generatorList[i].CSVBGenIdList.Count; j++)
                {
                    retText += m_generatorList[i].CSVBGenIdList[j];

                    if (j != m_generatorList[i].CSVBGenIdList.Count - 1)
                    {
                        retText += ", ";
                    }
                }
            }
            else
            {
                retText += 0;
            }
            retText += "\n";
        }
        retText += "\n";

        retText += "// ■障害物設定\n";
        for (int i = 0; i < m_barricadeSettingList.Count; ++i)
        {
            PointObjectForBarricadeSetting setting = m_barricadeSettingList[i];
            retText += "barr, " + setting.BarricadeId + ", " + setting.BarricadeType + ", " + setting.Endurance + "\n";
        }
        retText += "\n";

        retText += "// ■障害物配置	引数＝ 障害物id 座標X, Z { , アイテム(DropItem.ITEM_TYPE定義名), .... }\n";
        for (int i = 0; i < m_barricadeList.Count; ++i)
        {
            PointObjectForBarricade barricade = m_barricadeList[i];
            if (barricade.BarricadeSetting == null)
            {
                continue;
            }
            Vector3 pos = barricade.transform.localPosition;
            retText += "barr_set, " + barricade.BarricadeSetting.BarricadeId + ", " + pos.x + ", " + pos.z + "\n";
        }
        retText += "\n";


        retText += "// ■プリセット補助アイテムの設定\n";
        for (int i = 0; i < m_presetItemList.Count; ++i)
        {
            PointObjectForPresetItem item = m_presetItemList[i];
            retText += "preset_item, " + item.PresetSetType + ", " + item.SupportItemEmerge + "\n";
        }
        retText += "\n";


        return retText;
    }

#endregion

#region 制作情報読み込み生成

    public void CreatePointObject()
    {
        switch (m_objectType)
        {
            case ObjectType.Node:
                GameObject nodeObj = PointObjectForNode.Instance();
                m_nodeList.Add(nodeObj.GetComponent<PointObjectForNode>());
                break;
            case ObjectType.Generator:
                GameObject genObj = PointObjectForGenerator.Instance();
                m_generatorList.Add(genObj.GetComponent<PointObjectForGenerator>());
                break;
            case ObjectType.BarricadeSetting:
                GameObject barSetObj = PointObjectForBarricadeSetting.Instance();
                m_barricadeSettingList.Add(barSetObj.GetComponent<PointObjectForBarricadeSetting>());
                break;
            case ObjectType.Barricade:
                GameObject barObj = PointObjectForBarricade.Instance();
                m_barricadeList.Add(barObj.GetComponent<PointObjectForBarricade>());
                break;
            case ObjectType.PresetItem:
                GameObject itemObj = PointObjectForPresetItem.Instance();
                m_presetItemList.Add(itemObj.GetComponent<PointObjectForPresetItem>());
                break;
        }
    }

    public void LoadQuest(string data)
    {
        DestroyAllPointObject();

        string[] splitData = data.Split(new string[]{"\n"},System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string lineData in splitData)
        {
            string text = lineData;

            //コメントは消しておく
            if (text.Contains("//"))
            {
                text = UtilityScript.StringRemove(text, text.IndexOf("//"));
            }

            //ノード情報を読ませる
            if (text.Contains("node"))
            {
                text = text.Replace("node", "0");
                string[] param = text.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                GameObject pointObject = PointObjectForNode.Instance();
                pointObject.transform.localPosition = new Vector3(float.Parse(param[2]), 0.0f, float.Parse(param[3]));
                PointObjectForNode script = pointObject.GetComponent<PointObjectForNode>();
                script.Index = int.Parse(param[1]);
                m_nodeList.Add(script);
            }
            //ルート情報を読ませる
            else if (text.Contains("route"))
            {
                text = text.Replace("route", "0");
                string[] param = text.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int i = 1; i < param.Length; i++)
                {
                    //ノードと値を比べる。どのパターンでも、インデックスを指定して照らし合わせる必要があるようです。
                    foreach (PointObjectForNode node in m_nodeList)
                    {
                        if (node.Index == int.Parse(param[i]))
                        {
                            this.m_routeList.Add(node);
                            break;
                        }
                    }
                }
            }
            //ジェネレータ情報を読ませる
            else if (text.Contains("gen"))
            {
                text = text.Replace("gen", "0");
                string[] param = text.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                GameObject genObj = PointObjectForGenerator.Instance();
                PointObjectForGenerator genScript = genObj.GetComponent<PointObjectForGenerator>();

                foreach (PointObjectForNode node in m_nodeList) 
                {
                    if (node.Index == int.Parse(param[1]))
                    {
                        genScript.Node = node;
                        break;
                    }
                }
                genScript.FieldSize = int.Parse(param[2]);
                for (int i = 3; i < param.Length; i++)
                {
                    genScript.CSVBGenIdList.Add(int.Parse(param[i]));
                }
                this.m_generatorList.Add(genScript);
            }
            else if (text.Contains("barr_set"))
            {
                text = text.Replace("barr_set", "0");
                string[] param = text.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                GameObject barObj = PointObjectForBarricade.Instance();
                barObj.transform.localPosition = new Vector3(float.Parse(param[2]), 0.0f, float.Parse(param[3]));

                PointObjectForBarricade barScript = barObj.GetComponent<PointObjectForBarricade>();
                foreach (PointObjectForBarricadeSetting setting in m_barricadeSettingList)
                {
                    if (setting.BarricadeId == int.Parse(param[1]))
                    {
                        barScript.BarricadeSetting = setting;
                        break;
                    }
                }
                this.m_barricadeList.Add(barScript);
            }
            else if (text.Contains("barr"))
            {
                text = text.Replace("barr", "0");
                string[] param = text.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                GameObject barSetObj = PointObjectForBarricadeSetting.Instance();
                PointObjectForBarricadeSetting barSetScript = barSetObj.GetComponent<PointObjectForBarricadeSetting>();
                barSetScript.BarricadeId = int.Parse(param[1]);
                barSetScript.BarricadeType = int.Parse(param[2]);
                barSetScript.Endurance = int.Parse(param[3]);
                this.m_barricadeSettingList.Add(barSetScript);
            }
            else if(text.Contains("preset_item"))
            {
                text = text.Replace("preset_item","0");
                string[] param = text.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);

                GameObject itemObj = PointObjectForPresetItem.Instance();
                PointObjectForPresetItem itemScript = itemObj.GetComponent<PointObjectForPresetItem>();
                itemScript.PresetSetType = int.Parse(param[1]);
                itemScript.SupportItemEmerge = int.Parse(param[2]);
                this.m_presetItemList.Add(itemScript);
            }
        }
    }

    public void DestroyAllPointObject()
    {
        foreach (PointObjectForNode script in m_nodeList)
        {
            DestroyImmediate(script.gameObject);
        }
        m_nodeList.Clear();
        m_routeList.Clear();

        foreach (PointObjectForGenerator script in m_generatorList)
        {
            DestroyImmediate(script.gameObject);
        }
        m_generatorList.Clear();

        //障害物を消しておく
        foreach(PointObjectForBarricadeSetting script in m_barricadeSettingList)
        {
            DestroyImmediate(script.gameObject);
        }
        m_barricadeSettingList.Clear();

        //障害物情報を削除
        foreach (PointObjectForBarricade script in m_barricadeList)
        {
            DestroyImmediate(script.gameObject);
        }
        m_barricadeList.Clear();

        //補助アイテムの消去
        foreach (PointObjectForPresetItem script in m_presetItemList)
        {
            DestroyImmediate(script.gameObject);
        }
        m_presetItemList.Clear();
    }

    public void CreateRouteList()
    {
        string[] splitData = m_routeString.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        List<PointObjectForNode> list = new List<PointObjectForNode>();
        for (int i = 0; i < splitData.Length; i++)
        {
            foreach (PointObjectForNode node in m_nodeList)
            {
                if (node.Index == int.Parse(splitData[i]))
                {
                    list.Add(node);
                    break;
                }
            }
        }
        m_routeList = list;
    }

#endregion

#region リソースデータのマージ処理。(ここ前の情報と、次のデータを合わせれるようにします。

    public string MargeQuest(string prevData , string nextData)
    {
        string[] prevSplitData = prevData.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] nextSplitData = nextData.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        string retData = string.Empty;
        string[] formatStrs = { 
                                "■ルートノード設定",
                                "■ルート設定",
                                "■ジェネレータ設定",
                                "■障害物設定",
                                "■障害物配置",
                                "■プリセット補助アイテムの設定"
                              };
        int confirmValue = 0;
        foreach (string lineData in prevSplitData)
        {
            if (lineData.Contains(formatStrs[confirmValue]))
            {
                confirmValue++;
                if (confirmValue == formatStrs.Length)
                {
                    break;
                }
            }
        }

        //全部情報が入っているかの監査
        if (confirmValue != formatStrs.Length)
        {
            //入ってないならば、すべてが入っているものを信用する方針に
            return nextData;
        }
        

        List<string> eraseBeforeData = new List<string>();
        for (int i = 0; i < prevSplitData.Length; ++i)
        {
            //まず使わないデータはすべて削る
            string line = prevSplitData[i];

            bool isContinue = line.Contains("//");
            int isFirstContinue = isContinue ? line.IndexOf("//") : 0;

            if (IsData(prevSplitData[i]))
            {
                //コメントのみ後につけるように。
                if (isFirstContinue == 0 && isContinue)
                {
                    eraseBeforeData.Add(line);
                }
            }
            else
            {
                eraseBeforeData.Add(line);
            }
        }
        prevSplitData = eraseBeforeData.ToArray();

        string addText = string.Empty;

        //フォーマットに書いてあるものを、前後に書いてあるものの順序で、新規にまとめさせる処理。
        for (int i = 0; i < prevSplitData.Length; ++i)
        {
            string line = prevSplitData[i];

            bool isNotFormat = true;
            int formatIndex = 0;
            foreach (string format in formatStrs)
            {
                if (line.Contains(format))
                {
                    isNotFormat = false;
                    addText += "\n" + line + "\n";
                    i++;
                    for (; i < prevSplitData.Length; i++)
                    {
                        if (IsData(prevSplitData[i]) && !IsFormat(prevSplitData[i]))
                        {
                            if (prevSplitData[i].Contains("//"))
                            {
                                if (prevSplitData[i].IndexOf("//") == 0)
                                {
                                    addText += prevSplitData[i] + "\n";
                                }
                            }
                        }
                        else
                        {
                            i--;
                            break;
                        }
                    }
                    break;
                }
                formatIndex++;
            }

            if (isNotFormat)
            {
                //フォーマットが関係ないんだったら、そのまま
                addText += line + "\n";
            }
            else
            {
                //フォーマットに当てはまるのであれば、上書き処理と、以下データのコピーをする
                retData += addText;

                for (int j = 0; j < nextSplitData.Length; ++j)
                {
                    string newLine = nextSplitData[j];
                    if (newLine.Contains(formatStrs[formatIndex]))
                    {
                        j++;
                        for (; j < nextSplitData.Length; j++)
                        {
                            if (!nextSplitData[j].Contains("//") && IsData(nextSplitData[j]))
                            {
                                retData += nextSplitData[j] + "\n";
                            }
                            else
                            {
                                break;
                            }
                        }
                        break;
                    }
                }
                
                addText = string.Empty;
                retData += "\n";
            }
        }

        return retData;
    }

    bool IsData(string data)
    {
        string[] key = { 
                        "node",
                        "route",
                        "gen",
                        "barr_set",
                        "barr",
                        "preset_item"
                       };
        
        foreach(string str in key)
        {
            if(data.Contains(str))
            {
                return true;
            }
        }
        return false;
    }

    bool IsFormat(string data)
    {
        string[] formatStrs = {
                                "■ルートノード設定",
                                "■ルート設定",
                                "■ジェネレータ設定",
                                "■障害物設定",
                                "■障害物配置",
                                "■プリセット補助アイテムの設定"
                              };
        foreach (string format in formatStrs)
        {
            if (data.Contains(format))
            {
                return true;
            }
        }
        return false;
    }

#endregion

}
