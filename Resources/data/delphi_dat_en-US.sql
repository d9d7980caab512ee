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
    (103, 1, 3, 2, 'Goblin Camp', 'Defeat the goblin chief in his camp.', 2, 0, 4, 10301, 3, 1, 0, 25, 12, 'SITE_103', 'PREV_SITE_COMPLETED', '', 0, 'task', 'bgm_battle_boss'),
    (104, 1, 4, 2, 'Chief''s Tent', 'The goblin chief waits in his tent.', 2, 0, 4, 10301, 3, 1, 0, 25, 12, 'SITE_103', 'PREV_SITE_COMPLETED', '', 0, '', 'bgm_battle_boss');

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
    (21001, 11, 1001, 1, 1),
    (21001, 12, 1001, 1, 3),
    (21002, 11, 1001, 1, 1),
    (21002, 12, 1001, 1, 2),
    (21002, 13, 1001, 1, 3),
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
    (1, 1, 1, 'First Steps', 'task_icon_1', 'Clear the stage Forest Edge.', 1, 'openSite', 'SITE_101', '', '{0}/1', 1, ''),
    (2, 1, 2, 'Into the Woods', 'task_icon_1', 'Clear the stage Goblin Camp.', 1, 'openSite', 'SITE_103', '', '{0}/1', 1, '');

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

-- f
-- Story chapters are of type 1 (StoryViewModel, CombatReportView read GetChapters(1) / GetActorChapter(1, …)).
UPDATE chapter SET type = 1 WHERE id = 1;
-- chapter type: 1 story, 2 training grounds, 4 endless war, 6 trial tower, 7 advanced training.
INSERT OR IGNORE INTO chapter (id, type, sn, name, required_level, resource_code, hint_type) VALUES
    (2, 1, 2, 'Goblin Hills', 3, 'chapter_2', 0),
    (21, 2, 1, 'First Drills', 1, 'training_1', 0),
    (31, 6, 1, 'Tower Floor 1', 6, 'trial_1', 0),
    (32, 6, 2, 'Tower Floor 2', 6, 'trial_2', 0),
    (41, 4, 1, 'Endless War: Normal', 7, 'endless_1', 0),
    (42, 4, 2, 'Endless War: Hard', 7, 'endless_2', 0);
INSERT OR IGNORE INTO site (id, chapter_id, sn, type, name, description, required_level, attacker_team_id, attacker_member_limit, defender_team_id, defender_member_limit, map_id, challenge_chance, round_limit, star_round_limit, reward, client_check, hidden_component, hint, unlock_function, sound_opening) VALUES
    (201, 2, 1, 1, 'Hill Road', 'Goblin scouts watch the road.', 3, 0, 3, 10201, 3, 1, 0, 20, 10, 'SITE_101', 'PREV_SITE_COMPLETED', '', 0, '', 'bgm_battle_1'),
    (202, 2, 2, 1, 'Rocky Pass', 'The pass is full of goblins.', 3, 0, 3, 10201, 3, 1, 0, 20, 10, 'SITE_102', 'PREV_SITE_COMPLETED', '', 0, '', 'bgm_battle_1'),
    (203, 2, 3, 2, 'Hill Fort', 'The goblin chief holds the fort.', 4, 0, 4, 10301, 3, 1, 0, 25, 12, 'SITE_103', 'PREV_SITE_COMPLETED', '', 0, '', 'bgm_battle_boss'),
    (2101, 21, 1, 1, 'Drill: Two Goblins', 'Beat two goblins with the heroes given.', 1, 21001, 3, 10101, 2, 1, 0, 20, 10, 'SITE_101', '', '', 0, '', 'bgm_battle_1'),
    (2102, 21, 2, 1, 'Drill: Three Goblins', 'Beat three goblins with the heroes given.', 1, 21002, 3, 10201, 3, 1, 0, 20, 10, 'SITE_102', 'PREV_SITE_COMPLETED', '', 0, '', 'bgm_battle_1'),
    (3101, 31, 1, 1, 'Floor 1, Room 1', 'The tower guards.', 6, 0, 3, 10101, 2, 1, 0, 20, 10, '', '', '', 0, '', 'bgm_battle_1'),
    (3102, 31, 2, 1, 'Floor 1, Room 2', 'The tower guards.', 6, 0, 3, 10201, 3, 1, 0, 20, 10, '', '', '', 0, '', 'bgm_battle_1'),
    (3201, 32, 1, 1, 'Floor 2, Room 1', 'The tower guards.', 6, 0, 3, 10201, 3, 1, 0, 20, 10, '', '', '', 0, '', 'bgm_battle_1'),
    (3202, 32, 2, 1, 'Floor 2, Room 2', 'The tower guards.', 6, 0, 3, 10301, 3, 1, 0, 20, 10, '', '', '', 0, '', 'bgm_battle_1'),
    (4101, 41, 1, 2, 'Endless Camp', 'Goblins without end.', 7, 0, 4, 10301, 3, 1, 0, 30, 30, '', '', '', 0, '', 'bgm_battle_boss'),
    (4201, 42, 1, 2, 'Endless Fort', 'Stronger goblins without end.', 7, 0, 4, 10301, 3, 1, 0, 30, 30, '', '', '', 0, '', 'bgm_battle_boss');
INSERT OR IGNORE INTO campaign_chest (chapter_id, sn, required_star, chest_code) VALUES
    (1, 3, 9, 'WOODEN_CHEST'),
    (2, 1, 3, 'WOODEN_CHEST'),
    (2, 2, 6, 'WOODEN_CHEST'),
    (2, 3, 9, 'WOODEN_CHEST');
INSERT OR IGNORE INTO trial (chapter_id, level, monster_level, rarity_limit, site_amount, chest_code) VALUES
    (31, 1, 1, 4, 2, 'WOODEN_CHEST'),
    (32, 2, 2, 4, 2, 'WOODEN_CHEST');
