// Stand-in for the Curvy splines asset (1.x): CurvyClamping.
/// <summary>What a move past either end of a spline does: stop there, wrap to the other end, or turn back.</summary>
public enum CurvyClamping
{
	Clamp,
	Loop,
	PingPong
}
