/*
 * Reads whitespace-separated decimals from standard input until end of stream, keeping a running
 * count, sum and sum of squares, then prints the sample standard deviation from those totals.
 */
using System;

class Program
{
    static void Main(string[] args)
    {
        string line;
        decimal count = 0m, sum = 0m, sumSq = 0m;
        char[] sep = new char[] { ' ', '\t' };

        while ((line = Console.ReadLine()) != null)
        {
            foreach (string p in line.Split(sep, StringSplitOptions.RemoveEmptyEntries))
            {
                // A token that is not a decimal makes Parse throw, ending the run.
                decimal x = decimal.Parse(p);
                sum   = CalculatorCore.MathLib.Add(sum, x);
                decimal xSq = CalculatorCore.MathLib.Pow(x, 2);
                sumSq = CalculatorCore.MathLib.Add(sumSq, xSq);
                count = CalculatorCore.MathLib.Add(count, 1);
            }
        }

        // With fewer than two values the n − 1 divisor would be zero, so nothing is printed.
        if (count < 2m) return;

        // Example: inputs 1, 2, 3 give sum 6, sumSq 14 and mean² 4, so varNum is 14 − 12 = 2 and
        // variance is 2 / 2 = 1.
        decimal meanSq = CalculatorCore.MathLib.Pow(CalculatorCore.MathLib.Divide(sum, count), 2);
        decimal nMean = CalculatorCore.MathLib.Multiply(count, meanSq);
        decimal varNum = CalculatorCore.MathLib.Subtract(sumSq, nMean);
        decimal varDen = CalculatorCore.MathLib.Subtract(count, 1);
        decimal variance = CalculatorCore.MathLib.Divide(varNum, varDen);
        Console.WriteLine(CalculatorCore.MathLib.Root(2, variance));
    }
}
