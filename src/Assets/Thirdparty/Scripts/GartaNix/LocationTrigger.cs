/*
 * Passes an ad location to the loop wrapper's pointcut trigger as its lowercased enum name.
 */
namespace GartaNix
{
	public class LocationTrigger
	{
		public static void Fire(AdsLocation location)
		{
			Singleton<LoopWrapper>.Instance.TriggerPointcut(GetLocationString(location));
		}

		public static string GetLocationString(AdsLocation location)
		{
			return location.ToString().ToLower();
		}
    }
}
