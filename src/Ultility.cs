using System;
using System.Globalization;

public class Ultility
{
    /// <summary>The short form: 10000 is "10K", 1500000 "1.5M"; under 1000 as it is.</summary>
    public static string FormatNumber(long value)
    {
        string[] units = { "", "K", "M", "B" };
        decimal number = value;
        int unit = 0;
        while (Math.Abs(number) >= 1000 && unit < units.Length - 1)
        {
            number /= 1000;
            unit++;
        }
        return (Math.Floor(number * 10) / 10).ToString(CultureInfo.InvariantCulture) + units[unit];
    }

    /// <summary>The digits with "." between thousands: 150000 is "150.000".</summary>
    public static string CoinToStringNoMark(long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture).Replace(",", ".");
    }
}