INSERT OR IGNORE INTO endless_chest (chapter_id, boss_slain, chest_code) VALUES
    (41, 1, 'WOODEN_CHEST'),
    (41, 3, 'WOODEN_CHEST'),
    (42, 1, 'WOODEN_CHEST');
INSERT OR IGNORE INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('chapter_2', 'chapter_2_icon', '', '', 'chapter_2_bg', '', '', ''),
    ('training_1', 'training_1_icon', '', '', 'training_1_bg', '', '', ''),
    ('trial_1', 'trial_1_icon', '', '', 'trial_1_bg', '', '', ''),
    ('trial_2', 'trial_2_icon', '', '', 'trial_2_bg', '', '', ''),
    ('endless_1', 'endless_1_icon', '', '', 'endless_1_bg', '', '', ''),
    ('endless_2', 'endless_2_icon', '', '', 'endless_2_bg', '', '', '');
INSERT OR IGNORE INTO entrust_task_name (sn, name) VALUES
    (1, 'Escort the merchants'),
    (2, 'Clear the old mine'),
    (3, 'Scout the goblin hills');
-- client_config.value holds text, as its readers take it: SiteDetailVO parses MULTI_RAID_TIMES from a string, the
-- others convert (ConfigValue.ValueTransform, Convert.To…). The NUMERIC column stored '10' as a number.
ALTER TABLE client_config RENAME TO client_config_numeric;
CREATE TABLE client_config (
    "key" TEXT PRIMARY KEY,
    value TEXT
);
INSERT INTO client_config ("key", value) SELECT "key", CAST(value AS TEXT) FROM client_config_numeric;
DROP TABLE client_config_numeric;
INSERT OR IGNORE INTO client_config ("key", value) VALUES
    ('TRIAL_DAILY_CHALLENGE_CHANCE', '3'),
    ('MULTI_RAID_TIMES', '10');

-- h
-- Daily tasks (type 4 = random daily): their credit fills the daily credit chest.
INSERT INTO task (id, type, sn, name, icon, description, min_level, path, award_code, credit, progress_template, progress_requirement, alternative_award_code) VALUES
    (101, 4, 101, 'Daily Battles', 'task_icon_1', 'Win 3 battles today.', 1, 'openSite', 'TASK_DAILY_101', '10', '{0}/3', 3, ''),
    (102, 4, 102, 'Daily Upgrade', 'task_icon_1', 'Upgrade a hero today.', 1, 'showTip;TASK_TIP_102', 'TASK_DAILY_102', '10', '{0}/1', 1, '');
INSERT INTO award (code, sn, target_type, target_id, target_code, amount) VALUES
    ('TASK_DAILY_101', 1, 4, 91, '', 30),
    ('TASK_DAILY_102', 1, 4, 91, '', 40);
INSERT INTO local ("key", text) VALUES
    ('TASK_TEXT_002', 'Claim'),
    ('TASK_TEXT_004', 'Finish daily tasks to fill the chest.'),
    ('TASK_TEXT_006', 'New task in {0}'),
    ('TASK_TEXT_007', 'Replace this task with another?'),
    ('BUTTON_011', 'OK'),
    ('SHOP_TEXT_12', 'Rewards'),
    ('GIFTCODE_VIEW_001', 'Gift Code'),
    ('GIFTCODE_VIEW_002', 'Enter your gift code'),
    ('GIFTCODE_VIEW_003', 'Please enter a gift code.'),
    ('GIFTCODE_VIEW_005', 'This gift code is not valid.'),
    ('GIFTCODE_VIEW_006', 'This gift code has already been used.'),
    ('CHANGE_NAME_001', 'Change Name'),
    ('CHANGE_NAME_002', 'Enter a new name'),
    ('CHANGE_NAME_003', 'A name has 4 to 14 letters.'),
    ('CHANGE_NAME_004', 'Free for the first time'),
    ('CHANGE_NAME_005', 'Change'),
    ('CHANGE_NAME_006', 'Change'),
    ('BIND_GUEST_TIP', 'You are playing as a guest. Bind your account to keep your progress safe?');

-- kl
-- Auto-chess: the mahjong cards (type 1 hero, 2 joker; 102/103 the black and red jokers AutoChessViewModel names), the
-- formulas (three Goblins make a Goblin of two stars, two Goblin Chiefs one of two stars) and their materials.
INSERT INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('mahjong_joker_black', 'mahjong_joker_black_icon', '', '', '', '', '', ''),
    ('mahjong_joker_red', 'mahjong_joker_red_icon', '', '', '', '', '', '');
INSERT INTO mahjong_card (id, type, name, rarity, star, hidden, poke_number, monster_id, resource_code) VALUES
    (201, 1, 'Goblin', 1, 1, 0, 'A', 1001, 'monster_1001'),
    (202, 1, 'Goblin', 1, 2, 0, '2', 1001, 'monster_1001'),
    (203, 1, 'Goblin Chief', 2, 1, 0, 'J', 1002, 'monster_1002'),
    (204, 1, 'Goblin Chief', 2, 2, 0, 'Q', 1002, 'monster_1002'),
    (102, 2, 'Black Joker', 0, 2, 0, '', 0, 'mahjong_joker_black'),
    (103, 2, 'Red Joker', 0, 3, 0, '', 0, 'mahjong_joker_red');
INSERT INTO mahjong_formula (id, product_id) VALUES
    (1, 202),
    (2, 204);
INSERT INTO mahjong_formula_matrix (id, sn, material_id) VALUES
    (1, 1, 201),
    (1, 2, 201),
    (1, 3, 201),
    (2, 1, 203),
    (2, 2, 203);
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('AUTOCHESS_02', 'Match'),
    ('AUTOCHESS_04', 'Matching'),
    ('AUTOCHESS_21', 'Round {0}'),
    ('AUTOCHESS_36', 'Auto Chess'),
    ('AUTOCHESS_39', 'Auto Chess is closed now.'),
    ('GUILD_EXPEDITION_006', 'Score: {0}'),
    ('ACTIVITY_VIEW_007', '{0} wins'),
    ('ACTIVITY_VIEW_018', 'Ended');

