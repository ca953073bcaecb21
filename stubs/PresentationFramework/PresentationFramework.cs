// Stands in for WPF's PresentationFramework (System.Windows.MessageBox, System.Windows.Application), which does not
// exist under Mono. Only what Evlalix.Updater's UpdateClient calls: MessageBox.Show(string) and
// Application.Current.Shutdown(). Beside the exe for runs here only; Windows has the real one.
namespace System.Windows
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }

    public static class MessageBox
    {
        /// <summary>No WPF window here: the text goes to the standard error stream, as if OK had been pressed.</summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    public class Application
    {
        /// <summary>Null, as in WPF for a program that has no WPF Application (a WinForms or console program).</summary>
        public static Application Current { get; }

        public void Shutdown() => Environment.Exit(0);
    }
}
