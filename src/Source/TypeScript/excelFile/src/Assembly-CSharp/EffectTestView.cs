/*
 * A test panel for spawning combat roles and playing their animations through the CombatLogic
 * singleton. RefreshData fills a role dropdown and an animation dropdown and binds two buttons.
 * The first button spawns a role into the friend slot (id 1, team 1) or the enemy slot (id 2, team
 * 2), chosen by toggle 0, and can place it at an "x,y" typed in the input. The second button plays
 * the chosen animation on role 1. With both slots filled, a left mouse click fires
 * ReleaseDeadlyHook from friend to enemy, and an animation-point event spawns an arrow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EffectTestView : BaseView
{
    public const string UI_RES_NAME = "EffectTestPanel";
    Dropdown roleDropDown;
    Dropdown animationDropDown;

    private CombatLogic _combatLogic;

    private RoleBase _friendRoleBase;
    private RoleBase _enemyRoleBase;

    /// <summary>
    /// The animation dropdown lists these entries in this order, so its value indexes straight into
    /// this array.
    /// </summary>
    private string[] animationName = new string[]
    {
        Constant.ROLE_ANIMATION_ATTACK
                                                ,
                                                Constant.ROLE_ANIMATION_HURT
                                                ,
                                                Constant.ROLE_ANIMATION_SKILL
                                                ,
                                                Constant.ROLE_ANIMATION_ATTACK_1
    };
    void Start()
    {

    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0) && _friendRoleBase != null && _enemyRoleBase != null)
        {
            // Fires on every left-button press while both roles exist, using the fixed coordinate
            // (2, 3).
            _friendRoleBase.ReleaseDeadlyHook(_enemyRoleBase, new ICoord(2, 3));
        }
    }

    public override void Init()
    {
        base.Init();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        string[] roleArray = new string[]
        {
        "paladin","sharpshooter", "goblin", "turtulecaptain"
        };

        roleDropDown = uiComponents.objs[0].GetComponent<Dropdown>();
        List<Dropdown.OptionData> roleDropDownOptionData = new List<Dropdown.OptionData>();
        foreach (var item in roleArray)
        {
            var option = new Dropdown.OptionData(item);
            roleDropDownOptionData.Add(option);
        }
        roleDropDown.options = roleDropDownOptionData;
        List<Dropdown.OptionData> optionsArray = new List<Dropdown.OptionData>();
        foreach (var item in animationName)
        {
            var option = new Dropdown.OptionData(item);
            optionsArray.Add(option);
        }
        // The singleton is fetched here, so OnClick and EventCallback can work only after
        // RefreshData has run.
        _combatLogic = SingletonBase<CombatLogic>.GetInstance();
        animationDropDown = uiComponents.objs[1].GetComponent<Dropdown>();
        animationDropDown.options = optionsArray;

        UIEventTrigger.Get(uiComponents.buttons[0]).onClick = OnClick;
        UIEventTrigger.Get(uiComponents.buttons[1]).onClick = OnClick;
    }

    private void OnClick(GameObject obj)
    {
        if (uiComponents.buttons[0].gameObject == obj)
        {
            if (uiComponents.toggles[0].isOn)
            {
                // With the friend toggle on, an existing role id 1 is deleted before the new one
                // is added.
                if (_friendRoleBase != null)
                {
                    _combatLogic.DeleteRoleById(1);
                    _friendRoleBase = null;
                }
            }
            else
            {
                // The existing enemy, role id 2, is deleted only when a friend role also exists.
                if (_enemyRoleBase != null && _friendRoleBase != null)
                {
                    _combatLogic.DeleteRoleById(2);
                    _enemyRoleBase = null;
                }
            }
            string code = null;
            // The role name chosen in the dropdown is passed as the resource's animation, for
            // example "goblin".
            string animation = roleDropDown.options[roleDropDown.value].text;
            // Value 0 or 2 maps to MercenaryPaladin and value 1 to MercenarySharpshooter. Value 3
            // leaves code null. For example, picking "goblin" (index 2) loads the paladin code
            // with animation "goblin".
            if (roleDropDown.value == 0 || roleDropDown.value == 2)
            {
                code = "MercenaryPaladin";
            }
            else if (roleDropDown.value == 1)
            {
                code = "MercenarySharpshooter";
            }
            Resource resource = new Resource()
            {
                code = code,
                animation = animation,
            };
            CombatRoleData combatRoleData = new CombatRoleData()
            {
                id = uiComponents.toggles[0].isOn ? 1 : 2,
                teamType = uiComponents.toggles[0].isOn ? 1 : 2
            };
            _combatLogic.HandleAddRoleToMap(resource, combatRoleData);
            CombatRoleStatusVO combatRoleStatusVO = new CombatRoleStatusVO();
            string text = uiComponents.inputs[0].text;
            if (!string.IsNullOrEmpty(text))
            {
                // The input is read as "x,y", so "2,3" gives x 2 and y 3. Text without a comma or
                // with a non-number throws here.
                int x = int.Parse(text.Split(',')[0]);
                int y = int.Parse(text.Split(',')[1]);
                combatRoleData.x = x;
                combatRoleData.y = y;
                combatRoleData.id = combatRoleData.id;
                _combatLogic.HandleSyncRoleData(combatRoleData);
                _combatLogic.HandlePlayRoleAnimation(combatRoleData.id, Constant.ROLE_ANIMATION_STAND);
            }

            if (uiComponents.toggles[0].isOn)
            {
                // The spawned role is stored so Update can use it once both slots are filled.
                _friendRoleBase = _combatLogic.SafeGetRoleById(combatRoleData.id);
            }
            else
            {
                _enemyRoleBase = _combatLogic.SafeGetRoleById(combatRoleData.id);
            }
        }
        else if (uiComponents.buttons[1].gameObject == obj)
        {
            // The animation always plays on role id 1, whichever toggle is set.
            _combatLogic.HandlePlayRoleAnimation(1, animationName[animationDropDown.value]);
        }


    }

    public override void AddListener()
    {
        base.AddListener();

        APIGame.eventManager.Register(EventNotifyType.EFFECT_TEST_ANIMATION_XXXXX, EventCallback);
    }

    private void EventCallback(object obj)
    {
        // args[0] is the animation event name and args[1] the id of the firing role as a string.
        // The arrow always targets role id 2.
        string[] args = (string[])obj;
        if (Constant.ROLE_ANIMATION_POINT.Equals(args[0]))
        {
            RoleBase roleBase = _combatLogic.SafeGetRoleById(int.Parse(args[1]));
            RoleBase tRoleBase = _combatLogic.SafeGetRoleById(2);
            roleBase.CreateArrow("sharpshooter_arrow", roleBase, tRoleBase, 10, 30, "attackpoint", "middle_center_point", false, null);
        }
    }
}
