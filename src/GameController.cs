using UnityEngine;

/// <summary>
/// Holds the player and the run's tallies; bots reach it through Instance, so it must wake before
/// them.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    public Transform pltr;
    public PlayerData playerData = new PlayerData();
    public int scores;
    public int botCounter;

    void Awake()
    {
        Instance = this;
    }

    public void AddBotCounter()
    {
        botCounter++;
    }

    public void PlayerXPAdd(int xp)
    {
        playerData.xp += xp;
    }

    public void LootTheItem(ItemType it)
    {
        playerData.inventory.Add(it);
    }
}
