/*
 * Wraps one decimal number as a token whose value is fixed when built.
 */
namespace CalculatorCore.tokens
{
    public class DecimalToken : IToken
    {
        public decimal Value { get; }

        public DecimalToken(decimal value)
        {
            Value = value;
        }
    }
}
