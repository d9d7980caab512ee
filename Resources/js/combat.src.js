// The combat script (stand-in): the rules of a battle on the hex board, as CombatBridge calls them through JsEngine.
// Readable source of Resources/js/combat.txt, which is this file XXTEA-encrypted with the key that Resources/Base64Code
// holds (itself encrypted with the key "Base64String"). Made with:
//   dotnet run --file tests/CombatScript/EncryptCombatScript.cs --artifacts-path /tmp/combat-script -- Resources
// (a file-based program on stubs/Xxtea; it encrypts js/combat.src.js and js/combat_preTest.src.js.)
//
// Every function answers JSON text in the shapes of the C# side (CombatStepVO and the Combat*VO classes); the numbers
// are those of CombatConstant. The battle is computed from the init data it is given: the roles' stats and skills, the
// board of the site map, the random numbers, the round limit.

var VERSION = '1.0.0';

// CombatConstant
var ACTION_COMBAT_START = 1, ACTION_COMBAT_OVER = 2, ACTION_NEW_ROUND = 3, ACTION_ROLE_JOIN = 4,
    ACTION_NEXT_EXECUTOR = 5, ACTION_SYNC_ROLE = 6, ACTION_SERIAL = 9, ACTION_SUMMON_RESERVE = 12, ACTION_DEFENSE = 18,
    ACTION_MOVE = 19, ACTION_WAIT = 20, ACTION_SKILL = 21, ACTION_HINT = 22, ACTION_BUFF = 24;
var EFFECT_MISS = 0, EFFECT_DIE = 3, EFFECT_HP_DAMAGE = 10, EFFECT_AP_HEAL = 13, EFFECT_HP_DAMAGE_CRIT = 14,
    EFFECT_SUMMON_RESERVE = 34;
var TEAM_ATTACK = 1, TEAM_DEFENSE = 2;
var SKILL_TYPE_DEFAULT = 1, SKILL_TYPE_ULT = 2;
var OVER_ATTACKER_WIN = 1, OVER_DEFENDER_WIN = 2;
var OPERATION_OK = 0, OPERATION_IGNORE = 1, OPERATION_FATAL = 2;
var DECISION_ATTACK = 1, DECISION_MOVE = 2, DECISION_DEFENSE = 3, DECISION_WAIT = 4, DECISION_AUTO = 5,
    DECISION_TERMINATE = 6, DECISION_SUMMON = 7;
var TILE_MOVE = 1, TILE_FULL = 2;
var SERIAL_HERO = 1, SERIAL_JOIN = 1, SERIAL_MOVE = 2, SERIAL_DEAD = 3;
var BUFF_STUNNED = 'BuffStunned';
var BUFF_DEFENDING = 'BuffDefending';

// ---------------------------------------------------------------- the board

// The cells of a site map: the rows of a width x height grid with odd rows shifted, numbered x = q + 2, y = 6 - r,
// keeping the cells HexMap keeps, less the blocked cells (the map's data: a JSON list of cells).
function Board(width, height, data) {
    var blocked = {};
    if (data) {
        JSON.parse(data).forEach(function (c) { blocked[key(c.x, c.y)] = true; });
    }
    var all = [];
    this.cells = {};
    this.list = [];
    for (var row = 0; row < height; row++) {
        for (var col = 0; col < width; col++) {
            var q = col - (row - (row & 1)) / 2;
            var r = row;
            var s = -q - r;
            if (q > -3 && q <= 6 && s !== 0 && s >= -9 && !(s === -9 && q === 6)) {
                var c = { x: q + 2, y: Math.abs(r - 6) };
                all.push(c);
                if (!blocked[key(c.x, c.y)]) {
                    this.cells[key(c.x, c.y)] = c;
                    this.list.push(c);
                }
            }
        }
    }
    var minX = 1e9, maxX = -1e9, minY = 1e9, maxY = -1e9;
    all.forEach(function (c) {
        minX = Math.min(minX, c.x); maxX = Math.max(maxX, c.x);
        minY = Math.min(minY, c.y); maxY = Math.max(maxY, c.y);
    });
    this.sumX = minX + maxX;
    this.sumY = minY + maxY;
}

Board.prototype.has = function (x, y) {
    return Object.prototype.hasOwnProperty.call(this.cells, key(x, y));
};

Board.prototype.neighbours = function (x, y) {
    var self = this;
    return [[1, 0], [-1, 0], [0, 1], [0, -1], [1, 1], [-1, -1]]
        .map(function (d) { return { x: x + d[0], y: y + d[1] }; })
        .filter(function (c) { return self.has(c.x, c.y); });
};

// The defender sees the board turned half round.
Board.prototype.rotate = function (c) {
    return { x: this.sumX - c.x, y: this.sumY - c.y };
};

function key(x, y) {
    return x + ',' + y;
}

function distance(a, b) {
    var dx = a.x - b.x, dy = a.y - b.y;
    return (Math.abs(dx) + Math.abs(dy) + Math.abs(dx - dy)) / 2;
}

// ---------------------------------------------------------------- the battle

function CombatManager() {
    this.initData = null;
    this.roles = [];
    this.round = 0;
    this.queue = [];
    this.executor = null;
    this.randomIndex = 0;
    this.userOperations = [];
    this.sn = 0;
    this.over = false;
    this.status = 0;
    this.outputKillEstimation = true;
}

CombatManager.getVersion = function () {
    return VERSION;
};

