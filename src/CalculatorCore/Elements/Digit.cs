/*
 * Token for a non-operator character or a computed number's text.
 */
namespace CalculatorCore.Elements
{
    public class Digit : BasicElement
    {
        public string value;

        public Digit(string value)
        {
            this.value = value;
        }
    }
}
