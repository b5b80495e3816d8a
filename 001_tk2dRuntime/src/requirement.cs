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
        switch (craftable)
        {
            case craftables.Firerounds:
            case craftables.Fireshells:
            case craftables.Firerockets:
            case craftables.Firegrenades:
                return blueprints.Fire;
            case craftables.Icerounds:
            case craftables.Iceshells:
            case craftables.Icerockets:
            case craftables.Icegrenades:
                return blueprints.Ice;
            case craftables.Acidrounds:
            case craftables.Acidshells:
            case craftables.Acidrockets:
            case craftables.Acidgrenades:
                return blueprints.Acid;
            case craftables.Emprounds:
            case craftables.Empshells:
            case craftables.Emprockets:
            case craftables.Empgrenades:
                return blueprints.Emp;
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