// The action order bar: how each element of the new order comes from the old one (joined, moved, dead).
CombatManager.buildSerialBehaviorsJSON = function (oldJson, newJson) {
    var oldElements = JSON.parse(oldJson) || [];
    var newElements = JSON.parse(newJson) || [];
    var units = [];
    newElements.forEach(function (e, n) {
        var o = indexOfElement(oldElements, e);
        units.push({ u: e, o: o, n: n, b: o < 0 ? SERIAL_JOIN : SERIAL_MOVE, om: o >= 0 && o !== n, hits: [] });
    });
    oldElements.forEach(function (e, o) {
        if (indexOfElement(newElements, e) < 0) {
            units.push({ u: e, o: o, n: -1, b: SERIAL_DEAD, om: false, hits: [] });
        }
    });
    return JSON.stringify(units);
};

function indexOfElement(list, e) {
    for (var i = 0; i < list.length; i++) {
        if (list[i].type === e.type && list[i].id === e.id) {
            return i;
        }
    }
    return -1;
}

CombatManager.prototype.setOutputKillEstimation = function (value) {
    this.outputKillEstimation = !!value;
    return true;
};

CombatManager.prototype.initCombatJson = function (attackJson, defenseJson, mapJson, randomJson, roundLimit, mode,
        needTrap, paramsJSON, outputKillEstimation) {
    this.initData = {
        mode: mode | 0,
        needTrap: !!needTrap,
        initTeamAttack: JSON.parse(attackJson),
        initTeamDefense: JSON.parse(defenseJson),
        initMap: JSON.parse(mapJson),
        randomNumberList: JSON.parse(randomJson) || [],
        roundLimit: roundLimit | 0,
        paramsJSON: paramsJSON || ''
    };
    this.outputKillEstimation = outputKillEstimation !== false;
    this.setUp();
    return JSON.stringify(this.startStep(true));
};

CombatManager.prototype.setUp = function () {
    var init = this.initData;
    this.board = new Board(init.initMap.width, init.initMap.height, init.initMap.data);
    this.roles = [];
    this.teams = {};
    this.reserves = {};
    this.addTeam(init.initTeamAttack, TEAM_ATTACK);
    this.addTeam(init.initTeamDefense, TEAM_DEFENSE);
    this.round = 0;
    this.queue = [];
    this.executor = null;
    this.randomIndex = 0;
    this.userOperations = [];
    // A real-time match (mode 1) numbers its operations from 1: 0 is CombatProcess.operationSn before the player's first,
    // and an operation of the other player with that number would be taken for the player's own.
    this.sn = init.mode === 1 ? 1 : 0;
    this.over = false;
    this.status = 0;
};

// The team's members stand on the board; its reserve members wait off it until they are summoned.
CombatManager.prototype.addTeam = function (team, teamType) {
    var self = this;
    team.id = team.id || teamType;
    this.teams[teamType] = team;
    this.reserves[teamType] = (team.reserveMembers || []).slice();
    (team.members || []).forEach(function (m) {
        self.roles.push(newRole(m, team, teamType));
    });
};

function newRole(m, team, teamType) {
    var skills = m.skills || [];
    var ult = null;
    skills.forEach(function (s) {
        if (s.type === SKILL_TYPE_ULT && ult === null) {
            ult = s;
        }
    });
    var role = {
        id: m.id, teamType: teamType, teamId: team.id, roleType: m.roleType, prototypeId: m.prototypeId,
        level: m.level, rarity: m.rarity, dmgType: m.dmgType, hp: m.hp > 0 ? m.hp : m.maxHp, maxHp: m.maxHp,
        dmg: m.dmg, defPhy: m.defPhy, defMag: m.defMag, speed: m.speed, move: m.move, crit: m.crit,
        dodge: m.dodge, hit: m.hit, pierceDef: m.pierceDef, x: m.x, y: m.y, skills: skills,
        attack: basicSkill(skills), ult: ult, maxAp: ult ? ult.apCost : 0, buffs: {}, stunned: 0, defending: false
    };
    role.ap = Math.min(m.ap > 0 ? m.ap : (m.apInit | 0), role.maxAp);
    return role;
}

// The role's plain attack: its default skill reaching farthest (the first of equals); a role without one strikes
// with its first skill.
function basicSkill(skills) {
    var best = null;
    skills.forEach(function (s) {
        if (s.type === SKILL_TYPE_DEFAULT && (best === null || skillRange(s) > skillRange(best))) {
            best = s;
        }
    });
    return best || (skills.length > 0 ? skills[0] : { id: 0, type: SKILL_TYPE_DEFAULT, apCost: 0, skillParams: {} });
}

function params(skill) {
    var p = skill && skill.skillParams;
    if (typeof p === 'string') {
        try {
            p = JSON.parse(p);
        } catch (e) {
            p = null;
        }
    }
    return p || {};
}

function skillRange(skill) {
    return params(skill).range || 1;
}

CombatManager.prototype.alive = function (teamType) {
    return this.roles.filter(function (r) {
        return r.hp > 0 && (teamType === undefined || r.teamType === teamType);
    });
};

CombatManager.prototype.roleById = function (id) {
    for (var i = 0; i < this.roles.length; i++) {
        if (this.roles[i].id === id) {
            return this.roles[i];
        }
    }
    return null;
};

CombatManager.prototype.roleAt = function (x, y) {
    for (var i = 0; i < this.roles.length; i++) {
        var r = this.roles[i];
        if (r.hp > 0 && r.x === x && r.y === y) {
            return r;
        }
    }
    return null;
};

