/// <summary>
/// The kinds of UIDialogScript window; each has its own layout and number of buttons.
/// </summary>
public enum MessageInfoType
{
	AndAllDownloadConfirm,
	HusokuBattlePoint,
	ConnectError,
	HusokuBeam,
	ExhibitionConfirmation,
	SelectCardSellConfirm,
	HowManyBeam,
	UseItem,
	Sold,
	MissionRetryConfirmation,
	RetryItemUseConfirmation,
	GiveUpConfirmation,
}
