/*
 * Builds the view data a hero detail screen shows for a mercenary, a shapeshift form, a monster or
 * a monster template, all flattened into one HeroDetailVO shape. Records are looked up through
 * DataHelper by id, and the mercenary paths also read GameData.actor to overlay what the player
 * owns: amount, upgrade requirement, collected flag and owned level. Each Transform* method copies
 * names, tags, resources and stats, builds image names by appending the rarity or attack type code
 * to fixed prefixes, and maps those codes to localized text. The GetHeroDetail overloads and
 * TransformEstimateDetailVO probe an id against each table in a fixed order, and the first table
 * that knows it wins. When LadderUtils.PRETEST is set, the owned-hero paths force level 15 stats
 * and clear the upgrade requirement.
 */
using System.Collections.Generic;

public class HeroDetailVO
{
    public HeroDetailVO()
    {
    }

    public int id { get; set; }
    public string name { get; set; }
    public string levleBGImage { get; set; }
    public string attackTypeImage { get; set; }
    public string headerImage { get; set; }
    public string borderImage { get; set; }
    public string heroBGGlow { get; set; }
    public string rarityText { get; set; }
    public string attackType { get; set; }
    public string intro { get; set; } //英雄介绍
    public string motto { get; set; } //格言
    /// <summary>
    /// Copied from the player's ActorMercenary, and it stays 0 on every path that finds no owned
    /// entry.
    /// </summary>
    public int amount { get; set; }
    public int rarity { get; set; }
    public string animation { get; set; }
    /// <summary>
    /// Holds stats and skills at one level. For monsters and templates it is built in this class
    /// from their own fields instead of being read from the level table.
    /// </summary>
    public MercenaryLevel level { get; set; }
    public List<Tag> tags { get; set; }
    public RarityLevel upgradeRequired { get; set; }
    /// <summary>
    /// True only when the player owns the hero, or for a shapeshift form the hero it maps to. Every
    /// Transform* method leaves it false.
    /// </summary>
    public bool isCollected { get; set; }
    public Resource resource { get; set; }
    /// <summary>
    /// Taken from mercenaryHidden() on the mercenary paths. The monster paths leave it 0.
    /// </summary>
    public int hidden { get; set; }
    public int minActorLevel { get; set; }
    /// <summary>
    /// Set only on the mercenary paths. Monster and template details leave className, motto and
    /// minActorLevel at their defaults.
    /// </summary>
    public string className { get; set; }


