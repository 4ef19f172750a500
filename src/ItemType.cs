/// <summary>
/// Loot kinds; LootTheItem appends them to PlayerData.inventory, repeats allowed.
/// </summary>
public enum ItemType
{
    FriedMeat,
    AnimalSkin,
    Fish
}
