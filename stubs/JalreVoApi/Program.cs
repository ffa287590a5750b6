// Stand-in for the JalreVo back end: entry point for `dotnet run --project stubs/JalreVoApi -- --urls ...`.
namespace JalreVoApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server.Build(args).Run();
        }
    }
}
