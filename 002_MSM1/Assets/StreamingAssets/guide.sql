-- Sample data set for the app's tests and runs: shared guide data for both game contexts (built into guide.sqlite3). All names and values are invented.
-- Text rows use language code 'en'; the games look here when their own text table lacks a key.
BEGIN TRANSACTION;

CREATE TABLE text (
    id TEXT NOT NULL,
    language TEXT NOT NULL,
    text TEXT NOT NULL,
    PRIMARY KEY (id, language)
);

-- name and description are text keys; graphic is a sprite reference "bundle|sprite".
CREATE TABLE currencyMSM1 (
    name TEXT NOT NULL,
    description TEXT,
    graphic TEXT
);

CREATE TABLE currencyMSM2 (
    name TEXT NOT NULL,
    description TEXT,
    graphic TEXT
);

-- Extras are linked from structures and islands by id; graphic may be NULL (no image).
CREATE TABLE extra (
    id INTEGER PRIMARY KEY,
    title TEXT NOT NULL,
    description TEXT,
    graphic TEXT
);

INSERT INTO currencyMSM1 (name, description, graphic) VALUES
('CURRENCY_COINS', 'CURRENCY_COINS_DESC', 'currency|coins'),
('CURRENCY_DIAMONDS', 'CURRENCY_DIAMONDS_DESC', 'currency|diamonds'),
('CURRENCY_FOOD', 'CURRENCY_FOOD_DESC', 'currency|food'),
('CURRENCY_ETHEREAL', 'CURRENCY_ETHEREAL_DESC', 'currency|shards'),
('CURRENCY_STARPOWER', 'CURRENCY_STARPOWER_DESC', 'currency|starpower'),
('CURRENCY_KEYS', 'CURRENCY_KEYS_DESC', 'currency|keys'),
('CURRENCY_RELICS', 'CURRENCY_RELICS_DESC', 'currency|relics');

INSERT INTO currencyMSM2 (name, description, graphic) VALUES
('CURRENCY_COINS', 'CURRENCY_COINS_DESC', 'currency|coins_2'),
('CURRENCY_DIAMONDS', 'CURRENCY_DIAMONDS_DESC', 'currency|diamonds'),
('CURRENCY_FOOD', 'CURRENCY_FOOD_DESC', 'currency|food_2'),
('CURRENCY_STARDUST', 'CURRENCY_STARDUST_DESC', 'currency|stardust');

INSERT INTO extra (id, title, description, graphic) VALUES
(1, 'EXTRA_TORCH_TITLE', 'EXTRA_TORCH_DESC', 'extras|torch_tip'),
(2, 'EXTRA_BAKERY_TITLE', 'EXTRA_BAKERY_DESC', 'extras|bakery_tip'),
(3, 'EXTRA_MINE_TITLE', 'EXTRA_MINE_DESC', NULL),
(4, 'EXTRA_MIRROR_TITLE', 'EXTRA_MIRROR_DESC', 'extras|mirror_tip'),
(5, 'EXTRA_WORKSHOP_TITLE', 'EXTRA_WORKSHOP_DESC', NULL);

INSERT INTO text (id, language, text) VALUES
('CURRENCY_COINS', 'en', 'Coins'),
('CURRENCY_COINS_DESC', 'en', 'Earned by monsters as they sing; spent on almost everything.'),
('CURRENCY_DIAMONDS', 'en', 'Diamonds'),
('CURRENCY_DIAMONDS_DESC', 'en', 'Rare gems for speeding things up and special purchases.'),
('CURRENCY_FOOD', 'en', 'Food'),
('CURRENCY_FOOD_DESC', 'en', 'Feed it to monsters so they level up.'),
('CURRENCY_ETHEREAL', 'en', 'Shards'),
('CURRENCY_ETHEREAL_DESC', 'en', 'Crystal shards earned by ethereal monsters.'),
('CURRENCY_STARPOWER', 'en', 'Starpower'),
('CURRENCY_STARPOWER_DESC', 'en', 'Earned from star rocks and spent on rare monsters.'),
('CURRENCY_KEYS', 'en', 'Keys'),
('CURRENCY_KEYS_DESC', 'en', 'Won from minigames; they buy dipster monsters.'),
('CURRENCY_RELICS', 'en', 'Relics'),
('CURRENCY_RELICS_DESC', 'en', 'Ancient pieces dug up from the ruins.'),
('CURRENCY_STARDUST', 'en', 'Stardust'),
('CURRENCY_STARDUST_DESC', 'en', 'Collected when celestial monsters sing.'),
('EXTRA_TORCH_TITLE', 'en', 'Lighting torches'),
('EXTRA_TORCH_DESC', 'en', 'A lit torch raises the chance of rare eggs on its island.'),
('EXTRA_BAKERY_TITLE', 'en', 'Baking tips'),
('EXTRA_BAKERY_DESC', 'en', 'Bake long recipes overnight for the most food.'),
('EXTRA_MINE_TITLE', 'en', 'Mining tips'),
('EXTRA_MINE_DESC', 'en', 'Collect from the mine often; it stops digging when full.'),
('EXTRA_MIRROR_TITLE', 'en', 'Mirror islands'),
('EXTRA_MIRROR_DESC', 'en', 'A mirror island has the same residents as its source island, flipped.'),
('EXTRA_WORKSHOP_TITLE', 'en', 'Crafting'),
('EXTRA_WORKSHOP_DESC', 'en', 'Parts made in the workshop upgrade the castle.');

COMMIT;
