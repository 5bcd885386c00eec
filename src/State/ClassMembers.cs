// 既存クラスに足りない定義(定数・列挙)

public partial class SPSkillParameter
{
	// m_skillTypeID の計算方法(PLUS/MINUS/MULTI は SkillTypeID の Add/Del/Mul と同じ値)
	public enum E_statusType
	{
		PLUS = (int)SkillTypeID.Add,
		/// <summary>
		/// MINUS through OTHER count on from PLUS without gaps, so CEIL is PLUS + 3 and OTHER is
		/// PLUS + 7.
		/// </summary>
		MINUS,
		MULTI,
		CEIL,
		CUT,
		ROUND,
		ONLY,
		OTHER,
	}
}

public partial class GiftBoxParameter
{
	// 固定のギフト画像番号
	public enum TextureNo
	{
		/// <summary>
		/// Values are implicit: Funds is 0, Ticket is 1 and FriendPoint is 2.
		/// </summary>
		Funds,
		Ticket,
		FriendPoint,
	}
}

public partial class CommonMessageDialogScript
{
	// ボタン数
	public static class SelectButton
	{
		public const int Two = 2;
	}

	// システムエラーコード(ErrorMessage の番号)
	public static class SystemErrCode
	{
		public const int ASSETERROR = 75;	// リソースもアセットバンドルも無い
	}

	public partial class DialogSetting
	{
		// OpenDialog(message, font_size, ...) に渡す文字サイズ
		public static class ButtonSetting
		{
			public const int OK = 36;
		}
	}
}

public partial class PilotPlayer
{
	// PlayerMode と比べる別名
	public static class MODE
	{
		/// <summary>
		/// Compete is the only alias here for ENEMY. Mode.player, PLAYER_MODE_TYPE.GUEST and
		/// InugamiMode.PILOT all name PLAYER, so they are interchangeable.
		/// </summary>
		public const PLAYER_MODE Compete = PLAYER_MODE.ENEMY;	// 敵側に回ったプレイヤー
	}

	public static class Mode
	{
		public const PLAYER_MODE player = PLAYER_MODE.PLAYER;
	}

	public static class PLAYER_MODE_TYPE
	{
		public const PLAYER_MODE GUEST = PLAYER_MODE.PLAYER;	// 自分が操作している機体
	}

	public static class InugamiMode
	{
		public const PLAYER_MODE PILOT = PLAYER_MODE.PLAYER;
	}
}

public partial class SceneManager
{
	// タイトルのシーン番号
	public const SceneNo NO_TITLE_SCENE = SceneNo.Title;
}

public partial class PhotonStageManager
{
	// PhotonSync の同期ID(1 はミッション開始の同期)
	public enum SyncEvent
	{
		/// <summary>
		/// Only BURST_START is named, so any other id cast to SyncEvent has no name.
		/// </summary>
		BURST_START = 2,
	}
}

public partial class ActionControllerScript
{
	// SendBurstStart で一度だけ作るコールバック
	EventDelegate.Callback wh;

	// 退室時に呼ばれる。出撃位置を数えるカウンタはどのファイルにも無いので、減らすものは無い
	public static void DecrimentCurrentPos()
	{
	}
}
