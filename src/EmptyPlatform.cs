using UnityEngine;

// A platform with nothing to stand on: the character that lands on it falls.
public class EmptyPlatform : Platform
{
    public override void PlayerJumpedOnPlatform(Collider other)
    {
        // it never holds the character, so a later touch counts again
        playerOnPlatform = false;
    }

    public override void OnPlayerLand()
    {
        base.OnPlayerLand();
        PlayerController.Instance.OnGameOverAction(Enums.DeathType.FALL);
    }
}