-- g
-- The membership's accumulated-days chest (90 days a member).
INSERT INTO membership_accumulate_chest (accumulate_days, reward_code) VALUES
    (90, 'MEMBERSHIP_90_DAYS');
-- The rest of the 30-day check-in calendar: the three awards of days 1-3 in turn.
INSERT INTO check_in (day, sn, award_code, rare) VALUES
    (4, 4, 'CHECK_IN_1', 0),
    (5, 5, 'CHECK_IN_2', 0),
    (6, 6, 'CHECK_IN_3', 1),
    (7, 7, 'CHECK_IN_1', 0),
    (8, 8, 'CHECK_IN_2', 0),
    (9, 9, 'CHECK_IN_3', 1),
    (10, 10, 'CHECK_IN_1', 0),
    (11, 11, 'CHECK_IN_2', 0),
    (12, 12, 'CHECK_IN_3', 1),
    (13, 13, 'CHECK_IN_1', 0),
    (14, 14, 'CHECK_IN_2', 0),
    (15, 15, 'CHECK_IN_3', 1),
    (16, 16, 'CHECK_IN_1', 0),
    (17, 17, 'CHECK_IN_2', 0),
    (18, 18, 'CHECK_IN_3', 1),
    (19, 19, 'CHECK_IN_1', 0),
    (20, 20, 'CHECK_IN_2', 0),
    (21, 21, 'CHECK_IN_3', 1),
    (22, 22, 'CHECK_IN_1', 0),
    (23, 23, 'CHECK_IN_2', 0),
    (24, 24, 'CHECK_IN_3', 1),
    (25, 25, 'CHECK_IN_1', 0),
    (26, 26, 'CHECK_IN_2', 0),
    (27, 27, 'CHECK_IN_3', 1),
    (28, 28, 'CHECK_IN_1', 0),
    (29, 29, 'CHECK_IN_2', 0),
    (30, 30, 'CHECK_IN_3', 1);
INSERT INTO local ("key", text) VALUES
    ('GOOGLE_PLAY_ERROR_1005', 'The purchase was cancelled.'),
    ('SHOP_PURCHASE_FAILED', 'The purchase failed.'),
    ('SHOP_PURCHASE_DISABLED', 'Purchases are not available now.'),
    ('SHOP_TEXT_20', 'A purchase of this item is in progress.'),
    ('UNKNOWN_ERROR', 'Unknown error.');
INSERT INTO local ("key", text) VALUES
    ('PLAYERINFO_001', 'ID'),
    ('PLAYERINFO_002', 'EXP'),
    ('PLAYERINFO_010', 'Server time'),
    ('PLAYERINFO_011', 'Server'),
    ('PLAYERINFO_024', 'Highest hero level: {0}');

-- e
-- The hero screens' texts and the refusals of the hero commands (OR IGNORE: a shared key such as BUTTON_001 may come
-- from another block too).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('HEADER_TEXT_001', 'Heroes'),
    ('HEROES_VIEW_003', 'MAX'),
    ('HEROES_VIEW_004', 'Collected'),
    ('HEROES_VIEW_005', 'Not collected'),
    ('HEROES_VIEW_006', 'Lv.'),
    ('HEROES_VIEW_007', 'Find this hero in chests.'),
    ('HEROES_VIEW_008', 'Unlocks at'),
    ('HEROES_VIEW_009', 'Level {0}'),
    ('HEROES_VIEW_010', 'Unlocks at player level {0}.'),
    ('HEROES_VIEW_FILTRATE_01', 'All'),
    ('HEROES_VIEW_FILTRATE_02', 'Warriors'),
    ('HEROES_VIEW_FILTRATE_03', 'Rangers'),
    ('HEROES_VIEW_FILTRATE_04', 'Casters'),
    ('HEROES_VIEW_FILTRATE_05', 'Not casters'),
    ('SITE_TEXT_22', 'Tap a hero to see and upgrade it.'),
    ('SITE_TEXT_23', 'Win these heroes from chests and the shop.'),
    ('SITE_TEXT_24', 'Coming soon'),
    ('HERO_DETAIL_VIEW_001', 'Skills'),
    ('HERO_DETAIL_VIEW_002', 'This hero is at its highest level.'),
    ('HERO_DETAIL_VIEW_003', 'Not available yet.'),
    ('HERO_DETAIL_VIEW_004', 'Common'),
    ('HERO_DETAIL_VIEW_005', 'Rare'),
    ('HERO_DETAIL_VIEW_006', 'Epic'),
    ('HERO_DETAIL_VIEW_007', 'Legendary'),
    ('HERO_DETAIL_VIEW_008', 'Melee'),
    ('HERO_DETAIL_VIEW_009', 'Ranged'),
    ('HERO_DETAIL_VIEW_010', 'Physical'),
    ('HERO_DETAIL_VIEW_011', 'Magic'),
    ('HERO_DETAIL_VIEW_012', 'Rarity'),
    ('HERO_DETAIL_VIEW_017', 'Lv.{0} {1}'),
    ('HERO_DETAIL_VIEW_018', 'Active'),
    ('HERO_DETAIL_VIEW_019', 'Passive'),
    ('HERO_DETAIL_VIEW_020', 'Costs {0} AP'),
    ('HERO_DETAIL_VIEW_021', 'Lv.{0} {1} (max)'),
    ('HERO_DETAIL_VIEW_022', 'Change form'),
    ('BUTTON_001', 'Upgrade'),
    ('HERO_NEXT_LEVEL_INFORMATION_001', 'Next level'),
    ('HERO_NEXT_LEVEL_INFORMATION_002', 'New skills'),
    ('HERO_NEXT_LEVEL_INFORMATION_003', 'Level $<1>'),
    ('HERO_NEXT_LEVEL_INFORMATION_004', 'Not enough cards or guild points to upgrade.'),
    ('HERO_NEXT_LEVEL_INFORMATION_006', 'Player exp'),
    ('HERO_NEXT_LEVEL_INFORMATION_007', 'Level {0}'),
    ('HERO_NEXT_LEVEL_INFORMATION_008', 'Guild points buy the cards a hero lacks.'),
    ('HERO_NEXT_LEVEL_INFORMATION_009', 'Cost'),
    ('HERO_NEXT_LEVEL_INFORMATION_010', 'Raise your player level to upgrade this hero further.'),
    ('HERO_NEXT_LEVEL_INFORMATION_011', 'Upgrades are closed in this test.'),
    ('HERO_NEXT_LEVEL_INFORMATION_012', 'Use {0} guild points for the missing cards?'),
    ('HERO_LEVEL_HANDBOOK_001', 'Level handbook'),
    ('HERO_LEVEL_HANDBOOK_002', 'Based on'),
    ('HERO_LEVEL_HANDBOOK_003', 'Health'),
    ('HERO_LEVEL_HANDBOOK_004', 'Damage'),
    ('HERO_LEVEL_HANDBOOK_005', 'Special'),
    ('HERO_LEVEL_HANDBOOK_006', 'Lv.{0}'),
    ('HERO_LEVEL_HANDBOOK_007', 'Health at each level.'),
    ('HERO_LEVEL_HANDBOOK_008', 'Damage at each level.'),
    ('MERCENARYDETAIL_TEXT_001', 'Skills'),
    ('MERCENARYDETAIL_TEXT_002', 'Attributes'),
    ('NEW_SUMMON_HERO', 'New hero!');
