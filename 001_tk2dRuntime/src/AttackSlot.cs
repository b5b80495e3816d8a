/// <summary>
/// Carries which side of the player a reserved crawler attack slot is on.
/// </summary>
public class AttackSlot
{
	public PlayerSide Side;
}
