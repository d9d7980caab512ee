-- The game's config database (English): the schema of every table DBLoader queries and the rows the boot
-- and the main city need. Resources.Load("data/delphi_dat_en-US") builds the SQLite file from this text.

-- ---------------------------------------------------------------- currencies, resources, texts

CREATE TABLE currency (
    id INTEGER PRIMARY KEY,
    name TEXT,
    resource_code TEXT
);
INSERT INTO currency (id, name, resource_code) VALUES
    (91, 'Gold', 'currency_gold'),
    (92, 'Diamond', 'currency_diamond');

CREATE TABLE resource (
    code TEXT PRIMARY KEY,
    icon TEXT,
    tiny_icon TEXT,
    portrait TEXT,
    image TEXT,
    animation TEXT,
    script TEXT,
    movieclip TEXT
);
INSERT INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('currency_gold', 'icon_gold', 'tiny_gold', '', 'image_gold', '', '', ''),
    ('currency_diamond', 'icon_diamond', 'tiny_diamond', '', 'image_diamond', '', '', ''),
    ('attr_exp', 'icon_exp', 'tiny_exp', '', '', '', '', ''),
    ('attr_level', 'icon_level', 'tiny_level', '', '', '', '', ''),
    ('face_1', 'face_1', 'face_1_tiny', 'face_1_portrait', '', '', '', ''),
    ('face_2', 'face_2', 'face_2_tiny', 'face_2_portrait', '', '', '', ''),
    ('face_3', 'face_3', 'face_3_tiny', 'face_3_portrait', '', '', '', ''),
    ('title_1', 'title_1', 'title_1_tiny', '', 'title_1_image', '', '', ''),
    ('title_2', 'title_2', 'title_2_tiny', '', 'title_2_image', '', '', ''),
    ('hero_101', 'hero_101_icon', 'hero_101_tiny', 'hero_101_portrait', 'hero_101_card', 'hero_101_anim', 'hero_101', 'hero_101_mc'),
    ('hero_102', 'hero_102_icon', 'hero_102_tiny', 'hero_102_portrait', 'hero_102_card', 'hero_102_anim', 'hero_102', 'hero_102_mc'),
    ('hero_103', 'hero_103_icon', 'hero_103_tiny', 'hero_103_portrait', 'hero_103_card', 'hero_103_anim', 'hero_103', 'hero_103_mc'),
    ('hero_104', 'hero_104_icon', 'hero_104_tiny', 'hero_104_portrait', 'hero_104_card', 'hero_104_anim', 'hero_104', 'hero_104_mc'),
    ('hero_105', 'hero_105_icon', 'hero_105_tiny', 'hero_105_portrait', 'hero_105_card', 'hero_105_anim', 'hero_105', 'hero_105_mc'),
    ('monster_1001', 'monster_1001_icon', 'monster_1001_tiny', 'monster_1001_portrait', '', 'monster_1001_anim', 'monster_1001', ''),
    ('monster_1002', 'monster_1002_icon', 'monster_1002_tiny', 'monster_1002_portrait', '', 'monster_1002_anim', 'monster_1002', ''),
    ('skill_1', 'skill_slash', '', '', '', 'fx_slash', '', ''),
    ('skill_2', 'skill_shield_bash', '', '', '', 'fx_shield_bash', '', ''),
    ('skill_3', 'skill_quick_shot', '', '', '', 'fx_quick_shot', '', ''),
    ('skill_4', 'skill_fireball', '', '', '', 'fx_fireball', '', ''),
    ('skill_5', 'skill_cleave', '', '', '', 'fx_cleave', '', ''),
    ('skill_6', 'skill_dragon_breath', '', '', '', 'fx_dragon_breath', '', ''),
    ('tag_1', 'tag_warrior', '', '', '', '', '', ''),
    ('tag_2', 'tag_ranger', '', '', '', '', '', ''),
    ('tag_3', 'tag_caster', '', '', '', '', '', ''),
    ('chapter_1', 'chapter_1_icon', '', '', 'chapter_1_bg', '', '', ''),
    ('site_map_1', '', '', '', 'map_forest', '', '', ''),
    ('chest_wooden', 'chest_wooden_icon', 'chest_wooden_tiny', '', 'chest_wooden_image', 'chest_wooden_anim', '', ''),
    ('func_arena', 'icon_func_arena', '', '', '', '', '', ''),
    ('func_challenge', 'icon_func_challenge', '', '', '', '', '', ''),
    ('func_endless', 'icon_func_endless', '', '', '', '', '', ''),
    ('func_entrust', 'icon_func_entrust', '', '', '', '', '', ''),
    ('func_guild', 'icon_func_guild', '', '', '', '', '', ''),
    ('func_mine', 'icon_func_mine', '', '', '', '', '', ''),
    ('func_shop', 'icon_func_shop', '', '', '', '', '', ''),
    ('func_task', 'icon_func_task', '', '', '', '', '', ''),
    ('func_trial', 'icon_func_trial', '', '', '', '', '', '');

-- The screens' texts (base_local.csv beside this file holds the boot and login texts).
CREATE TABLE local (
    "key" TEXT PRIMARY KEY,
    text TEXT
);
INSERT INTO local ("key", text) VALUES
    ('MAIN_CITY_001', 'Shop'),
    ('MAIN_CITY_003', 'Events'),
    ('MAIN_CITY_006', 'Heroes'),
    ('MAIN_CITY_007', 'Guild'),
    ('MAIN_CITY_010', 'Ranking'),
    ('MAIN_CITY_013', 'PvP'),
    ('MAIN_CITY_015', 'Reach a higher level to unlock this feature.'),
    ('MAIN_CITY_016', 'Trial Tower'),
    ('MAIN_CITY_017', 'Advance'),
    ('MAIN_CITY_ADVENTURE_003', 'Adventure'),
    ('MAIN_CITY_UNLOCK', 'Locked'),
    ('PRIZE_001', 'Check-in'),
    ('TASK_TEXT_001', 'Tasks'),
    ('HEADER_TEXT_003', 'Training Grounds'),
    ('HEADER_TEXT_004', 'Arena'),
    ('HEADER_TEXT_006', 'Campaign'),
    ('MINE_ARENA_048', 'Mine'),
    ('MINE_ARENA_049', 'Upgrade'),
    ('MINE_ARENA_050', 'Downgrade'),
    ('MINE_ARENA_051', 'Stay'),
    ('MINE_ARENA_052', 'Settles in'),
    ('RANK_LIST_014', 'Group Ranking'),
    ('ACTIVITY_VIEW_015', 'Weekly Event'),
    ('BUTTON_003', 'Battle'),
    ('BUTTON_054', 'Trial Battle'),
    ('LADDER_TEXT_22', 'The ladder season has not started yet.'),
    ('LADDER_TEXT_23', 'The ladder is closed for the season break.'),
    ('LADDER_TEXT_30', 'You are already searching for an opponent.'),
    ('LADDER_TEXT_35', 'The ladder is not open yet.'),
    ('AD_001', 'Watch a short video to get a reward?'),
    ('AD_002', 'Watch'),
    ('SHOP_MONTH_CARD_05', 'Skip the ad with a Monthly Card'),
    ('GUILD_LOCATION_ANY', 'Any');