-- The heroes' resource script names the RoleObject class the hero screens create (HeroDetailView, ShareNewHeroView);
-- 'hero_10x' named none. The plain RoleObject is also what the combat uses when a script names none.
UPDATE resource SET script = 'RoleObject' WHERE code IN ('hero_101', 'hero_102', 'hero_103', 'hero_104', 'hero_105');
-- Each hero attribute's icon (the hero screens read the attribute's resource; '' named none).
INSERT INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('attr_hp', 'icon_attr_hp', 'tiny_attr_hp', '', '', '', '', ''),
    ('attr_dmg', 'icon_attr_dmg', 'tiny_attr_dmg', '', '', '', '', ''),
    ('attr_def_phy', 'icon_attr_def_phy', 'tiny_attr_def_phy', '', '', '', '', ''),
    ('attr_def_mag', 'icon_attr_def_mag', 'tiny_attr_def_mag', '', '', '', '', ''),
    ('attr_speed', 'icon_attr_speed', 'tiny_attr_speed', '', '', '', '', ''),
    ('attr_move', 'icon_attr_move', 'tiny_attr_move', '', '', '', '', ''),
    ('attr_ap_init', 'icon_attr_ap_init', 'tiny_attr_ap_init', '', '', '', '', ''),
    ('attr_crit', 'icon_attr_crit', 'tiny_attr_crit', '', '', '', '', ''),
    ('attr_dodge', 'icon_attr_dodge', 'tiny_attr_dodge', '', '', '', '', ''),
    ('attr_hit', 'icon_attr_hit', 'tiny_attr_hit', '', '', '', '', ''),
    ('attr_pierce_def', 'icon_attr_pierce_def', 'tiny_attr_pierce_def', '', '', '', '', '');
UPDATE mercenary_attribute SET resource_code = 'attr_' || lower(code) WHERE resource_code = '';
-- Selene's next level (the seed gives her at level 3, her rarity's first).
INSERT INTO mercenary_level (mercenary_id, level, skills, hp, dmg, def_phy, def_mag, speed, move, ap_init, crit, dodge, hit, pierce_def, special_upgrade) VALUES
    (104, 4, '4', 240, 80, 9, 19, 9, 2, 2, 8, 5, 100, 0, '');
INSERT INTO error_message (code, message) VALUES
    (2110, 'You do not have this hero.'),
    (2111, 'This hero cannot reach that level now.'),
    (2112, 'Not enough guild points.'),
    (2113, 'This hero has no cards to exchange.');

-- j
INSERT INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('mine_1', 'icon_mine_1', 'tiny_mine_1', '', 'image_mine_1', '', '', ''),
    ('mine_2', 'icon_mine_2', 'tiny_mine_2', '', 'image_mine_2', '', '', '');
INSERT INTO mine (chapter_id, name, level, actor_level_requirement, demote_limit, promote_limit, chest_code, resource_code, duration) VALUES
    (1, 'Copper Mine', 1, 10, 100, 1000, 'WOODEN_CHEST', 'mine_1', 86400000),
    (1, 'Silver Mine', 2, 15, 500, 3000, 'WOODEN_CHEST', 'mine_2', 86400000);
INSERT INTO mine_layer (level, layer, production_per_minute) VALUES
    (1, 1, 8), (1, 2, 6), (1, 3, 5), (2, 1, 12), (2, 2, 10), (2, 3, 8);
INSERT INTO local ("key", text) VALUES
    ('ARENA_TEXT_06', 'Challenges left: {0}'),
    ('ARENA_TEXT_52', 'No challenges left today.'),
    ('MINE_ARENA_001', 'Mine'),
    ('PVP_MENU_002', 'Ladder'),
    ('PVP_MENU_003', 'Duel'),
    ('TVWALL_09', 'Replay uploaded.');

-- i
INSERT OR IGNORE INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('guild_icon_1', 'icon_guild_1', 'icon_guild_1', '', '', '', '', ''),
    ('guild_icon_2', 'icon_guild_2', 'icon_guild_2', '', '', '', '', ''),
    ('guild_icon_3', 'icon_guild_3', 'icon_guild_3', '', '', '', '', '');
INSERT INTO guild_icon (id, resource_code) VALUES
    (1, 'guild_icon_1'),
    (2, 'guild_icon_2'),
    (3, 'guild_icon_3');
INSERT INTO guild_role (id, name, level, change_guild_settings, dismiss_guild, promote_level_limit, demote_level_limit, add_member, kick_member, quit_member, guild_mail) VALUES
    (1, 'Member', 1, 0, 0, 3, 0, 0, 0, 1, 0),
    (2, 'Elder', 2, 0, 0, 3, 3, 1, 0, 1, 0),
    (3, 'Co-leader', 3, 1, 0, 4, 4, 1, 1, 1, 1),
    (4, 'Leader', 4, 1, 1, 0, 0, 1, 1, 1, 1);
