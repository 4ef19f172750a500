using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public GameState gameState = GameState.InGame;
    public float health = 100;
    public float healthMax = 100;
    public int xp;
    public List<ItemType> inventory = new List<ItemType>();

    /// <summary>
    /// Negative amounts hurt; health stays between 0 and healthMax.
    /// </summary>
    public void ChangeHealth(float amount)
    {
        health = Mathf.Clamp(health + amount, 0, healthMax);
    }
}