    /// <summary>
    /// Builds the detail for a mercenary id and resolves shapeshift forms to their base hero for
    /// the ownership lookup. mercenaryLevel is used only when the player does not own the hero,
    /// because owned heroes show the actor's own level.
    /// </summary>
    public static HeroDetailVO GetHeroDetail(int mercenaryId, int mercenaryLevel = 1)
    {
        var retVo = new HeroDetailVO();
        Mercenary mercenary = null;
        MercenaryLevel mercenaryLevelVo = null;
        int oriMercenaryId = mercenaryId;
        // A non-null result means mercenaryId is a shapeshift form, and its shapeshift field holds
        // the id the player owns, so ownership is looked up under that id. Example: for a form
        // whose shapeshift is 1001, the actor's entry for 1001 is read.
        Mercenary shapeshift = DataHelper.GetMercenaryShapeshift(mercenaryId);
        if (shapeshift != null)
        {
            oriMercenaryId = shapeshift.shapeshift;
        }
        // 玩家是否已经有这个英雄
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(oriMercenaryId);
        if (actorMercenary != null)
        {
            // Starts from the owned record and its current level. If a shapeshift was found, both
            // are replaced below so the form's own data is shown at the owner's level.
            mercenary = actorMercenary.GetMercenary();
            mercenaryLevelVo = actorMercenary.GetLevel();
            retVo.amount = actorMercenary.amount;
            retVo.upgradeRequired = actorMercenary.GetUpgradeRequired();
            retVo.isCollected = true;

            if (shapeshift != null)
            {
                mercenary = shapeshift;
                // Example: if the owner is at level 7, this reads the stats for the form's id at
                // level 7 instead of the base hero's.
                mercenaryLevelVo = DataHelper.GetMercenaryLevel(mercenary.id, actorMercenary.level);
            }
        }
        else
        {
            // Not owned: the requested level is used, amount stays 0 and upgradeRequired stays
            // null.
            mercenary = DataHelper.GetMercenary(mercenaryId);
            if (shapeshift != null)
            {
                mercenary = shapeshift;
            }
            mercenaryLevelVo = DataHelper.GetMercenaryLevel(mercenary.id, mercenaryLevel);
            retVo.isCollected = false;
        }

        if (LadderUtils.PRETEST)
        {
            // Replaces whatever level was chosen above with the requested id at level 15, whether
            // or not the hero is owned.
            mercenaryLevelVo = DataHelper.GetMercenaryLevel(mercenaryId, 15);
            retVo.upgradeRequired = null;
        }

        retVo.id = mercenary.id;
        retVo.tags = mercenary.tags;
        retVo.name = mercenary.name;
        retVo.className = mercenary.className;
        retVo.intro = mercenary.intro;
        retVo.motto = mercenary.motto;
        // resource is dereferenced here and below, so every mercenary that reaches this point
        // needs a non-null resource.
        retVo.headerImage = mercenary.resource.icon;
        retVo.minActorLevel = mercenary.minActorLevel;

        // Each image name is a fixed prefix plus the numeric code. For example, rarity 3 gives
        // "hero_card_border_3", "item_bg_1_3" and "ui_hero_bg_glow_3".
        retVo.borderImage = string.Format("hero_card_border_{0}", mercenary.rarity);
        retVo.attackTypeImage = string.Format("icon_attack_type_{0}", mercenary.attackType);
        retVo.levleBGImage = string.Format("item_bg_1_{0}", mercenary.rarity);
        retVo.heroBGGlow = string.Format("ui_hero_bg_glow_{0}", mercenary.rarity);
        retVo.rarity = mercenary.rarity;
        retVo.animation = mercenary.resource.animation;
        retVo.level = mercenaryLevelVo;
        retVo.resource = mercenary.resource;
        retVo.hidden = mercenary.mercenaryHidden();
        // Rarities 1 to 4 and 0 each have their own text key. Any other value, negatives included,
        // gets one shared fallback key, so rarityText is never left unset.
        if (mercenary.rarity == 1)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
        else if (mercenary.rarity == 2)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
        else if (mercenary.rarity == 3)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006");
        else if (mercenary.rarity == 4)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
        else if (mercenary.rarity == 0)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_018");
        else
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_019");

        // Only attack types 1 to 4 are mapped. Any other value leaves attackType null, while
        // attackTypeImage is still built from the raw code.
        if (mercenary.attackType == 1)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_008");
        else if (mercenary.attackType == 2)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_009");
        else if (mercenary.attackType == 3)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_010");
        else if (mercenary.attackType == 4)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_011");

        return retVo;
    }

