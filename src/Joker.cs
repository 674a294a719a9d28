/// <summary>
/// NoJoker when none are left; takeJoker draws one of the four others at random.
/// </summary>
public enum Joker
{
	NoJoker,
	ResolvePiece,
	RevealArea,
	RemovePiece,
	SignalPiece
}
