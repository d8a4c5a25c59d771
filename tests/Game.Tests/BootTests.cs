/*
 * Checks that the boot scene is still active after run 1.5 and has become main after one more run
 * 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : Play
{
	[Fact]
	public void landerLoadsMainAfterTwoSeconds()
	{
		cmd("load boot");
		cmd("run 1.5");
		Assert.Equal("boot", SceneManager.GetActiveScene().name);
		cmd("run 1");
		Assert.Equal("main", SceneManager.GetActiveScene().name);
	}
}
