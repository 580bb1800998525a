using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void ALevelRunsAndTheMovementKeysAndTheMouseMoveThePlayer()
    {
        var level = new LevelScene();
        GameLoop.Run(3f);
        Transform player = level.player.transform;
        Assert.True(level.controller.isGrounded);
        Assert.Equal(0f, player.position.y, 2);
        Assert.Equal(Vector3.zero, new Vector3(player.position.x, 0f, player.position.z));

        Walk(1f);
        // Walking speed is 4.25 m/s: the first frame's fixed step still has no input.
        Assert.InRange(player.position.z, 4f, 4.25f);
        Assert.Equal(0f, player.position.x, 3);
        Assert.True(level.controller.isGrounded);

        GameLoop.SetAxis("Mouse X", 1f);
        GameLoop.Run(0.5f);
        GameLoop.SetAxis("Mouse X", 0f);
        GameLoop.Run(0.5f);
        // Look speed 2.8 (the settings' default) a frame, for 25 frames.
        Assert.Equal(70f, player.eulerAngles.y, 1);
        GameLoop.SetAxis("Mouse Y", 10f);
        GameLoop.Run(1f);
        Assert.Equal(360f - 65f, level.camera.transform.localEulerAngles.x, 1);   // looking up stops at 65°

        float z = player.position.z;
        GameLoop.Press(KeyCode.W);
        GameLoop.Run(1f);
        // Forward is now the view's direction, turned 70° to the right.
        Assert.InRange(player.position.x, 3.7f, 4f);
        Assert.InRange(player.position.z - z, 1.3f, 1.5f);
    }
}