CombatManager.prototype.random = function () {
    var list = this.initData.randomNumberList;
    if (!list || list.length === 0) {
        return 0.5;
    }
    var value = list[this.randomIndex % list.length];
    this.randomIndex++;
    return value;
};

// ---------------------------------------------------------------- steps

// The first step: the start, the roles joining at their cells, the first round and its first executor.
CombatManager.prototype.startStep = function (withStart) {
    var self = this;
    var actions = [];
    if (withStart) {
        actions.push({
            type: ACTION_COMBAT_START, id: this.initData.initMap.id, siteId: this.initData.initMap.siteId,
            attackerId: this.teams[TEAM_ATTACK].id, defenderId: this.teams[TEAM_DEFENSE].id,
            attackerName: this.teams[TEAM_ATTACK].displayName || '', defenderName: this.teams[TEAM_DEFENSE].displayName || ''
        });
    }
    this.alive().forEach(function (r) {
        actions.push({ type: ACTION_ROLE_JOIN, role: self.roleVO(r) });
    });
    actions.push(this.syncAction(true));
    if (this.round === 0) {
        this.nextExecutor(actions);
    } else {
        actions.push({ type: ACTION_NEW_ROUND, round: this.round });
        actions.push(this.serialAction());
        actions.push(this.nextExecutorAction());
    }
    return this.step(actions);
};

CombatManager.prototype.step = function (actions) {
    return { actions: actions, randomIndex: this.randomIndex, statusHash: this.statusHash() };
};

CombatManager.prototype.statusHash = function () {
    var text = this.round + '|' + this.roles.map(function (r) {
        return [r.id, r.hp, r.ap, r.x, r.y].join(':');
    }).join(';');
    var h = 0;
    for (var i = 0; i < text.length; i++) {
        h = (h * 31 + text.charCodeAt(i)) | 0;
    }
    return (h >>> 0).toString(16);
};

CombatManager.prototype.roleVO = function (r) {
    return {
        id: r.id, teamType: r.teamType, roleType: r.roleType, prototypeId: r.prototypeId, level: r.level,
        hp: r.hp, maxHp: r.maxHp, maxAp: r.maxAp, ap: r.ap, rarity: r.rarity, summoned: false, hidden: false,
        skillUltId: r.ult ? r.ult.id : 0
    };
};

CombatManager.prototype.syncAction = function (all) {
    return {
        type: ACTION_SYNC_ROLE, syncAll: !!all,
        roleStatus: this.roles.map(function (r) {
            return {
                id: r.id, hp: r.hp, ap: r.ap, maxHp: r.maxHp, maxAp: r.maxAp, x: r.x, y: r.y, invisible: false,
                buffs: copy(r.buffs)
            };
        })
    };
};

function copy(o) {
    return JSON.parse(JSON.stringify(o));
}

// The order of the round: faster roles first, the attackers before the defenders of the same speed.
CombatManager.prototype.serialAction = function () {
    return {
        type: ACTION_SERIAL,
        elements: this.queue.map(function (r) { return { type: SERIAL_HERO, code: String(r.prototypeId), id: r.id }; }),
        actors: this.queue.map(function (r) { return String(r.id); })
    };
};

CombatManager.prototype.newRound = function (actions) {
    this.round++;
    this.queue = this.alive().sort(function (a, b) {
        return b.speed - a.speed || a.teamType - b.teamType || a.id - b.id;
    });
    this.waited = {};
    actions.push({ type: ACTION_NEW_ROUND, round: this.round });
    actions.push(this.serialAction());
};

// Ends the battle when a side has no one standing or the rounds are used up, else names the next executor.
CombatManager.prototype.nextExecutor = function (actions) {
    this.queue = this.queue.filter(function (r) { return r.hp > 0; });
    if (this.checkOver(actions)) {
        return;
    }
    if (this.queue.length === 0) {
        if (this.round >= this.initData.roundLimit && this.initData.roundLimit > 0) {
            this.finish(actions, OVER_DEFENDER_WIN);
            return;
        }
        this.newRound(actions);
    }
    this.executor = this.queue.shift();
    actions.push(this.nextExecutorAction());
};

CombatManager.prototype.checkOver = function (actions) {
    if (this.alive(TEAM_DEFENSE).length === 0) {
        this.finish(actions, OVER_ATTACKER_WIN);
        return true;
    }
    if (this.alive(TEAM_ATTACK).length === 0) {
        this.finish(actions, OVER_DEFENDER_WIN);
        return true;
    }
    return false;
};

CombatManager.prototype.finish = function (actions, status) {
    this.over = true;
    this.status = status;
    this.executor = null;
    actions.push({ type: ACTION_COMBAT_OVER, status: status });
};

CombatManager.prototype.nextExecutorAction = function () {
    var r = this.executor;
    var self = this;
    var reachable = this.reachable(r);
    var action = {
        type: ACTION_NEXT_EXECUTOR, executorId: r.id, teamId: r.teamId, canDefense: true, canWait: !this.waited[r.id],
        reachableTiles: reachable.map(function (c) { return { x: c.x, y: c.y }; }),
        hittableTargets: this.hittable(r, r.attack, reachable),
        ultHittableTargets: r.ult && r.ap >= r.ult.apCost ? this.hittable(r, r.ult, reachable) : null,
        killableTargets: [],
        ultKillableTargets: [],
        summonableReserve: this.summonable(r.teamType)
    };
    if (this.outputKillEstimation) {
        action.killableTargets = this.killable(r, r.attack);
        action.ultKillableTargets = action.ultHittableTargets ? this.killable(r, r.ult) : [];
    }
    return action;
};

