/*
 * Code-behind of the main window: sets a new CalculatorViewModel as data context and, while the
 * pointer is over a button, shows that button's Tag as help text, clearing it when the pointer
 * leaves.
 */
using Avalonia.Controls;
using Avalonia.Input;
using CalculatorGUI.ViewModels;

namespace CalculatorGUI;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        DataContext = new CalculatorViewModel();
    }

    private void Button_PointerEntered(object? sender, PointerEventArgs e)
    {
        if(sender is Button button && this.DataContext is CalculatorViewModel vm)
        {
            vm.HelpText = (button.Tag?.ToString() ?? "");
        }
    }

    private void Button_PointerExited(object? sender, PointerEventArgs e)
    {
        if (this.DataContext is CalculatorViewModel vm)
        {
            vm.HelpText = "";
        }
    }
}
