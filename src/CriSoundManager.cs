/*
 * Drives CRI Atom audio through static state held by one scene object. Start registers the
 * built-in BGM, SESystem and SEAction cue sheets and creates the main BGM and common SE sources
 * that the static play, pause, stop and volume methods rely on. Online sheets are used from
 * memory, or downloaded as asset bundles and written to the file IO path with a companion "d"
 * stamp file. A saved file is reused while its stamp is not older than the asset bundle database
 * time. Update watches the main BGM source and fires a one-shot finish callback once it stops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class CriSoundManager : MonoBehaviour
{
    //オンライン対象BGMの数
    public const int AcbOnlineBGMCount = 14;

    //ACBのファイル拡張子
    public static string AcbExt = ".acb";

    public bool m_isDebug = true;                // デバッグ機能有効のフラグ

    /// <summary>
    /// Set in Start before any SetCueSheet call there, because SetCueSheet and SetMainBgmCueSheet
    /// add CriAtomSource components to this object.
    /// </summary>
    private static GameObject m_soundManagerObject;
    /// <summary>
    /// Taken from the manager's own object in Start; every cue sheet add and remove in AddCueSheet
    /// goes through it.
    /// </summary>
    private static CriAtom m_mainCriAtom;            //メインBGM再生用のキューシートを管理するコンポーネント

    //メインBGM再生用成分
    private static CriAtomSource m_mainBgmSource;   //メインBGM再生用
    /// <summary>
    /// PlayMainBgm only plays cue names found in this list, so it acts as the set of allowed
    /// tracks.
    /// </summary>
    private static List<CriAtomEx.CueInfo> m_mainBgmCueInfoList; //メインBGMのキューリスト
    /// <summary>
    /// Reset to an empty string on stop or when Update sees playback end; PlayMainBgm skips a
    /// request equal to this name.
    /// </summary>
    private static string m_currentMainBgmName;     //現在再生しているBGM

    //SE再生用成分
    private static CriAtomSource m_commonSeSource;  //汎用SE用
    /// <summary>
    /// PlayCommonSe only plays cues listed here, so SESystem must be registered before common SE
    /// lookups.
    /// </summary>
    private static List<CriAtomEx.CueInfo> m_commonSeCueInfoList;  //汎用SEのキューリスト
    private static List<CriAtomEx.CueInfo> m_actionSeCueInfoList;  //アクションSEのキューリスト

    /// <summary>
    /// Stored even when no main BGM source exists; category volumes are set only when it does.
    /// </summary>
    private static float m_currentMainBgmVolume;    //現在のメインBGMボリューム
    /// <summary>
    /// Besides setting categories, this value is copied into each action SE source at attach time
    /// and into each voice source at play time.
    /// </summary>
    private static float m_currentSeVolume;    //現在のSEボリューム

    // "アップデート待つリスト(AssetBundle)"
    private static List<string> m_updateQue = new List<string>();

    /// <summary>
    /// PushPlayingCommonSe copies this into m_playBackPush, so StopPushedCommonSe can stop that one
    /// sound after newer SEs have started.
    /// </summary>
    private static CriAtomExPlayback m_playBackNow;   //現在再生しているSE
    private static CriAtomExPlayback m_playBackPush;  //プッシュしているSE

    /// <summary>
    /// Makes an online ACB available and then calls onFinishedCallback. The callback runs at once
    /// when on-memory sound is on or a saved copy is current; otherwise it runs from the download
    /// completion.
    /// </summary>
    public static void StartLoadAcb(string acbName, EventDelegate.Callback onFinishedCallback)
    {
//オンメモリサウンドが有効ならロード不要
        if (StorageData.saveData.m_appData.m_enableOnMemorySound)
        {
            if (onFinishedCallback != null)
            {
                onFinishedCallback();
            }
            return;
        }

        //キャッシュに保存されているファイルと、ファイルが存在しているかチェック
        //存在していれば更新日時をチェック
        if ( acbName.ToLower().StartsWith("bgm") || acbName.ToLower().StartsWith("sedemo") || acbName.ToLower().StartsWith("voice") )
        {
            //データベースの更新日時
            string fileName = AppMainScript.FileIOPath + "/" +acbName + CriSoundManager.AcbExt;
            // DateTime(0) is the minimum value, so a name missing from the asset bundle dictionary
            // is never newer than a valid stamp and the saved file is reused.
            DateTime acb_file_create_time = new DateTime(0);

            Dictionary<string, AssetBundleItemScript> assetBundleItemDictionary = AssetBundleManagerScript.assetBundleItemDictionary;

            // The dictionary is keyed by lower-cased names, so every lookup lower-cases acbName.
            if (assetBundleItemDictionary.ContainsKey(acbName.ToLower()))
            {
                AssetBundleItemScript assetBundleItemScript = assetBundleItemDictionary[acbName.ToLower()];
                // UpdateOnlineAcbFile writes this same m_sdt value into the stamp, so an unchanged
                // database entry matches its stamp exactly.
                acb_file_create_time = assetBundleItemScript.m_sdt;
            }

            // キャッシュ確認
            if (File.Exists(fileName + "d"))
            {
                string ad;
                DateTime ad_dt;

                TextReader sr;
                sr = File.OpenText(fileName + "d");
                if (sr != null)
                {
                    ad = sr.ReadLine();
                    sr.Close();
                    // The "d" file holds DateTime.ToBinary() as one decimal line; an empty or
                    // non-numeric first line is not trusted, so the bank is downloaded again.
                    long ad_bin;
                    bool ad_valid = long.TryParse(ad, out ad_bin);
                    ad_dt = ad_valid ? DateTime.FromBinary(ad_bin) : DateTime.MinValue;

                    Debug.Log("セーブ済みの" + acbName + AcbExt + "dとの日付を比較...(" + acb_file_create_time + " <=  " + ad_dt + ")？？");
                    // Reuse needs the stamp to be at least as new as the database time: an equal
                    // time reuses the file, while a database entry one tick later falls through to
                    // a fresh download.
                    if (ad_valid && acb_file_create_time <= ad_dt)
                    {
                        Debug.Log("セーブ済みの" + acbName + AcbExt + "を再利用します");
                        Debug.Log("--->" + fileName);

                        //コールバックを呼んで抜けます
                        if (onFinishedCallback != null)
                        {
                            onFinishedCallback();
                        }
                        return;
                    }
                }
            }
        }


        Debug.Log("アセットバンドルから" + acbName + "をロードします");
        // bgm and sedemo banks are only queued here and reach storage when UpdateOnlineAcbFile()
        // runs; voice banks are written at once.
        AssetBundleManagerScript.StartDownLoad(acbName, ()=>
        {
            //ダウンロードに成功したらストレージが参照するファイルに書き出す

            // ロード待ちキューに入れるので一端待機
            if (acbName.ToLower().StartsWith("bgm") || acbName.ToLower().StartsWith("sedemo"))
            {
                // The same name can be queued more than once; each entry is written again when the
                // queue is flushed.
                m_updateQue.Add(acbName);
            }
            else if (acbName.ToLower().StartsWith("voice"))
            {
                CriSoundManager.UpdateOnlineAcbFile(acbName);
            }

            // Runs for every name, including names that start with none of bgm, sedemo or voice,
            // which are neither queued nor saved.
            if (onFinishedCallback != null)
            {
                onFinishedCallback();
            }
        }, true);
    }

    /// <summary>
    /// Shared failure path for UpdateOnlineAcbFile: opens the system error dialog with code 4 and
    /// logs the sheet name.
    /// </summary>
    static void ErrorDialog(string acbName)
    {
        CommonMessageDialogScript.Ref.OpenSystemErrorDialog(4, string.Empty);
        Debug.LogError("サウンドファイル" + acbName + "のダウンロードに失敗しました。");
    }

    /// <summary>
    /// Writes queued bgm and sedemo downloads to storage in queue order, skipping null or empty
    /// names, then empties the queue. SetCueSheet can only read those files from the file IO path
    /// after this has run.
    /// </summary>
    public static void UpdateOnlineAcbFile()
    {
        foreach (var acbName in m_updateQue)
        {
            if (string.IsNullOrEmpty(acbName))
            {
                continue;
            }

            UpdateOnlineAcbFile(acbName);
        }

        // リセット
        m_updateQue.Clear();
    }

    /// <summary>
    /// Writes the cached TextAsset bytes to FileIOPath/name.acb and then writes the stamp file. The
    /// stamp is written only when the name is in the asset bundle dictionary; otherwise the data
    /// file stays and the error dialog opens.
    /// </summary>
    public static void UpdateOnlineAcbFile(string acbName)
    {
//オンメモリサウンドが有効なら保存不要
        if (StorageData.saveData.m_appData.m_enableOnMemorySound)
        {
            return;
        }

        Debug.Log("ロード済みアセットバンドルファイル " + acbName + "をストレージ保存します");
        TextAsset loaded_textAsset = AssetBundleManagerScript.GetAssetFromCache<TextAsset>(acbName);
        if (loaded_textAsset == null)
        {
            ErrorDialog(acbName);
            return;
        }

        byte[] buffer = loaded_textAsset.bytes;
        FileStream fs = null;
        string savePath = AppMainScript.FileIOPath + "/" + acbName + AcbExt;
        fs = new FileStream(savePath, FileMode.OpenOrCreate);

        if (fs == null)
        {
            ErrorDialog(acbName);
            return;
        }

        // OpenOrCreate keeps an existing file's length, so truncating first stops a shorter bank
        // from keeping trailing bytes of the older one.
        fs.SetLength(0);
        fs.Write(buffer, 0, buffer.Length);
        fs.Flush();
        fs.Close();
        fs = null;
        Debug.Log("....書き込み完了 " + savePath);
        //ファイルのセーブが終わった時に保存するデータを作る

        //データベースの更新日時
        DateTime acb_file_create_time = new DateTime(0);
        Dictionary<string, AssetBundleItemScript> assetBundleItemDictionary = AssetBundleManagerScript.assetBundleItemDictionary;
        if (assetBundleItemDictionary.ContainsKey(acbName.ToLower()))
        {
            AssetBundleItemScript assetBundleItemScript = assetBundleItemDictionary[acbName.ToLower()];
            acb_file_create_time = assetBundleItemScript.m_sdt;
            //DateTimeのToBinary()をInt64値で保存
            TextWriter tw;
            tw = File.CreateText(savePath + "d");
            if (tw != null)
            {
                // ToBinary keeps both the ticks and the Kind, so FromBinary in StartLoadAcb
                // restores an equal value for the comparison.
                tw.WriteLine(acb_file_create_time.ToBinary());
                tw.Close();

                Debug.Log("ロード済みアセットバンドルファイル " + acbName + "をタイムスタンプ" + acb_file_create_time + "でストレージ保存しました");
            }
        }
        else
        {
            ErrorDialog(acbName);
            return;
        }
    }

    //オンメモリ曲の登録
    public static void AddOnMemoryAcb()
    {
        // Registers without error dialogs, so a sheet that fails to load just returns false. With
        // on-memory sound off, each name resolves under the file IO path.
        CriSoundManager.SetCueSheet("SEDemo", false);
        //オンラインBGM登録
        for (int i = 1; i <= AcbOnlineBGMCount; ++i)
        {
            // For example, i = 3 gives BGMOnline03 and i = 14 gives BGMOnline14.
            string bgm_name = string.Format("BGMOnline{0:d2}", i);
            CriSoundManager.SetCueSheet(bgm_name, false);
        }

        // Registering SEAction again replaces the sheet, because AddCueSheet removes a same-named
        // sheet first, and rebuilds the action SE cue list.
        CriSoundManager.SetCueSheet("SEAction", false);
        StorageData.SoundSetting();
    }

    //キャッシュファイルの削除
    public static void ClearCache()
    {
        // Deletes the saved banks and then their stamps, so the next StartLoadAcb downloads them
        // again.
        string[] acbFiles = Directory.GetFiles(AppMainScript.FileIOPath, "*"+AcbExt);
        if (acbFiles != null)
        {
            foreach (var file in acbFiles)
            {
                File.Delete(file);
                Debug.Log("Remove " + file);
            }
        }
        string[] acbStampFiles = Directory.GetFiles(AppMainScript.FileIOPath, "*" + AcbExt + "d");
        if (acbStampFiles != null)
        {
            foreach (var file in acbStampFiles)
            {
                File.Delete(file);
                Debug.Log("Remove " + file);
            }
        }
    }

    /// <summary>
    /// Clears the download queue, then registers BGM and SESystem, which create the main BGM and
    /// common SE sources, and SEAction, which only fills its cue list. These three load by bare
    /// name.
    /// </summary>
    void Start()
    {
        m_soundManagerObject = this.gameObject;
        m_mainCriAtom = GetComponent<CriAtom>();

        m_updateQue.Clear();

        //BGMとSESystemの登録
        SetCueSheet("BGM", false);
        SetCueSheet("SESystem", false);

        SetCueSheet("SEAction", false);
        StorageData.SoundSetting();
    }

    /// <summary>
    /// Any status other than Playing or Prep clears the current name and fires the callback once.
    /// If PlayMainBgm with a callback gets an unknown cue, the source stays stopped and the
    /// callback runs on the next frame.
    /// </summary>
    void Update()
    {
        if (m_mainBgmSource == null)
        {
            return;
        }

        switch (m_mainBgmSource.status)
        {
            case CriAtomSource.Status.Playing:  //再生中
            case CriAtomSource.Status.Prep:     //プリップ中
                break;
            default:        //終了した時
                m_currentMainBgmName = string.Empty;
                if( m_callbackFinishedBgm != null ){
                    m_callbackFinishedBgm();
                    m_callbackFinishedBgm = null;
                }
                break;
        }

    }

    //キューシートの追加
    public static void AddCueSheet(string sheetName, string acbFileName, string awbFileName)
    {
        AddCueSheet(sheetName, acbFileName, awbFileName, null);
    }

    //キューシートの追加(CriFsBinder)
    public static void AddCueSheet(string sheetName, string acbFileName, string awbFileName, CriFsBinder binder)
    {
        // A same-named sheet is removed first, so registering a name again replaces it.
        if (m_mainCriAtom.GetCueSheetInternal(sheetName) != null)
        {
            m_mainCriAtom.RemoveCueSheetInternal(sheetName);
        }
        // Names arrive without extensions, for example a uri of FileIOPath/BGMOnline01 becomes
        // FileIOPath/BGMOnline01.acb.
        m_mainCriAtom.AddCueSheetInternal(sheetName, acbFileName + ".acb", awbFileName + ".awb", binder);
    }

    //再生中のキューの再生時間を取得
    public static long GetCuePlayLength(CriAtomSource criAtomSource, string cueName)
    {
        // Stays 0 when the source's sheet isn't loaded or the cue isn't in it; otherwise it is the
        // cue length from the ACB's cue info.
        long resultLength = 0;
        CriAtomExAcb criAtomExAcb = CriAtom.GetAcb(criAtomSource.cueSheet);
        if (criAtomExAcb != null)
        {
            CriAtomEx.CueInfo cueInfo;
            if (criAtomExAcb.GetCueInfo(cueName, out cueInfo))
            {
                resultLength = cueInfo.length;
            }
        }
        return resultLength;
    }

    //---------------------------------
    // BGM機能
    //---------------------------------
    //メインで使用するBGMキューシートの登録
    public static void SetMainBgmCueSheet(string cueSheetName)
    {
        // Each call adds another CriAtomSource to the manager object; the earlier main BGM source
        // is stopped and removed first.
        if (m_mainBgmSource != null)
        {
            m_mainBgmSource.Stop();
            Destroy(m_mainBgmSource);
            m_mainBgmSource = null;
            m_currentMainBgmName = string.Empty;
        }
        // Loads by bare name, without the file IO path that SetCueSheet adds for online sheets.
        AddCueSheet(cueSheetName, cueSheetName, cueSheetName);
        CriAtomExAcb bgmAcb = CriAtom.GetAcb(cueSheetName);
        // Requires the sheet to have loaded, since bgmAcb is used directly here.
        m_mainBgmCueInfoList = new List<CriAtomEx.CueInfo>(bgmAcb.GetCueInfoList());
        m_mainBgmSource = m_soundManagerObject.AddComponent<CriAtomSource>();
        m_mainBgmSource.cueSheet = cueSheetName;
    }

    //メインBGMリスト内に指定したキューが入っているか
    public static bool IsContainCueInMainBgmList(string cueName)
    {
        if (m_mainBgmCueInfoList == null)
        {
            return false;
        }

        foreach (CriAtomEx.CueInfo cueInfo in m_mainBgmCueInfoList)
        {
            if (cueInfo.name == cueName)
            {
                return true;
            }
        }
        return false;
    }

    //メインで使用するBGMの名前リストを取得
    public static List<string> GetMainBgmNameList()
    {
        List<string> bgmNameList = new List<string>();
        if (m_mainBgmCueInfoList != null)
        {
            foreach (CriAtomEx.CueInfo cueInfo in m_mainBgmCueInfoList)
            {
                bgmNameList.Add(cueInfo.name);
            }
        }
        return bgmNameList;
    }

    // 現在再生中のBGM名を取得
    public static string CurrentMainBgmName()
    {
        return m_currentMainBgmName;
    }

    //メインBGMの再生
    public static void PlayMainBgm(string cueName)
    {
        // Unknown cues are ignored, and a request for the current cue does nothing, so repeated
        // calls don't restart the track.
        if (!IsContainCueInMainBgmList(cueName))
        {
            return;
        }

        if (m_currentMainBgmName == cueName)
        {//すでに再生中だったら
            return;
        }

        // Stopping first keeps a single track on the main source.
        m_mainBgmSource.Stop();
        m_mainBgmSource.Play(cueName);
        m_currentMainBgmName = cueName;
    }

    public static void PlayMainBgm(string cueName,EventDelegate.Callback callback)
    {
        PlayMainBgm(cueName);
        // Stored after playing and replacing any earlier callback; Update calls it once when the
        // source leaves Playing and Prep.
        m_callbackFinishedBgm = callback;
    }

    //メインBGMの一時停止
    public static void PauseMainBgm(bool isPause)
    {
        m_mainBgmSource.Pause(isPause);
    }

    //メインBGMの停止
    public static void StopMainBgm()
    {
        m_mainBgmSource.Stop();
        m_currentMainBgmName = string.Empty;
        // With the callback cleared, a stop through this method never fires it.
        // StopMainBgmWithCallback leaves it set, so Update fires it on the next frame.
        m_callbackFinishedBgm = null;
    }

    //メインBGMの停止＆コールバックを無視する
    public static void StopMainBgmWithCallback()
    {
        m_mainBgmSource.Stop();
        m_currentMainBgmName = string.Empty;
    }

    /// <summary>
    /// One-shot: Update nulls it after calling it.
    /// </summary>
    static EventDelegate.Callback m_callbackFinishedBgm = null;

    public static bool SetCueSheet(string cueSheetName,bool errorCheck)
    {
        // Built-in sheets load by bare name. Other sheets are read from the file IO path unless
        // on-memory sound is on; for example, BGMOnline05 becomes FileIOPath/BGMOnline05, and
        // AddCueSheet then appends .acb.
        var uri = cueSheetName;

//ロードせずメモリに直接入場させるモードを実装したので、オンラインBGMの場合、パスを差し替えるだけでロード済み
        switch (cueSheetName)
        {
            case "BGM":
            case "SESystem":
            case "SEAction":
                break;
            default:
                //オンメモリサウンドのモードが無効ならフルパスのファイルを使用
                if(StorageData.saveData.m_appData.m_enableOnMemorySound == false){
                    uri = AppMainScript.FileIOPath + "/" + uri;
                }
                break;
        }

        // The AWB name stays the bare sheet name even when the ACB path points into the file IO
        // path.
        AddCueSheet(cueSheetName, uri, cueSheetName);
        CriAtomExAcb sheet = CriAtom.GetAcb(cueSheetName);
        // With errorCheck false a missing sheet only returns false; startup and AddOnMemoryAcb
        // pass false.
        if (sheet == null)
        {
            if( errorCheck )
            {
                CommonMessageDialogScript.Ref.OpenSystemErrorDialog(4, string.Empty);
                Debug.LogError("サウンドファイル" + cueSheetName + "のダウンロードに失敗しました。");
            }
            return false;
        }

        // Only the three built-in sheets get cue lists, and each BGM or SESystem registration adds
        // a new CriAtomSource to the manager object.
        switch (cueSheetName)
        {
            case "BGM":
                m_mainBgmCueInfoList = new List<CriAtomEx.CueInfo>(sheet.GetCueInfoList());
                m_mainBgmSource = m_soundManagerObject.AddComponent<CriAtomSource>();
                m_mainBgmSource.cueSheet = cueSheetName;
                break;
            case "SESystem":
                m_commonSeCueInfoList = new List<CriAtomEx.CueInfo>(sheet.GetCueInfoList());
                m_commonSeSource = m_soundManagerObject.AddComponent<CriAtomSource>();
                m_commonSeSource.cueSheet = cueSheetName;
                break;
            case "SEAction":
                m_actionSeCueInfoList = new List<CriAtomEx.CueInfo>(sheet.GetCueInfoList());
                break;
        }
        return true;
    }

    //汎用SEのリスト内に指定したキューが入っているか
    public static bool IsContainCueInCommonSeList(string cueName)
    {
        foreach (CriAtomEx.CueInfo cueInfo in m_commonSeCueInfoList)
        {
            if (cueInfo.name == cueName)
            {
                return true;
            }
        }
        return false;
    }

    //汎用SEの再生
    public static void PlayCommonSe(string cueName)
    {
        if (!IsContainCueInCommonSeList(cueName))
        {
            return;
        }
        // The returned playback is kept for PushPlayingCommonSe; a skipped cue leaves the previous
        // handle in place.
        m_playBackNow = m_commonSeSource.Play(cueName);
    }

    //再生中のキューを押し出す
    public static void PushPlayingCommonSe()
    {
        // Captures the latest common SE, so later PlayCommonSe calls, which overwrite
        // m_playBackNow, don't change what StopPushedCommonSe stops.
        m_playBackPush = m_playBackNow;
    }

    //押し出したSE停止
    public static void StopPushedCommonSe()
    {
        //現在の再生ステータスを取得
        CriAtomExPlayback.Status status = m_playBackPush.GetStatus();
        // A pushed SE that has already ended or never started is left alone.
        if (status != CriAtomExPlayback.Status.Playing)
        {
            return;
        }

        m_playBackPush.Stop();
    }

    //汎用SEの一停止
    public static void PauseCommonSe(bool isPause)
    {
        m_commonSeSource.Pause(isPause);
    }

    //汎用SEの停止
    public static void StopCommonSe()
    {
        m_commonSeSource.Stop();
    }

    //汎用SEの名前リストを取得
    public static List<string> GetCommonSeNameList()
    {
        List<string> soundNameList = new List<string>();
        if (m_commonSeCueInfoList != null)
        {
            foreach (CriAtomEx.CueInfo cueInfo in m_commonSeCueInfoList)
            {
                soundNameList.Add(cueInfo.name);
            }
        }
        return soundNameList;
    }

    //---------------------------------
    // アクションSE機能
    //---------------------------------
    //使用するアクションSEキューシートの登録
    public static void SetActionSeCueSheet(string cueSheetName)
    {
        // Loads by bare name; unlike SetCueSheet, this leaves the action SE cue list unchanged.
        AddCueSheet(cueSheetName, cueSheetName, cueSheetName);
        CriAtomExAcb actionSeAcb = CriAtom.GetAcb(cueSheetName);

    }

    //アクションSE用のCriAtomSourceを指定のオブジェクトにアタッチして返す
    public static CriAtomSource AddComponentActionSeSource(GameObject addObject, string cueSheetName)
    {
        // Returns null when the sheet isn't registered, so callers must check before playing.
        if (CriAtom.GetCueSheet(cueSheetName) == null)
        {
            return null;
        }

        // The volume is copied once at attach time; a later SetSeVolume changes only category
        // volumes, not this source's own value.
        CriAtomSource attachedComponent = addObject.AddComponent<CriAtomSource>();
        attachedComponent.cueSheet = cueSheetName;
        //アタッチ時点のSEボリュームをセットしておく
        attachedComponent.volume = m_currentSeVolume;

        return attachedComponent;
    }

    //アクションSEの名前リストを取得
    public static List<string> GetSEActionNameList()
    {
        List<string> soundNameList = new List<string>();
        if (m_actionSeCueInfoList != null)
        {
            foreach (CriAtomEx.CueInfo cueInfo in m_actionSeCueInfoList)
            {
                soundNameList.Add(cueInfo.name);
            }
        }
        return soundNameList;
    }

    //---------------------------------------
    // アクションボイス機能
    //---------------------------------------
    //再生時に毎回使用するキューシートの登録
    public static void SetActionVoiceCueSheet(string cueSheetName)
    {
        // Picks the path the same way SetCueSheet does for non-built-in sheets: the file IO path
        // unless on-memory sound is on.
        string uri = cueSheetName;

        //オンメモリサウンドのモードが無効ならフルパスのファイルを使用
        if(StorageData.saveData.m_appData.m_enableOnMemorySound == false){
            uri = AppMainScript.FileIOPath + "/" + cueSheetName;
        }

        AddCueSheet(cueSheetName, uri, cueSheetName);
    }

    //アクションボイスの再生(再生毎にキューシートの登録が必要です)
    public static void PlayActionVoice(GameObject obj, string cueSheetName, string cueName)
    {
        //キューシートの存在確認
        CriAtomExAcb cueSheetAcb = CriAtom.GetAcb(cueSheetName);
        if (cueSheetAcb == null)
        {
            return;
        }

        // The sheet and SE volume are set again on every play, because the same source may be
        // reused with another voice sheet.
        CriAtomSource criAtomSource = UtilityScript.GetAddComponent<CriAtomSource>(obj);
        if (criAtomSource != null)
        {
            criAtomSource.cueSheet = cueSheetName;
            //ゲームのSEボリュームを設定
            criAtomSource.volume = m_currentSeVolume;
            criAtomSource.Play(cueName);
        }
    }

    //-----------------------------------
    // 音量設定
    //-----------------------------------
    //BGMの音量を設定
    public static void SetBgmVolume(float volume)
    {
        //設定音量は保存しておく
        m_currentMainBgmVolume = volume;

        // Before the main BGM source exists, the value is only stored. Both BGM categories share
        // one volume.
        if (m_mainBgmSource != null)
        {
            CriAtom.SetCategoryVolume("SystemBGM", m_currentMainBgmVolume);
            CriAtom.SetCategoryVolume("MissionBGM", m_currentMainBgmVolume);
        }
    }
    //SEの音量を設定
    public static void SetSeVolume(float volume)
    {
        //設定音量は保存しておく
        m_currentSeVolume = volume;

        // Before the common SE source exists, the value is only stored; the Action and SystemSE
        // categories share it.
        if (m_commonSeSource != null)
        {
            CriAtom.SetCategoryVolume("Action", m_currentSeVolume);
            CriAtom.SetCategoryVolume("SystemSE", m_currentSeVolume);
        }
    }
}