// The offer of the team's reserves while a place of the team is free (fewer of it stand than its maxMember): each
// reserve member, and the free cells of the team's formation area it may be summoned to; null when there is none.
CombatManager.prototype.summonable = function (teamType) {
    var self = this;
    var team = this.teams[teamType];
    var tiles = (team.formationArea || []).filter(function (c) {
        return self.board.has(c.x, c.y) && !self.roleAt(c.x, c.y);
    }).map(function (c) { return { x: c.x, y: c.y }; });
    if (this.reserves[teamType].length === 0 || this.alive(teamType).length >= (team.maxMember | 0)
            || tiles.length === 0) {
        return null;
    }
    return {
        reserveMembers: this.reserves[teamType].map(function (m) { return { id: m.id, summonable: true }; }),
        availableTiles: tiles
    };
};

// ---------------------------------------------------------------- moves and targets

// The free cells the role can walk to (not its own), by steps over free cells up to its move.
CombatManager.prototype.reachable = function (r) {
    var self = this;
    var seen = {};
    seen[key(r.x, r.y)] = 0;
    var frontier = [{ x: r.x, y: r.y }];
    var result = [];
    for (var step = 1; step <= (r.move | 0); step++) {
        var next = [];
        frontier.forEach(function (c) {
            self.board.neighbours(c.x, c.y).forEach(function (n) {
                var k = key(n.x, n.y);
                if (seen[k] === undefined && !self.roleAt(n.x, n.y)) {
                    seen[k] = step;
                    next.push(n);
                    result.push(n);
                }
            });
        });
        frontier = next;
    }
    return result;
};

// The shortest walk over free cells from the role to (x, y), its cells in order, the role's own cell first.
CombatManager.prototype.path = function (r, x, y) {
    var self = this;
    var from = {};
    var start = key(r.x, r.y);
    from[start] = null;
    var frontier = [{ x: r.x, y: r.y }];
    while (frontier.length > 0 && from[key(x, y)] === undefined) {
        var next = [];
        frontier.forEach(function (c) {
            self.board.neighbours(c.x, c.y).forEach(function (n) {
                var k = key(n.x, n.y);
                if (from[k] === undefined && !self.roleAt(n.x, n.y)) {
                    from[k] = c;
                    next.push(n);
                }
            });
        });
        frontier = next;
    }
    if (from[key(x, y)] === undefined) {
        return null;
    }
    var cells = [];
    for (var c = { x: x, y: y }; c !== null; c = from[key(c.x, c.y)]) {
        cells.unshift({ x: c.x, y: c.y });
    }
    return cells;
};

// Each enemy the skill can reach this turn, keyed "x,y": from where the role stands (t 2), or the cells to step to
// first (t 1).
CombatManager.prototype.hittable = function (r, skill, reachable) {
    var result = {};
    var range = skillRange(skill);
    this.alive().forEach(function (e) {
        if (e.teamType === r.teamType) {
            return;
        }
        if (distance(r, e) <= range) {
            result[key(e.x, e.y)] = [{ x: r.x, y: r.y, t: TILE_FULL }];
            return;
        }
        var from = reachable.filter(function (c) { return distance(c, e) <= range; });
        if (from.length > 0) {
            result[key(e.x, e.y)] = from.map(function (c) { return { x: c.x, y: c.y, t: TILE_MOVE }; });
        }
    });
    return result;
};

CombatManager.prototype.killable = function (r, skill) {
    var self = this;
    var ids = [];
    var targets = this.hittable(r, skill, this.reachable(r));
    Object.keys(targets).forEach(function (k) {
        var c = k.split(',');
        var e = self.roleAt(+c[0], +c[1]);
        if (e && self.damage(r, e, skill, false) >= e.hp) {
            ids.push(e.id);
        }
    });
    return ids;
};

// The damage of a blow: the skill's rate of the role's damage, less the target's armour (physical) or resistance
// (magic) as pierced; doubled on a critical hit, halved while the target defends.
CombatManager.prototype.damage = function (r, e, skill, crit) {
    var rate = params(skill).rate || 100;
    var def = r.dmgType === 2 ? e.defMag : e.defPhy;
    def = Math.max(0, def - (r.pierceDef | 0));
    var value = r.dmg * rate / 100 * 100 / (100 + def);
    if (crit) {
        value *= 2;
    }
    if (e.defending) {
        value /= 2;
    }
    return Math.max(1, Math.round(value));
};

// ---------------------------------------------------------------- decisions

