/*
 * Holds the current level indexes as statics, along with tables read by index. Driver names and
 * mission counts are handed on to saved prefs.
 */
using UnityEngine;

/// <summary>
/// The game's global state: the current level, the VIP table, the cars, the driver and the saved
/// mission progress.
/// </summary>
public class XGlobal
{
    public static XGlobal instance = new XGlobal();

    public static int curBigLv;
    public static int curSubLv;
    public static bool canFreeRepair;
    public static bool isPlayerHappy;

    public enum GameSound
    {
        sfx_result_count
    }

    public CfgVip[] vipSet =
    {
        new CfgVip { levelReward = 0.1f, carDamageOff = 0.1f },
        new CfgVip { levelReward = 0.2f, carDamageOff = 0.2f },
        new CfgVip { levelReward = 0.3f, carDamageOff = 0.3f }
    };

    private readonly string[] carNames = { "Evo", "Bumblebee", "Falcon", "Viper" };

    /// <summary>
    /// Throws when curBigLv is outside 0 to 1 or curSubLv is outside 0 to 4, the sizes of the level
    /// table.
    /// </summary>
    public CfgMatch curCfgMatch { get { return XGameConfigs.instance.matchLevels[curBigLv].matches[curSubLv]; } }

    public string getCarNameByIdx(int idx)
    {
        // Only indexes 0 to 3 exist; any other index throws.
        return carNames[idx];
    }

    public Sprite getCountryIconSprite(string code)
    {
        // Looked up under Flags by code; US loads Flags/US.
        return Resources.Load<Sprite>("Flags/" + code);
    }

    public void submitDriverName(string name)
    {
        LocalDB.setDriverName(name);
        // Written to disk at once, unlike the task and achievement counters.
        LocalDB.save();
    }

    public void updateTask(XGameConfigs.MissionType type, int num)
    {
        // Keeps a running total per mission type, such as task_FlyTime; updateAchieve keeps its
        // own totals under achieve_.
        PlayerPrefs.SetInt("task_" + type, PlayerPrefs.GetInt("task_" + type) + num);
    }

    public void updateAchieve(XGameConfigs.MissionType type, int num)
    {
        PlayerPrefs.SetInt("achieve_" + type, PlayerPrefs.GetInt("achieve_" + type) + num);
    }
}

public class CfgVip
{
    public float levelReward;
    public float carDamageOff;
}
