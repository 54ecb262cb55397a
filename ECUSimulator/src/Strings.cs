using System.Globalization;

/// <summary>
/// The simulator's hidden strings. Each key is given back as its decimal text, a placeholder: the
/// strings themselves are not decoded.
/// </summary>
internal static class Strings
{
    internal static string ct(int key) => key.ToString(CultureInfo.InvariantCulture);
}

/// <summary>
/// The simulator's hidden messages without a key; each gives back its own name as placeholder.
/// </summary>
internal static class Messages
{
    internal static string bn() => nameof(bn);

    internal static string bo() => nameof(bo);

    internal static string bp() => nameof(bp);

    internal static string nz() => nameof(nz);
}
