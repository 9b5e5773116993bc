/// <summary>
/// Eight scene values, numbered from 0 in the order they are listed.
/// </summary>
public enum SceneNames
{
	CARTONScene,
	Start,
	Title,
	Lobby,
	LoadPage,
	InGame,
	Tutorial,
	makeStage,
}
