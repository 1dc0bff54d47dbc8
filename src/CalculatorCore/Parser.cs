/*
 * Rewrites an infix token list into reverse Polish order using the shunting-yard method. Numbers
 * go straight to the output queue, while functions, open parentheses and operators wait on a stack
 * until precedence or a closing parenthesis releases them. The returned queue has the shape that
 * Solver.SolveRPN reads. Parenthesis mismatches raise ArgumentException.
 */
using CalculatorCore.tokens;
using CalculatorCore.tokens.TokenTypes;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalculatorCore
{
    public class Parser
    {

        public Queue<IToken> ParseToRpn(List<IToken> tokens)
        {
            Queue<IToken> outputFlow = new Queue<IToken>();
            Stack<IToken> opStack = new Stack<IToken>();

            foreach (IToken token in tokens)
            {
                switch (token)
                {
                    case DecimalToken:
                        outputFlow.Enqueue(token);
                        break;
                    case FunctionToken:
                        opStack.Push(token);
                        break;
                    case ParenthesisToken pt:
                        // A closing parenthesis flushes everything down to its opening partner,
                        // discards that partner, and then releases a function waiting just beneath
                        // it, so "pow(2,3)" outputs 2 3 pow.
                        if (pt.IsOpen)
                        { 
                            opStack.Push(pt); 
                        }
                        else
                        {
                            while (opStack.Count > 0)
                            {
                                if (opStack.Peek() is ParenthesisToken op && op.IsOpen) break;
                                outputFlow.Enqueue(opStack.Pop());
                            }
                            if (opStack.Count == 0)
                                throw new ArgumentException("Syntax error, missing parenthesis token.");
                            opStack.Pop();
                            if (opStack.Count > 0 && opStack.Peek() is FunctionToken)
                                outputFlow.Enqueue(opStack.Pop());
                        }
                        break;
                    // A comma flushes the current argument's operators but leaves the open
                    // parenthesis for the closing one to remove; if no open parenthesis is on the
                    // stack, it is a syntax error.
                    case ArgumentSeparatorToken:
                        while (opStack.Count > 0)
                        {
                            if (opStack.Peek() is ParenthesisToken op && op.IsOpen) break;
                            outputFlow.Enqueue(opStack.Pop());
                        }
                        if (opStack.Count == 0)
                            throw new ArgumentException("Syntax error. Check your comma or parenthesis tokens.");
                        break;

                    case OperatorToken ot:
                        // Only operator tokens are popped here, so a function or parenthesis on
                        // top stops the loop.
                        while(opStack.Count > 0 && opStack.Peek() is OperatorToken topOp)
                        {
                            // Right-associative operators pop only strictly higher precedence,
                            // while the rest also pop equal precedence: "2^3^2" gives 2 3 2 ^ ^,
                            // but "8-3-2" gives 8 3 - 2 -.
                            bool isRightAssociative = ot.Value == OperatorType.UnaryMinus || ot.Value == OperatorType.UnaryPlus ||
                                                      ot.Value == OperatorType.SqRoot || ot.Value == OperatorType.Power ||
                                                      ot.Value == OperatorType.NthRoot;

                            if ((isRightAssociative && GetPrecedence(topOp.Value) > GetPrecedence(ot.Value)) ||
                                (!isRightAssociative && GetPrecedence(topOp.Value) >= GetPrecedence(ot.Value)))
                            {
                                outputFlow.Enqueue(opStack.Pop());
                            }
                            else
                            {
                                break;
                            }
                        }
                        opStack.Push(ot);
                        break;
                }
            }

            // Any parenthesis still on the stack at the end had no closing partner.
            while (opStack.Count > 0)
            {
                IToken token = opStack.Pop();
                if (token is ParenthesisToken)
                {
                    throw new ArgumentException("Syntax error, mismatched parenthesis tokens.");
                }
                outputFlow.Enqueue(token);
            }

            return outputFlow;
        }

        /// <summary>
        /// A higher number binds tighter, and any operator not listed gets 0.
        /// </summary>
        private int GetPrecedence(OperatorType op)
        {
            switch (op)
            {
                case OperatorType.Add:
                case OperatorType.Subtract:
                    return 1;
                case OperatorType.Multiply:
                case OperatorType.Divide:
                    return 2;
                case OperatorType.Power:
                case OperatorType.NthRoot:
                case OperatorType.BinomialCoefficient:
                    return 3;
                case OperatorType.UnaryMinus:
                case OperatorType.UnaryPlus:
                case OperatorType.SqRoot:
                    return 4;
                case OperatorType.Factorial:
                    return 5;
            }
            return 0;
        }
    }
}
