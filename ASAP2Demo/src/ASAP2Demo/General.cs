namespace ASAP2Demo
{
	/// <summary>
	/// Names of the A2L text editor's settings as Settings.PropertyChanged reports them: the
	/// line-number setting and the zoom setting.
	/// </summary>
	internal static class General
	{
		internal const string EditorMode = nameof(Properties.Settings.ViewA2LLineNumbers);
		internal const string ViewLineNumbers = nameof(Properties.Settings.ViewA2LZoom);
	}
}