CREATE TABLE error_message (
    code INTEGER PRIMARY KEY,
    message TEXT
);
INSERT INTO error_message (code, message) VALUES
    (-1, 'Network error. Please check your connection and try again.'),
    (1, 'Server error. Please try again later.'),
    (1000, 'You are not logged in. Please log in again.'),
    (1008, 'Your session has expired. Please log in again.'),
    (1012, 'This account is already bound to another player.'),
    (2001, 'Not enough gold.'),
    (2002, 'Not enough diamonds.'),
    (9014, 'Your login is no longer valid. Please log in again.'),
    (9988, 'The server has been updated. Entering the game again.');

CREATE TABLE client_config (
    "key" TEXT PRIMARY KEY,
    value NUMERIC
);
INSERT INTO client_config ("key", value) VALUES
    ('MAX_ACTOR_LEVEL', 20),
    ('BUYING_FITNESS_COSTS', '92|20;92|40;92|80'),
    ('ARENA_TICKET_COSTS', '92|10;92|20;92|40'),
    ('ARENA_DAILY_FREE_CHALLENGE_CHANCE', 5),
    ('ARENA_CD_RESET_COST', '92|10'),
    ('ARENA_CD_TIME', 600000),
    ('CHANGE_ACTOR_NAME_COST', '92|100'),
    ('PVP_RARITY_LIMIT', '3|2;4|1'),
    ('LADDER_SEASON_CHALLENGE_REQUIRED', 5),
    ('LADDER_WEEKLY_CHALLENGE_REQUIRED', 3),
    ('LADDER_DAILY_KILLING_REQUIRED', 10),
    ('LADDER_WINNER_REWARD_LIMIT_PER_DAY', 20),
    ('CHANGE_GUILD_NAME_COST', '92|200'),
    ('CREATE_GUILD_COST', '91|10000'),
    ('MEMBERSHIP_EXTRA_ENTRUST_WORKER', 1),
    ('MEMBERSHIP_EXTRA_MINE_FREE_CHALLENGES', 1),
    ('MEMBERSHIP_EXTRA_DONATION_LIMIT', 10),
    ('GUILD_MIN_ACTOR_LEVEL', 8),
    ('DAILY_TASK_REPLACE_LIMIT', 3),
    ('GUILD_FIRST_DONATION_PENDDING', 3600000),
    ('GUILD_FIRST_REQUEST_PENDDING', 3600000),
    ('GUILD_SIZE', 30),
    ('RANKING_NOT_IN_TOP', 100),
    ('GUILD_MONTHLY_CARD_REWARD_POINTS', 10),
    ('SKIP_ADS_GET_GOLD', 50),
    ('WEEKLY_EVENT_OPEN_CONDITION', '10|3'),
    ('FRIENDLY_BATTLE_STANDARD_LEVEL', 9),
    ('PVP_SURRENDER_POINT', 10),
    ('ENDLESSWAR_FAST_RAID', 3),
    ('GUILD_TICKETS_LIMIT', 5),
    ('GUILD_BOSS_PVP_FREE_TICKET', '1'),
    ('GUILD_PUNISHMENT_TIME', 60);

CREATE TABLE client_check (
    code TEXT PRIMARY KEY,
    "check" TEXT,
    description TEXT
);
INSERT INTO client_check (code, "check", description) VALUES
    ('PREV_SITE_COMPLETED', 'prev_site_completed', 'Complete the previous stage first.'),
    ('ACTOR_LEVEL_3', 'check_actor_level;>=;3', 'Reach level 3.'),
    ('ACTOR_LEVEL_5', 'check_actor_level;>=;5', 'Reach level 5.');

CREATE TABLE game_function (
    code TEXT PRIMARY KEY,
    "check" TEXT,
    unlock_dialog_trigger TEXT,
    description TEXT,
    close_message TEXT,
    unlock_message TEXT,
    unlock_level INTEGER,
    resource_code TEXT
);
INSERT INTO game_function (code, "check", unlock_dialog_trigger, description, close_message, unlock_message, unlock_level, resource_code) VALUES
    ('shop', 'check_actor_level;>=;1', 'ACTOR_LEVEL_UP', 'Buy chests, heroes and gold.', 'The shop unlocks at level 1.', 'The shop is open!', 1, 'func_shop'),
    ('task', 'check_actor_level;>=;2', 'ACTOR_LEVEL_UP', 'Complete tasks for rewards.', 'Tasks unlock at level 2.', 'Tasks are unlocked!', 2, 'func_task'),
    ('arena', 'check_actor_level;>=;3', 'ACTOR_LEVEL_UP', 'Fight other players in the arena.', 'The arena unlocks at level 3.', 'The arena is unlocked!', 3, 'func_arena'),
    ('challenge', 'check_actor_level;>=;5', 'ACTOR_LEVEL_UP', 'Take on weekly challenges.', 'Challenges unlock at level 5.', 'Challenges are unlocked!', 5, 'func_challenge'),
    ('trial', 'check_actor_level;>=;6', 'ACTOR_LEVEL_UP', 'Climb the Trial Tower.', 'The Trial Tower unlocks at level 6.', 'The Trial Tower is unlocked!', 6, 'func_trial'),
    ('endless', 'check_actor_level;>=;7', 'ACTOR_LEVEL_UP', 'Fight wave after wave in the Endless War.', 'The Endless War unlocks at level 7.', 'The Endless War is unlocked!', 7, 'func_endless'),
    ('guild', 'check_actor_level;>=;8', 'ACTOR_LEVEL_UP', 'Join a guild and donate cards.', 'Guilds unlock at level 8.', 'Guilds are unlocked!', 8, 'func_guild'),
    ('entrust', 'check_actor_level;>=;9', 'ACTOR_LEVEL_UP', 'Send heroes on adventures.', 'Adventures unlock at level 9.', 'Adventures are unlocked!', 9, 'func_entrust'),
    ('mine', 'check_actor_level;>=;10', 'ACTOR_LEVEL_UP', 'Hold a mine and collect gold.', 'The mine unlocks at level 10.', 'The mine is unlocked!', 10, 'func_mine');

