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
    ('LADDER_TEXT_30', 'Open the ladder rewards that are waiting before you look for an opponent.'),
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
    ('GUILD_BOSS_PVP_FREE_TICKET', '1;3'),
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
    ('common', 1, 'Upgrade your heroes to make them stronger.', 10),
    ('common', 2, 'Check in every day for free rewards.', 10),
    ('common', 3, 'Ranged heroes hit hardest from the back row.', 10);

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
    (2, 2, 'Veteran', 'Win 10 battles.', 'title_2', '$<1>/10');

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
    (1, 1, 1, 'First Steps', 'task_icon_1', 'Clear the stage Forest Edge.', 1, 'openSite', 'SITE_101', '', '$<1>/1', 1, ''),
    (2, 1, 2, 'Into the Woods', 'task_icon_1', 'Clear the stage Goblin Camp.', 1, 'openSite', 'SITE_103', '', '$<1>/1', 1, '');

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
-- The weak guides (GuideWeakManager), one step each: the screen that dispatches the guide's id has the pointer on
-- the control it leads to (found by path), and the tap saves the guide as done (update_server_id). After a story
-- battle: the check-in of a player who never checked in (2), the chapter's first star chest earned (4); after the first
-- check-in, the page's close (3); a won or lost arena, mine or ladder battle (5, 6) and the ladder trial's last step
-- (22), the report's end button back to the mode; the tower's current floor (12), the endless war's battle (13), the
-- ladder's battle (14), the first expedition (15), the guild search's create (16), the mine list (17), the first
-- advanced training site (18), the shop's chest tab (19).
INSERT INTO new_guide_weak (id, server_id, update_server_id, click_ui_target, dispatch_event_name, dispatch_event_data, show_mask_delay, mask_rotation) VALUES
    (2, 2, 1, 'MainCityPanel/objs0/buttons2', '', 0, 0, 0),
    (3, 3, 1, 'PrizeCheckInMainPagePanel/buttons0', '', 0, 0, 0),
    (4, 4, 1, 'StoryPanel/objs0', '', 0, 0, 0),
    (5, 5, 1, 'ArenaReportPanel/buttons2', '', 0, 0, 0),
    (6, 6, 1, 'ArenaReportPanel/buttons2', '', 0, 0, 0),
    (12, 12, 1, 'TowerPanel/objs1/objs2', '', 0, 0, 0),
    (13, 13, 1, 'EndlessWarMainPanel/buttons0', '', 0, 0, 0),
    (14, 14, 1, 'LadderActivatedPanel/buttons0', '', 0, 0, 0),
    (15, 15, 1, 'ExpeditionsPanel/scrollRects0/_content/objs0(Clone)', '', 0, 0, 0),
    (16, 16, 1, 'GuildSearchPanel/buttons0', '', 0, 0, 0),
    (17, 17, 1, 'MineArenaPanel/objs1/buttons2', '', 0, 0, 0),
    (18, 18, 1, 'TraningGroundsAdvanceCell0/objs1/objs0/objs1(Clone)', '', 0, 0, 0),
    (19, 19, 1, 'ShopTotalPanel/objs0/buttons5', '', 0, 0, 0),
    (22, 22, 1, 'ArenaReportPanel/buttons2', '', 0, 0, 0);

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
-- The emotions of a ladder battle (EmotionView: four animations of one series, six phrases shown as written).
INSERT INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('emotion_laugh', 'emotion_laugh_icon', '', '', '', 'emotion_laugh_anim', '', ''),
    ('emotion_cry', 'emotion_cry_icon', '', '', '', 'emotion_cry_anim', '', ''),
    ('emotion_angry', 'emotion_angry_icon', '', '', '', 'emotion_angry_anim', '', ''),
    ('emotion_thumbs_up', 'emotion_thumbs_up_icon', '', '', '', 'emotion_thumbs_up_anim', '', '');
INSERT INTO emotion_animation (serial_id, code, resource_code, sound) VALUES
    (1, 'laugh', 'emotion_laugh', 'emotion_laugh'),
    (1, 'cry', 'emotion_cry', 'emotion_cry'),
    (1, 'angry', 'emotion_angry', 'emotion_angry'),
    (1, 'thumbs_up', 'emotion_thumbs_up', 'emotion_thumbs_up');
INSERT INTO emotion_phrase (code, text) VALUES
    ('hello', 'Hello!'),
    ('good_luck', 'Good luck!'),
    ('well_played', 'Well played!'),
    ('thanks', 'Thanks!'),
    ('oops', 'Oops!'),
    ('good_game', 'Good game!');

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
    (101, 4, 101, 'Daily Battles', 'task_icon_1', 'Win 3 battles today.', 1, 'openSite', 'TASK_DAILY_101', '10', '$<1>/3', 3, ''),
    (102, 4, 102, 'Daily Upgrade', 'task_icon_1', 'Upgrade a hero today.', 1, 'showTip;TASK_TIP_102', 'TASK_DAILY_102', '10', '$<1>/1', 1, '');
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
    ('STORY_CHAPTER_CHEST_001', 'Earn $<1> stars to open this chest.'),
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
    (1, 0, 1, 'checkStart', 0, 0, 'TalkPanel/images0', 0, 0, 'talk', 1, 0, 0),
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
    (3001, 3, 3001, 'Video Reward', 'task_icon_1', 'Watch a video.', 1, '', 'TASK_AD_3001', '0', '$<1>/1', 1, '');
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
    (6, 3, 4, '', 0, 0, 'TalkPanel/images0', 0, 0, 'talk', 2, 0, 0);
INSERT INTO talk (id, is_left, icon, text, next, background_alpha) VALUES
    (2, 1, 'hero_101', 'Well fought! More goblins wait on the road ahead.', 0, 0.6);
-- The recorded battle (GuideCombat.report, a CombatReportVO): the init data the combat script computes it from (the
-- hero of the player beside a weak goblin on the map of Forest Edge) and the player's one operation, an attack.
INSERT INTO new_guide_combat (id, data, report) VALUES
    (1, '', '{"userOperations":["{\"sn\":0,\"decision\":{\"action\":1,\"moveX\":2,\"moveY\":3,\"targetX\":3,\"targetY\":3,\"useUlt\":false,\"reserveId\":0}}"],"combatInitData":"{\"mode\":0,\"needTrap\":false,\"initTeamAttack\":{\"id\":1,\"displayName\":\"\",\"useAIDecider\":false,\"members\":[{\"id\":1000101,\"roleType\":4,\"prototypeId\":101,\"level\":1,\"rarity\":1,\"dmgType\":1,\"hp\":320,\"ap\":0,\"maxHp\":320,\"dmg\":40,\"defPhy\":20,\"defMag\":10,\"speed\":8,\"move\":2,\"apInit\":1,\"crit\":5,\"dodge\":5,\"hit\":100,\"pierceDef\":0,\"skills\":[{\"id\":1,\"script\":\"\",\"type\":1,\"apCost\":0,\"skillParams\":{\"rate\":100}},{\"id\":2,\"script\":\"\",\"type\":2,\"apCost\":2,\"skillParams\":{\"turns\":1}}],\"tags\":[{\"id\":1,\"script\":\"\"}],\"backToBack\":false,\"x\":2,\"y\":3}],\"reserveMembers\":null,\"maxMember\":0,\"formationArea\":[{\"x\":0,\"y\":1},{\"x\":0,\"y\":2},{\"x\":1,\"y\":2},{\"x\":1,\"y\":3}]},\"initTeamDefense\":{\"id\":10101,\"displayName\":\"Goblin Scout\",\"useAIDecider\":true,\"members\":[{\"id\":1,\"roleType\":1,\"prototypeId\":1001,\"level\":1,\"rarity\":1,\"dmgType\":1,\"hp\":30,\"ap\":0,\"maxHp\":30,\"dmg\":25,\"defPhy\":5,\"defMag\":5,\"speed\":5,\"move\":2,\"apInit\":1,\"crit\":5,\"dodge\":5,\"hit\":90,\"pierceDef\":0,\"skills\":[{\"id\":1,\"script\":\"\",\"type\":1,\"apCost\":0,\"skillParams\":{\"rate\":100}}],\"tags\":[{\"id\":1,\"script\":\"\"}],\"backToBack\":false,\"x\":3,\"y\":3}],\"reserveMembers\":null,\"maxMember\":0,\"formationArea\":[{\"x\":7,\"y\":2},{\"x\":7,\"y\":3},{\"x\":7,\"y\":4},{\"x\":6,\"y\":3}]},\"initMap\":{\"id\":1,\"siteId\":101,\"name\":\"Forest Clearing\",\"width\":8,\"height\":6,\"data\":\"[{\\\"x\\\":4,\\\"y\\\":5},{\\\"x\\\":3,\\\"y\\\":1}]\",\"trapData\":\"\"},\"randomNumberList\":[0.5],\"roundLimit\":1,\"paramsJSON\":\"\"}"}');
-- The auto-chess guide (server_id 10, GuideManager.CheckAutoChessGuide on the first entry of the mode): it waits for the
-- mode's main screen (its entry gives the guide's event), then a talk ended by a tap; its end saves the guide as passed.
INSERT INTO new_guide (id, server_id, update_server_id, check_dispatch_event, skip, click_type, click_ui_target, click_map_x, click_map_y, dispatch_event_name, dispatch_event_data, show_mask_delay, mask_rotation) VALUES
    (101, 10, 0, '', 0, 2, '', 0, 0, 'chessGuide', 0, -1, 0),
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

-- t1
-- The texts of the keys A-L that src/ names in LOC_TEXT, written from each use: where the code fills values, the text
-- has one {0}, {1} ... for each, in the order the call gives them (LOC_TEXT fills them through string.Format).
-- The common buttons, words and screen headers.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('ALERT_BUTTON_OK', 'OK'),
    ('ARTICLE_VALUE_01', '<img src={0} scale=0.8/> x{1}'),
    ('BUTTON_004', 'Raid'),
    ('BUTTON_006', 'Save'),
    ('BUTTON_008', 'Buy'),
    ('BUTTON_012', 'World'),
    ('BUTTON_013', 'Guild'),
    ('BUTTON_014', 'Raid Again'),
    ('BUTTON_015', 'Claim'),
    ('BUTTON_018', 'Save'),
    ('BUTTON_019', 'Attack'),
    ('BUTTON_021', 'Cancel'),
    ('BUTTON_023', 'Continue'),
    ('BUTTON_024', 'Register'),
    ('BUTTON_025', 'Sign In'),
    ('BUTTON_028', 'Play as Guest'),
    ('BUTTON_029', 'Sign in with Google'),
    ('BUTTON_030', 'Settings'),
    ('BUTTON_032', 'Change Team'),
    ('BUTTON_033', 'Close'),
    ('BUTTON_034', 'Try for 3 Stars'),
    ('BUTTON_035', 'Help'),
    ('BUTTON_038', 'Sign in with Game Center'),
    ('BUTTON_039', 'Sign in with UNIC'),
    ('BUTTON_040', 'Sweep'),
    ('BUTTON_041', 'Renew'),
    ('BUTTON_044', 'Restore Purchases'),
    ('BUTTON_045', 'Tournaments'),
    ('BUTTON_046', 'Rankings'),
    ('BUTTON_047', 'Become a Member'),
    ('BUTTON_048', 'Become an Advanced Member'),
    ('BUTTON_051', 'Sign in with Xbox Live'),
    ('BUTTON_EXIT', 'Quit Game'),
    ('BUTTON_GOTO', 'Go'),
    ('COMMON_DETAIL', 'Details'),
    ('COMMON_JOIN', 'Join'),
    ('COMMON_LOSS', 'Loss'),
    ('COMMON_PROCESS_COMPLETE', 'Restore complete.'),
    ('COMMON_REPLAY', 'Replay'),
    ('COMMON_SHARE', 'Share'),
    ('COMMON_SUBSCRIPTION_MANAGE', 'Manage Subscription'),
    ('COMMON_VS', 'VS'),
    ('COMMON_WATCH', 'Watch'),
    ('COMMON_WIN', 'Win'),
    ('CRYSTAL_VALUE_02', '{0} diamonds'),
    ('CRYSTAL_VALUE_03', '{0} diamonds (not enough)'),
    ('DOWNLOAD_TEXT', 'Download'),
    ('EXP', 'EXP'),
    ('GOLD_VALUE_01', '{0} gold'),
    ('HEADER_TEXT_005', 'Endless War'),
    ('HEADER_TEXT_007', 'Shop'),
    ('HEADER_TEXT_008', 'Prizes'),
    ('HEADER_TEXT_009', 'Advanced Training'),
    ('HEADER_TEXT_011', 'Ladder'),
    ('INFO_SKIP', 'Skip');
