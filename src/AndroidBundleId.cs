public static class AndroidBundleId
{
	private const string BundleId = "com.dragracing.game";

	public static string GetAndroidBindleId()
	{
		return BundleId;
	}
}
