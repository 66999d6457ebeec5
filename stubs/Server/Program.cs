// Stand-in for the app's back-end web service: starts it on 127.0.0.1 at the port given on the
// command line (default 5080).
namespace SchoolSafety.Server;

public static class Program
{
    public static void Main(string[] args)
    {
        var service = WebService.Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
        Console.WriteLine("School Safety web service at " + service.Address);
        service.Host.WaitForShutdown();
    }
}
