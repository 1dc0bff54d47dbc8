/*
 * Wraps one FunctionType as a read-only token that names a function in an expression.
 */
using CalculatorCore.tokens.TokenTypes;

namespace CalculatorCore.tokens
{
    public class FunctionToken : IToken
    {
        public FunctionType Value { get; }

        public FunctionToken(FunctionType value)
        {
            Value = value;
        }
    }
}