INSERT INTO guild_chest (chest_level, chest_code, requirement) VALUES
    (1, 'WOODEN_CHEST', 100),
    (2, 'WOODEN_CHEST', 300),
    (3, 'WOODEN_CHEST', 600);
INSERT INTO donation_card_config (rarity, exp, money, credit_reward) VALUES
    (1, 0, '91|5', 1),
    (2, 0, '91|50', 5),
    (3, 0, '91|500', 50),
    (4, 0, '91|5000', 500);
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('GUILD_CREATE', 'Create'),
    ('GUILD_MAIN_SEARCH', 'Search'),
    ('GUILD_SEARCH_NOT_FIND', 'No guild found.'),
    ('GUILD_MAIN_RECOMMEND', 'Recommended'),
    ('GUILD_MAIN_GUILDID', 'Guild ID'),
    ('GUILD_MAIN_MEMBER2', 'Members'),
    ('GUILD_MAIN_DONATION', 'Donations'),
    ('GUILD_MAIN_INFO', 'Info'),
    ('GUILD_MAIN_REQUEST_CARD', 'Request cards'),
    ('GUILD_NO_CARD_REQUEST', 'No card requests.'),
    ('GUILD_DONATION_DONATE', 'Donate'),
    ('GUILD_CREATE_GUILD', 'Create a guild'),
    ('CHAT_009', 'Guild'),
    ('CHAT_010', 'Send'),
    ('COMMON_FRIENDLY_BATTLE', 'Friendly battle');
INSERT INTO guild_boss_info (boss_frame_id, boss_title, boss_name, boss_info, resource_code, tips) VALUES
    (1, 'The Goblin King', 'Goblin King', 'The goblins crowned a king: the whole guild fights him in turn.', 'hero_105', '1');
INSERT INTO guild_boss_difficulty (difficulty, name, resource_code) VALUES
    (1, 'Normal', 'hero_105'),
    (2, 'Hard', 'hero_105'),
    (3, 'Nightmare', 'hero_105');
INSERT INTO guild_boss_reward (guild_boss_reward_level, level_up_requirement, name, resource_code) VALUES
    (0, 0, 'No chest yet', 'chest_wooden'),
    (1, 100, 'Wooden chest', 'chest_wooden'),
    (2, 500, 'Big wooden chest', 'chest_wooden');
-- j: the ladder screen reads the limit of every rarity (1-4); the row above names only 3 and 4.
INSERT OR REPLACE INTO client_config ("key", value) VALUES
    ('PVP_RARITY_LIMIT', '1|3;2|3;3|2;4|1');
-- f: the adventure screens' texts.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('HEADER_TEXT_002', 'Adventure'),
    ('HEADER_TEXT_010', 'Training Grounds'),
    ('SITE_TEXT_09', 'This stage is not open yet.'),
    ('SITE_TEXT_15', 'Chapter'),
    ('SITE_TEXT_17', 'The next chapter is not open yet.'),
    ('SITE_TEXT_18', 'Clear this chapter first.'),
    ('SITE_TEXT_19', 'First win prize'),
    ('SITE_TEXT_20', 'Stage'),
    ('SITE_TEXT_21', 'Won'),
    ('BUTTON_016', 'Challenge'),
    ('STORY_CHAPTER_CHEST_001', 'Earn {0} stars to open this chest.'),
    ('TRIAL_001', 'Trial Tower'),
    ('TRIAL_002', 'Challenges left: {0}');
-- The task views read a task's credit as a number (int.Parse): none is 0.
UPDATE task SET credit = '0' WHERE credit = '';

-- d
-- The board of an 8 x 6 site map has the cells HexMap makes (x 0-8, y 1-6; (0,3) and (7,1) are not on it): the
-- bases and the goblins stand on cells of the board.
UPDATE site_map SET attacker_base = '[{"x":0,"y":1},{"x":0,"y":2},{"x":1,"y":2},{"x":1,"y":3}]',
    defender_base = '[{"x":7,"y":2},{"x":7,"y":3},{"x":7,"y":4},{"x":6,"y":3}]' WHERE id = 1;
UPDATE combat_team_member SET y = y + 1 WHERE x = 7;
-- The rocks of the map are its blocked cells: shown from block (by their resource), kept off the board by the combat
-- script from data (a JSON list of cells).
UPDATE site_map SET block = '[{"x":4,"y":5,"resourceCode":"block_rock"},{"x":3,"y":1,"resourceCode":"block_rock"}]',
    data = '[{"x":4,"y":5},{"x":3,"y":1}]' WHERE id = 1;
