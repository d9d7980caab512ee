/*
 * An arena opponent card that shows rank, name, guild and player head, and passes the stored
 * formation to a callback when attack is pressed. InitComponent binds the UIComponents slots and
 * makes sure a PlayerHeadCard exists on the head object. UpdatePrafab fills the card and remembers
 * the formation, and AddCombatCallback wires the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ArenaTargetCard : CustormComponent
{
    protected UIText rankText;
    protected UIText nameText;
    protected Button attackBtn;

    protected UIText guildNameText;

    protected UIText attackBtnLabel;

    protected GameObject playerHead;

    protected PlayerHeadCard playerHeadCard;

    private Action<FormationVO> _attackCallback;
    public FormationVO _FormationVo;

    protected override void InitComponent()
    {
        rankText = uiComponents.texts[0] as UIText;
        nameText = uiComponents.texts[1] as UIText;
        guildNameText = uiComponents.texts[2] as UIText;
        attackBtnLabel = uiComponents.texts[3] as UIText;
        playerHead = uiComponents.objs[0];
        attackBtn = uiComponents.buttons[0];
        playerHeadCard = playerHead.GetComponent<PlayerHeadCard>();
        // Reuses a PlayerHeadCard already on the head object and adds one only when none is found.
        if (playerHeadCard == null)
            playerHeadCard = playerHead.AddComponent<PlayerHeadCard>();
        playerHeadCard.Initialize();

        attackBtnLabel.text = APIGame.LOC_TEXT("BUTTON_019");
    }

    public void UpdatePrafab(ChallengerVO challengerVo)
    {
        rankText.text = APIGame.LOC_TEXT("ARENA_TEXT_26") + " " +  challengerVo.rank;
        nameText.text = challengerVo.name;
        guildNameText.text = challengerVo.guildName;
        ChallengerHeadVO headVo = challengerVo.headerVo;
        playerHeadCard.UpdatePrefab(headVo);

        _FormationVo = challengerVo.formationVo;
    }

    public void AddCombatCallback(Action<FormationVO> callback)
    {
        _attackCallback = callback;
        // The handler is assigned, not added, so calling this again replaces the earlier callback
        // instead of stacking it.
        UIEventTrigger.Get(attackBtn).onClick = OnAttackBtnClick;
    }

    public void OnAttackBtnClick(GameObject go)
    {
        // Sends the formation from the most recent UpdatePrafab; before any update it is null.
        _attackCallback(_FormationVo);
    }
}
