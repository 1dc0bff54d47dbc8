namespace CalculatorCore.tokens
{
    /// <summary>
    /// The comma between a function's arguments.
    /// </summary>
    public class ArgumentSeparatorToken : IToken
    {
    }
}
