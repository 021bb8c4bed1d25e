/// <summary>
/// Anything that reacts to the device's back key while it is registered with EscapeButtonHandler.
/// </summary>
public interface IEscapeBackable
{
	void EscapeButtonAction();
}
