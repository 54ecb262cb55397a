/// <summary>
/// The hidden strings of the Kvaser drivers. Each key is given back as its decimal text, a placeholder:
/// the strings themselves are not decoded.
/// </summary>
internal static partial class StringPool
{
	internal static string LoadString(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
