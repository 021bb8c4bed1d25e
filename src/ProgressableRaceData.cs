using System;
using System.Xml.Serialization;

/// <summary>
/// A race that is one step of a group raced in order; step is its 0-based place in the group.
/// </summary>
[Serializable]
public class ProgressableRaceData : RaceData
{
	[XmlIgnore]
	public int step;
}
