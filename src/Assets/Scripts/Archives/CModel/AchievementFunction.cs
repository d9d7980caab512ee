/*
 * Achievement definition whose CheckActive passes its check string and the caller's data to
 * CheckerFactory.Check and returns that result.
 */
using UnityEngine;

public class AchievementFunction : CModel
{
    public int id;
    public string name;
    public int type;
    public int sn;
    public string gameCenterCode;
    public string description;
    public int point;
    public string trigger;
    public string check;

    public bool CheckActive(object data) => CheckerFactory.Check(check, data);
}
