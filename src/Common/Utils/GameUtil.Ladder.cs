/*
 * Maps a ladder score to a grade from the ladder grade table, and keeps a signed win or loss
 * streak per actor in PlayerPrefs. RecordLadderWinStreak reads the stored streak through
 * GetLadderWinStreak, extends or restarts it, and writes it back.
 */
using UnityEngine;

/// <summary>
/// Ladder helpers: the grade of a ladder score and the player's ladder win streak.
/// </summary>
public static partial class GameUtil
{
    /// <summary>
    /// The actor id is appended, so each actor on the device keeps its own streak.
    /// </summary>
    private const string PREFS_KEY_LADDER_WIN_STREAK = "PREFS_KEY_LADDER_WIN_STREAK_";

    /// <summary>
    /// 积分对应的天梯阶位：所需积分不超过这个积分的最高阶位（低于所有阶位时为最低阶位）
    /// </summary>
    public static int GetActorGrade(double score)
    {
        int grade = 0;
        // int.MinValue means no grade reached yet, which makes the return fall back to the lowest
        // grade. With grades at 0, 1000 and 2000, a score of 1500 gives the 1000 grade and -5
        // gives the 0 grade.
        int gradeScore = int.MinValue;
        int lowestGrade = 0;
        int lowestScore = int.MaxValue;
        foreach (LadderGrade ladderGrade in DataHelper.GetLadderGrades().Values)
        {
            // With >=, the later of two grades with equal scores wins.
            if (ladderGrade.score <= score && ladderGrade.score >= gradeScore)
            {
                grade = ladderGrade.grade;
                gradeScore = ladderGrade.score;
            }
            if (ladderGrade.score < lowestScore)
            {
                lowestGrade = ladderGrade.grade;
                lowestScore = ladderGrade.score;
            }
        }
        return gradeScore == int.MinValue ? lowestGrade : grade;
    }

    /// <summary>
    /// 天梯连胜场数（连败为负数）
    /// </summary>
    public static int GetLadderWinStreak()
    {
        return PlayerPrefs.GetInt(PREFS_KEY_LADDER_WIN_STREAK + GameData.actorId, 0);
    }

    /// <summary>
    /// 记录一场天梯战斗的结果：1 胜利，-1 失败
    /// </summary>
    public static void RecordLadderWinStreak(int result)
    {
        int streak = GetLadderWinStreak();
        if (result > 0)
        {
            // A win after -3 restarts at 1, and after 2 it gives 3. A result of 0 saves the streak
            // unchanged.
            streak = streak > 0 ? streak + 1 : 1;
        }
        else if (result < 0)
        {
            streak = streak < 0 ? streak - 1 : -1;
        }
        PlayerPrefs.SetInt(PREFS_KEY_LADDER_WIN_STREAK + GameData.actorId, streak);
        PlayerPrefs.Save();
    }
}
