/*
 * A script of console commands is fed to the host on a new save folder, and its output is checked.
 * A command the host cannot carry out prints a line beginning with "> " and the host reads on. A
 * missing or non-numeric number gives "not a number" followed by the word given, and `look` prints
 * the object with its text.
 */
using System;
using System.IO;
using Xunit;

public class HostTests
{
    [Fact]
    public void ACommandTheHostCannotCarryOutIsNotedAndTheHostGoesOn()
    {
        if (Fresh.Run(this, nameof(ACommandTheHostCannotCarryOutIsNotedAndTheHostGoesOn))) return;
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetIn(new StringReader("wait 3\ntap 5 1 5\nwait\naway x\nslide Accept\nslide Accept x\nlook Accept\nquit\n"));
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { Path.Combine(Path.GetTempPath(), "TrueTycoon.Tests", Guid.NewGuid().ToString("N")) });
        }
        finally
        {
            // The console output is restored even if `Main` throws.
            Console.SetOut(console);
        }
        // `wait`, `away x`, `slide Accept` and `slide Accept x` give the four "not a number"
        // lines. The tap fails for want of a camera.
        Assert.Contains("> no enabled camera tagged MainCamera\n> not a number \n> not a number x\n> not a number \n> not a number x\nAccept\n  Text [Accept]\n", output.ToString().Replace("\r", ""));
    }
}