CREATE TABLE tip (
    condition TEXT,
    sn INTEGER,
    tip TEXT,
    weight INTEGER,
    PRIMARY KEY (condition, sn)
);
INSERT INTO tip (condition, sn, tip, weight) VALUES
    ('LOADING', 1, 'Upgrade your heroes to make them stronger.', 10),
    ('LOADING', 2, 'Check in every day for free rewards.', 10),
    ('LOADING', 3, 'Ranged heroes hit hardest from the back row.', 10);

-- ---------------------------------------------------------------- the player

CREATE TABLE actor_attribute (
    id INTEGER PRIMARY KEY,
    name TEXT,
    resource_code TEXT
);
INSERT INTO actor_attribute (id, name, resource_code) VALUES
    (1, 'Experience', 'attr_exp'),
    (2, 'Level', 'attr_level'),
    (6, 'Avatar', 'face_1'),
    (7, 'Title', 'title_1'),
    (8, 'Name', '');

CREATE TABLE actor_level (
    level INTEGER PRIMARY KEY,
    exp INTEGER,
    fitness INTEGER,
    level_fitness_bonus INTEGER,
    max_mercenary_level INTEGER,
    award_code TEXT
);
INSERT INTO actor_level (level, exp, fitness, level_fitness_bonus, max_mercenary_level, award_code) VALUES
    (1, 0, 60, 0, 3, ''),
    (2, 20, 62, 10, 3, 'ACTOR_LEVEL_2'),
    (3, 50, 64, 10, 4, 'ACTOR_LEVEL_3'),
    (4, 100, 66, 10, 4, 'ACTOR_LEVEL_4'),
    (5, 170, 68, 10, 5, 'ACTOR_LEVEL_5'),
    (6, 260, 70, 10, 5, 'ACTOR_LEVEL_6'),
    (7, 370, 72, 10, 6, 'ACTOR_LEVEL_7'),
    (8, 500, 74, 10, 6, 'ACTOR_LEVEL_8'),
    (9, 650, 76, 10, 7, 'ACTOR_LEVEL_9'),
    (10, 820, 78, 10, 7, 'ACTOR_LEVEL_10'),
    (11, 1010, 80, 10, 8, 'ACTOR_LEVEL_11'),
    (12, 1220, 82, 10, 8, 'ACTOR_LEVEL_12'),
    (13, 1450, 84, 10, 9, 'ACTOR_LEVEL_13'),
    (14, 1700, 86, 10, 9, 'ACTOR_LEVEL_14'),
    (15, 1970, 88, 10, 10, 'ACTOR_LEVEL_15'),
    (16, 2260, 90, 10, 10, 'ACTOR_LEVEL_16'),
    (17, 2570, 92, 10, 11, 'ACTOR_LEVEL_17'),
    (18, 2900, 94, 10, 11, 'ACTOR_LEVEL_18'),
    (19, 3250, 96, 10, 12, 'ACTOR_LEVEL_19'),
    (20, 3620, 98, 10, 12, 'ACTOR_LEVEL_20');

-- target_type 4 = currency (target_id a currency id), 1 = mercenary (target_id a mercenary id).
CREATE TABLE award (
    code TEXT,
    sn INTEGER,
    target_type INTEGER,
    target_id INTEGER,
    target_code TEXT,
    amount INTEGER,
    PRIMARY KEY (code, sn)
);
INSERT INTO award (code, sn, target_type, target_id, target_code, amount) VALUES
    ('ACTOR_LEVEL_2', 1, 4, 91, '', 100),
    ('ACTOR_LEVEL_2', 2, 4, 92, '', 10),
    ('ACTOR_LEVEL_3', 1, 4, 91, '', 150),
    ('ACTOR_LEVEL_3', 2, 4, 92, '', 10),
    ('ACTOR_LEVEL_4', 1, 4, 91, '', 200),
    ('ACTOR_LEVEL_5', 1, 4, 91, '', 250),
    ('ACTOR_LEVEL_5', 2, 4, 92, '', 20),
    ('ACTOR_LEVEL_6', 1, 4, 91, '', 300),
    ('ACTOR_LEVEL_7', 1, 4, 91, '', 350),
    ('ACTOR_LEVEL_8', 1, 4, 91, '', 400),
    ('ACTOR_LEVEL_9', 1, 4, 91, '', 450),
    ('ACTOR_LEVEL_10', 1, 4, 91, '', 500),
    ('ACTOR_LEVEL_10', 2, 4, 92, '', 50),
    ('ACTOR_LEVEL_11', 1, 4, 91, '', 550),
    ('ACTOR_LEVEL_12', 1, 4, 91, '', 600),
    ('ACTOR_LEVEL_13', 1, 4, 91, '', 650),
    ('ACTOR_LEVEL_14', 1, 4, 91, '', 700),
    ('ACTOR_LEVEL_15', 1, 4, 91, '', 750),
    ('ACTOR_LEVEL_16', 1, 4, 91, '', 800),
    ('ACTOR_LEVEL_17', 1, 4, 91, '', 850),
    ('ACTOR_LEVEL_18', 1, 4, 91, '', 900),
    ('ACTOR_LEVEL_19', 1, 4, 91, '', 950),
    ('ACTOR_LEVEL_20', 1, 4, 91, '', 1000),
    ('SITE_101', 1, 4, 91, '', 50),
    ('SITE_102', 1, 4, 91, '', 60),
    ('SITE_103', 1, 4, 91, '', 80),
    ('SITE_103', 2, 1, 102, '', 2),
    ('CHECK_IN_1', 1, 4, 91, '', 100),
    ('CHECK_IN_2', 1, 4, 92, '', 10),
    ('CHECK_IN_3', 1, 1, 101, '', 3);

CREATE TABLE face (
    id INTEGER PRIMARY KEY,
    name TEXT,
    type INTEGER,
    resource_code TEXT
);
INSERT INTO face (id, name, type, resource_code) VALUES
    (1, 'Squire', 1, 'face_1'),
    (2, 'Huntress', 1, 'face_2'),
    (3, 'Sage', 1, 'face_3');

