/// <summary>
/// The kinds of race; RaceManager counts Modified races apart from all others.
/// </summary>
public enum RaceVariant
{
	Career,
	Tutorial,
	Zone,
	Daily,
	Influence,
	Limited,
	Master,
	Modified,
	Boss
}