// The rules' check of a decision of the executor: null when it may be done, else the reason it may not.
CombatManager.prototype.refusal = function (d) {
    var r = this.executor;
    if (this.over || !r) {
        return 'COMBAT_OVER';
    }
    if (d.action === DECISION_MOVE || d.action === DECISION_ATTACK) {
        var moved = d.moveX !== r.x || d.moveY !== r.y;
        if (moved && !this.reachable(r).some(function (c) { return c.x === d.moveX && c.y === d.moveY; })) {
            return 'COMBAT_HINT_CANNOT_REACH';
        }
        if (d.action === DECISION_MOVE && !moved) {
            return 'COMBAT_HINT_CANNOT_REACH';
        }
    }
    if (d.action === DECISION_ATTACK) {
        var skill = d.useUlt ? r.ult : r.attack;
        if (d.useUlt && (!r.ult || r.ap < r.ult.apCost)) {
            return 'COMBAT_HINT_NOT_ENOUGH_AP';
        }
        var target = this.roleAt(d.targetX, d.targetY);
        if (!target || target.teamType === r.teamType) {
            return 'COMBAT_HINT_NO_TARGET';
        }
        if (distance({ x: d.moveX, y: d.moveY }, target) > skillRange(skill)) {
            return 'COMBAT_HINT_OUT_OF_RANGE';
        }
    }
    if (d.action === DECISION_WAIT && this.waited[r.id]) {
        return 'COMBAT_HINT_CANNOT_WAIT';
    }
    if (d.action === DECISION_SUMMON) {
        var offer = this.summonable(r.teamType);
        if (!offer || !offer.reserveMembers.some(function (m) { return m.id === d.reserveId; })) {
            return 'COMBAT_HINT_UNKNOWN_OPERATION';
        }
        if (!offer.availableTiles.some(function (c) { return c.x === d.moveX && c.y === d.moveY; })) {
            return 'COMBAT_HINT_CANNOT_REACH';
        }
    }
    if ([DECISION_ATTACK, DECISION_MOVE, DECISION_DEFENSE, DECISION_WAIT, DECISION_AUTO, DECISION_TERMINATE,
            DECISION_SUMMON].indexOf(d.action) < 0) {
        return 'COMBAT_HINT_UNKNOWN_OPERATION';
    }
    return null;
};

// The computer's choice: the ult when it is charged and reaches, else the plain attack on the nearest enemy it
// reaches (the weakest of equals), else a walk towards the nearest enemy; a role that can do none of these defends.
CombatManager.prototype.decide = function (r) {
    var self = this;
    var reachable = this.reachable(r);
    var skills = [];
    if (r.ult && r.ap >= r.ult.apCost) {
        skills.push(true);
    }
    skills.push(false);
    for (var i = 0; i < skills.length; i++) {
        var skill = skills[i] ? r.ult : r.attack;
        var targets = this.hittable(r, skill, reachable);
        var best = null;
        Object.keys(targets).forEach(function (k) {
            var c = k.split(',');
            var e = self.roleAt(+c[0], +c[1]);
            var from = targets[k][0];
            var cost = from.t === TILE_FULL ? 0 : distance(r, from);
            if (best === null || cost < best.cost || (cost === best.cost && e.hp < best.e.hp)) {
                best = { e: e, from: from, cost: cost };
            }
        });
        if (best !== null) {
            return { action: DECISION_ATTACK, moveX: best.from.x, moveY: best.from.y, targetX: best.e.x, targetY: best.e.y,
                useUlt: skills[i], reserveId: 0 };
        }
    }
    var enemies = this.alive().filter(function (e) { return e.teamType !== r.teamType; });
    var goal = null;
    reachable.forEach(function (c) {
        enemies.forEach(function (e) {
            var d = distance(c, e);
            if (goal === null || d < goal.d) {
                goal = { c: c, d: d };
            }
        });
    });
    var here = Math.min.apply(null, enemies.map(function (e) { return distance(r, e); }));
    if (goal !== null && goal.d < here) {
        return { action: DECISION_MOVE, moveX: goal.c.x, moveY: goal.c.y, targetX: 0, targetY: 0, useUlt: false, reserveId: 0 };
    }
    return { action: DECISION_DEFENSE, moveX: 0, moveY: 0, targetX: 0, targetY: 0, useUlt: false, reserveId: 0 };
};

// Carries out the executor's decision; answers the step of its actions up to the next executor or the end.
CombatManager.prototype.execute = function (d) {
    var r = this.executor;
    var actions = [];
    if (d.action === DECISION_AUTO) {
        d = this.decide(r);
    }
    if (d.action === DECISION_TERMINATE) {
        this.finish(actions, r.teamType === TEAM_ATTACK ? OVER_DEFENDER_WIN : OVER_ATTACKER_WIN);
        return this.step(actions);
    }
    r.defending = false;
    delete r.buffs[BUFF_DEFENDING];
    if (d.action === DECISION_MOVE || d.action === DECISION_ATTACK) {
        if (d.moveX !== r.x || d.moveY !== r.y) {
            var cells = this.path(r, d.moveX, d.moveY);
            actions.push({ type: ACTION_MOVE, actorId: r.id, skillId: 0, path: cells.map(function (c) {
                return { x: c.x, y: c.y, effects: [] };
            }) });
            r.x = d.moveX;
            r.y = d.moveY;
        }
    }
    if (d.action === DECISION_ATTACK) {
        actions.push(this.useSkill(r, this.roleAt(d.targetX, d.targetY), d.useUlt ? r.ult : r.attack, d.useUlt));
    } else if (d.action === DECISION_DEFENSE) {
        r.defending = true;
        r.buffs[BUFF_DEFENDING] = true;
        actions.push({ type: ACTION_DEFENSE, actorId: r.id });
    } else if (d.action === DECISION_WAIT) {
        this.waited[r.id] = true;
        this.queue.push(r);
        actions.push({ type: ACTION_WAIT, actorId: r.id });
    } else if (d.action === DECISION_SUMMON) {
        this.summon(r.teamType, d.reserveId, d.moveX, d.moveY, actions);
    }
    if (d.action !== DECISION_WAIT && !(d.action === DECISION_ATTACK && d.useUlt)) {
        r.ap = Math.min(r.maxAp, r.ap + 1);
    }
    actions.push(this.syncAction(false));
    this.nextExecutor(actions);
    return this.step(actions);
};

