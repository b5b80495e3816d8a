/// <summary>
/// The recipe table. The game's code holds no prices, so every craftable costs the same:
/// FullereneCost fullerene and no amber or dimedron. Fullerene only, because the advanced-crafting
/// tutorial (Node_TutorialAdvCrafting) hands out module blueprints with nothing but scrap, which
/// the converter turns into fullerene. The blueprint each craftable needs comes from requirement.
/// </summary>
public static class scr_crafts
{
    public const int FullereneCost = 100;

    public static requirement findRequirements(craftables craftable)
    {
        return new requirement(craftable, FullereneCost, 0, 0);
    }
}
