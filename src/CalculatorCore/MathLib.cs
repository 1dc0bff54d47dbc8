/*
 * Provides the calculator's arithmetic on decimal and BigInteger values and rejects bad input by
 * throwing rather than by returning a special value. Pow raises to integer exponents by repeated
 * squaring. Root finds an n-th root by bisection and calls Pow on each trial midpoint.
 * BinomialCoefficient calls Factorial for the smaller half of its ratio.
 */
using System.Numerics;

namespace CalculatorCore;

public static class MathLib
{

    public static decimal Add(decimal num1, decimal num2) => num1 + num2;

    public static decimal Subtract(decimal minuend, decimal subtrahend) => minuend - subtrahend;

    public static decimal Multiply(decimal num1, decimal num2) => num1 * num2;

    public static decimal Divide(decimal divident, decimal divisor) => divident / divisor;

    /// <summary>
    /// Multiplies num down to 1, so 0 returns the starting 1; values below 0 or above 50000 are
    /// rejected before any work.
    /// </summary>
    public static BigInteger Factorial(BigInteger num)
    {
        if(num < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(num));
        }
        else if(num > 50000)
        {
            throw new ArgumentOutOfRangeException(nameof(num));
        }

        BigInteger resultNum = 1;
        for(BigInteger i = num; i > 0; i--)
        {
            resultNum *= i;
        }

        return resultNum;
    }

    /// <summary>
    /// Only whole-number exponents are accepted, after 0^0 and 0 raised to a negative power are
    /// rejected. A negative exponent is computed as the positive power and then inverted.
    /// </summary>
    public static decimal Pow(decimal powBase, decimal powExponent)
    {
        if(powExponent == 0 && powBase == 0)
        {
            throw new ArgumentException();
        }
        else if(powBase == 0 && powExponent < 0)
        {
            throw new DivideByZeroException();
        }
        else if(powExponent != decimal.Truncate(powExponent))
        {
            throw new NotImplementedException();
        }

        if (powExponent == 0)
        {
            return 1M;
        }
        if(!Converter.ConvertDecimalToBigInt(powExponent, out BigInteger exponentBigInt))
        {
            throw new NotImplementedException();
        }

        bool expIsNegative = exponentBigInt < 0;
        if(expIsNegative)
        {
            exponentBigInt = -exponentBigInt;
        }

        decimal result = 1;
        decimal currentPower = powBase;

        // Reads the exponent's binary digits from the low end and multiplies in the current square
        // for each 1 bit. Example 3^5 (binary 101): result 3, square to 9, square to 81, then
        // result 3*81 = 243.
        while(exponentBigInt > 0)
        {
            if (exponentBigInt % 2 == 1)
            {
                result *= currentPower;
            }

            exponentBigInt /= 2;
            // The square after the last bit would never be used, so skipping it avoids an
            // OverflowException that the result itself would not cause.
            if (exponentBigInt > 0)
            {
                currentPower *= currentPower;
            }
        }

        return expIsNegative ? 1 / result : result;
    }

    public static decimal Root(decimal index, decimal radicand)
    {
        if(index <= 0 || decimal.Truncate(index) != index)
        {
            throw new ArgumentOutOfRangeException();
        }
        else if((int)index % 2 == 0 && radicand < 0)
        {
            throw new ArgumentException();
        }

        decimal left;
        decimal right;

        // The start interval holds the root: [0,r] for r at least 1, [r,1] between 0 and 1, [-1,r]
        // between -1 and 0, and [r,0] otherwise, including r = 0.
        if (radicand >= 1)
        {
            left = 0.0M;
            right = radicand;
        }
        else if(radicand < 1 && radicand > 0)
        {
            left = radicand;
            right = 1.0M;
        }
        else if(radicand > -1 && radicand < 0)
        {
            left = -1.0M;
            right = radicand;
        }
        else
        {
            left = radicand;
            right = 0.0M;
        }

        decimal m = 0;

        // Bisects for up to 100001 steps and returns early on an exact match. Example cube root of
        // 8: midpoint 4 gives 64-8 > 0, so right becomes 4, and the next midpoint 2 matches
        // exactly.
        for(int i = 100_000; i >= 0; i--)
        {
            m = (right + left) / 2;
            try
            {
                decimal mRadicand = Pow(m, index) - radicand;
                if(mRadicand == 0.0M)
                {
                    return m;
                }
                else if(mRadicand < 0.0M)
                {
                    left = m;
                }
                else
                {
                    right = m;
                }
            }
            catch(OverflowException)
            {
                // An overflow in Pow counts as the midpoint lying above the root.
                right = m;
            }
        }

        return m;
    }

    public static BigInteger BinomialCoefficient(BigInteger n, BigInteger k)
    {
        if(n < 0 || k < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        else if(k > n)
        {
            throw new ArgumentException();
        }

        BigInteger t;
        BigInteger c;

        // Computes n!/(t!·c!) as the product n down to t+1 divided by c!, where t is the larger of
        // k and n-k. Example n=5, k=2: t=3, c=2, the product is 20, and 20/2 gives 10.
        if (k * 2 > n)
        {
            t = k;
            c = n - k;
        }
        else
        {
            t = n - k;
            c = k;
        }

        BigInteger above = 1;
        for(BigInteger i = n; i > t; i--)
        {
            above *= i;
        }

        BigInteger under = Factorial(c);
        above /= under;

        return above;
    }
}
