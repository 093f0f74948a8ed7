using System;
using UnityEngine;

// Starts a level and ends it: one game over for one death, however many hazards report it.
public class LevelController : Singleton<LevelController>
{
    public static Action onGameStartAction = () => { };
    public static Action<Enums.DeathType> onGameOverAction = (type) => { };

    private const float loseViewDelay = 2f;

    private bool isGameOver;

    public void StartGame()
    {
        isGameOver = false;
        PlatformManager.Instance.Init();
        ScenarioController.Instance.Init();
        CoinsController.Instance.Initialize();
        LevelBuilder.Instance.Init();
        CloudsController.Instance.Init();
        Singleton<DecorController>.Instance.OnStartGame();
        PlayerController.Instance.StartGame();
        onGameStartAction();
    }

    public void GameOver(Enums.DeathType deathType)
    {
        if (isGameOver)
        {
            return;
        }
        isGameOver = true;

        Debug.Log("Game over: " + deathType);
        Messenger.Broadcast("StopCharactertSound");
        onGameOverAction(deathType);

        if (Singleton<SaveMeController>.Instance.ShowSaveMe())
        {
            return;
        }

        PlayerController.Instance.gameCount++;
        ViewManager.Instance.ShowLoseViewDelayed(loseViewDelay);
    }

    // a save-me brought the character back: the level goes on and may end again
    public void ContinueGame()
    {
        isGameOver = false;
    }
}
