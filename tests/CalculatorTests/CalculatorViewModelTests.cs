/*
 * Tests CalculatorViewModel only through its public members. Evaluate either puts the result into
 * Expression, or empties Expression and fills ErrorText until the next good evaluation. AddChar
 * builds the display one key at a time. Evaluated is the shared helper: it sets an expression and
 * evaluates it once. One test swaps the current culture and puts it back in finally, so the tests
 * that follow keep their own culture.
 */
using System.Globalization;
using CalculatorGUI.ViewModels;

namespace CalculatorTests;

public class CalculatorViewModelTests
{
    static CalculatorViewModel Evaluated(string expression)
    {
        var viewModel = new CalculatorViewModel { Expression = expression };
        viewModel.Evaluate();
        return viewModel;
    }

    [Theory]
    [InlineData("(1+2)*3", "9")]
    [InlineData("2/21", "0.09523809523809523809523810")]
    [InlineData("5000000000000000000000000000*10", "50000000000000000000000000000")]
    public void Evaluate_ShowsResultInDisplay(string expression, string display)
    {
        Assert.Equal(display, Evaluated(expression).Expression);
    }

    [Fact]
    public void Evaluate_ShowsErrorUntilNextGoodEvaluation()
    {
        var viewModel = Evaluated("1/0");
        Assert.Equal("", viewModel.Expression);
        Assert.Contains("divide by zero", viewModel.ErrorText);

        viewModel.Expression = "2*3*4";
        viewModel.Evaluate();
        Assert.Equal("24", viewModel.Expression);
        Assert.Equal("", viewModel.ErrorText);
    }

    [Fact]
    public void KeysAndEvaluate_ReadThePointUnderACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, so this checks that typed points are still
        // read as decimal points.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var viewModel = new CalculatorViewModel();
            // The second point after 2.5 is dropped, as the AddChar cases show, so this evaluates
            // 2.5/3 = 0.8333…
            foreach (var key in "2.5./3")
            {
                viewModel.AddChar(key.ToString());
            }
            viewModel.Evaluate();
            Assert.Equal("0.83333333333333333333333333", viewModel.Expression);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    /// <summary>
    /// Per these cases, a second point in one number is dropped, a lone minus on an empty display
    /// is ignored, a leading zero gives way to the next digit, and ".-5" becomes "(0-5".
    /// </summary>
    [Theory]
    [InlineData("1.5", "1.5")]
    [InlineData(".", ".")]
    [InlineData("1+2.", "1+2.")]
    [InlineData("1.5.", "1.5")]
    [InlineData("(1+2)*3", "(1+2)*3")]
    [InlineData("-", "")]
    [InlineData("05", "5")]
    [InlineData(".-5", "(0-5")]
    public void AddChar_KeysBuildTheDisplay(string keys, string display)
    {
        var viewModel = new CalculatorViewModel();
        foreach (var key in keys)
        {
            viewModel.AddChar(key.ToString());
        }
        Assert.Equal(display, viewModel.Expression);
    }
}
