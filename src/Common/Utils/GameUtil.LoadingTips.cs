using System;
using System.Collections.Generic;

public static partial class GameUtil
{
    // A loading tip for the condition among the given tips (their sn, e.g. a guild boss's tips), drawn by weight;
    // any tip of the condition when none of them is found.
    public static string GetTipsMessage(string condition, string[] tipSns)
    {
        List<LoadingTip> tips = DataHelper.GetTips(condition);
        if (Utils.IsEmpty(tips) || tipSns == null || tipSns.Length == 0)
        {
            return GetTipsMessage(condition);
        }
        // The sn is matched as text against tipSns.
        List<LoadingTip> chosen = tips.FindAll(tip => Array.IndexOf(tipSns, tip.sn.ToString()) >= 0);
        if (chosen.Count == 0)
        {
            return GetTipsMessage(condition);
        }
        int total = 0;
        foreach (LoadingTip tip in chosen)
        {
            // Negative weights count as 0.
            total += Math.Max(tip.weight, 0);
        }
        if (total <= 0)
        {
            // When every weight is zero, each chosen tip is equally likely.
            return chosen[UnityEngine.Random.Range(0, chosen.Count)].tip;
        }
        // value lies in [0, total). With weights 3 and 1, values 0–2 pick the first tip and 3
        // picks the second.
        int value = UnityEngine.Random.Range(0, total);
        foreach (LoadingTip tip in chosen)
        {
            value -= Math.Max(tip.weight, 0);
            if (value < 0)
            {
                return tip.tip;
            }
        }
        return chosen[chosen.Count - 1].tip;
    }
}
