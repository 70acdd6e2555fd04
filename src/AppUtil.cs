public class AppUtil
{
	/// <summary>
	/// The build's version (major.minor.patch), e.g. "2.0.0".
	/// </summary>
	public static string VersionString()
	{
		return typeof(AppUtil).Assembly.GetName().Version.ToString(3);
	}
}
