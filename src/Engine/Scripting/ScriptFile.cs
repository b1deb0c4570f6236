/*
 * Holds a script as a list of text lines, loaded from or saved to Content/scripts. ".script" is
 * appended when the name lacks it. Load reads through the game's title container and replaces any
 * earlier lines. Save writes through the file system, first copying an existing file to a ".bak"
 * beside it and overwriting any older backup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Parkza;
using Scripting;

namespace Parkza.Engine.Scripting
{
    public class ScriptFile
    {
        public List<string> lines { get; private set; }

        public string ScriptName { get; set; }

        public string FileName { get; set; }

        public ScriptFile()
        {
            lines = new List<string>();
            this.FileName = string.Empty;
            this.ScriptName = string.Empty;
        }

        public void Load(string script)
        {
            // Clearing first keeps a second Load from appending to the previous script's lines.
            lines.Clear();
            script = AddExtension(script);
            var stream = TitleContainer.OpenStream(script);
            using (var sr = new StreamReader(stream))
            {
                var line = sr.ReadLine();
                while (line != null)
                {
                    lines.Add(line);
                    line = sr.ReadLine();
                }
            }
        }

        private static string AddExtension(string script)
        {
            if (!script.EndsWith(".script"))
            {
                script = script + ".script";
            }
            // For example, "intro" becomes Content/scripts/intro.script, joined with the
            // platform's path separator.
            return Path.Combine("Content", "scripts", script);
        }

        public void Save(string script)
        {
            script = AddExtension(script);
            if (File.Exists(script))
            {
                File.Copy(script, script + ".bak", true);
            }

            using (var sw = new StreamWriter(script))
            {
                foreach (var line in lines)
                {
                    sw.WriteLine(line);
                }
            }
        }
    }
}
