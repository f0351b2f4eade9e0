using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the example's scenes and plays input script lines, as the start does.
public static class Play
{
    public static string SaveFolder { get; private set; }

    public static string Run(params string[] lines)
    {
        SaveFolder = Path.Combine(Path.GetTempPath(), "trash-tests", Path.GetRandomFileName());
        Host.Boot(1, SaveFolder);
        return More(lines);
    }

    // goes on with the same run
    public static string More(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines) Host.Run(line, output);
        return output.ToString();
    }
}