CREATE TABLE title (
    id INTEGER PRIMARY KEY,
    sn INTEGER,
    name TEXT,
    description TEXT,
    resource_code TEXT,
    progress_template TEXT
);
INSERT INTO title (id, sn, name, description, resource_code, progress_template) VALUES
    (1, 1, 'Recruit', 'Every hero starts somewhere.', 'title_1', ''),
    (2, 2, 'Veteran', 'Win 10 battles.', 'title_2', '{0}/10');

CREATE TABLE country (
    country_code TEXT PRIMARY KEY,
    sn INTEGER,
    region TEXT,
    icon TEXT,
    name TEXT,
    belong_to TEXT
);
INSERT INTO country (country_code, sn, region, icon, name, belong_to) VALUES
    ('US', 1, 'NA', 'flag_us', 'United States', 'US'),
    ('CA', 2, 'NA', 'flag_ca', 'Canada', 'CA'),
    ('GB', 3, 'EU', 'flag_gb', 'United Kingdom', 'GB'),
    ('DE', 4, 'EU', 'flag_de', 'Germany', 'DE'),
    ('CN', 5, 'CN', 'flag_cn', 'China', 'CN');

CREATE TABLE region (
    code TEXT PRIMARY KEY,
    sn INTEGER,
    name TEXT
);
INSERT INTO region (code, sn, name) VALUES
    ('Global', 1, 'Global'),
    ('NA', 2, 'North America'),
    ('EU', 3, 'Europe'),
    ('CN', 4, 'China');

CREATE TABLE region_config (
    country_code TEXT,
    weight INTEGER,
    region_code TEXT
);
INSERT INTO region_config (country_code, weight, region_code) VALUES
    ('US', 1, 'NA'),
    ('CA', 1, 'NA'),
    ('GB', 1, 'EU'),
    ('DE', 1, 'EU'),
    ('CN', 1, 'CN');

-- ---------------------------------------------------------------- heroes (mercenaries)

CREATE TABLE tag (
    id INTEGER PRIMARY KEY,
    name TEXT,
    description TEXT,
    resource_code TEXT,
    visible INTEGER
);
INSERT INTO tag (id, name, description, resource_code, visible) VALUES
    (1, 'Warrior', 'Fights in the front line.', 'tag_1', 1),
    (2, 'Ranger', 'Attacks from a distance.', 'tag_2', 1),
    (3, 'Caster', 'Deals magic damage.', 'tag_3', 1);

-- params: JSON whose names fill the "$<name>" places of the description.
CREATE TABLE skill (
    id INTEGER PRIMARY KEY,
    type INTEGER,
    name TEXT,
    mark TEXT,
    ap_cost INTEGER,
    description TEXT,
    effects INTEGER,
    params TEXT,
    resource_code TEXT
);
INSERT INTO skill (id, type, name, mark, ap_cost, description, effects, params, resource_code) VALUES
    (1, 1, 'Slash', '', 0, 'Strikes an adjacent enemy for $<rate>% damage.', 1, '{"rate":100}', 'skill_1'),
    (2, 2, 'Shield Bash', '', 2, 'Stuns an adjacent enemy for $<turns> turn.', 1, '{"turns":1}', 'skill_2'),
    (3, 1, 'Quick Shot', '', 0, 'Shoots an enemy within $<range> hexes.', 1, '{"range":3}', 'skill_3'),
    (4, 2, 'Fireball', '', 3, 'Burns every enemy in a small area for $<rate>% damage.', 2, '{"rate":150}', 'skill_4'),
    (5, 1, 'Cleave', '', 0, 'Hits up to two adjacent enemies.', 1, '', 'skill_5'),
    (6, 2, 'Dragon Breath', '', 4, 'Breathes fire in a line for $<rate>% damage.', 2, '{"rate":200}', 'skill_6');

-- rarity: 1 common, 2 rare, 3 epic, 4 legendary; attack_type: 1 melee, 2 ranged; damage_type: 1 physical, 2 magic.
CREATE TABLE mercenary (
    id INTEGER PRIMARY KEY,
    name TEXT,
    class_name TEXT,
    rarity INTEGER,
    tags TEXT,
    attack_type INTEGER,
    damage_type INTEGER,
    intro TEXT,
    motto TEXT,
    hidden INTEGER,
    resource_code TEXT,
    shapeshift INTEGER,
    min_actor_level INTEGER
);
INSERT INTO mercenary (id, name, class_name, rarity, tags, attack_type, damage_type, intro, motto, hidden, resource_code, shapeshift, min_actor_level) VALUES
    (101, 'Aldric', 'Knight', 1, '1', 1, 1, 'A steadfast knight who guards the front line.', 'Hold the line!', 0, 'hero_101', 0, 1),
    (102, 'Lyra', 'Archer', 1, '2', 2, 1, 'A sharp-eyed archer from the forest villages.', 'One arrow, one foe.', 0, 'hero_102', 0, 1),
    (103, 'Borin', 'Berserker', 2, '1', 1, 1, 'A dwarf who cleaves through anything in his way.', 'More axe!', 0, 'hero_103', 0, 1),
    (104, 'Selene', 'Mage', 3, '3', 2, 2, 'A young mage with a talent for fire.', 'Burn bright.', 0, 'hero_104', 0, 3),
    (105, 'Ignis', 'Dragon Rider', 4, '1;3', 1, 2, 'A rider bonded to a red dragon.', 'The sky is mine.', 0, 'hero_105', 0, 5);

CREATE TABLE mercenary_shapeshift (
    id INTEGER PRIMARY KEY,
    name TEXT,
    class_name TEXT,
    rarity INTEGER,
    tags TEXT,
    attack_type INTEGER,
    damage_type INTEGER,
    intro TEXT,
    motto TEXT,
    hidden INTEGER,
    resource_code TEXT,
    shapeshift INTEGER,
    min_actor_level INTEGER
);

