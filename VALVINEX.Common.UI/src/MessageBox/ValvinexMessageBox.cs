/*
 * Wraps the WPF MessageBox with its own enums. Their values equal the WPF values, so casting in
 * either direction keeps the meaning.
 */
using System.Windows;

namespace VALVINEX.Common.MessageBox
{
    public enum ValvinexMessageBoxButtons
    {
        YesNoCancel = MessageBoxButton.YesNoCancel
    }

    public enum ValvinexMessageBoxImage
    {
        Question = MessageBoxImage.Question
    }

    public enum ValvinexMessageBoxResult
    {
        Cancel = MessageBoxResult.Cancel,
        Yes = MessageBoxResult.Yes,
        No = MessageBoxResult.No
    }

    public static class ValvinexMessageBox
    {
        /// <summary>
        /// Arguments are title then message, the reverse of the WPF Show order.
        /// </summary>
        public static void Show(string title, string message)
        {
            System.Windows.MessageBox.Show(message, title);
        }

        public static ValvinexMessageBoxResult Show(string title, string message, ValvinexMessageBoxButtons buttons, ValvinexMessageBoxImage image)
        {
            // Buttons and image are cast straight to WPF values, and the WPF result is cast back.
            // Yes, No and Cancel map to the members named here.
            return (ValvinexMessageBoxResult)System.Windows.MessageBox.Show(message, title, (MessageBoxButton)buttons, (MessageBoxImage)image);
        }
    }
}
