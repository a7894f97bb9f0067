/// <summary>
/// Selects an axis pair, all three axes, or none for a random move.
/// </summary>
public enum RandomMoveCoordinates {
	None,
	XY,
	XZ,
	YZ,
	XYZ
}
