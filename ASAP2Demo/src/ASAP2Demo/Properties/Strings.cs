namespace ASAP2Demo.Properties
{
    /// <summary>
    /// The names of the native libraries some CAN providers need (the provider list and its
    /// install checks use them); "ntcan", "icsneo40" and "vxlapi" are those libraries' own names.
    /// QuestionDeleteEnvVar is the DBC environment list's delete question.
    /// </summary>
    internal static class Strings
    {
        internal static string strDllESD_CAN { get { return "ntcan"; } }
        internal static string strDllIMEActia { get { return "strDllIMEActia"; } }
        internal static string strDllIntrepid { get { return "icsneo40"; } }
        internal static string strDllSofting { get { return "strDllSofting"; } }
        internal static string strDllVector { get { return "vxlapi"; } }
        // Hidden texts without a key (DWARFSymbolsTab): their own names stand in.
        internal static string cj { get { return "cj"; } }
        internal static string bw { get { return "bw"; } }
        internal static string QuestionDeleteEnvVar { get { return "QuestionDeleteEnvVar"; } }
    }
}