CREATE TABLE mercenary_level (
    mercenary_id INTEGER,
    level INTEGER,
    skills TEXT,
    hp INTEGER,
    dmg INTEGER,
    def_phy INTEGER,
    def_mag INTEGER,
    speed INTEGER,
    move INTEGER,
    ap_init INTEGER,
    crit INTEGER,
    dodge INTEGER,
    hit INTEGER,
    pierce_def INTEGER,
    special_upgrade TEXT,
    PRIMARY KEY (mercenary_id, level)
);
INSERT INTO mercenary_level (mercenary_id, level, skills, hp, dmg, def_phy, def_mag, speed, move, ap_init, crit, dodge, hit, pierce_def, special_upgrade) VALUES
    (101, 1, '1;2', 320, 40, 20, 10, 8, 2, 1, 5, 5, 95, 0, ''),
    (101, 2, '1;2', 352, 44, 22, 11, 8, 2, 1, 5, 5, 95, 0, ''),
    (101, 3, '1;2', 387, 48, 24, 12, 8, 2, 1, 5, 5, 95, 0, ''),
    (102, 1, '3', 200, 45, 8, 8, 12, 2, 1, 10, 10, 100, 0, ''),
    (102, 2, '3', 220, 50, 9, 9, 12, 2, 1, 10, 10, 100, 0, ''),
    (102, 3, '3', 242, 55, 10, 10, 12, 2, 1, 10, 10, 100, 0, ''),
    (103, 1, '1;5', 280, 55, 14, 8, 10, 2, 1, 12, 5, 95, 0, ''),
    (103, 2, '1;5', 308, 60, 15, 9, 10, 2, 1, 12, 5, 95, 0, ''),
    (103, 3, '1;5', 339, 66, 17, 10, 10, 2, 1, 12, 5, 95, 0, ''),
    (104, 1, '4', 180, 60, 6, 14, 9, 2, 2, 8, 5, 100, 0, ''),
    (104, 2, '4', 198, 66, 7, 15, 9, 2, 2, 8, 5, 100, 0, ''),
    (104, 3, '4', 218, 73, 8, 17, 9, 2, 2, 8, 5, 100, 0, ''),
    (105, 1, '5;6', 400, 70, 18, 18, 11, 3, 2, 10, 5, 100, 5, ''),
    (105, 2, '5;6', 440, 77, 20, 20, 11, 3, 2, 10, 5, 100, 5, ''),
    (105, 3, '5;6', 484, 85, 22, 22, 11, 3, 2, 10, 5, 100, 5, '');

CREATE TABLE mercenary_attribute (
    id INTEGER PRIMARY KEY,
    code TEXT,
    name TEXT,
    description TEXT,
    resource_code TEXT,
    extra_bonus_hint TEXT
);
INSERT INTO mercenary_attribute (id, code, name, description, resource_code, extra_bonus_hint) VALUES
    (21, 'HP', 'Health', 'Damage the hero can take before falling.', '', ''),
    (22, 'DMG', 'Damage', 'Damage of each attack.', '', ''),
    (23, 'DEF_PHY', 'Armor', 'Reduces physical damage taken.', '', ''),
    (24, 'DEF_MAG', 'Resistance', 'Reduces magic damage taken.', '', ''),
    (25, 'SPEED', 'Speed', 'Heroes with more speed act first.', '', ''),
    (26, 'MOVE', 'Movement', 'Hexes the hero can move each turn.', '', ''),
    (27, 'AP_INIT', 'Starting AP', 'Action points at the start of a battle.', '', ''),
    (28, 'CRIT', 'Critical', 'Chance to deal double damage.', '', ''),
    (29, 'DODGE', 'Dodge', 'Chance to avoid an attack.', '', ''),
    (30, 'HIT', 'Accuracy', 'Chance to hit.', '', ''),
    (31, 'PIERCE_DEF', 'Pierce', 'Ignores part of the target''s armor.', '', '');

-- Levels of each rarity: the first row is the level a new card starts below; consume = cards needed, cost = "currency|amount".
CREATE TABLE rarity_level (
    rarity INTEGER,
    level INTEGER,
    consume INTEGER,
    cost TEXT,
    exp INTEGER,
    guild_point_exchange_rate INTEGER,
    PRIMARY KEY (rarity, level)
);
INSERT INTO rarity_level (rarity, level, consume, cost, exp, guild_point_exchange_rate) VALUES
    (1, 1, 0, '91|0', 0, 1),
    (1, 2, 2, '91|5', 4, 1),
    (1, 3, 4, '91|20', 5, 1),
    (1, 4, 10, '91|50', 6, 1),
    (1, 5, 20, '91|150', 10, 1),
    (2, 2, 0, '91|0', 0, 5),
    (2, 3, 2, '91|50', 6, 5),
    (2, 4, 4, '91|150', 10, 5),
    (2, 5, 10, '91|400', 25, 5),
    (3, 3, 0, '91|0', 0, 50),
    (3, 4, 2, '91|400', 25, 50),
    (3, 5, 4, '91|1000', 50, 50),
    (4, 4, 0, '91|0', 0, 500),
    (4, 5, 2, '91|5000', 250, 500);

-- ---------------------------------------------------------------- campaign: one chapter with three stages

CREATE TABLE chapter (
    id INTEGER PRIMARY KEY,
    type INTEGER,
    sn INTEGER,
    name TEXT,
    required_level INTEGER,
    resource_code TEXT,
    hint_type INTEGER
);
INSERT INTO chapter (id, type, sn, name, required_level, resource_code, hint_type) VALUES
    (1, 0, 1, 'Whispering Woods', 1, 'chapter_1', 0);

CREATE TABLE site (
    id INTEGER PRIMARY KEY,
    chapter_id INTEGER,
    sn INTEGER,
    type INTEGER,
    name TEXT,
    description TEXT,
    required_level INTEGER,
    attacker_team_id INTEGER,
    attacker_member_limit INTEGER,
    defender_team_id INTEGER,
    defender_member_limit INTEGER,
    map_id INTEGER,
    challenge_chance INTEGER,
    round_limit INTEGER,
    star_round_limit INTEGER,
    reward TEXT,
    client_check TEXT,
    hidden_component TEXT,
    hint INTEGER,
    unlock_function TEXT,
    sound_opening TEXT
);
INSERT INTO site (id, chapter_id, sn, type, name, description, required_level, attacker_team_id, attacker_member_limit, defender_team_id, defender_member_limit, map_id, challenge_chance, round_limit, star_round_limit, reward, client_check, hidden_component, hint, unlock_function, sound_opening) VALUES
    (101, 1, 1, 1, 'Forest Edge', 'Goblins have been seen at the edge of the woods.', 1, 0, 3, 10101, 2, 1, 0, 20, 10, 'SITE_101', '', '', 0, '', 'bgm_battle_1'),
    (102, 1, 2, 1, 'Mossy Path', 'The goblins retreat along the old path.', 1, 0, 3, 10201, 3, 1, 0, 20, 10, 'SITE_102', 'PREV_SITE_COMPLETED', '', 0, '', 'bgm_battle_1'),
    (103, 1, 3, 2, 'Goblin Camp', 'Defeat the goblin chief in his camp.', 2, 0, 4, 10301, 3, 1, 0, 25, 12, 'SITE_103', 'PREV_SITE_COMPLETED', '', 0, 'task', 'bgm_battle_boss');

