/*
 * Keeps the text of an arithmetic expression and evaluates it by turning it into one-character
 * tokens: Analyze makes each character an Operator or a Digit, and Evaluate works on that list.
 * Evaluate finds the last closing bracket and its matching opening one, and narrows to the group's
 * contents until no bracket is left. It reduces them with SimplifyFormula and SimplyfiedToDouble,
 * puts the value in place of the group, writes the list back to expression and calls itself again.
 * The editing methods change only the expression string; elements is rebuilt from it on each
 * Evaluate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Numerics;

namespace CalculatorCore
{
    public class Calculator
    {
        /// <summary>
        /// Hands out the same list the calculator rebuilds, so callers see the tokens of the latest
        /// Analyze rather than a snapshot.
        /// </summary>
        public IReadOnlyList<Elements.BasicElement> GetElements()
        {
            return this.elements;
        }

        /// <summary>
        /// One token per character of expression, rebuilt by Analyze and then spliced by Evaluate
        /// as bracket groups are replaced.
        /// </summary>
        public List<Elements.BasicElement> elements { get; private set; }
        public string expression { get; set; }

        public Calculator()
        {
            this.expression = "";
            this.elements = new List<Elements.BasicElement>();
        }

        /// <summary>
        /// Checks single characters only; anything not listed, digits and any other letter, becomes
        /// a Digit in Analyze. The point counts as an operator here, and SimplifyFormula joins it
        /// back into its number.
        /// </summary>
        public bool IsOperator(string character)
        {
            switch  (character)
            {
                case "+":
                case "-":
                case "/":
                case "*":
                case "^":
                case "√":
                case "!":
                case "C":
                case ".":
                case "(":
                case ")":
                    return true;
                default:
                    return false;
            }
        }

        public void Analyze()
        {
            // Cleared first so a second call does not append to the previous tokens; a number such
            // as "12" becomes two Digits that SimplifyFormula concatenates.
            elements.Clear();
            foreach (var character in this.expression)
            {
                var charString = character.ToString();
                Elements.BasicElement element = IsOperator(charString) ? new Elements.Operator(charString) : new Elements.Digit(charString);
                this.elements.Add(element);
            }
        }

        /// <summary>
        /// Each call removes one bracket group. Example: "2*(3+4)" gives tokens 2 * ( 3 + 4 ), the
        /// group spans indexes 2 to 6, offset becomes 3 and the copy is 3 + 4, worth 7; indexes 2
        /// through 6 are replaced by "7", expression becomes "2*7" and the recursive call returns
        /// 14.
        /// </summary>
        public double Evaluate()
        {
            Analyze();
            var elementsCopy = new List<Elements.BasicElement>(this.elements);
            // Stays null when the first copy has no brackets, which is the case that ends the
            // recursion.
            Parameters? parameters = null;
            // Narrows the copy to the inside of the group until no bracket is left; offset is the
            // copy's start in elements.
            var offset = 0;
            while (!IsSimpleExpression(elementsCopy))
            {
                parameters = FindParameters(elementsCopy);
                // Indexes from FindParameters are relative to the current copy, so the copy's
                // start is added up over the loop.
                offset += parameters.Value.startIndex + 1;
                elementsCopy = elementsCopy.GetRange(parameters.Value.startIndex + 1, parameters.Value.endIndex - parameters.Value.startIndex - 1);
            }
            var result = EvaluateSimpleExpression(elementsCopy);
            if (parameters == null)
            {
                return result;
            }
            var parametersToReplace = new List<Elements.BasicElement>();
            // Invariant culture keeps the point as '.', which Analyze reads back as the point
            // operator; a negative value's '-' becomes an Operator on the next Analyze.
            parametersToReplace.Add(new Elements.Digit(result.ToString(CultureInfo.InvariantCulture)));
            // offset - 1 is the group's '(' and offset + Count its ')', so both brackets go with
            // the contents and one Digit takes their place.
            ReplaceExpression(elements, offset - 1, offset + elementsCopy.Count, parametersToReplace);
            // Evaluate analyzes the expression again, so the replaced elements are written back to it.
            expression = string.Concat(elements.Select(element => element is Elements.Digit digit ? digit.value : ((Elements.Operator)element).op.ToString()));
            return Evaluate();
        }

        /// <summary>
        /// Any '(' or ')' Operator makes it false; an empty list counts as simple.
        /// </summary>
        public bool IsSimpleExpression(List<Elements.BasicElement> elements)
        {
            foreach(var element in elements)
            {
                if (element is Elements.Operator && (((Elements.Operator)element).op == '(' || ((Elements.Operator)element).op == ')'))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks left from the end to the last ')', then keeps a depth counter, starting at 1 for
        /// that bracket, until the '(' that brings it to zero. For "(1)+(2)" it returns 4 and 6.
        /// The list must hold a ')' with a matching '(' to its left, as the scans do not check
        /// bounds.
        /// </summary>
        public Parameters FindParameters(List<Elements.BasicElement> elements)
        {
            int count = 1;
            int i = elements.Count-1;
            while (!(elements[i] is Elements.Operator && ((Elements.Operator)elements[i]).op == ')')){
                i--;
            }
            Parameters parameters = new Parameters(i);
            i--;
            while (count!=0)
            {
                if (elements[i] is Elements.Operator && ((Elements.Operator)elements[i]).op == '(')
                {
                    count--;
                } else if(elements[i] is Elements.Operator && ((Elements.Operator)elements[i]).op == ')')
                {
                    count++;
                }
                i--;
            }
            // The loop stops one step past the '(', so one is added back.
            parameters.startIndex = i+1;
            return parameters;
        }

        /// <summary>
        /// Inclusive indexes of a group's '(' and ')' within the list given to FindParameters.
        /// </summary>
        public struct Parameters
        {
            public int startIndex;
            public int endIndex;

            public Parameters(int endIndex)
            {
                this.endIndex = endIndex;
            }
        }

        public double EvaluateSimpleExpression(List<Elements.BasicElement> elements)
        {
            if (!IsSimpleExpression(elements))
            {
                throw new InvalidOperationException("Cannot evaluate: expression is not simple");
            }

            // SimplifyFormula leaves one Digit per term, which the sum over the whole list then
            // adds up.
            var simplified = SimplifyFormula(elements);
            return SimplyfiedToDouble(simplified, 0, simplified.Count - 1);
        }

        /// <summary>
        /// With add set, splits at every '+'; otherwise at '+' and at a '-' directly after a Digit,
        /// so a leading '-' or one after another operator stays with its operand. A '+' separator
        /// is dropped and a '-' one starts the next part, so that part is negative; the result
        /// always has at least one part, possibly empty.
        /// </summary>
        public List<List<Elements.BasicElement>> SplitExpression(List<Elements.BasicElement> elements, bool add)
        {
            var result = new List<List<Elements.BasicElement>>();
            var element = new List<Elements.BasicElement>();
            for (int i = 0; i < elements.Count; i++)
            {
                if (add && elements[i] is Elements.Operator && ((Elements.Operator)elements[i]).op.Equals('+') || !add && elements[i] is Elements.Operator && (((Elements.Operator)elements[i]).op.Equals('+') || ((Elements.Operator)elements[i]).op.Equals('-') && i > 0 && elements[i-1] is Elements.Digit))
                {
                    // Copied because element is reused and cleared for the next part.
                    result.Add(new List<Elements.BasicElement>(element));
                    element.Clear();
                    if (((Elements.Operator)elements[i]).op == '-')
                    {
                        element.Add(elements[i]);
                    }
                } else
                {
                    element.Add(elements[i]);
                }
            }
            result.Add(new List<Elements.BasicElement>(element));
            return result;
        }

        /// <summary>
        /// Splits at '+' first, then at binary '-', simplifying each part recursively, so the part
        /// read below holds neither. Example: "2*3+4" splits into 2*3 and 4; the first reads
        /// numbers 2 and 3 with operator '*' and gives "6", the second gives "4", and
        /// SimplyfiedToDouble adds them to 10. Likewise "5-3" yields "5" and "-3".
        /// </summary>
        public List<Elements.BasicElement> SimplifyFormula(List<Elements.BasicElement> elements)
        {

            var splittedExpression = SplitExpression(elements, true);
            if (splittedExpression.Count > 1)
            {
                List<Elements.BasicElement> results = new List<Elements.BasicElement>();
                foreach (var element in splittedExpression)
                {
                    results.AddRange(SimplifyFormula(element));
                }
                return results;
            }

            splittedExpression = SplitExpression(elements, false);
            if (splittedExpression.Count > 1)
            {
                List<Elements.BasicElement> results = new List<Elements.BasicElement>();
                foreach (var element in splittedExpression)
                {
                    results.AddRange(SimplifyFormula(element));
                }
                return results;
            }

            List<double> numbers = new List<double>();
            List<char> operators = new List<char>();
            var number = "";

            foreach (var element in elements)
            {
                switch (element)
                {
                    case Elements.Digit d:
                        number += d.value;
                        break;
                    // A '-' here always stands before its number, as a binary one was split off
                    // above, and two of them cancel; the point joins the digits around it.
                    case Elements.Operator sign when sign.op == '-':
                        number = number == "-" ? "" : "-";
                        break;
                    case Elements.Operator point when point.op == '.':
                        number += point.op;
                        break;
                    // Any other operator ends the number being read and is kept, in order, in
                    // operators.
                    case Elements.Operator op:
                        if (number != "")
                        {
                            numbers.Add(double.Parse(number, CultureInfo.InvariantCulture));
                            number = "";
                        }
                        operators.Add(op.op);
                        break;

                }
            }
            if (number != "")
            {
                numbers.Add(double.Parse(number, CultureInfo.InvariantCulture));
            }
            if (numbers.Count == 1)
            {
                // Written with the current culture, the same one SimplyfiedToDouble uses to parse
                // it back.
                return new List<Elements.BasicElement> { new Elements.Digit(numbers[0].ToString()) };
            }
            // Two numbers are combined with the first operator. '√' takes the first number as the
            // root's degree, so "2√9" gives 3, and 'C' gives n!/(k!(n-k)!) on the truncated
            // values, so "5C2" gives 120/(2*6) = 10. Any other operator leaves the list empty.
            if (numbers.Count == 2)
            {
                List<Elements.BasicElement> result = new List<Elements.BasicElement>();
                if (operators[0] == '-')
                {
                    result.Add(new Elements.Digit((numbers[0]-numbers[1]).ToString()));
                } else if (operators[0] == '*')
                {
                    result.Add(new Elements.Digit((numbers[0] * numbers[1]).ToString()));
                } else if (operators[0] == '/')
                {
                    result.Add(new Elements.Digit((numbers[0] / numbers[1]).ToString()));
                } else if (operators[0] == '^')
                {
                    result.Add(new Elements.Digit((Math.Pow(numbers[0], numbers[1])).ToString()));
                } else if(operators[0] == '√')
                {
                    result.Add(new Elements.Digit((Math.Pow(numbers[1], 1/numbers[0])).ToString()));
                } else if(operators[0] == 'C')
                {
                    // The BigInteger quotient becomes text through the concatenation with an empty
                    // string.
                    result.Add(new Elements.Digit((Factorial((long)numbers[0]) / (Factorial((long)numbers[1]) * Factorial((long)numbers[0] - (long)numbers[1])))+""));
                }
                return result;
            }

            var simplifyPow = SplitExpression(elements, false);
            if(simplifyPow.Count > 1)
            {
                var result = new List<Elements.BasicElement>();
                foreach(var element in simplifyPow)
                {
                    result.AddRange(SimplifyFormula(element));
                }
                return result;
            } else
            {
                return new List<Elements.BasicElement>(elements);
            }
        }


        /// <summary>
        /// BigInteger keeps large factorials such as 25! exact; a negative argument skips the loop
        /// and returns 1.
        /// </summary>
        public BigInteger Factorial(long number)
        {
            BigInteger result = 1;
            if (number == 0)
            {
                return 1;
            }
            else
            {
                for (int i = 1; i <= number; i++)
                {
                    result *= i;
                }
                return result;
            }
        }

        /// <summary>
        /// Works on the inclusive range from startOfInterval to endIntervalIndex, adding up its
        /// Digits, each one a whole term from SimplifyFormula.
        /// </summary>
        public double SimplyfiedToDouble(List<Elements.BasicElement> elements, int startOfInterval, int endIntervalIndex)
        {
            // Starts from sum 0 and factor 1 and returns their product; for Digits "6" and "4"
            // that is 10. A '-' token directly after another operator flips the factor's sign.
            double result = 0;
            double factor = 1;
            for (int i = startOfInterval; i <= endIntervalIndex; i++)
            {
                var element = elements[i];
                if (element is Elements.Digit)
                {
                    // Parsed with the current culture, matching how SimplifyFormula wrote the
                    // value.
                    result += double.Parse(((Elements.Digit)element).value);
                }
                else if (element is Elements.Operator && ((Elements.Operator)element).op == '-' && i>0 && elements[i-1] is Elements.Operator)
                {
                    factor *= -1;
                }
                else if (element is Elements.Operator && ((Elements.Operator)element).op == '^' && elements[i-1] is Elements.Digit)
                {
                    double pow = double.Parse(elements[i + 1].ToString());
                    factor *= Math.Pow(double.Parse(((Elements.Digit)elements[i-1]).value), pow);
                    if (i > 1 && elements[i-2] is Elements.Operator && ((Elements.Operator)elements[i-2]).op == '-')
                    {
                        factor *= -1;
                    }
                    i++;
                }
            }
            return result*factor;
        }

        /// <summary>
        /// A one-character or empty expression is cleared rather than shortened, so the length
        /// never goes below zero.
        /// </summary>
        public void DelElement()
        {
            if (expression.Length-1 > 0)
            {
                expression = expression.Remove(expression.Length - 1);
            } else
            {
                ClrElements();
            }
        }

        public void ClrElements()
        {
            expression = "";
        }

        public void AddElement(string element)
        {
            expression += element;
        }

        /// <summary>
        /// Leaves this instance unchanged and returns a fresh Calculator with an empty element
        /// list, which lets calls be chained as the view model does.
        /// </summary>
        public Calculator Replace(string oldValue, string newValue)
        {
            return new Calculator { expression = expression.Replace(oldValue, newValue) };
        }

        /// <summary>
        /// endIndex is inclusive: start 2 and end 6 remove five elements before newElements go in
        /// at index 2.
        /// </summary>
        public void ReplaceExpression(List<Elements.BasicElement> elements, int startIndex, int endIndex, List<Elements.BasicElement> newElements)
        {
            elements.RemoveRange(startIndex, endIndex - startIndex + 1);
            elements.InsertRange(startIndex, newElements);

        }
    }
}
