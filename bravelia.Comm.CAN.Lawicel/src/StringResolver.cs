/// <summary>
/// The hidden strings of the Lawicel driver. Each key is given back as its decimal text, a placeholder:
/// the strings themselves are not decoded.
/// </summary>
internal static partial class StringResolver
{
	internal static string az(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
