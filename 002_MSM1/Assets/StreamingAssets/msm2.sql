-- Sample data set for the app's tests and runs: game context "msm2" (built into msm2.sqlite3). All names and values are invented.
-- Text rows use language code 'en'. List columns hold JSON arrays (genes: strings, recipes/requirements/rewards: ints).
BEGIN TRANSACTION;

CREATE TABLE monsters (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    description TEXT,
    adult_description TEXT,
    baby_anim TEXT,
    adult_anim TEXT,
    beds INTEGER NOT NULL DEFAULT 1,
    unlock_level INTEGER NOT NULL DEFAULT 1,
    available_to_purchase INTEGER NOT NULL DEFAULT 0,
    coin_cost INTEGER NOT NULL DEFAULT 0,
    sell_price INTEGER NOT NULL DEFAULT 0,
    egg TEXT,
    genes TEXT NOT NULL,
    icon TEXT
);

CREATE TABLE islands (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    description TEXT,
    icon TEXT,
    teleport_level INTEGER NOT NULL DEFAULT 1,
    earningMultiplier INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE island_monsters (
    island INTEGER NOT NULL,
    monster INTEGER NOT NULL,
    PRIMARY KEY (island, monster)
);

CREATE TABLE breeding_info (
    monster_a INTEGER NOT NULL,
    monster_b INTEGER NOT NULL,
    monster_result INTEGER NOT NULL,
    seconds INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE xpTables (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    offset INTEGER NOT NULL DEFAULT 0,
    exponent INTEGER NOT NULL DEFAULT 1000,
    scale INTEGER NOT NULL DEFAULT 1000,
    exponentBase INTEGER NOT NULL DEFAULT 1000,
    overrideValues TEXT NOT NULL DEFAULT '[]'
);

CREATE TABLE items (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    description TEXT,
    sell_price INTEGER NOT NULL DEFAULT 0,
    icon TEXT
);

CREATE TABLE recipes (
    id INTEGER PRIMARY KEY,
    structureId INTEGER NOT NULL DEFAULT 0,
    requirements TEXT NOT NULL DEFAULT '[]',
    requirementCounts TEXT NOT NULL DEFAULT '[]',
    rewards TEXT NOT NULL DEFAULT '[]',
    rewardCounts TEXT NOT NULL DEFAULT '[]',
    time INTEGER NOT NULL DEFAULT 0,
    product INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE structures (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    description TEXT,
    structureType TEXT NOT NULL,
    cost_coins INTEGER NOT NULL DEFAULT 0,
    sell_price INTEGER NOT NULL DEFAULT 0,
    unlock_level INTEGER NOT NULL DEFAULT 1,
    max_level INTEGER NOT NULL DEFAULT 1,
    recipes TEXT NOT NULL DEFAULT '[]',
    isUpgradable INTEGER NOT NULL DEFAULT 0,
    xpTableId INTEGER NOT NULL DEFAULT 0,
    diamondXPTable INTEGER NOT NULL DEFAULT 0,
    icon TEXT
);

CREATE TABLE decorations (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    description TEXT,
    unlock_level INTEGER NOT NULL DEFAULT 1,
    coin_cost INTEGER NOT NULL DEFAULT 0,
    icon TEXT
);

CREATE TABLE star_maps (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    month INTEGER NOT NULL,
    prize INTEGER NOT NULL
);

CREATE TABLE text (
    id TEXT NOT NULL,
    language TEXT NOT NULL,
    text TEXT NOT NULL,
    PRIMARY KEY (id, language)
);

-- Celestial monsters (10, 11) are the only names starting with MONSTER_NAME_Z; 11 has no baby animation.
INSERT INTO monsters (id, name, description, adult_description, baby_anim, adult_anim, beds, unlock_level, available_to_purchase, coin_cost, sell_price, egg, genes, icon) VALUES
(1, 'MONSTER_NAME_BLOOMBA', 'MONSTER_DESC_BLOOMBA', 'MONSTER_ADULT_DESC_BLOOMBA', 'anim_bloomba|baby', 'anim_bloomba|adult', 1, 1, 1, 100, 50, 'eggs|egg_bloomba', '["plant"]', 'portraits|bloomba'),
(2, 'MONSTER_NAME_GUSTOON', 'MONSTER_DESC_GUSTOON', 'MONSTER_ADULT_DESC_GUSTOON', 'anim_gustoon|baby', 'anim_gustoon|adult', 1, 1, 1, 120, 60, 'eggs|egg_gustoon', '["air"]', 'portraits|gustoon'),
(3, 'MONSTER_NAME_CLODHOPPER', 'MONSTER_DESC_CLODHOPPER', 'MONSTER_ADULT_DESC_CLODHOPPER', 'anim_clodhopper|baby', 'anim_clodhopper|adult', 1, 2, 1, 150, 75, 'eggs|egg_clodhopper', '["earth"]', 'portraits|clodhopper'),
(4, 'MONSTER_NAME_DRIPSY', 'MONSTER_DESC_DRIPSY', 'MONSTER_ADULT_DESC_DRIPSY', 'anim_dripsy|baby', 'anim_dripsy|adult', 1, 3, 1, 180, 90, 'eggs|egg_dripsy', '["water"]', 'portraits|dripsy'),
(5, 'MONSTER_NAME_SHIVERKIN', 'MONSTER_DESC_SHIVERKIN', 'MONSTER_ADULT_DESC_SHIVERKIN', 'anim_shiverkin|baby', 'anim_shiverkin|adult', 1, 4, 1, 200, 100, 'eggs|egg_shiverkin', '["cold"]', 'portraits|shiverkin'),
(6, 'MONSTER_NAME_EMBERLING', 'MONSTER_DESC_EMBERLING', 'MONSTER_ADULT_DESC_EMBERLING', 'anim_emberling|baby', 'anim_emberling|adult', 1, 5, 1, 250, 125, 'eggs|egg_emberling', '["fire"]', 'portraits|emberling'),
(7, 'MONSTER_NAME_THORNGUST', 'MONSTER_DESC_THORNGUST', 'MONSTER_ADULT_DESC_THORNGUST', 'anim_thorngust|baby', 'anim_thorngust|adult', 2, 4, 0, 2, 300, 'eggs|egg_thorngust', '["air","plant"]', 'portraits|thorngust'),
(8, 'MONSTER_NAME_MUDSPLASH', 'MONSTER_DESC_MUDSPLASH', 'MONSTER_ADULT_DESC_MUDSPLASH', 'anim_mudsplash|baby', 'anim_mudsplash|adult', 2, 6, 0, 3, 450, 'eggs|egg_mudsplash', '["earth","water"]', 'portraits|mudsplash'),
(9, 'MONSTER_NAME_STEAMROAR', 'MONSTER_DESC_STEAMROAR', 'MONSTER_ADULT_DESC_STEAMROAR', 'anim_steamroar|baby', 'anim_steamroar|adult', 3, 9, 0, 5, 900, 'eggs|egg_steamroar', '["earth","water","fire"]', 'portraits|steamroar'),
(10, 'MONSTER_NAME_ZENITHA', 'MONSTER_DESC_ZENITHA', 'MONSTER_ADULT_DESC_ZENITHA', 'anim_zenitha|baby', 'anim_zenitha|adult', 4, 15, 0, 0, 1000, 'eggs|egg_zenitha', '["celestial"]', 'portraits|zenitha'),
(11, 'MONSTER_NAME_ZEPHYRINE', 'MONSTER_DESC_ZEPHYRINE', 'MONSTER_ADULT_DESC_ZEPHYRINE', NULL, 'anim_zephyrine|adult', 4, 15, 0, 0, 1000, 'eggs|egg_zephyrine', '["celestial"]', 'portraits|zephyrine');

-- Island 37 is the celestial island.
INSERT INTO islands (id, name, description, icon, teleport_level, earningMultiplier) VALUES
(1, 'ISLAND_NAME_MEADOW', 'ISLAND_DESC_MEADOW', 'islands|meadow', 1, 1),
(2, 'ISLAND_NAME_GLACIER', 'ISLAND_DESC_GLACIER', 'islands|glacier', 5, 1),
(3, 'ISLAND_NAME_CINDER', 'ISLAND_DESC_CINDER', 'islands|cinder', 10, 2),
(37, 'ISLAND_NAME_STARFALL', 'ISLAND_DESC_STARFALL', 'islands|starfall', 20, 3);

INSERT INTO island_monsters (island, monster) VALUES
(1, 1), (1, 2), (1, 3), (1, 7),
(2, 3), (2, 4), (2, 5), (2, 8),
(3, 3), (3, 6), (3, 9),
(37, 10), (37, 11);

-- (1,3,1) has the result as a parent and is left out of the result's combinations.
INSERT INTO breeding_info (monster_a, monster_b, monster_result, seconds) VALUES
(1, 2, 7, 3600),
(3, 4, 8, 7200),
(8, 6, 9, 14400),
(1, 3, 1, 600);

-- 10/11/12: beds and slots by level; 13: speed percent by level (x1000); 629: diamond cost of
-- multi-gene monsters, read at level = coin_cost (50 per step).
INSERT INTO xpTables (id, name, offset, exponent, scale, exponentBase, overrideValues) VALUES
(10, 'castle_beds', 0, 1000, 2000, 1000, '[{"level":1,"value":4000},{"level":2,"value":6000},{"level":3,"value":9000}]'),
(11, 'hotel_beds', 0, 1000, 2000, 1000, '[]'),
(12, 'vault_slots', 0, 1000, 3000, 1000, '[]'),
(13, 'nursery_speed', 0, 1000, 1000, 1000, '[{"level":1,"value":1000},{"level":2,"value":1250},{"level":3,"value":1500}]'),
(629, 'monster_diamond_cost', 0, 1000, 50000, 1000, '[]');

-- 547 is the level marker rewarded by upgrade recipes; 548 xp, 549 coins; 1-9 wonder mine loot.
INSERT INTO items (id, name, description, sell_price, icon) VALUES
(1, 'ITEM_NAME_SLIME', 'ITEM_DESC_SLIME', 2, 'items|slime'),
(2, 'ITEM_NAME_MUSHROOM', 'ITEM_DESC_MUSHROOM', 3, 'items|mushroom'),
(3, 'ITEM_NAME_HOT_PEPPER', 'ITEM_DESC_HOT_PEPPER', 5, 'items|hot_pepper'),
(4, 'ITEM_NAME_AMBER', 'ITEM_DESC_AMBER', 8, 'items|amber'),
(5, 'ITEM_NAME_GLITTER', 'ITEM_DESC_GLITTER', 10, 'items|glitter'),
(6, 'ITEM_NAME_SPRING', 'ITEM_DESC_SPRING', 12, 'items|spring'),
(7, 'ITEM_NAME_COPPER', 'ITEM_DESC_COPPER', 15, 'items|copper'),
(8, 'ITEM_NAME_DIAMONDS', 'ITEM_DESC_DIAMONDS', 0, 'items|diamonds'),
(9, 'ITEM_NAME_DICE', 'ITEM_DESC_DICE', 20, 'items|dice'),
(10, 'ITEM_NAME_PLANK', 'ITEM_DESC_PLANK', 6, 'items|plank'),
(11, 'ITEM_NAME_NAIL', 'ITEM_DESC_NAIL', 4, 'items|nail'),
(12, 'ITEM_NAME_BRICK', 'ITEM_DESC_BRICK', 7, 'items|brick'),
(547, 'ITEM_NAME_LEVEL', 'ITEM_DESC_LEVEL', 0, 'items|level'),
(548, 'ITEM_NAME_XP', 'ITEM_DESC_XP', 0, 'items|xp'),
(549, 'ITEM_NAME_COINS', 'ITEM_DESC_COINS', 0, 'items|coins');

-- Upgrade recipes reward item 547 with count = the level reached. Obstacle recipes: first
-- requirement count = removal cost, second reward count = xp.
INSERT INTO recipes (id, structureId, requirements, requirementCounts, rewards, rewardCounts, time, product) VALUES
(1001, 100, '[10,12]', '[5,3]', '[547]', '[2]', 3600, 547),
(1002, 100, '[10,12,11]', '[10,6,4]', '[547]', '[3]', 7200, 547),
(1011, 110, '[10,11]', '[8,8]', '[547]', '[2]', 3600, 547),
(1021, 120, '[7]', '[3]', '[547]', '[2]', 1800, 547),
(1101, 150, '[1]', '[2]', '[10]', '[1]', 60, 10),
(1102, 150, '[10,7]', '[2,1]', '[11]', '[3]', 120, 11),
(1103, 150, '[3,4]', '[1,1]', '[12]', '[1]', 180, 12),
(1201, 500, '[549]', '[250]', '[2,548]', '[1,5]', 300, 0),
(1202, 501, '[549]', '[400]', '[1,548]', '[2,7]', 600, 0),
(1301, 376, '[549]', '[1000]', '[1,2,3]', '[3,2,1]', 3600, 0);

-- 376 is the wonder mine. Names contain CASTLE/HOTEL/VAULT/OBSTACLE where the code tests for them.
INSERT INTO structures (id, name, description, structureType, cost_coins, sell_price, unlock_level, max_level, recipes, isUpgradable, xpTableId, diamondXPTable, icon) VALUES
(100, 'STRUCTURE_NAME_CASTLE', 'STRUCTURE_DESC_CASTLE', 'castle', 0, 0, 1, 3, '[1001,1002]', 1, 10, 0, 'structures|castle'),
(110, 'STRUCTURE_NAME_HOTEL', 'STRUCTURE_DESC_HOTEL', 'hotel', 5000, 2500, 4, 2, '[1011]', 1, 11, 0, 'structures|hotel'),
(120, 'STRUCTURE_NAME_VAULT', 'STRUCTURE_DESC_VAULT', 'vault', 2000, 1000, 3, 2, '[1021]', 1, 12, 0, 'structures|vault'),
(130, 'STRUCTURE_NAME_NURSERY', 'STRUCTURE_DESC_NURSERY', 'nursery', 500, 250, 1, 3, '[]', 1, 13, 0, 'structures|nursery'),
(140, 'STRUCTURE_NAME_WAREHOUSE', 'STRUCTURE_DESC_WAREHOUSE', 'warehouse', 800, 400, 2, 1, '[]', 0, 0, 0, 'structures|warehouse'),
(150, 'STRUCTURE_NAME_WORKSHOP', 'STRUCTURE_DESC_WORKSHOP', 'workshop', 1500, 750, 2, 1, '[1101,1102,1103]', 0, 0, 0, 'structures|workshop'),
(376, 'STRUCTURE_NAME_WONDER_MINE', 'STRUCTURE_DESC_WONDER_MINE', 'mine', 10000, 0, 8, 1, '[1301]', 0, 0, 0, 'structures|wonder_mine'),
(500, 'STRUCTURE_NAME_OBSTACLE_BOULDER', 'STRUCTURE_DESC_OBSTACLE_BOULDER', 'obstacle', 0, 0, 1, 1, '[1201]', 0, 0, 0, 'structures|boulder'),
(501, 'STRUCTURE_NAME_OBSTACLE_THICKET', 'STRUCTURE_DESC_OBSTACLE_THICKET', 'obstacle', 0, 0, 2, 1, '[1202]', 0, 0, 0, 'structures|thicket');

INSERT INTO decorations (id, name, description, unlock_level, coin_cost, icon) VALUES
(600, 'DECORATION_NAME_LANTERN', 'DECORATION_DESC_LANTERN', 1, 200, 'decorations|lantern'),
(601, 'DECORATION_NAME_BENCH', 'DECORATION_DESC_BENCH', 2, 350, 'decorations|bench'),
(602, 'DECORATION_NAME_FOUNTAIN', 'DECORATION_DESC_FOUNTAIN', 5, 1200, 'decorations|fountain');

INSERT INTO star_maps (id, name, month, prize) VALUES
(1, 'STARMAP_NAME_1', 1, 10),
(2, 'STARMAP_NAME_2', 2, 11);

INSERT INTO text (id, language, text) VALUES
('MONSTER_NAME_BLOOMBA', 'en', 'Bloomba'),
('MONSTER_DESC_BLOOMBA', 'en', 'A sprout that sways to every beat.'),
('MONSTER_ADULT_DESC_BLOOMBA', 'en', 'Grown up, Bloomba fills the meadow with petals.'),
('MONSTER_NAME_GUSTOON', 'en', 'Gustoon'),
('MONSTER_DESC_GUSTOON', 'en', 'A puff of wind with a grin.'),
('MONSTER_ADULT_DESC_GUSTOON', 'en', 'An adult Gustoon can whistle a whole chorus.'),
('MONSTER_NAME_CLODHOPPER', 'en', 'Clodhopper'),
('MONSTER_DESC_CLODHOPPER', 'en', 'It stomps in time.'),
('MONSTER_ADULT_DESC_CLODHOPPER', 'en', 'Its stomps now shake the hills.'),
('MONSTER_NAME_DRIPSY', 'en', 'Dripsy'),
('MONSTER_DESC_DRIPSY', 'en', 'A droplet that gurgles happily.'),
('MONSTER_ADULT_DESC_DRIPSY', 'en', 'Grown into a bubbling fountain.'),
('MONSTER_NAME_SHIVERKIN', 'en', 'Shiverkin'),
('MONSTER_DESC_SHIVERKIN', 'en', 'Its teeth chatter a rhythm.'),
('MONSTER_ADULT_DESC_SHIVERKIN', 'en', 'A frosty drummer.'),
('MONSTER_NAME_EMBERLING', 'en', 'Emberling'),
('MONSTER_DESC_EMBERLING', 'en', 'A spark with a crackling voice.'),
('MONSTER_ADULT_DESC_EMBERLING', 'en', 'A bonfire that sings.'),
('MONSTER_NAME_THORNGUST', 'en', 'Thorngust'),
('MONSTER_DESC_THORNGUST', 'en', 'Leaves swirl wherever it goes.'),
('MONSTER_ADULT_DESC_THORNGUST', 'en', 'A whirlwind of leaves and song.'),
('MONSTER_NAME_MUDSPLASH', 'en', 'Mudsplash'),
('MONSTER_DESC_MUDSPLASH', 'en', 'Loves puddles more than anything.'),
('MONSTER_ADULT_DESC_MUDSPLASH', 'en', 'A walking swamp with a deep voice.'),
('MONSTER_NAME_STEAMROAR', 'en', 'Steamroar'),
('MONSTER_DESC_STEAMROAR', 'en', 'It hisses and booms.'),
('MONSTER_ADULT_DESC_STEAMROAR', 'en', 'A geyser of sound.'),
('MONSTER_NAME_ZENITHA', 'en', 'Zenitha'),
('MONSTER_DESC_ZENITHA', 'en', 'A star that fell to sing with us.'),
('MONSTER_ADULT_DESC_ZENITHA', 'en', 'Shines brightest in its month.'),
('MONSTER_NAME_ZEPHYRINE', 'en', 'Zephyrine'),
('MONSTER_DESC_ZEPHYRINE', 'en', 'A comet with a long tail of notes.'),
('MONSTER_ADULT_DESC_ZEPHYRINE', 'en', 'Streaks across the sky each winter.'),
('ISLAND_NAME_MEADOW', 'en', 'Meadow Island'),
('ISLAND_DESC_MEADOW', 'en', 'Soft grass and gentle songs.'),
('ISLAND_NAME_GLACIER', 'en', 'Glacier Island'),
('ISLAND_DESC_GLACIER', 'en', 'Ice that rings like bells.'),
('ISLAND_NAME_CINDER', 'en', 'Cinder Island'),
('ISLAND_DESC_CINDER', 'en', 'Warm stones and crackling rhythms.'),
('ISLAND_NAME_STARFALL', 'en', 'Starfall Island'),
('ISLAND_DESC_STARFALL', 'en', 'Where the celestials gather.'),
('STRUCTURE_NAME_CASTLE', 'en', 'Castle'),
('STRUCTURE_DESC_CASTLE', 'en', 'Upgrade it to house more monsters.'),
('STRUCTURE_NAME_HOTEL', 'en', 'Hotel'),
('STRUCTURE_DESC_HOTEL', 'en', 'Rooms for visiting monsters.'),
('STRUCTURE_NAME_VAULT', 'en', 'Vault'),
('STRUCTURE_DESC_VAULT', 'en', 'Stores your treasures.'),
('STRUCTURE_NAME_NURSERY', 'en', 'Nursery'),
('STRUCTURE_DESC_NURSERY', 'en', 'Hatches eggs faster as it grows.'),
('STRUCTURE_NAME_WAREHOUSE', 'en', 'Warehouse'),
('STRUCTURE_DESC_WAREHOUSE', 'en', 'Holds your items.'),
('STRUCTURE_NAME_WORKSHOP', 'en', 'Workshop'),
('STRUCTURE_DESC_WORKSHOP', 'en', 'Turns raw goods into building parts.'),
('STRUCTURE_NAME_WONDER_MINE', 'en', 'Wonder Mine'),
('STRUCTURE_DESC_WONDER_MINE', 'en', 'Dig deeper for better loot.'),
('STRUCTURE_NAME_OBSTACLE_BOULDER', 'en', 'Boulder'),
('STRUCTURE_DESC_OBSTACLE_BOULDER', 'en', 'Clear it to make room.'),
('STRUCTURE_NAME_OBSTACLE_THICKET', 'en', 'Thicket'),
('STRUCTURE_DESC_OBSTACLE_THICKET', 'en', 'Clear it to make room.'),
('DECORATION_NAME_LANTERN', 'en', 'Lantern'),
('DECORATION_DESC_LANTERN', 'en', 'A paper lantern.'),
('DECORATION_NAME_BENCH', 'en', 'Bench'),
('DECORATION_DESC_BENCH', 'en', 'A place to sit and listen.'),
('DECORATION_NAME_FOUNTAIN', 'en', 'Fountain'),
('DECORATION_DESC_FOUNTAIN', 'en', 'Water that splashes in rhythm.'),
('ITEM_NAME_SLIME', 'en', 'Slime'),
('ITEM_DESC_SLIME', 'en', 'Sticky and green.'),
('ITEM_NAME_MUSHROOM', 'en', 'Mushroom'),
('ITEM_DESC_MUSHROOM', 'en', 'Found in damp tunnels.'),
('ITEM_NAME_HOT_PEPPER', 'en', 'Hot Pepper'),
('ITEM_DESC_HOT_PEPPER', 'en', 'Handle with care.'),
('ITEM_NAME_AMBER', 'en', 'Amber'),
('ITEM_DESC_AMBER', 'en', 'A golden stone.'),
('ITEM_NAME_GLITTER', 'en', 'Glitter'),
('ITEM_DESC_GLITTER', 'en', 'Sparkly dust.'),
('ITEM_NAME_SPRING', 'en', 'Spring'),
('ITEM_DESC_SPRING', 'en', 'Boing.'),
('ITEM_NAME_COPPER', 'en', 'Copper'),
('ITEM_DESC_COPPER', 'en', 'A shiny metal.'),
('ITEM_NAME_DIAMONDS', 'en', 'Diamonds'),
('ITEM_DESC_DIAMONDS', 'en', 'Precious gems.'),
('ITEM_NAME_DICE', 'en', 'Dice'),
('ITEM_DESC_DICE', 'en', 'Roll for luck.'),
('ITEM_NAME_PLANK', 'en', 'Plank'),
('ITEM_DESC_PLANK', 'en', 'A sturdy board.'),
('ITEM_NAME_NAIL', 'en', 'Nail'),
('ITEM_DESC_NAIL', 'en', 'Holds planks together.'),
('ITEM_NAME_BRICK', 'en', 'Brick'),
('ITEM_DESC_BRICK', 'en', 'Baked clay.'),
('ITEM_NAME_LEVEL', 'en', 'Level'),
('ITEM_DESC_LEVEL', 'en', 'The level a structure reaches.'),
('ITEM_NAME_XP', 'en', 'XP'),
('ITEM_DESC_XP', 'en', 'Experience points.'),
('ITEM_NAME_COINS', 'en', 'Coins'),
('ITEM_DESC_COINS', 'en', 'Spend them on everything.'),
('STARMAP_NAME_1', 'en', 'The Rising Star'),
('STARMAP_NAME_2', 'en', 'The Comet Trail');

COMMIT;
