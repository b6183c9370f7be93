/// <summary>
/// Writes a number as an ordinal ("2nd") in the language of the given code.
/// </summary>
public static class NumberToOrdinal
{
    public static string ToOrdinal(int number, string languageCode)
    {
        // Only "en", "de" and "hu" get a mark; any other code gives the bare number, e.g. 3 gives
        // "3".
        switch (languageCode)
        {
            case "en":
                return number + EnglishSuffix(number);
            case "de":
            case "hu":
                return number + ".";
            default:
                return number.ToString();
        }
    }

    private static string EnglishSuffix(int number)
    {
        // 11 to 13 take "th" whatever their last digit: 112 gives "112th", while 122 gives
        // "122nd".
        int lastTwo = number % 100;
        if (lastTwo >= 11 && lastTwo <= 13)
        {
            return "th";
        }
        switch (number % 10)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }
}
