namespace AI
{
	/// <summary>
	/// Animation layers: looping movement clips play under the one-shot action clips.
	/// </summary>
	public enum AnimLayer
	{
		Move = 0,
		Action = 1
	}

	/// <summary>
	/// Physics layers by number.
	/// </summary>
	public enum Layer
	{
		Default = 0
	}
}
