/// <summary>
/// Lists fade modes: in, out, both, and variants tied to a collision.
/// </summary>
public enum FadeInOutStatus {
	In,
	Out,
	InOut,
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision
}
