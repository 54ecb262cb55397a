/// <summary>
/// The program's hidden strings. Each key is given back as its decimal text, a placeholder:
/// the strings themselves are not decoded.
/// </summary>
internal static class StringTable
{
	internal static string aho(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);

	internal static string Get(int key) => aho(key);
}

/// <summary>
/// The hidden strings of the create-and-edit dialogs, given back as placeholders like StringTable.
/// </summary>
internal static class LocalizedStrings
{
	internal static string aho(int key) => StringTable.aho(key);

	internal static string GetString(int key) => StringTable.aho(key);
}
