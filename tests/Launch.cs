/*
 * Launches the game through the host and drives it for tests. Save.Flock writes a prepared save
 * into the save manager before a launch. Start resets StandIn and calls Program.Start. Run feeds
 * newline-separated commands to Program.Run and returns whatever was written to Debug.Out
 * meanwhile. The remaining helpers read results back: components by type, buttons and pools by
 * object name, shown lines from StandIn.Show, and the population JSON stored under key_population.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;

/// <summary>Starts the game through the host as the program does and feeds it commands.</summary>
public abstract class Launch : Fresh
{
    /// <summary>
    /// Debug.Out is pointed at a private writer for one Program.Run call, so the returned string
    /// holds only this run's log. The finally puts the console back even when a command throws, so
    /// later tests do not log into this writer.
    /// </summary>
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
        // StandIn.Reset runs before Program.Start so each launch begins from a reset state rather
        // than on top of the previous launch.
        StandIn.Reset();
        Program.Start();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static UnityEngine.UI.Button Button(string name) =>
        GameObject.Find(name).GetComponent<UnityEngine.UI.Button>();

    /// <summary>
    /// Matches by substring against every shown line, so an object name, a path or a label prefix
    /// such as "nameText: " is enough.
    /// </summary>
    protected static bool Shows(string text) => StandIn.Show().Any(line => line.Contains(text));

    /// <summary>
    /// Reads the flock from the save, not from live penguins, so tests can compare what was stored
    /// with what is in the scene.
    /// </summary>
    protected static HomeScene.PenguinData[] SavedFlock() =>
        JsonUtility.FromJson<HomeScene.PopulationData>(CommonBratalia.SaveManager.Instance.LoadString("key_population")).PenguinDatas;

    /// <summary>The active objects of a pool, by the pool's parent name.</summary>
    protected static GameObject[] Active(string pool) =>
        GameObject.Find(pool).transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf).ToArray();
}

/// <summary>A save made by hand: a flock of given ages, a balance, a past login.</summary>
public static class Save
{
    /// <summary>
    /// Every penguin gets the same white DNA and ids 0 to n-1, is named Pen0, Pen1 and so on, and
    /// is male when its id is even. Ages are set by moving times back from TimeManager.Now:
    /// agedMins 90 stores a creation time 90 minutes ago.
    /// </summary>
    public static void Flock(int penguins, double agedMins, double mealMinsAgo, int coins = 20, double lastLoginMinsAgo = 0)
    {
        var time = CommonBratalia.TimeManager.Instance;
        var save = CommonBratalia.SaveManager.Instance;
        var now = time.Now();
        var datas = new HomeScene.PenguinData[penguins];
        for (int i = 0; i < penguins; i++)
        {
            var dna = new HomeScene.PenguinDnaElement(Color.white, Color.white, Color.white, HomeScene.PenguinDnaSetting.ShaderType.Standard, 1f,
                HomeScene.Product.ProductType.Blue, 1, HomeScene.Penguin.HiddenType.Normal, 10, 60, 100000);
            var data = new HomeScene.PenguinData(i) { Name = "Pen" + i, IsMale = i % 2 == 0 };
            HomeScene.PenginDataExtend.InitDnaElement(data, dna);
            data.CreatedTimeStr = time.ToStringForSave(now.AddMinutes(-agedMins));
            data.MealGetTimeStr = time.ToStringForSave(now.AddMinutes(-mealMinsAgo));
            datas[i] = data;
        }
        // The save also has the language and tutorial steps marked done and the login bonus marked
        // as taken now, with the last login moved back by lastLoginMinsAgo.
        save.SaveString("key_population", JsonUtility.ToJson(new HomeScene.PopulationData(datas)));
        save.SaveInt("key_normal_money", coins);
        save.SaveInt("key_setting_language", (int)CommonBratalia.IngameTextManager.Language.English);
        save.SaveBool("key_is_done_set_language", true);
        save.SaveBool("key_player_confirm_tutorial", true);
        save.SaveString("key_player_last_login_datetime", time.ToStringForSave(now.AddMinutes(-lastLoginMinsAgo)));
        save.SaveString("key_player_login_bonus_get_datetime", time.ToStringForSave(now));
        CommonBratalia.IngameTextManager.Instance.ChangeLanguage(CommonBratalia.IngameTextManager.Language.English);
    }
}
