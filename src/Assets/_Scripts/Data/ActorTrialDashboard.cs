/*
 * Holds the trial dashboard: daily challenge count, refresh time, status, bonus chance, battle
 * chapter, chapters by id, a chest and predefined chests by key.
 */
using System;
using System.Collections.Generic;


public class ActorTrialDashboard : Model
{
    public int dailyChallengeCount { get; set; }
    
    public Int64 lastRefreshTime { get; set; }
    
    public int status { get; set; }

    public int bonusChance { get; set; }

    public int battleChapterId { get; set; }

    public IntJsonMap<ActorTrialChapterVO> chapters { get; set; }
    
    public ActorChest chest { get; set; }

    public Dictionary<string,ActorPredefinedChestVO> predefinedChests { get; set; }
}