-- attacker_base / defender_base: JSON lists of hex cells {"x","y"}; block: JSON list of {"x","y","resourceCode"}.
CREATE TABLE site_map (
    id INTEGER PRIMARY KEY,
    name TEXT,
    width INTEGER,
    height INTEGER,
    data TEXT,
    trap_data TEXT,
    attacker_base TEXT,
    defender_base TEXT,
    block TEXT,
    resource_code TEXT
);
INSERT INTO site_map (id, name, width, height, data, trap_data, attacker_base, defender_base, block, resource_code) VALUES
    (1, 'Forest Clearing', 8, 6, '', '',
     '[{"x":0,"y":1},{"x":0,"y":2},{"x":0,"y":3},{"x":1,"y":2}]',
     '[{"x":7,"y":1},{"x":7,"y":2},{"x":7,"y":3},{"x":6,"y":2}]',
     '[{"x":3,"y":0,"resourceCode":""},{"x":4,"y":5,"resourceCode":""}]',
     'site_map_1');

-- role_type: 1 normal, 3 boss.
CREATE TABLE monster (
    id INTEGER PRIMARY KEY,
    name TEXT,
    role_type INTEGER,
    attack_type INTEGER,
    damage_type INTEGER,
    rarity INTEGER,
    level INTEGER,
    tags TEXT,
    skills TEXT,
    hp INTEGER,
    dmg INTEGER,
    def_phy INTEGER,
    def_mag INTEGER,
    speed INTEGER,
    move INTEGER,
    ap_init INTEGER,
    crit INTEGER,
    dodge INTEGER,
    hit INTEGER,
    pierce_def INTEGER,
    intro TEXT,
    loot_money TEXT,
    resource_code TEXT
);
INSERT INTO monster (id, name, role_type, attack_type, damage_type, rarity, level, tags, skills, hp, dmg, def_phy, def_mag, speed, move, ap_init, crit, dodge, hit, pierce_def, intro, loot_money, resource_code) VALUES
    (1001, 'Goblin', 1, 1, 1, 1, 1, '1', '1', 150, 25, 5, 5, 9, 2, 1, 5, 5, 90, 0, 'A small, sneaky goblin.', '91|10', 'monster_1001'),
    (1002, 'Goblin Chief', 3, 1, 1, 2, 2, '1', '1;5', 420, 40, 12, 8, 8, 2, 1, 8, 5, 95, 0, 'The loud leader of the goblins.', '91|40', 'monster_1002');

CREATE TABLE monster_template (
    id INTEGER PRIMARY KEY,
    name TEXT,
    attack_type INTEGER,
    damage_type INTEGER,
    rarity INTEGER,
    tags TEXT,
    skills TEXT,
    hp INTEGER,
    dmg INTEGER,
    def_phy INTEGER,
    def_mag INTEGER,
    speed INTEGER,
    move INTEGER,
    ap_init INTEGER,
    crit INTEGER,
    dodge INTEGER,
    hit INTEGER,
    pierce_def INTEGER,
    intro TEXT,
    resource_code TEXT
);

CREATE TABLE combat_team_member (
    team_id INTEGER,
    instance_id INTEGER,
    monster_id INTEGER,
    x INTEGER,
    y INTEGER
);
INSERT INTO combat_team_member (team_id, instance_id, monster_id, x, y) VALUES
    (10101, 1, 1001, 7, 1),
    (10101, 2, 1001, 7, 3),
    (10201, 1, 1001, 7, 1),
    (10201, 2, 1001, 7, 2),
    (10201, 3, 1001, 7, 3),
    (10301, 1, 1001, 7, 1),
    (10301, 2, 1002, 7, 2),
    (10301, 3, 1001, 7, 3);

CREATE TABLE campaign_chest (
    chapter_id INTEGER,
    sn INTEGER,
    required_star INTEGER,
    chest_code TEXT
);
INSERT INTO campaign_chest (chapter_id, sn, required_star, chest_code) VALUES
    (1, 1, 5, 'WOODEN_CHEST'),
    (1, 2, 9, 'WOODEN_CHEST');

CREATE TABLE guide (
    site_id INTEGER,
    sn INTEGER,
    type INTEGER,
    text TEXT,
    resource_code TEXT
);

-- ---------------------------------------------------------------- chests, shop, purchases

-- money_min / money_max / bonus_min / bonus_max: "currency|amount".
CREATE TABLE chest (
    code TEXT PRIMARY KEY,
    type INTEGER,
    name TEXT,
    params INTEGER,
    money_min TEXT,
    money_max TEXT,
    bonus_min TEXT,
    bonus_max TEXT,
    total_mercenary_amount INTEGER,
    special_mercenary INTEGER,
    resource_code TEXT,
    bonus_chance REAL,
    legendary_chance INTEGER
);
INSERT INTO chest (code, type, name, params, money_min, money_max, bonus_min, bonus_max, total_mercenary_amount, special_mercenary, resource_code, bonus_chance, legendary_chance) VALUES
    ('WOODEN_CHEST', 1, 'Wooden Chest', 0, '91|20', '91|40', '92|1', '92|3', 3, 0, 'chest_wooden', 0.1, 0);

CREATE TABLE chest_config (
    chest_code TEXT,
    mercenary_rarity INTEGER,
    amount_base INTEGER
);
INSERT INTO chest_config (chest_code, mercenary_rarity, amount_base) VALUES
    ('WOODEN_CHEST', 1, 3);

CREATE TABLE check_in (
    day INTEGER PRIMARY KEY,
    sn INTEGER,
    award_code TEXT,
    rare INTEGER
);
INSERT INTO check_in (day, sn, award_code, rare) VALUES
    (1, 1, 'CHECK_IN_1', 0),
    (2, 2, 'CHECK_IN_2', 0),
    (3, 3, 'CHECK_IN_3', 1);

CREATE TABLE endless_chest (
    chapter_id INTEGER,
    boss_slain INTEGER,
    chest_code TEXT
);

