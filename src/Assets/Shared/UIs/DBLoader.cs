/*
 * Turns fixed SQL queries over a SQLite database of game configuration tables into model objects
 * through one shared DataService held in _connection. Init must run before any lookup, because
 * every query method uses that field without a null check; Close releases it and resets the field
 * so IsConnected reports false. Most queries alias snake_case columns to camelCase names so the
 * returned column names match the model members. Results come back in three shapes: single rows
 * via QueryOne, lists via Query plus ToList, and keyed maps via ToDictionary or nested
 * dictionaries built by hand. GetChest also fills a rarity-to-amount map from a second table.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SQLite4Unity3d;
using System.Linq;

/// <summary>
/// Nothing is cached: each Get method runs its query again on every call, so a caller that reads
/// the same data repeatedly should keep the returned object or collection.
/// </summary>
public class DBLoader {


    /// <summary>
    /// The loader's only state. It is null before Init and again after Close; any query method
    /// called while it is null throws a NullReferenceException.
    /// </summary>
    private DataService _connection;


    /// <summary>
    /// Leaves the loader unconnected; Init supplies the database path later.
    /// </summary>
    public DBLoader() {
        
    }


    /// <summary>
    /// Builds a DataService for dbPath and stores it as the connection that every query method
    /// below uses.
    /// </summary>
    public void Init(string dbPath) {
        _connection = new DataService(dbPath);
    }


    /// <summary>
    /// Tests only whether the field is set, not whether the database file exists or can be read.
    /// </summary>
    public bool IsConnected {
        get {
            return _connection != null;
        }
    }


    /// <summary>
    /// Repeated calls are harmless: after the first call the field is null, so the body is skipped.
    /// Resetting the field is what makes IsConnected return false afterwards.
    /// </summary>
    public void Close() {
        if ( _connection != null ) {
            _connection.Close();
            _connection =null;
        }
    }


    /// <summary>
    /// Runs arbitrary SQL. Each '?' placeholder in query is filled from args in order, the same way
    /// the fixed lookups below pass their arguments. T must implement IModel.
    /// </summary>
    public IEnumerable<T> Query <T>(string query, params object[] args ) where T: IModel {
        return _connection.Query<T>( query , args);
    }


    /// <summary>
    /// resource_code is aliased to resourceCode so the returned column name matches the model
    /// member. The same convention holds across this class.
    /// </summary>
    public ActorAttribute GetActorAttribute(int id) {
        return _connection.QueryOne<ActorAttribute>(@"select id, name, resource_code as resourceCode from actor_attribute where id=?", id);
    }


    /// <summary>
    /// Looks up one row by its level number. award_code comes back as awardCode, which GetAward can
    /// take as its code argument.
    /// </summary>
    public ActorLevel GetActorLevel(int level) {
        return _connection.QueryOne<ActorLevel>(@"select level,
        exp,
        fitness,
        level_fitness_bonus as levelFitnessBonus,
        max_mercenary_level as maxMercenaryLevel,
        award_code as awardCode
        from actor_level where level=?", level);
    }


    /// <summary>
    /// One award code can match several rows, told apart by sn, so this returns every matching row.
    /// The list is empty when the code has none.
    /// </summary>
    public List<Award> GetAward(string code) {
        var query = _connection.Query<Award>(@"select code,
        sn,
        target_type as targetType,
        target_id as targetId,
        target_code as targetCode,
        amount from award where code=?", code);

        return query.ToList();
    }


    /// <summary>
    /// The WHERE clause filters on the alias chapterId rather than on chapter_id. SQLite accepts a
    /// result-column alias there when no real column has that name. Several other lookups below use
    /// the same pattern.
    /// </summary>
    public List<CampaignChest> GetCampaignChests(int chapterId) {
        var query = _connection.Query<CampaignChest>(@"select 
        chapter_id as chapterId,
        sn,
        required_star as requiredStar,
        chest_code as chestCode 
        from campaign_chest where chapterId=?", chapterId);
        return query.ToList();
    }


    /// <summary>
    /// Keyed by id. ToDictionary throws an ArgumentException if two rows share an id, so ids in the
    /// chapter table must be unique.
    /// </summary>
    public Dictionary<int, Chapter> GetChapters() {
        var query = _connection.Query<Chapter>(@"select id,
        type,
        sn,
        name,
        required_level as requiredLevel,
        resource_code as resourceCode,
        hint_type as hintType
        from chapter");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Loads every site in one query, keyed by id. chapterId links each site to a map from
    /// GetChapters, and mapId can be passed to GetSiteMap.
    /// </summary>
    public Dictionary<int, Site> GetSites() {
        var query = _connection.Query<Site>(@"select id,
        chapter_id as chapterId,
        sn,
        type,
        name,
        description,
        required_level as requiredLevel,
        attacker_team_id as attackerTeamId,
        attacker_member_limit as attackerMemberLimit,
        defender_team_id as defenderTeamId,
        defender_member_limit as defenderMemberLimit,
        map_id as mapId,
        challenge_chance as challengeChance,
        round_limit as roundLimit,
        star_round_limit as starRoundLimit,
        reward,
        client_check as clientCheck,
        hidden_component as hiddenComponent, 
        hint as hint,
        unlock_function as unlockFunction,
        sound_opening as soundOpening 
        from site");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// The argument is compared with site_map.id, not with any site column. A caller holding a Site
    /// would pass its mapId.
    /// </summary>
    public SiteMap GetSiteMap(int siteId) {
        return _connection.QueryOne<SiteMap>(@"select id,
        name,
        width,
        height,
        data,
        trap_data as trapData,
        attacker_base as attackerBase,
        defender_base as defenderBase,
        block,
        resource_code as resourceCode 
        from site_map where id=?", siteId);
    }


    /// <summary>
    /// Keyed by day. A duplicate day in check_in makes ToDictionary throw.
    /// </summary>
    public Dictionary<int, CheckIn> GetCheckIn() {
        var query = _connection.Query<CheckIn>(@"select day ,sn, award_code as awardCode, rare from check_in");
        return query.ToDictionary(val=>val.day);
    }

    /// <summary>
    /// Works in two steps: it reads the chest row, then fills its mercenaries map from chest_config
    /// rows that carry the same code.
    /// </summary>
    public Chest GetChest(string code) {
        var chest = _connection.QueryOne<Chest>(@"select code,
        type,
        name,
        params,
        money_min as moneyMin,
        money_max as moneyMax,
        bonus_min as bonusMin,
        bonus_max as bonusMax,
        total_mercenary_amount as totalMercenaryAmount,
        special_mercenary as specialMercenary,
        resource_code as resourceCode,
        bonus_chance as bonusChance,
        legendary_chance as legendaryChance
        from chest where code=?", code);
        // When no chest row matches, the method returns null at once and skips the chest_config
        // query.
        if ( chest == null ) {
            return null;
        }
        // A fresh map is created on each call, so the returned chest never shares this dictionary
        // with an earlier result.
        chest.mercenaries = new Dictionary<int, int>();
        // FlexCModel reads a row with select *, and its values are fetched by raw column name
        // below, so these names are snake_case and are not aliased.
        var query = _connection.Query<FlexCModel>(
            @"select * from chest_config where chest_code=?", code );
        foreach ( var item in query ) {
            // Maps rarity to base amount. If two rows share a rarity, the later one wins: rows (3,
            // 5) then (3, 8) leave mercenaries[3] == 8.
            int rarity = item.IntValue("mercenary_rarity");
            int amount = item.IntValue("amount_base");
            chest.mercenaries[rarity] = amount;
        }
        return chest;
    }


    /// <summary>
    /// Uses select * with no aliases, so the client_check column names themselves must match the
    /// HTCondition members.
    /// </summary>
    public HTCondition GetCondition(string code) {
        return _connection.QueryOne<HTCondition>("select * from client_check where code=?", code);
    }


    /// <summary>
    /// Returns null when the key is missing. Otherwise the raw value is replaced by what
    /// ConfigValue.ValueTransform makes of it for that key, so callers get the transformed value.
    /// </summary>
    public ConfigValue GetConfigValue(string key) {
        var configValue = _connection.QueryOne<ConfigValue>("select * from client_config where key=?", key);

        if ( configValue != null ) {
            // The transform runs only on a row that was found, so a null result never reaches
            // ValueTransform.
            configValue.value = ConfigValue.ValueTransform(configValue.key, configValue.value);
        }
        return configValue;
    }


    /// <summary>
    /// Filters on the alias teamId, in the same way as GetCampaignChests. The x and y columns are
    /// returned as they are stored.
    /// </summary>
    public List<CombatTeamMember> GetCombatTeamMembers(int teamId) {
        return _connection.Query<CombatTeamMember>(@"select team_id as teamId,
        instance_id as instanceId,
        monster_id as monsterId,
        x,
        y from combat_team_member where teamId=?", teamId).ToList();
    }


    /// <summary>
    /// Keyed by currency id. Duplicate ids throw.
    /// </summary>
    public Dictionary<int, Currency> GetCurrencies() {
        var query = _connection.Query<Currency>(@"select id, name, resource_code as resourceCode from currency");

        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Returns every audio row for one effect configuration name, filtering on the alias
    /// effectConfigName. The list is empty when none match.
    /// </summary>
    public List<EffectAudio> GetEffectAudio(string name) {
        return _connection.Query<EffectAudio>(@"select 
        effect_config_name as effectConfigName,
        sn,
        audio_name as audioName,
        start_time as startTime,
        cut_off as cutOff,
        loop from effect_audio where effectConfigName=?", name).ToList();
    }


    /// <summary>
    /// Filters on the alias resourceCode, so the argument is a resource code and not an actor id.
    /// </summary>
    public List<ActorAudio> GetRoleAudios(string code) {
        var list = _connection.Query<ActorAudio>(@"select 
        resource_code as resourceCode,
        anim_name as animName,
        sn,
        audio_name as audioName,
        start_time as startTime,
        cut_off as cutOff,
        loop from role_audio where resourceCode=?", code).ToList();

        return list;
    }


    public Dictionary<int, ArenaRankingChest> GetArenaRankingChests() {
        return null;
    }


    /// <summary>
    /// Builds a two-level map: chapterId first, then bossSlain. Unlike ToDictionary, a repeated
    /// pair overwrites the earlier row instead of throwing.
    /// </summary>
    public Dictionary<int, Dictionary<int, EndlessChest>> GetEndlessChests() {
        var query = _connection.Query<EndlessChest>(@"select 
        chapter_id as chapterId,
        boss_slain as bossSlain,
        chest_code as chestCode 
        from endless_chest");
        var dataSet = new Dictionary<int, Dictionary<int, EndlessChest>>();
        // Rows (1, 3), (1, 5) and (2, 3) give {1: {3, 5}, 2: {3}}. The inner map is created the
        // first time a chapter is seen.
        Utils.Each(query, val => {
            if ( dataSet.ContainsKey(val.chapterId) ) {
                dataSet[val.chapterId][val.bossSlain] = val;
            } else {
                dataSet[val.chapterId] = new Dictionary<int, EndlessChest>();
                dataSet[val.chapterId][val.bossSlain] = val;
            }
        });
        return dataSet;
    }


    /// <summary>
    /// Reads only the message column through FlexCModel. A missing code yields string.Empty rather
    /// than null, so callers can show the result directly.
    /// </summary>
    public string GetErrorMessage(int code) {
        FlexCModel d = _connection.QueryOne<FlexCModel>("select message from error_message where code=?", code );
        return d == null ? string.Empty : d.StringValue("message");
    }


    /// <summary>
    /// Keyed by face id. Duplicate ids throw.
    /// </summary>
    public Dictionary<int, Face> GetFaces() {
        var query = _connection.Query<Face>("select id, name, type, resource_code as resourceCode from face");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Keyed by title id. progress_template comes back as progressTemplate.
    /// </summary>
    public Dictionary<int, Title> GetTitles() {
        var query = _connection.Query<Title>(@"select id, sn, name, description, resource_code as resourceCode, progress_template as progressTemplate from title");
        return query.ToDictionary(val => val.id);
    }


    /// <summary>
    /// check is written as [check] because CHECK is an SQL keyword, and the brackets make SQLite
    /// treat it as a column name. The result is keyed by the string code.
    /// </summary>
    public Dictionary<string, GameFunction> GetGameFunctions() {
        var query = _connection.Query<GameFunction>(@"select code,
        [check],
        unlock_dialog_trigger as unlockDialogTrigger,
        description,
        close_message as closeMessage,
        unlock_message as unlockMessage,
        unlock_level as unlockLevel,
        resource_code as resourceCode 
        from game_function");

        return query.ToDictionary(val=>val.code);
    }


    /// <summary>
    /// Returns the guide steps for one site, filtering on the alias siteId.
    /// </summary>
    public List<Guide> GetGuides(int siteId) {
        return _connection.Query<Guide>(@"select site_id as siteId, sn, type, text, resource_code as resourceCode from guide where siteId=?", siteId).ToList();
    }


    /// <summary>
    /// Returns every in-app money package as a list with no key, in whatever row order SQLite
    /// yields.
    /// </summary>
    public List<IapMoney> GetIapMonies() {
        return _connection.Query<IapMoney>(@"select id,
        sn,
        name,
        resource_code as resourceCode,
        description,
        open_condition as openCondition,
        open_check as openCheck,
        reward,
        bonus,
        accept_coupon as acceptCoupon,
        vip_value as vipValue 
        from iap_money").ToList();
    }


    /// <summary>
    /// The query has no WHERE or ORDER BY. If iap_monthly_card held several rows, SQL would fix no
    /// order among them, so which row QueryOne returns would not be defined.
    /// </summary>
    public IapMonthlyCard GetIapMonthlyCard() {
        return _connection.QueryOne<IapMonthlyCard>(@"select id,
        sn,
        name,
        resource_code as resourceCode,
        description,
        open_condition as openCondition,
        open_check as openCheck,
        reward_per_day as rewardPerDay,
        vip_value as vipValue,
        duration from iap_monthly_card");
    }


    /// <summary>
    /// Returns all membership purchases. membership_id comes back as membershipId, which matches
    /// the key used by GetMembershipConfigs.
    /// </summary>
    public List<IapMembership> GetIapMemberships() {
        return _connection.Query<IapMembership>(@"select id,
        sn,
        name,          
        duration,
        membership_id as membershipId,
        vip_value as vipValue
        from iap_membership").ToList();
    }


    /// <summary>
    /// Selects only id, sn and name from iap_promotion.
    /// </summary>
    public List<IapPromotion> GetIapPromotions() {
        return _connection.Query<IapPromotion>(@"select id, sn, name from iap_promotion").ToList();
    }


    /// <summary>
    /// Keyed by grade. Duplicate grades throw.
    /// </summary>
    public Dictionary<int, LadderGrade> GetLadderGrades() {
        var query = _connection.Query<LadderGrade>(@"select grade,
        name,
        score,
        daily_chest_code as dailyChestCode,
        money_reward as moneyReward,
        donation_credit_daily_limit as donationCreditDailyLimit,
        membership_donation_credit_daily_limit as membershipDonationCreditDailyLimit
        from ladder_grade");
        return query.ToDictionary(val=>val.grade);
    }


    /// <summary>
    /// Returns the tutorial rows in table order. robotInfo is passed through as stored.
    /// </summary>
    public List<LadderToturial> GetLadderToturials() {
        var query = _connection.Query<LadderToturial>(@"select sn,
        site_id as siteId,
        robot_info as robotInfo
        from ladder_tutorial");
        return query.ToList();
    }


    /// <summary>
    /// Covers one grade, keyed by rarity, so each rarity may appear at most once per grade or
    /// ToDictionary throws.
    /// </summary>
    public Dictionary<int, LadderGradeMercenaryReward> GetLadderGradeMercenaryRewards(int grade) {
        var query = _connection.Query<LadderGradeMercenaryReward>(@"select grade, rarity, amount 
        from ladder_grade_mercenary_reward where grade=?", grade);
        return query.ToDictionary(val=>val.rarity);
    }


    /// <summary>
    /// Keyed by ranking, so each ranking maps to a single chest code.
    /// </summary>
    public Dictionary<int, LadderSeasonChest> GetLadderSeasonChests() {
        var query = _connection.Query<LadderSeasonChest>(@"select ranking, chest_code as chestCode from ladder_season_chest");
        return query.ToDictionary(val=>val.ranking);
    }


    /// <summary>
    /// Keyed by grade. Duplicate grades throw.
    /// </summary>
    public Dictionary<int, LadderSeasonGradeChest> GetLadderSeasonGradeChests() {
        var query = _connection.Query<LadderSeasonGradeChest>(@"select grade, chest_code as chestCode from ladder_season_grade_chest");
        return query.ToDictionary(val=>val.grade);
    }


    /// <summary>
    /// Keyed by score value, not by a row id. Two rows with the same score throw.
    /// </summary>
    public Dictionary<int, LadderWeeklyChest> GetLadderWeeklyChests() {
        var query = _connection.Query<LadderWeeklyChest>(@"select score, chest_code as chestCode from ladder_weekly_chest");
        return query.ToDictionary(val=>val.score);
    }


    /// <summary>
    /// Uses select * and keys on key, so the local table's column names must match LocalText's
    /// members, and each key must be unique.
    /// </summary>
    public Dictionary<string, LocalText> GetLocalTexts() {
        var query = _connection.Query<LocalText>(@"select * from local");

        return query.ToDictionary(val=>val.key);
    }


    /// <summary>
    /// Keyed by id. Duplicate ids within the mercenary table throw.
    /// </summary>
    public Dictionary<int, Mercenary> GetMercenaries() {
        var query = _connection.Query<Mercenary>(@"select id,
        name,
        class_name as className,
        rarity,
        tags,
        attack_type as attackType,
        damage_type as damageType,
        intro,
        motto,
        hidden,
        resource_code as resourceCode, 
        shapeshift,
        min_actor_level as minActorLevel from mercenary");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Same column list as GetMercenaries but read from mercenary_shapeshift. The two maps are
    /// separate, so the same id can appear in both.
    /// </summary>
    public Dictionary<int, Mercenary> GetMercenariesShapeshift() {
        var query = _connection.Query<Mercenary>(@"select id,
        name,
        class_name as className,
        rarity,
        tags,
        attack_type as attackType,
        damage_type as damageType,
        intro,
        motto,
        hidden,
        resource_code as resourceCode, 
        shapeshift,
        min_actor_level as minActorLevel from mercenary_shapeshift");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Overload that finds the attribute by numeric id. The string overload below finds it by code
    /// and returns the same columns.
    /// </summary>
    public MercenaryAttribute GetMercenaryAttribute(int id) {
        return _connection.QueryOne<MercenaryAttribute>(@"select id,
        code,
        name,
        description,
        resource_code as resourceCode,
        extra_bonus_hint as extraBonusHint
        from mercenary_attribute where id=?", id);
    }


    public MercenaryAttribute GetMercenaryAttribute(string code) {
        return _connection.QueryOne<MercenaryAttribute>(@"select id,
        code,
        name,
        description,
        resource_code as resourceCode,
        extra_bonus_hint as extraBonusHint
        from mercenary_attribute where code=?", code);
    }


    /// <summary>
    /// Both arguments are bound in order to the two placeholders, which filter on the aliases
    /// mercenaryId and level. This returns one level row, where GetMercenaryLevels returns all of
    /// them.
    /// </summary>
    public MercenaryLevel GetMercenaryLevel(int mercenaryId, int level) {
        return _connection.QueryOne<MercenaryLevel>(@"select 
        mercenary_id as mercenaryId,
        level,
        skills,
        hp,
        dmg,
        def_phy as defPhy,
        def_mag as defMag,
        speed,
        move,
        ap_init as apInit,
        crit,
        dodge,
        hit,
        pierce_def as pierceDef,
        special_upgrade as specialUpgrade
        from mercenary_level where mercenaryId=? and level=?", mercenaryId, level);
    }


    /// <summary>
    /// Returns every level row for one mercenary, in the order SQLite yields them.
    /// </summary>
    public List<MercenaryLevel> GetMercenaryLevels(int mercenaryId) {
        var query = _connection.Query<MercenaryLevel>(@"select 
        mercenary_id as mercenaryId,
        level,
        skills,
        hp,
        dmg,
        def_phy as defPhy,
        def_mag as defMag,
        speed,
        move,
        ap_init as apInit,
        crit,
        dodge,
        hit,
        pierce_def as pierceDef,
        special_upgrade as specialUpgrade
        from mercenary_level where mercenaryId=?", mercenaryId);
        return query.ToList();
    }


    /// <summary>
    /// Looks up one monster by id. It carries level and lootMoney, columns that GetMonsterTemplate
    /// does not select.
    /// </summary>
    public Monster GetMonster(int id) {
        return _connection.QueryOne<Monster>(@"select id,
        name,
        role_type as roleType,
        attack_type as attackType,
        damage_type as damageType,
        rarity,
        level,
        tags,
        skills,
        hp,
        dmg,
        def_phy as defPhy,
        def_mag as defMag,
        speed,
        move,
        ap_init as apInit,
        crit,
        dodge,
        hit,
        pierce_def as pierceDef,
        intro,
        loot_money as lootMoney,
        resource_code as resourceCode
        from monster where id=?", id);
    }


    /// <summary>
    /// Reads monster_template, whose columns match those of GetMonster except level, roleType and
    /// lootMoney.
    /// </summary>
    public MonsterTemplate GetMonsterTemplate(int id) {
        return _connection.QueryOne<MonsterTemplate>(@"select id,
        name,
        attack_type as attackType,
        damage_type as damageType,
        rarity,
        tags,
        skills,
        hp,
        dmg,
        def_phy as defPhy,
        def_mag as defMag,
        speed,
        move,
        ap_init as apInit,
        crit,
        dodge,
        hit,
        pierce_def as pierceDef, 
        intro, 
        resource_code as resourceCode from monster_template where id=?", id);
    }


    /// <summary>
    /// Keyed by id. Duplicate ids throw.
    /// </summary>
    public Dictionary<int, MonthlyCardAttribute> GetMonthlyCardAttributes() {
        var query = _connection.Query<MonthlyCardAttribute>(@"select id, name, description, tips, resource_code as resourceCode from monthly_card_attribute");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Builds a map from rarity to a map from level, so data[r][l] is the row for rarity r at level
    /// l. A repeated rarity and level pair overwrites the earlier row.
    /// </summary>
    public Dictionary<int, Dictionary<int, RarityLevel>> GetRarityLevels() {
        var data = new Dictionary<int, Dictionary<int, RarityLevel>>();
        var query = _connection.Query<RarityLevel>(@"select 
        rarity  ,
        level   ,
        consume ,
        cost    ,
        exp     ,
        guild_point_exchange_rate as guildPointExchangeRate          
        from rarity_level");
        Utils.Each(query, val=>{
            if ( !data.ContainsKey(val.rarity) ) {
                data[val.rarity] = new Dictionary<int, RarityLevel>();
            }
            data[val.rarity][val.level] = val;
        });
        return data;
    }


    /// <summary>
    /// Looks up one resource by its code, the value that many other tables here store as
    /// resourceCode.
    /// </summary>
    public Resource GetResource(string code) {
        return _connection.QueryOne<Resource>(@"select code,
        icon,
        tiny_icon as tinyIcon,
        portrait,
        image,
        animation,
        script,
        movieclip from resource where code=?", code);
    }


    /// <summary>
    /// Returns every chest row for one shop slot; grade tells the rows apart.
    /// </summary>
    public List<ShopChest> GetShopChests(int slot) {
        return _connection.Query<ShopChest>(@"select slot,
        grade,
        chest_code as chestCode,
        price from shop_chest where slot=?", slot).ToList();
    }


    /// <summary>
    /// index is bracketed as [index] because INDEX is an SQL keyword.
    /// </summary>
    public List<ShopMercenaryPrice> GetShopMercenaryPrices(int rarity) {
        var query = _connection.Query<ShopMercenaryPrice>(@"select rarity, [index], price from shop_mercenary_price where rarity=?", rarity);
        return query.ToList();
    }


    /// <summary>
    /// Keyed by slot. Duplicate slots throw.
    /// </summary>
    public Dictionary<int, ShopMoney> GetShopMonies() {
        var query = _connection.Query<ShopMoney>(@"select slot,
        name,
        description,
        resource_code as resourceCode,
        reward,
        price from shop_money");
        return query.ToDictionary(val=>val.slot);
    }


    /// <summary>
    /// The params column is aliased to parameters here, while GetChest selects params under its own
    /// name.
    /// </summary>
    public Skill GetSkill(int id) {
        return _connection.QueryOne<Skill>(@"select id,
        type,
        name,
        mark,
        ap_cost as apCost,
        description,
        effects,
        params as parameters,
        resource_code as resourceCode 
        from skill where id=?", id);
    }


    /// <summary>
    /// Looks up one tag by id, including its visible flag.
    /// </summary>
    public Tag GetTag(int id) {
        return _connection.QueryOne<Tag>("select id,name,description,resource_code as resourceCode,visible from tag where id=?", id);
    }


    /// <summary>
    /// Returns every tip whose condition column equals the argument. weight comes back as stored.
    /// </summary>
    public List<LoadingTip> GetTips(string condition) {
        return _connection.Query<LoadingTip>("select condition,sn,tip,weight from tip where condition=?", condition).ToList();
    }


    /// <summary>
    /// Same columns as GetTasks, but it looks up a single task by id.
    /// </summary>
    public Task GetTask(int id) {
        return _connection.QueryOne<Task>(@"select id,type,sn,name,icon,description,min_level as minLevel,path,award_code as awardCode,credit as credit,progress_template as progressTemplate, progress_requirement as progressRequirement, alternative_award_code as alternativeAwardCode from task where id=?", id);
    }


    /// <summary>
    /// Returns every task of one type. The column list matches GetTask, so both build the same Task
    /// shape.
    /// </summary>
    public List<Task> GetTasks(int type) {
        return _connection.Query<Task>(@"select id,
                        type,
                        sn,
                        name,
                        icon,
                        description,
                        min_level as minLevel,
                        path,
                        award_code as awardCode,
                        credit as credit,
                        progress_template as progressTemplate, 
                        progress_requirement as progressRequirement, 
                        alternative_award_code as alternativeAwardCode 
                        from task where type=?", type).ToList();
    }


    /// <summary>
    /// Loads every new_guide row with no filter. Click and mask settings come back under camelCase
    /// aliases.
    /// </summary>
    public List<NewGuide> GetNewGuideList() {
        return _connection.Query<NewGuide>(@"select id,server_id as serverId,update_server_id as updateServerId,check_dispatch_event as checkDispatchEvent,skip,click_type as clickType,click_ui_target as clickUITarget,click_map_x as clickMapX,click_map_y as clickMapY,dispatch_event_name as dispatchEventName,dispatch_event_data as dispatchEventData,show_mask_delay as showMaskDelay,mask_rotation as maskRotation from new_guide").ToList();
    }


    /// <summary>
    /// A subset of GetNewGuideList's columns, read from new_guide_weak.
    /// </summary>
    public List<NewGuideWeak> GetNewGuideWeakList() {
        return _connection.Query<NewGuideWeak>(@"select id,server_id as serverId,update_server_id as updateServerId,click_ui_target as clickUITarget,dispatch_event_name as dispatchEventName,dispatch_event_data as dispatchEventData,show_mask_delay as showMaskDelay,mask_rotation as maskRotation from new_guide_weak").ToList();
    }


    /// <summary>
    /// The filter uses the real column country_code, not the alias. GetCountries returns the same
    /// columns for every country.
    /// </summary>
    public Country GetCountry(string countryCode) {
        return _connection.QueryOne<Country>(@"select country_code as countryCode,sn,region,icon,name,belong_to as belongTo from country where country_code=?", countryCode);
    }


    /// <summary>
    /// Keyed by country code. Duplicate codes throw.
    /// </summary>
    public Dictionary<string,Country> GetCountries() {
        var query = _connection.Query<Country>(@"select country_code as countryCode,sn,region,icon,name,belong_to as belongTo from country");
        return query.ToDictionary(val => val.countryCode);
    }


    /// <summary>
    /// The Func below extracts the key in the same way as the inline lambdas elsewhere, so the map
    /// is keyed by talk id.
    /// </summary>
    public Dictionary<int, Talk> GetTalkDic() {
        var query = _connection.Query<Talk>(@"select id,is_left as isLeft,icon,text,next,background_alpha as backgroundAlpha from talk");
        System.Func<Talk,int> valueKey=(_talk)=> {
            return _talk.id;
        };
        return query.ToDictionary(valueKey);
    }


    /// <summary>
    /// Keyed by id. Each icon row holds only a resource code.
    /// </summary>
    public Dictionary<int, GuildIcon> GetGuildIcons() {
        var query = _connection.Query<GuildIcon>(@"select id, resource_code as resourceCode from guild_icon");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Keyed by role id. Each permission column comes back under a camelCase alias.
    /// </summary>
    public Dictionary<int, GuildRole> GetGuildRoles() {
        var query = _connection.Query<GuildRole>(@"select id, name,level,
        change_guild_settings as changeGuildSettings,
        dismiss_guild as dismissGuild,
        promote_level_limit as promoteLevelLimit,
        demote_level_limit as demoteLevelLimit,
        add_member as addMember,
        kick_member as kickMember,
        quit_member as quitMember,
        guild_mail as guildMail from guild_role");
        return query.ToDictionary(val=>val.id);
    }


    /// <summary>
    /// Keyed by id through a named Func. data and report come back as stored.
    /// </summary>
    public Dictionary<int, GuideCombat> GetGuideCombatDic() {
        var query = _connection.Query<GuideCombat>(@"select id,data,report from new_guide_combat");
        System.Func<GuideCombat,int> valueKey=(_guideCombat)=> {
            return _guideCombat.id;
        };
        return query.ToDictionary(valueKey);
    }

    /// <summary>
    /// Keyed by intro id.
    /// </summary>
    public Dictionary<int, Intro> GetIntroDic() {
        var query = _connection.Query<Intro>(@"select id,title,image,text,background_alpha as backgroundAlpha from intro");
        System.Func<Intro,int> valueKey=(_intro)=> {
            return _intro.id;
        };
        return query.ToDictionary(valueKey);
    }

    /// <summary>
    /// Keyed by sn, not by an id column.
    /// </summary>
    public Dictionary<int,EntrustTaskName> GetEntrustTaskNames() {
        var query = _connection.Query<EntrustTaskName>(@"select sn,name from entrust_task_name");
        System.Func<EntrustTaskName,int> valueKey=(_entrustTaskName)=> {
            return _entrustTaskName.sn;
        };
        return query.ToDictionary(valueKey);
    }


    /// <summary>
    /// Single-row form of GetEntrustTaskNames, filtering on sn.
    /// </summary>
    public EntrustTaskName GetEntrustTaskName(int sn) {
        return _connection.QueryOne<EntrustTaskName>(@"select sn,name from entrust_task_name where sn=?", sn);
    }

    /// <summary>
    /// Returns the rows as a list, so several rows can share a ladder grade and a rarity.
    /// </summary>
    public List<DonationConfig> GetDonationConfigs() {
        return _connection.Query<DonationConfig>(@"select ladder_grade as ladderGrade,rarity,request_amount
        as requestAmount,donation_limit as donationLimit,
        membership_request_amount as membershipRequestAmount,
        membership_donation_limit as membershipDonationLimit
        from donation_config").ToList();
    }


    /// <summary>
    /// Keyed only by chapterId, although each row also has a level. Two rows for the same chapter
    /// make ToDictionary throw.
    /// </summary>
    public Dictionary<int, Trial> GetTrialDic() {
        var query = _connection.Query<Trial>(@"select chapter_id as chapterId,level,monster_level as monsterLevel,rarity_limit as rarityLimit,site_amount as siteAmount,chest_code as chestCode from trial");
        System.Func<Trial,int> valueKey=(_trial)=> {
            return _trial.chapterId;
        };
        return query.ToDictionary(valueKey);
    }


    /// <summary>
    /// Keyed by rarity. Duplicate rarities throw.
    /// </summary>
    public Dictionary<int,DonationCardConfig> GetDonationCards() {
        var query = _connection.Query<DonationCardConfig>(@"select rarity,exp,money,credit_reward as creditReward from donation_card_config");
        System.Func<DonationCardConfig,int> valueKey=(_donationCardConfig)=> {
            return _donationCardConfig.rarity;
        };
        return query.ToDictionary(valueKey);
    }

    /// <summary>
    /// Keyed by level, not by chapterId, so each level may appear only once across the whole mine
    /// table.
    /// </summary>
    public Dictionary<int, Mine> GetMines() {
        var query = _connection.Query<Mine>(@"select 
            chapter_id as chapterId,
            name,
            level,
            actor_level_requirement as actorLevelRequirement,
            demote_limit as demoteLimit,  
            promote_limit as promoteLimit, 
            chest_code as chestCode,   
            resource_code as resourceCode,
            duration
            from mine");
        return query.ToDictionary(val=>val.level);
    }

    /// <summary>
    /// Returns every layer for one mine level. GetMineLayer below returns a single layer.
    /// </summary>
    public List<MineLayer> GetMineLayers(int level) {
        var query = _connection.Query<MineLayer>(@"select 
            level,  
            layer,
            production_per_minute as productionPerMinute
            from mine_layer where level=?", level);
        return query.ToList();
    }

    /// <summary>
    /// The two arguments fill the level and layer placeholders in that order.
    /// </summary>
    public MineLayer GetMineLayer(int level, int layer) {
        var result = _connection.QueryOne<MineLayer>(@"select 
            level,  
            layer,
            production_per_minute as productionPerMinute
            from mine_layer where level=? and layer=?", level, layer);
        return result;
    }

    /// <summary>
    /// Uses select *, so achievement column names must match the Achievement members directly.
    /// </summary>
    public List<Achievement> GetAchievements() {
        var query = _connection.Query<Achievement>("select * from achievement");

        return query.ToList();
    }

    /// <summary>
    /// Uses select * in the same way as GetAchievements.
    /// </summary>
    public List<Leaderboard> GetLeaderboards() {
        var query = _connection.Query<Leaderboard>("select * from leaderboard");

        return query.ToList();
    }

    /// <summary>
    /// Keyed by phrase code. Duplicate codes throw.
    /// </summary>
    public Dictionary<string, EmotionPhrase> GetEmotionPhrases() {
        var query = _connection.Query<EmotionPhrase>(@"select code, text from emotion_phrase");
        return query.ToDictionary(val=>val.code);
    }

    /// <summary>
    /// The key joins serialId and code with an underscore, so serial 3 and code "smile" give
    /// "3_smile".
    /// </summary>
    public Dictionary<string, EmotionAnimation> GetEmotionAnimations() {
        var query = _connection.Query<EmotionAnimation>(@"select serial_id as serialId, code, resource_code as resourceCode,sound from emotion_animation");
        Func<EmotionAnimation, string> keyFunc = delegate(EmotionAnimation emo) {
            // The separator keeps pairs such as (1, "2x") and (12, "x") apart: they become "1_2x"
            // and "12_x" instead of the same string.
            return emo.serialId + "_" + emo.code;
        };
        return query.ToDictionary(keyFunc);
    }

    /// <summary>
    /// Groups tips by category and keeps each group's rows in query order. Unlike ToDictionary,
    /// repeated categories are expected and simply extend the list.
    /// </summary>
    public Dictionary<string, List<DefeatedTip>> GetDefeatedTip() {
        IEnumerable<DefeatedTip> query = _connection.Query<DefeatedTip>(@"select category, sn, text, resource_code as resourceCode from combat_fail_tip");
        Dictionary<string, List<DefeatedTip>> set = new Dictionary<string, List<DefeatedTip>>();
        // The using block disposes the enumerator even if a row throws while the loop is running.
        using ( var e = query.GetEnumerator() ) {
            while ( e.MoveNext() ) {
                var val = e.Current;
                List<DefeatedTip> list;
                // A single TryGetValue both finds an existing list and detects a category's first
                // row, which then gets a new list.
                if ( !set.TryGetValue(val.category, out list) ) {
                    list = new List<DefeatedTip>();
                    set.Add(val.category, list);
                }
                list.Add(val);
            }
        }
        return set;
    }

    /// <summary>
    /// The URL column is aliased to lower-case url.
    /// </summary>
    public List<MediaLink> GetMediaLinks() {
        var query = _connection.Query<MediaLink>(@"select 
            sn,  
            code,
            name,
            language,
            URL as url,
            resource_code as resourceCode
            from media_link");
        return query.ToList();
    }

    /// <summary>
    /// Keyed by chestLevel. Duplicate levels throw.
    /// </summary>
    public Dictionary<int, GuildChest> GetGuildChests() {
        var query = _connection.Query<GuildChest>(@"select 
            chest_level as chestLevel,  
            chest_code as chestCode,
            requirement
            from guild_chest");
        return query.ToDictionary(val=>val.chestLevel);
    }

    /// <summary>
    /// Keyed by id. goodsCode comes back as stored.
    /// </summary>
    public Dictionary<int, Goods> GetGoods() {
        var query = _connection.Query<Goods>(@"select 
            id,  
            required_level as requiredLevel,
            goods_code as goodsCode
            from goods");
        return query.ToDictionary(val=>val.id);
    }

    /// <summary>
    /// Keyed by type. Duplicate types throw.
    /// </summary>
    public Dictionary<int, GoodsMoneyConfig> GetGoodsMoneyConfig() {
        var query = _connection.Query<GoodsMoneyConfig>(@"select 
            type,  
            name,
            resource_code as resourceCode
            from goods_money_config");
        return query.ToDictionary(val=>val.type);
    }


    public Dictionary<string, MercenaryVideo> GetMercenaryVideos() {
      
        var query = _connection.Query<MercenaryVideo>(@"select 
            mercenary_id as mercenaryId,  
            language,
            url
            from mercenary_video");
        // The key is mercenaryId and language concatenated with no separator, so 12 and "en" give
        // "12en". Callers must build their lookup key the same way.
        return query.ToDictionary(val=>val.mercenaryId+val.language);
    }

    /// <summary>
    /// Returns every grade and ranking reward row as a flat list.
    /// </summary>
    public List<LadderGroupReward> GetLadderGroupRewards() {
        var query = _connection.Query<LadderGroupReward>(@"select 
            ladder_grade as ladderGrade,  
            ranking,
            chest_code as chestCode
            from ladder_group_reward");
        return query.ToList();
    }

    /// <summary>
    /// Returns one row per country and region pairing with its weight, as a list.
    /// </summary>
    public List<RegionConfig> GetRegionConfigs() {
        var query = _connection.Query<RegionConfig>(@"select 
            country_code as countryCode,  
            weight,
            region_code as regionCode
            from region_config");
        return query.ToList();
    }

    /// <summary>
    /// Keyed by region code, which RegionConfig rows refer to as regionCode.
    /// </summary>
    public Dictionary<string, Region> GetRegions() {
        var query = _connection.Query<Region>(@"select 
            code,  
            sn,
            name
            from region");
        return query.ToDictionary(val=>val.code);
    }

    /// <summary>
    /// Keyed by membershipId, the value IapMembership rows carry, so each membership may have only
    /// one config row.
    /// </summary>
    public Dictionary<int, MembershipConfig> GetMembershipConfigs() {
        var query = _connection.Query<MembershipConfig>(@"select 
            membership_id as membershipId,
            daily_reward as dailyReward,
            weekly_reward as weeklyReward,
            weekday,
            endless_raid as endlessRaid,
            guild_donation as guildDonation,
            rumble_tower as rumbleTower,
            entrust_task_worker as entrustTaskWorker,
            segpvp_free_chance as segpvpFreeChance,
            pvp_event_free_chance as pvpEventFreeChance,
            donate_number_code as  donateNumberCode,
            includes,
            guild_boss_free_chance as guildBossFreeChance,
            gold_task as goldTask              
            from membership_config");
        return query.ToDictionary(val=>val.membershipId);
    }

    /// <summary>
    /// Returns every boss info row, with no key.
    /// </summary>
    public List<BossInfo> GetBossInfos() {
        var query = _connection.Query<BossInfo>(@"select 
            boss_frame_id as bossFrameId, 
            boss_title as bossTitle,
            boss_name as bossName,
            boss_info as bossInfo,
            resource_code as resourceCode,
            tips          
            from guild_boss_info");
        return query.ToList();
    }

    /// <summary>
    /// Returns every guild boss reward level row.
    /// </summary>
    public List<BossReward> GetBossRewards() {
        var query = _connection.Query<BossReward>(@"select 
            guild_boss_reward_level as guildBossRewardLevel, 
            level_up_requirement as levelUpRequirement,
            name,
            resource_code as resourceCode
            from guild_boss_reward");
        return query.ToList();
    }

    /// <summary>
    /// Rows carry a seasonId and a weight, and none are filtered here, so callers choose by season.
    /// </summary>
    public List<BossRewardMatrix> GetBossRewardMatrixs() {
        var query = _connection.Query<BossRewardMatrix>(@"select 
            guild_boss_reward_level as guildBossRewardLevel, 
            reward_type as rewardType,
            reward_code as rewardCode,
            season_id as seasonId,
            weight
            from guild_boss_reward_matrix");
        return query.ToList();
    }

    /// <summary>
    /// Returns every random card award row. Several rows can share a code.
    /// </summary>
    public List<RandomCardAward> GetRandomCardAwards() {
        var query = _connection.Query<RandomCardAward>(@"select 
            code, 
            rarity,
            amount,
            card_weight_group_code as cardWeightGroupCode
            from random_card_award");
        return query.ToList();
    }

    /// <summary>
    /// Returns every difficulty row in table order.
    /// </summary>
    public List<BossDifficulty> GetBossDifficultys() {
        var query = _connection.Query<BossDifficulty>(@"select 
            difficulty, 
            name,           
            resource_code as resourceCode
            from guild_boss_difficulty");
        return query.ToList();
    }

    /// <summary>
    /// Reads just id and skills from the monster table, the same source GetMonster uses, into the
    /// smaller BossSkills model.
    /// </summary>
    public BossSkills GetBossSkills(int id) {
        return _connection.QueryOne<BossSkills>(@"select id,
        skills        
        from monster where id=?", id);
    }


    /// <summary>
    /// Returns every mahjong card. monsterId comes back as stored.
    /// </summary>
    public List<MahjongCard> GetMahjongCards() {
        var query = _connection.Query<MahjongCard>(@"select 
            id, 
            type,
            name,
            rarity,
            star,
            hidden,
            poke_number as pokeNumber,
            monster_id as monsterId,
            resource_code as resourceCode
            from mahjong_card");
        return query.ToList();
    }

    /// <summary>
    /// Keyed by formula id. Its ingredients come from GetMahjongFormulaMatrices.
    /// </summary>
    public Dictionary<int, MahjongFormula> GetMahjongFormulas() {
        var query = _connection.Query<MahjongFormula>(@"select 
            id, 
            product_id as productId
            from mahjong_formula");
        return query.ToDictionary(val=>val.id);
    }

    /// <summary>
    /// Returns the rows as a list, because one formula id spans several rows told apart by sn.
    /// </summary>
    public List<MahjongFormulaMatrix> GetMahjongFormulaMatrices() {
        var query = _connection.Query<MahjongFormulaMatrix>(@"select 
            id,
            sn, 
            material_id as materialId
            from mahjong_formula_matrix");
        return query.ToList();
    }

    /// <summary>
    /// There is no WHERE clause, so this returns a single row of membership_accumulate_chest. If
    /// that table held several rows, SQL would fix no order among them.
    /// </summary>
    public MembershipAccumulateChest GetMembershipAccumulateChest() {
        return _connection.QueryOne<MembershipAccumulateChest>(@"select          
            accumulate_days as accumulateDays,          
            reward_code as rewardCode          
            from membership_accumulate_chest");
    }
}
