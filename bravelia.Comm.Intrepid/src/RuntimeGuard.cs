/// <summary>
/// The hidden strings of the Intrepid drivers. Each key is given back as its decimal text, a placeholder:
/// the strings themselves are not decoded.
/// </summary>
internal static partial class RuntimeGuard
{
	internal static string GetString(int key) => key.ToString(System.Globalization.CultureInfo.InvariantCulture);
}
