/// <summary>
/// Shared random numbers for the game's own logic.
/// </summary>
public class RXRandom
{
	private static System.Random _random = new System.Random();

	/// <summary>
	/// A whole number from min up to, but not including, max.
	/// </summary>
	public static int Range(int min, int max)
	{
		return _random.Next(min, max);
	}

	public static float Range(float min, float max)
	{
		return min + (float)_random.NextDouble() * (max - min);
	}

	/// <summary>
	/// A non-negative whole number.
	/// </summary>
	public static int Int()
	{
		return _random.Next();
	}
}
