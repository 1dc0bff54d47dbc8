using System.Numerics;

namespace CalculatorCore;

public static class Converter
{
    /// <summary>
    /// Upper bound for ConvertBigIntToDecimal; values above it would overflow the decimal cast.
    /// </summary>
    static BigInteger decimalLimitBI = BigInteger.Parse(decimal.MaxValue.ToString());
    public static bool ConvertDecimalToBigInt(decimal dec, out BigInteger bigInt)
    {
        //if decimal.Truncate(dec) is not equal to dec, it is not an integer
        if (dec != decimal.Truncate(dec))
        {
            bigInt = 0;
            return false;
        }
        bigInt = (BigInteger)dec;
        return true;
    }

    public static bool ConvertBigIntToDecimal(BigInteger bigInt, out decimal dec)
    {
        // Only the upper bound is checked, so a BigInteger below decimal.MinValue still reaches
        // the cast.
        if (bigInt > decimalLimitBI)
        {
            dec = 0;
            return false;
        }
        dec = (decimal)bigInt;
        return true;
    }
}
