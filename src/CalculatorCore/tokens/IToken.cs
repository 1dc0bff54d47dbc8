namespace CalculatorCore.tokens
{
    /// <summary>
    /// One unit of an expression as the Tokenizer reads it: a number, operator, function,
    /// parenthesis or comma.
    /// </summary>
    public interface IToken
    {
    }
}
