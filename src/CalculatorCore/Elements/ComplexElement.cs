/*
 * A token holding a nested list of elements, starting empty.
 */
using System.Collections.Generic;

namespace CalculatorCore.Elements
{
    public class ComplexElement : BasicElement
    {
        public List<BasicElement> Elements { get; set; } = new List<BasicElement>();

    }

}
