using System.Collections.Generic;

public static partial class PCommon
{
    /// <summary>
    /// Parses a text table: rows on new lines ('\r' dropped, blank lines skipped), cells on TAB;
    /// the first two rows are headers and are left out.
    /// </summary>
    public static string[][] LoadTable(string text)
    {
        List<string[]> rows = new List<string[]>();
        string[] lines = text.Split('\n');
        int header = 0;
        for (int i = 0; i < lines.Length; ++i)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length == 0)
            {
                continue;
            }

            if (header < 2)
            {
                header++;
                continue;
            }

            rows.Add(line.Split('\t'));
        }

        return rows.ToArray();
    }
}
