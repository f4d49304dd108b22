/*
 * Each construction loads the settings asset, keeps it, and overwrites the static logging flag
 * shared by every instance.
 */
namespace VALVATOR
{
    public abstract class VALVATORBase
    {
        public static bool VALVATOR_LOG;
        protected VALVATORSettings sdkSettings;

        protected VALVATORBase()
        {
            sdkSettings = VALVATORSettings.GetSettings();
            VALVATOR_LOG = sdkSettings.build.logging;
        }
    }
}
