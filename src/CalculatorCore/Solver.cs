/*
 * Evaluates a reverse Polish token queue on a value stack and returns the single token left.
 * SolveRPN dequeues each token, pushes numbers and hands functions and operators to one of two
 * SolveFunction overloads. Factorial, power, n-th root, square root and binomial operators are
 * first rewritten as function tokens, so the symbol and name forms share one evaluation path. Each
 * overload pops its operands, converts them with getDecimalOperand or getBigIntegerOperand, calls
 * MathLib and returns a DecimalToken or BigIntegerToken. MathLib failures are rethrown as a
 * general Exception whose message names the expression and the reason.
 */
using System.Numerics;
using CalculatorCore.tokens;
using CalculatorCore.tokens.TokenTypes;

namespace CalculatorCore
{
    public class Solver
    {
        /// <summary>
        /// Dequeues as it goes, so the caller's queue is empty afterwards.
        /// </summary>
        public static IToken SolveRPN(Queue<IToken> RPN)
        {
            Stack<IToken> computeStack = new Stack<IToken>();

            while (RPN.Count > 0)
            {
                IToken currentToken = RPN.Dequeue();
                switch (currentToken)
                {
                    case DecimalToken:
                        computeStack.Push(currentToken);
                        break;

                    case FunctionToken ft:
                        computeStack.Push(SolveFunction(ft, computeStack));
                        break;

                    case OperatorToken ot:
                        // convertOperatorToFunction replaces currentToken through ref only for the
                        // five mapped operators, and every other operator goes to the
                        // OperatorToken overload unchanged.
                        if (convertOperatorToFunction(ot, ref currentToken) && currentToken is FunctionToken convertedFt)
                        {
                            computeStack.Push(SolveFunction(convertedFt, computeStack));
                        }
                        else
                        {
                            computeStack.Push(SolveFunction(ot, computeStack));
                        }
                        break;
                }
            }

            
            // A well-formed expression leaves exactly one value. Spare operands, as in a queue of
            // 2 and 3 with no operator, leave more, and an empty queue leaves none.
            if (computeStack.Count != 1)
            {
                Console.WriteLine(computeStack.Count());
                throw new ArgumentException("The given RPN queue is invalid");
            }

            return computeStack.Pop();
        }

