// Stand-in for the Android head: starts the app against the web service whose address is on the
// command line, prints the page it opens on, then runs until standard input closes.
using System;

namespace SchoolSafety.Droid
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var phone = Phone.Start(args.Length > 0 ? args[0] : App.Method_Name);
            phone.Run(() => Console.WriteLine(Phone.TextOf(phone.Screen)));
            while (Console.ReadLine() != null)
            {
            }
        }
    }
}
