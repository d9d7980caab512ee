/*
 * Holds trial chapter progress: chapter id, open and pass times, and sites by key.
 */
using System;


public class ActorTrialChapterVO
{
    public int chapterId { get; set; }

    public Int64 openTime { get; set; }

    public Int64 passTime { get; set; }

    public IntJsonMap<ActorTrialSiteVO> sites { get; set; }
}
