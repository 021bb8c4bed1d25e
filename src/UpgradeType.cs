/// <summary>
/// The seven upgrade slots of a car, in the order of UpgradeVals.
/// </summary>
public enum UpgradeType
{
	Engine,
	Turbo,
	Intake,
	Nitro,
	Body,
	Tires,
	Gearbox
}
