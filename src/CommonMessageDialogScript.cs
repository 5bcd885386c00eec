/*
 * Runs one scene-wide modal message dialog. Callers fill a DialogSetting with text, font size,
 * buttons with colors and callbacks, and an optional unit to show as an icon, then pass it to
 * OpenDialog(DialogSetting), where the other Open* helpers also end. Opening resets the previous
 * layout through InitDialog, fills the label, builds buttons from a prefab, grows the background
 * for long messages and scales the panel in with the TweenScale. Each button closes the dialog
 * before running its callback, so a callback can open the next dialog at once. m_isOpenDialog is
 * the shared gate: no Open* method shows anything while it is set, and only CloseDialog clears it.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Serialization;
//using Debug = UnityEngine.Debug;

public partial class CommonMessageDialogScript : MonoBehaviour
{
    /// <summary>
    /// Background height used when the message fits; InitDialog restores every background sprite to
    /// it before each open.
    /// </summary>
    private const int m_BgSpriteHeightDefault = 448;

    /// <summary>
    /// Line count at which ResizeHeight is applied: a message of 5 lines calls ResizeHeight(0), and
    /// one of 7 lines at font size 36 adds 72.
    /// </summary>
    private const int m_MessageLinesDefaultMax = 5;

    [SerializeField]
    public UILabel m_messageLabel = null;

    /// <summary>
    /// CreateButton instantiates this once per button and reads a UIButton, a child UILabel and a
    /// child UISprite from each copy.
    /// </summary>
    [SerializeField]
    public GameObject m_buttonPrefab = null;

    [SerializeField]
    public Transform m_maskObject = null;

    [SerializeField]
    public UISprite[] m_bgSprite = null;

    /// <summary>
    /// Hidden by InitDialog on each open and shown again only when the setting names a saved unit
    /// or a master id.
    /// </summary>
    [SerializeField]
    public UnitIconListItem m_unitIcon = null;

    /// <summary>
    /// Set by the first instance to run Awake; later instances destroy themselves, so Ref returns
    /// the first.
    /// </summary>
    private static CommonMessageDialogScript m_instance = null;

    /// <summary>
    /// Checked by every Open* method; set at the end of OpenDialog(DialogSetting) and cleared only
    /// in CloseDialog.
    /// </summary>
    private bool m_isOpenDialog = false;

    /// <summary>
    /// When false, CloseDialog returns without doing anything; CreateButton sets it back to true
    /// for each button it creates.
    /// </summary>
    private bool m_enableCloseDialog = true;

    /// <summary>
    /// Taken from this GameObject in Awake; the same tween drives both the opening and the closing
    /// animation.
    /// </summary>
    private TweenScale m_tweenScale = null;

    /// <summary>
    /// Button objects of the current dialog, or null when it has none; ResizeHeight uses null to
    /// choose the shorter no-button layout.
    /// </summary>
    private GameObject[] m_dialgButtons = null;

    private SceneNo m_gotoSceneNo;

    /// <summary>
    /// True from each open or close until the scale tween reports it has finished through
    /// TweenScaleFinish.
    /// </summary>
    private bool m_tweenScaleActive = false;

    public partial class DialogSetting
    {
        /// <summary>
        /// Font size applied to the message label; 36 unless the two-argument SetMessage overrides
        /// it.
        /// </summary>
        private int m_fontSize = 36;

        /// <summary>
        /// Holds text that has already been passed through LanguageManager.getText by SetMessage.
        /// </summary>
        private string m_message = null;

        /// <summary>
        /// 0 means no buttons, and CreateButton then leaves m_dialgButtons null.
        /// </summary>
        private int m_buttonNum = 0;

        private string[] m_buttonMessage = null;

        private ButtonColor[] m_buttonColor = null;

        /// <summary>
        /// May be null as a whole or per entry; CreateButton then gives that button a handler that
        /// only closes the dialog.
        /// </summary>
        private EventDelegate.Callback[] m_buttonCB = null;

        /// <summary>
        /// Index of the button that gets the BackKey component; -1 lets CreateButton pick the last
        /// button.
        /// </summary>
        private int m_backKeyNo = -1;

        /// <summary>
        /// When non-empty, OpenDialog looks this id up in StorageData and shows that unit's icon;
        /// it is checked before m_unitMstId.
        /// </summary>
        public string m_saveUnitId = string.Empty;

        /// <summary>
        /// Master id whose thumbnail is shown when m_saveUnitId is empty; 0 means no icon.
        /// </summary>
        public int m_unitMstId = 0;

        /// <summary>
        /// Blue buttons get the cancel sprite and sound; any other color gets the decide sprite, a
        /// tinted label and the decide sound.
        /// </summary>
        public enum ButtonColor
        {
            Blue,
            Red, Green
        }

        /// <summary>
        /// Each call replaces the message with LanguageManager.getText of the given text, so text
        /// that is set again is looked up again.
        /// </summary>
        public void SetMessage(string message)
        {
            m_message = LanguageManager.getText(message);
        }

        public void SetMessage(string message, int font_size)
        {
            SetMessage(message);
            m_fontSize = font_size;
        }

        /// <summary>
        /// Configures exactly one button; a null callback leaves the callback array null, which
        /// CreateButton treats as a close-only button.
        /// </summary>
        public void SetButton(string message, ButtonColor color, EventDelegate.Callback cb)
        {
            m_buttonNum = 1;
            m_buttonMessage = new string[1];
            m_buttonMessage[0] = message;
            m_buttonColor = new ButtonColor[1];
            m_buttonColor[0] = color;
            if (cb != null)
            {
                m_buttonCB = new EventDelegate.Callback[1];
                m_buttonCB[0] = cb;
            }
            else
            {
                m_buttonCB = null;
            }
        }

        /// <summary>
        /// A count of 0 takes the clearing branch of SetButton, so the dialog opens with no
        /// buttons.
        /// </summary>
        public void SetButtonOff()
        {
            SetButton(0, null, null, null);
        }

        /// <summary>
        /// Copies each array element by element into a new array, so the caller can reuse its own
        /// arrays afterwards.
        /// </summary>
        public void SetButton(int num, string[] message, ButtonColor[] color, EventDelegate.Callback[] cb)
        {
            m_buttonNum = num;
            // A count of 0 or less clears all button data and returns before any array is read, so
            // null arrays are accepted here.
            if (m_buttonNum <= 0)
            {
                m_buttonNum = 0;
                m_buttonMessage = null;
                m_buttonColor = null;
                m_buttonCB = null;
                return;
            }

            if (num <= 0 || cb == null || cb.Length != num)
            {
                return;
            }

            m_buttonMessage = new string[message.Length];
            for (int i = 0; i < message.Length; ++i)
            {
                m_buttonMessage[i] = message[i];
            }

            m_buttonColor = new ButtonColor[color.Length];
            for (int i = 0; i < color.Length; ++i)
            {
                m_buttonColor[i] = color[i];
            }

            m_buttonCB = new EventDelegate.Callback[cb.Length];
            for (int i = 0; i < cb.Length; ++i)
            {
                m_buttonCB[i] = cb[i];
            }
        }

        /// <summary>
        /// Same element copy as the four-argument overload plus the back key index; when the checks
        /// below fail, every field keeps its earlier value.
        /// </summary>
        public void SetButton(int num, int back_key_no, string[] message, ButtonColor[] color, EventDelegate.Callback[] cb)
        {
            if (num <= 0 || cb == null || cb.Length != num)
            {
                return;
            }

            m_buttonNum = num;
            m_backKeyNo = back_key_no;
            m_buttonMessage = new string[message.Length];
            for (int i = 0; i < message.Length; ++i)
            {
                m_buttonMessage[i] = message[i];
            }

            m_buttonColor = new ButtonColor[color.Length];
            for (int i = 0; i < color.Length; ++i)
            {
                m_buttonColor[i] = color[i];
            }

            m_buttonCB = new EventDelegate.Callback[cb.Length];
            for (int i = 0; i < cb.Length; ++i)
            {
                m_buttonCB[i] = cb[i];
            }
        }

        public string Message
        {
            get { return m_message; }
        }

        public int FontSize
        {
            get { return m_fontSize; }
        }

        public int ButtonNum
        {
            get { return m_buttonNum; }
        }

        public int BackKeyNo
        {
            get { return m_backKeyNo; }
        }

        public string[] ButtonMessages
        {
            get { return m_buttonMessage; }
        }

        public ButtonColor[] ButtonColors
        {
            get { return m_buttonColor; }
        }

        public EventDelegate.Callback[] ButtonCBs
        {
            get { return m_buttonCB; }
        }
    }

    /// <summary>
    /// Set in Awake; null until an instance has woken.
    /// </summary>
    public static CommonMessageDialogScript Ref
    {
        get { return m_instance; }
    }

    // Use this for initialization
    private void Awake()
    {
        // A second instance logs an error and destroys its own GameObject, leaving the first as
        // Ref.
        if (m_instance != null)
        {
            Debug.LogError("シングルトンを多重に生成しました!");
            Destroy(gameObject);
            return;
        }

        m_instance = this;
        m_tweenScale = GetComponent<TweenScale>();
        // Clears m_tweenScaleActive each time the open or close scale tween finishes.
        EventDelegate.Set(m_tweenScale.onFinished, TweenScaleFinish);
    }

    /// <summary>
    /// Returns a leading newline plus the localized error-code line, for appending under a message.
    /// </summary>
    private string ErrorCodeInfo(int error_code)
    {
        return "\n" + LanguageManager.Format("（エラーコード：{0}）", error_code);
    }

    /// <summary>
    /// 表示メッセージ指定
    /// </summary>
    public void OpenDialog(string message, int font_size, string buttonString, bool redButton, EventDelegate.Callback buttonCallback)
    {
        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        redButton = true;
        DialogSetting setting = new DialogSetting();
        setting.SetMessage(message, font_size);
        setting.SetButton(buttonString, redButton ? DialogSetting.ButtonColor.Red : DialogSetting.ButtonColor.Blue, buttonCallback);
        OpenDialog(setting);
    }

    /// <summary>
    /// Called after CreateButton, so m_dialgButtons already holds the new dialog's buttons or null.
    /// </summary>
    private void ResizeHeight(int adjust_bg_height)
    {
        int _pos_add = 0;
        if (m_dialgButtons == null)
        {
            // Without buttons the background is drawn 70 units shorter; this only happens for
            // messages at or over the line limit, since shorter ones keep InitDialog's default
            // height.
            _pos_add = -70;
        }

        foreach (UISprite bg in m_bgSprite)
        {
            // Example: adjust 72 gives 448 + 72 = 520 with buttons and 448 + 72 - 70 = 450
            // without.
            bg.height = m_BgSpriteHeightDefault + adjust_bg_height + _pos_add;
        }

        if (m_dialgButtons != null)
        {
            for (int i = 0; i < (int)m_dialgButtons.Length; ++i)
            {
                // Each button moves down by half the added height, so adjust 72 takes a button
                // from y -78 to y -114.
                m_dialgButtons[i].transform.localPosition = (Vector3.zero + m_dialgButtons[i].transform.localPosition +
                                                             Vector3.down * adjust_bg_height * 0.5f);
            }
        }
    }

    /// <summary>
    /// 表示メッセージ指定
    /// </summary>
    public void OpenDialog(string message, string buttonString, bool redButton, EventDelegate.Callback buttonCallback = null)
    {
        // Uses the default font size of 36.
        OpenDialog(message, 36, buttonString, redButton, buttonCallback);
    }

    /// <summary>
    /// ユニットアイコン付きのダイアログ
    /// </summary>
    public void OpenDialogWithUnitIcon(string message, string id, EventDelegate.Callback button1Callback,
        EventDelegate.Callback button2Callback = null, string button1String = "OK", string button2String = "CANCEL")
    {
        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        DialogSetting setting = new DialogSetting();
        setting.SetMessage(message);
        // The two-button form makes the first button Red and the second Blue; with the default
        // back key index the second button gets the BackKey.
        if (button2Callback == null)
        {
            setting.SetButton(button1String, DialogSetting.ButtonColor.Red, button1Callback);
        }
        else
        {
            setting.SetButton(2,
                new string[] { button1String, button2String },
                new DialogSetting.ButtonColor[] { DialogSetting.ButtonColor.Red, DialogSetting.ButtonColor.Blue },
                new EventDelegate.Callback[] { button1Callback, button2Callback });
        }

        // Only the id is stored here; OpenDialog does the StorageData lookup and, if nothing is
        // found, shows neither the icon nor its spacing.
        setting.m_saveUnitId = id;
        OpenDialog(setting);
    }

    /// <summary>
    /// ユニットアイコン付きのダイアログ
    /// </summary>
    public void OpenDialogWithUnitIcon(string message, int mstId, EventDelegate.Callback button1Callback,
        EventDelegate.Callback button2Callback = null, string button1String = "OK", string button2String = "CANCEL")
    {
        // Same as the saved-unit overload, but shows the thumbnail for a master id without level,
        // lock or limit-break details.
        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        DialogSetting setting = new DialogSetting();
        setting.SetMessage(message);
        if (button2Callback == null)
        {
            setting.SetButton(button1String, DialogSetting.ButtonColor.Red, button1Callback);
        }
        else
        {
            setting.SetButton(2,
                new string[] { button1String, button2String },
                new DialogSetting.ButtonColor[] { DialogSetting.ButtonColor.Red, DialogSetting.ButtonColor.Blue },
                new EventDelegate.Callback[] { button1Callback, button2Callback });
        }

        setting.m_unitMstId = mstId;
        OpenDialog(setting);
    }

    /// <summary>
    /// The other Open* methods end here; the call is ignored while a dialog is open or when setting
    /// is null.
    /// </summary>
    public void OpenDialog(DialogSetting setting)
    {
        if (m_isOpenDialog)
        {
            return;
        }

        if (setting == null)
        {
            return;
        }

        if (m_isOpenDialog)
        {
            return;
        }

        // Destroys the previous buttons, hides the icon and restores the default background height
        // before the new layout is built.
        InitDialog();
        string _adjustMessage = string.Empty;

        // The unit icon is shown for a saved unit that StorageData can find, or otherwise for a
        // master id set in m_unitMstId.
        if (!string.IsNullOrEmpty(setting.m_saveUnitId))
        {
            var _unitData = StorageData.GetSaveDataMsm(setting.m_saveUnitId);
            if (_unitData != null)
            {
                if(!m_unitIcon.gameObject.activeSelf)
                m_unitIcon.gameObject.SetActive(true);

                // A lock_flag of 1 marks the icon locked for SetIcon, while SetLock below treats
                // any non-zero value as locked.
                bool is_lock = false;
                if (_unitData.lock_flag == 1) {
                    is_lock = true;
                }
                m_unitIcon.SetIcon(null, false, true, is_lock, CustomPartsCommon.isCustomPertsEquipment(_unitData));
                m_unitIcon.HideInfo();
                var _masterData = StorageData.GetMsMaster(_unitData.ms_mst_id);

                //LBサークル表示数指定
                m_unitIcon.SetLimitBreakNum(StorageData.GetLevelBreakNum(_masterData, _unitData));

                m_unitIcon.SetLock((_unitData.lock_flag == 0) ? false : true);

                m_unitIcon.SetInfo(new string[] { "Lv." + _unitData.level }, false, false);

                m_unitIcon.LoadThumbnail(_unitData.ms_mst_id, UnitIconListItem.IconType.Unit);
                m_unitIcon.uniqID = 1;
                // Empty handlers replace any tap and long-press callbacks left on the shared icon
                // from earlier use.
                m_unitIcon.itemSelectCB = param => { };
                m_unitIcon.LongPressCB = param => { };
                m_unitIcon.ButtonSuspend(true, false);
                // Three blank lines are put before the message so the text starts below the icon;
                // they also count toward the line limit below.
                _adjustMessage = " \n \n \n";
            }
        }
        else if (setting.m_unitMstId != 0)
        {
            if(!m_unitIcon.gameObject.activeSelf)
            m_unitIcon.gameObject.SetActive(true);

            m_unitIcon.SetIcon(null, false, true, false, false);
            m_unitIcon.HideInfo();
            m_unitIcon.SetLock(false);
            m_unitIcon.LoadThumbnail(setting.m_unitMstId, UnitIconListItem.IconType.Unit);
            m_unitIcon.uniqID = 1;
            m_unitIcon.itemSelectCB = param => { };
            m_unitIcon.LongPressCB = param => { };
            m_unitIcon.ButtonSuspend(true, false);
            _adjustMessage = " \n \n \n";
        }

        // The combined text goes through SetMessage, and so through LanguageManager.getText, once
        // more.
        setting.SetMessage(_adjustMessage + setting.Message);

        m_messageLabel.text = setting.Message;
        m_messageLabel.fontSize = setting.FontSize;
        // Buttons must exist before ResizeHeight, which moves them and checks whether there are
        // any.
        CreateButton(setting);

        // Default icon Y; for long messages with an icon it grows by 11.45 for each line beyond
        // four.
        float _unitIconY = 145.6f;
        string[] _messageLines = setting.Message.Split('\n');
        if(_messageLines.Length >= m_MessageLinesDefaultMax)
        {
            // Example: the prefix plus a three-line message splits into 6 lines, so at font 36
            // ResizeHeight gets (6 - 5) * 36 = 36 and the icon moves to 145.6 + (6 - 4) * 11.45 =
            // 168.5.
            ResizeHeight((_messageLines.Length - m_MessageLinesDefaultMax) * setting.FontSize);
            if(!string.IsNullOrEmpty(_adjustMessage))
            {
                _unitIconY += (_messageLines.Length - (m_MessageLinesDefaultMax - 1)) * 11.45f;
            }
        }

        m_unitIcon.transform.localPosition = new Vector3(0, _unitIconY, 0);

        // Scales in from zero on X and Y; TweenScaleFinish clears m_tweenScaleActive when it ends.
        m_tweenScale.from = new Vector3(0, 0, 1);
        m_tweenScale.to = new Vector3(1, 1, 1);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
        m_tweenScaleActive = true;
        m_maskObject.localScale = Vector3.one;
        // Set only after every check has passed, so a rejected call leaves the gate unchanged.
        m_isOpenDialog = true;
        CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
        UIWebViewScript.CloseWebView();
    }

    /// <summary>
    /// Looks up the error record and opens it with an OK button that either sends the back key or
    /// switches to the record's scene; an unknown code shows nothing.
    /// </summary>
    public void OpenDialog(int error_code)
    {
        ErrorMessage errorData = SearchErrorMessage(error_code);
        if (errorData == null)
        {
            return;
        }

        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();

        if(errorData.m_scene == (int)ErrorMessage.GoToScene.BackKey)//戻る実行
        {
            OpenDialog(error_code, () =>
            {
				BackKey.PushBackKey();
            });
        }
        else//遷移
        {
            OpenDialog(error_code, () =>
            {
                ScreenSwitch.GotoScene(ErrorMessage.GetGotoSceneNo(errorData.m_scene));
            });
        }
    }

    /// <summary>
    /// The message is the record's localized text plus a code line, and the error sound plays here
    /// before OpenDialog(setting) runs.
    /// </summary>
    public void OpenDialog(int error_code, EventDelegate.Callback buttonCallback)
    {
        ErrorMessage errorData = SearchErrorMessage(error_code);
        if (errorData == null)
        {
            return;
        }

        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        DialogSetting setting = new DialogSetting();
        string _errorCodeMessage = String.Format("\n（エラーコード：{0}）", error_code);
        setting.SetMessage(LanguageManager.getText(errorData.m_message) + _errorCodeMessage);
        setting.SetButton("OK", DialogSetting.ButtonColor.Red, buttonCallback);
        CriSoundManager.PlayCommonSe("SE_SYS_ERROR");
        OpenDialog(setting);
    }

    /// <summary>
    /// Returns false without showing anything when a dialog is already open or the record's
    /// m_isUseSystem is 0; otherwise it opens a dialog and returns true.
    /// </summary>
    public bool OpenSystemErrorDialog(int error_code, string addDebugErrorMsg = "")
    {
        if (m_isOpenDialog)
        {
            return false;
        }

        InitDialog();
        ErrorMessage errorData = SearchErrorMessage(error_code);
        if (errorData == null)
        {
            // エラーコードがCSVからから見つからなかった
            DialogSetting dialoSetting = new DialogSetting();
            // An unknown code gets a generic message whose OK reboots the application; this path
            // skips SceneManager.Clear.
            dialoSetting.SetMessage(LanguageManager.getText("予期せぬエラーが発生しました\nタイトル画面に戻ります") +
                                    ErrorCodeInfo(error_code));
            dialoSetting.SetButton("OK", DialogSetting.ButtonColor.Red, () => { SceneManager.Ref.RebootApplication(false); });
            CriSoundManager.PlayCommonSe("SE_SYS_ERROR");
            OpenDialog(dialoSetting);
        }
        else
        {
            if (errorData.m_isUseSystem == 0)
            {
                return false;
            }

            // Reached only for records this dialog handles; SceneManager.Clear runs before the
            // dialog is built.
            SceneManager.Clear();

            DialogSetting dialogSetting = new DialogSetting();
            // エラーコードは見つかったので、下のシチュエーションによって表示を分岐する
            string _message = String.Empty;
            _message = LanguageManager.getText(errorData.m_message) + ErrorCodeInfo(error_code);
            dialogSetting.SetMessage(_message);
            // m_scene picks what the OK button does after the dialog has closed.
            switch ((ErrorMessage.GoToScene)errorData.m_scene)
            {
                //現在の画面に維持する
                case ErrorMessage.GoToScene.Stay:
                {
                    dialogSetting.SetButton("OK", DialogSetting.ButtonColor.Red, () =>
                    {
                        //スクリーンスイッチングで画面が閉じている状態ならば再表示する
                        if (ScreenSwitchingDirecting.Ref && ScreenSwitchingDirecting.Ref.IsActive)
                        {
                            ScreenSwitchingDirecting.Ref.ScreenDisplay();
                        }
                    });
                    break;
                }

                //戻る処理をする
                case ErrorMessage.GoToScene.BackKey:
                {
                    dialogSetting.SetButton("OK", DialogSetting.ButtonColor.Red, () =>
                    {
                        //スクリーンスイッチングで画面が閉じている状態ならば再表示する
                        if (ScreenSwitchingDirecting.Ref && ScreenSwitchingDirecting.Ref.IsActive)
                        {
                            ScreenSwitchingDirecting.Ref.ScreenDisplay();
                        }
                        BackKey.PushBackKey();
                    });
                    break;
                }

                case ErrorMessage.GoToScene.Maintenance:
                {
                    // No button is set in this case, so the dialog opens with none after
                    // Title.MaintenanceInfo has run.
                    Title.MaintenanceInfo();
                    break;
                }

                case ErrorMessage.GoToScene.LoadUserDataAndGoHome:
                {
                    // Save data are reloaded first, and the scene switch happens only in the
                    // reload callback.
                    dialogSetting.SetButton("OK", DialogSetting.ButtonColor.Red, delegate ()
                    {
                        //ユーザー・セーブデータ再読み込み
                        GssSiteServer.LoadSaveData(new EventDelegate.Callback(() =>
                        {
                            ScreenSwitch.GotoScene(ErrorMessage.GetGotoSceneNo(errorData.m_scene));
                        }));
                    });
                    break;
                }

                case ErrorMessage.GoToScene.QuestSelectAndLoadQuestData:
                {
                    dialogSetting.SetButton("OK", DialogSetting.ButtonColor.Red, delegate ()
                    {
                        GssSiteServer.LoadSaveData(new EventDelegate.Callback(() =>
                        {
                            // Forces the mission state to reload after the save data arrive and
                            // before the scene switch.
                            StorageData.SetLoadMissionStateForce();
                            ScreenSwitch.GotoScene(ErrorMessage.GetGotoSceneNo(errorData.m_scene));
                        }));
                    });
                    break;
                }

                //それ以外
                default:
                {
                    dialogSetting.SetButton("OK", DialogSetting.ButtonColor.Red, () =>
                    {
                        ScreenSwitch.GotoScene(ErrorMessage.GetGotoSceneNo(errorData.m_scene));
                    });
                    break;
                }
            }

            CriSoundManager.PlayCommonSe("SE_SYS_ERROR");
            OpenDialog(dialogSetting);
        }

        return true;
    }

    /// <summary>
    /// OK runs ok_btn_cb; CANCEL asks whether to return to the title, and cancelling that prompt
    /// reopens this timeout dialog, so the player loops until OK or a reboot.
    /// </summary>
    public void OpenTimeOutDialog(EventDelegate.Callback ok_btn_cb)
    {
        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        DialogSetting setting = new DialogSetting();
        setting.SetMessage(
            LanguageManager.Format("通信がタイムアウトしました\n再度通信を行いますか？\n（電波状況の良い場所で再試行してください）"));

        string[] message_array = { "OK", "CANCEL" };
        DialogSetting.ButtonColor[] color_array =
        {
            DialogSetting.ButtonColor.Red,
            DialogSetting.ButtonColor.Blue
        };

        EventDelegate.Callback[] cb_array =
        {
            () => { ok_btn_cb(); },
            delegate ()
            {
                // Runs after CloseDialog has cleared the gate, so the nested dialog is allowed to
                // open.
                OpenTitleBackDialog(() => { OpenTimeOutDialog(ok_btn_cb); });
            }
        };

        setting.SetButton(2, message_array, color_array, cb_array);
        OpenDialog(setting);
    }

    /// <summary>
    /// Same as the other overload with the error code appended and the error sound; cancelling the
    /// title prompt reopens the overload without the code.
    /// </summary>
    public void OpenTimeOutDialog(int error_code, EventDelegate.Callback ok_btn_cb)
    {
        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        DialogSetting setting = new DialogSetting();
        string message = LanguageManager.Format("通信がタイムアウトしました\n再度通信を行いますか？\n（電波状況の良い場所で再試行してください）") +
                         ErrorCodeInfo(error_code);
        setting.SetMessage(message);
        

        string[] message_array = { "OK", "CANCEL" };
        DialogSetting.ButtonColor[] color_array =
        {
            DialogSetting.ButtonColor.Red,
            DialogSetting.ButtonColor.Blue
        };

        EventDelegate.Callback[] cb_array =
        {
            () => { ok_btn_cb(); },
            delegate ()
            {
                OpenTitleBackDialog(() => { OpenTimeOutDialog(ok_btn_cb); });
            }
        };

        setting.SetButton(2, message_array, color_array, cb_array);
        CriSoundManager.PlayCommonSe("SE_SYS_ERROR");
        OpenDialog(setting);
    }
    /// <summary>
    /// On the title scene the application reboots at once without asking; elsewhere OK reboots and
    /// CANCEL runs cancel_btn_cb.
    /// </summary>
    public void OpenTitleBackDialog(EventDelegate.Callback cancel_btn_cb)
    {
        if(SceneNo.Title == SceneManager.currentSceneNo)
        {
            SceneManager.Ref.RebootApplication(false);
            return;
        }

        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        DialogSetting setting = new DialogSetting();
        setting.SetMessage("タイトル画面へ戻りますか？");

        string[] message_array = { "OK", "CANCEL" };
        DialogSetting.ButtonColor[] color_array =
        {
            DialogSetting.ButtonColor.Red,
            DialogSetting.ButtonColor.Blue
        };

        EventDelegate.Callback[] cb_array =
        {
            () =>
            {
                SceneManager.Ref.RebootApplication(false);
            },
            () => { cancel_btn_cb(); }
        };

        setting.SetButton(2, message_array, color_array, cb_array);
        OpenDialog(setting);
    }

    /// <summary>
    /// Single OK button; a null ok_btn_cb gives a button that only closes the dialog.
    /// </summary>
    public void OpenFailureConnectDialog(int error_code, EventDelegate.Callback ok_btn_cb)
    {
        if (m_isOpenDialog)
        {
            return;
        }

        InitDialog();
        DialogSetting setting = new DialogSetting();
        string message = "通信エラーが発生しました\n（エラーコード：" + error_code.ToString() + "）";
        setting.SetMessage(message);
        setting.SetButton("OK", DialogSetting.ButtonColor.Red, ok_btn_cb);
        CriSoundManager.PlayCommonSe("SE_SYS_ERROR");
        OpenDialog(setting);
    }

    /// <summary>
    /// 閉じる処理を有効にするかを切り替えます
    /// ここで閉じる処理を無効にした場合は自分でBackモードを終了する処理を記載する必要がある
    /// </summary>
    /// <param name="onOff">閉じる処理の有効化・無効化</param>
    public void SetEnableCloseDialog(bool onOff)
    {
        // CreateButton resets this to true, so a false value set before opening is lost and must
        // be set after the dialog opens.
        m_enableCloseDialog = onOff;
    }

    /// <summary>
    /// Button clicks call this before their own callback; when closing is disabled it returns at
    /// once, leaving the dialog and m_isOpenDialog as they were, while the clicked callback still
    /// runs.
    /// </summary>
    public void CloseDialog()
    {
        if (!m_enableCloseDialog)
        {
            return;
        }

        // Only the first BackKey found under the dialog is removed from the back-key list;
        // CreateButton adds one to the back-key button.
        BackKey key = GetComponentInChildren<BackKey>();
        if (key != null)
        {
            key.BackKeyListDEL();
        }

        if (m_dialgButtons != null)
        {
            for (int i = 0; i < m_dialgButtons.Length; ++i)
            {
                if (m_dialgButtons[i] != null)
                {
                    UIButton _btn = m_dialgButtons[i].GetComponent<UIButton>();
                    // Buttons are disabled rather than destroyed so the shrinking panel takes no
                    // further clicks; InitDialog destroys them on the next open.
                    _btn.enabled = false;
                }
            }
        }

        m_tweenScale.from = new Vector3(1, 1, 1);
        m_tweenScale.to = new Vector3(0, 0, 1);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
        m_tweenScaleActive = true;
        m_maskObject.localScale = Vector3.zero;
        m_isOpenDialog = false;
    }

    public bool isOpened
    {
        get { return m_isOpenDialog; }
    }

    /// <summary>
    /// Unity applies Destroy at the end of the frame, and m_dialgButtons is not cleared here;
    /// CreateButton replaces it afterwards.
    /// </summary>
    private void InitDialog()
    {
        foreach (var spr in m_bgSprite)
        {
            spr.height = m_BgSpriteHeightDefault;
        }

        if (m_dialgButtons != null)
        {
            for (int i = 0; i < m_dialgButtons.Length; ++i)
            {
                Destroy(m_dialgButtons[i]);
            }
        }

        if (m_unitIcon.gameObject.activeSelf)
        {
            m_unitIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Buttons are spaced 240 apart and centered on x 0 at y -78: two buttons sit at 120 and -120,
    /// three at 240, 0 and -240.
    /// </summary>
    private void CreateButton(DialogSetting setting)
    {
        if (setting.ButtonNum <= 0)
        {
            m_dialgButtons = null;
            return;
        }

        m_dialgButtons = new GameObject[setting.ButtonNum];
        float startPosX = (120 * (setting.ButtonNum - 1));
        for (int i = 0; i < setting.ButtonNum; ++i)
        {
            m_dialgButtons[i] = Instantiate(m_buttonPrefab) as GameObject;
            m_dialgButtons[i].layer = gameObject.layer;
            m_dialgButtons[i].transform.parent = this.transform;
            m_dialgButtons[i].transform.localPosition = new Vector3(startPosX - 240 * i, -78, 0);
            m_dialgButtons[i].transform.localRotation = Quaternion.identity;
            m_dialgButtons[i].transform.localScale = Vector3.one;

            //ボタンメッセージ
            UILabel label = m_dialgButtons[i].GetComponentInChildren<UILabel>();
            label.text = setting.ButtonMessages[i];

            //ボタンカラー.
            UISprite sprite = m_dialgButtons[i].GetComponentInChildren<UISprite>();
            if (setting.ButtonColors[i] == DialogSetting.ButtonColor.Blue)
            {
                sprite.spriteName = "ui_multi_btn10";
                UIPlayCriSound sound = m_dialgButtons[i].transform.GetComponent<UIPlayCriSound>();
                if (sound != null)
                {
                    sound.m_se = UIPlayCriSound.SE.SYS_Cancel;
                }
            }
            else
            {
                sprite.spriteName = "ui_multi_btn11";
                sprite.GetComponentInChildren<UILabel>().color = new Color(0.9921875f, 0.828125f, 1.0f, 1.0f);
                UIPlayCriSound sound = m_dialgButtons[i].transform.GetComponent<UIPlayCriSound>();
                if (sound != null)
                {
                    sound.m_se = UIPlayCriSound.SE.SYS_Decide_1;
                }
            }
            UIButton button = m_dialgButtons[i].GetComponent<UIButton>();
            EventDelegate.Callback cb = null;
            // Each button's callback is copied into its own local, so every click handler keeps
            // the callback of its own button.
            if (setting.ButtonCBs != null && setting.ButtonCBs[i] != null)
            {
                cb = setting.ButtonCBs[i];
            }

            // Closing runs first, so the callback may open the next dialog.
            EventDelegate.Set(button.onClick, () =>
            {
                CloseDialog();
                if (cb!=null)
                {
                    cb.Invoke();
                }
            });
            SetEnableCloseDialog(true);

            // BackKey goes to the BackKeyNo button; with -1 it goes to the last button, which is
            // button 0 when there is only one.
            if (i == setting.BackKeyNo)
            {
                m_dialgButtons[i].AddComponent<BackKey>();
            }
            else if (setting.ButtonNum > 1 && i == setting.ButtonNum - 1 && setting.BackKeyNo == -1)
            {
                m_dialgButtons[i].AddComponent<BackKey>();
            }
            else if (setting.ButtonNum == 1 && i == 0 && setting.BackKeyNo == -1)
            {
                m_dialgButtons[i].AddComponent<BackKey>();
            }
        }
    }

    /// <summary>
    /// Linear scan that returns the first record with the code, or null when the list is null or
    /// has no match.
    /// </summary>
    private ErrorMessage SearchErrorMessage(int error_code)
    {
        ErrorMessage[] errorMessages = CsvbManager.ErrorMessageList;
        ErrorMessage result = null;

        if (errorMessages != null)
        {
            for (int i = 0; i < errorMessages.Length; ++i)
            {
                if (errorMessages[i].m_code == error_code)
                {
                    result = errorMessages[i];
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Sets the sound of the first current button whose label text equals targetButton; does
    /// nothing when there are no buttons.
    /// </summary>
    public void SetButtonSE(UIPlayCriSound.SE se, string targetButton)
    {
        if(m_dialgButtons != null)
        {
            for (int i = 0; i < m_dialgButtons.Length; ++i)
            {
                UILabel _label = m_dialgButtons[i].GetComponentInChildren<UILabel>();
                if (_label.text == targetButton)
                {
                    m_dialgButtons[i].GetComponent<UIPlayCriSound>().m_se = se;
                    break;
                }
            }
        }
    }

    private void TweenScaleFinish()
    {
        m_tweenScaleActive = false;
    }

    /// <summary>
    /// Lets callers wait until the open or close scale animation has finished.
    /// </summary>
    public bool isTwScaleActive 
    {
        get { return m_tweenScaleActive; }
    }

} // end class CommonMessageDialogScript
