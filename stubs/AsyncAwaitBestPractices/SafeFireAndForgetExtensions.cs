// Stand-in for AsyncAwaitBestPractices (no registry here serves it): runs a ValueTask without
// awaiting it, and keeps its failure from crashing the app.
namespace AsyncAwaitBestPractices
{
    public static class SafeFireAndForgetExtensions
    {
        public static async void SafeFireAndForget(this ValueTask task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception)
            {
            }
        }
    }
}
