/// <summary>
/// Game phases: map_controller reads Win, Lose and Start, and skill_char sets Playing.
/// </summary>
public enum GameState {
	Playing,
	Start,
	Win,
	Lose,
	PowerUP,
	Kamehameha
}
