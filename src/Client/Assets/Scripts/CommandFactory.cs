using System.Collections.Generic;

/// <summary>
/// 命令工厂: runs the command of a Trigger context when its condition (a CheckerFactory condition) holds.
/// </summary>
public static class CommandFactory
{
    static Dictionary<string, Command> _commands;

    /// <summary>
    /// Forgets the commands made so far (called on each entry into the game, after Trigger.Init).
    /// </summary>
    public static void Init()
    {
        _commands = new Dictionary<string, Command>();
    }

    static Command GetCommand(string name)
    {
        if (_commands == null)
        {
            Init();
        }

        Command command;
        if (!_commands.TryGetValue(name, out command))
        {
            command = ReflectionHelper.CreateInstance<Command>(name);
            _commands[name] = command;
        }
        return command;
    }

    /// <summary>
    /// Runs the named command with the notice body and the context data if the condition holds for the body.
    /// </summary>
    public static void Execute(string commandName, string condition, object body, object data)
    {
        var command = GetCommand(commandName);
        if (command == null)
        {
            Log.Warn("[WARNING] command not found!", commandName);
            return;
        }
        if (!string.IsNullOrEmpty(condition) && !CheckerFactory.Check(condition, body))
        {
            return;
        }
        command.Execute(body, data);
    }
}
