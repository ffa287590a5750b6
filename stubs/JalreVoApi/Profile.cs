// Stand-in for the JalreVo back end: the signed-in user's profile routes (api.md §3.2).
namespace JalreVoApi
{
    public static class Profile
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/UserProfile", (HttpRequest req) =>
            {
                var user = store.Authorize(req);
                if (user == null)
                {
                    return Server.Unauthorized();
                }
                lock (store)
                {
                    return Results.Json(user.ToProfile());
                }
            });
        }
    }
}