-- The arena, its chests and history, and the tournaments (the rank changes and amounts show the icon the code names).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('ACTIVITY_VIEW_025', 'Tournament'),
    ('ACTIVITY_VIEW_027', 'Wrong password.'),
    ('ACTIVITY_VIEW_028', '{0} players joined'),
    ('ACTIVITY_VIEW_029', 'Password'),
    ('ACTIVITY_VIEW_030', 'Enter the tournament''s password.'),
    ('ACTIVITY_VIEW_031', 'Join Tournament'),
    ('ACTIVITY_VIEW_032', 'Join this tournament?'),
    ('ACTIVITY_VIEW_033', 'Tournament Report'),
    ('ACTIVITY_VIEW_035', 'There is no tournament right now.'),
    ('ACTIVITY_VIEW_036', 'Event Password'),
    ('ACTIVITY_VIEW_037', 'Enter the password'),
    ('ACTIVITY_VIEW_038', 'This event needs a password to enter.'),
    ('ARENA_BTN_01', 'Refresh'),
    ('ARENA_BTN_02', 'Got it'),
    ('ARENA_BTN_03', 'Change'),
    ('ARENA_TEXT_01', 'My Rank'),
    ('ARENA_TEXT_02', 'Challenges: {0}'),
    ('ARENA_TEXT_04', 'Cooldown'),
    ('ARENA_TEXT_05', 'Defense Team'),
    ('ARENA_TEXT_07', 'Next chest in'),
    ('ARENA_TEXT_16', 'Time left:'),
    ('ARENA_TEXT_17', 'Exclusive'),
    ('ARENA_TEXT_18', 'A special reward for the top ranks.'),
    ('ARENA_TEXT_19', 'Congratulations!'),
    ('ARENA_TEXT_20', 'You are ranked first!'),
    ('ARENA_TEXT_21', 'No one is left to challenge. Defend your place!'),
    ('ARENA_TEXT_22', 'Buy {0} Challenge'),
    ('ARENA_TEXT_24', 'New Best Rank!'),
    ('ARENA_TEXT_25', 'You beat your best rank of {0}! Your reward:'),
    ('ARENA_TEXT_26', 'Rank'),
    ('ARENA_TEXT_29', '<img src={0} scale=0.8/> {1}'),
    ('ARENA_TEXT_30', 'History'),
    ('ARENA_TEXT_32', 'Enter text here'),
    ('ARENA_TEXT_34', 'Confirm'),
    ('ARENA_TEXT_43', 'Chests to open:'),
    ('ARENA_TEXT_44', 'No guild'),
    ('ARENA_TEXT_46', '{0}+'),
    ('ARENA_TEXT_48', 'Chests to open:'),
    ('ARENA_TEXT_49', 'The chest is ready to open!'),
    ('ARENA_TEXT_50', 'Claim your chest before you fight.'),
    ('ARENA_TEXT_51', 'Your team is resting. Wait for the cooldown to end.'),
    ('ARENA_TEXT_54', 'Battle History');
-- Auto-chess: the main screen, the recipes, leaving a match and the final report.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('AUTOCHESS_01', 'Training'),
    ('AUTOCHESS_03', 'Shop'),
    ('AUTOCHESS_05', 'Combine'),
    ('AUTOCHESS_06', 'Combine three equal cards into a stronger one.'),
    ('AUTOCHESS_07', 'Recipes'),
    ('AUTOCHESS_08', 'These cards combine into stronger ones.'),
    ('AUTOCHESS_10', 'Victory!'),
    ('AUTOCHESS_11', 'Match Over'),
    ('AUTOCHESS_12', 'Rank {0} of {1}'),
    ('AUTOCHESS_13', 'Next'),
    ('AUTOCHESS_17', 'Leave the match?'),
    ('AUTOCHESS_18', 'Leave the match?'),
    ('AUTOCHESS_19', 'If you leave now, the match goes on without you.'),
    ('AUTOCHESS_27', 'Card Details'),
    ('AUTOCHESS_33', 'This card cannot be chosen.'),
    ('AUTOCHESS_40', 'Wins'),
    ('AUTOCHESS_41', '{0}W / {1}L');
-- Battle: the hotkey and button tips, the turn timers, the prediction, the settings and the reports.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('COMBAT_AUTO', 'Auto'),
    ('COMBAT_FIGHT', 'Fight'),
    ('COMBAT_HOTKEY_000', 'Wait'),
    ('COMBAT_HOTKEY_001', 'Defend'),
    ('COMBAT_HOTKEY_002', 'Settings'),
    ('COMBAT_HOTKEY_003', 'Auto'),
    ('COMBAT_HOTKEY_004', 'Ultimate'),
    ('COMBAT_HOTKEY_005', 'Speed'),
    ('COMBAT_PREDICT_001', 'Dodge'),
    ('COMBAT_PREDICT_002', 'Crit'),
    ('COMBAT_PREDICT_003', '{0}%'),
    ('COMBAT_REPORT_001', 'Defeat'),
    ('COMBAT_REPORT_002', 'Victory'),
    ('COMBAT_REPORT_003', '{0} Wins!'),
    ('COMBAT_REPORT_005', 'Share and Claim'),
    ('COMBAT_REPORT_VIEW_001', 'You Win!'),
    ('COMBAT_REPORT_VIEW_002', 'Defeated'),
    ('COMBAT_REPORT_VIEW_003', 'Level up your heroes'),
    ('COMBAT_REPORT_VIEW_004', 'Try another team'),
    ('COMBAT_RESULT_002', 'No loot this time.'),
    ('COMBAT_RESULT_003', 'Chapter Cleared!'),
    ('COMBAT_RESULT_005', '<img src={0} scale=0.8/> +{1}'),
    ('COMBAT_RESULT_006', 'Try Again'),
    ('COMBAT_RESULT_008', 'Next Stage'),
    ('COMBAT_RESULT_009', 'Battle Over'),
    ('COMBAT_RESULT_010', 'Tips'),
    ('COMBAT_ROUND', 'Round'),
    ('COMBAT_SETTING_001', 'Settings'),
    ('COMBAT_SETTING_004', 'Leave the battle? It counts as a defeat.'),
    ('COMBAT_SETTING_005', 'Surrender? You will lose {0} points.'),
    ('COMBAT_SHARE_DONE', 'Shared!'),
    ('COMBAT_TIP_AUTO', 'Auto: your heroes fight on their own.'),
    ('COMBAT_TIP_DEFENSE', 'Defend: the hero guards and takes less damage until its next turn.'),
    ('COMBAT_TIP_WAIT', 'Wait: the hero acts later in this round.'),
    ('COMBAT_VIEW_010', 'Time''s up'),
    ('COMBAT_VIEW_011', 'Your turn!'),
    ('COMBAT_VIEW_012', 'Tap a highlighted cell to move or attack.'),
    ('COMBAT_VIEW_013', 'Recording failed.'),
    ('COMBAT_VIEW_015', 'Choose a hero to send in'),
    ('COMBAT_VIEW_016', 'Time left'),
    ('COMBAT_VIEW_017', 'Summon a hero!'),
    ('COMBAT_VIEW_018', 'Out of time'),
    ('COMBAT_VIEW_019', 'This player''s thinking time is used up: each turn now ends sooner.'),
    ('COMBAT_WARNING_002', 'Don''t show again'),
    ('FORMATION_VIEW_001', 'Place at least one hero.'),
    ('FORMATION_VIEW_002', 'You can place up to {0} heroes.');
-- Sign-in, accounts and the platform services: the sign-in buttons, switching accounts, the account screenshot, e-mail, gift codes, Google Play, extra downloads.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('AR_TEXT_004', 'Your device does not support AR.'),
    ('BASIC_TEACHING_004', 'Basic Tutorial'),
    ('BASIC_TEACHING_012', 'Go'),
    ('BASIC_TEACHING_013', 'Later'),
    ('CAPTURE_SCREEN_0', 'Registered! Save a screenshot of your account name and password?'),
    ('CAPTURE_SCREEN_1', 'A screenshot of your account was saved to your photos.'),
    ('CAPTURE_SCREEN_2', 'Without storage permission the screenshot cannot be saved. Please note your account name and password.'),
    ('CHANGE_ACCOUNT_TEXT_001', 'Switch Account'),
    ('CHANGE_ACCOUNT_TEXT_002', 'This account has a different game than the one on this device.'),
    ('CHANGE_ACCOUNT_TEXT_003', 'Load the account''s game? Otherwise you will be logged out.'),
    ('CHANGE_ACCOUNT_TEXT_004', 'Load'),
    ('CHANGE_ACCOUNT_TEXT_005', 'Cancel'),
    ('CHANGE_ACCOUNT_TEXT_006', 'Account Already Bound'),
    ('CHANGE_ACCOUNT_TEXT_007', 'This account is already bound to another game.'),
    ('CHANGE_ACCOUNT_TEXT_008', 'Load that game? The guest game on this device stays unbound.'),
    ('CHANGE_ACCOUNT_TEXT_009', 'Load'),
    ('CHANGE_ACCOUNT_TEXT_010', 'Cancel'),
    ('CHECKIN_SIGNED_THIS_MONTH', 'Checked in {0} days this month'),
    ('CHOOSE_TITLE_003', 'New Title!'),
    ('EMAIL_001', 'Support Request'),
    ('EMAIL_TASK_001', 'Your Email'),
    ('EMAIL_TASK_002', 'Enter your email address'),
    ('EMAIL_TASK_003', 'Please enter a valid email address.'),
    ('EXTENSION_DOWNLOADING', 'Downloading...'),
    ('EXTENSION_DOWNLOAD_TIPS', 'Download the extra content ({0})?'),
    ('FB_CONNECTED', 'Connected'),
    ('FB_DISCONNECTED', 'Not connected'),
    ('GIFTCODE_VIEW_004', 'Gift Code'),
    ('GIFTCODE_VIEW_007', 'This gift code has expired.'),
    ('GIFTCODE_VIEW_008', 'This gift code has reached its limit.'),
    ('GIFTCODE_VIEW_009', 'You have already claimed this gift.'),
    ('GOOGLE_PERMISSIONS_TIPS', 'Google Play Games needs a permission to sign in. Allow it in the app''s settings.'),
    ('GOOGLE_PLAY_ERROR_-1002', 'Network error. Please check your connection and try again.'),
    ('GOOGLE_PLAY_ERROR_1000', 'Google Play sign-in failed.'),
    ('GOOGLE_PLAY_ERROR_1001', 'Google Play services are missing on this device.'),
    ('GOOGLE_PLAY_ERROR_1002', 'Google Play services need an update.'),
    ('GOOGLE_PLAY_ERROR_1003', 'Google Play services are turned off.'),
    ('GOOGLE_PLAY_ERROR_1004', 'Google Play services are not valid on this device.'),
    ('GOOGLE_PLAY_ERROR_2000', 'Could not connect to Google Play. Please try again.'),
    ('GOOGLE_PLAY_ERROR_9000', 'Google Play error. Please try again later.'),
    ('GUIDE_SCORE_004', 'Not really'),
    ('GUIDE_SCORE_005', 'I like it!'),
    ('GUIDE_SCORE_006', 'No, thanks'),
    ('GUIDE_SCORE_007', 'Rate Us'),
    ('GUIDE_SCORE_008', 'Later'),
    ('GUIDE_SCORE_009', 'Send Feedback');
