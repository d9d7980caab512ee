// Stand-in for the native JavaScript binding: runs the scripts on Jint, with a CommonJS-style require that gets each module's source from requireProc.
using System;
using System.Collections.Generic;
using Jint;
using Jint.Native;
using Jint.Native.Json;
using Jint.Runtime;

public class JsEngine
{
    private static JsEngine _instance;

    // Where the caller's requireProc looks modules up; the engine only keeps it for the caller.
    public static string SearchPath { get; set; }

    // Gives the source of a module by its id ("combat" for require('combat') or require('./combat.js')).
    public static Func<string, string> requireProc;

    // The module system, written in JavaScript: each module runs once, wrapped as
    // (function (exports, require, module) { ... }), and require returns its module.exports.
    private const string RequireSource = @"(function (g, loadSource, compile) {
    var cache = {};
    function require(name) {
        var id = String(name);
        while (id.indexOf('./') === 0) {
            id = id.substring(2);
        }
        var extension = g.__jsEngineModuleExtension;
        if (extension && id.length > extension.length && id.substring(id.length - extension.length) === extension) {
            id = id.substring(0, id.length - extension.length);
        }
        if (Object.prototype.hasOwnProperty.call(cache, id)) {
            return cache[id].exports;
        }
        var source = loadSource(id);
        if (source === null || source === undefined) {
            throw new Error(""Cannot find module '"" + id + ""'"");
        }
        var module = { id: id, exports: {}, loaded: false };
        cache[id] = module;
        try {
            compile(source, id).call(module.exports, module.exports, require, module);
        } catch (e) {
            delete cache[id];
            throw e;
        }
        module.loaded = true;
        return module.exports;
    }
    return require;
})";

    private Engine _engine;

    private JsEngine()
    {
    }

    public static JsEngine GetInstance()
    {
        if (_instance == null)
        {
            _instance = new JsEngine();
        }
        return _instance;
    }

    // Starts a fresh engine; moduleExtension is the file extension a required name may carry.
    public void Init(string moduleExtension)
    {
        _engine = new Engine(options => options.CatchClrExceptions());
        JsValue global = _engine.Evaluate("globalThis");
        _engine.SetValue("global", global);
        _engine.SetValue("__jsEngineModuleExtension", moduleExtension ?? string.Empty);
        Func<string, string> loadSource = LoadModuleSource;
        Func<string, string, JsValue> compile = CompileModule;
        JsValue factory = _engine.Evaluate(RequireSource, "require");
        JsValue require = _engine.Call(factory, JsValue.Undefined, new JsValue[]
        {
            global,
            JsValue.FromObject(_engine, loadSource),
            JsValue.FromObject(_engine, compile)
        });
        _engine.SetValue("require", require);
    }

    public void ExecuteString(string code)
    {
        Run(() => _engine.Execute(code, "ExecuteString"));
    }

    // Calls global[functionName](args...); answers { has a return value, the value }.
    public object[] CallGlobalFunction(string functionName, List<object> args)
    {
        return Run(() =>
        {
            JsValue function = _engine.GetValue(functionName);
            return Call(function, JsValue.Undefined, functionName, args);
        });
    }

    // Calls global[objectName][functionName](args...) with the object as this; answers { has a return value, the value }.
    public object[] CallObjectFunction(string objectName, string functionName, List<object> args)
    {
        return Run(() =>
        {
            JsValue target = _engine.GetValue(objectName);
            if (!target.IsObject())
            {
                throw new CombatEngineException("JsEngine: '" + objectName + "' is not an object (it is " + target.Type + ")");
            }
            JsValue function = target.AsObject().Get(functionName);
            return Call(function, target, objectName + "." + functionName, args);
        });
    }

    private object[] Call(JsValue function, JsValue thisValue, string name, List<object> args)
    {
        if (function.IsUndefined() || function.IsNull())
        {
            throw new CombatEngineException("JsEngine: '" + name + "' is not defined");
        }
        JsValue[] arguments = new JsValue[args == null ? 0 : args.Count];
        for (int i = 0; i < arguments.Length; i++)
        {
            arguments[i] = JsValue.FromObject(_engine, args[i]);
        }
        JsValue result = _engine.Call(function, thisValue, arguments);
        if (result.IsUndefined())
        {
            return new object[] { false, null };
        }
        return new object[] { true, ToClr(result) };
    }

    // Strings, numbers (double) and booleans come back as they are; objects and arrays as their JSON text.
    private object ToClr(JsValue value)
    {
        switch (value.Type)
        {
            case Types.Null:
            case Types.Undefined:
                return null;
            case Types.String:
                return value.AsString();
            case Types.Boolean:
                return value.AsBoolean();
            case Types.Number:
                return value.AsNumber();
            default:
                JsValue json = new JsonSerializer(_engine).Serialize(value);
                return json.IsUndefined() ? null : json.AsString();
        }
    }

    private string LoadModuleSource(string id)
    {
        if (requireProc == null)
        {
            throw new InvalidOperationException("JsEngine.requireProc is not set: cannot load module '" + id + "'");
        }
        return requireProc(id);
    }

    private JsValue CompileModule(string source, string id)
    {
        return _engine.Evaluate("(function (exports, require, module) {" + source + "\n})", id);
    }

    private void Run(Action action)
    {
        Run<object>(() =>
        {
            action();
            return null;
        });
    }

    // Errors of the scripts (thrown, syntax, or from the loader) come out as CombatEngineException.
    private T Run<T>(Func<T> action)
    {
        if (_engine == null)
        {
            throw new InvalidOperationException("JsEngine.Init has not been called");
        }
        try
        {
            return action();
        }
        catch (CombatEngineException)
        {
            throw;
        }
        catch (JavaScriptException ex)
        {
            throw new CombatEngineException(ex.Message + (string.IsNullOrEmpty(ex.JavaScriptStackTrace) ? string.Empty : "\n" + ex.JavaScriptStackTrace), ex);
        }
        catch (Exception ex) when (ex is JintException || ex is Acornima.ParseErrorException)
        {
            throw new CombatEngineException(ex.Message, ex);
        }
    }
}

// Thrown when a script fails inside JsEngine.
public class CombatEngineException : Exception
{
    public CombatEngineException(string message) : base(message)
    {
    }

    public CombatEngineException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
