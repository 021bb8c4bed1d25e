/// <summary>
/// Names the two currencies: ordinary cash and premium currency.
/// </summary>
public enum CurrencyType
{
	Cash,
	Premium
}
