/// <summary>
/// Data holder linking a beat timing and a DSP time to a named event with a fired flag.
/// </summary>
public class MusicEvent {
	public BeatTiming BeatTiming;
	public double BeatTimeDsp;
	public string Event;
	public bool Fired;
}
