/*
 * Holds one sub-type name, stored as text equal to its own constant name.
 */
namespace Pill.POS.Sync.Logics.Captions
{
    public static class SubConstant
    {
        public const string AssortmentExclusion = "AssortmentExclusion";
    }
}
