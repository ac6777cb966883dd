/*
 * The one collection of tests: Harmony patches are process-wide, so every test runs after the
 * plugin and then ProjectGenesis have started as the example starts them, one test at a time.
 */
using System;
using System.IO;
using Xunit;

[CollectionDefinition(nameof(Started))]
public class StartedCollection : ICollectionFixture<Started>
{
}

public class Started
{
    public Started()
    {
        Program.Main();
    }

    // What the plugin logs while the action runs.
    public static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
