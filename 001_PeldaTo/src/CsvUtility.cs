/*
 * Loads a comma-separated file from the folder of the given assembly and returns its data rows,
 * each as a dictionary from zero-based column position to cell text. Lines are read as UTF-8.
 * Nothing counts until a line whose first cell is Indexes, and the three lines after it are
 * skipped. After that, blank lines, lines starting with a semicolon and rows without a non-empty
 * second cell are dropped. A missing file gives null, not an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace PeldaTo
{
    /// <summary>
    /// CSVファイルを操作するためのライブラリです。
    /// </summary>
    public class CsvUtility
    {
        /// <summary>
        /// デリミタです。
        /// </summary>
        const char Delimiter = ',';

        /// <summary>
        /// コメントを表す文字です。
        /// </summary>
        const char CommentChar = ';';

        public static IList<IDictionary<int, string>> TryLoad(string fileName, Assembly assembly, int flg)
        {
            IList<IDictionary<int, string>> csvList = null;
            string _csvPath = Path.Combine(Path.GetDirectoryName(assembly.Location), fileName);
            if (File.Exists(_csvPath))
            {
                // The file is read as UTF-8. The reader is disposed when reading ends.
                using (StreamReader sr = new StreamReader(_csvPath, Encoding.UTF8))
                {
                csvList = new List<IDictionary<int, string>>();

                int i = -1;
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    if (i < 0)
                    {
                        if ("Indexes" == line.Split(Delimiter)[0]) i = 0;
                        continue;
                    }
                    if (i < 3)
                    {
                        i++;
                        continue;
                    }
                    if (0 == line.Length || CommentChar == line[0]) continue;

                    string[] values = line.Split(Delimiter);
                    if (1 >= values.Length || "" == values[1])
                    {
                        continue;
                    }

                    Dictionary<int, string> dic = new Dictionary<int, string>();
                    for (int j = 0; j < values.Length; j++)
                    {
                        dic.Add(j, values[j]);
                    }
                    csvList.Add(dic);
                }
                }
            }
            return csvList;
        }
    }
}
