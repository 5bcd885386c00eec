public partial class GiftBoxParameter
{
	public int m_no;
	public int m_typeNo;
	public string m_unitName;
	public int m_texLoadType;
	public int m_dataType;
	public string m_name;

	//テクスチャーロードタイプ
	public enum TextureLoadType
	{
		MS,			//  MSデータロードから
		Pilot,		//  パイロットデータロードから
		Parts,		//  パーツデータロードから
		BluePrint,	//  青写真データロードから
		Item,		//  アイテムデータロードから
		Funds,		//  資金
		Ticket,		//  チケット
		FriendPoint,//  フレンドポイント
		CustomParts // カスタムパーツデータロードから
	}

	//報酬の種類を表すenumクラス
	public enum DataType
	{
		/// <summary>
		/// DataType starts with None, so names it shares with TextureLoadType differ by one: MS is
		/// 1 here but 0 in TextureLoadType.
		/// </summary>
		None,
		MS,
		Pilot,
		Parts,
		BluePrint,
		Item,
		CustomParts
	}
}
