/*
 * Marks an opening parenthesis when IsOpen is true and a closing one otherwise.
 */
namespace CalculatorCore.tokens
{
    public class ParenthesisToken : IToken
    {
        public bool IsOpen { get; }

        public ParenthesisToken(bool isOpen)
        {
            IsOpen = isOpen;
        }
    }
}
