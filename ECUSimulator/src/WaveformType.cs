/// <summary>
/// Names four waveform kinds: constant, random, sine curve and sawtooth.
/// </summary>
public enum WaveformType
{
	Constant,
	Random,
	SineCurve,
	SawTooth,
}
