// Stand-in for Easy Save 2 (ES2), not the library: Save writes a value under its tag into a plain text file in the
// folder the program runs in, one "tag=value" line per tag, and keeps the file's other tags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public static class ES2
{
    // identifier: "file?tag=Tag".
    public static void Save<T>(T param, string identifier)
    {
        var parts = identifier.Split(new[] { "?tag=" }, StringSplitOptions.None);
        var lines = File.Exists(parts[0]) ? File.ReadAllLines(parts[0]).ToList() : new List<string>();
        lines.RemoveAll(line => line.StartsWith(parts[1] + "="));
        lines.Add(parts[1] + "=" + Convert.ToString(param, CultureInfo.InvariantCulture));
        File.WriteAllLines(parts[0], lines);
    }
}
