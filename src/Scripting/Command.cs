/*
 * Plain data holder: command text, parameter strings and a validity flag.
 */
using System.Collections.Generic;

namespace Scripting
{
    public class Command
    {
        public string CommandText { get; set; }

        public List<string> Parameters { get; set; }


        public bool ValidCommand { get; set; }
    }
}
