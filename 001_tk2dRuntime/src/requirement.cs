/// <summary>
/// What crafting one craftable costs in each resource, and the blueprint it needs
/// (blueprints.None when none is needed). Dismantling an item gives the same resources back.
/// </summary>
public class requirement
{
    public int fullerenecost;
    public int ambercost;
    public int dimedroncost;
    public blueprints blueprintrequired;

    public requirement(craftables craftable, int fullerene, int amber, int dimedron)
    {
        fullerenecost = fullerene;
        ambercost = amber;
        dimedroncost = dimedron;
        blueprintrequired = BlueprintFor(craftable);
    }

    /// <summary>
    /// Elemental ammo needs the blueprint of its element, each module the blueprint of the same
    /// upgrade; standard ammo, energy packs and health packs need none.
    /// </summary>
    private static blueprints BlueprintFor(craftables craftable)
    {
        // The ammo comes in fives, standard then Fire, Ice, Acid and Emp: the order of blueprints
        // None to Emp.
        if (craftable < craftables.Healthpack)
        {
            return (blueprints)((int)craftable % 5);
        }
        switch (craftable)
        {
            case craftables.WeapClipincrease: return blueprints.Extraammoclip;
            case craftables.WeapDamageincrease: return blueprints.Higherdamage;
            case craftables.WeapRofincrease: return blueprints.Higherrof;
            case craftables.WeapCofreduction: return blueprints.Lowercof;
            case craftables.WeapReloadReduction: return blueprints.LowerReload;
            case craftables.DirectImpactReduction: return blueprints.DirectImpactReduction;
            case craftables.DamageOverTimeReduction: return blueprints.DamageOverTimeReduction;
            case craftables.HealthRegeneration: return blueprints.HealthRegeneration;
            default: return blueprints.None;
        }
    }
}
