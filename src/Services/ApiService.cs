using System;
using System.Collections.Generic;
using System.Net.Http;
using Fusillade;
using Refit;
using JalreVo.Helpers;

namespace JalreVo.Services
{
    /// <summary>
    /// Hands out one Refit client per priority, built on first use. Fusillade's rate-limiting
    /// handlers are not available here, so every client sends through a plain HttpClientHandler
    /// and the priority only picks the client.
    /// </summary>
    public class ApiService<T> : IApiService<T>
    {
        private readonly Dictionary<(string, Priority), T> _apis = new Dictionary<(string, Priority), T>();

        public T GetApi(Priority priority)
        {
            // Config.JalreVoApiUrl is read here rather than in a constructor, so the tests and
            // example/ can point it at the stand-in back end before the first call; a changed
            // address gets its own client.
            var key = (Config.JalreVoApiUrl, priority);

            lock (_apis)
            {
                if (!_apis.TryGetValue(key, out var api))
                {
                    var client = new HttpClient(new HttpClientHandler())
                    {
                        BaseAddress = new Uri(Config.JalreVoApiUrl)
                    };

                    // The models carry no JSON attributes and rely on Newtonsoft's PascalCase
                    // writing and case-insensitive reading, so Refit gets the Newtonsoft serializer.
                    api = RestService.For<T>(client, new RefitSettings(new NewtonsoftJsonContentSerializer()));
                    _apis[key] = api;
                }

                return api;
            }
        }
    }
}