-- The buffs of the combat script (its code names the buff's script) and the map's rock.
INSERT OR IGNORE INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('BuffStunned', 'buff_stunned', '', '', '', 'fx_buff_stunned', 'BuffStunned', ''),
    ('BuffDefending', 'buff_defending', '', '', '', 'fx_buff_defending', '', ''),
    ('block_rock', 'block_rock', '', '', '', 'block_rock', '', '');
-- The reasons the combat script gives when the rules refuse an operation.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('COMBAT_HINT_CANNOT_REACH', 'Cannot move there'),
    ('COMBAT_HINT_NOT_ENOUGH_AP', 'Not enough AP'),
    ('COMBAT_HINT_NO_TARGET', 'No enemy there'),
    ('COMBAT_HINT_OUT_OF_RANGE', 'Out of range'),
    ('COMBAT_HINT_CANNOT_WAIT', 'Cannot wait again'),
    ('COMBAT_HINT_UNKNOWN_OPERATION', 'Not allowed');

-- kl
-- The tutorial of a new player (guideIndex 0): a talk, then an intro, each ended by a tap on its screen (click_type 0:
-- the target found by path); the first step saves step 1, the intro step 2 (the guided battle follows, below).
INSERT INTO new_guide (id, server_id, update_server_id, check_dispatch_event, skip, click_type, click_ui_target, click_map_x, click_map_y, dispatch_event_name, dispatch_event_data, show_mask_delay, mask_rotation) VALUES
    (1, 0, 1, '', 0, 0, 'TalkPanel/images0', 0, 0, 'talk', 1, 0, 0),
    (2, 1, 2, '', 0, 0, 'IntroPanel/buttons0', 0, 0, 'intro', 1, 0, 0);
INSERT INTO talk (id, is_left, icon, text, next, background_alpha) VALUES
    (1, 1, 'hero_101', 'Welcome, commander! Goblins are raiding the forest.', 0, 0.6);
INSERT INTO intro (id, title, image, text, background_alpha) VALUES
    (1, 'GUIDE_INTRO_TITLE', 'intro_heroes', 'GUIDE_INTRO_TEXT', 0.6);
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('GUIDE_INTRO_TITLE', 'Your heroes'),
    ('GUIDE_INTRO_TEXT', 'Heroes fight for you. Level them up to win harder battles.');
-- d: the tips of the report of a lost story battle (two of the category are shown).
INSERT INTO combat_fail_tip (category, sn, text, resource_code) VALUES
    ('adventure', 1, 'Upgrade your heroes to make them stronger.', 'fail_tip_upgrade'),
    ('adventure', 2, 'Put your sturdiest hero in front.', 'fail_tip_formation'),
    ('adventure', 3, 'Save AP for the ult of your heroes.', 'fail_tip_ult');
-- i
-- The guild expedition's boss fights on sites of its own chapter (type 11: CombatManager reports them to
-- finishGuildExpeditionCombat); one site a difficulty, the Goblin King's camp team defending.
INSERT OR IGNORE INTO chapter (id, type, sn, name, required_level, resource_code, hint_type) VALUES
    (111, 11, 1, 'The Goblin King', 1, 'chapter_1', 0);
INSERT OR IGNORE INTO site (id, chapter_id, sn, type, name, description, required_level, attacker_team_id, attacker_member_limit, defender_team_id, defender_member_limit, map_id, challenge_chance, round_limit, star_round_limit, reward, client_check, hidden_component, hint, unlock_function, sound_opening) VALUES
    (1101, 111, 1, 2, 'Goblin King: Normal', 'The Goblin King and his guards.', 1, 0, 3, 10301, 3, 1, 0, 20, 10, '', '', '', 0, '', 'bgm_battle_boss'),
    (1102, 111, 2, 2, 'Goblin King: Hard', 'The Goblin King and his guards.', 1, 0, 3, 10301, 3, 1, 0, 20, 10, '', '', '', 0, '', 'bgm_battle_boss'),
    (1103, 111, 3, 2, 'Goblin King: Nightmare', 'The Goblin King and his guards.', 1, 0, 3, 10301, 3, 1, 0, 20, 10, '', '', '', 0, '', 'bgm_battle_boss');
-- kl2: the monsters' resource script names the RoleObject class the auto-chess screens create (AutoChessFightView,
-- AutoChessTotalReport); 'monster_100x' named no class. The plain RoleObject is the combat's own fallback too.
UPDATE resource SET script = 'RoleObject' WHERE code IN ('monster_1001', 'monster_1002');
-- h2
-- The language choice of the profile: the current language, and the confirmation that restarts the game in another.
INSERT INTO local ("key", text) VALUES
    ('CHOOSE_LANGUAGE_001', 'Language'),
    ('CHOOSE_LANGUAGE_002', 'Change the language? The game restarts in it.'),
    ('CHOOSE_LANGUAGE_003', 'OK'),
    ('CHOOSE_LANGUAGE_004', 'Cancel');
-- The main city's ad task (type 3 = daily, ids 3001-3020): a rewarded video watched earns its gold.
INSERT INTO task (id, type, sn, name, icon, description, min_level, path, award_code, credit, progress_template, progress_requirement, alternative_award_code) VALUES
    (3001, 3, 3001, 'Video Reward', 'task_icon_1', 'Watch a video.', 1, '', 'TASK_AD_3001', '0', '{0}/1', 1, '');
INSERT INTO award (code, sn, target_type, target_id, target_code, amount) VALUES
    ('TASK_AD_3001', 1, 4, 91, '', 20);

-- f2
-- The endless war's daily chest before any boss of the day is slain (the screen shows it on open).
-- The endless war's chest of each number of bosses slain (ten bosses a chapter; the screens read one for each).
INSERT OR IGNORE INTO endless_chest (chapter_id, boss_slain, chest_code) VALUES
    (41, 0, 'WOODEN_CHEST'), (41, 2, 'WOODEN_CHEST'), (41, 4, 'WOODEN_CHEST'), (41, 5, 'WOODEN_CHEST'),
    (41, 6, 'WOODEN_CHEST'), (41, 7, 'WOODEN_CHEST'), (41, 8, 'WOODEN_CHEST'), (41, 9, 'WOODEN_CHEST'),
    (41, 10, 'WOODEN_CHEST'), (42, 0, 'WOODEN_CHEST'), (42, 2, 'WOODEN_CHEST'), (42, 3, 'WOODEN_CHEST'),
    (42, 4, 'WOODEN_CHEST'), (42, 5, 'WOODEN_CHEST'), (42, 6, 'WOODEN_CHEST'), (42, 7, 'WOODEN_CHEST'),
    (42, 8, 'WOODEN_CHEST'), (42, 9, 'WOODEN_CHEST'), (42, 10, 'WOODEN_CHEST');
