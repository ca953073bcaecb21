/*
 * Service-type names of the two outgoing document kinds, each the same text as its constant name.
 */
namespace Pill.POS.Sync.Logics.Services.Documents
{
    public static class ServiceType
    {
        public const string DocumentWriteOff = "DocumentWriteOff";
        public const string DocumentStorageMovement = "DocumentStorageMovement";
    }
}
