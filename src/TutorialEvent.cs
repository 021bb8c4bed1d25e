/// <summary>
/// What the panes and the race report to the tutorial.
/// </summary>
public enum TutorialEvent
{
	CustomizeLeft,
	FreeMechanicUsed,
	NitroUsed
}
