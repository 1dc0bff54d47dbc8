/*
 * Common base of the tokens Calculator builds from each character.
 */
namespace CalculatorCore.Elements
{
    public class BasicElement
    {
        public int Position { get; }
    }
}
