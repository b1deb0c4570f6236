/*
 * Interprets one-line script commands. Exec trims a line and skips "--" comments and blanks. Parse
 * splits the line into a name and parameters. Run then dispatches it either to a registered
 * IFunction matched by alias or, for commands starting with "set", to a reflective property
 * assignment. Any parameter that itself parses as a call is run first, and its result is passed
 * on. RegisterScriptFunctions fills the engine by scanning the executing assembly, and ExecFile
 * runs a ScriptFile line by line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Parkza.Engine;
using System.Reflection;
using Parkza.Model;
using Microsoft.Xna.Framework;
using Scripting.SetHandlers;

namespace Scripting
{
    /// <summary>
    /// PREFERRED WAY TO RUN SCRIPTS!!!
    /// </summary>
    public class ScriptEngine : IScriptEngine
   {
        /// <summary>
        /// This is the target of a two-parameter set. When it is null, set looks up the object
        /// named in its first parameter instead.
        /// </summary>
        public object LastAddedObject { get; set; }
        public List<IFunction> functions = new List<IFunction>();
        private IResponseDisplayer responser;
        private IGetObject objectRetriever;
        /// <summary>
        /// Keyed by exact runtime type, so a handler for a base type does not serve its subclasses.
        /// </summary>
        private Dictionary<Type, SetHandler> setHandlers = new Dictionary<Type, SetHandler>();
        private Dictionary<Type, ParameterParser> parameterParsers = new Dictionary<Type, ParameterParser>();

        public ScriptEngine(IResponseDisplayer responseDisplayer, IGetObject objectRetriever)
        {
            responser = responseDisplayer;
            this.objectRetriever = objectRetriever;
        }

        public void RegisterFunction(IFunction f)
        {
            f.ScriptEngine = this;
            functions.Add(f);
        }

        public object Run(Command command)
        {
            // Any command text beginning with "set", in any case, takes this path before the
            // function lookup. Failures are reported, and the caller gets an empty string either
            // way.
            if (command.CommandText.ToLower().StartsWith("set"))
            {
                try
                {
                    Set(LastAddedObject, command.Parameters);
                }
                catch (Exception e)
                {
                    responser.DisplayMessage("error: " + e.Message + " Did you intend wset?");
                    return string.Empty;
                }
                return string.Empty;
            }

            // Aliases compare case-insensitively. If aliases overlap, the first registered
            // function with a match wins.
            var function = functions.FirstOrDefault(p => p.Alias.Any(z => z.ToLower() == command.CommandText.ToLower()));
            if (function == null)
            {
                responser.DisplayMessage("Unknown command: " + command.CommandText);
                return null;
            }
            List<object> par;
            // Functions that handle their own parameters get the raw strings. Other functions get
            // parameters evaluated by GetParameters, except the exact name "dialog", whose text
            // passes unchanged. An exception from the function comes back as an "ERROR: ..."
            // string.
            if (function.HandleItsOwnParameters())
            {
                try
                {
                    return function.Run(command.Parameters.Select(p => (object)p).ToList());
                }
                catch (Exception e)
                {
                    return "ERROR: " + e.Message;
                }
            }
            else
            {
                par = command.CommandText == "dialog" ?
                    GetDialogParameters(command) :
                    GetParameters(command.Parameters);
                try
                {
                    return function.Run(par);
                }
                catch (Exception e)
                {
                    return "ERROR: " + e.Message;
                }
            }
        }

        private static List<object> GetDialogParameters(Command command)
        {
            return command.Parameters.Select(p => (object)p).ToList();
        }

        public void Output(string message)
        {
            responser.DisplayMessage(message);
        }

        /// <summary>
        /// lastobject prop val 
        /// <para>objectname prop val</para>
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="list"></param>
        private void Set(object obj, List<string> list)
        {
            // With no current object, the first parameter is tried as an id. If a set handler is
            // registered for that object's exact type, it receives the remaining parameters
            // instead of going through reflection.
            if (obj == null)
            {
                var nextObj = objectRetriever.GetObjectById(list[0]);
                if (nextObj!=null && setHandlers.ContainsKey(nextObj.GetType()))
                {
                    setHandlers[nextObj.GetType()].Invoke(nextObj,
                        list.Skip(1).ToList());
                    return;
                }

            }

            string prop;
            string value;


            // Three parameters name the target (by id, then by name), the property and the value,
            // replacing any current object. Two parameters act on the current object. For example,
            // "set hero speed 3" targets hero, while "set speed 3" targets the last added object.
            if (list.Count == 3)
            {
                obj = objectRetriever.GetObjectById(list[0]);
                if (obj == null)
                {
                    obj = objectRetriever.GetObjectByName(list[0]);
                }
                prop = list[1].ToLower();
                value = list[2];
            }
            else
            {
                prop = list[0].ToLower();
                value = list[1];
            }

            // Property names match case-insensitively. First throws when nothing matches, which
            // Run reports. GetSetMethod(true) also returns non-public setters.
            var pi = obj.GetType().GetProperties().First(p => p.Name.ToLower() == prop);
            var mi = pi.GetSetMethod(true);

            mi.Invoke(obj, new object[] { ParseParameter(value, mi) });
        }

        /// <summary>
        /// Resolves a raw value, strips all parentheses, then converts it to the setter's first
        /// parameter type. For example, "(3,4)" is not a call, so Exec returns it unchanged. It
        /// becomes "3,4" and, for a Point setter, Point(3,4). Floats and Vector2 parts use the
        /// invariant culture.
        /// </summary>
        public object ParseParameter(string val, MethodInfo mi)
        {
            string resolvedParam = (string)Exec(val, false);
            resolvedParam = resolvedParam.Replace("(", "").Replace(")", "");
            if(mi.GetParameters().First().ParameterType == typeof(string))
            {
                return resolvedParam;
            }
            if(mi.GetParameters().First().ParameterType == typeof(int))
            { 
                return int.Parse(resolvedParam);
            }
            if (mi.GetParameters().First().ParameterType == typeof(float))
            {
                return float.Parse(resolvedParam, CultureInfo.InvariantCulture);
            }
            if (mi.GetParameters().First().ParameterType == typeof(bool))
            {
                return bool.Parse(resolvedParam);
            }
            if(mi.GetParameters().First().ParameterType == typeof(Point))
            {
                var res = resolvedParam.Split(',');
                return new Point(int.Parse(res[0]), int.Parse(res[1]));
            }
            if(mi.GetParameters().First().ParameterType == typeof(Vector2))
            {
                var res = resolvedParam.Split(',');
                return new Vector2(float.Parse(res[0], CultureInfo.InvariantCulture), float.Parse(res[1], CultureInfo.InvariantCulture));
            }
            if (parameterParsers.ContainsKey(mi.GetParameters().First().ParameterType))
            {
                return parameterParsers[mi.GetParameters().First().ParameterType].Parse(resolvedParam);
            }
            throw new NotSupportedException("Unsupported parameter type: " + mi.GetParameters().First().ParameterType.Name);
        }

        /// <summary>
        /// Each parameter is parsed without requiring a command. One containing parentheses or a
        /// space is run and its result added; otherwise its literal text is added. For example, in
        /// "give(sword, f(x))" the call f(x) runs before give.
        /// </summary>
        private List<object> GetParameters(List<string> list)
        {
            var par = new List<object>(list.Count);
            foreach (var parameter in list)
            {
                var pc = Parse(parameter,false);
                if (pc.ValidCommand)
                {
                    var o = Run(pc);
                    par.Add(o);
                }
                else
                {
                    par.Add(pc.CommandText);
                }
                
            }
            return par;
        }

        public void ExecFile(Parkza.Engine.Scripting.ScriptFile file)
        {
            // Lines run in order through Exec, so comments and blank lines are skipped, and a line
            // rejected as invalid is reported while later lines still run.
            file.lines.ForEach(p =>
                {
                    Exec(p);
                });
        }

        /// <summary>
        /// With expectCommand false, text that isn't a command comes back as the result; with true,
        /// it is reported and null returned. LastCommand is updated only for lines that reach the
        /// end. When Run returns null, as for an unknown command, the command text is returned
        /// instead.
        /// </summary>
        public object Exec(string cmd, bool expectedCommand = true)
        {
            cmd = cmd.Trim();
            if (cmd.StartsWith("--"))
            {
                responser.DisplayMessage("Comment: " + cmd.Substring(2));
                return null;    
            }
            if (Parkza.Utility.IsNullOrWhiteSpace(cmd))
            {
                return null;
            }
            var command = Parse(cmd, expectedCommand);
            object o = null;
            if (command != null && command.ValidCommand)
            {
                o = Run(command);
            }
            else if (expectedCommand == true)
            {
                responser.DisplayMessage("Not valid command: " + cmd);
                return null;
            }

            LastCommand = cmd;
            if (o != null)
            {
                return o;
            }

            return command.CommandText;
        }

        /// <summary>
        /// Accepts "name(a, b)" with nested parentheses, or the space-separated "name a b". When a
        /// command is expected, a bare word gets "()" appended, so "quit" becomes a call with one
        /// empty-string parameter.
        /// </summary>
        public Command Parse(string command, bool expectCommand = true)
        {
            if (expectCommand && command.IndexOf('(') == -1 && command.IndexOf(' ') == -1)
            {
                command += "()";
            }

            // figure out function name
            int pos = command.IndexOf('(');
            // Forcing the space form means commas and parentheses inside dialog text are never
            // split.
            if(command.StartsWith("dialog"))
            {
                pos = -1;
            }
            if (pos == -1)
            {
                var pos2 = command.IndexOf(' ');
                if (pos2 != -1)
                {
                    var split  = command.Split(' ');
                    // Splits the text after the speaker only on ';'. For example, "dialog bob
                    // Hello;Bye" gives [bob, Hello, Bye]. The offset is the first space (6) + 2 +
                    // 3 ("bob") = 11, which lands just past the second space.
                    if (split[0] == "dialog")
                    {
                        var list1 = new List<string>();
                        list1.Add(split[1]);
                        list1.AddRange(command.Substring(pos2 + 2 + split[1].Length).Split(';').ToList());
                        return new Command
                        {
                            CommandText = split[0],
                            Parameters = list1,
                            ValidCommand = true
                        };
                    }
                    return new Command
                    {
                        CommandText = split[0],
                        Parameters = split.Skip(1).ToList(),
                        ValidCommand = true
                    };
                }
                else
                {
                    // With neither parentheses nor a space there is nothing to call. When a value
                    // was expected, the text returns as an invalid Command that callers use as a
                    // literal.
                    if (expectCommand)
                    {
                        responser.DisplayMessage("Syntax error");
                        return null;
                    }
                    return new Command { CommandText = command };
                }
            }

            if (pos == 0)
            {
                if (expectCommand)
                {
                    responser.DisplayMessage("Syntax error");
                    return null;
                }
                return new Command { CommandText = command };
            }

            var function = command.Substring(0, pos);
            var parameters = command.Substring(pos);

            var paramList = new List<string>();
            var parenStack = new Stack<int>();

            // Tracks open parentheses on a stack and splits at commas and at ')' only at depth
            // one. It stops once the outer parenthesis closes and ignores anything after it. For
            // example, "(a, f(b,c))" yields "a" and "f(b,c)".
            int start = 1; // start of current parameter, 1st chars are (
            int i = 0;
            try
            {
                do
                {
                    if (parameters[i] == '(')
                        parenStack.Push(i);

                    if (parameters[i] == ',' || parameters[i] == ')')
                    {
                        if (parenStack.Count == 1)
                        {
                            paramList.Add(parameters.Substring(start, i - start));
                            start = i + 1;
                        }
                    }

                    if (parameters[i] == ')')
                        parenStack.Pop();

                    i++;

                } while (parenStack.Count > 0);

                paramList = paramList.Select(p => p.Trim()).ToList();
                return new Command { Parameters = paramList, CommandText = function, ValidCommand = true };
            }
            catch (Exception e)
            {
                // Running past the end means the outer parenthesis never closed; the indexing
                // threw and control lands here.
                if (i >= parameters.Length)
                {
                    responser.DisplayMessage("Syntax error at: " + i + " missing )");
                }
                else
                {
                    responser.DisplayMessage("Syntax error at: " + i + " " + e.Message);
                }
                return expectCommand ? null : new Command { CommandText = command };
            }
        }

        /// <summary>
        /// Every concrete type in the executing assembly that implements IFunction, SetHandler or
        /// ParameterParser is created through its parameterless constructor. Each is given the
        /// universe, and handlers and parsers also receive this engine, before registration. Two
        /// handlers or parsers for the same type make Dictionary.Add throw.
        /// </summary>
        public static void RegisterScriptFunctions(Scripting.ScriptEngine newScriptEngine, Parkza.Universe universe)
        {
            var ass = System.Reflection.Assembly.GetExecutingAssembly();
            var types = ass.GetTypes().Where(p => typeof(Scripting.IFunction).IsAssignableFrom(p) && !p.IsInterface && !p.IsAbstract);
            var functions = types.Select(p => (IFunction)Activator.CreateInstance(p)).ToList();
            functions.ForEach(p => p.Universe = universe);
            functions.ForEach(p => newScriptEngine.RegisterFunction(p));

            types = ass.GetTypes().Where(p => typeof(SetHandler).IsAssignableFrom(p) && !p.IsInterface && !p.IsAbstract);
            var setHandlers = types.Select(p => (SetHandler)Activator.CreateInstance(p)).ToList();
            setHandlers.ForEach(p => p.Universe = universe);
            setHandlers.ForEach(p => p.ScriptEngine = newScriptEngine);
            setHandlers.ForEach(p => newScriptEngine.RegisterSetHandler(p));

            types = ass.GetTypes().Where(p => typeof(ParameterParser).IsAssignableFrom(p) && !p.IsInterface && !p.IsAbstract);
            var pars = types.Select(p => (ParameterParser)Activator.CreateInstance(p)).ToList();
            pars.ForEach(p => p.Universe = universe);
            pars.ForEach(p => p.ScriptEngine = newScriptEngine);
            pars.ForEach(p => newScriptEngine.RegisterParamParser(p));
        }

        private void RegisterParamParser(ParameterParser p)
        {
            parameterParsers.Add(p.ParseType, p);
        }

        private void RegisterSetHandler(SetHandler p)
        {
            setHandlers.Add(p.HandlerType, p);
        }

        public bool HasHandler(Command command)
        {
            var function = functions.FirstOrDefault(p => p.Alias.Any(z => z.ToLower() == command.CommandText.ToLower()));
            return function != null;
        }

        public string LastCommand { get; set; }
        public static string LastAddedKey { get; set; }

        /// <summary>
        /// Matches the property name case-insensitively and returns only a public setter, so the
        /// result is null when the setter is non-public. A missing property is also reported
        /// through Output.
        /// </summary>
        internal System.Reflection.MethodInfo GetMethodInfo(object obj, string name)
        {
            var pi = obj.GetType().GetProperties();
            var prop = pi.FirstOrDefault(p => p.Name.ToLower() == name.ToLower());
            if (prop == null)
            {
                Output(name + " does not exist in: " + obj.GetType().Name);
                return null;
            }
            return prop.GetSetMethod();
        }
    }
}