    /// <summary>
    /// Builds the detail for a shapeshift form id. The form's own data is shown at a starting
    /// level, and the owner's level replaces it if the player has the base hero.
    /// </summary>
    public static HeroDetailVO GetHeroDetailWithShapeshift(int mercenaryId)
    {
        // mercenaryOri is used right away, so mercenaryId must be a shapeshift form id. The
        // starting level is one above the minimum level of the form's rarity: if GetRarityMinLevel
        // returns level 5, the form is shown at level 6.
        Mercenary mercenaryOri = DataHelper.GetMercenaryShapeshift(mercenaryId);
        //将原型英雄数据转到HeroCardVO上做展示vo
        HeroDetailVO result = TransformMercenaryAndCardVO(mercenaryOri, DataHelper.GetRarityMinLevel(mercenaryOri.rarity).level + 1);
        //获取原型英雄在玩家身上是信息
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenaryOri.shapeshift);
        // Ownership is keyed by the base hero id (mercenaryOri.shapeshift). Amount, upgrade
        // requirement and collected flag come from that entry, and the level stats use the form id
        // at the owner's level.
        if (actorMercenary != null)
        {
            result.level = DataHelper.GetMercenaryLevel(mercenaryId, actorMercenary.level);
            result.amount = actorMercenary.amount;
            result.upgradeRequired = actorMercenary.GetUpgradeRequired();
            result.isCollected = true;
        }
        // Same pre-test override as GetHeroDetail(int): level 15 stats and no upgrade requirement.
        if (LadderUtils.PRETEST)
        {
            result.level = DataHelper.GetMercenaryLevel(mercenaryId, 15);
            result.upgradeRequired = null;
        }
        return result;
    }

    /// <summary>
    /// Resolves a card id as a mercenary first, then as a monster, and returns null when neither
    /// table has it. Ownership is not consulted, so even an owned hero comes back with isCollected
    /// false and amount 0.
    /// </summary>
    public static HeroDetailVO GetHeroDetail(HeroCardVO heroCardVO)
    {
        if (DataHelper.GetMercenary(heroCardVO.id) != null)
        {
            return TransformMercenaryAndCardVO(DataHelper.GetMercenary(heroCardVO.id), heroCardVO.level);
        }
        if (DataHelper.GetMonster(heroCardVO.id) != null)
        {
            return TransformMonsterAndCardVO(DataHelper.GetMonster(heroCardVO.id));
        }
        return null;
    }

    /// <summary>
    /// Resolves a combat role's prototype id in this order: shapeshift, mercenary, monster, monster
    /// template. An id known as a shapeshift is therefore shown as that form even if it is also a
    /// mercenary. Returns null when nothing matches, and the role's level is used only on the
    /// mercenary paths.
    /// </summary>
    public static HeroDetailVO GetHeroDetail(CombatRoleData roleData)
    {
        if (DataHelper.GetMercenaryShapeshift(roleData.prototypeId) != null)
        {
            return TransformMercenaryAndCardVO(DataHelper.GetMercenaryShapeshift(roleData.prototypeId), roleData.level);
        }
        if (DataHelper.GetMercenary(roleData.prototypeId) != null)
        {
            return TransformMercenaryAndCardVO(DataHelper.GetMercenary(roleData.prototypeId), roleData.level);
        }
        if (DataHelper.GetMonster(roleData.prototypeId) != null)
        {
            return TransformMonsterAndCardVO(DataHelper.GetMonster(roleData.prototypeId));
        }
        if (DataHelper.GetMonsterTemplate(roleData.prototypeId) != null)
        {
            return TransformMonsterTemplateAndCardVO(DataHelper.GetMonsterTemplate(roleData.prototypeId));
        }

        return null;
    }

    /// <summary>
    /// Fills the shared detail shape from a monster record. Fields with no monster counterpart,
    /// such as className, motto, hidden, minActorLevel and the ownership fields, stay at their
    /// defaults. Rarity and attack type text use the same mapping as mercenaries.
    /// </summary>
    public static HeroDetailVO TransformMonsterAndCardVO(Monster monster)
    {
        HeroDetailVO retVo = new HeroDetailVO();
        retVo.id = monster.id;
        retVo.tags = monster.tags;
        retVo.name = monster.name;
        retVo.intro = monster.intro;
        retVo.headerImage = monster.resource.icon;
        retVo.borderImage = string.Format("hero_card_border_{0}", monster.rarity);
        retVo.attackTypeImage = string.Format("icon_attack_type_{0}", monster.attackType);
        retVo.levleBGImage = string.Format("item_bg_1_{0}", monster.rarity);
        retVo.heroBGGlow = string.Format("ui_hero_bg_glow_{0}", monster.rarity);
        retVo.rarity = monster.rarity;
        retVo.animation = monster.resource.animation;
        // Monsters have no level-table row, so a MercenaryLevel is built from the monster's own
        // stats.
        retVo.level = GetMosterLevel(monster);
        retVo.resource = monster.resource;
        if (monster.rarity == 1)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
        else if (monster.rarity == 2)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
        else if (monster.rarity == 3)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006");
        else if (monster.rarity == 4)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
        else if (monster.rarity == 0)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_018");
        else
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_019");

        if (monster.attackType == 1)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_008");
        else if (monster.attackType == 2)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_009");
        else if (monster.attackType == 3)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_010");
        else if (monster.attackType == 4)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_011");

        return retVo;
    }

    /// <summary>
    /// Copies a monster's level, skills and combat stats into a MercenaryLevel, so views that read
    /// level work the same for monsters as for mercenaries.
    /// </summary>
    public static MercenaryLevel GetMosterLevel(Monster monster)
    {
        MercenaryLevel returnMercenaryLevel = new MercenaryLevel()
        {
            mercenaryId = monster.id,
            level = monster.level,
            skills = monster.GetSkillDic(),
            hp = monster.hp,
            dmg = monster.dmg,
            defPhy = monster.defPhy,
            defMag = monster.defMag,
            speed = monster.speed,
            move = monster.move,
            apInit = monster.apInit,
            crit = monster.crit,
            dodge = monster.dodge,
            hit = monster.hit,
            pierceDef = monster.pierceDef,
        };

        return returnMercenaryLevel;
    }

    /// <summary>
    /// Same as TransformMonsterAndCardVO, but for a monster template, whose level always comes out
    /// as 1.
    /// </summary>
    public static HeroDetailVO TransformMonsterTemplateAndCardVO(MonsterTemplate monsterTemplate)
    {
        HeroDetailVO retVo = new HeroDetailVO();
        retVo.id = monsterTemplate.id;
        retVo.tags = monsterTemplate.tags;
        retVo.name = monsterTemplate.name;
        retVo.intro = monsterTemplate.intro;
        retVo.headerImage = monsterTemplate.resource.icon;
        retVo.borderImage = string.Format("hero_card_border_{0}", monsterTemplate.rarity);
        retVo.attackTypeImage = string.Format("icon_attack_type_{0}", monsterTemplate.attackType);
        retVo.levleBGImage = string.Format("item_bg_1_{0}", monsterTemplate.rarity);
        retVo.heroBGGlow = string.Format("ui_hero_bg_glow_{0}", monsterTemplate.rarity);
        retVo.rarity = monsterTemplate.rarity;
        retVo.animation = monsterTemplate.resource.animation;
        retVo.level = GetMonsterTemplateLevel(monsterTemplate);
        retVo.resource = monsterTemplate.resource;
        if (monsterTemplate.rarity == 1)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
        else if (monsterTemplate.rarity == 2)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
        else if (monsterTemplate.rarity == 3)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006"); 
        else if (monsterTemplate.rarity == 4)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
        else if (monsterTemplate.rarity == 0)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_018");
        else
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_019");

        if (monsterTemplate.attackType == 1)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_008");
        else if (monsterTemplate.attackType == 2)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_009");
        else if (monsterTemplate.attackType == 3)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_010");
        else if (monsterTemplate.attackType == 4)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_011");

        return retVo;
    }

    /// <summary>
    /// Like GetMosterLevel, except level is fixed at 1 instead of being read from the template.
    /// </summary>
    public static MercenaryLevel GetMonsterTemplateLevel(MonsterTemplate monsterTemplate)
    {
        MercenaryLevel returnMercenaryLevel = new MercenaryLevel()
        {
            mercenaryId = monsterTemplate.id,
            level = 1,
            skills = monsterTemplate.GetSkillDic(),
            hp = monsterTemplate.hp,
            dmg = monsterTemplate.dmg,
            defPhy = monsterTemplate.defPhy,
            defMag = monsterTemplate.defMag,
            speed = monsterTemplate.speed,
            move = monsterTemplate.move,
            apInit = monsterTemplate.apInit,
            crit = monsterTemplate.crit,
            dodge = monsterTemplate.dodge,
            hit = monsterTemplate.hit,
            pierceDef = monsterTemplate.pierceDef,
        };

        return returnMercenaryLevel;
    }

    /// <summary>
    /// Fills the shared detail shape from a mercenary record, with stats from the level table at
    /// mercenaryLevel. Player ownership is never read, so isCollected is false, amount is 0 and
    /// upgradeRequired is null; GetHeroDetailWithShapeshift overlays those afterwards.
    /// </summary>
    public static HeroDetailVO TransformMercenaryAndCardVO(Mercenary mercenary, int mercenaryLevel)
    {
        var retVo = new HeroDetailVO();
        MercenaryLevel mercenaryLevelVo = null;

        mercenaryLevelVo = DataHelper.GetMercenaryLevel(mercenary.id, mercenaryLevel);
        retVo.isCollected = false;

        retVo.id = mercenary.id;
        retVo.tags = mercenary.tags;
        retVo.name = mercenary.name;
        retVo.className = mercenary.className;
        retVo.intro = mercenary.intro;
        retVo.motto = mercenary.motto;
        retVo.headerImage = mercenary.resource.icon;

        retVo.borderImage = string.Format("hero_card_border_{0}", mercenary.rarity);
        retVo.attackTypeImage = string.Format("icon_attack_type_{0}", mercenary.attackType);
        retVo.levleBGImage = string.Format("item_bg_1_{0}", mercenary.rarity);
        retVo.heroBGGlow = string.Format("ui_hero_bg_glow_{0}", mercenary.rarity);
        retVo.rarity = mercenary.rarity;
        retVo.animation = mercenary.resource.animation;
        retVo.level = mercenaryLevelVo;
        retVo.resource = mercenary.resource;
        retVo.hidden = mercenary.mercenaryHidden();
        retVo.minActorLevel = mercenary.minActorLevel;

        if (mercenary.rarity == 1)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
        else if (mercenary.rarity == 2)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
        else if (mercenary.rarity == 3)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006");
        else if (mercenary.rarity == 4)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
        else if (mercenary.rarity == 0)
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_018");
        else
            retVo.rarityText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_019");

        if (mercenary.attackType == 1)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_008");
        else if (mercenary.attackType == 2)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_009");
        else if (mercenary.attackType == 3)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_010");
        else if (mercenary.attackType == 4)
            retVo.attackType = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_011");

        return retVo;
    }

    /// <summary>
    /// esitmate -detailvo
    /// </summary>
    public static HeroDetailVO TransformEstimateDetailVO(CombatEstimateResultRoleVO estimatevo, int level = 1)
    {
        // Picks the source record in the same order as GetHeroDetail(CombatRoleData), always at
        // level 1 for mercenaries. It then overwrites every stat and skill on the level object
        // with the estimate's values, so only names, images and text come from the tables.
        // Example: with level 3 and an estimate hp of 500, the result has level.level 3 and
        // level.hp 500 whatever the table row held.
        var heroDetailvo = new HeroDetailVO();

        //根据类容来判断vo类型
        if (DataHelper.GetMercenaryShapeshift(estimatevo.prototypeId) != null)
        {
            heroDetailvo = TransformMercenaryAndCardVO(DataHelper.GetMercenaryShapeshift(estimatevo.prototypeId), 1);
        }
        else if (DataHelper.GetMercenary(estimatevo.prototypeId) != null)
        {
            heroDetailvo = TransformMercenaryAndCardVO(DataHelper.GetMercenary(estimatevo.prototypeId), 1);
        }
        else if (DataHelper.GetMonster(estimatevo.prototypeId) != null)
        {
            heroDetailvo = TransformMonsterAndCardVO(DataHelper.GetMonster(estimatevo.prototypeId));
        }
        else if (DataHelper.GetMonsterTemplate(estimatevo.prototypeId) != null)
        {
            heroDetailvo = TransformMonsterTemplateAndCardVO(DataHelper.GetMonsterTemplate(estimatevo.prototypeId));
        }

        //共同绑定beastlevelvo 为了得到技能，防止级别不一致造成的技能出现问题
        heroDetailvo.level.mercenaryId = estimatevo.prototypeId;
        // The level argument only labels the result and never selects a table row.
        heroDetailvo.level.level = level;
        heroDetailvo.level.skills = estimatevo.GetSkills();

        heroDetailvo.level.hp = estimatevo.hp;
        heroDetailvo.level.dmg = estimatevo.dmg;
        heroDetailvo.level.defPhy = estimatevo.defPhy;
        heroDetailvo.level.defMag = estimatevo.defMag;
        heroDetailvo.level.speed = estimatevo.speed;
        heroDetailvo.level.move = estimatevo.move;
        // The estimate's ap feeds apInit.
        heroDetailvo.level.apInit = estimatevo.ap;
        heroDetailvo.level.crit = estimatevo.crit;
        heroDetailvo.level.dodge = estimatevo.dodge;
        heroDetailvo.level.hit = estimatevo.hit;
        heroDetailvo.level.pierceDef = estimatevo.pierceDef;

        return heroDetailvo;
    }
}
