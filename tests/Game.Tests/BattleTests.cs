/*
 * Drives the booted game through its own views, events and combat objects to check five jobs: a
 * formation is saved and handed on, a story battle is fought to its report, a stun buff appears on
 * a role, an out-of-reach move is refused, and a lost battle's report shows defeat tips. Four
 * battle tests open with StartStoryBattle from the main city and close with EndBattle back there,
 * so they leave the game where the next test expects it. Manager and Process are read afresh on
 * every use through GameSession.Field, and Host.RunUntil polls a condition against a budget.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 5-7: a formation saved; a story battle fought to its report; a buff script on a role; an operation refused.
[Collection("game")]
public class BattleTests
{
    /// <summary>
    /// Shared by the "game" collection; its Server keeps the combat reports that
    /// LastReportTheServerTook reads.
    /// </summary>
    private readonly BootedGame _game;

    public BattleTests(BootedGame game)
    {
        _game = game;
    }

    [Fact]
    public void AFormationIsSavedAndHandedOn()
    {
        Assert.True(_game.InMainCity);
        FormationVO handed = null;
        // The as cast leaves handed null for a payload that is not a FormationVO, so Assert.Same
        // fails instead of throwing.
        System.Action<object> onFinish = data => handed = data as FormationVO;
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, onFinish);
        FormationVO formation = new FormationVO { siteId = 102, buttonType = FormationVO.ButtonType.Save };
        // Deleting the key makes the string asserted below come from this run alone.
        PlayerPrefs.DeleteKey("PREFS_KEY_FORMATION_" + GameData.actorId + "_1_0");

        APIGame.moduleManager.DispaterEventToModule("FormationModule", "FormationModule_show", formation);
        FormationView view = null;
        FormationHeroItem aldric = null;
        // The assignments inside the lambda capture view and the item for hero 101, which the
        // clicks below use.
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>()
            && (aldric = System.Array.Find((view = APIGame.viewManager.GetView<FormationView>()).GetComponentsInChildren<FormationHeroItem>(),
                item => item.heroCardVo != null && item.heroCardVo.id == 101)) != null, 300));
        // One hero placed out of three shows as "1/3".
        UIEventTriggerInScrollRect.Get(aldric.gameObject).onClick(aldric.gameObject);
        Assert.Equal("1/3", GameSession.Field<UIText>(view, "_countText").text);
        UIEventTrigger.Get(GameSession.Field<UIButton>(view, "_startButton").gameObject).onClick(null);
        Host.RunUntil(() => !GameSession.Shown<FormationView>(), 300);
        // Unregistering before the asserts keeps the handler from outliving this test, even if one
        // fails.
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, onFinish);

        Assert.Same(formation, handed);
        Assert.Equal(101, handed.attackForm[0].unit.id);
        Assert.Equal(new Vector2(0, 1), handed.attackForm[0].position);
        // The saved string is id, x and y, matching the position (0, 1) asserted above.
        Assert.Equal("101|0|1", PlayerPrefs.GetString("PREFS_KEY_FORMATION_" + GameData.actorId + "_1_0"));
        Assert.False(GameSession.Shown<FormationView>());
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void AStoryBattleIsFoughtToItsEndAndReported()
    {
        StartStoryBattle(102, true);

        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 20000));
        JObject report = LastReportTheServerTook();
        JObject status = (JObject)report["combatStatus"];
        // A team counts as down when every role has hp 0.
        bool defendersDown = ((JArray)status["defenseTeam"]).All(role => (int)role["hp"] == 0);
        bool attackersDown = ((JArray)status["attackTeam"]).All(role => (int)role["hp"] == 0);
        Assert.True((bool)status["over"]);
        // Status is 1 when the defenders are all down and 2 otherwise.
        Assert.Equal(defendersDown ? 1 : 2, (int)status["status"]);
        // The battle must end by a wipe or by using 20 rounds.
        Assert.True(defendersDown || attackersDown || (int)status["roundUsed"] == 20);
        CombatResultVO result = APIGame.viewManager.GetView<CombatReportView>().CombatResult;
        // On a win, site 102 records the star count as its status, while site 103 stays at 0.
        if (defendersDown)
        {
            Assert.True(result.star > 0);
            Assert.Equal(result.star, GameData.actor.GetActorSite(102).status);
            Assert.Equal(0, GameData.actor.GetActorSite(103).status);
        }
        EndBattle();
    }

    [Fact]
    public void TheShieldBashStunsItsTargetWithTheBuffScript()
    {
        StartStoryBattle(101, true);

        BuffProcess stun = null;
        // Polling stops at the first stun on any role or at the report; if the report came first,
        // stun is null and IsType fails.
        Assert.True(Host.RunUntil(() => (stun = FindBuff("BuffStunned")) != null || GameSession.Shown<CombatReportView>(), 20000));
        Assert.IsType<BuffStunned>(stun);

        // The battle still has to finish so that EndBattle finds the report view.
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 20000));
        EndBattle();
    }

    [Fact]
    public void AMoveOutOfReachIsRefusedAndTheHeroDecidesAgain()
    {
        StartStoryBattle(101, false);
        // Waits for an attacker's turn with touch input on, so the move below is the player's own.
        Assert.True(Host.RunUntil(() => Manager.touchUIEnabled && Process.NextExecutorVO != null
            && Process.NextExecutorVO.teamId == CombatConstant.COMBAT_TEAM_TYPE_ATTACK, 3000));
        int executorId = Process.NextExecutorVO.executorId;
        CombatRoleData hero = Manager.GetRoleById(executorId).roleData;
        int x = hero.x;
        int y = hero.y;

        // The cell (8, 6) is checked as an ignored operation before it is sent.
        Assert.Equal(CombatConstant.OPERATION_IGNORE, CombatBridge.GetInstance().CheckOperation(CombatBridge.GetInstance().CreateMoveOperation(8, 6)));
        Process.CreateMoveOperation(8, 6);
        // The condition never holds, so this only lets the game run for the whole budget of 30.
        Host.RunUntil(() => false, 30);

        // Executor, position and action serial number all unchanged show that the move had no
        // effect.
        Assert.Equal(executorId, Process.NextExecutorVO.executorId);
        Assert.Equal(x, hero.x);
        Assert.Equal(y, hero.y);
        Assert.Equal(0, CombatBridge.GetInstance().GetActionSerialNumber());
        Assert.True(Manager.touchUIEnabled);

        // Terminating ends the battle as a loss, status 2.
        Process.CreateTerminateOperation();
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatReportView>(), 3000));
        Assert.Equal(2, (int)LastReportTheServerTook()["combatStatus"]["status"]);
        EndBattle();
    }

    [Fact]
    public void ALostBattlesReportShowsTwoTipsOfTheStoryWithTheirPictures()
    {
        StartStoryBattle(101, false);
        // The heroes only defend (the defend button on each of their turns): the goblins outlast them, the battle is lost.
        GameObject defend = APIGame.viewManager.GetView<CombatUIView>().GetComponent<UIComponents>().buttons[1].gameObject;
        Assert.True(Host.RunUntil(() =>
        {
            // The defend button is clicked only on an attacker's turn with touch input on.
            if (Manager.touchUIEnabled && Process.NextExecutorVO != null && Process.NextExecutorVO.teamId == CombatConstant.COMBAT_TEAM_TYPE_ATTACK)
            {
                UIEventTrigger.Get(defend).onClick(defend);
            }
            return GameSession.Shown<CombatReportView>();
        }, 60000));
        Assert.Equal(2, (int)LastReportTheServerTook()["combatStatus"]["status"]);

        // The report shows two tips of the story's lost battles, each with its picture.
        CombatReportView view = APIGame.viewManager.GetView<CombatReportView>();
        // A loss gives 0 stars.
        Assert.Equal(0, view.CombatResult.star);
        List<DefeatedTip> tips = DataHelper.GetDefeatedTip("adventure");
        // Single needs exactly one tip with each shown text, and NotSame then requires that the
        // two tips differ.
        DefeatedTip left = tips.Single(tip => tip.text == GameSession.Field<UIText>(view, "_defaultLeftText").text);
        DefeatedTip right = tips.Single(tip => tip.text == GameSession.Field<UIText>(view, "_defaultRightText").text);
        Assert.NotSame(left, right);
        // The sprite's name must match the image of the tip's resource.
        Assert.Equal(DataHelper.GetResource(left.resourceCode).image, GameSession.Field<Image>(view, "defeatedLeftImg").sprite.name);
        Assert.Equal(DataHelper.GetResource(right.resourceCode).image, GameSession.Field<Image>(view, "defeatedRightImg").sprite.name);
        EndBattle();
    }

    // The battle of a story site as its formation starts it: the player's three heroes on the site's attacker base.
    private static void StartStoryBattle(int siteId, bool auto)
    {
        // Starting from the main city is needed so that StartCombat runs from the screen the game
        // expects.
        Assert.True(GameSession.RunUntilMainCity());
        EnsureBoard();
        CombatForm form = new CombatForm();
        // The three heroes 101, 102 and 103, each at level 1 on its own cell.
        form.form = new List<CombatFormUnit>
        {
            new CombatFormUnit { mercenaryId = 101, x = 1, y = 2, level = 1 },
            new CombatFormUnit { mercenaryId = 102, x = 0, y = 1, level = 1 },
            new CombatFormUnit { mercenaryId = 103, x = 1, y = 3, level = 1 },
        };
        GameUtil.StartCombat(siteId, form);
        // Process is read through Manager, so both must be non-null before SetAutoCombat is
        // called.
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && Manager != null && Process != null, 600));
        // Tests that pass false play the attackers' turns themselves.
        Process.SetAutoCombat(auto);
    }

    // The battle board of the scene: HexMap lays its cells in its "FightMap" child, which the boot scene lacks.
    private static void EnsureBoard()
    {
        GameObject container = GameObject.Find("FightContainer");
        // Adding the child only when it is missing keeps repeated battles from stacking boards;
        // false keeps its local transform.
        if (container.transform.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(container.transform, false);
        }
    }

    // The report screen's end button leaves the battle; the test goes back to the main city.
    private static void EndBattle()
    {
        CombatReportView view = APIGame.viewManager.GetView<CombatReportView>();
        // The end button is a UnityEngine.UI.Button, not a UIButton.
        UIEventTrigger.Get(GameSession.Field<UnityEngine.UI.Button>(view, "_endButton").gameObject).onClick(null);
        Host.RunUntil(() => !GameSession.Shown<CombatView>(), 300);
        // Removes the views above MainCityView.
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    private JObject LastReportTheServerTook()
    {
        // The last entry of CombatReports is the newest; with no reports, index -1 throws.
        object commands = GameSession.Field<object>(_game.Server, "_commands");
        List<JObject> reports = GameSession.Field<List<JObject>>(commands, "CombatReports");
        return reports[reports.Count - 1];
    }

    private static BuffProcess FindBuff(string code)
    {
        // Returns the first role carrying the buff, in dictionary order.
        foreach (RoleObject role in GameSession.Field<Dictionary<int, RoleObject>>(Manager, "_roles").Values)
        {
            BuffProcess buff = role.GetBuffByCode(code);
            if (buff != null)
            {
                return buff;
            }
        }
        return null;
    }

    private static CombatManager Manager
    {
        // Read on each access, so it reflects the current battle.
        get { return GameSession.Field<CombatManager>(SingletonBase<CombatLogic>.GetInstance(), "_combatManager"); }
    }

    private static CombatProcess Process
    {
        // Null when there is no Manager, which lets the waits poll before combat exists.
        get { return Manager == null ? null : GameSession.Field<CombatProcess>(Manager, "_combatProcess"); }
    }
}
