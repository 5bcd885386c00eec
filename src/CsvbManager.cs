/*
 * Loads a fixed set of game parameter tables into static arrays and lookup dictionaries, then
 * loads a font, quest data and the locale list. Each table's Load method creates a Csvb reader and
 * binds it either to an entry of the shared FilePack m_pack or to its path string, depending on
 * m_enableOnMemoryCsvb. On success it calls the matching Update method, which copies every record
 * into an array and sometimes builds a key index; on failure it opens a system error dialog and
 * returns false. Setup or SetupOnMemory starts _LoadAllScvb, which runs the loads in a fixed order
 * and stops at the first failure. The static getters read the cached arrays, so they need a
 * completed load.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Csvbマネージャー
/// 
/// UnitParameter(MSM)、UnitParameterEx(MSM2用追加分)、メインステータス関連(CSS含む)
/// </summary>
public class CsvbManager : MonoBehaviour
{
    //Cssvb
    public static string m_dataPath = "GameParameters/UnitParameter";
	/// <summary>
	/// Reader for the unit table. Besides filling m_unitParam, GetMsmName reads records from it
	/// directly, so it has to stay bound after loading.
	/// </summary>
	private static Csvb<UnitParameter> m_csvb;
	/// <summary>
	/// Unit rows in file order. Index i here is the same index that m_msmHash stores for that row's
	/// prefab name.
	/// </summary>
	private static UnitParameter[] m_unitParam = null;
    /// <summary>
    /// Maps a prefab name to the row index of its first occurrence in m_unitParam.
    /// UnitParameterUpdate rebuilds it.
    /// </summary>
    private static Dictionary<string, int> m_msmHash = new Dictionary<string, int>();

    //Cssvb
    public static string m_dataPathEx = "GameParameters/UnitParameterEx";
    private static Csvb<UnitParameterEx> m_csvbEx;
    private static UnitParameterEx[] m_unitParamEx = null;
    /// <summary>
    /// Maps a prefab name to its row index in m_unitParamEx. Each name may occur only once, because
    /// the index is filled with Dictionary.Add.
    /// </summary>
    private static Dictionary<string, int> m_msmHashEx = new Dictionary<string, int>();

    //Cssvb
    public static string m_dataPathACD = "GameParameters/ActionConstData";
    private static Csvb<ActionConstData> m_csvbACD;
    /// <summary>
    /// GetActionConstData indexes this array directly with ActionConstData.ActionConstDataIndex
    /// values, so the row order in the table must follow that enum.
    /// </summary>
    private static ActionConstData[] m_actionConstData = null;

    //Cssvb
    public static string m_dataPathNPCAI = "GameParameters/NPCAIParameter";
    private static Csvb<NPCAIParameter> m_csvbNPCAI;
    private static NPCAIParameter[] m_npcaiParam = null;
    /// <summary>
    /// Maps an AI name to its row index in m_npcaiParam. Rows with a null or empty name are left
    /// out.
    /// </summary>
    private static Dictionary<string, int> m_AIHash = new Dictionary<string, int>();

    //Cssvb
    public static string m_dataPathDA = "GameParameters/DamageActionParameter";
    private static Csvb<DamageActionParameter> m_csvbDA;
    private static DamageActionParameter[] m_damageActionParam = null;

    //SPスキルパラメーター
    public static string m_dataPathSPSKILL = "GameParameters/SPSkillParameter";
    private static Csvb<SPSkillParameter> m_csvbSPSKILL;
    private static SPSkillParameter[] m_spskillParam = null;
    /// <summary>
    /// Keyed by SPSkillParameter.m_no. When numbers repeat, the earliest row keeps the key.
    /// </summary>
    private static Dictionary<int, SPSkillParameter> m_spskillParamDic = new Dictionary<int, SPSkillParameter>(); // 最高速でSPスキルを取る為、変数を追加

    //エラー一覧
    public static string m_dataPathEM = "GameParameters/ErrorMessage";
    private static Csvb<ErrorMessage> m_csvEM;
    private static ErrorMessage[] m_errorMessage = null;

    //経験値テーブル
    public static string m_dataPathExpTb = "GameParameters/ExpTable";
    private static Csvb<ExpTable> m_csvExpTb;
    private static ExpTable[] m_expTable = null;

    //生身パイロットパラメーター
    public static string m_dataPathPilotParamTb = "GameParameters/PilotParameter";
    private static Csvb<PilotParameter> m_csvPilotParamTb;
    private static PilotParameter[] m_pilotParam = null;
    /// <summary>
    /// Keyed by PilotParameter.m_no. It holds the same objects as m_pilotParam.
    /// </summary>
    private static Dictionary<int, PilotParameter> m_pilotDic = new Dictionary<int, PilotParameter>(); // 最高速で性格を取る為、変数を追加

    //ヒントパラメータ
    public static string m_dataPathHintParamTb = "GameParameters/HintParameter";
    private static Csvb<HintParameter> m_csvHintParamTb;
    private static HintParameter[] m_hintParam = null;

    //Tipsパラメータ
    public static string m_dataPathTipsParamTb = "GameParameters/TipsParameter";
    private static Csvb<TipsParameter> m_csvTipsParamTb;
    private static TipsParameter[] m_tipsParam = null;

    //感じパラメータ
    public static string m_dataPathSenseParamTb = "GameParameters/SenseParameter";
    private static Csvb<SenseParameter> m_csvSenseParamTb;
    private static SenseParameter[] m_senseParam = null;
    /// <summary>
    /// Keyed by SenseParameter.m_id. It holds the same objects as m_senseParam.
    /// </summary>
    private static Dictionary<int, SenseParameter> m_senseDic = new Dictionary<int, SenseParameter>(); // 最高速で星感度を取る為、変数を追加

    //TICKERパラメーター
    public static string m_dataPathTickerParamTb = "GameParameters/TickerParameter";
    private static Csvb<TickerParameter> m_csvTickerParamTb;
    private static TickerParameter[] m_tickerParam = null;

    //DropItemパラメーター
    public static string m_dataPathDI = "GameParameters/DropItemParameter";
    private static Csvb<DropItemParameter> m_csvDI;
    private static DropItemParameter[] m_dropItemParam = null;

    //年代記効果パラメータ
    public static string m_dataPathChronicleParamTb = "GameParameters/ChronicleEffectParameter";
    private static Csvb<ChronicleEffectParameter> m_csvbChronicleEffectParamTb;
    private static ChronicleEffectParameter[] m_chronicleEffectParam = null;

    //ハロナデパラメーター
    public static string m_dataPathHaroNadeGameParamTb = "GameParameters/HaroNadeGameParameter";
    private static Csvb<HaroNadeGameParameter> m_csvbHaroNadeGameParamTb;
    private static HaroNadeGameParameter[] m_haroNadeGameParam = null;

    //支援機体登場パラメーター
    public static string m_dataPathSE = "GameParameters/SupportItemEmerge";
    private static Csvb<SupportItemEmergeParam> m_csvbSE;
    private static SupportItemEmergeParam[] m_supportItemEmergeParam = null;

    //スキルグループ説明IDパラメーター
    public static string m_dataPathSkillGroup = "GameParameters/SkillGroupParameter";
    private static Csvb<SkillGroupParameter> m_csvbSkillGroup;
    private static SkillGroupParameter[] m_skillGroupParam = null;

    //フレームコマンドパラメーター
    public static string m_dataPathFcmd = "GameParameters/FrameCommand";
    private static Csvb<FrameCommand> m_csvbFcmd;
    /// <summary>
    /// Frame commands grouped by m_name. Each list holds one run of consecutive rows that share the
    /// name, in file order.
    /// </summary>
    private static Dictionary<string, List<FrameCommand>> m_fcmdDict = new Dictionary<string, List<FrameCommand>>();

    //ギフトボックスパラメーター
    public static string m_giftBoxParamTb = "GameParameters/GiftBoxParameter";
    private static Csvb<GiftBoxParameter> m_giftBoxParameter;
    private static GiftBoxParameter[] m_giftBoxParam = null;
    //==============================================
    //カスタムフォントの代用として、フォントを用意
    public static string m_spSkillNameFontPath = "Prefabs/LocalizeFont/NotoSansCJKtc-Bold-SDGST";
    /// <summary>
    /// Set by DinamicFontLoad and null until then.
    /// </summary>
    public static Font m_spSkillNameFont;
    /// <summary>
    /// The quest accessors create this on first use when it is null. _LoadAllScvb replaces it with
    /// a fresh instance on every full load.
    /// </summary>
    public static QuestManager m_questManager;

    /// <summary>
    /// Pack assigned on the component instance. SetupOnMemory copies it into the static m_pack
    /// through the singleton.
    /// </summary>
    public FilePack m_csvbPack;
    /// <summary>
    /// Shared pack that every Load method reads from when m_enableOnMemoryCsvb is false. Setup
    /// fills it from the downloaded CsvbPack bundle, and SetupOnMemory fills it from m_csvbPack.
    /// </summary>
    public static FilePack m_pack;
    
	/// <summary>
	/// Singleton set by the first Awake. Ref returns it.
	/// </summary>
	private static CsvbManager m_instance=null;

    /// <summary>フォントの動的ロード</summary>
    public static bool DinamicFontLoad()
    {
        // Pack mode looks the font up by file name only. On-memory mode loads it with
        // Resources.Load from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            // Keeps the text after the last slash, so a path "A/B/C" gives "C", the key used for
            // the pack lookup.
            string file = m_spSkillNameFontPath.Substring(m_spSkillNameFontPath.LastIndexOf("/") + 1);

            m_spSkillNameFont = m_pack.Get<Font>(file);
        }
        else
        {
            m_spSkillNameFont = Resources.Load<Font>(m_spSkillNameFontPath);
        }
        // A missing font in either mode counts as a failure, and _LoadAllScvb stops before loading
        // quest data.
        if (m_spSkillNameFont == null)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(7);
            return false;
        }
        
        return true;
    }
    
	/// <summary>ユニットパラメータロード</summary>
	public static bool UnitParameterLoad()
	{
		// Stays false unless Bind succeeds. A missing pack entry therefore also reaches the error
		// dialog below.
		bool ret = false;
		
        // A new reader is made on every call, so reloading replaces the previous reader.
        m_csvb = new Csvb<UnitParameter>();

        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            // Pack entries are named without the folder prefix. For example,
            // "GameParameters/UnitParameter" becomes "UnitParameter".
            string file = m_dataPath.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                // The assignment inside the condition stores the bind result in ret. The cache is
                // rebuilt only when ret is true, so a failed bind leaves the previous array and
                // index as they were.
                if (ret = m_csvb.Bind(assets))
                {
                    UnitParameterUpdate();
                }
            }
        }
        else
        {
            // On-memory mode passes the path string itself to Bind instead of a pack asset.
            if (ret = m_csvb.Bind(m_dataPath))
            {
                UnitParameterUpdate();
            }
        }

        // This point is reached on both a missing pack entry and a failed bind. The false return
        // lets _LoadAllScvb stop the chain.
        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(7);
        }

        return ret;
	}

    //更新
    private static void UnitParameterUpdate()
    {
        // If the reader is not bound, this returns without touching m_unitParam or m_msmHash.
        if (!m_csvb.IsBinded())
        {
            return;
        }

        // Clearing first means names from an earlier load cannot survive into this one.
        m_msmHash.Clear();

        // The array is sized to the record count. An empty table gives an empty array rather than
        // null.
        m_unitParam = new UnitParameter[m_csvb.GetRecordMax()];

        for (int i = 0; i < m_unitParam.Length; i++)
        {
            m_unitParam[i] = m_csvb.GetParams(i);
            // A repeated prefab name is logged and shown in a dialog, but loading continues. The
            // row stays in the array, while the index keeps its first occurrence. For example,
            // rows 3 and 8 both named X leave X mapped to 3.
            if (m_msmHash.ContainsKey(m_unitParam[i].m_prefabName))
            {
                Debug.LogError("UnitParameterエラー: " + m_unitParam[i].m_prefabName + "が多重定義されています！");
                CommonMessageDialogScript.Ref.OpenDialog("UnitParameter エラー\n " + m_unitParam[i].m_prefabName + "が多重定義されています！", "OK", true, null);
            }
            else
            {
                m_msmHash.Add(m_unitParam[i].m_prefabName, i);
            }
        }
    }

    //アクセス
    public static UnitParameter[] UnitParam
    {
        get { return m_unitParam; }
        // Assigning a new array does not rebuild m_msmHash. Indexes from GetUnitCsvbNo then point
        // into whatever array was assigned.
        set { m_unitParam = value; }
    }


    /// <summary>
    /// ユニットExパラメータロード
    /// </summary>
    public static bool UnitParameterExLoad()
    {
        bool ret = false;

        m_csvbEx = new Csvb<UnitParameterEx>();
        // Uses the same pack-or-path choice and the same assignment-in-condition pattern as
        // UnitParameterLoad, with its own dialog number on failure.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathEx.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbEx.Bind(assets))
                {
                    UnitParameterExUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbEx.Bind(m_dataPathEx))
            {
                UnitParameterExUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(8);
        }

        return ret;
    }

    /// <summary>
    /// ユニットExパラメータ更新
    /// </summary>
    private static void UnitParameterExUpdate()
    {
        if (!m_csvbEx.IsBinded())
        {
            return;
        }

        // The index is cleared so names from an earlier load do not remain.
        m_msmHashEx.Clear();

        m_unitParamEx = new UnitParameterEx[m_csvbEx.GetRecordMax()];

        for (int i = 0; i < m_unitParamEx.Length; i++)
        {
            m_unitParamEx[i] = m_csvbEx.GetParams(i);
            // There is no duplicate check here. A repeated prefab name makes Dictionary.Add throw
            // ArgumentException, which leaves the later array slots unfilled.
            m_msmHashEx.Add(m_unitParamEx[i].m_prefabName, i);
        }
    }

    /// <summary>
    /// ユニットexパラメータアクセス
    /// </summary>
    public static UnitParameterEx[] UnitParamEx
    {
        get { return m_unitParamEx; }
        set { m_unitParamEx = value; }
    }

    /// <summary>
    /// アクションデータテーブルのロード
    /// </summary>
    public static bool ActionConstDataLoad()
    {
        bool ret = false;

        m_csvbACD = new Csvb<ActionConstData>();
        // Binds from the pack entry "ActionConstData" or from the full path, depending on the
        // on-memory flag.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathACD.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbACD.Bind(assets))
                {
                    ActionConstDataUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbACD.Bind(m_dataPathACD))
            {
                ActionConstDataUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(9);
        }

        return ret;
    }

    // 更新
    private static void ActionConstDataUpdate()
    {

        if (!m_csvbACD.IsBinded())
        {
            return;
        }

        // Copies the records in file order. No index is built, because lookups use the enum value
        // as the array position.
        m_actionConstData = new ActionConstData[m_csvbACD.GetRecordMax()];

        for (int i = 0; i < m_actionConstData.Length; i++)
        {
            m_actionConstData[i] = m_csvbACD.GetParams(i);
        }

    }

    /// <summary>
    /// Casts the enum to int and uses it as the row index, so enum value 2 returns the third row. A
    /// value past the table length throws IndexOutOfRangeException, and a call before
    /// ActionConstDataLoad throws because the array is still null.
    /// </summary>
    public static ActionConstData GetActionConstData(ActionConstData.ActionConstDataIndex index)
    {
        return (m_actionConstData[(int)index]);
    }

    public static ActionConstData[] ActionConstData
    {
        get { return m_actionConstData; }
        set { m_actionConstData = value; }
    }

    public static QuestData[] QuestDataParam
    {
        get
        {
            // Creates and loads a QuestManager on first access, so quest data is available even
            // before _LoadAllScvb reaches its quest step.
            if (m_questManager == null)
            {
                m_questManager = new QuestManager();
                m_questManager.QuestDataLoad();
            }
            return m_questManager.QuestData;
        }
    }
    public static QuestData GetQuestData(int quest_id)
    {
        // Uses the same lazy creation as QuestDataParam, then passes the id lookup to the quest
        // manager.
        if (m_questManager == null)
        {
            m_questManager = new QuestManager();
            m_questManager.QuestDataLoad();
        }
        return m_questManager.GetQuestData(quest_id);
    }

    /// <summary>
    /// NPCAIパラメータロード
    /// </summary>
    public static bool NPCAIParameterLoad()
    {
        bool ret = false;

        m_csvbNPCAI = new Csvb<NPCAIParameter>();
        // Follows the same load pattern as the other tables. This table's failure uses its own
        // dialog number.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathNPCAI.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbNPCAI.Bind(assets))
                {
                    NPCAIParameterUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbNPCAI.Bind(m_dataPathNPCAI))
            {
                NPCAIParameterUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(10);
        }

        return ret;
    }

    /// <summary>
    /// NPCAIパラメータ更新
    /// </summary>
    private static void NPCAIParameterUpdate()
    {
        if (!m_csvbNPCAI.IsBinded())
        {
            return;
        }

        // The index is cleared before refilling so AI names from an earlier load do not remain.
        m_AIHash.Clear();
        m_npcaiParam = new NPCAIParameter[m_csvbNPCAI.GetRecordMax()];
        
        for (int i = 0; i < m_npcaiParam.Length; i++)
        {
            m_npcaiParam[i] = m_csvbNPCAI.GetParams(i);
            // Only named rows enter m_AIHash; unnamed rows can be reached only by array index. A
            // repeated non-empty name makes Dictionary.Add throw ArgumentException.
            if (!string.IsNullOrEmpty(m_npcaiParam[i].m_name))
            {
                m_AIHash.Add(m_npcaiParam[i].m_name, i);
            }
        }
    }

    /// <summary>
    /// NPCAIパラメータアクセス
    /// </summary>
    public static NPCAIParameter[] NPCAIParam
    {
        get { return m_npcaiParam; }
        set { m_npcaiParam = value; }
    }

    /// <summary>
    /// 名前によるNPCAIパラメーター取得
    /// </summary>
    public static NPCAIParameter GetNPCAIParam(string AIName)
    {
        // Gets the row index from GetAINo and returns that row of NPCAIParam.
        int i = GetAINo(AIName);

        NPCAIParameter param = NPCAIParam[i];
        return param;
    }

    /// <summary>
    /// ダメージリアクションパラメータロード
    /// </summary>
    public static bool DAParameterLoad()
    {
        bool ret = false;

        m_csvbDA = new Csvb<DamageActionParameter>();
        // Binds from the pack entry "DamageActionParameter" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathDA.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbDA.Bind(assets))
                {
                    DAParameterUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbDA.Bind(m_dataPathDA))
            {
                DAParameterUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(11);
        }

        return ret;
    }

    /// <summary>
    /// DAパラメータ更新
    /// </summary>
    private static void DAParameterUpdate()
    {
        if (!m_csvbDA.IsBinded())
        {
            return;
        }

        // A plain copy of every record. Callers reach rows only by index through
        // DamageActionParam.
        m_damageActionParam = new DamageActionParameter[m_csvbDA.GetRecordMax()];


        for (int i = 0; i < m_damageActionParam.Length; i++)
        {
            m_damageActionParam[i] = m_csvbDA.GetParams(i);
        }
    }

    /// <summary>
    /// ダメージリアクションパラメータアクセス
    /// </summary>
    public static DamageActionParameter[] DamageActionParam
    {
        get { return m_damageActionParam; }
        set { m_damageActionParam = value; }
    }

    /// <summary>
    ///  SPSkill パラメーター LOAD
    /// </summary>
    public static bool SPSKILLParameterLoad()
    {
        bool ret = false;

        m_csvbSPSKILL = new Csvb<SPSkillParameter>();
        // Same load pattern. A success here is needed before GetSpSkillParameter can return
        // anything.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathSPSKILL.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbSPSKILL.Bind(assets))
                {
                    SPSKILLParameterUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbSPSKILL.Bind(m_dataPathSPSKILL))
            {
                SPSKILLParameterUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(12);
        }

        return ret;
    }

    /// <summary>
    /// SPSkill パラメータ更新
    /// </summary>
    private static void SPSKILLParameterUpdate()
    {
        if (!m_csvbSPSKILL.IsBinded())
        {
            return;
        }

        // The array is filled first. The number index is built from it afterwards.
        m_spskillParam = new SPSkillParameter[m_csvbSPSKILL.GetRecordMax()];


        for (int i = 0; i < m_spskillParam.Length; i++)
        {
            m_spskillParam[i] = m_csvbSPSKILL.GetParams(i);

        }

        // The index is rebuilt from the filled array, so its values are the same objects held in
        // m_spskillParam.
        m_spskillParamDic.Clear();
        foreach (SPSkillParameter ssp in m_spskillParam)
        {
            // キーが重複しないかチェック
            if (m_spskillParamDic.ContainsKey(ssp.m_no) == true)
            {
                // A duplicate number is logged and skipped, so the first row with that m_no stays
                // in the index. For example, rows with m_no 5, 7, 5 give two keys, and the second
                // 5 can be reached only through the array.
                Debug.LogError("既にこのNoのSPスキルは存在します!  No:" + ssp.m_no + "  Name:" + ssp.m_name);
                continue;
            }

            m_spskillParamDic.Add(ssp.m_no, ssp);
        }

    }
    public static SPSkillParameter[] SPSkillParam
    {
        get { return m_spskillParam; }
        set { m_spskillParam = value; }
    }
    /// <summary>
    /// Uses the Dictionary indexer, so an unknown skill number throws KeyNotFoundException instead
    /// of returning null.
    /// </summary>
    public static SPSkillParameter GetSpSkillParameter(int skillNo)
    {
        return m_spskillParamDic[skillNo];
    }

    /// <summary>
    /// エラー一覧のロード
    /// </summary>
    public static bool ErrorMessageLoad()
    {
        bool ret = false;

        m_csvEM = new Csvb<ErrorMessage>();

        // Binds from the pack entry "ErrorMessage" or from the full path, depending on the
        // on-memory flag.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathEM.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvEM.Bind(assets))
                {
                    ErrorMessageUpdate();
                }
            }
        }
        else
        {
		    if (ret = m_csvEM.Bind(m_dataPathEM))
		    {
			    ErrorMessageUpdate();
		    }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(13);
        }

        return ret;
    }

    // エラーメッセージ一覧アクセス
    public static ErrorMessage[] ErrorMessageList
    {
        get { return m_errorMessage; }
        set { m_errorMessage = value; }
    }

    /// <summary>
    /// エラー一覧 更新
    /// </summary>
    private static void ErrorMessageUpdate()
    {
        if (!m_csvEM.IsBinded())
        {
            return;
        }

        // Rows are kept in file order, with no key index.
        m_errorMessage = new ErrorMessage[m_csvEM.GetRecordMax()];

        for (int i = 0; i < m_errorMessage.Length; i++)
        {
            m_errorMessage[i] = m_csvEM.GetParams(i);
        }

    }

    /// <summary>
    /// 経験値テーブルのロード
    /// </summary>
    public static bool ExpTableLoad()
    {
        bool ret = false;
        m_csvExpTb = new Csvb<ExpTable>();

        // Binds from the pack entry "ExpTable" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathExpTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvExpTb.Bind(assets))
                {
                    ExpTableUpdate();
                }
            }
        }
        else
        {
		    if (ret = m_csvExpTb.Bind(m_dataPathExpTb))
		    {
                ExpTableUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(15);
        }
        return ret;
    }
    /// <summary>
    /// 経験値テーブル 更新
    /// </summary>
    private static void ExpTableUpdate()
    {

            if (!m_csvExpTb.IsBinded()) { return; }
            // Sized to the record count and filled in file order. Callers index rows by position.
            m_expTable = new ExpTable[m_csvExpTb.GetRecordMax()];
            for (int i = 0; i < m_expTable.Length; i++)
            {
                m_expTable[i] = m_csvExpTb.GetParams(i);
            }
    }


    //経験値テーブルアクセス
    public static ExpTable[] ExpTable
    {
        get { return m_expTable; }
        set { m_expTable = value; }
    }

    /// <summary>
    ///  パイロットパラメーター LOAD
    /// </summary>
    public static bool PilotParamLoad()
    {
        bool ret = false;

        m_csvPilotParamTb = new Csvb<PilotParameter>();
        // Same load pattern. GetPilotParameter depends on this succeeding.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathPilotParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvPilotParamTb.Bind(assets))
                {
                    PilotParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvPilotParamTb.Bind(m_dataPathPilotParamTb))
            {
                PilotParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(16);
        }

        return ret;
    }

    /// <summary>
    /// 生身パイロットパラメータ更新
    /// </summary>
    private static void PilotParamUpdate()
    {
        if (!m_csvPilotParamTb.IsBinded())
        {
            return;
        }

        // The array is filled first, then indexed by master number below.
        m_pilotParam = new PilotParameter[m_csvPilotParamTb.GetRecordMax()];

        for (int i = 0; i < m_pilotParam.Length; i++)
        {
            m_pilotParam[i] = m_csvPilotParamTb.GetParams(i);
        }

        // 生身MasterIDのHashTable作成（最高速で性格を取る為、変数に格納）
        m_pilotDic.Clear();
        // Each m_no must be unique. Dictionary.Add throws ArgumentException on a repeat, which
        // ends the update after the array has already been replaced.
        foreach (PilotParameter pp in m_pilotParam)
        {
            m_pilotDic.Add(pp.m_no, pp);
        }
    }

    /// <summary>
    /// 生身パイロットパラメータアクセス
    /// </summary>
    public static PilotParameter[] PilotParameter
    {
        get { return m_pilotParam; }
        set { m_pilotParam = value; }
    }

    /// <summary>
    /// 生身パイロットMasterIDでパイロットパラメーターを返す
    /// </summary>
    public static PilotParameter GetPilotParameter(int pilotMasterId)
    {
        // Uses the Dictionary indexer, so an id that is not in the table throws
        // KeyNotFoundException.
        return m_pilotDic[pilotMasterId];
    }

    /// <summary>
    /// ヒントパラメータのロード
    /// </summary>
    public static bool HintParamLoad()
    {

        bool ret = false;
        m_csvHintParamTb = new Csvb<HintParameter>();

        // Binds from the pack entry "HintParameter" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathHintParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvHintParamTb.Bind(assets))
                {
                    HintParamUpdate();
                }
            }
        }
        else
        {
		    if (ret = m_csvHintParamTb.Bind(m_dataPathHintParamTb))
		    {
                HintParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(17);
        }

        return ret;
    }
    /// <summary>
    /// ヒントパラメータ更新
    /// </summary>
    private static void HintParamUpdate()
    {

        if (!m_csvHintParamTb.IsBinded()) { return; }
        // Stored only as an array. Callers search or index it themselves.
        m_hintParam = new HintParameter[m_csvHintParamTb.GetRecordMax()];
        for (int i = 0; i < m_hintParam.Length; i++)
        {
            m_hintParam[i] = m_csvHintParamTb.GetParams(i);
        }

    }
    //ヒントパラメータアクセス
    public static HintParameter[] HintParameter
    {
        get { return m_hintParam; }
        set { m_hintParam = value; }
    }

    /// <summary>
    /// Tipsパラメータのロード
    /// </summary>
    public static bool TipsParamLoad()
    {
        bool ret = false;
        m_csvTipsParamTb = new Csvb<TipsParameter>();

        // Binds from the pack entry "TipsParameter" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathTipsParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvTipsParamTb.Bind(assets))
                {
                    TipsParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvTipsParamTb.Bind(m_dataPathTipsParamTb))
            {
                TipsParamUpdate();
            }

            if (!ret)
            {
                CommonMessageDialogScript.Ref.OpenSystemErrorDialog(18);
            }
        }

        return ret;
    }
    /// <summary>
    /// Tipsパラメータ更新
    /// </summary>
    private static void TipsParamUpdate()
    {

        if (!m_csvTipsParamTb.IsBinded()) { return; }
        // Stored only as an array, in file order.
        m_tipsParam = new TipsParameter[m_csvTipsParamTb.GetRecordMax()];
        for (int i = 0; i < m_tipsParam.Length; i++)
        {
            m_tipsParam[i] = m_csvTipsParamTb.GetParams(i);
        }

    }
    //Tipsパラメータアクセス
    public static TipsParameter[] TipsParameter
    {
        get { return m_tipsParam; }
        set { m_tipsParam = value; }
    }

    /// <summary>
    /// 感じパラメータのロード
    /// </summary>
    public static bool SenseParamLoad()
    {
        bool ret = false;
        m_csvSenseParamTb = new Csvb<SenseParameter>();

        // Same load pattern. GetSenseParameter depends on this succeeding.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathSenseParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvSenseParamTb.Bind(assets))
                {
                    SenseParamUpdate();
                }
            }
        }
        else
        {
		    if (ret = m_csvSenseParamTb.Bind(m_dataPathSenseParamTb))
		    {
                SenseParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(19);
        }

        return ret;
    }
    /// <summary>
    /// 感じパラメータ更新
    /// </summary>
    private static void SenseParamUpdate()
    {

        if (!m_csvSenseParamTb.IsBinded()) { return; }
        m_senseParam = new SenseParameter[m_csvSenseParamTb.GetRecordMax()];
        for (int i = 0; i < m_senseParam.Length; i++)
        {
            m_senseParam[i] = m_csvSenseParamTb.GetParams(i);
        }

        // SenseIDのHashTable作成（最高速で星感度を取る為、変数に格納）
        m_senseDic.Clear();
        // SenseParameter m_id values must be unique, because Dictionary.Add throws
        // ArgumentException on a repeat.
        foreach (SenseParameter sp in m_senseParam)
        {
            m_senseDic.Add(sp.m_id, sp);
        }
    }
    /// <summary>
    /// 感じパラメータアクセス
    /// </summary>
    public static SenseParameter[] SenseParameter
    {
        get { return m_senseParam; }
        set { m_senseParam = value; }
    }
    /// <summary>
    /// 感じパラメータ取得
    /// </summary>
    public static SenseParameter GetSenseParameter(int senseId)
    {
        // Uses the Dictionary indexer, so an unknown sense id throws KeyNotFoundException.
        return m_senseDic[senseId];
    }

    /// <summary>
    /// TICKERパラメーター LOAD
    /// </summary>
    public static bool TickerParamLoad()
    {
        bool ret = false;

        m_csvTickerParamTb = new Csvb<TickerParameter>();

        // Binds from the pack entry "TickerParameter" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathTickerParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvTickerParamTb.Bind(assets))
                {
                    TickerParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvTickerParamTb.Bind(m_dataPathTickerParamTb))
            {
                TickerParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(20);
        }

        return ret;
    }

    /// <summary>
    /// TICKERパラメーター更新
    /// </summary>
    private static void TickerParamUpdate()
    {

        if (!m_csvTickerParamTb.IsBinded())
        {
            return;
        }

        // Stored only as an array, in file order.
        m_tickerParam = new TickerParameter[m_csvTickerParamTb.GetRecordMax()];

        for (int i = 0; i < m_tickerParam.Length; i++)
        {
            m_tickerParam[i] = m_csvTickerParamTb.GetParams(i);
        }

    }

    /// <summary>
    /// TICKERパラメーター アクセス
    /// </summary>
    public static TickerParameter[] TickerParameter
    {
        get { return m_tickerParam; }
        set { m_tickerParam = value; }
    }

    /// <summary>
    /// DropItemパラメーター LOAD
    /// </summary>
    public static bool DropItemParamLoad()
    {
        bool ret = false;

        m_csvDI = new Csvb<DropItemParameter>();
        // Binds from the pack entry "DropItemParameter" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathDI.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvDI.Bind(assets))
                {
                    DropItemParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvDI.Bind(m_dataPathDI))
            {
                DropItemParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(21);
        }

        return ret;
    }

    /// <summary>
    /// DropItemパラメーター 更新
    /// </summary>
    private static void DropItemParamUpdate()
    {
        if (!m_csvDI.IsBinded())
        {
            return;
        }

        // Stored only as an array. Rows are reached by position through DropItemParameter.
        m_dropItemParam = new DropItemParameter[m_csvDI.GetRecordMax()];

        for (int i = 0; i < m_dropItemParam.Length; i++)
        {
            m_dropItemParam[i] = m_csvDI.GetParams(i);
        }

    }

    /// <summary>
    /// DropItemパラメーター アクセス
    /// </summary>
    public static DropItemParameter[] DropItemParameter
    {
        get { return m_dropItemParam; }
        set { m_dropItemParam = value; }
    }

    /// <summary>
    /// 年代記パラメーター ロード
    /// </summary>
    public static bool ChronicleParamLoad()
    {
        bool ret = false;

        m_csvbChronicleEffectParamTb = new Csvb<ChronicleEffectParameter>();
        // The pack entry name comes from m_dataPathChronicleParamTb with its prefix removed,
        // giving "ChronicleEffectParameter".
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathChronicleParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbChronicleEffectParamTb.Bind(assets))
                {
                    ChronicleParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbChronicleEffectParamTb.Bind(m_dataPathChronicleParamTb))
            {
                ChronicleParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(22);
        }

        return ret;
    }

    /// <summary>
    /// 年代記パラメーター 更新
    /// </summary>
    private static void ChronicleParamUpdate()
    {

        if (!m_csvbChronicleEffectParamTb.IsBinded())
        {
            return;
        }

        // Stored only as an array, in file order.
        m_chronicleEffectParam = new ChronicleEffectParameter[m_csvbChronicleEffectParamTb.GetRecordMax()];

        for (int i = 0; i < m_chronicleEffectParam.Length; i++)
        {
            m_chronicleEffectParam[i] = m_csvbChronicleEffectParamTb.GetParams(i);
        }

    }

    /// <summary>
    /// 年代記パラメーター アクセス
    /// </summary>
    public static ChronicleEffectParameter[] ChronicleEffectParameter
    {
        get { return m_chronicleEffectParam; }
        set { m_chronicleEffectParam = value; }
    }

    /// <summary>
    /// ハロナデゲームパラメーター ロード
    /// </summary>
    public static bool HaroNadeGameParamLoad()
    {
        bool ret = false;

        m_csvbHaroNadeGameParamTb = new Csvb<HaroNadeGameParameter>();
        // Binds from the pack entry "HaroNadeGameParameter" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathHaroNadeGameParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbHaroNadeGameParamTb.Bind(assets))
                {
                    HaroNadeGameParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbHaroNadeGameParamTb.Bind(m_dataPathHaroNadeGameParamTb))
            {
                HaroNadeGameParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(23);
        }

        return ret;
    }

    /// <summary>
    /// ハロナデゲームパラメーター 更新
    /// </summary>
    private static void HaroNadeGameParamUpdate()
    {

        if (!m_csvbHaroNadeGameParamTb.IsBinded())
        {
            return;
        }

        // Stored only as an array, in file order.
        m_haroNadeGameParam = new HaroNadeGameParameter[m_csvbHaroNadeGameParamTb.GetRecordMax()];

        for (int i = 0; i < m_haroNadeGameParam.Length; i++)
        {
            m_haroNadeGameParam[i] = m_csvbHaroNadeGameParamTb.GetParams(i);
        }

    }

    /// <summary>
    /// ハロナデゲームパラメーター アクセス
    /// </summary>
    public static HaroNadeGameParameter[] HaroNadeGameParameter
    {
        get { return m_haroNadeGameParam; }
        set { m_haroNadeGameParam = value; }
    }

    /// <summary>
    /// 支援機登場パラメーター ロード
    /// </summary>
    public static bool SupportItemEmergeParamLoad()
    {
        bool ret = false;

        m_csvbSE = new Csvb<SupportItemEmergeParam>();
        // The pack entry is "SupportItemEmerge", taken from m_dataPathSE, not the type name.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathSE.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbSE.Bind(assets))
                {
                    SupportItemEmergeParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbSE.Bind(m_dataPathSE))
            {
                SupportItemEmergeParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(24);
        }

        return ret;
    }

    /// <summary>
    /// 支援機登場パラメーター 更新
    /// </summary>
    private static void SupportItemEmergeParamUpdate()
    {

        if (!m_csvbSE.IsBinded())
        {
            return;
        }

        // Stored only as an array, in file order.
        m_supportItemEmergeParam = new SupportItemEmergeParam[m_csvbSE.GetRecordMax()];

        for (int i = 0; i < m_supportItemEmergeParam.Length; i++)
        {
            m_supportItemEmergeParam[i] = m_csvbSE.GetParams(i);
        }
    }

    /// <summary>
    /// 支援機登場パラメーター アクセス
    /// </summary>
    public static SupportItemEmergeParam[] SupportItemEmergeParameter
    {
        get { return m_supportItemEmergeParam; }
        set { m_supportItemEmergeParam = value; }
    }

    /// <summary>
    /// スキルグループ説明IDパラメーター ロード
    /// </summary>
    public static bool SkillGroupParameterLoad()
    {
        bool ret = false;

        m_csvbSkillGroup = new Csvb<SkillGroupParameter>();
        // Binds from the pack entry "SkillGroupParameter" or from the full path.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathSkillGroup.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbSkillGroup.Bind(assets))
                {
                    SkillGroupParameterUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbSkillGroup.Bind(m_dataPathSkillGroup))
            {
                SkillGroupParameterUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(25);
        }

        return ret;
    }

    /// <summary>
    /// スキルグループ説明IDパラメーター 更新
    /// </summary>
    private static void SkillGroupParameterUpdate()
    {

        if (!m_csvbSkillGroup.IsBinded())
        {
            return;
        }

        // Stored only as an array, in file order.
        m_skillGroupParam = new SkillGroupParameter[m_csvbSkillGroup.GetRecordMax()];

        for (int i = 0; i < m_skillGroupParam.Length; i++)
        {
            m_skillGroupParam[i] = m_csvbSkillGroup.GetParams(i);
        }
    }

    /// <summary>
    /// スキルグループ説明IDパラメーター アクセス
    /// </summary>
    public static SkillGroupParameter[] SkillGroupParameter
    {
        get { return m_skillGroupParam; }
        set { m_skillGroupParam = value; }
    }

    /// <summary>
    /// フレームコマンドパラメーター ロード
    /// </summary>
    public static bool FrameCommandParamLoad()
    {
        bool ret = false;

        m_csvbFcmd = new Csvb<FrameCommand>();
        // Binds from the pack entry "FrameCommand" or from the full path. Success fills m_fcmdDict
        // rather than an array field.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_dataPathFcmd.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_csvbFcmd.Bind(assets))
                {
                    FrameCommandParamUpdate();
                }
            }
        }
        else
        {
            if (ret = m_csvbFcmd.Bind(m_dataPathFcmd))
            {
                FrameCommandParamUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(25);
        }

        return ret;
    }

    /// <summary>
    /// フレームコマンドパラメーター 更新
    /// </summary>
    private static void FrameCommandParamUpdate()
    {

        if (!m_csvbFcmd.IsBinded())
        {
            return;
        }

        // Records are first copied into a local array, because only the grouped lists are kept
        // afterwards.
        FrameCommand[] commands = new FrameCommand[m_csvbFcmd.GetRecordMax()];

        for (int i = 0; i < commands.Length; i++)
        {
            commands[i] = m_csvbFcmd.GetParams(i);
        }

        // Cleared so groups from a previous load do not remain.
        m_fcmdDict.Clear();

        // buf holds the name of the current run and list holds its rows. Both start empty, so the
        // first named row opens a run without storing anything.
        string buf = null;
        List<FrameCommand> list = new List<FrameCommand>();
        for (int i = 0; i < commands.Length; i++)
        {
            // Rows with a null or empty name are skipped without closing the current run. For
            // example, the rows A, blank, A still form one run of two A rows.
            if (string.IsNullOrEmpty(commands[i].m_name))
                continue;

            // A row with the same name as the previous named row extends the current run.
            if (buf == commands[i].m_name)
            {
                list.Add(commands[i]);
            }
            else
            {
                // A new name closes the previous run, which is stored only if its name has no list
                // yet. For rows A, A, B, A the map holds A with the first two rows and B with one
                // row, and the final A row is dropped.
                if (list != null && list.Count > 0)
                {
                    if (!m_fcmdDict.ContainsKey(buf))
                        m_fcmdDict.Add(buf, list);
                }

                buf = commands[i].m_name;
                list = new List<FrameCommand>();
                list.Add(commands[i]);
            }
        }
        // Stores the last run, which the loop never closes because no later name follows it.
        if (list != null && list.Count > 0 && !m_fcmdDict.ContainsKey(buf))
        {
            m_fcmdDict.Add(buf, list);
        }
    }

    /// <summary>指定したフレームコマンドリストを返す</summary>
    public static List<FrameCommand> GetFrameCommandList(string fcmd_name)
    {
        // Returns null for an unknown name. A found list is the stored instance itself, so changes
        // to it are visible to later callers.
        if(!m_fcmdDict.ContainsKey(fcmd_name))
        {
            return(null);
        }

        return(m_fcmdDict[fcmd_name]);
    }

    /// <summary>
    /// MSM名でCsvb検索
    /// </summary>
    public static int GetUnitCsvbNo(string msmName)
    {
        // An unknown name returns 0, the same value as a match on the first row, so callers cannot
        // tell a miss from row 0.
        if (m_msmHash.ContainsKey(msmName))
        {
            return m_msmHash[msmName];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// MSMIDでCsvb検索
    /// </summary>
    public static int GetUnitCsvbNo(int msmId)
    {
        // Converts the id to a name through StorageData.GetMsmName, then looks that name up in
        // m_msmHash.
        return GetUnitCsvbNo(StorageData.GetMsmName(msmId));
    }

    //MSM名取得
    public static string GetMsmName(int unitNo)
    {
        // An out-of-range index falls back to row 0, so both -1 and the record count return the
        // first row's prefab name. This reads the reader directly, not m_unitParam.
        if (unitNo < 0 || unitNo >= m_csvb.GetRecordMax())
        {
            unitNo = 0;
        }

        return m_csvb.GetParams(unitNo).m_prefabName;
    }

    // MSMID返す
    public static int GetMsmId(int unitNo)
    {
        // Goes from the row index to its prefab name, then parses the number in that name.
        string temp = GetMsmName(unitNo);
        return GetMsmId(temp);
    }
    public static int GetMsmId(string msmName)
    {
        // Removes every "MSM" substring and parses the rest, so "MSM012" gives 12. Any other
        // non-digit text makes int.Parse throw FormatException.
        msmName = msmName.Replace("MSM", string.Empty);
        int msmid = int.Parse(msmName);
        return msmid;
    }

    /// <summary>
    /// MSM名でCsvb検索
    /// </summary>
    public static int GetExUnitCsvbNo(string msmName)
    {
        // Works like GetUnitCsvbNo but on the Ex index. An unknown name also returns 0.
        if (m_msmHashEx.ContainsKey(msmName))
        {
            return m_msmHashEx[msmName];
        }
        else
        {
            return 0;
        }
    }

    //MSMIDをプレハブ名2で機体名を返すMSMIDにコンバートして返す
    public static int MsmIdConvertbyPrefabName2(int msmId)
    {
        // Finds the unit row for this id. If m_unitPrefab2 is empty, the input id is returned
        // unchanged.
        int no = GetUnitCsvbNo(msmId);

        string prefabName2 = UnitParam[no].m_unitPrefab2;

        if (!string.IsNullOrEmpty(prefabName2))
        {
            // Drops the first three characters and parses the rest, so "MSM045" yields 45. A value
            // shorter than three characters makes Substring throw ArgumentOutOfRangeException.
            string strMsmId = prefabName2.Substring(3);
            msmId = int.Parse(strMsmId);
        }

        return msmId;
    }

    /// <summary>
    /// AI名でAIのNoを検索
    /// </summary>
    public static int GetAINo(string AIName)
    {
        // Returns -1 for an unknown name, unlike GetUnitCsvbNo, which returns 0.
        if (m_AIHash.ContainsKey(AIName))
        {
            return m_AIHash[AIName];
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// ギフトボックス情報のロード
    /// </summary>
    public static bool GiftBoxParameterLoad()
    {
        bool ret = false;
        m_giftBoxParameter = new Csvb<GiftBoxParameter>();

        // Binds from the pack entry "GiftBoxParameter" or from the full path. This is the last
        // table in the _LoadAllScvb chain.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            string file = m_giftBoxParamTb.Replace("GameParameters/", string.Empty);
            TextAsset assets = m_pack.Get<TextAsset>(file);
            if (assets != null)
            {
                if (ret = m_giftBoxParameter.Bind(assets))
                {
                    GiftBoxParameterUpdate();
                }
            }
        }
        else
        {
		    if (ret = m_giftBoxParameter.Bind(m_giftBoxParamTb))
		    {
                GiftBoxParameterUpdate();
            }
        }

        if (!ret)
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(26);
        }

        return ret;
    }

    /// <summary>
    /// ギフトボックスパラメータ更新
    /// </summary>
    private static void GiftBoxParameterUpdate()
    {
        if (!m_giftBoxParameter.IsBinded()) { return; }
        // Stored only as an array, in file order.
        m_giftBoxParam = new GiftBoxParameter[m_giftBoxParameter.GetRecordMax()];
        for (int i = 0; i < m_giftBoxParam.Length; i++)
        {
            m_giftBoxParam[i] = m_giftBoxParameter.GetParams(i);
        }
    }

    /// <summary>
    /// ギフトボックスパラメーター アクセス
    /// </summary>
    public static GiftBoxParameter[] GiftBoxParameter
    {
        get { return m_giftBoxParam; }
        set { m_giftBoxParam = value; }
    }

    /// <summary>
    /// インスタンス返す。
    /// </summary>
    public static CsvbManager Ref
    {
        get
        {
	        // Null until Awake runs on the first component. SetupOnMemory reads m_csvbPack through
	        // it, so an instance must exist by then.
	        return m_instance;
        }
    }

    void Awake()
    {
        // The first instance becomes the singleton. A later one logs a warning and destroys only
        // this component, leaving its GameObject in place.
        if (m_instance == null)
        {
            m_instance = this;
        }
        else
        {
            Debug.LogWarning("CsvbManagerを複数生成しようとしました");
            GameObject.Destroy(this);
        }
    }

    void Start()
    {
        // Clears the shared pack when the component starts. Setup or SetupOnMemory then sets
        // m_pack before any table is read from it.
        m_pack = null;
    }

    void Update()
    {

    }
    /// <summary>
    /// オンメモリ化
    /// </summary>
    public static void SetupOnMemory()
    {
        if (AppMainScript.isSmartPhone)
        {
            StorageData.saveData.m_appData.m_enableOnMemoryAllAssetBundle = false;
            StorageData.saveData.m_appData.m_enableOnMemoryCsvb = true;
            StorageData.saveData.m_appData.m_enableOnMemorySound = false;
            AssetBundleManagerScript.m_loadFrom = AssetBundleLoaderScript.LoadFrom.WWW;
        }
        else
        {
            if (StorageData.saveData.m_appData.m_enableOnMemoryAllAssetBundle)
            {
                if (AssetBundleManagerScript.m_loadFrom != AssetBundleLoaderScript.LoadFrom.Resources)
                {
                    AssetBundleManagerScript.m_loadFrom = AssetBundleLoaderScript.LoadFrom.WWW;
                    AssetBundleManagerScript.m_loadFrom = AssetBundleLoaderScript.LoadFrom.Resources;
                    AppMainScript.ClearCache();
                }
            }
            else
            {
                AssetBundleManagerScript.m_loadFrom = AssetBundleLoaderScript.LoadFrom.WWW;
            }

            // On-memory sound adds the on-memory ACB data through the sound manager.
            if (StorageData.saveData.m_appData.m_enableOnMemorySound)
            {
                CriSoundManager.AddOnMemoryAcb();
            }
        }

        // Takes the pack from the singleton's component, so Awake must already have run.
        m_pack = Ref.m_csvbPack;
        // A null callback makes _LoadAllScvb call StorageData.InitAfterCSVB itself at the end.
        _LoadAllScvb(null);
        if (AppMainScript.isSmartPhone)
        {
            // On smartphones the on-memory table flag is set only for this load and reset
            // afterwards, so later Load calls read from m_pack.
            StorageData.saveData.m_appData.m_enableOnMemoryCsvb = false;
        }
    }
    /// <summary>
    /// CSVBパラメータのロード終了　サイド設定と言語設定の処理
    /// </summary>
    public static void Setup(EventDelegate.Callback callback)
    {
        // Pack mode downloads the CsvbPack bundle and loads the tables in its completion handler.
        // On-memory mode loads at once.
        if (!StorageData.saveData.m_appData.m_enableOnMemoryCsvb)
        {
            AssetBundleManagerScript.StartDownLoad("CsvbPack", () =>
            {
                GameObject go = AssetBundleManagerScript.GetAssetFromCache<GameObject>("CsvbPack");
                // If the cached object or its FilePack component is missing, no table is loaded
                // and the callback is not passed on.
                if (go != null)
                {
                    m_pack = go.GetComponent<FilePack>();
                    if (m_pack != null)
                    {
                        _LoadAllScvb(callback);
                    }
                }
            }, true);
        }
        else
        {
            _LoadAllScvb(callback);
        }
    }

    static void _LoadAllScvb(EventDelegate.Callback callback)
    {
        // Each load runs only after the previous one returned true. The first false return ends
        // the chain, with that step's dialog already shown, and the callback is never reached.
        bool ret = UnitParameterLoad();
        if (!ret)
        {
            return;
        }

        ret = UnitParameterExLoad();
        if (!ret)
        {
            return;
        }

        ret = ActionConstDataLoad();
        if (!ret)
        {
            return;
        }

        ret = NPCAIParameterLoad();
        if (!ret)
        {
            return;
        }

        ret = DAParameterLoad();
        if (!ret)
        {
            return;
        }

        ret = SPSKILLParameterLoad();
        if (!ret)
        {
            return;
        }

        ret = ErrorMessageLoad();
        if (!ret)
        {
            return;
        }

        ret = ExpTableLoad();
        if (!ret)
        {
            return;
        }

        ret = PilotParamLoad();
        if (!ret)
        {
            return;
        }

        ret = HintParamLoad();
        if (!ret)
        {
            return;
        }

        ret = TipsParamLoad();
        if (!ret)
        {
            return;
        }

        ret = SenseParamLoad();
        if (!ret)
        {
            return;
        }

        ret = TickerParamLoad();
        if (!ret)
        {
            return;
        }

        ret = DropItemParamLoad();
        if (!ret)
        {
            return;
        }

        ret = ChronicleParamLoad();
        if (!ret)
        {
            return;
        }

        ret = HaroNadeGameParamLoad();
        if (!ret)
        {
            return;
        }

        ret = SupportItemEmergeParamLoad();
        if (!ret)
        {
            return;
        }

        ret = SkillGroupParameterLoad();
        if (!ret)
        {
            return;
        }

        ret = FrameCommandParamLoad();
        if (!ret)
        {
            return;
        }

        ret = GiftBoxParameterLoad();
        if (!ret)
        {
            return;
        }

        //フォントの動的ロード
        ret = DinamicFontLoad();
        // Font failure ends the chain the same way as a table failure.
        if (!ret)
        {
            return;
        }

        // A fresh QuestManager replaces any instance the lazy accessors created. If its load
        // fails, a dialog opens and the chain ends.
        m_questManager = new QuestManager();
        if (!m_questManager.QuestDataLoad())
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(25);
            return;
        }

        EventDelegate.Callback cb = callback;

		// The callback goes to the locale loader. A locale load error opens a system error dialog.
		LanguageManager.LoadLocaleList(cb, (LanguageManager.LoadErrorType e) =>
		{
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(25);
        }
        );


        // With no callback, as on the SetupOnMemory path, post-load initialisation runs here right
        // after LoadLocaleList returns.
        if (callback == null)
        {
            StorageData.InitAfterCSVB();
        }
    }
}
