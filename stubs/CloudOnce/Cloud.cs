// Stand-in for CloudOnce's Cloud and CloudRequestResult (Trollpants CloudOnce plug-in, absent here): the provider is the local Google Play stand-in.
using Trollpants.CloudOnce.Internal;
using Trollpants.CloudOnce.Internal.Providers;

namespace Trollpants.CloudOnce
{
    public static class Cloud
    {
        public static ICloudProvider Provider
        {
            get { return CloudServiceSingletonBase<GooglePlayGamesCloudProvider>.Instance; }
        }
    }

    public class CloudRequestResult<T>
    {
        public CloudRequestResult(T result, string error = null)
        {
            Result = result;
            Error = error;
        }

        public T Result { get; private set; }
        public string Error { get; private set; }

        public bool HasError
        {
            get { return Error != null; }
        }
    }
}
