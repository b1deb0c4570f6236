/*
 * Contracts for a command scripting layer that works against a Parkza.Universe. An IScriptEngine
 * parses a command string into a Command and runs it, and IFunction objects, each with a list of
 * aliases, can be registered with it and run on a list of parameters. ParameterParser turns text
 * into an object of its ParseType, SetHandler applies a list of strings to an object of its
 * HandlerType, and IGetObject looks objects up by numeric id, string id or name.
 */
using System;
using Microsoft.Xna.Framework;
using Scripting;
namespace Scripting
{
    public interface IFunction
    {
        System.Collections.Generic.List<string> Alias { get; }
        ScriptEngine ScriptEngine { get; set; }
        Parkza.Universe Universe { get; set; }
        object Run(System.Collections.Generic.List<object> Parameters);
    }
    public interface IResponseDisplayer
    {
        void DisplayMessage(string message);
    }

    internal interface IScriptEngine
    {
        object Exec(string cmd, bool expectedCommand = true);
        object LastAddedObject { get; set; }
        Command Parse(string command, bool expectCommand = true);
        void RegisterFunction(IFunction f);
        object Run(Command command);
    }

    public interface ParameterParser
    {
        System.Type ParseType { get; }
        Parkza.Universe Universe { get; set; }
        ScriptEngine ScriptEngine { get; set; }
        
        object Parse(string text);
    }
    public interface SetHandler
    {
        System.Type HandlerType { get; }
        Parkza.Universe Universe { get; set; }
        ScriptEngine ScriptEngine { get; set; }
        object Invoke(object obj, System.Collections.Generic.List<string> list);
    }
    public interface IGetObject
    {
        object GetObjectById(int id);
        object GetObjectById(string id);
        object GetObjectByName(string name);
    }
}
