/*
 * Generic contract that returns an API client of type T for a given Fusillade request priority.
 */
using Fusillade;

namespace JalreVo.Services
{
    public interface IApiService<T>
    {
        T GetApi(Priority priority);
    }
}
