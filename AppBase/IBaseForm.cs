namespace AppBase
{
    /// <summary>
    /// A main window with an application log that child windows write to.
    /// </summary>
    public interface IBaseForm
    {
        void addLogEntry(LogCtrl.LogLevel level, string message, object context);
    }
}
