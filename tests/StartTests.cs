/*
 * Runs the host once on a new data folder and checks that the first scene has loaded the main
 * menu, showing a new player's 500.00 bux, 3 zaps, level 1 and default look.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstSceneHandsOverToTheMenuWithTheStartingPlayer()
	{
		string output = HostRun.Run("wait 3; look", "--data", HostRun.NewDir());
		string look = HostRun.LastLook(output);
		Assert.Contains("Loading MainMenu Immediately...", output);
		Assert.Contains("screen MainMenu", look);
		Assert.Contains("Bux  \"500.00\"", look);
		Assert.Contains("Zaps  \"3\"", look);
		Assert.Contains("Rank  \"Level 1\"", look);
		Assert.Contains("Female/hat  image fe-hat-redvisor.png.bytes  anchors (0.2,0.88)-(0.8,1)", look);
		Assert.Contains("Truck/paint  image tr-paint-navy.png.bytes", look);
	}
}