// A reserve member joins the battle on the cell (hidden until the summon shows it there); it acts from the next round.
CombatManager.prototype.summon = function (teamType, reserveId, x, y, actions) {
    var reserves = this.reserves[teamType];
    var m = reserves.filter(function (e) { return e.id === reserveId; })[0];
    reserves.splice(reserves.indexOf(m), 1);
    var role = newRole(m, this.teams[teamType], teamType);
    role.x = x;
    role.y = y;
    this.roles.push(role);
    var vo = this.roleVO(role);
    vo.hidden = true;
    actions.push({ type: ACTION_ROLE_JOIN, role: vo });
    actions.push({ type: ACTION_SUMMON_RESERVE, teamId: role.teamId, effects: [{ takerId: role.id,
        takerPosition: { x: x, y: y }, data: [{ type: EFFECT_SUMMON_RESERVE, value: x + ',' + y }], skillTaker: false }] });
};

// A skill on a target: hit or miss by the role's accuracy against the target's dodge, a critical hit by the
// role's crit; the ult costs its AP; a "turns" parameter stuns the target that many of its turns.
CombatManager.prototype.useSkill = function (r, e, skill, ult) {
    var data = [];
    var buffChanges = null;
    var hitChance = ((r.hit | 0) - (e.dodge | 0)) / 100;
    if (this.random() >= hitChance) {
        data.push({ type: EFFECT_MISS, value: 0 });
    } else {
        var crit = this.random() < (r.crit | 0) / 100;
        var value = this.damage(r, e, skill, crit);
        e.hp = Math.max(0, e.hp - value);
        data.push({ type: crit ? EFFECT_HP_DAMAGE_CRIT : EFFECT_HP_DAMAGE, value: value });
        var turns = params(skill).turns | 0;
        if (turns > 0 && e.hp > 0) {
            e.stunned = turns;
            e.buffs[BUFF_STUNNED] = true;
            buffChanges = {};
            buffChanges[BUFF_STUNNED] = true;
        }
        if (e.hp === 0) {
            data.push({ type: EFFECT_DIE, value: 0 });
        }
    }
    var apCost = ult ? skill.apCost : 0;
    r.ap -= apCost;
    var effect = { takerId: e.id, takerPosition: { x: e.x, y: e.y }, data: data, skillTaker: true };
    if (buffChanges) {
        effect.buffChanges = buffChanges;
    }
    return {
        type: ACTION_SKILL, actorId: r.id, targetId: e.id, targetPosition: { x: e.x, y: e.y }, skillId: skill.id,
        skillData: { targetTiles: [{ x: e.x, y: e.y }], targetPath: [], slots: [], power: 0, finalTile: { x: r.x, y: r.y } },
        apCost: apCost, beatback: false, effects: [effect]
    };
};

// The executor's turn needs no decision when it is stunned (the turn passes and the stun wears off) or when its team
// is the computer's; else null: the player decides.
CombatManager.prototype.nextStepJson = function (isAuto) {
    if (this.over || !this.executor) {
        return null;
    }
    var r = this.executor;
    if (r.stunned > 0) {
        r.stunned--;
        var actions = [];
        var changes = null;
        if (r.stunned === 0) {
            delete r.buffs[BUFF_STUNNED];
            changes = {};
            changes[BUFF_STUNNED] = false;
        }
        actions.push({ type: ACTION_BUFF, actorId: r.id, buff: BUFF_STUNNED, effects: [
            { takerId: r.id, takerPosition: { x: r.x, y: r.y }, data: [], buffChanges: changes, skillTaker: false }] });
        actions.push(this.syncAction(false));
        this.nextExecutor(actions);
        return JSON.stringify(this.step(actions));
    }
    if (this.teams[r.teamType].useAIDecider || isAuto) {
        return JSON.stringify(this.execute(this.decide(r)));
    }
    return null;
};

CombatManager.prototype.checkOperationJson = function (operationJson) {
    var op;
    try {
        op = JSON.parse(operationJson);
    } catch (e) {
        return OPERATION_FATAL;
    }
    if (!op || !op.decision || this.over) {
        return OPERATION_FATAL;
    }
    if (op.sn !== this.sn) {
        return OPERATION_IGNORE;
    }
    return this.refusal(op.decision) === null ? OPERATION_OK : OPERATION_IGNORE;
};

// A decision the rules refuse changes nothing: the executor is told why and decides again.
CombatManager.prototype.executeUserOperationJson = function (operationJson) {
    var op = JSON.parse(operationJson);
    var reason = this.refusal(op.decision);
    if (reason !== null) {
        if (this.over) {
            return null;
        }
        return JSON.stringify(this.step([
            { type: ACTION_HINT, actorId: this.executor.id, reason: reason, message: '' },
            this.nextExecutorAction()
        ]));
    }
    this.userOperations.push(operationJson);
    this.sn++;
    return JSON.stringify(this.execute(op.decision));
};

CombatManager.prototype.operation = function (decision) {
    return JSON.stringify({ sn: this.sn, decision: decision });
};

