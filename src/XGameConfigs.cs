/// <summary>
/// The level table: big levels, each with its matches.
/// </summary>
public class XGameConfigs
{
    public static XGameConfigs instance = new XGameConfigs();

    public enum MatchType
    {
        Classic,
        Elimination,
        OneVsOne,
        TestDrive,
        TimeTrail
    }

    public enum MissionType
    {
        Rank1st,
        TotalMatch,
        Classic,
        Elimination,
        Vs,
        TestDrive,
        Timer,
        DriftDistance,
        FlyTime,
        BrushPast,
        SafeDrive
    }

    /// <summary>
    /// There are two big levels. With curBigLv 1 and curSubLv 1, XGlobal.curCfgMatch gives the
    /// second entry's TimeTrail match, with limits 120, 100 and 80 s.
    /// </summary>
    public CfgLevel[] matchLevels = { level(90f, 75f, 60f), level(120f, 100f, 80f) };

    private static CfgLevel level(params float[] timeStar)
    {
        // This order fixes each sub-level index in every big level: 0 Classic, 1 TimeTrail, 2
        // OneVsOne, 3 Elimination, 4 TestDrive.
        MatchType[] types = { MatchType.Classic, MatchType.TimeTrail, MatchType.OneVsOne, MatchType.Elimination, MatchType.TestDrive };
        CfgLevel cfgLevel = new CfgLevel { matches = new CfgMatch[types.Length] };
        for (int i = 0; i < types.Length; ++i)
        {
            // All five matches of a level share one timeStar array, so a change made through one
            // is seen by all.
            cfgLevel.matches[i] = new CfgMatch { type = types[i], timeStar = timeStar };
        }
        return cfgLevel;
    }
}

public class CfgLevel
{
    public CfgMatch[] matches;
}

public class CfgMatch
{
    public XGameConfigs.MatchType type;
    /// <summary>
    /// Time-trial limits in seconds for ranks 3, 2 and 1.
    /// </summary>
    public float[] timeStar;
}
