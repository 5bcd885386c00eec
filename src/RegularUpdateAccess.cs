/*
 * Runs a periodic server sync once the tutorial is finished. While no request is pending, Update
 * checks the elapsed time each frame. On frames with the primary button or touch held, it sends
 * the regular_updates request and, on a separate shorter timer, a badge refresh; on MyPage without
 * input it saves instead, once per idle spell. The static m_isConnect flag pauses polling between
 * sending and handling a request. The response handler stores login and server data, reboots the
 * app when server and device JST times differ by 40 minutes or more, and otherwise checks version
 * flags.
 */
using UnityEngine;
using System;
using GssSiteSystem;

/// <summary>
/// 常時通信スクリプト
/// </summary>
public class RegularUpdateAccess : MonoBehaviour
{
   /// <summary>
   /// 常時通信時間の間隔切替え用Flg
   /// true=180秒間の常時通信(デバック用)
   /// false=2400秒間の常時通信
   /// </summary>
   public static bool m_regularTime3Min = false;

   // 常時通信時間
   private static double m_regularTimeMinutes = 40.0; // (単位:分)

   // 常時アイコン通信時間
   private static double m_badgeTimeMinutes = 14.0; // (単位:分)

   // サーバから応答を受け取ったかどうかを通知するフラグ
   private DateTime m_getDataTime;
   private DateTime m_getDataTimeForBadge;

   /// <summary>
   /// Static so that RequestRegularUpdateFirst and the static response handler share it with the
   /// polling instance; Start resets it to false.
   /// </summary>
   static private bool m_isConnect;

   /// <summary>
   /// Set after an idle save so the save runs once per idle spell; any press clears it again.
   /// </summary>
   private bool m_saveFlag;

   private void Start()
   {
      m_isConnect = false;
      m_saveFlag = false;
      m_getDataTime = DateTime.Now;
      m_getDataTimeForBadge = DateTime.Now;
   }

   void Update()
   {
      if( StorageData.tutorialFlag < StorageData.FINAL_TUTORIAL_STEP ){ return; }

      if (m_isConnect == false)
      {
         GetTimeSpan();
      }
   }


   private void GetTimeSpan()
   {
      DateTime dateCheckTime = DateTime.Now;
      bool get_data = false;

      TimeSpan ts = dateCheckTime - m_getDataTime;
      double totalMinutes = ts.TotalMinutes;

      // With the debug flag the threshold drops to 0.5 minutes. Example without the flag: 41
      // minutes since the last sync is more than 40, so get_data becomes true.
      if (totalMinutes > m_regularTimeMinutes ||
          (m_regularTime3Min == true && totalMinutes > 0.5)
      )
      {
         get_data = true;
      }

      if (Input.GetMouseButton(0))
      {
         m_saveFlag = false;

         if (get_data)
         {
            // The sync timer is reset only here, so on idle frames get_data stays true until a
            // press actually sends the request.
            m_getDataTime = dateCheckTime;

            //  常時通信リクエスト
            RequestRegularUpdate();
         }

         TimeSpan tsBadge = dateCheckTime - m_getDataTimeForBadge;
         double totalMinutesBadge = tsBadge.TotalMinutes;
         // This timer is independent of the sync timer: 14 minutes, or 3 with the debug flag. Both
         // requests can go out on the same frame, and whichever finishes first clears the shared
         // m_isConnect.
         if (totalMinutesBadge > m_badgeTimeMinutes ||
            (m_regularTime3Min == true && totalMinutesBadge > 3.0)
         )
         {
            m_getDataTimeForBadge = dateCheckTime;

            // アイコン常時通信リクエスト
            GetSendBadges();
         }
      }
      else
      {
         if (SceneManager.currentSceneNo != SceneNo.MyPage) { return; }

         // Example: after 41 idle minutes on MyPage the options are saved once. The next press
         // resets m_saveFlag, sends the request and restarts the timer.
         if (m_saveFlag == false)
         {
            if (get_data)
            {
               m_saveFlag = true;

               //  ↓保存処理
               StorageData.saveData.m_appData.SaveOption(
                  () =>
                  {
                     StorageData.Save();
                  }
               );
            }
         }
      }
   }