CombatManager.prototype.createAttackOperationJson = function (moveX, moveY, targetX, targetY, useUlt) {
    return this.operation({ action: DECISION_ATTACK, moveX: moveX, moveY: moveY, targetX: targetX, targetY: targetY,
        useUlt: !!useUlt, reserveId: 0 });
};

CombatManager.prototype.createMoveOperationJson = function (x, y) {
    return this.operation({ action: DECISION_MOVE, moveX: x, moveY: y, targetX: 0, targetY: 0, useUlt: false, reserveId: 0 });
};

CombatManager.prototype.createDefenseOperationJson = function () {
    return this.operation({ action: DECISION_DEFENSE, moveX: 0, moveY: 0, targetX: 0, targetY: 0, useUlt: false, reserveId: 0 });
};

CombatManager.prototype.createWaitOperationJson = function () {
    return this.operation({ action: DECISION_WAIT, moveX: 0, moveY: 0, targetX: 0, targetY: 0, useUlt: false, reserveId: 0 });
};

CombatManager.prototype.createSummonReserveOperationJson = function (moveX, moveY, reserveId) {
    return this.operation({ action: DECISION_SUMMON, moveX: moveX, moveY: moveY, targetX: 0, targetY: 0, useUlt: false, reserveId: reserveId });
};

CombatManager.prototype.createAutoOperationJson = function () {
    return this.operation({ action: DECISION_AUTO, moveX: 0, moveY: 0, targetX: 0, targetY: 0, useUlt: false, reserveId: 0 });
};

CombatManager.prototype.createTerminateOperationJson = function () {
    return this.operation({ action: DECISION_TERMINATE, moveX: 0, moveY: 0, targetX: 0, targetY: 0, useUlt: false, reserveId: 0 });
};

CombatManager.prototype.getActionSerialNumber = function () {
    return this.sn;
};

// ---------------------------------------------------------------- questions of the board

CombatManager.prototype.getInitDataJson = function () {
    return this.initData ? JSON.stringify(this.initData) : null;
};

CombatManager.prototype.getReachableTilesJson = function (id) {
    var r = this.roleById(id);
    return JSON.stringify(r && r.hp > 0 ? this.reachable(r) : []);
};

CombatManager.prototype.getMovingPathJson = function (id, x, y) {
    var r = this.roleById(id);
    var cells = r ? this.path(r, x, y) : null;
    return JSON.stringify(cells || []);
};

// The cells the role can step to (t 1) and the enemies' cells it can strike (t 2).
CombatManager.prototype.getActivityTilesJson = function (id, useUlt) {
    var r = this.roleById(id);
    if (!r || r.hp <= 0) {
        return JSON.stringify([]);
    }
    var reachable = this.reachable(r);
    var tiles = reachable.map(function (c) { return { x: c.x, y: c.y, t: TILE_MOVE }; });
    var targets = this.hittable(r, useUlt && r.ult ? r.ult : r.attack, reachable);
    Object.keys(targets).forEach(function (k) {
        var c = k.split(',');
        tiles.push({ x: +c[0], y: +c[1], t: TILE_FULL });
    });
    return JSON.stringify(tiles);
};

CombatManager.prototype.getNeighbourTiles = function (x, y) {
    return JSON.stringify(this.board.neighbours(x, y));
};

// The forecast of a blow on the target at (x, y): each role's HP now and after (no crit, a sure hit).
CombatManager.prototype.estimateSkillResultJson = function (id, x, y, useUlt) {
    var r = this.roleById(id);
    var e = this.roleAt(x, y);
    var result = {};
    if (r && e && e.teamType !== r.teamType) {
        var skill = useUlt && r.ult ? r.ult : r.attack;
        var estimate = this.estimate(e);
        estimate.hpAfter = Math.max(0, e.hp - this.damage(r, e, skill, false));
        result[e.id] = estimate;
        var self = this.estimate(r);
        self.apAfter = useUlt && r.ult ? r.ap - r.ult.apCost : Math.min(r.maxAp, r.ap + 1);
        result[r.id] = self;
    }
    return JSON.stringify(result);
};

CombatManager.prototype.estimateRoleInfoJson = function (id) {
    var r = this.roleById(id);
    return r ? JSON.stringify(this.estimate(r)) : null;
};

CombatManager.prototype.estimate = function (r) {
    return {
        prototypeId: r.prototypeId, maxHp: r.maxHp, hp: r.hp, hpAfter: r.hp, maxAp: r.maxAp, ap: r.ap, apAfter: r.ap,
        dodgeBase: r.dodge, dodge: r.dodge, critBase: r.crit, crit: r.crit, dmgBase: r.dmg, dmg: r.dmg,
        defPhyBase: r.defPhy, defPhy: r.defPhy, defMagBase: r.defMag, defMag: r.defMag, skillId: r.attack.id,
        speedBase: r.speed, speed: r.speed, moveBase: r.move, move: r.move, hitBase: r.hit, hit: r.hit,
        pierceDefBase: r.pierceDef, pierceDef: r.pierceDef,
        skills: r.skills.map(function (s) { return s.id; }), tags: []
    };
};

// ---------------------------------------------------------------- the report