-- The seeded member's subscription (iap 601) is of the plain membership (level 1), which grants the endless raid; the
-- raid's end is told in an alert.
INSERT OR IGNORE INTO iap_membership (id, sn, name, duration, membership_id, vip_value) VALUES
    (601, 1, 'Membership', 30, 1, 0);
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('ENDLESSWAR_TEXT_17', 'Raid complete: the chapter''s chest waits.');
-- g2
-- The membership levels (1 low, 2 advanced, 3 super, each including the one below): a member's daily reward of
-- 200 diamonds, the weekly one on its weekday.
INSERT OR IGNORE INTO membership_config (membership_id, daily_reward, weekly_reward, weekday, endless_raid, guild_donation, rumble_tower, entrust_task_worker, segpvp_free_chance, pvp_event_free_chance, donate_number_code, includes, guild_boss_free_chance, gold_task) VALUES
    (1, '92|200', '91|5000', 1, 1, 0, 0, 1, 0, 0, 0, 0, 0, 0),
    (2, '92|200', '91|5000', 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 1),
    (3, '92|200', '91|5000', 1, 1, 1, 1, 1, 1, 1, 0, 2, 1, 1);
-- The member centre and the main city's member button.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('WELFARE_01', 'Member Centre'),
    ('WELFARE_04', 'Guild tickets'),
    ('WELFARE_05', 'Member rewards'),
    ('WELFARE_08', 'Daily member reward: {0} diamonds'),
    ('WELFARE_09', 'Weekly member chest'),
    ('WELFARE_11', 'Member rewards'),
    ('WELFARE_12', 'Become a member'),
    ('WELFARE_13', 'Upgrade membership'),
    ('WELFARE_14', 'Daily advanced member reward: {0} diamonds'),
    ('WELFARE_15', 'Weekly advanced member chest'),
    ('BUTTON_042', 'Collect all'),
    ('BUTTON_043', 'Exchange'),
    ('MINE_ARENA_012', 'Next in {0}');
-- g3
-- The shop's chests of slots 2 and 3: one whose cards may be replaced (type 2, params = the replacements) and one
-- whose card is chosen of two (type 3).
INSERT OR IGNORE INTO chest (code, type, name, params, money_min, money_max, bonus_min, bonus_max, total_mercenary_amount, special_mercenary, resource_code, bonus_chance, legendary_chance) VALUES
    ('REPLACE_CHEST', 2, 'Lightning Chest', 1, '91|20', '91|20', '92|0', '92|0', 4, 0, 'chest_wooden', 0, 0),
    ('ONE_OF_TWO_CHEST', 3, 'Twin Chest', 1, '91|0', '91|0', '92|0', '92|0', 3, 0, 'chest_wooden', 0, 0);
INSERT OR IGNORE INTO chest_config (chest_code, mercenary_rarity, amount_base) VALUES
    ('REPLACE_CHEST', 1, 4),
    ('ONE_OF_TWO_CHEST', 1, 3);
INSERT OR IGNORE INTO shop_chest (slot, grade, chest_code, price) VALUES
    (2, 0, 'REPLACE_CHEST', '92|30'),
    (3, 0, 'ONE_OF_TWO_CHEST', '92|30');
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('SHOP_TEXT_80', 'Tap a card to replace it'),
    ('SHOP_TEXT_81', 'Replacements left: {0}/{1}'),
    ('SHOP_TEXT_85', 'You got'),
    ('SHOP_TEXT_89', 'Choose one card');
-- kl3
-- The tutorial's guided battle (step 2): the guide starts the recorded battle and waits for the player's turn (click_type
-- 2: an event), the player taps the goblin (click_type 1: the map cell), the recorded attack wins and the guide waits
-- for the battle's end, which saves step 3; a last talk ends the guide.
INSERT INTO new_guide (id, server_id, update_server_id, check_dispatch_event, skip, click_type, click_ui_target, click_map_x, click_map_y, dispatch_event_name, dispatch_event_data, show_mask_delay, mask_rotation) VALUES
    (3, 2, 0, '', 0, 2, '', 0, 0, 'combat', 1, -1, 0),
    (4, 2, 0, '', 0, 1, '', 3, 3, '', 0, 0, 0),
    (5, 2, 3, '', 0, 2, '', 0, 0, '', 0, -1, 0),
    (6, 3, 0, '', 0, 0, 'TalkPanel/images0', 0, 0, 'talk', 2, 0, 0);
INSERT INTO talk (id, is_left, icon, text, next, background_alpha) VALUES
    (2, 1, 'hero_101', 'Well fought! More goblins wait on the road ahead.', 0, 0.6);
-- The recorded battle (GuideCombat.report, a CombatReportVO): the init data the combat script computes it from (the
-- hero of the player beside a weak goblin on the map of Forest Edge) and the player's one operation, an attack.
INSERT INTO new_guide_combat (id, data, report) VALUES
    (1, '', '{"userOperations":["{\"sn\":0,\"decision\":{\"action\":1,\"moveX\":2,\"moveY\":3,\"targetX\":3,\"targetY\":3,\"useUlt\":false,\"reserveId\":0}}"],"combatInitData":"{\"mode\":0,\"needTrap\":false,\"initTeamAttack\":{\"id\":1,\"displayName\":\"\",\"useAIDecider\":false,\"members\":[{\"id\":1000101,\"roleType\":4,\"prototypeId\":101,\"level\":1,\"rarity\":1,\"dmgType\":1,\"hp\":320,\"ap\":0,\"maxHp\":320,\"dmg\":40,\"defPhy\":20,\"defMag\":10,\"speed\":8,\"move\":2,\"apInit\":1,\"crit\":5,\"dodge\":5,\"hit\":100,\"pierceDef\":0,\"skills\":[{\"id\":1,\"script\":\"\",\"type\":1,\"apCost\":0,\"skillParams\":{\"rate\":100}},{\"id\":2,\"script\":\"\",\"type\":2,\"apCost\":2,\"skillParams\":{\"turns\":1}}],\"tags\":[{\"id\":1,\"script\":\"\"}],\"backToBack\":false,\"x\":2,\"y\":3}],\"reserveMembers\":null,\"maxMember\":0,\"formationArea\":[{\"x\":0,\"y\":1},{\"x\":0,\"y\":2},{\"x\":1,\"y\":2},{\"x\":1,\"y\":3}]},\"initTeamDefense\":{\"id\":10101,\"displayName\":\"Goblin Scout\",\"useAIDecider\":true,\"members\":[{\"id\":1,\"roleType\":1,\"prototypeId\":1001,\"level\":1,\"rarity\":1,\"dmgType\":1,\"hp\":30,\"ap\":0,\"maxHp\":30,\"dmg\":25,\"defPhy\":5,\"defMag\":5,\"speed\":5,\"move\":2,\"apInit\":1,\"crit\":5,\"dodge\":5,\"hit\":90,\"pierceDef\":0,\"skills\":[{\"id\":1,\"script\":\"\",\"type\":1,\"apCost\":0,\"skillParams\":{\"rate\":100}}],\"tags\":[{\"id\":1,\"script\":\"\"}],\"backToBack\":false,\"x\":3,\"y\":3}],\"reserveMembers\":null,\"maxMember\":0,\"formationArea\":[{\"x\":7,\"y\":2},{\"x\":7,\"y\":3},{\"x\":7,\"y\":4},{\"x\":6,\"y\":3}]},\"initMap\":{\"id\":1,\"siteId\":101,\"name\":\"Forest Clearing\",\"width\":8,\"height\":6,\"data\":\"[{\\\"x\\\":4,\\\"y\\\":5},{\\\"x\\\":3,\\\"y\\\":1}]\",\"trapData\":\"\"},\"randomNumberList\":[0.5],\"roundLimit\":1,\"paramsJSON\":\"\"}"}');
