/*
 * Token that keeps only the first character of the string given.
 */
namespace CalculatorCore.Elements
{
    public class Operator : BasicElement
    {
        public char op;

        public Operator(string op)
        {
            this.op = op[0];
        }
    }
}
