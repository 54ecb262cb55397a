/// <summary>
/// File format of the recorded frame logs; the log options offer these.
/// </summary>
public enum LogFileFormat
{
	CSV,
	BLF
}
