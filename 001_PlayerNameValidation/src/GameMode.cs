/// <summary>
/// The kind of run being played. Normal is the endless run (NORMAL is the same value under the
/// other spelling); Tutorial the guided first run; FIRST_GAME the first run of a session; QUICK a
/// run opened as a quick game. Special_1..3 are the mini-game floors: FloorTransition enters the
/// mode named like the floor it goes to (Platform.Floor), and any other floor gives Normal.
/// </summary>
public enum GameMode
{
	Normal,
	NORMAL = Normal,
	Tutorial,
	FIRST_GAME,
	QUICK,
	Special_1,
	Special_2,
	Special_3,
}