        /// <summary>
        /// Pops the right-hand operand but only peeks the left one, which each two-operand case
        /// pops after its null check, while one-operand cases leave it on the stack. Because the
        /// left operand lies deeper, "2 3 pow" pops 3 first and computes 2^3.
        /// </summary>
        private static IToken SolveFunction(FunctionToken ft, Stack<IToken> opStack)
        {
            if (opStack.Count < 1)
            {
                throw new ArgumentException($"The given function ({ft.Value}) does not have enough operands to work with");
            }
            IToken operand1 = opStack.Pop();
            IToken? operand2 = null;
            if (opStack.Count > 0)
                operand2 = opStack.Peek();

            switch (ft.Value)
            {
                // Factorial needs a whole number: a DecimalToken 5.0 converts to 5, while 5.5
                // fails conversion and raises the out-of-range exception. The result is a
                // BigIntegerToken, so it is not held to decimal's range.
                case FunctionType.Factorial:
                    if (getBigIntegerOperand(operand1, out BigInteger op0))
                    {
                        try
                        {
                            return new BigIntegerToken(MathLib.Factorial(op0));
                        }
                        catch(Exception e)
                        {
                            throw new Exception($"Could not perform {op0}!\nReason: {e.Message}");
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ft.Value}) received numbers out of its operational range");
                    }
                case FunctionType.Pow:
                    if(operand2 == null)
                    {
                        throw new ArgumentException($"The given function ({ft.Value}) does not have enough operands to work with");
                    }
                    opStack.Pop();
                    // Power works in decimal, so a BigIntegerToken operand beyond
                    // ±decimal.MaxValue fails conversion here.
                    if(getDecimalOperand(operand1, out decimal op1) && getDecimalOperand(operand2, out decimal op2))
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Pow(op2, op1));
                        }catch(Exception ex)
                        {
                            throw new Exception($"Could not perform {op2}^{op1}\nReason: {ex.Message}");
                        }
                       
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ft.Value}) received numbers out of its operational range");
                    }
                case FunctionType.Root:
                    if (operand2 == null)
                    {
                        throw new ArgumentException($"The given function ({ft.Value}) does not have enough operands to work with");
                    }
                    opStack.Pop();
                    // op3 is the deeper operand, the index, and op4 is the radicand, so both "3√8"
                    // and "root(3,8)" reach Root(3, 8) and give 2.
                    if (getDecimalOperand(operand1, out decimal op4) && getDecimalOperand(operand2, out decimal op3))
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Root(op3, op4));
                        }
                        catch(Exception ex)
                        {
                            throw new Exception($"Could not perform root({op3},{op4})\nReason: {ex.Message}");
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ft.Value}) received numbers out of its operational range");
                    }
                case FunctionType.Sqrt:
                    // Square root is Root with index 2, so a negative operand ends in Root's
                    // ArgumentException, wrapped here.
                    if (getDecimalOperand(operand1, out decimal op5))
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Root(2M, op5));
                        }
                        catch(Exception ex)
                        {
                            throw new Exception($"Could not perform sqrt({op5})\nReason: {ex.Message}");

                        }

                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ft.Value}) received numbers out of its operational range");

                    }
                case FunctionType.BinomialCoefficient:
                    if (operand2 == null)
                    {
                        throw new ArgumentException($"The given function ({ft.Value}) does not have enough operands to work with");
                    }
                    opStack.Pop();
                    // The deeper operand is n and the top one is k, so "5C2", queued as 5 2 then
                    // the operator, gives BinomialCoefficient(5, 2) = 10.
                    if (getBigIntegerOperand(operand1, out BigInteger op7) && getBigIntegerOperand(operand2, out BigInteger op6))
                    {
                        try
                        {
                            return new BigIntegerToken(MathLib.BinomialCoefficient(op6, op7));
                        }
                        catch (Exception ex)
                        {
                            throw new Exception($"Could not perform ({op6} C {op7})\nReason: {ex.Message}");
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ft.Value}) received numbers out of its operational range");
                    }
                default:
                    throw new Exception($"Unsupported function: {ft.Value}");

            }

        }

        /// <summary>
        /// Evaluates arithmetic operators with the same operand handling as the function overload:
        /// operand1 is the popped right-hand side, and operand2 is the left side, peeked here and
        /// popped only by binary cases.
        /// </summary>
        private static IToken SolveFunction(OperatorToken ot, Stack<IToken> opStack)
        {
            if(opStack.Count < 1)
            {
                throw new ArgumentException($"The given function ({ot.Value}) does not have enough operands to work with");
            }
            IToken operand1 = opStack.Pop();
            IToken? operand2 = null;
            if (opStack.Count > 0)
                operand2 = opStack.Peek();

            switch (ot.Value)
            {
                // Returns the operand token as it is, so a BigIntegerToken keeps its type; every
                // other case here yields a DecimalToken.
                case OperatorType.UnaryPlus:
                    return operand1;
                case OperatorType.UnaryMinus:
                    // Negation is computed in decimal as 0 minus the value, so a BigIntegerToken
                    // outside decimal range cannot be negated; "-28!" evaluates 28! first and then
                    // fails here.
                    if (getDecimalOperand(operand1, out decimal op) )
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Subtract(0.0M, op));
                        }catch(Exception ex)
                        {
                            throw new Exception($"Could not perform -{op}\nReason: {ex.Message}");
                        }
                       
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ot.Value}) received numbers out of its operational range");

                    }
                case OperatorType.Add:
                    if (operand2 == null)
                    {
                        throw new ArgumentException($"The given function ({ot.Value}) does not have enough operands to work with");
                    }
                    opStack.Pop();

                    // A BigIntegerToken operand is converted to decimal first; 28! exceeds
                    // decimal.MaxValue, so "28!+1" raises the out-of-range exception, while
                    // "27!+1" works.
                    if (getDecimalOperand(operand1, out decimal op1) && getDecimalOperand(operand2, out decimal op2))
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Add(op2, op1));
                        }
                        catch(Exception ex)
                        {
                            throw new Exception($"Could not perform ({op2} + {op1})\nReason: {ex.Message}");
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ot.Value}) received numbers out of its operational range");
                    }
                case OperatorType.Subtract:
                    if (operand2 == null)
                    {
                        throw new ArgumentException($"The given function ({ot.Value}) does not have enough operands to work with");
                    }
                    opStack.Pop();

                    // op4 is the deeper, left-hand token, so "8-3" queued as 8 3 - computes
                    // Subtract(8, 3) = 5.
                    if (getDecimalOperand(operand1, out decimal op3) && getDecimalOperand(operand2, out decimal op4))
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Subtract(op4, op3));
                        }
                        catch(Exception ex)
                        {
                            throw new Exception($"Could not perform ({op4} - {op3})\nReason: {ex.Message}");
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ot.Value}) received numbers out of its operational range");
                    }
                case OperatorType.Multiply:
                    if (operand2 == null)
                    {
                        throw new ArgumentException($"The given function ({ot.Value}) does not have enough operands to work with");
                    }
                    opStack.Pop();

                    // A product beyond decimal range throws OverflowException from the decimal
                    // operator, and the catch wraps it like any other failure.
                    if (getDecimalOperand(operand1, out decimal op5) && getDecimalOperand(operand2, out decimal op6))
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Multiply(op6, op5));
                        }
                        catch (Exception ex)
                        {
                            throw new Exception($"Could not perform ({op6} * {op5})\nReason: {ex.Message}");
                        }

                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ot.Value}) received numbers out of its operational range");
                    }
                case OperatorType.Divide:
                    if (operand2 == null)
                    {
                        throw new ArgumentException($"The given function ({ot.Value}) does not have enough operands to work with");
                    }
                    opStack.Pop();

                    // Dividing by zero throws from the decimal operator and is wrapped, so "8/0"
                    // reports "Could not perform (8 / 0)" with the reason.
                    if (getDecimalOperand(operand1, out decimal op7) && getDecimalOperand(operand2, out decimal op8))
                    {
                        try
                        {
                            return new DecimalToken(MathLib.Divide(op8, op7));
                        }catch(Exception ex)
                        {
                            throw new Exception($"Could not perform ({op8} / {op7})\nReason: {ex.Message}");
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException($"The given function ({ot.Value}) received numbers out of its operational range");
                    }
                default:
                    throw new Exception($"Unsupported operator: {ot}");

            }


        }

        /// <summary>
        /// DecimalToken values pass through, and BigIntegerToken values convert only within
        /// ±decimal.MaxValue; any other token type gives false with 0.
        /// </summary>
        private static bool getDecimalOperand(IToken token, out decimal op)
        {

            switch (token)
            {
                case DecimalToken dt:
                    op = dt.Value;
                    return true;
                case BigIntegerToken it:
                    return Converter.ConvertBigIntToDecimal(it.Value, out op);

            }

            op = 0;
            return false;
        }

        /// <summary>
        /// BigIntegerToken values pass through, and DecimalToken values convert only when whole
        /// (7.0 gives 7, 7.5 gives false); any other token type gives false with 0.
        /// </summary>
        private static bool getBigIntegerOperand(IToken token, out BigInteger op)
        {

            switch (token)
            {
                case BigIntegerToken it:
                    op = it.Value;
                    return true;
                case DecimalToken dt:
                    return Converter.ConvertDecimalToBigInt(dt.Value, out op);
            }

            op = 0;
            return false;
        }

        /// <summary>
        /// Maps each operator that shares evaluation with a named function to a new FunctionToken
        /// through ref; for any other operator, token is left untouched and false is returned.
        /// </summary>
        private static bool convertOperatorToFunction(OperatorToken ot, ref IToken token)
        {
            switch (ot.Value)
            {
                case OperatorType.Factorial:
                    token = new FunctionToken(FunctionType.Factorial);
                    return true;
                case OperatorType.Power:
                    token = new FunctionToken(FunctionType.Pow);
                    return true;
                case OperatorType.NthRoot:
                    token = new FunctionToken(FunctionType.Root);
                    return true;
                case OperatorType.SqRoot:
                    token = new FunctionToken(FunctionType.Sqrt);
                    return true;
                case OperatorType.BinomialCoefficient:
                    token = new FunctionToken(FunctionType.BinomialCoefficient);
                    return true;
                default:
                    return false;
            }
        }
    }
}
