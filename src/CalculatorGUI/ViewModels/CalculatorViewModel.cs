/*
 * Backs the calculator window with a Calculator that stores the display text. All three typing
 * commands go through AddChar, which rewrites some sequences and filters the character before
 * appending it; delete and clear edit the Calculator's expression directly. Because the Calculator
 * raises no notifications, each edit raises PropertyChanged for Expression by hand. Evaluate does
 * not use Calculator.Evaluate but passes the text through Tokenizer, Parser and Solver, writing
 * the result back as the new expression or reporting the failure in ErrorText.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using CalculatorCore;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CalculatorCore.Elements;

namespace CalculatorGUI.ViewModels
{
    public class CalculatorViewModel : INotifyPropertyChanged
    {
        private Calculator _calculator;

        /// <summary>
        /// No backing field: reads and writes the calculator's expression and notifies on every
        /// set, even when the value is unchanged.
        /// </summary>
        public string Expression
        {
            get => _calculator.expression;
            set
            {
                _calculator.expression = value;
                OnPropertyChanged(nameof(Expression));
            }
        }

        private string _helpText = "";
        public string HelpText
        {
            get => _helpText;
            set
            {
                if (_helpText != value)
                {
                    _helpText = value;
                    OnPropertyChanged(nameof(HelpText));
                }
            }
        }

        private string _errorText = "";
        public string ErrorText
        {
            get => _errorText;
            set
            {
                if (_errorText != value)
                {
                    _errorText = value;
                    OnPropertyChanged(nameof(ErrorText));
                }
            }
        }

        /// <summary>
        /// A view of the calculator's token list, updated only by its own Analyze and Evaluate,
        /// which this view model's Evaluate does not call.
        /// </summary>
        public IReadOnlyList<BasicElement> Elements => _calculator.GetElements();

        public ICommand AddCharCommand { get; }
        public ICommand AddOperatorCommand { get; }
        public ICommand AddSpecialCommand { get; }
        public ICommand DeleteCharCommand { get; }
        public ICommand ClearCharsCommand { get; }
        public ICommand EvaluateCommand { get; }

        public CalculatorViewModel()
        {
            _calculator = new Calculator();
            // The three typing commands share AddChar, so they differ only in the parameter each
            // button binds.
            AddCharCommand = new RelayCommand(parameter => AddChar(parameter?.ToString() ?? ""));
            AddOperatorCommand = new RelayCommand(parameter => AddChar(parameter?.ToString() ?? ""));
            AddSpecialCommand = new RelayCommand(parameter => AddChar(parameter?.ToString() ?? ""));
            DeleteCharCommand = new RelayCommand(_ => DeleteChar());
            ClearCharsCommand = new RelayCommand(_ => ClearChars());
            EvaluateCommand = new RelayCommand(_ => Evaluate());
        }

        /// <summary>
        /// Any exception clears the display and shows its message in the error line; a successful
        /// evaluation clears that line.
        /// </summary>
        public void Evaluate()
        {
            try
            {
                var tokenizer = new Tokenizer();
                // The text is tokenized, passed through ParseToRpn and SolveRPN, and Detokenize
                // turns the result back into display text.
                var result = Solver.SolveRPN(new Parser().ParseToRpn(tokenizer.Tokenize(Expression)));
                Expression = tokenizer.Detokenize(result);
                ErrorText = "";
            }
            catch (Exception e)
            {
                Expression = "";
                ErrorText = e.Message;
            }
        }

        public void AddChar(String c)
        {
            // Runs before the new character is added: ".-" becomes "(0-" and "^+" becomes "^(0-"
            // in the current text, so "2^+3" turns into "2^(0-3".
            Expression = _calculator.Replace(".-", "(0-").Replace("^+", "^(0-").expression;
            // A lone "0" is dropped so "0" then "5" gives "5", while "0" then "." gives "0.".
            if (Expression == "0" && c != ".")
            {
                Expression = "";
            }

            // Rejects '^' or '-' on an empty display, and '.' when the display already holds a
            // fraction; that parse runs only for '.'.
            if (!((c == "^" || c=="-") && Expression == "") && !(c=="." && double.TryParse(Expression, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var number) && number != Math.Floor(number)))
            {
                _calculator.AddElement(c);
            }
            
            // AddElement bypasses the Expression setter, so the view is notified here, also when
            // the character was rejected.
            OnPropertyChanged(nameof(Expression));
        }

        public void DeleteChar()
        {
            _calculator.DelElement();
            OnPropertyChanged(nameof(Expression));
        }

        public void ClearChars()
        {
            _calculator.ClrElements();
            OnPropertyChanged(nameof(Expression));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name when no argument is passed; the calls here
        /// all pass nameof.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null!)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
