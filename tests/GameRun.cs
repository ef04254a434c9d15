using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A new run of the player, as `dotnet run --project player` starts it, with its log kept for the test.
public class GameRun {
    static Dictionary<FieldInfo, object> initialStatics;
    public readonly StringBuilder Log = new StringBuilder();

    public GameRun(params string[] setup) {
        ResetStatics();
        Engine.Reset();
        Engine.Output = line => Log.AppendLine(line);
        // Setup commands run before Commands.Start, so the values they set are already in place
        // when it runs.
        Do(setup);
        Commands.Start();
    }

    // Every class's static state back to what a new process has.
    static void ResetStatics() {
        // Taken once, on the first run, before any test has changed a static; later runs restore
        // these values.
        if (initialStatics == null) {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Assembly a in new[] { typeof(GameHelper).Assembly, typeof(Engine).Assembly, typeof(Commands).Assembly }) {
                foreach (Type t in a.GetTypes()) {
                    // Open generic types have no static storage to read, so they are skipped.
                    if (t.ContainsGenericParameters) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                        // Constants and readonly fields are left out; only fields a run can
                        // reassign are saved and restored.
                        if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue(null);
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> p in initialStatics) p.Key.SetValue(null, p.Value);
    }

    // Runs the commands; a tap with no button to take it fails the test, as an error in the game does.
    public GameRun Do(params string[] commands) {
        foreach (string c in commands) {
            int start = Log.Length;
            Commands.Execute(c);
            // Only the log this command wrote is checked, so an earlier message fails only the
            // command that caused it.
            Assert.DoesNotContain("no button to tap", Log.ToString(start, Log.Length - start));
        }
        // Errors are checked once, after all the commands.
        Assert.Empty(Engine.Errors);
        return this;
    }

    // What `show` prints now.
    public string Screen() {
        int start = Log.Length;
        Do("show");
        return Log.ToString(start, Log.Length - start);
    }

    public string Text { get { return Log.ToString(); } }
}
