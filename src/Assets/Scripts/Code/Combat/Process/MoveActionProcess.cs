/*
 * Plays one role's walk along a path and tells CombatManager when the walk and every effect on the
 * path are finished. The constructor resolves the role and sets a pending counter to 1, plus 1 for
 * each path step that carries effects. StartMove sets the destination, turns the role toward the
 * first step and starts the animation chain chosen by walkType. Animation and movement events come
 * back through RoleMoveCallBack, which advances that chain and releases the walk's own unit. Each
 * other unit must be released through SetMoveCount(-1), as WalkProcess.WalkProcessEnd does, and
 * reaching exactly zero calls MoveActionOver.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveActionProcess
{
    /// <summary>
    /// Id of the moving role, also exposed as MoveId and used to look the role up again in
    /// StartMove.
    /// </summary>
    private int _actorId;
    List<CombatMoveEffectVO> _path;
    private RoleObject _curMoveRole;
    private CombatManager _combatDelegate;
    /// <summary>
    /// Pending units before the move is over: 1 for the walk itself plus 1 per path step with
    /// effects. Example: a 4-step path where two steps have effects starts at 3.
    /// </summary>
    private int _moveActionCount;
    /// <summary>
    /// Phase lengths for the PREPARE_START_END_OVER walk type, computed in StartMove and passed to
    /// DoRoleMoveWithStartAndEnd when the prepare animation ends.
    /// </summary>
    private float walkStartDuration;
    private float walkEndDuration;
    private float walkDuration;
    /// <summary>
    /// When true, the role keeps its facing at the end of the walk instead of having it reset (see
    /// MoveOverAndPlayStand).
    /// </summary>
    private bool _playSkillAfterMove;

    public MoveActionProcess(CombatManager combatDelegate,CombatActionMoveVO actionMoveVO,bool playSkillAfterMove)
    {
        _actorId = actionMoveVO.actorId;
        _path = actionMoveVO.path;
        _curMoveRole = combatDelegate.GetRoleById(_actorId);
        _combatDelegate = combatDelegate;
        _playSkillAfterMove = playSkillAfterMove;
        _moveActionCount = 1;

        CheckMoveEffect();
    }

    public int MoveId { get { return _actorId; } }

    public void CheckMoveEffect()
    {
        // Only steps whose effects is non-null add a unit, and steps without effects add nothing.
        foreach (CombatMoveEffectVO pathVo in _path)
        {
            if(pathVo.effects != null)
            {
                SetMoveCount(1);
            }
        }        
    }

    public void SetMoveCount(int count, string tmp = "move")
    {
        if (GameConstant.CombatDebug)
        {
            Log.Debug(new object[] { "<color=green>" + GetType().FullName + "</color><color=red>Count: [" + _moveActionCount + "] 调用点: [" + tmp + "] " + count + "</color>" });
        }
        // The tmp label only feeds the debug log. The end fires only when the count lands exactly
        // on zero, so a decrement that drives it below zero never calls MoveActionOver.
        _moveActionCount += count;
        if(_moveActionCount == 0)
        {
            MoveActionOver();
        }
    }

    public void StartMove()
    {
        // Reads the role again so the object current at start time is used, not the one resolved
        // in the constructor.
        _curMoveRole = _combatDelegate.GetRoleById(_actorId);
        _combatDelegate.DeadRoleStatuWithFadeIn(_curMoveRole.roleData.x, _curMoveRole.roleData.y, 1);
        _combatDelegate.MapHpApProcessVisible(HpApProgressState.INVISIBLE);
        // The last step is the destination, so the path must be non-empty or this indexing throws.
        CombatMoveEffectVO moveEffVo = _path[_path.Count - 1];
        // The start cell is read before SetRoleICoord, so the distance below is measured from
        // where the role stands now.
        ICoord beginPos = new ICoord(_curMoveRole.roleData.x, _curMoveRole.roleData.y);
        ICoord endPos = new ICoord(moveEffVo.x, moveEffVo.y);
        // The role's grid coordinate is set to the destination before any animation plays.
        _combatDelegate.SetRoleICoord(_actorId, moveEffVo.x, moveEffVo.y);
        // The role faces the first step of the path, not the destination.
        _combatDelegate.UpdateRoleDirection(_actorId, new ICoord(_path[0].x, _path[0].y));
        if (_curMoveRole.walkType == Constant.ROLE_MOVE_PREPARE_OVER)
        {
            _combatDelegate.DoPlayRoleAnimation(_actorId, Constant.ROLE_ANIMATION_WALK_PREPARE);
         }
        else if (_curMoveRole.walkType == Constant.ROLE_MOVE_PREPARE_START_END_OVER)
        {
            // Travel time is distance divided by rSpeed, split into start, walk and end phases.
            // Example: distance 5 at speed 2.5 gives 2, and with start 0.5 and end 0.5 the middle
            // walk is 1. A travel time of 0.8, which is not more than start plus end, gives 0.4 to
            // each end phase and 0 to walk. Float division means an rSpeed of 0 gives Infinity and
            // does not throw.
            float dis = ICoord.Distance(beginPos, endPos);
            float consTime = dis / _curMoveRole.rSpeed;
            if (consTime > _curMoveRole.walkStartDuration + _curMoveRole.walkEndDuration)
            {
                walkStartDuration = _curMoveRole.walkStartDuration;
                walkEndDuration = _curMoveRole.walkEndDuration;
                walkDuration = consTime - (walkStartDuration + walkEndDuration);
            }
            else
            {
                walkStartDuration = consTime/2;
                walkEndDuration = consTime/2;
                walkDuration = 0;
            }
            // Movement starts only when the prepare animation reports back through
            // RoleMoveCallBack.
            _combatDelegate.DoPlayRoleAnimation(_actorId, Constant.ROLE_ANIMATION_WALK_PREPARE);
        }
        else if (_curMoveRole.walkType == Constant.ROLE_MOVE_START_END || _curMoveRole.walkType == Constant.ROLE_MOVE_START_LOOP_END)
        {
            _combatDelegate.DoPlayRoleAnimation(_actorId, Constant.ROLE_ANIMATION_WALK_START);
        }else
        {
            // Walk types with no prepare or start animation, including ROLE_MOVE_NORMAL, begin
            // moving at once.
            _combatDelegate.DoPlayRoleAnimation(_actorId, Constant.ROLE_ANIMATION_WALK);
            _combatDelegate.MoveActionRoleMove(_curMoveRole.roleData.id, _curMoveRole.rSpeed, _path, this);
        }
    }

    public void MoveActionOver()
    {
        this._combatDelegate.MoveActionOver();
    }

    /// <summary>
    /// Advances the animation chain for each walkType. PREPARE_OVER goes prepare, walk, over.
    /// PREPARE_START_END_OVER goes prepare, timed move, end, over. START_END goes start, walk, end,
    /// and START_LOOP_END goes start, hidden loop, end. The walk's own unit is released once: on
    /// WALK_OVER for the prepare types, on WALK_END for the start types, and on ROLE_MOVE_WALK_END
    /// for NORMAL.
    /// </summary>
    public void RoleMoveCallBack(string eventName, int roleId, object param = null)
    {
        if (eventName.Equals(Constant.ROLE_ANIMATION_WALK_PREPARE))
        {
            // The prepare event is ignored unless it comes from this process's role.
            if (_curMoveRole != null && _curMoveRole.roleData.id == roleId)
            {
                if (_curMoveRole.walkType == Constant.ROLE_MOVE_PREPARE_OVER)
                {
                    _combatDelegate.DoPlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_WALK);
                    _combatDelegate.MoveActionRoleMove(_curMoveRole.roleData.id, _curMoveRole.rSpeed, _path, this);
                }
                else if (_curMoveRole.walkType == Constant.ROLE_MOVE_PREPARE_START_END_OVER)
                {
                    _combatDelegate.DoRoleMoveWithStartAndEnd(
                        _curMoveRole.roleData.id,
                        _path, walkStartDuration,
                        walkEndDuration,
                        walkDuration,
                        _curMoveRole.walkLoopTime,
                        this);
                }
            }
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_WALK_START))
        {
            if (_curMoveRole.walkType == Constant.ROLE_MOVE_START_END)
            {
                _combatDelegate.DoPlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_WALK);
                _combatDelegate.MoveActionRoleMove(_curMoveRole.roleData.id, _curMoveRole.rSpeed, _path, this);
            }
            else if (_curMoveRole.walkType == Constant.ROLE_MOVE_START_LOOP_END)
            {
                if(_curMoveRole.walkType == Constant.ROLE_MOVE_START_LOOP_END)
                {
                    // The role stays hidden while the loop animation carries the move, and it is
                    // shown again at ROLE_MOVE_WALK_END.
                    _combatDelegate.SetRoleVisible(roleId, false);
                }
                _combatDelegate.DoPlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_WALK_LOOP);
                _combatDelegate.MoveActionRoleMove(_curMoveRole.roleData.id, _curMoveRole.rSpeed, _path, this);
            }
        }
        else if(eventName.Equals(Constant.ROLE_ANIMATION_WALK_END))
        {
            if(_curMoveRole.walkType == Constant.ROLE_MOVE_PREPARE_START_END_OVER)
            {
                _combatDelegate.DoPlayRoleAnimation(_actorId, Constant.ROLE_ANIMATION_WALK_OVER);
            }
            else if (_curMoveRole.walkType == Constant.ROLE_MOVE_START_END || _curMoveRole.walkType == Constant.ROLE_MOVE_START_LOOP_END)
            {
                MoveOverAndPlayStand();
                SetMoveCount(-1, "ROLE_MOVE_WALK_END");
            }
        }
        else if (eventName.Equals(Constant.ROLE_ANIMATION_WALK_OVER))
        {
            MoveOverAndPlayStand();
        }

        // This check sits outside the else-if chain above, so the move-end event is examined
        // whatever happened there.
        if (string.Equals(eventName, Constant.ROLE_MOVE_WALK_END))
        {
            // A NORMAL mover that is playing its death is not switched to the stand pose, but its
            // unit is still released below.
            if(_curMoveRole.isDiePlay == false && _curMoveRole.walkType == Constant.ROLE_MOVE_NORMAL)
            {
                this.MoveOverAndPlayStand();
            }

            if (_curMoveRole.walkType == Constant.ROLE_MOVE_PREPARE_OVER)
            {
                _combatDelegate.DoPlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_WALK_OVER);
            }
            else if (_curMoveRole.walkType == Constant.ROLE_MOVE_START_END || _curMoveRole.walkType == Constant.ROLE_MOVE_START_LOOP_END)
            {
                if (_curMoveRole.walkType == Constant.ROLE_MOVE_START_LOOP_END)
                {
                    _combatDelegate.SetRoleVisible(roleId, true);
                }
                _combatDelegate.DoPlayRoleAnimation(roleId, Constant.ROLE_ANIMATION_WALK_END);
            }
            else if(_curMoveRole.walkType == Constant.ROLE_MOVE_NORMAL)
            {
                SetMoveCount(-1, "ROLE_MOVE_WALK_END");
            }
        }
        // This check is separate from the chain above, so a WALK_OVER event both restores the
        // stand pose and releases a unit.
        if (string.Equals(eventName, Constant.ROLE_ANIMATION_WALK_OVER))
        {
            SetMoveCount(-1, "ROLE_MOVE_WALK_END");
        }
    }

    /// <summary>
    /// Ends the walk on screen: calls DeadRoleStatuWithFadeOut at the role's current cell, as the
    /// counterpart of the fade-in in StartMove, and then plays the stand animation.
    /// </summary>
    private void MoveOverAndPlayStand()
    {
        // Skipped when a skill follows the move, so the skill keeps the facing set during the
        // walk.
        if (!_playSkillAfterMove)
        {
            _combatDelegate.ResetRoleDirection(_actorId);
        }
        this._combatDelegate.DeadRoleStatuWithFadeOut(_curMoveRole.roleData.x, _curMoveRole.roleData.y, 1);
        _combatDelegate.DoPlayRoleAnimation(_actorId, Constant.ROLE_ANIMATION_STAND);
    }
}
