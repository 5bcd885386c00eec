/// <summary>
/// The languages the game is made in, in the order of its language tables and title logos.
/// </summary>
public static class Localization
{
	public enum LangType
	{
		JAPANESE,
		TAIWAN,
		HONGKONG,
		ENGLISH,
	}

	// 言語選択に出す名前(LangType の順)
	public static readonly string[] LanguageText =
	{
		"日本語",
		"繁體中文(台灣)",
		"繁體中文(香港)",
		"English",
	};
}
