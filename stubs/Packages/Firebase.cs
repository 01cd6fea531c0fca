// Stand-in for the Firebase analytics plugin: plain, it prints each event.
namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string _name) { System.Console.WriteLine("[Analytics] " + _name); }
	}
}
