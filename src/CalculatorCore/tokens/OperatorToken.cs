/*
 * Wraps one OperatorType as a read-only token that names an operator in an expression.
 */
using CalculatorCore.tokens.TokenTypes;

namespace CalculatorCore.tokens
{
    public class OperatorToken : IToken
    {
        public OperatorType Value { get; }

        public OperatorToken(OperatorType value)
        {
            Value = value;
        }
    }
}