-- The endless war.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('ENDLESSWAR_TEXT_01', 'Difficulty'),
    ('ENDLESSWAR_TEXT_04', 'You have already cleared this chapter.'),
    ('ENDLESSWAR_TEXT_06', 'Clear the chapter before this one first.'),
    ('ENDLESSWAR_TEXT_07', 'Bosses Slain'),
    ('ENDLESSWAR_TEXT_08', 'Rewards'),
    ('ENDLESSWAR_TEXT_09', 'Rules'),
    ('ENDLESSWAR_TEXT_10', 'Bonus Attack'),
    ('ENDLESSWAR_TEXT_11', 'You have a bonus attack today. Use it for extra rewards!'),
    ('ENDLESSWAR_TEXT_12', 'Clear this difficulty first.'),
    ('ENDLESSWAR_TEXT_13', 'Reward'),
    ('ENDLESSWAR_TEXT_14', 'Choose a Hero'),
    ('ENDLESSWAR_TEXT_15', 'New difficulty unlocked!'),
    ('ENDLESSWAR_TEXT_16', 'This chapter is locked.'),
    ('ENDLESSWAR_TEXT_18', 'Raids are a member reward. Become a member?'),
    ('ENDLESSWAR_TEXT_19', 'Clear this chapter once to raid it.');
-- Adventures (entrust tasks).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('EXPEDITION_001', 'Adventures'),
    ('EXPEDITION_VIEW_001', 'Adventure Complete!'),
    ('EXPEDITION_VIEW_002', 'Send'),
    ('EXPEDITION_VIEW_003', 'Completed'),
    ('EXPEDITION_VIEW_004', 'Failed'),
    ('EXPEDITION_VIEW_005', 'Returns in {0}'),
    ('EXPEDITION_VIEW_006', 'Success rate: {0}%'),
    ('EXPEDITION_VIEW_007', 'Bonus: +{0}'),
    ('EXPEDITION_VIEW_008', '+{0} gold'),
    ('EXPEDITION_VIEW_009', '+{0} diamonds'),
    ('EXPEDITION_VIEW_010', 'Hero levels: {0}/{1}'),
    ('EXPEDITION_VIEW_011', 'Duration: {0}'),
    ('EXPEDITION_VIEW_012', 'Hero levels needed: {0}'),
    ('EXPEDITION_VIEW_013', 'Requirements'),
    ('EXPEDITION_VIEW_014', 'Recall'),
    ('EXPEDITION_VIEW_015', 'Send heroes on adventures to bring back rewards.'),
    ('EXPEDITION_VIEW_016', 'Your heroes are still on this adventure.'),
    ('EXPEDITION_VIEW_017', 'All adventure slots are busy. Wait for one to end.'),
    ('EXPEDITION_VIEW_018', 'Choose at least one hero.'),
    ('EXPEDITION_VIEW_019', 'Total Level'),
    ('EXPEDITION_VIEW_020', 'The team is full.'),
    ('EXPEDITION_VIEW_024', 'On Adventure'),
    ('EXPEDITION_VIEW_025', 'Choose a hero from the list below.');
-- Friendly battles.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('FRIENDLY_BATTLE_001', 'Friendly Battle'),
    ('FRIENDLY_BATTLE_002', 'No friendly battles yet.'),
    ('FRIENDLY_BATTLE_003', 'Stop looking for an opponent?'),
    ('FRIENDLY_BATTLE_004', 'Join this friendly battle?'),
    ('FRIENDLY_BATTLE_MODE_001', 'Standard Battle'),
    ('FRIENDLY_BATTLE_MODE_002', 'Equal Level Battle'),
    ('FRIENDLY_BATTLE_MODE_CHOOSE', 'Choose a Mode'),
    ('FRIENDLY_BATTLE_RESULT_TITLE', 'Friendly Battle Result'),
    ('FRIENDLY_BATTLE_STARTING', 'Starting'),
    ('FRIENDLY_BATTLE_WAITING_OTHERS', 'Waiting for an opponent');
-- The guild: members, donations and card requests, settings and search, mail, the guild chest and the guild expedition.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('GUILD_APPLIED', 'Applied'),
    ('GUILD_APPLY', 'Apply'),
    ('GUILD_CHANGE_NAME', 'Change Guild Name'),
    ('GUILD_CHEST_CURRENT_RESULTS', 'Guild chest: level {0}/{1}'),
    ('GUILD_CHEST_ENDS_IN', 'Ends in'),
    ('GUILD_CHEST_LEVEL', 'Chest Level'),
    ('GUILD_CHEST_NOT_IN', 'You did not take part in this guild chest.'),
    ('GUILD_CHEST_PREVIOUS_RESULTS', 'Last guild chest: level {0}/{1}'),
    ('GUILD_CHEST_STARTS_IN', 'Starts in '),
    ('GUILD_CREATE_BROWSE', 'Browse'),
    ('GUILD_CREATE_STEP1', '1. Name your guild'),
    ('GUILD_CREATE_STEP2', '2. Choose a badge'),
    ('GUILD_DESCRIPTION_TOOLONG', 'The description is too long.'),
    ('GUILD_DISMISS_INFO', 'You can only disband the guild when you are its last member.'),
    ('GUILD_DONATION_HAVE', 'Owned: {0}/{1}  Donate up to {2}'),
    ('GUILD_DONATION_HAVE_NO', 'Owned: {0}'),
    ('GUILD_DONATION_LEFT', 'Next request'),
    ('GUILD_DONATION_LIMIT', 'Daily Donation Limit'),
    ('GUILD_DONATION_LIMIT_MAX', 'This is the highest value.'),
    ('GUILD_DONATION_LIMIT_MIN', 'This is the lowest value.'),
    ('GUILD_DONATION_LIMIT_REST', 'You have reached the guild''s daily donation limit.'),
    ('GUILD_DONATION_TITLE', 'Donation Records'),
    ('GUILD_EXPEDITION_001', 'Guild Expedition'),
    ('GUILD_EXPEDITION_002', 'The expedition ends soon. Start the battle anyway?'),
    ('GUILD_EXPEDITION_003', 'Reward level: {0}'),
    ('GUILD_EXPEDITION_004', 'Possible rewards'),
    ('GUILD_EXPEDITION_009', 'Difficulty'),
    ('GUILD_EXPEDITION_010', 'Damage'),
    ('GUILD_EXPEDITION_011', 'Rounds'),
    ('GUILD_EXPEDITION_012', 'Survivors'),
    ('GUILD_EXPEDITION_013', 'Total'),
    ('GUILD_EXPEDITION_014', 'Finish'),
    ('GUILD_EXPEDITION_015', 'Next Difficulty'),
    ('GUILD_EXPEDITION_016', 'Get {0} free ticket from PvP battles. Today: {1}/{2}'),
    ('GUILD_EXPEDITION_017', 'Advanced members get a free ticket every day.'),
    ('GUILD_EXPEDITION_018', 'Buy a ticket for {0} diamonds.'),
    ('GUILD_EXPEDITION_020', 'x{0}'),
    ('GUILD_EXPEDITION_021', 'Starts in'),
    ('GUILD_EXPEDITION_023', 'No reward to claim yet.'),
    ('GUILD_EXPEDITION_025', 'You joined during this expedition. You can take part in the next one.'),
    ('GUILD_EXPEDITION_026', 'The expedition has ended.'),
    ('GUILD_EXPEDITION_027', 'No battle report.'),
    ('GUILD_EXPEDITION_028', 'Rewards are multiplied by {0} this season!'),
    ('GUILD_EXPEL_MEMBER', 'Expel {0} from the guild?'),
    ('GUILD_INFO_DISMISS', 'Disband Guild'),
    ('GUILD_INFO_DONATIONS_TOTAL', 'Total Donations'),
    ('GUILD_INFO_DONATIONS_WEEKLY', 'Weekly Donations'),
    ('GUILD_INFO_DONATIONS_WEEKLY2', '{0}/{1}'),
    ('GUILD_INFO_DONATIONS_WEEKLY3', 'Donated/Requested this week'),
    ('GUILD_INFO_HERO_LEVELS', 'Hero Levels'),
    ('GUILD_INFO_JOIN_TYPE', 'Join Type'),
    ('GUILD_INFO_LADDER_SCORE', 'Ladder Score'),
    ('GUILD_INFO_LASTLOGINTIME', 'Last Online'),
    ('GUILD_INFO_LOCATION', 'Location'),
    ('GUILD_INFO_MAIL', 'Mail'),
    ('GUILD_INFO_MASTER_WILL_CHANGE', 'If a guild leader stays away too long, another member becomes the leader.'),
    ('GUILD_INFO_MIN_ACTORLEVEL', 'Required Level'),
    ('GUILD_INFO_ONLINE', 'Online'),
    ('GUILD_MAIL_INPUT_CONTENT', 'Write your message'),
    ('GUILD_MAIL_INPUT_IS_EMPTY', 'Please enter a title and a message.'),
    ('GUILD_MAIL_INPUT_TITLE', 'Title'),
    ('GUILD_MAIL_SEND', 'Send'),
    ('GUILD_MAIL_TITLE', 'Guild Mail'),
    ('GUILD_MAIN_EPIC_SUNDAY_ENDS', 'Epic requests end in {0}'),
    ('GUILD_MAIN_GUILD_WAR', 'Guild War'),
    ('GUILD_MAIN_MEMBER', 'Members: {0}'),
    ('GUILD_MAIN_MY_REQUEST', 'My Request'),
    ('GUILD_MAIN_QUIT', 'Leave'),
    ('GUILD_MAIN_RECRUIT', 'Applications'),
    ('GUILD_MEMBER_SORT', 'Sort by'),
    ('GUILD_NOT_JOINED', 'Not in a guild'),
    ('GUILD_NO_RECRUIT', 'No applications right now.'),
    ('GUILD_POINT_01', 'Guild Points'),
    ('GUILD_PROFILE_DATA', 'Stats'),
    ('GUILD_PROFILE_PLAYERID', 'Player ID: '),
    ('GUILD_PROFILE_PLAYERPROFILE', 'Player Profile'),
    ('GUILD_PROMOTE_MEMBER_MASTER', 'Make {0} the guild leader? You will become a member.'),
    ('GUILD_RECRUIT_ACCEPT', 'Accept'),
    ('GUILD_RECRUIT_DENY', 'Deny'),
    ('GUILD_RECRUIT_TITLE', 'Applications'),
    ('GUILD_REQUEST_CARD', 'Request Cards'),
    ('GUILD_REQUEST_EPIC_INFO', 'Request up to {0} common, {1} rare or {2} epic cards.'),
    ('GUILD_REQUEST_INFO', 'Request up to {0} common or {1} rare cards.'),
    ('GUILD_REQUEST_TEXT_001', 'Card Requests'),
    ('GUILD_REQUEST_TEXT_002', 'Members get an extra request.'),
    ('GUILD_SELECT_BADGE', 'Choose a Badge'),
    ('GUILD_SETTING_001', 'Location'),
    ('GUILD_SETTING_002', 'Choose a Location'),
    ('GUILD_SETTING_004', 'Joinable only'),
    ('GUILD_SETTING_005', 'Members'),
    ('GUILD_SETTING_006', 'to'),
    ('GUILD_SETTING_007', 'Show only guilds I can join'),
    ('GUILD_SETTING_008', 'Guild Description'),
    ('GUILD_SETTING_009', 'Description'),
    ('GUILD_SETTING_010', 'This guild has no description.'),
    ('GUILD_SETTING_011', 'All guilds'),
    ('GUILD_SETTING_012', 'Search'),
    ('GUILD_SETTING_013', 'Search Settings'),
    ('GUILD_SETTING_APPLICATION_TYPE', 'Join Type'),
    ('GUILD_SETTING_BADGE', 'Badge'),
    ('GUILD_SETTING_GUILD', 'Guild Name'),
    ('GUILD_SETTING_INTRO', 'Description'),
    ('GUILD_SETTING_LEVEL_LIMIT', 'Required Level'),
    ('GUILD_SETTING_TITLE', 'Guild Settings'),
    ('GUILD_TEST_BUTTON_001', 'Deny All'),
    ('GUILD_TEST_BUTTON_002', 'Accept All'),
    ('GUILD_TOTAL_LEVEL', 'Total Level'),
    ('GUILD_WARNING_008', 'You can donate again in {0}.');
