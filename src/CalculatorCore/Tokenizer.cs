/*
 * Turns an input string into tokens in one left-to-right scan and formats result tokens back into
 * text. Runs of digits and dots become DecimalTokens, runs of letters become function or binomial
 * tokens, and single symbols become operators, parentheses or commas. Plus, minus and √ are read
 * as unary or binary depending on the previous token, which AddToken records in lastToken.
 * Detokenize keeps long results to about 28 characters.
 */
using CalculatorCore.tokens;
using CalculatorCore.tokens.TokenTypes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CalculatorCore
{
    public class Tokenizer
    {
		public List<IToken> Tokenize(string input)
		{
			List<IToken> tokens = new List<IToken>();

			// last added token (because same symbols means different tokens) 
			IToken? lastToken = null;
			void AddToken(IToken token)
			{
				lastToken = token;
				tokens.Add(token);
			}

			for (int i = 0; i < input.Length; i++)
			{
				char val = input[i];

				if (char.IsWhiteSpace(val))
				{
					continue;
				}

				if (char.IsDigit(val) || val == '.')
				{
					StringBuilder numberBuilder = new StringBuilder();
					// Collects the whole run, then steps i back one because the for loop advances
					// it again; a run such as "1.2.3" fails invariant-culture parsing and raises
					// FormatException.
					while (i < input.Length && (char.IsDigit(input[i]) || input[i] == '.'))
					{
						numberBuilder.Append(input[i]);
						i++;
					}
					i--;
					if (decimal.TryParse(numberBuilder.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal number))
					{
						AddToken(new DecimalToken(number));
					}
					else
					{
						throw new FormatException($"Invalid number format: {numberBuilder.ToString()}");
					}
				}
				else if (char.IsLetter(val))
				{
					StringBuilder letterBuilder = new StringBuilder();
					while (i < input.Length && char.IsLetter(input[i]))
					{
						letterBuilder.Append(input[i]);
						i++;
					}
					i--;
					// Letters match without regard to case. "c", "ncr" and "nck" give an infix
					// binomial operator, as in "5C2", while the names below give prefix function
					// tokens used as in "binom(5,2)".
					string letter = letterBuilder.ToString().ToLower();
					if(letter == "c" || letter == "ncr" || letter == "nck")
					{
						AddToken(new OperatorToken(OperatorType.BinomialCoefficient));
						continue;
					}
					

					switch (letter)
					{
						case "sin":
							AddToken(new FunctionToken(FunctionType.Sin));
							break;
						case "cos":
							AddToken(new FunctionToken(FunctionType.Cos));
							break;
						case "tan":
							AddToken(new FunctionToken(FunctionType.Tan));
							break;
						case "fac":
						case "factorial":
							AddToken(new FunctionToken(FunctionType.Factorial));
							break;
						case "pow":
							AddToken(new FunctionToken(FunctionType.Pow));
							break;
						case "root":
							AddToken(new FunctionToken(FunctionType.Root));
							break;
						case "sqrt":
							AddToken(new FunctionToken(FunctionType.Sqrt));
							break;
						case "binomial":
						case "binom":
							AddToken(new FunctionToken(FunctionType.BinomialCoefficient));
							break;
						default:
							throw new ArgumentException("Invalid function: " + letter);
					}
				}
				else
				{
					switch (val)
					{
						case '(':
							AddToken(new ParenthesisToken(true));
							break;
						case ')':
							AddToken(new ParenthesisToken(false));
							break;
						case '*':
							AddToken(new OperatorToken(OperatorType.Multiply));
							break;
						case '/':
							AddToken(new OperatorToken(OperatorType.Divide));
							break;
						case '^':
							AddToken(new OperatorToken(OperatorType.Power));
							break;
						case '!':
							AddToken(new OperatorToken(OperatorType.Factorial));
							break;
						case ',':
							AddToken(new ArgumentSeparatorToken());
							break;
						case '+':
							AddToken(new OperatorToken(DeterminePlusMinusRootType(lastToken)  ? OperatorType.UnaryPlus : OperatorType.Add));
							break;
						case '-':
							AddToken(new OperatorToken(DeterminePlusMinusRootType(lastToken) ? OperatorType.UnaryMinus : OperatorType.Subtract));
							break;
						case '√':
							AddToken(new OperatorToken(DeterminePlusMinusRootType(lastToken) ? OperatorType.SqRoot : OperatorType.NthRoot));
							break;
						default:
							throw new ArgumentException($"Invalid token: {val}");
					}

				}
			}
			return tokens;
		}

		/// <summary>
		/// Returns true, meaning unary or square root, at the start, after a comma, after an open
		/// parenthesis, or after any operator except factorial. After a number, closing
		/// parenthesis, factorial or function name it returns false. So "-3" and "2*-3" give unary
		/// minus, "2-3" and "5!-1" give subtraction, and "3√8" gives NthRoot.
		/// </summary>
		private bool DeterminePlusMinusRootType(IToken? previousToken)
		{
			if (previousToken != null)
			{
				if (!(previousToken is OperatorToken op) || op.Value == OperatorType.Factorial)
				{
					if (!(previousToken is ArgumentSeparatorToken))
					{
						return previousToken is ParenthesisToken pt && pt.IsOpen;
					}
				}
			}
			return true;
		}

		public string Detokenize(IToken token)
		{
			string str = "";
			switch (token)
			{
				case DecimalToken dt:
					str = dt.Value.ToString(CultureInfo.InvariantCulture);
					// Past 28 characters, rounds the fraction to the digits that fit, so a carry
					// runs on into the digits before them; whole digits are never cut.
					if (str.Length > 28)
					{
						int point = str.IndexOf('.');
						if (point >= 0)
						{
							// Rounds to 27 - point decimals, so the whole digits, the dot and the
							// fraction come to 28 characters; with the dot at index 3, the value
							// keeps 24 fraction digits.
							str = decimal.Round(dt.Value, Math.Max(0, 27 - point), MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
						}
					}
					break;

				case BigIntegerToken bt:
					str = bt.Value.ToString();
					// Long integers use scientific form, with a dot after the first digit and the
					// exponent as digit count minus one, the sign not counted. Example: a 30-digit
					// number keeps 25 characters then "E29".
					if (str.Length > 28)
					{
						List<char> charList = str.ToList();
						charList.Insert(str[0] == '-' ? 2 : 1, '.');
						
						int e = (str.TrimStart('-').Length - 1);
						string eString = e.ToString();

						// Keeps 28 minus the exponent's digit count characters of the dotted
						// string, so the total with "E" is 29, and later digits are dropped
						// without rounding. Example, 30 digits: 26 characters, which are 25 digits
						// and the dot, then "E29".
						str = new string(charList.ToArray()).Substring(0, 28 - eString.Length) + "E" + eString;
					}
					break;
			}

			return str;

		}
	}
}
