using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

// The game's text table, read from SystemText.txt beside the program: one key=value a line.
public class SystemTextManager
{
    private readonly Dictionary<string, string> texts = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "SystemText.txt"))
        .Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

    public string Get(string key)
    {
        return texts[key];
    }
}
