/// <summary>
/// The mechanic lesson after the lost boss race: the first mechanic is free between Started and Exited.
/// </summary>
public enum MechanicTutorialStep
{
	None,
	Started,
	Explained,
	Exited
}
