// Stand-in for the Heyzap ad network's SDK entry point: Start lets the ad classes fetch.
namespace Heyzap
{
	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		internal static bool started;

		public static void Start(string iPublisherId, int iOptions)
		{
			started = true;
		}
	}
}
