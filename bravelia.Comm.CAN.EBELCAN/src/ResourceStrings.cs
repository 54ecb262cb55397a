/// <summary>
/// The hidden strings of the FlexCard driver. Each key is given back as its decimal text, a placeholder:
/// the strings themselves are not decoded.
/// </summary>
internal static partial class ResourceStrings
{
	internal static string LookupString(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
