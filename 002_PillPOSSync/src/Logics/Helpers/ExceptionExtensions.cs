/*
 * Adds GetErrorMessage as an extension method on Exception; ExceptionHelper does the work.
 */
namespace Pill.POS.Sync.Logics.Helpers
{
    using System;

    public static class ExceptionExtensions
    {
        public static string GetErrorMessage(this Exception ex) => ExceptionHelper.GetErrorMessage(ex);
    }
}