-- The auto-chess guide (server_id 10, GuideManager.CheckAutoChessGuide on the first entry of the mode): it waits for the
-- mode's main screen (its entry gives the guide's event), then a talk ended by a tap; its end saves the guide as passed.
INSERT INTO new_guide (id, server_id, update_server_id, check_dispatch_event, skip, click_type, click_ui_target, click_map_x, click_map_y, dispatch_event_name, dispatch_event_data, show_mask_delay, mask_rotation) VALUES
    (101, 10, 0, '', 0, 2, '', 0, 0, '', 0, -1, 0),
    (102, 10, 0, '', 0, 0, 'TalkPanel/images0', 0, 0, 'talk', 3, 0, 0);
INSERT INTO talk (id, is_left, icon, text, next, background_alpha) VALUES
    (3, 1, 'hero_101', 'Welcome to auto-chess! Combine three equal cards into a stronger one, then set them on the board.', 0, 0.6);

-- socket
-- The battlefield of the ladder's and the guild's friendly games: a site of a chapter of type 5 (player against player,
-- which CombatProcess plays as a real-time match), on the map of Forest Clearing, 9 rounds.
INSERT INTO chapter (id, type, sn, name, required_level, resource_code, hint_type) VALUES
    (5, 5, 1, 'Arena of Champions', 1, 'chapter_5', 0);
INSERT INTO site (id, chapter_id, sn, type, name, description, required_level, attacker_team_id, attacker_member_limit, defender_team_id, defender_member_limit, map_id, challenge_chance, round_limit, star_round_limit, reward, client_check, hidden_component, hint, unlock_function, sound_opening) VALUES
    (501, 5, 1, 5, 'Champions'' Ring', 'Two teams meet in the ring.', 1, 0, 3, 0, 3, 1, 0, 9, 9, '', '', '', 0, '', 'bgm_battle_1');

-- o
-- The memberships the store offers (the shop's monthly-card cell and the membership screen read three of each level:
-- 7, 30 and 360 days, in order of sn): the plain membership (level 1, 601 being the 30 days') and the premium one (level 2).
INSERT OR IGNORE INTO iap_membership (id, sn, name, duration, membership_id, vip_value) VALUES
    (602, 0, 'Membership', 7, 1, 0),
    (603, 3, 'Membership', 360, 1, 0),
    (611, 11, 'Premium Membership', 7, 2, 0),
    (612, 12, 'Premium Membership', 30, 2, 0),
    (613, 13, 'Premium Membership', 360, 2, 0);
-- The line under each membership offer (InitialBean.iapMemberships' misc).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('MEMBERSHIP_MISC_7', 'A week to try'),
    ('MEMBERSHIP_MISC_30', 'Most chosen'),
    ('MEMBERSHIP_MISC_360', 'Best value');
-- The membership's accumulated-days chest (membership_accumulate_chest's MEMBERSHIP_90_DAYS), which the member centre
-- shows to every member.
INSERT OR IGNORE INTO chest (code, type, name, params, money_min, money_max, bonus_min, bonus_max, total_mercenary_amount, special_mercenary, resource_code, bonus_chance, legendary_chance) VALUES
    ('MEMBERSHIP_90_DAYS', 1, 'Member Chest', 0, '91|200', '91|400', '92|10', '92|30', 6, 0, 'chest_wooden', 0.1, 0);
-- The tip of the daily upgrade task (its path showTip;TASK_TIP_102).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('TASK_TIP_102', 'Open a hero from the heroes screen and upgrade it.');
-- The shop's daily deals (goods 1-3 are the day's deals; 4-6 unlock at higher levels), the real-money chest pack
-- promotion (iap 701) and the lucky chest of the lucky chest promotion, which may hold a legendary hero.
INSERT OR IGNORE INTO goods (id, required_level, goods_code) VALUES
    (1, 1, 'DAILY_DEAL_1'),
    (2, 1, 'DAILY_DEAL_2'),
    (3, 1, 'DAILY_DEAL_3'),
    (4, 20, 'DAILY_DEAL_4'),
    (5, 25, 'DAILY_DEAL_5'),
    (6, 30, 'DAILY_DEAL_6');
INSERT OR IGNORE INTO iap_promotion (id, sn, name) VALUES
    (701, 1, 'Chest Pack');
INSERT OR IGNORE INTO chest (code, type, name, params, money_min, money_max, bonus_min, bonus_max, total_mercenary_amount, special_mercenary, resource_code, bonus_chance, legendary_chance) VALUES
    ('LUCKY_CHEST', 4, 'Lucky Chest', 0, '91|40', '91|40', '92|0', '92|0', 3, 0, 'chest_wooden', 0, 10);
