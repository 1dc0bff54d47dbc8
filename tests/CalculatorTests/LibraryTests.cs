/*
 * Tests the core pipeline and then Calculator and MathLib on their own. Solve chains Tokenize,
 * ParseToRpn and SolveRPN, then Detokenizes the result, in that order. An error raised at any of
 * these stages surfaces as the exception that an invalid-input case expects.
 */
using System.Numerics;
using CalculatorCore;
using CalculatorCore.tokens;

namespace CalculatorTests;

public class LibraryTests
{
    static string Solve(string expression)
    {
        var tokenizer = new Tokenizer();
        return tokenizer.Detokenize(Solver.SolveRPN(new Parser().ParseToRpn(tokenizer.Tokenize(expression))));
    }

    [Fact]
    public void Pipeline_HonoursPrecedenceBracketsAndSpecialOperators()
    {
        // Traces as 2 + 3*9 - 6 + 4*10 = 63, where 2√16 is 4 and 5C2 is 10, so ^, !, √ and C all
        // bind tighter than * and +.
        Assert.Equal("63.0", Solve("2 + 3*(4-1)^2 - 3! + 2√16 * 5C2"));
    }

    [Theory]
    [InlineData("(1+2", typeof(ArgumentException))]
    [InlineData("1+2)", typeof(ArgumentException))]
    [InlineData("", typeof(ArgumentException))]
    [InlineData("1/0", typeof(Exception))]
    [InlineData("1.2.3", typeof(FormatException))]
    public void Pipeline_RejectsInvalidExpressions(string expression, Type exceptionType)
    {
        Assert.Throws(exceptionType, () => Solve(expression));
    }

    [Fact]
    public void Detokenize_PutsThePointAfterTheSignOfALongNegativeInteger()
    {
        Assert.Equal("-1." + new string('0', 23) + "E29", new Tokenizer().Detokenize(new BigIntegerToken(-BigInteger.Pow(10, 29))));
    }

    [Theory]
    [InlineData("12", 12)]
    [InlineData("1+2", 3)]
    [InlineData("5-3", 2)]
    [InlineData("-2*3", -6)]
    [InlineData("2*-3", -6)]
    [InlineData("1.5", 1.5)]
    [InlineData("(1+(2))*3", 9)]
    public void Calculator_EvaluatesItsExpression(string expression, double expected)
    {
        Assert.Equal(expected, new Calculator { expression = expression }.Evaluate());
    }

    [Fact]
    public void MathLib_KeepsItsRules()
    {
        // Rules checked: a negative exponent gives the reciprocal, an even root of a negative
        // number is rejected while an odd root is allowed, Factorial refuses 50001, and C refuses
        // k greater than n.
        Assert.Equal(0.25M, MathLib.Pow(2, -2));
        Assert.Throws<ArgumentException>(() => MathLib.Root(2, -4));
        Assert.Equal(-2M, MathLib.Root(3, -8));
        Assert.Throws<ArgumentOutOfRangeException>(() => MathLib.Factorial(50001));
        Assert.Throws<ArgumentException>(() => MathLib.BinomialCoefficient(2, 3));
    }
}
