/// <summary>
/// Hands out the game's Android bundle id, a fixed constant string.
/// </summary>
public static class AndroidBundleId
{
	private const string BundleId = "com.dragracing.game";

	public static string GetAndroidBundleId()
	{
		return BundleId;
	}
}
