-- Sample data set for the app's tests and runs: game context "msm1" (built into msm.sqlite3). All names and values are invented.
-- Text rows use language code 'en'. Entity ids: monsters 1000 + monster_id, structures 2000 + structure_id.
PRAGMA foreign_keys = OFF;
BEGIN TRANSACTION;

CREATE TABLE entities (
    entity_id INTEGER PRIMARY KEY,
    entity_type TEXT NOT NULL,
    name TEXT NOT NULL,
    description TEXT,
    graphic TEXT,
    xp INTEGER NOT NULL DEFAULT 0,
    cost_coins INTEGER NOT NULL DEFAULT 0,
    cost_diamonds INTEGER NOT NULL DEFAULT 0,
    cost_eth_currency INTEGER NOT NULL DEFAULT 0,
    cost_starpower INTEGER NOT NULL DEFAULT 0,
    level INTEGER NOT NULL DEFAULT 1,
    build_time INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE monsters (
    monster_id INTEGER PRIMARY KEY,
    entity_id INTEGER NOT NULL UNIQUE REFERENCES entities(entity_id),
    genes TEXT NOT NULL DEFAULT '',
    beds INTEGER NOT NULL DEFAULT 1,
    box_monster_requirements TEXT,
    happiness TEXT NOT NULL DEFAULT '[]',
    isRare INTEGER NOT NULL DEFAULT 0,
    class TEXT NOT NULL
);

CREATE TABLE structures (
    structure_id INTEGER PRIMARY KEY,
    entity_id INTEGER NOT NULL UNIQUE REFERENCES entities(entity_id),
    structure_type TEXT NOT NULL,
    extra TEXT,
    upgrades_to INTEGER NOT NULL DEFAULT 0,
    limit_to_island INTEGER NOT NULL DEFAULT 0
);

CREATE VIEW monsters_with_entities AS
SELECT m.monster_id, m.entity_id, e.name, e.description, m.genes, m.beds, e.level,
       m.box_monster_requirements, m.happiness, m.isRare, e.graphic, m.class, e.xp,
       e.cost_coins, e.cost_diamonds, e.cost_eth_currency, e.cost_starpower, e.build_time
FROM monsters m JOIN entities e ON e.entity_id = m.entity_id;

CREATE VIEW structures_with_entities AS
SELECT s.structure_id, s.entity_id, e.name, e.description, e.graphic, e.cost_coins,
       e.cost_eth_currency, e.cost_diamonds, e.cost_starpower, e.xp, s.structure_type,
       e.level, s.extra, s.upgrades_to, s.limit_to_island, e.build_time
FROM structures s JOIN entities e ON e.entity_id = s.entity_id;

CREATE TABLE genes (
    gene_letter TEXT PRIMARY KEY,
    gene_graphic TEXT NOT NULL
);

CREATE TABLE islands (
    island_id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    description TEXT,
    graphic TEXT,
    gene TEXT,
    level INTEGER NOT NULL DEFAULT 1,
    cost_coins INTEGER NOT NULL DEFAULT 0,
    cost_diamonds INTEGER NOT NULL DEFAULT 0,
    midi TEXT,
    castle_structure_id INTEGER NOT NULL DEFAULT 0,
    enabled INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE island_monsters (
    island INTEGER NOT NULL,
    monster INTEGER NOT NULL,
    PRIMARY KEY (island, monster)
);

CREATE TABLE monster_island_2_island_map (
    source_island INTEGER NOT NULL,
    source_monster INTEGER NOT NULL,
    dest_island INTEGER NOT NULL,
    dest_monster INTEGER NOT NULL
);

CREATE TABLE monster_levels (
    monster INTEGER NOT NULL,
    level INTEGER NOT NULL,
    food INTEGER NOT NULL DEFAULT 0,
    coins INTEGER NOT NULL DEFAULT 0,
    max_coins INTEGER NOT NULL DEFAULT 0,
    ethereal_currency INTEGER NOT NULL DEFAULT 0,
    max_ethereal INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (monster, level)
);

CREATE TABLE breeding_combinations (
    monster_1 INTEGER NOT NULL,
    monster_2 INTEGER NOT NULL,
    result INTEGER NOT NULL,
    simple_chance INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE monsters_rare_mapping (
    id INTEGER PRIMARY KEY,
    common_monster_id INTEGER NOT NULL,
    rare_monster_id INTEGER NOT NULL,
    monster_1 INTEGER NOT NULL,
    monster_2 INTEGER NOT NULL,
    simple_chance INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE underling_fill_times (
    monster_id INTEGER PRIMARY KEY,
    time_to_fill_sec INTEGER NOT NULL
);

CREATE TABLE text (
    id TEXT NOT NULL,
    language TEXT NOT NULL,
    text TEXT NOT NULL,
    PRIMARY KEY (id, language)
);

-- Monsters. 61 and 62 are the "composer" variants that stand on island 11 (same names as 1 and 2).
INSERT INTO entities (entity_id, entity_type, name, description, graphic, xp, cost_coins, cost_diamonds, cost_eth_currency, cost_starpower, level, build_time) VALUES
(1001, 'monster', 'MONSTER_PEBBLET', 'MONSTER_PEBBLET_DESC', '{"file":"monster_pebblet"}', 5, 300, 0, 0, 0, 1, 5),
(1002, 'monster', 'MONSTER_HUMMET', 'MONSTER_HUMMET_DESC', '{"file":"monster_hummet"}', 6, 350, 0, 0, 0, 2, 60),
(1003, 'monster', 'MONSTER_FLUTTERBUG', 'MONSTER_FLUTTERBUG_DESC', '{"file":"monster_flutterbug"}', 8, 500, 0, 0, 0, 4, 120),
(1004, 'monster', 'MONSTER_BRAMBLEBACK', 'MONSTER_BRAMBLEBACK_DESC', '{"file":"monster_brambleback"}', 20, 2500, 25, 0, 0, 4, 1800),
(1005, 'monster', 'MONSTER_RARE_BRAMBLEBACK', 'MONSTER_RARE_BRAMBLEBACK_DESC', '{"file":"monster_brambleback_rare"}', 40, 2500, 40, 0, 150, 10, 7200),
(1006, 'monster', 'MONSTER_WISPLING', 'MONSTER_WISPLING_DESC', '{"file":"monster_wispling"}', 15, 100, 20, 25, 0, 9, 600),
(1007, 'monster', 'MONSTER_GLOAMDRIFT', 'MONSTER_GLOAMDRIFT_DESC', '{"file":"monster_gloamdrift"}', 30, 200, 40, 75, 0, 12, 3600),
(1008, 'monster', 'MONSTER_MONOLITH_KING', 'MONSTER_MONOLITH_KING_DESC', '{"file":"monster_lgn_monolith_king"}', 500, 50000, 300, 0, 0, 15, 0),
(1009, 'monster', 'MONSTER_TOYBOX', 'MONSTER_TOYBOX_DESC', '{"file":"monster_toybox"}', 100, 10000, 0, 0, 0, 15, 0),
(1010, 'monster', 'MONSTER_ECHOLET', 'MONSTER_ECHOLET_DESC', '{"file":"monster_echolet"}', 100, 12000, 0, 0, 0, 20, 0),
(1011, 'monster', 'MONSTER_CLOCKWARD', 'MONSTER_CLOCKWARD_DESC', '{"file":"monster_clockward"}', 150, 0, 0, 500, 0, 25, 0),
(1012, 'monster', 'MONSTER_RARE_TOYBOX', 'MONSTER_RARE_TOYBOX_DESC', '{"file":"monster_toybox_rare"}', 200, 10000, 0, 0, 2000, 20, 0),
(1013, 'monster', 'MONSTER_PUMPKLING', 'MONSTER_PUMPKLING_DESC', '{"file":"monster_pumpkling"}', 25, 1000, 15, 0, 0, 6, 900),
(1014, 'monster', 'MONSTER_TUNEKEEPER', 'MONSTER_TUNEKEEPER_DESC', '{"file":"monster_tunekeeper"}', 30, 2000, 0, 0, 0, 8, 0),
(1015, 'monster', 'MONSTER_RELICORN', 'MONSTER_RELICORN_DESC', '{"file":"monster_relicorn"}', 10, 0, 0, 0, 0, 18, 0),
(1016, 'monster', 'MONSTER_RARE_WISPLING', 'MONSTER_RARE_WISPLING_DESC', '{"file":"monster_wispling_rare"}', 45, 100, 60, 40, 0, 14, 1200),
(1061, 'monster', 'MONSTER_PEBBLET', 'MONSTER_PEBBLET_DESC', '{"file":"composer_pebblet"}', 5, 300, 0, 0, 0, 1, 5),
(1062, 'monster', 'MONSTER_HUMMET', 'MONSTER_HUMMET_DESC', '{"file":"composer_hummet"}', 6, 350, 0, 0, 0, 2, 60);

-- happiness: JSON list of liked structure entities (entity = 2000 + structure_id).
INSERT INTO monsters (monster_id, entity_id, genes, beds, box_monster_requirements, happiness, isRare, class) VALUES
(1, 1001, 'A', 1, NULL, '[{"entity":2300,"value":1},{"entity":2301,"value":1}]', 0, 'CLASS_NATURAL'),
(2, 1002, 'B', 1, NULL, '[{"entity":2301,"value":1},{"entity":2220,"value":1}]', 0, 'CLASS_NATURAL'),
(3, 1003, 'C', 1, NULL, '[{"entity":2300,"value":1}]', 0, 'CLASS_NATURAL'),
(4, 1004, 'AB', 2, NULL, '[{"entity":2302,"value":1},{"entity":2303,"value":1}]', 0, 'CLASS_NATURAL'),
(5, 1005, 'AB', 2, NULL, '[{"entity":2302,"value":1}]', 1, 'CLASS_RARE_NATURAL'),
(6, 1006, 'G', 1, NULL, '[{"entity":2304,"value":1}]', 0, 'CLASS_ETHEREAL'),
(7, 1007, 'GJ', 2, NULL, '[{"entity":2304,"value":1},{"entity":2301,"value":1}]', 0, 'CLASS_ETHEREAL'),
(8, 1008, 'Q', 3, NULL, '[]', 0, 'CLASS_LEGENDARY'),
(9, 1009, 'F', 0, '[1,2,2,3]', '[]', 0, 'CLASS_SUPERNATURAL'),
(10, 1010, 'U', 0, '[1,2,3,3]', '[]', 0, 'CLASS_SUPERNATURAL'),
(11, 1011, 'T', 0, '[6,7,7]', '[]', 0, 'CLASS_SUPERETHEREAL'),
(12, 1012, 'F', 0, '[5,5,4]', '[]', 1, 'CLASS_RARE_SUPERNAT'),
(13, 1013, 'D', 1, NULL, '[{"entity":2300,"value":1}]', 0, 'CLASS_SEASON_HALLOWEEN'),
(14, 1014, 'E', 1, NULL, '[{"entity":2301,"value":1}]', 0, 'CLASS_DIPSTER'),
(15, 1015, 'O', 1, NULL, '[]', 0, 'CLASS_RELIC'),
(16, 1016, 'G', 1, NULL, '[{"entity":2304,"value":1}]', 1, 'CLASS_RARE_ETH'),
(61, 1061, 'A', 1, NULL, '[]', 0, 'CLASS_NATURAL'),
(62, 1062, 'B', 1, NULL, '[]', 0, 'CLASS_NATURAL');

-- Structures. Castle chains: 100>101>102 (island 1), 110>111>112 (2), 120>121 (3), 130 (4), 140 (5),
-- 150 (6), 160>161 (7), 170 (8), 180 (11), 190 (101, mirror of 1). Each obstacle shares its graphic
-- with one decoration (its price source).
INSERT INTO entities (entity_id, entity_type, name, description, graphic, xp, cost_coins, cost_diamonds, cost_eth_currency, cost_starpower, level, build_time) VALUES
(2100, 'structure', 'STRUCTURE_CASTLE_1', 'STRUCTURE_CASTLE_1_DESC', '{"file":"castle_1","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 1, 0),
(2101, 'structure', 'STRUCTURE_CASTLE_2', 'STRUCTURE_CASTLE_2_DESC', '{"file":"castle_2","anim":"castle_idle","storeAnim":"castle_store"}', 100, 25000, 0, 10, 0, 8, 3600),
(2102, 'structure', 'STRUCTURE_CASTLE_3', 'STRUCTURE_CASTLE_3_DESC', '{"file":"castle_3","anim":"castle_idle","storeAnim":"castle_store"}', 250, 0, 50, 0, 0, 14, 14400),
(2110, 'structure', 'STRUCTURE_CASTLE_1', 'STRUCTURE_CASTLE_1_DESC', '{"file":"castle_1_snow","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 1, 0),
(2111, 'structure', 'STRUCTURE_CASTLE_2', 'STRUCTURE_CASTLE_2_DESC', '{"file":"castle_2_snow","anim":"castle_idle","storeAnim":"castle_store"}', 100, 25000, 0, 10, 0, 9, 3600),
(2112, 'structure', 'STRUCTURE_CASTLE_3', 'STRUCTURE_CASTLE_3_DESC', '{"file":"castle_3_snow","anim":"castle_idle","storeAnim":"castle_store"}', 250, 0, 50, 0, 0, 14, 14400),
(2120, 'structure', 'STRUCTURE_CASTLE_1', 'STRUCTURE_CASTLE_1_DESC', '{"file":"castle_1_air","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 1, 0),
(2121, 'structure', 'STRUCTURE_CASTLE_2', 'STRUCTURE_CASTLE_2_DESC', '{"file":"castle_2_air","anim":"castle_idle","storeAnim":"castle_store"}', 100, 30000, 0, 0, 0, 10, 3600),
(2130, 'structure', 'STRUCTURE_CASTLE_1', 'STRUCTURE_CASTLE_1_DESC', '{"file":"castle_1_water","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 1, 0),
(2140, 'structure', 'STRUCTURE_CASTLE_1', 'STRUCTURE_CASTLE_1_DESC', '{"file":"castle_1_earth","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 1, 0),
(2150, 'structure', 'STRUCTURE_CASTLE_GOLD', 'STRUCTURE_CASTLE_GOLD_DESC', '{"file":"castle_gold","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 15, 0),
(2160, 'structure', 'STRUCTURE_CASTLE_ETHEREAL_1', 'STRUCTURE_CASTLE_ETHEREAL_1_DESC', '{"file":"castle_1_ethereal","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 9, 0),
(2161, 'structure', 'STRUCTURE_CASTLE_ETHEREAL_2', 'STRUCTURE_CASTLE_ETHEREAL_2_DESC', '{"file":"castle_2_ethereal","anim":"castle_idle","storeAnim":"castle_store"}', 150, 0, 0, 200, 0, 12, 7200),
(2170, 'structure', 'STRUCTURE_CASTLE_CRYSTAL', 'STRUCTURE_CASTLE_CRYSTAL_DESC', '{"file":"castle_crystal","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 20, 0),
(2180, 'structure', 'STRUCTURE_CASTLE_COMPOSER', 'STRUCTURE_CASTLE_COMPOSER_DESC', '{"file":"castle_composer","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 20, 0),
(2190, 'structure', 'STRUCTURE_CASTLE_1', 'STRUCTURE_CASTLE_1_DESC', '{"file":"castle_1_mirror","anim":"castle_idle","storeAnim":"castle_store"}', 0, 0, 0, 0, 0, 25, 0),
(2200, 'structure', 'STRUCTURE_BAKERY_1', 'STRUCTURE_BAKERY_1_DESC', '{"file":"bakery_1","anim":"bakery_idle","storeAnim":""}', 10, 400, 0, 0, 0, 2, 60),
(2201, 'structure', 'STRUCTURE_BAKERY_2', 'STRUCTURE_BAKERY_2_DESC', '{"file":"bakery_2","anim":"bakery_idle","storeAnim":""}', 30, 1000, 0, 20, 0, 6, 600),
(2210, 'structure', 'STRUCTURE_MINE_1', 'STRUCTURE_MINE_1_DESC', '{"file":"mine_1","anim":"mine_idle","storeAnim":""}', 50, 10000, 0, 0, 0, 7, 3600),
(2211, 'structure', 'STRUCTURE_MINE_2', 'STRUCTURE_MINE_2_DESC', '{"file":"mine_2","anim":"mine_idle","storeAnim":""}', 100, 0, 20, 0, 0, 12, 7200),
(2220, 'structure', 'STRUCTURE_TORCH', 'STRUCTURE_TORCH_DESC', '{"file":"torch","anim":"torch_flame","storeAnim":""}', 5, 0, 5, 0, 0, 5, 0),
(2230, 'structure', 'STRUCTURE_HOTEL', 'STRUCTURE_HOTEL_DESC', '{"file":"hotel","anim":"","storeAnim":""}', 200, 50000, 0, 0, 0, 12, 28800),
(2240, 'structure', 'STRUCTURE_BREEDING_NEST', 'STRUCTURE_BREEDING_NEST_DESC', '{"file":"breeding_nest","anim":"","storeAnim":""}', 5, 250, 0, 0, 0, 1, 300),
(2250, 'structure', 'STRUCTURE_NURSERY', 'STRUCTURE_NURSERY_DESC', '{"file":"nursery","anim":"","storeAnim":""}', 5, 200, 0, 0, 0, 1, 300),
(2260, 'structure', 'STRUCTURE_HAPPY_TREE', 'STRUCTURE_HAPPY_TREE_DESC', '{"file":"happy_tree","anim":"","storeAnim":""}', 100, 5000, 0, 0, 0, 10, 3600),
(2295, 'structure', 'DECORATION_STARROCKS', 'DECORATION_STARROCKS_DESC', '{"file":"starrocks_1","anim":"","storeAnim":""}', 10, 0, 0, 0, 50, 5, 0),
(2296, 'structure', 'DECORATION_STARROCKS', 'DECORATION_STARROCKS_DESC', '{"file":"starrocks_2_snow","anim":"","storeAnim":""}', 10, 0, 0, 0, 50, 9, 0),
(2297, 'structure', 'DECORATION_STARROCKS', 'DECORATION_STARROCKS_DESC', '{"file":"starrocks_3_air","anim":"","storeAnim":""}', 10, 0, 0, 0, 50, 10, 0),
(2298, 'structure', 'DECORATION_STARROCKS', 'DECORATION_STARROCKS_DESC', '{"file":"starrocks_4_water","anim":"","storeAnim":""}', 10, 0, 0, 0, 50, 12, 0),
(2299, 'structure', 'DECORATION_STARROCKS', 'DECORATION_STARROCKS_DESC', '{"file":"starrocks_5_earth","anim":"","storeAnim":""}', 10, 0, 0, 0, 50, 15, 0),
(2300, 'structure', 'DECORATION_FLOWERPOT', 'DECORATION_FLOWERPOT_DESC', '{"file":"deco_flowerpot","anim":"","storeAnim":""}', 2, 150, 0, 0, 0, 1, 0),
(2301, 'structure', 'DECORATION_LAMPPOST', 'DECORATION_LAMPPOST_DESC', '{"file":"deco_lamppost","anim":"","storeAnim":""}', 5, 0, 10, 0, 0, 3, 0),
(2302, 'structure', 'DECORATION_SNOWY_ROCK', 'DECORATION_SNOWY_ROCK_DESC', '{"file":"obstacle_rock_snow","anim":"","storeAnim":""}', 4, 2000, 4, 0, 0, 5, 0),
(2303, 'structure', 'DECORATION_OLD_TREE', 'DECORATION_OLD_TREE_DESC', '{"file":"obstacle_tree","anim":"","storeAnim":""}', 3, 1500, 3, 0, 0, 4, 0),
(2304, 'structure', 'DECORATION_GLOW_CRYSTAL', 'DECORATION_GLOW_CRYSTAL_DESC', '{"file":"obstacle_crystal_ethereal","anim":"","storeAnim":""}', 6, 0, 6, 60, 0, 9, 0),
(2305, 'structure', 'DECORATION_SUGAR_LUMP', 'DECORATION_SUGAR_LUMP_DESC', '{"file":"obstacle_lump_shuga","anim":"","storeAnim":""}', 2, 800, 2, 0, 0, 6, 0),
(2400, 'structure', 'OBSTACLE_SNOWY_ROCK', 'OBSTACLE_SNOWY_ROCK_DESC', '{"file":"obstacle_rock_snow","anim":"","storeAnim":""}', 20, 1000, 0, 0, 0, 2, 3600),
(2401, 'structure', 'OBSTACLE_OLD_TREE', 'OBSTACLE_OLD_TREE_DESC', '{"file":"obstacle_tree","anim":"","storeAnim":""}', 10, 500, 0, 0, 0, 1, 1800),
(2402, 'structure', 'OBSTACLE_GLOW_CRYSTAL', 'OBSTACLE_GLOW_CRYSTAL_DESC', '{"file":"obstacle_crystal_ethereal","anim":"","storeAnim":""}', 30, 0, 0, 40, 0, 9, 7200),
(2403, 'structure', 'OBSTACLE_SUGAR_LUMP', 'OBSTACLE_SUGAR_LUMP_DESC', '{"file":"obstacle_lump_shuga","anim":"","storeAnim":""}', 15, 750, 0, 0, 0, 6, 5400);

-- extra: castle {"beds"}, hotel {"capacity"}, bakery {"food_options":[...]}, mine {"time" (minutes), "diamonds"}.
INSERT INTO structures (structure_id, entity_id, structure_type, extra, upgrades_to, limit_to_island) VALUES
(100, 2100, 'castle', '{"beds":4}', 101, 1),
(101, 2101, 'castle', '{"beds":8}', 102, 1),
(102, 2102, 'castle', '{"beds":12}', 0, 1),
(110, 2110, 'castle', '{"beds":4}', 111, 2),
(111, 2111, 'castle', '{"beds":8}', 112, 2),
(112, 2112, 'castle', '{"beds":12}', 0, 2),
(120, 2120, 'castle', '{"beds":4}', 121, 3),
(121, 2121, 'castle', '{"beds":8}', 0, 3),
(130, 2130, 'castle', '{"beds":6}', 0, 4),
(140, 2140, 'castle', '{"beds":6}', 0, 5),
(150, 2150, 'castle', '{"beds":20}', 0, 6),
(160, 2160, 'castle', '{"beds":4}', 161, 7),
(161, 2161, 'castle', '{"beds":8}', 0, 7),
(170, 2170, 'castle', '{"beds":99}', 0, 8),
(180, 2180, 'castle', '{"beds":10}', 0, 11),
(190, 2190, 'castle', '{"beds":4}', 0, 101),
(200, 2200, 'bakery', '{"food_options":[{"id":1,"food":5,"cost":25,"time":30,"xp":1,"label":"FOOD_LABEL_SNACK"},{"id":2,"food":25,"cost":100,"time":300,"xp":3,"label":"FOOD_LABEL_MEAL"}]}', 201, 0),
(201, 2201, 'bakery', '{"food_options":[{"id":1,"food":5,"cost":25,"time":30,"xp":1,"label":"FOOD_LABEL_SNACK"},{"id":2,"food":25,"cost":100,"time":300,"xp":3,"label":"FOOD_LABEL_MEAL"},{"id":3,"food":120,"cost":400,"time":3600,"xp":10,"label":"FOOD_LABEL_FEAST"}]}', 0, 0),
(210, 2210, 'mine', '{"time":480,"diamonds":1}', 211, 0),
(211, 2211, 'mine', '{"time":420,"diamonds":2}', 0, 0),
(220, 2220, 'torch', NULL, 0, 0),
(230, 2230, 'hotel', '{"capacity":10}', 0, 1),
(240, 2240, 'breeding', NULL, 0, 0),
(250, 2250, 'nursery', NULL, 0, 0),
(260, 2260, 'happiness_tree', NULL, 0, 0),
(295, 2295, 'decoration', NULL, 0, 1),
(296, 2296, 'decoration', NULL, 0, 2),
(297, 2297, 'decoration', NULL, 0, 3),
(298, 2298, 'decoration', NULL, 0, 4),
(299, 2299, 'decoration', NULL, 0, 5),
(300, 2300, 'decoration', NULL, 0, 0),
(301, 2301, 'decoration', NULL, 0, 0),
(302, 2302, 'decoration', NULL, 0, 0),
(303, 2303, 'decoration', NULL, 0, 0),
(304, 2304, 'decoration', NULL, 0, 7),
(305, 2305, 'decoration', NULL, 0, 0),
(400, 2400, 'obstacle', NULL, 0, 2),
(401, 2401, 'obstacle', NULL, 0, 1),
(402, 2402, 'obstacle', NULL, 0, 7),
(403, 2403, 'obstacle', NULL, 0, 3);

INSERT INTO genes (gene_letter, gene_graphic) VALUES
('A', 'gene_a'), ('B', 'gene_b'), ('C', 'gene_c'), ('D', 'gene_d'), ('E', 'gene_e'),
('F', 'gene_f'), ('G', 'gene_g'), ('J', 'gene_j'), ('K', 'gene_k'), ('L', 'gene_l'),
('M', 'gene_m'), ('O', 'gene_o'), ('Q', 'gene_q'), ('T', 'gene_t'), ('U', 'gene_u'),
('Z', 'gene_z');

-- Island 6 holds the naturals (gold list), 7 the ethereals, 8 the legendary (built from graphics,
-- no resident rows), 11 the composer variants, 101 mirrors island 1.
INSERT INTO islands (island_id, name, description, graphic, gene, level, cost_coins, cost_diamonds, midi, castle_structure_id, enabled) VALUES
(1, 'ISLAND_1', 'ISLAND_1_DESC', '{"file":"island_1","tileset":"tiles_1","bg":"bg_1"}', 'A', 1, 0, 0, 'island_1.mid', 100, 1),
(2, 'ISLAND_2', 'ISLAND_2_DESC', '{"file":"island_2_snow","tileset":"tiles_2","bg":"bg_2"}', 'B', 9, 25000, 0, 'island_2.mid', 110, 1),
(3, 'ISLAND_3', 'ISLAND_3_DESC', '{"file":"island_3_air","tileset":"tiles_3","bg":"bg_3"}', 'C', 10, 50000, 0, 'island_3.mid', 120, 1),
(4, 'ISLAND_4', 'ISLAND_4_DESC', '{"file":"island_4_water","tileset":"tiles_4","bg":"bg_4"}', 'D', 12, 100000, 0, 'island_4.mid', 130, 1),
(5, 'ISLAND_5', 'ISLAND_5_DESC', '{"file":"island_5_earth","tileset":"tiles_5","bg":"bg_5"}', 'E', 15, 250000, 0, 'island_5.mid', 140, 1),
(6, 'ISLAND_GOLD', 'ISLAND_GOLD_DESC', '{"file":"island_gold","tileset":"tiles_gold","bg":"bg_gold"}', '', 15, 0, 100, 'island_gold.mid', 150, 1),
(7, 'ISLAND_ETHEREAL', 'ISLAND_ETHEREAL_DESC', '{"file":"island_ethereal","tileset":"tiles_eth","bg":"bg_eth"}', 'G', 9, 0, 50, 'island_ethereal.mid', 160, 1),
(8, 'ISLAND_LEGENDARY', 'ISLAND_LEGENDARY_DESC', '{"file":"island_legendary","tileset":"tiles_lgn","bg":"bg_lgn"}', 'Q', 20, 0, 200, 'island_legendary.mid', 170, 1),
(11, 'ISLAND_COMPOSER', 'ISLAND_COMPOSER_DESC', '{"file":"island_composer","tileset":"tiles_comp","bg":"bg_comp"}', '', 20, 0, 0, 'island_composer.mid', 180, 1),
(101, 'ISLAND_1_MIRROR', 'ISLAND_1_MIRROR_DESC', '{"file":"island_1_mirror","tileset":"tiles_1","bg":"bg_1"}', 'A', 25, 0, 0, 'island_1.mid', 190, 1);

INSERT INTO island_monsters (island, monster) VALUES
(1, 1), (1, 2), (1, 4), (1, 5), (1, 9), (1, 12), (1, 14),
(2, 1), (2, 3), (2, 10), (2, 13),
(3, 2), (3, 3), (3, 8), (3, 15),
(4, 1), (4, 2), (4, 13),
(5, 3), (5, 4),
(6, 1), (6, 2), (6, 3), (6, 4), (6, 5),
(7, 4), (7, 6), (7, 7), (7, 11), (7, 16),
(11, 61), (11, 62);

-- (1,1) stands on island 11 as composer variant 61; (1,4) visits island 7 as itself.
INSERT INTO monster_island_2_island_map (source_island, source_monster, dest_island, dest_monster) VALUES
(1, 1, 11, 61),
(1, 4, 7, 4);

INSERT INTO monster_levels (monster, level, food, coins, max_coins, ethereal_currency, max_ethereal) VALUES
(1, 1, 0, 3, 30, 0, 0), (1, 2, 5, 5, 60, 0, 0), (1, 3, 10, 8, 100, 0, 0),
(2, 1, 0, 4, 40, 0, 0), (2, 2, 6, 6, 70, 0, 0),
(3, 1, 0, 5, 50, 0, 0),
(4, 1, 0, 10, 300, 0, 0), (4, 2, 12, 14, 450, 0, 0),
(5, 1, 0, 15, 500, 0, 0),
(6, 1, 0, 0, 0, 2, 20), (6, 2, 8, 0, 0, 3, 30),
(7, 1, 0, 0, 0, 4, 40),
(8, 1, 0, 50, 5000, 0, 0),
(9, 1, 0, 30, 1500, 0, 0),
(13, 1, 0, 8, 200, 0, 0),
(16, 1, 0, 0, 0, 5, 60);

-- (1,3,1,0) has a zero chance and is skipped; (4,1,4) has the result as a parent.
INSERT INTO breeding_combinations (monster_1, monster_2, result, simple_chance) VALUES
(1, 2, 4, 60),
(1, 2, 1, 20),
(1, 2, 2, 20),
(2, 3, 3, 50),
(2, 3, 2, 50),
(1, 3, 1, 0),
(6, 3, 7, 40),
(4, 1, 4, 50),
(4, 1, 1, 50);

INSERT INTO monsters_rare_mapping (id, common_monster_id, rare_monster_id, monster_1, monster_2, simple_chance) VALUES
(1, 4, 5, 1, 2, 10),
(2, 6, 16, 6, 3, 5),
(3, 6, 16, 6, 7, 0);

INSERT INTO underling_fill_times (monster_id, time_to_fill_sec) VALUES
(10, 172800),
(11, 259200);

INSERT INTO text (id, language, text) VALUES
('MONSTER_PEBBLET', 'en', 'Pebblet'),
('MONSTER_PEBBLET_DESC', 'en', 'A round little stone that hums when it rolls.'),
('MONSTER_HUMMET', 'en', 'Hummet'),
('MONSTER_HUMMET_DESC', 'en', 'Hummet keeps the beat by tapping its helmet.'),
('MONSTER_FLUTTERBUG', 'en', 'Flutterbug'),
('MONSTER_FLUTTERBUG_DESC', 'en', 'Its wings whistle a tune in the breeze.'),
('MONSTER_BRAMBLEBACK', 'en', 'Brambleback'),
('MONSTER_BRAMBLEBACK_DESC', 'en', 'A thorny fellow with a gentle bass voice.'),
('MONSTER_RARE_BRAMBLEBACK', 'en', 'Rare Brambleback'),
('MONSTER_RARE_BRAMBLEBACK_DESC', 'en', 'A Brambleback whose thorns bloom with flowers.'),
('MONSTER_WISPLING', 'en', 'Wispling'),
('MONSTER_WISPLING_DESC', 'en', 'A drifting light that chimes softly.'),
('MONSTER_RARE_WISPLING', 'en', 'Rare Wispling'),
('MONSTER_RARE_WISPLING_DESC', 'en', 'A Wispling that glows in two colours.'),
('MONSTER_GLOAMDRIFT', 'en', 'Gloamdrift'),
('MONSTER_GLOAMDRIFT_DESC', 'en', 'It sings only at dusk.'),
('MONSTER_MONOLITH_KING', 'en', 'Monolith King'),
('MONSTER_MONOLITH_KING_DESC', 'en', 'An ancient giant of carved stone.'),
('MONSTER_TOYBOX', 'en', 'Toybox'),
('MONSTER_TOYBOX_DESC', 'en', 'A box that plays every song it is fed.'),
('MONSTER_TOYBOX_DESC_INACTIVE', 'en', 'Feed it monsters to wake it up.'),
('MONSTER_RARE_TOYBOX', 'en', 'Rare Toybox'),
('MONSTER_RARE_TOYBOX_DESC', 'en', 'A golden Toybox.'),
('MONSTER_RARE_TOYBOX_DESC_INACTIVE', 'en', 'Feed it rare monsters to wake it up.'),
('MONSTER_ECHOLET', 'en', 'Echolet'),
('MONSTER_ECHOLET_DESC', 'en', 'A statue that repeats whatever it hears.'),
('MONSTER_ECHOLET_DESC_INACTIVE', 'en', 'Fill the statue with eggs before time runs out.'),
('MONSTER_CLOCKWARD', 'en', 'Clockward'),
('MONSTER_CLOCKWARD_DESC', 'en', 'It ticks in perfect time.'),
('MONSTER_CLOCKWARD_DESC_INACTIVE', 'en', 'Wind it up with ethereal eggs.'),
('MONSTER_PUMPKLING', 'en', 'Pumpkling'),
('MONSTER_PUMPKLING_DESC', 'en', 'A spooky squash that visits once a year.'),
('MONSTER_TUNEKEEPER', 'en', 'Tunekeeper'),
('MONSTER_TUNEKEEPER_DESC', 'en', 'It trades tunes for keys.'),
('MONSTER_RELICORN', 'en', 'Relicorn'),
('MONSTER_RELICORN_DESC', 'en', 'Bought with relics dug from old ruins.'),
('CLASS_NATURAL', 'en', 'Natural'),
('CLASS_RARE_NATURAL', 'en', 'Rare Natural'),
('CLASS_ETHEREAL', 'en', 'Ethereal'),
('CLASS_RARE_ETH', 'en', 'Rare Ethereal'),
('CLASS_SUPERNATURAL', 'en', 'Supernatural'),
('CLASS_RARE_SUPERNAT', 'en', 'Rare Supernatural'),
('CLASS_SUPERETHEREAL', 'en', 'Superethereal'),
('CLASS_LEGENDARY', 'en', 'Legendary'),
('CLASS_SEASON_HALLOWEEN', 'en', 'Seasonal'),
('CLASS_DIPSTER', 'en', 'Dipster'),
('CLASS_RELIC', 'en', 'Relic'),
('ISLAND_1', 'en', 'Pebble Isle'),
('ISLAND_1_DESC', 'en', 'The first island, green and friendly.'),
('ISLAND_2', 'en', 'Frost Isle'),
('ISLAND_2_DESC', 'en', 'A snowy island with crisp echoes.'),
('ISLAND_3', 'en', 'Breeze Isle'),
('ISLAND_3_DESC', 'en', 'Windy cliffs high above the clouds.'),
('ISLAND_4', 'en', 'Tide Isle'),
('ISLAND_4_DESC', 'en', 'A lagoon island full of splashes.'),
('ISLAND_5', 'en', 'Clay Isle'),
('ISLAND_5_DESC', 'en', 'Warm red earth and deep drums.'),
('ISLAND_GOLD', 'en', 'Gold Isle'),
('ISLAND_GOLD_DESC', 'en', 'Where the finest singers are honoured.'),
('ISLAND_ETHEREAL', 'en', 'Glimmer Isle'),
('ISLAND_ETHEREAL_DESC', 'en', 'A floating island of glowing crystals.'),
('ISLAND_LEGENDARY', 'en', 'Crown Isle'),
('ISLAND_LEGENDARY_DESC', 'en', 'Home of the legendary giants.'),
('ISLAND_COMPOSER', 'en', 'Composer Isle'),
('ISLAND_COMPOSER_DESC', 'en', 'Write your own songs here.'),
('ISLAND_1_MIRROR', 'en', 'Mirror Pebble Isle'),
('ISLAND_1_MIRROR_DESC', 'en', 'Pebble Isle, reflected.'),
('ISLAND_SHUGA', 'en', 'Sugar Isle'),
('STRUCTURE_CASTLE_1', 'en', 'Small Castle'),
('STRUCTURE_CASTLE_1_DESC', 'en', 'A cosy castle with a few beds.'),
('STRUCTURE_CASTLE_2', 'en', 'Castle'),
('STRUCTURE_CASTLE_2_DESC', 'en', 'More room for more monsters.'),
('STRUCTURE_CASTLE_3', 'en', 'Grand Castle'),
('STRUCTURE_CASTLE_3_DESC', 'en', 'The biggest castle on the island.'),
('STRUCTURE_CASTLE_GOLD', 'en', 'Gold Castle'),
('STRUCTURE_CASTLE_GOLD_DESC', 'en', 'A shining hall for honoured singers.'),
('STRUCTURE_CASTLE_ETHEREAL_1', 'en', 'Glimmer Castle'),
('STRUCTURE_CASTLE_ETHEREAL_1_DESC', 'en', 'A castle of floating crystal.'),
('STRUCTURE_CASTLE_ETHEREAL_2', 'en', 'Great Glimmer Castle'),
('STRUCTURE_CASTLE_ETHEREAL_2_DESC', 'en', 'An even brighter crystal castle.'),
('STRUCTURE_CASTLE_CRYSTAL', 'en', 'Crystal Castle'),
('STRUCTURE_CASTLE_CRYSTAL_DESC', 'en', 'It never runs out of room.'),
('STRUCTURE_CASTLE_COMPOSER', 'en', 'Composer Castle'),
('STRUCTURE_CASTLE_COMPOSER_DESC', 'en', 'Keeps your songs safe.'),
('STRUCTURE_BAKERY_1', 'en', 'Bakery'),
('STRUCTURE_BAKERY_1_DESC', 'en', 'Bakes treats that help monsters grow.'),
('STRUCTURE_BAKERY_2', 'en', 'Big Bakery'),
('STRUCTURE_BAKERY_2_DESC', 'en', 'Bakes bigger treats, faster.'),
('STRUCTURE_MINE_1', 'en', 'Mine'),
('STRUCTURE_MINE_1_DESC', 'en', 'Digs up a diamond now and then.'),
('STRUCTURE_MINE_2', 'en', 'Deep Mine'),
('STRUCTURE_MINE_2_DESC', 'en', 'Digs up more diamonds, more often.'),
('STRUCTURE_TORCH', 'en', 'Torch'),
('STRUCTURE_TORCH_DESC', 'en', 'Light it to bring luck to breeding.'),
('STRUCTURE_HOTEL', 'en', 'Hotel'),
('STRUCTURE_HOTEL_DESC', 'en', 'Guests stay here between songs.'),
('STRUCTURE_BREEDING_NEST', 'en', 'Breeding Nest'),
('STRUCTURE_BREEDING_NEST_DESC', 'en', 'Two monsters meet here to make an egg.'),
('STRUCTURE_NURSERY', 'en', 'Nursery'),
('STRUCTURE_NURSERY_DESC', 'en', 'Eggs hatch here.'),
('STRUCTURE_HAPPY_TREE', 'en', 'Happy Tree'),
('STRUCTURE_HAPPY_TREE_DESC', 'en', 'Makes every monster nearby happier.'),
('DECORATION_STARROCKS', 'en', 'Star Rocks'),
('DECORATION_STARROCKS_DESC', 'en', 'Rocks that sparkle at night; each island has its own.'),
('DECORATION_FLOWERPOT', 'en', 'Flowerpot'),
('DECORATION_FLOWERPOT_DESC', 'en', 'A pot of singing flowers.'),
('DECORATION_LAMPPOST', 'en', 'Lamppost'),
('DECORATION_LAMPPOST_DESC', 'en', 'A warm light for evening songs.'),
('DECORATION_SNOWY_ROCK', 'en', 'Snowy Rock'),
('DECORATION_SNOWY_ROCK_DESC', 'en', 'A frosty boulder, placed on purpose.'),
('DECORATION_OLD_TREE', 'en', 'Old Tree'),
('DECORATION_OLD_TREE_DESC', 'en', 'A gnarled tree for shade.'),
('DECORATION_GLOW_CRYSTAL', 'en', 'Glow Crystal'),
('DECORATION_GLOW_CRYSTAL_DESC', 'en', 'A crystal that pulses with light.'),
('DECORATION_SUGAR_LUMP', 'en', 'Sugar Lump'),
('DECORATION_SUGAR_LUMP_DESC', 'en', 'A sweet boulder.'),
('OBSTACLE_SNOWY_ROCK', 'en', 'Snowy Rock'),
('OBSTACLE_SNOWY_ROCK_DESC', 'en', 'Clear it to make room.'),
('OBSTACLE_OLD_TREE', 'en', 'Old Tree'),
('OBSTACLE_OLD_TREE_DESC', 'en', 'Clear it to make room.'),
('OBSTACLE_GLOW_CRYSTAL', 'en', 'Glow Crystal'),
('OBSTACLE_GLOW_CRYSTAL_DESC', 'en', 'Clear it with shards.'),
('OBSTACLE_SUGAR_LUMP', 'en', 'Sugar Lump'),
('OBSTACLE_SUGAR_LUMP_DESC', 'en', 'Clear it to make room.'),
('FOOD_LABEL_SNACK', 'en', 'Snack'),
('FOOD_LABEL_MEAL', 'en', 'Meal'),
('FOOD_LABEL_FEAST', 'en', 'Feast');

COMMIT;
