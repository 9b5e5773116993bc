/// <summary>
/// Five values: OFF, then the axis sets XY, XZ, YZ and XYZ.
/// </summary>
public enum RandomMoveCoordinates
{
	OFF,
	XY,
	XZ,
	YZ,
	XYZ,
}