	public static void RequestRegularUpdateFirst(EventDelegate.Callback onFinished)
	{
		GameConnectProt.regular_updates_Q Q;
		SetRequestRegularUpdate(out Q);

		// Here m_isConnect is set only when the response arrives, just before the handler runs.
		// The handler clears it again, except on the time-mismatch path.
		GssSiteServer.Connect<GameConnectProt.regular_updates_R>(Q, (gssR) => {
			m_isConnect = true;
			ResponseRegularUpdate(gssR);
			if (onFinished != null)
			{
				onFinished();
			}
		});
	}

   private void RequestRegularUpdate()
   {
      // 通信中
      m_isConnect = true;

      // リクエスト発行
      GameConnectProt.regular_updates_Q Q;
      SetRequestRegularUpdate(out Q);

      GssSiteServer.Connect<GameConnectProt.regular_updates_R>(Q, ResponseRegularUpdate);
   }

   private static void SetRequestRegularUpdate(out GameConnectProt.regular_updates_Q cQ)
   {
      cQ = new GameConnectProt.regular_updates_Q();
      cQ.app_current_version = AppMainScript.appVersion;
      cQ.data_current_version = StorageData.saveData.m_appData.m_masterDataVersion;
      cQ.resource_current_version = StorageData.m_resourceVersion;
      // Total play time is truncated to whole seconds for the request.
      cQ.total_play_sec = (int)StorageData.saveData.m_appData.m_toralPlayTime;
      Debug.Log("総プレイ時間＝"+cQ.total_play_sec+"　(秒)を送信します");
   }

