// Stands in for System.Deployment's ApplicationDeployment (ClickOnce), which Mono lacks: only what Program.ProductVersion
// reads. A program started here is never a network deployment.
namespace System.Deployment.Application
{
    public class InvalidDeploymentException : SystemException
    {
    }

    public sealed class ApplicationDeployment
    {
        public static bool IsNetworkDeployed => false;

        public static ApplicationDeployment CurrentDeployment => throw new InvalidDeploymentException();

        public Version CurrentVersion => throw new InvalidDeploymentException();
    }
}