-- Heroes: sorting, skills and where to get them.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('HEROES_VIEW_012', 'Sort by'),
    ('HERO_DETAIL_VIEW_013', 'Basic Skill'),
    ('HERO_DETAIL_VIEW_014', 'Ultimate Skill'),
    ('HERO_DETAIL_VIEW_015', 'Passive Skill'),
    ('HERO_PRODUCTION_001', 'Where to Get'),
    ('HERO_PRODUCTION_002', 'Tap a source to go there.'),
    ('HERO_PRODUCTION_003', 'Attempts');
-- The ladder: seasons, tiers, bans, rewards and history; the legend PvP reward pick.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('LADDER_GROUP_CURRENT_LEVEL', 'Your group level: {0}'),
    ('LADDER_TEXT_01', 'Season'),
    ('LADDER_TEXT_03', 'Score'),
    ('LADDER_TEXT_04', 'Kills needed today'),
    ('LADDER_TEXT_05', 'Bans:'),
    ('LADDER_TEXT_07', 'You cannot ban more heroes.'),
    ('LADDER_TEXT_08', 'Time left'),
    ('LADDER_TEXT_10', 'Waiting...'),
    ('LADDER_TEXT_12', 'Ladder Score'),
    ('LADDER_TEXT_14', 'Rank'),
    ('LADDER_TEXT_15', 'Reward'),
    ('LADDER_TEXT_18', 'Rank'),
    ('LADDER_TEXT_24', 'Win Rewards'),
    ('LADDER_TEXT_25', 'Win rewards left today: {0}'),
    ('LADDER_TEXT_26', 'New Season!'),
    ('LADDER_TEXT_27', 'Ends on'),
    ('LADDER_TEXT_28', 'Searching for an opponent...'),
    ('LADDER_TEXT_29', 'The battle starts as soon as an opponent is found.'),
    ('LADDER_TEXT_37', 'Ready to open!'),
    ('LADDER_TEXT_39', 'Tier {0}'),
    ('LADDER_TEXT_41', 'Win Reward'),
    ('LADDER_TEXT_42', 'Gold for each win'),
    ('LADDER_TEXT_43', 'Daily kill limit: {0}'),
    ('LADDER_TEXT_44', 'Next chest in'),
    ('LADDER_TEXT_45', 'Random'),
    ('LADDER_TEXT_46', 'Win the trial battles to enter the ladder.'),
    ('LADDER_TEXT_48', 'Reach a higher tier for better chests.'),
    ('LADDER_TEXT_49', 'Your team needs three heroes, with at most one legendary and two epic heroes.'),
    ('LADDER_TEXT_50', 'Join a guild to share battles with it.'),
    ('LADDER_TEXT_51', 'Score {0}+'),
    ('LADDER_TEXT_52', 'Season ends in {0}'),
    ('LADDER_TEXT_53', 'Season Reward'),
    ('LADDER_TEXT_54', 'The ladder is not open right now.'),
    ('LADDER_TEXT_55', 'No records yet.'),
    ('LADDER_TEXT_56', 'Ladder Trial'),
    ('LADDER_WIN_REWARD_LIMIT', 'All win rewards claimed today'),
    ('LEGEND_PVP_01', 'Choose {0} cards as your reward.');

-- n
-- The end of a new player's tutorial (after the last talk, which saves step 4): for a player still without a name
-- (checkName), a short wait, then the rename screen, whose success ends the guide. Its start (checkStart) runs for a
-- player whose first hero is still new; the auto-chess guide starts from the first state of auto_chess_guide.json
-- (chessGuide 0, row 101) and ends with the handbook card flying to the handbook button, which the player opens.
INSERT INTO new_guide (id, server_id, update_server_id, check_dispatch_event, skip, click_type, click_ui_target, click_map_x, click_map_y, dispatch_event_name, dispatch_event_data, show_mask_delay, mask_rotation) VALUES
    (7, 4, 0, 'checkName', 0, 2, '', 0, 0, 'wait', 500, -1, 0),
    (8, 4, 0, '', 0, 2, '', 0, 0, 'rename', 0, -1, 0),
    (103, 10, 0, '', 0, 0, 'AutoGameMainPanel/buttons3', 0, 0, 'showAnimation', 1, 0, 0);
-- The refusal of a locked face chosen on the profile.
INSERT OR IGNORE INTO error_message (code, message) VALUES
    (6011, 'This face is locked.');

-- q
-- The crystals a guild expedition ticket costs (GuildViewModel.GetTicketPrice).
INSERT OR IGNORE INTO client_config ("key", value) VALUES
    ('GUILD_EXPEDITION_TICKET_PRICE', '50');
-- The guild expedition's season award of each level the guild's points reach: gold (reward_type 'award') and hero
-- cards of a rarity ('random_card'), each row drawn by its weight in a hundred.
INSERT OR IGNORE INTO award (code, sn, target_type, target_id, target_code, amount) VALUES
    ('GUILD_BOSS_AWARD_1', 1, 4, 91, '', 300),
    ('GUILD_BOSS_AWARD_2', 1, 4, 91, '', 800);
INSERT INTO random_card_award (code, rarity, amount, card_weight_group_code) VALUES
    ('GUILD_BOSS_CARDS_1', 1, 5, ''),
    ('GUILD_BOSS_CARDS_2', 2, 3, '');
INSERT INTO guild_boss_reward_matrix (guild_boss_reward_level, reward_type, reward_code, season_id, weight) VALUES
    (1, 'award', 'GUILD_BOSS_AWARD_1', 1, 100),
    (1, 'random_card', 'GUILD_BOSS_CARDS_1', 1, 100),
    (2, 'award', 'GUILD_BOSS_AWARD_2', 1, 100),
    (2, 'random_card', 'GUILD_BOSS_CARDS_2', 1, 100);
-- The guild chest's rules (GuildViewModel.ShowGuildChest) and the refusals of leading a guild and of its tickets.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('RULES_GUILD_CHEST', 'Every point a member earns for the guild during the week fills the guild chest.\nThe more it fills, the higher its level.\nWhen the week ends, each member who took part opens a chest of that level.');
INSERT OR IGNORE INTO error_message (code, message) VALUES
    (6050, 'Your rank in the guild does not allow this.'),
    (6051, 'The text is too long or empty.'),
    (6052, 'No more tickets can be bought this season.');

-- p
-- The pictures of the tips on the report of a lost battle, and the tips of a lost tower room (category trial) and of a
-- lost hero site (category challenge: the training grounds); the report shows two of the category.
INSERT OR IGNORE INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('fail_tip_upgrade', '', '', '', 'fail_tip_upgrade_image', '', '', ''),
    ('fail_tip_formation', '', '', '', 'fail_tip_formation_image', '', '', ''),
    ('fail_tip_ult', '', '', '', 'fail_tip_ult_image', '', '', '');
INSERT INTO combat_fail_tip (category, sn, text, resource_code) VALUES
    ('trial', 1, 'Upgrade your heroes to make them stronger.', 'fail_tip_upgrade'),
    ('trial', 2, 'Put your sturdiest hero in front.', 'fail_tip_formation'),
    ('challenge', 1, 'Put your sturdiest hero in front.', 'fail_tip_formation'),
    ('challenge', 2, 'Save AP for the ult of your heroes.', 'fail_tip_ult');
-- The bosses of the endless war: monsters that are hidden heroes too (hidden 3: in no hero list), so that a boss's
-- detail finds the hero of its id and its level.
INSERT OR IGNORE INTO resource (code, icon, tiny_icon, portrait, image, animation, script, movieclip) VALUES
    ('monster_1003', 'monster_1003_icon', 'monster_1003_tiny', 'monster_1003_portrait', '', 'monster_1003_anim', 'RoleObject', ''),
    ('monster_1004', 'monster_1004_icon', 'monster_1004_tiny', 'monster_1004_portrait', '', 'monster_1004_anim', 'RoleObject', '');
INSERT OR IGNORE INTO monster (id, name, role_type, attack_type, damage_type, rarity, level, tags, skills, hp, dmg, def_phy, def_mag, speed, move, ap_init, crit, dodge, hit, pierce_def, intro, loot_money, resource_code) VALUES
    (1003, 'Goblin Warlord', 3, 1, 1, 3, 1, '1', '1;5', 600, 45, 14, 10, 8, 2, 1, 8, 5, 95, 0, 'The warlord of the endless goblin hordes.', '91|50', 'monster_1003'),
    (1004, 'Goblin Shaman', 3, 2, 2, 3, 1, '3', '3;4', 380, 50, 8, 14, 9, 2, 2, 5, 5, 100, 0, 'A shaman who calls fire on the heroes.', '91|50', 'monster_1004');
