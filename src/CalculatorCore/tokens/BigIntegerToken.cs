using System.Numerics;

namespace CalculatorCore.tokens
{
    /// <summary>
    /// An integer result too large for a decimal, such as a factorial or binomial coefficient.
    /// </summary>
    public class BigIntegerToken : IToken
    {
        public BigInteger Value { get; }

        public BigIntegerToken(BigInteger value)
        {
            Value = value;
        }
    }
}
