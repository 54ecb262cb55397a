/// <summary>
/// The hidden strings of the Vector drivers. Each key is given back as its decimal text, a placeholder:
/// the strings themselves are not decoded.
/// </summary>
internal static partial class StringTable
{
	internal static string Get(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