INSERT OR IGNORE INTO mercenary (id, name, class_name, rarity, tags, attack_type, damage_type, intro, motto, hidden, resource_code, shapeshift, min_actor_level) VALUES
    (1003, 'Goblin Warlord', 'Warlord', 3, '1', 1, 1, 'The warlord of the endless goblin hordes.', 'More goblins!', 3, 'monster_1003', 0, 1),
    (1004, 'Goblin Shaman', 'Shaman', 3, '3', 2, 2, 'A shaman who calls fire on the heroes.', 'Burn them all!', 3, 'monster_1004', 0, 1);
INSERT OR IGNORE INTO mercenary_level (mercenary_id, level, skills, hp, dmg, def_phy, def_mag, speed, move, ap_init, crit, dodge, hit, pierce_def, special_upgrade) VALUES
    (1003, 1, '1;5', 600, 45, 14, 10, 8, 2, 1, 8, 5, 95, 0, ''),
    (1004, 1, '3;4', 380, 50, 8, 14, 9, 2, 2, 5, 5, 100, 0, '');

-- t2
-- The mail screens (job 15).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('MAIL_ALL_DELETE', 'Delete all'),
    ('MAIL_ALL_OPEN', 'Collect all'),
    ('MAIL_CONTAINS', 'Attachments'),
    ('MAIL_DELETE', 'Delete'),
    ('MAIL_DETAIL_001', 'Collected'),
    ('MAIL_NOT_RECEIVE_ANY_MAIL', 'You have no mail.'),
    ('MAIL_RECEIVE', 'Collect'),
    ('MAIL_TITLE', 'Mail');
-- The main city's adventure menu, the profile's avatar button and the waiting panel.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('MAIN_CITY_008', 'Change Avatar'),
    ('MAIN_CITY_011', 'Adventure'),
    ('MAIN_CITY_ADVENTURE_001', 'Campaign'),
    ('MAIN_CITY_ADVENTURE_002', 'Endless War'),
    ('MAIN_LOADING_003', 'Please wait...');
-- The mine arena (job 22): floors, plunder, history, the season's end and its tips. MINE_ARENA_017/018 are the
-- signed amounts that the guild expedition's report and the auto-chess report show too.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('MINE_ARENA_002', 'Mine Floors'),
    ('MINE_ARENA_003', '{0}/min'),
    ('MINE_ARENA_004', 'All Floors'),
    ('MINE_ARENA_005', 'Defense'),
    ('MINE_ARENA_006', 'Plunder'),
    ('MINE_ARENA_007', 'Plunder'),
    ('MINE_ARENA_008', 'Floor'),
    ('MINE_ARENA_009', 'Congratulations!'),
    ('MINE_ARENA_010', 'You hold the top floor of this mine.'),
    ('MINE_ARENA_011', 'Mine History'),
    ('MINE_ARENA_013', 'Plunder won'),
    ('MINE_ARENA_014', 'Plunder lost'),
    ('MINE_ARENA_015', 'Defense lost'),
    ('MINE_ARENA_016', 'Defense won'),
    ('MINE_ARENA_017', '+{0}'),
    ('MINE_ARENA_018', '-{0}'),
    ('MINE_ARENA_019', 'Tap to open'),
    ('MINE_ARENA_020', 'Promoted!'),
    ('MINE_ARENA_021', 'Next season you mine in'),
    ('MINE_ARENA_022', '{0}'),
    ('MINE_ARENA_024', 'Demoted'),
    ('MINE_ARENA_025', 'Next season you mine in'),
    ('MINE_ARENA_026', '{0}'),
    ('MINE_ARENA_027', 'Mined this season:'),
    ('MINE_ARENA_028', 'Season over'),
    ('MINE_ARENA_029', 'Victory!'),
    ('MINE_ARENA_030', 'You took floor {0}.'),
    ('MINE_ARENA_031', 'Plundered:'),
    ('MINE_ARENA_033', 'Welcome to the Mines!'),
    ('MINE_ARENA_034', 'Your mine'),
    ('MINE_ARENA_035', 'The season ends in {0}. End it with less than {1} mined and you move down a mine; with {2} or more you move up.'),
    ('MINE_ARENA_036', 'Season Rewards'),
    ('MINE_ARENA_037', 'No free plunders left. Plunder for {0} {1}?'),
    ('MINE_ARENA_038', 'Move up at {0}<img src={1} scale=0.8/>'),
    ('MINE_ARENA_039', 'Move down below {0}<img src={1} scale=0.8/>'),
    ('MINE_ARENA_040', 'Reached in {0}, after the season ends'),
    ('MINE_ARENA_041', 'Reached in {0}'),
    ('MINE_ARENA_042', 'Season ends in'),
    ('MINE_ARENA_043', 'Reached'),
    ('MINE_ARENA_045', 'You stay: the next mine, {1}, needs player level {0}.'),
    ('MINE_ARENA_046', 'You are already in the top mine.'),
    ('MINE_ARENA_047', 'The battle could not start: the floor has changed. Please try again.'),
    ('MINE_ARENA_054', 'You are already in the lowest mine.');
-- The monthly card, the chests' card rarities and chances, the profile and settings (job 30), the prizes (job 12).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('MONTHLYCARD_001', 'Monthly Card'),
    ('MONTHLYCARD_002', 'Daily diamonds'),
    ('MONTHLYCARD_003', 'Monthly Card Reward'),
    ('MONTHLYCARD_006', 'More benefits'),
    ('OPEN_CHEST_001', 'Resource'),
    ('OPEN_CHEST_002', 'Common'),
    ('OPEN_CHEST_003', 'Rare'),
    ('OPEN_CHEST_004', 'Epic'),
    ('OPEN_CHEST_005', 'Legendary'),
    ('OPEN_CHEST_006', 'Your'),
    ('OPEN_CHEST_007', 'Chance: {0}%'),
    ('OPEN_CHEST_008', 'You received'),
    ('PLAYERINFO_004', 'Music'),
    ('PLAYERINFO_005', 'Sound Effects'),
    ('PLAYERINFO_006', 'Info'),
    ('PLAYERINFO_007', 'Country'),
    ('PLAYERINFO_008', 'Title'),
    ('PLAYERINFO_009', 'Ranking'),
    ('PLAYERINFO_012', 'Google Account'),
    ('PLAYERINFO_013', 'Bind'),
    ('PLAYERINFO_014', 'Log Out'),
    ('PLAYERINFO_016', 'Choose Country'),
    ('PLAYERINFO_021', 'Game Center'),
    ('PLAYERINFO_022', 'Avatar Frame'),
    ('PLAYERINFO_023', 'Change Title'),
    ('PLAYERINFO_025', 'Highest Hero Level'),
    ('PLAYERINFO_026', 'Platform Account'),
    ('PLAYERINFO_027', 'Confirm Moves'),
    ('PLAYERINFO_028', 'Auto Ultimate'),
    ('PLAYERINFO_029', 'Passive Skill Effects'),
    ('PLAYERINFO_030', 'Watch the Opening'),
    ('PLAYERINFO_031', 'Xbox Live'),
    ('PRIZE_002', 'Monthly Card'),
    ('PRIZE_003', 'Free Stamina'),
    ('PRIZE_004', 'Arena Chest'),
    ('PRIZE_005', 'Ladder Chest'),
    ('PRIZE_006', 'Guild War Chest'),
    ('PRIZE_007', 'Season Chest'),
    ('PRIZE_COUNTDOWN_001', '{0}h {1}m {2}s'),
    ('PRIZE_COUNTDOWN_002', '{0}m {1}s'),
    ('PRIZE_COUNTDOWN_003', '{0}s'),
    ('PRIZE_STAMINA_001', 'Free stamina every day at $<1>:00, $<2>:00 and $<3>:00.'),
    ('PROFILE_INFO_01', 'Profile'),
    ('PROFILE_INFO_02', 'General'),
    ('PROFILE_INFO_03', 'Settings'),
    ('PROFILE_INFO_04', 'System'),
    ('PROMOTION_PURCHASE_TIMES', 'Bought {0}/{1}');
-- Player against player, raids, the rankings (job 29), sign-in and registration, the ladder season.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('PVP_LADDER_AWAY', 'Away'),
    ('PVP_LADDER_HOME', 'Home'),
    ('PVP_TIP_000', 'Enter PvP within {0} for a bonus!'),
    ('PVP_TIP_001', 'Bonus ready! Tap to collect.'),
    ('RAID_TEXT_01', 'Raid Complete'),
    ('RAID_TEXT_02', 'You got'),
    ('RANK_LIST_001', 'Name'),
    ('RANK_LIST_002', 'This Season'),
    ('RANK_LIST_003', 'Score'),
    ('RANK_LIST_004', 'My Rank'),
    ('RANK_LIST_005', 'Not Ranked Here'),
    ('RANK_LIST_006', 'Global'),
    ('RANK_LIST_007', 'My Last Rank'),
    ('RANK_LIST_008', 'Guild Rank'),
    ('RANK_LIST_009', 'This Season'),
    ('RANK_LIST_010', 'Last Season'),
    ('RANK_LIST_011', 'Guild Score'),
    ('RANK_LIST_012', 'Guild Ranking'),
    ('RANK_LIST_013', 'Last Guild Rank'),
    ('RANK_LIST_015', 'Global Ranking'),
    ('RANK_LIST_016', 'My Group'),
    ('RANK_LIST_017', 'Last Group'),
    ('RANK_LIST_019', 'The groups are being drawn. Check back soon.'),
    ('RANK_LIST_020', 'Ranking'),
    ('RANK_LIST_021', 'Event Ranking'),
    ('RANK_LIST_022', 'Ongoing'),
    ('RANK_LIST_023', 'Ended'),
    ('RANK_LIST_024', 'No rankings yet.'),
    ('RANK_LIST_025', 'Ends in {0}'),
    ('RANK_LIST_026', 'Event Score'),
    ('RANK_LIST_028', 'Guild Expedition'),
    ('RANK_LIST_029', 'Expedition Points'),
    ('RANK_LIST_030', 'No guild has expedition points this season yet.'),
    ('REGISTER_PLACEHOLDER_001', 'User name'),
    ('REGISTER_PLACEHOLDER_002', 'Password'),
    ('REGISTER_PLACEHOLDER_003', 'Repeat the password'),
    ('REG_LOGIN_001', 'Please enter a user name.'),
    ('REG_LOGIN_002', 'The user name must be 4 to 16 characters long.'),
    ('REG_LOGIN_003', 'This field cannot be empty.'),
    ('REG_LOGIN_004', 'The password must be 4 to 16 characters long.'),
    ('REG_LOGIN_005', 'The two passwords do not match.'),
    ('RULES_NOT_IN_LAST_LADDER_GROUP', 'You were not in a ladder group last season.'),
    ('RULES_SHOP_EXTRA_GEMS', 'For a limited time, diamond packs give extra diamonds. The offer ends when the countdown runs out.'),
    ('RULES_SUBSCRIPTION', 'The subscription renews by itself at the end of each period unless you cancel it at least 24 hours before. Manage or cancel it in your store account''s settings.'),
    ('SEASON_ENDED_REWARD', 'Season Rewards'),
    ('SEASON_ENDED_REWARD_GROUP', 'Group Chest'),
    ('SEASON_ENDED_REWARD_RANK', 'Rank Chest'),
    ('SEASON_PROGRESS_01', 'Season battles: {0}. The season chest is yours!'),
    ('SEASON_PROGRESS_02', 'Season battles: {0}. {1} more for the season chest.'),
    ('SELECT_SERVER_001', 'Recommended'),
    ('SELECT_SERVER_002', 'Recent'),
    ('SELECT_SERVER_003', 'All Servers'),
    ('SELECT_SERVER_004', 'Choose a Server'),
    ('SHARE_01', 'Sharing cancelled.'),
    ('SHARE_02', 'Sharing failed.'),
    ('SHARE_REQUIRED_FACEBOOK', 'Install Facebook to share.'),
    ('SHARE_REQUIRED_WECHAT', 'Install WeChat to share.'),
    ('SHARE_TAG_01', 'Show your friends this battle!'),
    ('SHARE_TO_CHAT', 'Share to Chat');
