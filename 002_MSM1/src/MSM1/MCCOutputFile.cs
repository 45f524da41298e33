/*
 * Plain row classes for a SQLite mapping layer, one class per table or view named in its
 * SQLite.Table attribute. Each property binds to the column of the same name unless a
 * SQLite.Column attribute gives another name, so C# names can differ from stored ones. Only
 * Monster, Island and Structure mark a primary key; the others are read as unkeyed rows.
 * EarningsLookup and MonsterLevels both bind to monster_levels with the same columns, one under
 * camelCase names and the other under the raw column names.
 */
#pragma warning disable 0162, 0219, 0414
using UnityEngine;

namespace MSM1 
{ 
    /// <summary>
    /// The id property reads the monster_id column and is the key the mapping uses to find one
    /// monster row.
    /// </summary>
    [SQLite.Table("monsters_with_entities")]
    public class Monster {

        [SQLite.PrimaryKey][SQLite.Column("monster_id")]
        public int id { get; set; }
        /// <summary>
        /// Has no Column attribute, so it binds by its own name, entity_id.
        /// </summary>
        public int entity_id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Genes arrive as one string column; any splitting into single genes happens where this
        /// row is used.
        /// </summary>
        public string genes { get; set; }
        public int beds { get; set; }
        public int level { get; set; }
        [SQLite.Column("box_monster_requirements")]
        public string boxMonsterRequirements { get; set; }
        public string happiness { get; set; }
        /// <summary>
        /// Held as an int rather than a bool, so callers must compare it to a number.
        /// </summary>
        public int isRare { get; set; }
        public string graphic { get; set; }
        [SQLite.Column("class")]
        public string monsterClass { get; set; }
        public int xp { get; set; }
        public int cost_coins { get; set; }
        public int cost_diamonds { get; set; }
        public int cost_eth_currency { get; set; }
        public int cost_starpower { get; set; }
        /// <summary>
        /// The property is named breed_time but reads the build_time column, so queries on this
        /// table must use build_time.
        /// </summary>
        [SQLite.Column("build_time")]
        public int breed_time { get; set; }
        


    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Neither column is marked as key, so a lookup by gene letter has to filter on the id
    /// property.
    /// </summary>
    [SQLite.Table("genes")]
    public class Gene {

        [SQLite.Column("gene_letter")]
        public string id { get; set; }
        [SQLite.Column("gene_graphic")]
        public string graphic { get; set; }
        


    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// The id property reads island_id and is the primary key.
    /// </summary>
    [SQLite.Table("islands")]
    public class Island {

        [SQLite.PrimaryKey][SQLite.Column("island_id")]
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string graphic { get; set; }
        public string gene { get; set; }
        public int level { get; set; }
        public int cost_coins { get; set; }
        public int cost_diamonds { get; set; }
        public string midi { get; set; }
        /// <summary>
        /// Reads castle_structure_id as a plain int, with no link enforced by this class.
        /// </summary>
        [SQLite.Column("castle_structure_id")]
        public int castleId { get; set; }
        /// <summary>
        /// Stored as an int flag rather than a bool.
        /// </summary>
        public int enabled { get; set; }
        


    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Three string columns with no key attribute, so the same id can appear once per language.
    /// </summary>
    [SQLite.Table("text")]
    public class DBTextLookup {

        public string id { get; set; }
        public string language { get; set; }
        public string text { get; set; }
        


    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Binds the same monster_levels table as MonsterLevels below, but exposes max_coins,
    /// ethereal_currency and max_ethereal under camelCase names.
    /// </summary>
    [SQLite.Table("monster_levels")]
    public class EarningsLookup {

        public int monster { get; set; }
        public int level { get; set; }
        public int food { get; set; }
        public int coins { get; set; }
        [SQLite.Column("max_coins")]
        public int maxCoins { get; set; }
        [SQLite.Column("ethereal_currency")]
        public int etherealCurrency { get; set; }
        [SQLite.Column("max_ethereal")]
        public int maxEthereal { get; set; }
        


    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Each row links a common monster id to a rare monster id, together with a parent pair and a
    /// chance value.
    /// </summary>
    [SQLite.Table("monsters_rare_mapping")]
    public class RareMonsterLookup {

        public int id { get; set; }
        [SQLite.Column("common_monster_id")]
        public int commonMonsterId { get; set; }
        [SQLite.Column("rare_monster_id")]
        public int rareMonsterId { get; set; }
        [SQLite.Column("monster_1")]
        public int monster1 { get; set; }
        [SQLite.Column("monster_2")]
        public int monster2 { get; set; }
        [SQLite.Column("simple_chance")]
        public int simpleChance { get; set; }
        


    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// One row per parent pair (monster1, monster2) with the monster it yields and its chance. No
    /// key is set, so several rows may share a pair.
    /// </summary>
    [SQLite.Table("breeding_combinations")]
    public class BreedingCombinationLookup {
        [SQLite.Column("monster_1")]
        public int monster1 { get; set; }
        [SQLite.Column("monster_2")]
        public int monster2 { get; set; }
        public int result { get; set; }
        [SQLite.Column("simple_chance")]
        public int simpleChance { get; set; }
        


    } 
} 
namespace MSM1 
{ 
    [SQLite.Table("island_monsters")]
    public class MonsterIslandLookup {

        public int island { get; set; }
        public int monster { get; set; }

    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Internal, so only code in the same assembly can query through it; all four columns keep
    /// their stored names.
    /// </summary>
    [SQLite.Table("monster_island_2_island_map")]
    internal class MonsterIsland2IslandMap {

        public int source_island { get; set; }
        public int source_monster { get; set; }
        public int dest_island { get; set; }
        public int dest_monster { get; set; }
    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Same table as EarningsLookup, but here properties keep the snake_case column names.
    /// </summary>
    [SQLite.Table("monster_levels")]
    internal class MonsterLevels {

        public int monster { get; set; }
        public int level { get; set; }
        public int food { get; set; }
        public int coins { get; set; }
        public int max_coins { get; set; }
        public int ethereal_currency { get; set; }
        public int max_ethereal { get; set; }


    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// The id property reads structure_id and is the primary key; all other columns bind by their
    /// own names.
    /// </summary>
    [SQLite.Table("structures_with_entities")]
    public class Structure {

        [SQLite.PrimaryKey][SQLite.Column("structure_id")]
        public int id { get; set; }
        public int entity_id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string graphic { get; set; }
        public int cost_coins { get; set; }
        public int cost_eth_currency { get; set; }
        public int cost_diamonds { get; set; }
        public int cost_starpower { get; set; }
        public int xp { get; set; }
        public string structure_type { get; set; }
        public int level { get; set; }
        public string extra { get; set; }
        public int upgrades_to { get; set; }
        public int limit_to_island { get; set; }
        public int build_time { get; set; }

    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Pairs a monster id with a fill time in seconds; no key is set.
    /// </summary>
    [SQLite.Table("underling_fill_times")]
    public class FillTime {

        public int monster_id { get; set; }
        public int time_to_fill_sec { get; set; }

    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Binds the table currencyMSM1 by its exact name.
    /// </summary>
    [SQLite.Table("currencyMSM1")]
    public class Currency {

        public string name { get; set; }
        public string description { get; set; }
        public string graphic { get; set; }

    } 
} 
namespace MSM1 
{ 
    /// <summary>
    /// Four columns with no key attribute, so id is not unique by this mapping.
    /// </summary>
    [SQLite.Table("extra")]
    public class Extra {

        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string graphic { get; set; }
        

    } 
} 
