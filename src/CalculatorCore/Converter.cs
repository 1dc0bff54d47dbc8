using System.Numerics;

namespace CalculatorCore;

public static class Converter
{
    /// <summary>
    /// Bound for ConvertBigIntToDecimal; values beyond it either way would overflow the decimal cast.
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
        // decimal.MinValue is -decimal.MaxValue, so one bound serves both signs.
        if (bigInt > decimalLimitBI || bigInt < -decimalLimitBI)
        {
            dec = 0;
            return false;
        }
        dec = (decimal)bigInt;
        return true;
    }
}
