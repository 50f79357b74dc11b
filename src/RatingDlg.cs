/*
 * Shows the end-of-race result popup. It works out the finishing rank, stars, score and coins,
 * credits the coins, records progress and analytics, then animates the totals. show runs init,
 * saves LocalDB and schedules an ad two seconds later. ShowAnimationEnd then counts the score and
 * coin text up and reveals the bonus rows one by one. While that animation runs, the first onClick
 * only skips to the final values, so button actions need a later click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RatingDlg : BasePopupUI
{
    /// <summary>
    /// Each star's scale as set in the scene, recorded in Awake.
    /// </summary>
    private Vector3[] starsScale;
    private List<RectTransform> tipItems;
    private int totalScoreNum;
    private int totalCoinNum;

    public Text rankIdx;
    public Text totalTime;
    public Text totalScore;
    public Text totalCoin;
    public Transform[] stars;
    public Transform itemPanel;
    /// <summary>
    /// Vertical gap between bonus rows; each new row sits itemDisY below the one before it.
    /// </summary>
    public float itemDisY = 40f;

    /// <summary>
    /// Stars from the last race, equal to stars.Length - rankNum + 1. With 3 stars, rank 1 gives 3
    /// and rank 4 gives 0.
    /// </summary>
    public static int curLevelStarNum;

    /// <summary>
    /// Starts true, so a click that arrives before ShowAnimationEnd takes the skip path in onClick.
    /// </summary>
    private bool tweening = true;


    private void Awake()
    {
        starsScale = new Vector3[stars.Length];
        for (int i = starsScale.Length - 1; i >= 0; --i)
        {
            starsScale[i] = stars[i].localScale;
        }
    }

    public override void show(Action showCompleteEvent = null, System.Object data = null)
    {
        base.show(showCompleteEvent, data);

        // Free repair is offered on 30 of the 100 possible rolls (0 to 99), and only when a
        // rewarded ad is available.
        XGlobal.canFreeRepair = UnityEngine.Random.Range(0, 100) < 30 && RiseSdk.Instance.HasRewardAd();

        init();

        // Saved after init so the gold and level records that init writes are persisted.
        LocalDB.save();

        RiseSdk.Instance.CloseBanner();

        Action showVideoEvent = () =>
        {
            if (!LocalDB.hasFreeAd)
            {
                RiseSdk.Instance.ShowAd("passlevel");
            }
        };
        // The ad call is delayed two seconds and skipped for players with hasFreeAd.
        DelayInvoke.delayDo(showVideoEvent, 2f);
    }

    /// <summary>
    /// Builds the bonus rows, ranks the race and computes rewards. It reads race results from
    /// GameUI.instance and RaceScene.instance, which must both exist.
    /// </summary>
    private void init()
    {
        // The Item child is only a template: it stays hidden and is cloned for each bonus row.
        RectTransform rt = itemPanel.Find("Item").GetComponent<RectTransform>();
        rt.gameObject.SetActive(false);
        RectTransform inst = null;
        Vector2 pos = rt.anchoredPosition;
        tipItems = new List<RectTransform>();

        totalTime.text = GameUI.instance.totalTime.text;

        // The same rounded value feeds both the row and the total score: 2.44 seconds becomes 2.4
        // and adds (int)(2.4 * 5) = 12 points.
        float flyTime = (float)Math.Round(GameUI.instance.totalFlyTime, 1);   // show 1 decimal
        if (flyTime > 0.1f)
        {
            // The y offset uses tipItems.Count before the Add, so rows stack downward: the first
            // at pos.y, the second at pos.y - itemDisY.
            inst = XUtils.Tools.InstantiateRectTransform(rt, itemPanel, new Vector2(pos.x, pos.y - itemDisY * tipItems.Count), rt.localScale);
            inst.Find("Lab-ShowItems").GetComponent<Text>().text = "Fly Time x";
            inst.Find("Lab-ShowItemsValue").GetComponent<Text>().text = flyTime + "";
            inst.Find("Lab-ShowAddScore").GetComponent<Text>().text = ((int)(flyTime * 5)) + "";
            tipItems.Add(inst);
        }

        int perfectDriftCount = GameUI.instance.perfectDrift;
        // Counts are ints, so comparing with 0.1 means at least one occurrence; each occurrence
        // adds 10 points.
        if (perfectDriftCount > 0.1f)
        {
            inst = XUtils.Tools.InstantiateRectTransform(rt, itemPanel, new Vector2(pos.x, pos.y - itemDisY * tipItems.Count), rt.localScale);
            inst.Find("Lab-ShowItems").GetComponent<Text>().text = "Perfect Drift x";
            inst.Find("Lab-ShowItemsValue").GetComponent<Text>().text = perfectDriftCount + "";
            inst.Find("Lab-ShowAddScore").GetComponent<Text>().text = (perfectDriftCount * 10) + "";
            tipItems.Add(inst);
        }

        int perfectNitroCount = GameUI.instance.perfectNitroCount;
        if (perfectNitroCount > 0.1f)
        {
            inst = XUtils.Tools.InstantiateRectTransform(rt, itemPanel, new Vector2(pos.x, pos.y - itemDisY * tipItems.Count), rt.localScale);
            inst.Find("Lab-ShowItems").GetComponent<Text>().text = "Perfect Nitro x";
            inst.Find("Lab-ShowItemsValue").GetComponent<Text>().text = perfectNitroCount + "";
            inst.Find("Lab-ShowAddScore").GetComponent<Text>().text = (perfectNitroCount * 10) + "";
            tipItems.Add(inst);
        }

        int cityBreakCount = GameUI.instance.cityBreakCount;
        if (cityBreakCount > 0.1f)
        {
            inst = XUtils.Tools.InstantiateRectTransform(rt, itemPanel, new Vector2(pos.x, pos.y - itemDisY * tipItems.Count), rt.localScale);
            inst.Find("Lab-ShowItems").GetComponent<Text>().text = "City Break x";
            inst.Find("Lab-ShowItemsValue").GetComponent<Text>().text = cityBreakCount + "";
            inst.Find("Lab-ShowAddScore").GetComponent<Text>().text = (cityBreakCount * 10) + "";
            tipItems.Add(inst);
        }

        int safeDriveCount = GameUI.instance.safeDriveCount;
        if (safeDriveCount > 0.1f)
        {
            inst = XUtils.Tools.InstantiateRectTransform(rt, itemPanel, new Vector2(pos.x, pos.y - itemDisY * tipItems.Count), rt.localScale);
            inst.Find("Lab-ShowItems").GetComponent<Text>().text = "Safe Drive x";
            inst.Find("Lab-ShowItemsValue").GetComponent<Text>().text = safeDriveCount + "";
            inst.Find("Lab-ShowAddScore").GetComponent<Text>().text = (safeDriveCount * 10) + "";
            tipItems.Add(inst);
        }

        int brushPastCount = GameUI.instance.brushPastCount;
        if (brushPastCount > 0.1f)
        {
            inst = XUtils.Tools.InstantiateRectTransform(rt, itemPanel, new Vector2(pos.x, pos.y - itemDisY * tipItems.Count), rt.localScale);
            inst.Find("Lab-ShowItems").GetComponent<Text>().text = "Brush Past x";
            inst.Find("Lab-ShowItemsValue").GetComponent<Text>().text = brushPastCount + "";
            inst.Find("Lab-ShowAddScore").GetComponent<Text>().text = (brushPastCount * 10) + "";
            tipItems.Add(inst);
        }

        int rankNum = 4;
        int multipleScoreFactor = 1;
        float[] timeStar = XGlobal.instance.curCfgMatch.timeStar;

        // In time trials the rank comes from the timeStar thresholds, scanned from the last index
        // down. With 3 entries, matchTime <= timeStar[2] gives rank 1, only timeStar[0] holding
        // gives rank 3, and none holding leaves rank 4.
        if (XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.TimeTrail)
        {
            float matchTime = RaceScene.instance.playerCarEngine.totalRunTime;
            for (int i = timeStar.Length - 1; i >= 0; --i)
            {
                if (matchTime <= timeStar[i])
                {
                    rankNum = timeStar.Length - i;
                    break;
                }
            }
        }
        else
        {
            rankNum = RaceScene.instance.playerCarEngine.rankIdx;
        }

        // In one-vs-one any loss is shown as 2 but scored as rank 4, the same as finishing outside
        // the top three.
        if (XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.OneVsOne)
        {
            if (rankNum > 1)
            {
                rankNum = 4;
                rankIdx.text = "2";
            }
            else
            {
                rankIdx.text = "1";
            }
        }
        else
        {
            rankIdx.text = rankNum + "";
        }

        // Score multiplier by rank is 8, 4, 2, else 1. Only a win counts toward Rank1st missions.
        if (rankNum == 1)
        {
            multipleScoreFactor = 8;
            XGlobal.instance.updateTask(XGameConfigs.MissionType.Rank1st, 1);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Rank1st, 1);
        }
        else if (rankNum == 2)
        {
            multipleScoreFactor = 4;
        }
        else if (rankNum == 3)
        {
            multipleScoreFactor = 2;
        }

        // matchStarNum is the highest star index shown. With 3 stars, rank 1 gives 2 (all three),
        // rank 3 gives 0 (one star) and rank 4 gives -1 (none).
        int matchStarNum = stars.Length - rankNum;
        curLevelStarNum = matchStarNum + 1;

        for (int i = 0; i < stars.Length; ++i)
        {
            stars[i].gameObject.SetActive(matchStarNum >= i);
        }

        // Global match index is every match in earlier big levels plus the sub level: two earlier
        // levels of 4 matches and curSubLv 1 give 9.
        int curTotalMatchIdx = 0;
        for (int i = XGlobal.curBigLv - 1; i >= 0; --i)
        {
            curTotalMatchIdx += XGameConfigs.instance.matchLevels[i].matches.Length;
        }
        curTotalMatchIdx += XGlobal.curSubLv;
        // Base of 30 plus 5 per match index, times the rank multiplier, plus bonus rows. Example:
        // index 6, rank 2, 2.4 s flying and 3 bonus events give (30 + 30) * 4 + 12 + 30 = 282.
        totalScoreNum = (30 + curTotalMatchIdx * 5) * multipleScoreFactor + (int)(flyTime * 5)
                   + (perfectDriftCount + perfectNitroCount + cityBreakCount + safeDriveCount + brushPastCount) * 10;
        totalScore.text = "0";
        totalCoin.text = "0";

        float vipExtraReward = 0f;
        float vipRepairOff = 0f;
        if (LocalDB.vipLv >= 0)
        {
            vipExtraReward = XGlobal.instance.vipSet[LocalDB.vipLv].levelReward;
            vipRepairOff = XGlobal.instance.vipSet[LocalDB.vipLv].carDamageOff;
        }
        // VIP levelReward raises coins proportionally: 282 points with 0.2 gives (int)338.4 = 338.
        // Gold is credited here, before the count-up shows it.
        totalCoinNum = (int)(totalScoreNum * (1f + vipExtraReward));
        RiseSdk.Instance.UM_bonus("Gold", totalCoinNum, 1d, 2);
        LocalDB.updateGold(totalCoinNum);

        // Progress, missions and analytics are recorded only when hasForceGuide is false.
        if (!LocalDB.hasForceGuide)
        {
            // Set when all of at least three stars were earned (matchStarNum >= 2).
            XGlobal.isPlayerHappy = matchStarNum >= 2;
            string ratingKey = XGlobal.curBigLv + "_" + XGlobal.curSubLv;
            RiseSdk.Instance.TrackEvent("FinishLevel", ratingKey + "_rank", rankNum + "");
            RiseSdk.Instance.TrackEvent("FinishLevel", ratingKey + "_star", (matchStarNum + 1) + "");
            RiseSdk.Instance.TrackEvent("FinishLevel", ratingKey + "_carId", LocalDB.curCarIdx + "");
            RiseSdk.Instance.TrackEvent("FinishLevel", ratingKey + "_time", (int)RaceScene.instance.playerCarEngine.totalRunTime + "");

            RiseSdk.Instance.UM_use("Level_Rank_" + rankNum);

            // Same sum as curTotalMatchIdx without the sub level. The reported level is
            // curTotalMatchIdx + 1, so index 9 reports level-10.
            int curLevelIdx = 0;
            for (int i = XGlobal.curBigLv - 1; i >= 0;--i)
            {
                curLevelIdx += XGameConfigs.instance.matchLevels[i].matches.Length;
            }
            // Finishing outside the top three is reported as a failed level.
            if (rankNum > 3)
            {
                RiseSdk.Instance.UM_failLevel("level-" + (curLevelIdx + (XGlobal.curSubLv + 1)));
            }
            else
            {
                RiseSdk.Instance.UM_finishLevel("level-" + (curLevelIdx + (XGlobal.curSubLv + 1)));
            }
            LocalDB.updateSubLevelStar(XGlobal.curBigLv, XGlobal.curSubLv, matchStarNum + 1);
            LocalDB.updateLevelBestTime(XGlobal.curBigLv, XGlobal.curSubLv, RaceScene.instance.playerCarEngine.totalRunTime);
            // The maintenance reduction applies only to unlocked cars and is boosted by the VIP
            // carDamageOff rate.
            if (LocalDB.isCarUnlocked(LocalDB.curCarIdx, XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx)))
            {
                LocalDB.updateCarReducedMaintainNum(LocalDB.curCarIdx, (int)(GameUI.instance.reduceMaintainNum * (1f + vipRepairOff)));
            }
            XGlobal.instance.updateTask(XGameConfigs.MissionType.TotalMatch, 1);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.TotalMatch, 1);

            switch (XGlobal.instance.curCfgMatch.type)
            {
                case XGameConfigs.MatchType.Classic:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Classic, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Classic, 1);
                    break;
                case XGameConfigs.MatchType.Elimination:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Elimination, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Elimination, 1);
                    break;
                case XGameConfigs.MatchType.OneVsOne:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Vs, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Vs, 1);
                    break;
                case XGameConfigs.MatchType.TestDrive:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.TestDrive, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.TestDrive, 1);
                    break;
                case XGameConfigs.MatchType.TimeTrail:
                    XGlobal.instance.updateTask(XGameConfigs.MissionType.Timer, 1);
                    XGlobal.instance.updateAchieve(XGameConfigs.MissionType.Timer, 1);
                    break;
            }

            // Drift distance and fly time are truncated to whole numbers for mission progress.
            XGlobal.instance.updateTask(XGameConfigs.MissionType.DriftDistance, (int)GameUI.instance.totalDriftDis);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.DriftDistance, (int)GameUI.instance.totalDriftDis);

            XGlobal.instance.updateTask(XGameConfigs.MissionType.FlyTime, (int)GameUI.instance.totalFlyTime);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.FlyTime, (int)GameUI.instance.totalFlyTime);

            XGlobal.instance.updateTask(XGameConfigs.MissionType.BrushPast, GameUI.instance.brushPastCount);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.BrushPast, GameUI.instance.brushPastCount);

            XGlobal.instance.updateTask(XGameConfigs.MissionType.SafeDrive, GameUI.instance.safeDriveCount);
            XGlobal.instance.updateAchieve(XGameConfigs.MissionType.SafeDrive, GameUI.instance.safeDriveCount);
        }
    }

    public void onClick(GameObject obj)
    {
        // While the count-up runs, any click kills the score and row tweens, snaps to the final
        // totals, shows every row and stops the count sound. It then returns without acting on the
        // button.
        if (tweening)
        {
            Go.killAllTweensWithTarget(totalScore);
            totalScore.text = totalScoreNum + "";
            totalCoin.text = totalCoinNum + "";

            for (int i = 0; i < tipItems.Count; ++i)
            {
                Go.killAllTweensWithTarget(tipItems[i]);
                tipItems[i].gameObject.SetActive(true);
            }

            tweening = false;
            AudioPlayer.Instance.stopSound(XGlobal.GameSound.sfx_result_count.ToString());
            return;
        }

        switch (obj.name)
        {
            case "BtnRestart":
                hide(null);
                MsgFacade.sendMsg(MsgFacade.MsgType.RestartGame);
                break;
            case "BtnUpload":

                break;
            case "BtnRank":

                break;
            case "BtnNext":
                hide(null);
                // After the forced guide the player returns to the garage. A test drive in a
                // locked car, other than the two named cars, leads to the car sale dialog;
                // anything else goes to the maintain dialog.
                if (LocalDB.hasForceGuide)
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.BackToGarage);
                }
                else if (!(XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx).Equals("Evo") ||
                        XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx).Equals("Bumblebee")) &&
                        !LocalDB.isCarUnlocked(LocalDB.curCarIdx, XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx)) &&
                        XGlobal.instance.curCfgMatch.type == XGameConfigs.MatchType.TestDrive)
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.ShowCarSaleDlg, CarSaleDlg.CarSaleFrom.TestDrive);
                }
                else
                {
                    MsgFacade.sendMsg(MsgFacade.MsgType.ShowMaintainDlg);
                }
                break;
        }
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();

        // The per-update step is fixed from the frame time at the start, aiming for about 80% of
        // the total per second. Over the 1.2 s tween at a steady frame rate the text reaches about
        // 96%, and the completion handler then writes the exact totals.
        float scoreInterval = totalScoreNum * Time.deltaTime * 0.8f;
        float scoreNum = 0f;

        float vipExtraReward = 0f;
        if (LocalDB.vipLv >= 0)
        {
            vipExtraReward = XGlobal.instance.vipSet[LocalDB.vipLv].levelReward;
        }
        // The coin step mirrors the score step with the VIP reward applied, so it matches
        // totalCoinNum up to rounding.
        float coinInterval = totalScoreNum * (1f + vipExtraReward) * Time.deltaTime * 0.8f;
        float coinNum = 0f;

        tweening = true;
        AudioPlayer.Instance.playSound(XGlobal.GameSound.sfx_result_count.ToString());
        // This tween on totalScore changes no property itself; it only acts as a 1.2 s timer whose
        // updates drive the text.
        Go.to(totalScore, 1.2f, new GoTweenConfig()
            .onUpdate(
            (c) =>
            {
                scoreNum += scoreInterval;
                coinNum += coinInterval;
                totalScore.text = ((int)scoreNum) + "";
                totalCoin.text = ((int)coinNum) + "";
            }
        )).setOnCompleteHandler(
            (c) =>
            {
                totalScore.text = totalScoreNum + "";
                totalCoin.text = totalCoinNum + "";
                tweening = false;
                AudioPlayer.Instance.stopSound(XGlobal.GameSound.sfx_result_count.ToString());
            }
        );

        for (int i = 0; i < tipItems.Count; ++i)
        {
            // rt is declared inside the loop so each completion handler reveals its own row.
            RectTransform rt = tipItems[i];
            // Empty tweens act as staggered timers: row 0 appears after 0.1 s and row 2 after 0.7
            // s.
            Go.to(rt, i * 0.3f + 0.1f, new GoTweenConfig()).setOnCompleteHandler(
                (c) =>
                {
                    rt.gameObject.SetActive(true);
                }
            );
        }
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }
}