// The report of the battle: its init data and the player's operations (a replay computes its steps again from
// them), and the end: who won, in how many rounds, and how each role stands.
CombatManager.prototype.getCombatReportJson = function (representable, replayable) {
    if (!this.initData) {
        return null;
    }
    var self = this;
    function team(teamType) {
        return self.roles.filter(function (r) { return r.teamType === teamType; }).map(function (r) {
            return { id: r.id, prototypeId: r.prototypeId, hp: r.hp, ap: r.ap, maxHp: r.maxHp };
        });
    }
    return JSON.stringify({
        logicVersion: VERSION,
        userOperations: this.userOperations.slice(),
        combatStatus: {
            over: this.over, status: this.status, roundUsed: this.round,
            attackTeam: team(TEAM_ATTACK), defenseTeam: team(TEAM_DEFENSE)
        },
        combatInitData: JSON.stringify(this.initData),
        combatStepList: '[]'
    });
};

// The step that shows the battle as it stands (a battle rebuilt by CombatSerializer.decode).
CombatManager.prototype.getReinitStepJson = function (needCombatStart) {
    if (!this.initData) {
        return null;
    }
    if (this.over) {
        var actions = [];
        this.finish(actions, this.status);
        return JSON.stringify(this.step(actions));
    }
    return JSON.stringify(this.startStep(!!needCombatStart));
};

// ---------------------------------------------------------------- the defender's view

CombatManager.prototype.rotateJson = function (x, y) {
    return JSON.stringify(this.board.rotate({ x: x, y: y }));
};

CombatManager.prototype.rotatePathJson = function (json) {
    return JSON.stringify(this.rotateAll(JSON.parse(json)));
};

CombatManager.prototype.rotateReachableTilesJson = function (json) {
    return JSON.stringify(this.rotateAll(JSON.parse(json)));
};

CombatManager.prototype.rotateStepJson = function (json) {
    return JSON.stringify(this.rotateAll(JSON.parse(json)));
};

CombatManager.prototype.rotateOperationJson = function (json) {
    var op = JSON.parse(json);
    var d = op.decision;
    if (d && (d.action === DECISION_ATTACK || d.action === DECISION_MOVE || d.action === DECISION_SUMMON)) {
        var m = this.board.rotate({ x: d.moveX, y: d.moveY });
        d.moveX = m.x;
        d.moveY = m.y;
        if (d.action === DECISION_ATTACK) {
            var t = this.board.rotate({ x: d.targetX, y: d.targetY });
            d.targetX = t.x;
            d.targetY = t.y;
        }
    }
    return JSON.stringify(op);
};

// Every cell in the value: objects with x and y, and the "x,y" keys of the hittable targets.
CombatManager.prototype.rotateAll = function (value) {
    var self = this;
    if (Array.isArray(value)) {
        return value.map(function (v) { return self.rotateAll(v); });
    }
    if (value === null || typeof value !== 'object') {
        return value;
    }
    var result = {};
    Object.keys(value).forEach(function (k) {
        var v = self.rotateAll(value[k]);
        if ((k === 'hittableTargets' || k === 'ultHittableTargets') && v) {
            var turned = {};
            Object.keys(v).forEach(function (cell) {
                var c = cell.split(',');
                var t = self.board.rotate({ x: +c[0], y: +c[1] });
                turned[key(t.x, t.y)] = v[cell];
            });
            v = turned;
        }
        result[k] = v;
    });
    if (typeof value.x === 'number' && typeof value.y === 'number') {
        var c = this.board.rotate(value);
        result.x = c.x;
        result.y = c.y;
    }
    return result;
};

// ---------------------------------------------------------------- helpers of the skills' scripts

var CombatUtil = {
    // The cells of the given ones that lie on the line from the actor's cell in the direction (dx, dy).
    spitFireLineUpTargetsJson: function (dx, dy, actorTileJson, tilesJson) {
        var from = JSON.parse(actorTileJson);
        var tiles = JSON.parse(tilesJson) || [];
        var result = [];
        if (dx === 0 && dy === 0) {
            return JSON.stringify(result);
        }
        for (var i = 1; i < 32; i++) {
            var x = from.x + dx * i, y = from.y + dy * i;
            tiles.forEach(function (t) {
                if (t.x === x && t.y === y) {
                    result.push({ x: x, y: y });
                }
            });
        }
        return JSON.stringify(result);
    },
    // The cells from the actor's cell in the direction (dx, dy) up to the edge of the largest board.
    whirlySandClockPathJson: function (dx, dy, actorTileJson) {
        var from = JSON.parse(actorTileJson);
        var board = new Board(9, 7);
        var result = [];
        if (dx === 0 && dy === 0) {
            return JSON.stringify(result);
        }
        for (var x = from.x + dx, y = from.y + dy; board.has(x, y); x += dx, y += dy) {
            result.push({ x: x, y: y });
        }
        return JSON.stringify(result);
    }
};

// A battle as text (its init data and operations) and back: decode plays the operations again.
var CombatSerializer = {
    encode: function (manager) {
        return JSON.stringify({ initData: manager.initData, userOperations: manager.userOperations });
    },
    decode: function (text) {
        var data = typeof text === 'string' ? JSON.parse(text) : text;
        var manager = new CombatManager();
        var init = data.initData;
        manager.initData = init;
        manager.setUp();
        manager.startStep(true);
        (data.userOperations || []).forEach(function (op) {
            while (manager.nextStepJson(false) !== null) {
            }
            manager.executeUserOperationJson(op);
        });
        return manager;
    }
};

global.CombatManager = CombatManager;
global.CombatUtil = CombatUtil;
global.CombatSerializer = CombatSerializer;
module.exports = { CombatManager: CombatManager, CombatUtil: CombatUtil, CombatSerializer: CombatSerializer };