-- The shop (job 9): memberships, subscriptions, monthly cards, lucky bags, the lottery box, daily deals.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('SHOP_CUSTOM_BAG_01', 'Up to {0} cards of {1}'),
    ('SHOP_MONTHLYCARD_005', 'Duration'),
    ('SHOP_MONTHLYCARD_007', '%'),
    ('SHOP_MONTHLYCARD_010', 'Platinum Card'),
    ('SHOP_MONTHLYCARD_011', 'Crystal Card'),
    ('SHOP_MONTHLYCARD_012', 'Benefits'),
    ('SHOP_MONTHLYCARD_013', 'Diamonds every day for 30 days'),
    ('SHOP_MONTHLYCARD_014', 'Active'),
    ('SHOP_MONTHLYCARD_023', 'Subscription'),
    ('SHOP_MONTHLYCARD_029', 'First purchase bonus'),
    ('SHOP_MONTHLYCARD_044', 'Diamonds every day'),
    ('SHOP_MONTHLYCARD_045', 'Raid the endless war in one tap'),
    ('SHOP_MONTHLYCARD_046', 'An extra expedition worker'),
    ('SHOP_MONTHLYCARD_047', 'An extra free plunder in the Mines'),
    ('SHOP_MONTHLYCARD_048', 'More guild donations a day'),
    ('SHOP_MONTHLYCARD_049', 'Skip ads and still get their rewards'),
    ('SHOP_MONTHLYCARD_050', 'Bonus diamonds on your first purchase'),
    ('SHOP_MONTHLYCARD_051', 'Diamonds every day for 30 days'),
    ('SHOP_MONTHLYCARD_052', 'A weekly member chest'),
    ('SHOP_MONTH_CARD_02', '30 Days'),
    ('SHOP_MONTH_CARD_08', 'First purchase bonus'),
    ('SHOP_SUBSCRIPTION_01', 'Membership'),
    ('SHOP_SUBSCRIPTION_02', 'Privacy Policy'),
    ('SHOP_SUBSCRIPTION_03', 'Terms of Service'),
    ('SHOP_SUBSCRIPTION_05', 'Subscribe'),
    ('SHOP_SUBSCRIPTION_06', 'Subscribed'),
    ('SHOP_SUBSCRIPTION_07', 'Buy'),
    ('SHOP_SUBSCRIPTION_08', 'Weekly Subscription'),
    ('SHOP_SUBSCRIPTION_09', 'Become a member and enjoy these benefits:'),
    ('SHOP_SUBSCRIPTION_10', 'Renews every {0} days at {1}'),
    ('SHOP_SUBSCRIPTION_11', '360 Days'),
    ('SHOP_SUBSCRIPTION_12', 'Hot'),
    ('SHOP_SUBSCRIPTION_13', '7 Days'),
    ('SHOP_SUBSCRIPTION_14', 'Tap to view'),
    ('SHOP_SUBSCRIPTION_15', 'Featured Hero'),
    ('SHOP_SUBSCRIPTION_16', '7-Day Membership'),
    ('SHOP_SUBSCRIPTION_17', '30-Day Membership'),
    ('SHOP_SUBSCRIPTION_18', '360-Day Membership'),
    ('SHOP_SUBSCRIPTION_19', 'Membership'),
    ('SHOP_SUBSCRIPTION_20', 'Advanced Membership'),
    ('SHOP_SUBSCRIPTION_22', 'This needs a membership. Become a member to unlock it.'),
    ('SHOP_SUBSCRIPTION_23', 'You already have a membership. Buy the advanced membership anyway?'),
    ('SHOP_SUBSCRIPTION_24', 'All the benefits of the Membership:'),
    ('SHOP_SUBSCRIPTION_26', 'About subscriptions'),
    ('SHOP_SUBSCRIPTION_30', '{0} days left'),
    ('SHOP_SUBSCRIPTION_31', 'All the benefits of the Advanced Membership:'),
    ('SHOP_SUBSCRIPTION_34', 'Resources'),
    ('SHOP_SUBSCRIPTION_35', 'Tasks'),
    ('SHOP_SUBSCRIPTION_36', 'Privileges'),
    ('SHOP_SUBSCRIPTION_ADVANCED_01', 'First purchase: {0} diamonds'),
    ('SHOP_SUBSCRIPTION_ADVANCED_03', 'Free Trial Tower challenges'),
    ('SHOP_SUBSCRIPTION_ADVANCED_04', 'A free guild boss challenge every day'),
    ('SHOP_SUBSCRIPTION_ADVANCED_05', 'An extra free plunder in the Mines'),
    ('SHOP_SUBSCRIPTION_ADVANCED_06', 'An advanced member badge'),
    ('SHOP_SUBSCRIPTION_ADVANCED_07', 'More guild donations a day'),
    ('SHOP_SUBSCRIPTION_ADVANCED_08', 'A free event challenge every day'),
    ('SHOP_SUBSCRIPTION_ADVANCED_09', 'Gold tasks'),
    ('SHOP_SUBSCRIPTION_ADVANCED_10', 'Send a member gift to your guild'),
    ('SHOP_SUBSCRIPTION_ADVANCED_11', 'Guild card requests +{0}'),
    ('SHOP_SUBSCRIPTION_LOW_01', 'First purchase: {0} diamonds'),
    ('SHOP_SUBSCRIPTION_LOW_02', 'A weekly member chest'),
    ('SHOP_SUBSCRIPTION_LOW_03', 'Skip ads and still get their rewards'),
    ('SHOP_SUBSCRIPTION_LOW_04', '{0} diamonds every day'),
    ('SHOP_SUBSCRIPTION_LOW_05', 'Finish daily tasks faster'),
    ('SHOP_SUBSCRIPTION_LOW_06', 'Raid the endless war in one tap'),
    ('SHOP_SUBSCRIPTION_LOW_07', 'An extra expedition worker'),
    ('SHOP_SUBSCRIPTION_LOW_08', 'A member badge'),
    ('SHOP_SUBSCRIPTION_SUPER_ADVANCED_01', 'First purchase: {0} diamonds'),
    ('SHOP_SUBSCRIPTION_SUPER_ADVANCED_02', 'Endless war raids at no cost'),
    ('SHOP_SUBSCRIPTION_SUPER_ADVANCED_03', '{0} diamonds every day'),
    ('SHOP_SUBSCRIPTION_SUPER_ADVANCED_04', 'Free Trial Tower resets'),
    ('SHOP_SUBSCRIPTION_SUPER_ADVANCED_07', '{0} gold every day'),
    ('SHOP_SUBSCRIPTION_SUPER_ADVANCED_08', 'A super member badge'),
    ('SHOP_TEXT_02', 'Cards left'),
    ('SHOP_TEXT_03', 'Buy {0}'),
    ('SHOP_TEXT_04', 'Not enough diamonds. Go to the shop for more?'),
    ('SHOP_TEXT_05', 'Extra diamonds end in'),
    ('SHOP_TEXT_07', 'Special Offers'),
    ('SHOP_TEXT_08', 'Hero Cards'),
    ('SHOP_TEXT_09', 'Chests'),
    ('SHOP_TEXT_10', 'Diamonds'),
    ('SHOP_TEXT_100', 'Chest Duel'),
    ('SHOP_TEXT_101', 'Two chests, one choice'),
    ('SHOP_TEXT_11', 'Stamina'),
    ('SHOP_TEXT_15', 'Not enough gold. Go to the shop for more?'),
    ('SHOP_TEXT_16', 'Sold out'),
    ('SHOP_TEXT_17', 'Buy {0}'),
    ('SHOP_TEXT_18', 'Cost'),
    ('SHOP_TEXT_19', 'Available'),
    ('SHOP_TEXT_22', 'New cards in {0}'),
    ('SHOP_TEXT_50', 'Unlocks at level {0}'),
    ('SHOP_TEXT_51', 'Purchased'),
    ('SHOP_TEXT_52', 'Free'),
    ('SHOP_TEXT_53', 'Guaranteed'),
    ('SHOP_TEXT_54', 'Top-up Rewards'),
    ('SHOP_TEXT_55', 'Won so far'),
    ('SHOP_TEXT_56', 'Reset'),
    ('SHOP_TEXT_57', 'All prizes drawn'),
    ('SHOP_TEXT_58', 'Draw {0}: {1}% chance of the grand prize'),
    ('SHOP_TEXT_60', 'Ends in {0}'),
    ('SHOP_TEXT_61', 'Resets in {0}'),
    ('SHOP_TEXT_62', 'Daily Welfare'),
    ('SHOP_TEXT_63', 'Topped up today: {0}'),
    ('SHOP_TEXT_64', 'Total top-up'),
    ('SHOP_TEXT_65', '<img src={0} scale=0.8/>{1}'),
    ('SHOP_TEXT_66', 'Grand prizes won'),
    ('SHOP_TEXT_67', 'Prizes'),
    ('SHOP_TEXT_68', 'This event has ended.'),
    ('SHOP_TEXT_69', 'Free reset'),
    ('SHOP_TEXT_70', 'Done'),
    ('SHOP_TEXT_71', 'Reset for {0}<img src={1} scale=0.8/>? All the prizes come back.'),
    ('SHOP_TEXT_72', 'Reset'),
    ('SHOP_TEXT_73', 'Draw the prizes one by one. A reset fills the box again.'),
    ('SHOP_TEXT_74', 'Free reset in {0}'),
    ('SHOP_TEXT_75', 'Resets: {0}'),
    ('SHOP_TEXT_76', '<img src={0} scale=0.8/> x{1}'),
    ('SHOP_TEXT_77', 'Contains'),
    ('SHOP_TEXT_78', 'Replace up to {0} cards'),
    ('SHOP_TEXT_79', 'After opening, tap a card to swap it for another.'),
    ('SHOP_TEXT_82', 'Pick 1 of 2'),
    ('SHOP_TEXT_83', 'Each card comes with a second one: keep the one you like.'),
    ('SHOP_TEXT_86', 'This lucky chest could not be bought. Please try again later.'),
    ('SHOP_TEXT_87', 'All the prizes are drawn. Reset the box to draw again.'),
    ('SHOP_TEXT_88', 'Nothing has been drawn yet: no reset needed.'),
    ('SHOP_TEXT_91', 'Not enough diamonds'),
    ('SHOP_TEXT_92', 'Not enough diamonds. A membership gives diamonds on its first purchase. Take a look?'),
    ('SHOP_TEXT_93', 'Not enough diamonds. An advanced membership gives diamonds on its first purchase. Take a look?'),
    ('SHOP_TEXT_94', 'Members only');
