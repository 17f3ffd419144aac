using System.IO;
using System.Linq;
using Host;
using UnityEngine;

/// <summary>Starts the game through the host as the program does and feeds it commands.</summary>
public abstract class Launch : Fresh
{
    protected static string Run(string commands)
    {
        var log = new StringWriter();
        Debug.Out = log;
        try { Program.Run(new StringReader(commands)); }
        finally { Debug.Out = System.Console.Out; }
        return log.ToString();
    }

    /// <summary>A new launch on the same save folder.</summary>
    protected static void Start()
    {
        StandIn.Reset();
        Program.Start();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static UnityEngine.UI.Button Button(string name) =>
        GameObject.Find(name).GetComponent<UnityEngine.UI.Button>();

    protected static bool Shows(string text) => StandIn.Show().Any(line => line.Contains(text));
}
