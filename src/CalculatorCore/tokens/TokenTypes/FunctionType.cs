/*
 * Lists the eight functions that a FunctionToken can name.
 */
namespace CalculatorCore.tokens.TokenTypes
{
    public enum FunctionType
    {
        Sin,
        Cos,
        Tan,
        Factorial,
        Pow,
        Root,
        Sqrt,
        BinomialCoefficient
    }
}
