// Stand-in for the obfuscator's runtime start-up hook (GQDo1JHu0SZaSVZYoH.y9QxMPcmpsyFBxX5WF.zM4poGmz2dmI9) that
// the progress window calls before it builds its controls. The obfuscator's runtime is not part of the source; the
// hook does nothing.
namespace GQDo1JHu0SZaSVZYoH
{
    internal static class y9QxMPcmpsyFBxX5WF
    {
        internal static void zM4poGmz2dmI9()
        {
        }
    }
}