-- Story sites (job 6), battle texts, tasks (job 13), terms, training (job 25), the trial tower (job 24), the video
-- wall (job 28) and the member centre's guild gifts (job 11).
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('SITE_TEXT_01', 'Enemies'),
    ('SITE_TEXT_02', 'Loot'),
    ('SITE_TEXT_03', 'Cost:'),
    ('SITE_TEXT_04', 'Round limit:'),
    ('SITE_TEXT_05', 'Challenged today:'),
    ('SITE_TEXT_06', 'Elite'),
    ('SITE_TEXT_07', 'Locked'),
    ('SITE_TEXT_08', 'Card'),
    ('SITE_TEXT_10', 'Not collected yet'),
    ('SITE_TEXT_14', 'Chapter'),
    ('SITE_TEXT_16', 'Cost: {0} stamina'),
    ('SITE_TIP_000', 'New Feature Unlocked!'),
    ('SITE_TIP_001', 'Unlocks'),
    ('SKILL_TEXT_001', 'Miss'),
    ('SKILL_TEXT_002', 'Resist'),
    ('SKILL_TEXT_003', 'Block'),
    ('TASK_TEXT_005', 'Coming soon'),
    ('TASK_TEXT_008', 'You can replace a task again in {0}.'),
    ('TASK_TEXT_009', 'Reward'),
    ('TASK_TEXT_010', 'Collect the lower rewards first.'),
    ('TASK_UNCOMPLETED_001', 'Complete the task to get this reward.'),
    ('TERM_ALERT_BUTTON_TERM', 'Read the Terms'),
    ('TERM_ALERT_TITLE', 'Terms of Service'),
    ('TRAINING_001', 'Quest reward'),
    ('TRAINING_002', 'Win a training battle with this hero to complete the quest.'),
    ('TRAINING_003', 'Completed'),
    ('TRAINING_004', 'Locked'),
    ('TRAINING_SELECT_BASIC', 'Basic Training'),
    ('TRAINING_SELECT_PROVING', 'Proving Grounds'),
    ('TRIAL_004', 'Floor {0}'),
    ('TRIAL_005', 'This floor is still locked.'),
    ('TRIAL_006', 'Finish the floor you are on first.'),
    ('TRIAL_007', 'No challenges left today.'),
    ('TRIAL_008', 'Give up this floor? Your progress on it will be lost.'),
    ('TRIAL_009', 'A new floor is unlocked!'),
    ('TRIAL_LEVEL_001', 'Floor {0}'),
    ('TRIAL_LEVEL_002', 'Recommended level: {0}'),
    ('TRIAL_LEVEL_003', 'Ranking'),
    ('TVWALL_02', 'Refresh'),
    ('TVWALL_03', 'Hottest'),
    ('TVWALL_04', 'Newest'),
    ('TVWALL_05', 'No videos yet.'),
    ('TVWALL_06', 'Video Wall'),
    ('TVWALL_07', 'Upload'),
    ('TVWALL_08', 'Upload this battle to the Video Wall?'),
    ('TVWALL_10', 'The upload failed. Please try again.'),
    ('WELFARE_02', 'Send an advanced member gift to your guild'),
    ('WELFARE_03', '{0} sent the guild an advanced member gift'),
    ('WELFARE_06', 'Send a member gift to your guild'),
    ('WELFARE_07', '{0} sent the guild a member gift'),
    ('WELFARE_10', 'Ends in '),
    ('WELFARE_17', 'Chest for {0} days as a member');
-- Keys that src/ names literally but only as LOC_TEXT ("…") with a space, LOC_TEXT_N("…"), a ternary or
-- DataHelper.GetLocalTexts()["…"] (which fails on a missing key): events, arena tips, auto-chess, chat, the rules
-- windows, the tutorial's lessons.
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('ACTIVITY_VIEW_002', 'Top Prize'),
    ('ACTIVITY_VIEW_004', 'Wins'),
    ('ACTIVITY_VIEW_006', 'Guaranteed Prize'),
    ('ACTIVITY_VIEW_008', 'Join'),
    ('ACTIVITY_VIEW_010', 'Event Chest'),
    ('ACTIVITY_VIEW_011', 'Reward chest'),
    ('ACTIVITY_VIEW_026', 'This event is private. Enter its access code to join.'),
    ('ACTIVITY_VIEW_034', 'Enter an event and fight its battles to collect wins.\nThe more wins you collect, the better your prize.\nThe event ends when its time runs out.'),
    ('ARENA_TEXT_23', 'Buy another arena ticket for one more challenge?'),
    ('ARENA_TEXT_31', 'Choose Your Name'),
    ('ARENA_TEXT_33', 'Your name is shown to every player you meet.'),
    ('ARENA_TEXT_35', 'Welcome, challenger!'),
    ('ARENA_TEXT_36', 'Arena Master'),
    ('ARENA_TEXT_37', 'Challenge rivals close to your rank.\nWin to take their place and earn better rewards.'),
    ('ARENA_TEXT_38', 'Your first challenge'),
    ('ARENA_TEXT_39', 'Pick a rival from the list and tap Challenge.'),
    ('ARENA_TEXT_40', 'Your defense team is set.'),
    ('ARENA_TEXT_41', 'Your best heroes now defend your rank.\nChange them any time with Defense.'),
    ('ARENA_TEXT_42', 'Climb the ranks'),
    ('ARENA_TEXT_45', 'Skip the cooldown for {0} diamonds?'),
    ('ARENA_TEXT_56', 'Grade {0}'),
    ('AUTOCHESS_09', 'Rob a card from {0}'),
    ('AUTOCHESS_14', 'Collect the cards of a combination to combine them.'),
    ('AUTOCHESS_15', 'Combinations'),
    ('AUTOCHESS_20', 'This player has no team to show yet.'),
    ('AUTOCHESS_22', 'Ready'),
    ('AUTOCHESS_23', 'Win streak'),
    ('AUTOCHESS_24', 'Losing streak'),
    ('AUTOCHESS_25', 'Pick one card to take.'),
    ('AUTOCHESS_28', 'Small joker: it stands in for a missing card of a combination.'),
    ('AUTOCHESS_29', 'Big joker: it stands in for any missing card of a combination.'),
    ('AUTOCHESS_30', 'Raid round!'),
    ('AUTOCHESS_31', 'Hand limit +{0}'),
    ('AUTOCHESS_32', 'Team limit +{0}'),
    ('AUTOCHESS_34', 'Three of the same hero combine into a stronger one.'),
    ('AUTOCHESS_35', 'Each round, new cards are dealt to you.\nPut heroes on the board, combine equal cards into stronger ones, and fight the other players'' teams.\nThe last player standing wins.'),
    ('AUTOCHESS_37', 'Raiding...'),
    ('AUTOCHESS_38', 'Raid'),
    ('AUTOCHESS_42', 'Your hand is over its limit. Remove {0} card first.'),
    ('AUTOCHESS_43', 'Hand limit: {0} cards'),
    ('AUTOCHESS_44', 'The hand limit grows by {1} every {0} rounds.'),
    ('AUTOCHESS_45', 'Team limit: {0} heroes'),
    ('AUTOCHESS_46', 'The team limit grows by {1} every {0} rounds.'),
    ('AUTOCHESS_47', 'Every {0} rounds you may rob a card from a rival.'),
    ('BUTTON_009', 'Pay {0}'),
    ('CHAT_001', 'Me'),
    ('CHAT_006', 'Shared a battle'),
    ('CHAT_007', 'Asks for cards'),
    ('CHAT_008', 'You asked for cards'),
    ('CHAT_011', 'Type a message...'),
    ('COMBAT_SETTING_002', 'Quit Battle'),
    ('COMBAT_SETTING_003', 'Surrender'),
    ('EMAIL_002', '\n\n----\nGame: {0}\nPlayer ID: {1}\nLevel: {2}\nDevice time: {3}\nServer time: {4}\nVersion: {5}\nLanguage: {6}\nDevice ID: {7}'),
    ('ENDLESSWAR_TEXT_02', 'Slay up to {0} bosses a day. Each boss slain makes your chest better.'),
    ('ENDLESSWAR_TEXT_05', 'You have slain every boss for today. Come back tomorrow!'),
    ('FITNESS_TIP_01', 'You are out of stamina. Buy more to keep playing.'),
    ('FITNESS_VALE_01', 'Buy {0} Stamina'),
    ('GUIDE_SCORE_001', 'Are you enjoying the game?'),
    ('GUIDE_SCORE_002', 'Sorry to hear that. Would you tell us how we can do better?'),
    ('GUIDE_SCORE_003', 'Glad to hear it! Would you rate us in the store?'),
    ('GUILD_EXPEDITION_005', 'Boss {0}'),
    ('GUILD_EXPEDITION_007', 'Victory!'),
    ('GUILD_EXPEDITION_008', 'Defeat'),
    ('GUILD_EXPEDITION_019', 'Fight the season''s bosses with your guild.\nEach battle earns expedition points for the difficulty, the damage dealt, the rounds left and the heroes alive.\nThe guilds with the most points win the best rewards.'),
    ('LADDER_TEXT_33', 'Choose a name before your first ladder battle.'),
    ('RAID_TEXT_03', 'Nothing dropped this time.'),
    ('RANK_LIST_027', 'Players are ranked by their event score.\nThe rewards are sent when the event ends.'),
    ('RANK_LIST_031', 'Guilds are ranked by the expedition points their members earn this season.'),
    ('RULES_CHECKIN', 'Check in once a day to collect that day''s reward.\nThe rewards get better the more days you check in.'),
    ('RULES_DAILY_TOPUP', 'Top up today to fill today''s bar.\nEach mark you reach gives its reward.'),
    ('RULES_ELITE_INSTANCE_STAR', 'Win an elite stage to earn stars.\nWin faster and lose fewer heroes for more stars.\nStars open the chapter''s chests.'),
    ('RULES_ENDLESS', 'Fight the chapter''s bosses one after another.\nThe more bosses you slay each day, the better the chest you earn.'),
    ('RULES_ENTRUST', 'Send heroes on expeditions.\nWhen an expedition is done, collect its rewards.'),
    ('RULES_FRIENDLY_BATTLE', 'Friendly battles are duels with your guildmates.\nThey cost nothing and change no rank.'),
    ('RULES_FRIENDLY_BATTLE_001', 'Duel a guildmate with your own team.\nNothing is lost, whoever wins.'),
    ('RULES_FRIENDLY_BATTLE_002', 'Duel a guildmate in a quick match.\nNothing is lost, whoever wins.'),
    ('RULES_GUILD_DONATION', 'Ask your guild for hero cards and donate cards to your guildmates.\nRequests this week: {0}\nLoyalty: {1}\nGuild points your donations earn this week: {2}'),
    ('RULES_LADDER_DAILY_CHEST', 'Win ladder battles every day to fill the daily chest.\nOpen it when it is full.'),
    ('RULES_LADDER_SEASON', 'The season ends in {0}.\nBattles this season: {1}.\nFight enough battles to earn the chest of your grade when the season ends.'),
    ('RULES_LADDER_TEST', 'This is a test season: try out the ladder.\nThe scores are reset when the real season starts.'),
    ('RULES_LOTTERY', 'Use a ticket or diamonds to draw a prize from the box.\nEach prize can be drawn once; a reset fills the box again.'),
    ('RULES_LUCKY_BAG', 'Each draw gives a prize and a chance at the grand prize.\nThe chance grows with every draw. A reset starts over.'),
    ('RULES_LUCKY_CHEST', 'The lucky chest holds random cards, with a chance of rare ones.'),
    ('RULES_MINE', 'Your floor yields its riches every minute.\nPlunder other floors to take their riches and their place.\nAt the season''s end, mine enough to move up to a richer mine; too little moves you down.'),
    ('RULES_NOT_IN_LADDER_GROUP', 'You are not in a ladder group yet.\nFight ladder battles this season to join one.'),
    ('RULES_NO_LADDER_GROUP_REWARD', 'Each season you are put in a group of players of your grade.\nThe best players of each group get chests when the season ends.'),
    ('RULES_ONE_ON_TWO', 'Each card of this chest comes with a second one.\nPick the one you want to keep.'),
    ('RULES_RANKING_LADDER_CLAN', 'Guilds are ranked by the ladder scores of their members.'),
    ('RULES_RANKING_LADDER_PERSONAL_CURRENTSEASON', 'Players are ranked by their ladder score this season.'),
    ('RULES_RANKING_LADDER_PERSONAL_PRESEASON', 'This is the final ranking of last season.'),
    ('RULES_REPLACE_CHEST', 'After opening this chest, tap a card to replace it with another.\nYou can replace up to the number of cards shown.'),
    ('RULES_TVWALL', 'The Video Wall shows ladder battles that players shared.\nWatch them, like them, and upload your own.'),
    ('RULE_TRIAL_LEVEL', 'Beat the stages of a floor one by one.\nHeroes you use stay locked until you reset the floor.\nClear the floor to open its chest and the next floor.'),
    ('SHARE_REWARD_TIPS', 'Share to get this reward.'),
    ('SHARE_TITLE', 'Share'),
    ('SHOP_MONTHLYCARD_024', 'Great\nvalue'),
    ('SHOP_MONTHLYCARD_028', 'Best\nvalue'),
    ('SHOP_SUBSCRIPTION_04', 'This needs an advanced membership.\nBecome an advanced member to unlock it.'),
    ('SHOP_SUBSCRIPTION_21', '{0} a week'),
    ('SHOP_SUBSCRIPTION_27', 'Payment is charged to your Apple ID account.\nThe subscription renews by itself unless it is turned off at least 24 hours before the period ends.\nManage it in your App Store account settings.'),
    ('SHOP_SUBSCRIPTION_28', 'Payment is charged to your Google Play account.\nThe subscription renews by itself unless it is cancelled at least 24 hours before the period ends.\nManage it in Google Play under Subscriptions.'),
    ('SHOP_SUBSCRIPTION_29', 'The subscription renews by itself unless it is cancelled at least 24 hours before the period ends.'),
    ('SHOP_SUBSCRIPTION_33', 'Subscribe\nevery {0} days'),
    ('SHOP_TEXT_84', 'A chance at rare cards'),
    ('TERM_ALERT_CONTENT', 'Please read and accept our Terms of Service to keep playing.'),
    ('TRAINING_ADVANCE', 'Advanced Training'),
    ('TRAINING_ADVANCE_MONSTER', 'Enemies'),
    ('TRIAL_010', 'This slot is for members.\nBecome a member to unlock it?'),
    ('BASIC_TEACHING_001', 'Cleared'),
    ('BASIC_TEACHING_002', 'First-clear reward'),
    ('BASIC_TEACHING_003', 'Go'),
    ('BASIC_TEACHING_005', 'Clear the lesson before this one first.'),
    ('COMBAT_BASIC_TEACHING_001', 'How to play');
