/*
 * Joins an exception's message with the message of each nested InnerException, from outer to
 * inner; a null exception yields an empty string.
 */
namespace Pill.POS.Sync.Logics.Helpers
{
    using System;
    using System.Text;

    public class ExceptionHelper
    {
        public static string GetErrorMessage(Exception ex)
        {
            var exceptionMessage = new StringBuilder(ex?.Message ?? "");

            while (ex?.InnerException != null)
            {
                exceptionMessage.AppendLine(ex.InnerException.Message);

                ex = ex.InnerException;
            }

            return exceptionMessage.ToString();
        }
    }
}
