using System;

/// <summary>
/// The start: builds the "Ready" scene, which loads "Main", then reads one command a line from standard
/// input, echoing each, until "quit" or the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Commands.Run(line))
                break;
        }
    }
}