-- Keys built at run time: GUILD_MESSAGE_ + a guild notice's action (those the chat cell names), GUILD_SETTING_
-- APPLICATION_TYPE_ + a guild's joinType (0 open, 1 apply, 2 closed), the member profile's promote/demote buttons,
-- the donation limit tips, the new-version alert (GameConfig's newVersionAlertKey), the combat script's refusal
-- COMBAT_OVER, and the tip of a showTip task (the key after its path's ';').
INSERT OR IGNORE INTO local ("key", text) VALUES
    ('GUILD_MESSAGE_PROMOTE', '{0} promoted {1} to {2}.'),
    ('GUILD_MESSAGE_DEMOTE', '{0} demoted {1} to {2}.'),
    ('GUILD_MESSAGE_RENAME', '{0} renamed the guild {2}.'),
    ('GUILD_SETTING_APPLICATION_TYPE_0', 'Anyone can join'),
    ('GUILD_SETTING_APPLICATION_TYPE_1', 'Apply to join'),
    ('GUILD_SETTING_APPLICATION_TYPE_2', 'Closed'),
    ('GUILD_PROFILE_PROMOTE_MASTER', 'Make Leader'),
    ('GUILD_PROFILE_PROMOTE', 'Promote'),
    ('GUILD_PROFILE_KICK_OUT', 'Kick Out'),
    ('GUILD_PROFILE_DEMOTE', 'Demote'),
    ('GUILD_INFO_DONATION_LIMIT', 'Donations today: {0}/{1}\nYour daily limit: {2}\nYour guild''s daily limit: {3}\nResets in {4}'),
    ('GUILD_INFO_DONATION_LIMIT_COLOUR', 'Donations today: {0}/<color=#ff6a6a>{1}</color>\nYour daily limit: {2}\nYour guild''s daily limit: {3}\nResets in {4}'),
    ('FOUND_NEW_VERSION', 'A new version ({0}) is out. Please update the game from the store.'),
    ('FOUND_NEW_VERSION_IOS', 'A new version ({0}) is out. Please update the game from the App Store.'),
    ('COMBAT_OVER', 'The battle is over.'),
    ('TASK_TIP_102', 'Upgrade any hero in Heroes to finish this task.');
-- The refusals of the server stand-in (stubs/GameServer: ServerError codes, and the friendly match's pvpMatch codes)
-- that the game shows through DataHelper.GetErrorMessage.
INSERT OR IGNORE INTO error_message (code, message) VALUES
    (2003, 'This order is not valid.'),
    (2004, 'You have already checked in today.'),
    (2005, 'You have already collected this reward.'),
    (2006, 'This reward is for members only.'),
    (2007, 'This is not for sale.'),
    (3001, 'This battle site does not exist.'),
    (3002, 'This battle was not found.'),
    (3003, 'The battle result is not valid.'),
    (4001, 'This is not open yet.'),
    (4002, 'Not enough stars.'),
    (4003, 'This chest has already been opened.'),
    (4004, 'This expedition was not found.'),
    (4005, 'This expedition is not ready.'),
    (4006, 'These heroes cannot be sent on this expedition.'),
    (4007, 'Not enough stamina.'),
    (4008, 'No challenges left today.'),
    (6001, 'This task was not found.'),
    (6002, 'This task is not completed yet.'),
    (6003, 'No task replacements left today.'),
    (6004, 'The daily chest needs more task points.'),
    (6005, 'This mail was not found.'),
    (6006, 'Nothing to collect, or the attachments must be collected before the mail is deleted.'),
    (6007, 'A name must be 4 to 14 characters long.'),
    (6008, 'You do not have enough to pay for this.'),
    (6009, 'This title is still locked.'),
    (6010, 'This country is not available.'),
    (6040, 'This guild name is empty or already taken.'),
    (6041, 'Not enough gold to create a guild.'),
    (6042, 'You are already in a guild.'),
    (6043, 'This guild was not found.'),
    (6044, 'Not possible: the guild does not take you, or still has other members.'),
    (6045, 'This donation is not possible: the request is gone or today''s donation limit is reached.'),
    (6046, 'You do not have enough cards of this hero.'),
    (6047, 'This guild request cannot be made now.'),
    (6049, 'You are not in a guild.'),
    (6117, 'This gift code is not valid.'),
    (6118, 'This gift code has already been claimed.'),
    (7001, 'No arena tickets left.'),
    (7002, 'The arena is cooling down. Please wait.'),
    (7003, 'The daily arena chest is not ready yet.'),
    (7011, 'This rival was not found.'),
    (7101, 'There is no mine chest to open.'),
    (7201, 'This replay was not found.'),
    (7301, 'Put heroes in your team first.'),
    (9999, 'This is not available yet.'),
    (10006, 'Your auto-chess session has expired.'),
    (40003, 'This match no longer exists.'),
    (40004, 'You are already in a battle.'),
    (40013, 'This match is no longer open.'),
    (50019, 'That card move is not allowed.'),
    (50022, 'You cannot do that at this stage of the game.'),
    (60001, 'This event cannot be entered now.'),
    (60002, 'You have not entered this event.'),
    (60003, 'Not enough diamonds to enter.'),
    (60004, 'Wrong access code.');

-- r
-- The ladder's rewards: the season's chest by the final ranking and by the grade reached, the weekly chest by the
-- score, the group's chest by the grade and the place in the group, and the cards a won game gives by the grade.
INSERT OR IGNORE INTO ladder_season_chest (ranking, chest_code) VALUES
    (1, 'WOODEN_CHEST'), (10, 'WOODEN_CHEST'), (100, 'WOODEN_CHEST');
INSERT OR IGNORE INTO ladder_season_grade_chest (grade, chest_code) VALUES
    (1, 'WOODEN_CHEST'), (2, 'WOODEN_CHEST'), (3, 'WOODEN_CHEST');
INSERT OR IGNORE INTO ladder_weekly_chest (score, chest_code) VALUES
    (100, 'WOODEN_CHEST'), (500, 'WOODEN_CHEST'), (1000, 'WOODEN_CHEST');
INSERT INTO ladder_group_reward (ladder_grade, ranking, chest_code) VALUES
    (1, 1, 'WOODEN_CHEST'), (1, 3, 'WOODEN_CHEST'), (1, 10, 'WOODEN_CHEST'),
    (2, 1, 'WOODEN_CHEST'), (2, 3, 'WOODEN_CHEST'), (2, 10, 'WOODEN_CHEST'),
    (3, 1, 'WOODEN_CHEST'), (3, 3, 'WOODEN_CHEST'), (3, 10, 'WOODEN_CHEST');
INSERT INTO ladder_grade_mercenary_reward (grade, rarity, amount) VALUES
    (1, 1, 1), (2, 1, 2), (3, 1, 2), (3, 2, 1);
-- A ladder chest asked for when there is none.
INSERT OR IGNORE INTO error_message (code, message) VALUES
    (7302, 'There is no chest to open.');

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
-- The Silver grade's first chest slot sells the lucky chest (ShopLuckyChestDetailViewNew); Bronze keeps the wooden one.
INSERT OR IGNORE INTO shop_chest (slot, grade, chest_code, price) VALUES
    (1, 2, 'LUCKY_CHEST', '92|50');
