// Stand-in for the phone: `dotnet run --project stubs/ElriViaHost [-- --tablet]` starts ElriVia's
// App, prints its screen, then reads one command a line from standard input (see README) and
// prints the screen after each.
using ElriViaHost;

var host = Host.Start(tablet: args.Contains("--tablet"));
Console.Write(host.Show());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine($"> {line}");
    try
    {
        Console.Write(host.Do(line));
    }
    catch (Exception e)
    {
        Console.WriteLine($"{e.GetType().Name}: {e.Message}");
    }
}
