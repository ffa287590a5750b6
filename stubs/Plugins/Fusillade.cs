// Stand-in for Fusillade: written from the app's calls; not the real package.
// The app only uses Priority as a parameter type of IApiService<T>.GetApi.
namespace Fusillade
{
    public enum Priority
    {
        Explicit,
        Speculative,
        UserInitiated,
        Background
    }
}
