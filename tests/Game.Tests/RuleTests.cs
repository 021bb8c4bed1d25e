/*
 * Plain unit checks, with no engine test base, of the time, countdown, ordinal and name
 * formatting, the wrap and taper helpers, dictionary and price round trips through text, random
 * pops, the pseudo-stack and XML dictionary serialization.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Xunit;

public class FormatTests
{
	[Fact]
	public void RaceTimesShowSecondsAndHundredths()
	{
		// 12345 ms is 12.345 s and shows as 12.34; with false only the whole seconds, 12, remain.
		Assert.Equal("12.34", 12345.FormatTimeMillis(true));
		// 62500 ms is 62.5 s, so a minute appears and the seconds take two digits.
		Assert.Equal("1:02.50", FormatHelper.FormatTimeMillis(62500, true));
		Assert.Equal("12", 12345.FormatTimeMillis(false));
	}

	[Fact]
	public void CountdownsShowHoursOnlyFromAnHourUp()
	{
		Assert.Equal("2:05", FormatHelper.FormatSeconds(125));
		// 3601 s is one hour, no minutes and one second.
		Assert.Equal("1:00:01", FormatHelper.FormatSeconds(3601));
	}

	[Fact]
	public void OrdinalsTakeThTheTeens()
	{
		// 11, 12, 13 and 112 end in 1, 2 or 3 yet take th, while 21 goes back to st.
		Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "112th" },
			new[] { 1.IntToOrdinal(), 2.IntToOrdinal(), 3.IntToOrdinal(), 4.IntToOrdinal(), 11.IntToOrdinal(),
				12.IntToOrdinal(), 13.IntToOrdinal(), 21.IntToOrdinal(), 112.IntToOrdinal() });
	}

	[Fact]
	public void LongNamesAreCutToTheirLength()
	{
		// The cut keeps 11 characters in all: eight letters and three dots.
		Assert.Equal("Alexandr...", "Alexandra Longname".ShortenTo(11));
		Assert.Equal("Bo", "Bo".ShortenTo(11));
	}
}

public class HelperTests
{
	[Fact]
	public void ClampRepeatWrapsBothWays()
	{
		// Values past either end wrap to the other end: -1 gives 9 and 10 gives 0.
		Assert.Equal(9, Helper.ClampRepeat(-1, 0, 9));
		Assert.Equal(0, Helper.ClampRepeat(10, 0, 9));
		Assert.Equal(4, Helper.ClampRepeat(4, 0, 9));
	}

	[Fact]
	public void SavedDictionariesReadBack()
	{
		// The second value itself holds an equals sign and must still read back whole.
		var saved = new Dictionary<string, string> { { "totalDist", "12.5" }, { "bestOverall", "1=2" } };

		string text = Helper.DictionaryToString(saved, ';');

		Assert.Equal(saved, Helper.ParseStringToDictionary(text, ';'));
	}

	[Fact]
	public void PricesAndVersionsParseFromDottedNumbers()
	{
		Assert.Equal(new[] { 1, 2, 7 }, Helper.ParseStringToIntArray("1.2.7", '.'));
		Price price = Price.LoadFrom(new Price(123, 4).GetSave());
		Assert.Equal(123, price.Cash);
		Assert.Equal(4, price.PremiumCurrency);
		// The third part is padded to four digits.
		Assert.Equal("1.2.0007", new BuildVersion("1.2.7").ToString());
	}

	[Fact]
	public void TaperedValueIsFlatInsideAndFallsToTheEdges()
	{
		Assert.Equal(1f, Helper.GetInwardTaperedValue(3600, 2000, 3500, 3700, 4000, 0.3f));
		// 2750 is halfway from 2000 to 3500, so the value is halfway from 0.3 to 1.
		Assert.Equal(0.65f, Helper.GetInwardTaperedValue(2750, 2000, 3500, 3700, 4000, 0.3f), 3);
		Assert.Equal(0.3f, Helper.GetInwardTaperedValue(4500, 2000, 3500, 3700, 4000, 0.3f));
	}

	[Fact]
	public void PopRandomNeverRepeats()
	{
		var messages = new List<string> { "a", "b", "c" };
		var drawn = new HashSet<string> { messages.PopRandom(), messages.PopRandom(), messages.PopRandom() };

		Assert.Equal(3, drawn.Count);
		Assert.Empty(messages);
	}
}

public class CollectionTests
{
	[Fact]
	public void PseudoStackPopsFromTheEndAndEmptyGivesDefault()
	{
		var stack = new PseudoStack<string>();
		stack.Push("map");
		stack.Push("shop");
		stack.Push("map");

		// Only the last map is removed, leaving map then shop, so the next Pop gives shop.
		Assert.True(stack.RemoveFromEnd("map"));
		Assert.Equal("shop", stack.Pop());
		Assert.Equal("map", stack.Peek());
		Assert.Equal("map", stack.Pop());
		Assert.Null(stack.Pop());
		Assert.Null(stack.Pop(3));
	}

	public class Holder
	{
		public SerializableDictionary<string, int> values = new SerializableDictionary<string, int>();
	}

	[Fact]
	public void SerializableDictionaryRoundTripsThroughXml()
	{
		var holder = new Holder();
		holder.values.Add("t1", 3);
		holder.values.Add("t2", 5);
		var serializer = new XmlSerializer(typeof(Holder));
		var writer = new StringWriter();
		serializer.Serialize(writer, holder);

		var read = (Holder)serializer.Deserialize(new StringReader(writer.ToString()));

		Assert.Equal(holder.values, read.values);
	}
}
