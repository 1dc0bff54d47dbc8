/*
 * Runs the StandardDeviation program's non-public static Main by reflection, feeding it standard
 * input from a string and capturing standard output. For "2 4" the expected output is the sample
 * deviation √2; for a single value it is empty.
 */
using System.Reflection;

// Main reads and writes the process's console, which no other test may use meanwhile.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalculatorTests;

public class StandardDeviationTests
{
    [Theory]
    [InlineData("2 4", "1.4142135623730950488016887242")]
    [InlineData("5", "")]
    public void Main_PrintsSampleStandardDeviationOfStandardInput(string input, string expected)
    {
        var main = Assembly.Load("StandardDeviation").GetType("Program")!.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;
        var output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        main.Invoke(null, new object[] { Array.Empty<string>() });
        Assert.Equal(expected, output.ToString().Trim());
    }
}
