// Stand-in for the Everyplay replay video recorder. Not Everyplay: nothing is captured; recording
// is supported and only its state is kept.
public static class Everyplay
{
	public static bool IsRecordingSupported() { return true; }
	public static bool IsRecording() { return sRecording; }
	public static void StartRecording() { sRecording = true; }
	public static void StopRecording() { sRecording = false; }
	public static void ShowSharingModal() { SharingModalShown = true; }

	/// <summary>Set when the sharing dialog was offered.</summary>
	public static bool SharingModalShown;

	static bool sRecording;
}
