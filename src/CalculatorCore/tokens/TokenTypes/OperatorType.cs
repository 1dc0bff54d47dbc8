/*
 * Lists the operators an OperatorToken can name; unary plus and minus are kept apart from Add and
 * Subtract.
 */
namespace CalculatorCore.tokens.TokenTypes
{
    public enum OperatorType
    {
        UnaryPlus,
        UnaryMinus,
        Add,
        Subtract,
        Multiply,
        Divide,
        Power,
        Factorial,
        NthRoot,
        SqRoot,
        BinomialCoefficient
    }
}