CREATE TABLE shop_chest (
    slot INTEGER,
    grade INTEGER,
    chest_code TEXT,
    price TEXT
);
INSERT INTO shop_chest (slot, grade, chest_code, price) VALUES
    (1, 0, 'WOODEN_CHEST', '92|50');

CREATE TABLE shop_mercenary_price (
    rarity INTEGER,
    "index" INTEGER,
    price TEXT
);
INSERT INTO shop_mercenary_price (rarity, "index", price) VALUES
    (1, 1, '91|20'),
    (2, 1, '91|200'),
    (3, 1, '91|2000');

CREATE TABLE shop_money (
    slot INTEGER PRIMARY KEY,
    name TEXT,
    description TEXT,
    resource_code TEXT,
    reward TEXT,
    price TEXT
);
INSERT INTO shop_money (slot, name, description, resource_code, reward, price) VALUES
    (1, 'Pouch of Gold', 'A small pouch of gold.', 'currency_gold', '91|1000', '92|60'),
    (2, 'Bag of Gold', 'A bag full of gold.', 'currency_gold', '91|10000', '92|500');

CREATE TABLE goods (
    id INTEGER PRIMARY KEY,
    required_level INTEGER,
    goods_code TEXT
);

CREATE TABLE goods_money_config (
    type INTEGER PRIMARY KEY,
    name TEXT,
    resource_code TEXT
);
INSERT INTO goods_money_config (type, name, resource_code) VALUES
    (91, 'Gold', 'currency_gold'),
    (92, 'Diamond', 'currency_diamond');

CREATE TABLE iap_money (
    id INTEGER PRIMARY KEY,
    sn INTEGER,
    name TEXT,
    resource_code TEXT,
    description TEXT,
    open_condition TEXT,
    open_check TEXT,
    reward TEXT,
    bonus TEXT,
    accept_coupon INTEGER,
    vip_value INTEGER
);
INSERT INTO iap_money (id, sn, name, resource_code, description, open_condition, open_check, reward, bonus, accept_coupon, vip_value) VALUES
    (1, 1, 'Handful of Diamonds', 'currency_diamond', '80 diamonds', '', '', '92|80', '', 1, 1),
    (2, 2, 'Pile of Diamonds', 'currency_diamond', '500 diamonds and 50 extra', '', '', '92|500', '92|50', 1, 5);

CREATE TABLE iap_monthly_card (
    id INTEGER PRIMARY KEY,
    sn INTEGER,
    name TEXT,
    resource_code TEXT,
    description TEXT,
    open_condition TEXT,
    open_check TEXT,
    reward_per_day TEXT,
    vip_value INTEGER,
    duration INTEGER
);
INSERT INTO iap_monthly_card (id, sn, name, resource_code, description, open_condition, open_check, reward_per_day, vip_value, duration) VALUES
    (10, 1, 'Monthly Card', 'currency_diamond', '30 diamonds every day for 30 days', '', '', '92|30', 5, 30);

CREATE TABLE iap_membership (
    id INTEGER PRIMARY KEY,
    sn INTEGER,
    name TEXT,
    duration INTEGER,
    membership_id INTEGER,
    vip_value INTEGER
);

CREATE TABLE iap_promotion (
    id INTEGER PRIMARY KEY,
    sn INTEGER,
    name TEXT
);

CREATE TABLE monthly_card_attribute (
    id INTEGER PRIMARY KEY,
    name TEXT,
    description TEXT,
    tips TEXT,
    resource_code TEXT
);

CREATE TABLE membership_config (
    membership_id INTEGER PRIMARY KEY,
    daily_reward TEXT,
    weekly_reward TEXT,
    weekday INTEGER,
    endless_raid INTEGER,
    guild_donation INTEGER,
    rumble_tower INTEGER,
    entrust_task_worker INTEGER,
    segpvp_free_chance INTEGER,
    pvp_event_free_chance INTEGER,
    donate_number_code INTEGER,
    includes INTEGER,
    guild_boss_free_chance INTEGER,
    gold_task INTEGER
);

CREATE TABLE membership_accumulate_chest (
    accumulate_days INTEGER,
    reward_code TEXT
);

CREATE TABLE random_card_award (
    code TEXT,
    rarity INTEGER,
    amount INTEGER,
    card_weight_group_code TEXT
);

-- ---------------------------------------------------------------- tasks, guides, talks

CREATE TABLE task (
    id INTEGER PRIMARY KEY,
    type INTEGER,
    sn INTEGER,
    name TEXT,
    icon TEXT,
    description TEXT,
    min_level INTEGER,
    path TEXT,
    award_code TEXT,
    credit TEXT,
    progress_template TEXT,
    progress_requirement INTEGER,
    alternative_award_code TEXT
);
INSERT INTO task (id, type, sn, name, icon, description, min_level, path, award_code, credit, progress_template, progress_requirement, alternative_award_code) VALUES
    (1, 1, 1, 'First Steps', 'task_icon_1', 'Clear the stage Forest Edge.', 1, 'story', 'SITE_101', '', '{0}/1', 1, ''),
    (2, 1, 2, 'Into the Woods', 'task_icon_1', 'Clear the stage Goblin Camp.', 1, 'story', 'SITE_103', '', '{0}/1', 1, '');

CREATE TABLE new_guide (
    id INTEGER PRIMARY KEY,
    server_id INTEGER,
    update_server_id INTEGER,
    check_dispatch_event TEXT,
    skip INTEGER,
    click_type INTEGER,
    click_ui_target TEXT,
    click_map_x INTEGER,
    click_map_y INTEGER,
    dispatch_event_name TEXT,
    dispatch_event_data INTEGER,
    show_mask_delay REAL,
    mask_rotation REAL
);

CREATE TABLE new_guide_weak (
    id INTEGER PRIMARY KEY,
    server_id INTEGER,
    update_server_id INTEGER,
    click_ui_target TEXT,
    dispatch_event_name TEXT,
    dispatch_event_data INTEGER,
    show_mask_delay REAL,
    mask_rotation REAL
);

CREATE TABLE new_guide_combat (
    id INTEGER PRIMARY KEY,
    data TEXT,
    report TEXT
);

CREATE TABLE talk (
    id INTEGER PRIMARY KEY,
    is_left INTEGER,
    icon TEXT,
    text TEXT,
    next INTEGER,
    background_alpha REAL
);

CREATE TABLE intro (
    id INTEGER PRIMARY KEY,
    title TEXT,
    image TEXT,
    text TEXT,
    background_alpha REAL
);