   /// <summary>
   /// 常時通信リクエスト応答処理
   /// </summary>
   private static void ResponseRegularUpdate(GameConnect.GssProtocolBase cR)
   {
      // エラー時は処理を抜ける
      if (cR._error != GameConnectError.NONE)
      {
         // Clearing the flag lets the next due frame retry, because the sync timer was already
         // reset when the request was sent.
         m_isConnect = false;
         return;
      }

      // 出力
      GameConnectProt.regular_updates_R R = (GameConnectProt.regular_updates_R)cR;

      if (R.first_login_flag == 1)
      {
         StorageData.m_loginBonus = 1;
      }
      else 
      {
         StorageData.m_loginBonus = 0;
      }

	  if (R.special_login_bonus_flag == 1)
	  {
		  StorageData.m_spLoginBonus = 1;
	  }
	  else 
	  {
		  StorageData.m_spLoginBonus = 0;
	  }

      // 運営からのお知らせ
      if (R.info_num > 0 && SceneManager.currentSceneNo == SceneNo.MyPage)
      {
         // Notices are queued only if the response arrives while MyPage is the current scene.
         Bulletins.Ref.SetReserveInfomation(R.information);
      }

      // PhotonNetwork側のWebサイト疎通が出来ない場合の暫定対応
      if( !string.IsNullOrEmpty( R.photon_connect_url ) ){
         StorageData.m_photonNetworkServerURL = R.photon_connect_url;
      }

      //  ログイン後の通信で取得した時间の事を"サーバータイム"と定義する
      //  (この時点スペックの時间取得は0時00分以前=前日日付と判定される端末日本時间がある)
      //  端末の日本現在日時(西暦表記・24時間表記)
      string sbFormat = "yyyyMMddHHmmss";
      // If R.time does not parse, the device clock is used as the server time.
      DateTime serverTime = DateTime.Now;

      try
      {
         SmartBeat.SmartBeat.addExtraData("RegulerUpdateSbTime=", R.time );
         serverTime = DateTime.ParseExact(R.time, sbFormat, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch
      {
         Debug.LogError("サーバータイムの変換に失敗しました[" + R.time + "]->[" + sbFormat + "]" );
      }

      string nowTimeFormat = "yyyy/MM/dd HH:mm:ss";
      // If the device JST string does not parse, nowTime equals serverTime, so the difference is
      // zero and the check passes.
      DateTime nowTime = serverTime;

      try
      {
         SmartBeat.SmartBeat.addExtraData("RegulerUpdateNwTime=", AppMainScript.TerminalSetTimeJST);
         nowTime = DateTime.ParseExact(AppMainScript.TerminalSetTimeJST, nowTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch
      {
         Debug.LogError("端末日本時間の変換に失敗しました[" + AppMainScript.TerminalSetTimeJST + "]->[" + nowTimeFormat + "]");
      }

      //  TimeSpanありき=日時扱い(+-)値は演算されない(TicksまでかError)
      //  日時があるDatetime.Ticksを値に変換する
      //  その変換した値1=今の日時サーバー読み込みを取得し、値1-値2とし、
      //  值2=端末の日時取得し、値の差を絶対値化したものを比較する

      TimeSpan t1 = new TimeSpan(serverTime.Ticks);
      TimeSpan t2 = new TimeSpan(nowTime.Ticks);
      TimeSpan timeSpan = TimeSpan.FromTicks(0);

      try
      {
         timeSpan = (t2 - t1).Duration();
      }
      catch
      {
         Debug.LogError("現在日時[" + t2 + "] - 端末日本時間[" + t1 + "]  演算に失敗しました");
      }

      if ( timeSpan >= TimeSpan.FromMinutes(40) )      {

         try
         {
            Debug.LogWarning("サーバー日時=" + serverTime.ToString());
         }
         catch
         {
            Debug.LogError("serverTime.ToString()の変換に失敗しました");
         }

         try
         {
            Debug.LogWarning("日本現在日時=" + nowTime.ToString());
         }
         catch
         {
            Debug.LogError("nowTime.ToString()の変換に失敗しました");
         }

         Debug.LogWarning("差分=" + timeSpan + " >=?  " + TimeSpan.FromMinutes(40));

         string message ="端末の日付・時刻設定が正しくない可能性があります" + "\n" +
            "端末の設定をご確認の上、再度プレイを試みてください";

         // m_isConnect stays true on this path, so polling stays stopped until the reboot.
         CommonMessageDialogScript.Ref.OpenDialog(
             message, "OK", false,
             () =>
             {
                SceneManager.Ref.RebootApplication(false);
             }
         );
      }
      else
      {
         if (R.version_flag == 1)
         {
            Title.VersionUpInfo();
         }
         else
         {
            // The data and resource checks apply only in these four scenes. In other scenes the
            // response just clears the flag.
            switch (SceneManager.currentSceneNo)
            {
               case SceneNo.UserInfo:
               case SceneNo.FriendList:
               case SceneNo.MyPage:
               case SceneNo.QuestSelection:
                  if (R.data_version_flag == 1)
                  {
                     CommonMessageDialogScript.Ref.OpenDialog(
                         LanguageManager.getText("新しいデータのダウンロードが必要です\nタイトル画面に戻ります"), "OK", false,
                         () =>
                         {
                            SceneManager.Ref.RebootApplication(true);
                         }
                      );
                  }
                  else if (string.IsNullOrEmpty(GssSiteServer.forceResourceVersion) && R.resource_latest_version != StorageData.m_resourceVersion)
                  {
                     // The new resource version and URL are stored before the dialog opens, so
                     // they are in place when the app reboots.
                     StorageData.m_resourceVersion = R.resource_latest_version;
                     StorageData.saveData.m_appData.m_resourceURL = R.resource_latest_version_url;
                     CommonMessageDialogScript.Ref.OpenDialog(
                        LanguageManager.getText("新しいデータのダウンロードが必要です\nタイトル画面に戻ります"), "OK", false,
                         () =>
                         {
                            SceneManager.Ref.RebootApplication(true);
                         }
                      );
                  }
                  break;
            }
         }

         m_isConnect = false;
      }
   }

   /// <summary>
   /// 任務関係に対して常時通信を行うリクエスト発行
   /// </summary>
   private void GetSendBadges()
   {
      // Without m_missionZeroClear no request is sent and the flag is unchanged. The caller has
      // already reset the badge timer, so the next attempt comes one interval later.
      if (StorageData.m_missionZeroClear == false)
      {
         return;
      }

      // 通信中
      m_isConnect = true;

      // リクエスト発行
      StorageData.UpdateBadge(
        () =>
        {
           // 通信終了
           m_isConnect = false;
        }
     );
   }
}
