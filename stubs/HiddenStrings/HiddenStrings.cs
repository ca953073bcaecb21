// Stand-in for the program's hidden string tables (int.EncodeTo64(), ObjectHelper.GetValue,
// LanguageHelper.GetDictionaryTranslate, HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb). Their tables are not part of the
// source: nothing is decoded here, every member returns an empty string, and the code that needs those
// strings fails through its own error path.
namespace Pill.POS.Sync.Logics.Helpers
{
    public static class HiddenStringExtensions
    {
        public static string EncodeTo64(this int code) => string.Empty;
    }

    public static class ObjectHelper
    {
        public enum LogMessage
        {
            ErrorStatusCodeValue,
            SendingRows,
            SendedToWebApi,
            ResultContent,
            Total
        }

        public static string GetValue(string key) => string.Empty;

        public static string GetValue(LogMessage key) => string.Empty;
    }
}

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public static class LanguageHelper
    {
        public static string GetDictionaryTranslate(int code) => string.Empty;
    }
}

namespace j5wkyNJoEQPLa8Rspw
{
    internal static partial class HRi1oSK7k1NQfXUmwB
    {
        internal static string jaF3pdf1Vb(int id) => string.Empty;
    }
}