CREATE TABLE combat_fail_tip (
    category TEXT,
    sn INTEGER,
    text TEXT,
    resource_code TEXT
);

-- ---------------------------------------------------------------- social, audio, media

CREATE TABLE achievement (
    id INTEGER PRIMARY KEY,
    name TEXT,
    game_center_code TEXT,
    "trigger" TEXT,
    resource_code TEXT,
    type INTEGER,
    sn INTEGER,
    points INTEGER,
    descripton TEXT,
    "check" TEXT
);

CREATE TABLE leaderboard (
    id INTEGER PRIMARY KEY,
    name TEXT,
    game_center_code TEXT,
    "trigger" TEXT,
    evaluate TEXT
);

CREATE TABLE emotion_phrase (
    code TEXT PRIMARY KEY,
    text TEXT
);

CREATE TABLE emotion_animation (
    serial_id INTEGER,
    code TEXT,
    resource_code TEXT,
    sound TEXT
);

CREATE TABLE effect_audio (
    effect_config_name TEXT,
    sn INTEGER,
    audio_name TEXT,
    start_time REAL,
    cut_off INTEGER,
    loop INTEGER
);

CREATE TABLE role_audio (
    resource_code TEXT,
    anim_name TEXT,
    sn INTEGER,
    audio_name TEXT,
    start_time REAL,
    cut_off INTEGER,
    loop INTEGER
);

CREATE TABLE media_link (
    sn INTEGER,
    code TEXT,
    name TEXT,
    language TEXT,
    URL TEXT,
    resource_code TEXT
);

CREATE TABLE mercenary_video (
    mercenary_id INTEGER,
    language TEXT,
    url TEXT
);

-- ---------------------------------------------------------------- ladder, arena, trial, mine

CREATE TABLE ladder_grade (
    grade INTEGER PRIMARY KEY,
    name TEXT,
    score INTEGER,
    daily_chest_code TEXT,
    money_reward TEXT,
    donation_credit_daily_limit INTEGER,
    membership_donation_credit_daily_limit INTEGER
);
INSERT INTO ladder_grade (grade, name, score, daily_chest_code, money_reward, donation_credit_daily_limit, membership_donation_credit_daily_limit) VALUES
    (1, 'Bronze', 0, 'WOODEN_CHEST', '91|100', 50, 60),
    (2, 'Silver', 400, 'WOODEN_CHEST', '91|200', 60, 70),
    (3, 'Gold', 1000, 'WOODEN_CHEST', '91|300', 70, 80);

CREATE TABLE ladder_tutorial (
    sn INTEGER PRIMARY KEY,
    site_id INTEGER,
    robot_info TEXT
);

CREATE TABLE ladder_grade_mercenary_reward (
    grade INTEGER,
    rarity INTEGER,
    amount INTEGER
);

CREATE TABLE ladder_season_chest (
    ranking INTEGER PRIMARY KEY,
    chest_code TEXT
);

CREATE TABLE ladder_season_grade_chest (
    grade INTEGER PRIMARY KEY,
    chest_code TEXT
);

CREATE TABLE ladder_weekly_chest (
    score INTEGER PRIMARY KEY,
    chest_code TEXT
);

CREATE TABLE ladder_group_reward (
    ladder_grade INTEGER,
    ranking INTEGER,
    chest_code TEXT
);

CREATE TABLE trial (
    chapter_id INTEGER PRIMARY KEY,
    level INTEGER,
    monster_level INTEGER,
    rarity_limit INTEGER,
    site_amount INTEGER,
    chest_code TEXT
);

CREATE TABLE mine (
    chapter_id INTEGER,
    name TEXT,
    level INTEGER PRIMARY KEY,
    actor_level_requirement INTEGER,
    demote_limit INTEGER,
    promote_limit INTEGER,
    chest_code TEXT,
    resource_code TEXT,
    duration INTEGER
);

CREATE TABLE mine_layer (
    level INTEGER,
    layer INTEGER,
    production_per_minute INTEGER
);

CREATE TABLE entrust_task_name (
    sn INTEGER PRIMARY KEY,
    name TEXT
);

-- ---------------------------------------------------------------- guild

CREATE TABLE guild_icon (
    id INTEGER PRIMARY KEY,
    resource_code TEXT
);

CREATE TABLE guild_role (
    id INTEGER PRIMARY KEY,
    name TEXT,
    level INTEGER,
    change_guild_settings INTEGER,
    dismiss_guild INTEGER,
    promote_level_limit INTEGER,
    demote_level_limit INTEGER,
    add_member INTEGER,
    kick_member INTEGER,
    quit_member INTEGER,
    guild_mail INTEGER
);

CREATE TABLE guild_chest (
    chest_level INTEGER PRIMARY KEY,
    chest_code TEXT,
    requirement INTEGER
);

CREATE TABLE donation_config (
    ladder_grade INTEGER,
    rarity INTEGER,
    request_amount INTEGER,
    donation_limit INTEGER,
    membership_request_amount INTEGER,
    membership_donation_limit INTEGER
);

CREATE TABLE donation_card_config (
    rarity INTEGER PRIMARY KEY,
    exp INTEGER,
    money TEXT,
    credit_reward INTEGER
);

CREATE TABLE guild_boss_info (
    boss_frame_id INTEGER,
    boss_title TEXT,
    boss_name TEXT,
    boss_info TEXT,
    resource_code TEXT,
    tips TEXT
);

CREATE TABLE guild_boss_reward (
    guild_boss_reward_level INTEGER,
    level_up_requirement INTEGER,
    name TEXT,
    resource_code TEXT
);

CREATE TABLE guild_boss_reward_matrix (
    guild_boss_reward_level INTEGER,
    reward_type TEXT,
    reward_code TEXT,
    season_id INTEGER,
    weight INTEGER
);

CREATE TABLE guild_boss_difficulty (
    difficulty INTEGER PRIMARY KEY,
    name TEXT,
    resource_code TEXT
);

-- ---------------------------------------------------------------- auto-chess

CREATE TABLE mahjong_card (
    id INTEGER PRIMARY KEY,
    type INTEGER,
    name TEXT,
    rarity INTEGER,
    star INTEGER,
    hidden INTEGER,
    poke_number TEXT,
    monster_id INTEGER,
    resource_code TEXT
);

CREATE TABLE mahjong_formula (
    id INTEGER PRIMARY KEY,
    product_id INTEGER
);

CREATE TABLE mahjong_formula_matrix (
    id INTEGER,
    sn INTEGER,
    material_id INTEGER
);
