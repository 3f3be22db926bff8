// Stand-in for the Soomla Traceback SDK: the base of a native crash-reporting integration.
namespace Soomla.Traceback
{
    public abstract class NativeTracebackIntegration
    {
        public abstract string GetIntegrationName();

        public abstract string GetIntegrationDisplayName();

        public abstract string GetIntegrationVersion();

        public abstract string[] GetDependencies();

        public abstract string GetiOSClassName();

        public abstract string GetAndroidClassName();
    }
}
