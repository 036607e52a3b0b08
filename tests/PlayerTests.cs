using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void P1_Move()
	{
		Level level = Level.Build(new Vector3(0f, 1f, 0f));
		Host.Run(0.1f);
		Host.SetAxis("Horizontal", 0.5f);
		Host.Run(0.5f);
		Rigidbody body = level.player.GetComponent<Rigidbody>();
		Assert.Equal(level.player.movementSpeed, body.velocity.magnitude, 3);
		Assert.True(level.player.transform.forward.x > 0.99f);
		Assert.True(level.playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run"));
		Host.SetAxis("Horizontal", 0f);
		Host.Run(0.1f);
		Assert.True(level.playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
		Assert.InRange(level.player.transform.position.x, 3.8f, 4.2f);
	}
}
