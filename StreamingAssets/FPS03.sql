-- FPS03.db, the game data, as SQL text. The host and the tests build FPS03.db from this file;
-- SqliteDatabase copies it from StreamingAssets into the data folder on first use.
--
-- One table per row class the code reads. Column names are the row class's property names
-- (DatabaseManager maps columns onto properties by name) and the declared types give the cell
-- types the properties take: INTEGER -> int, REAL -> float, TEXT -> string. Enums are stored as
-- their member names. A bool property is fed through its write-only "...Column" twin, as text
-- 'True'/'False'.
-- ItemsDataBase and GameMapDataBase read Guns, Items, AllyProps and Maps in row order (rowid):
-- the order written here is the order of the store and of the map screen.

-- MonsterProps: one row per monster. IDs run 1, 2, 3... without gaps, because the waves index
-- the rows by MonsterID - 1. HP is "hp" or "carrier hp,rider hp"; drops are in percent.
CREATE TABLE MonsterProps (
    ID INTEGER, Model TEXT, Level INTEGER, AttackMode INTEGER, HP TEXT,
    PatrolSpeed REAL, WalkSpeed REAL, RunSpeed REAL, HitRate REAL, Damage REAL,
    BulletInterval REAL, Bullets INTEGER, AttackPrepare REAL, AttackInterval REAL, HideTime REAL,
    MoveAttack INTEGER, Coins INTEGER, EXP INTEGER,
    DiamondDrop REAL, GatlingDrop REAL, ReviveDrop REAL, HealthDrop REAL, DecelerateDrop REAL,
    EpinephrineDrop REAL, C4Drop REAL, InvincibleDrop REAL,
    WeaponType INTEGER, WeaponId TEXT);
INSERT INTO MonsterProps VALUES
(1, 'monster01', 1, 0, '100',    1.0, 2.0, 4.0, 30, 5,  0.2, 3, 0.5, 2.0, 1.5, 0, 10, 10, 1, 1, 0, 3, 2, 2, 2, 1, 0, ''),
(2, 'monster02', 1, 2, '150',    1.0, 1.8, 3.5, 40, 12, 0.0, 1, 1.0, 3.0, 2.0, 0, 15, 15, 2, 1, 0, 3, 2, 2, 3, 1, 0, ''),
(3, 'monster03', 1, 0, '300,60', 0.8, 1.5, 3.0, 35, 8,  0.1, 6, 0.8, 2.5, 1.0, 1, 30, 30, 5, 2, 1, 5, 3, 3, 3, 2, 0, ''),
-- the fruit mode's thrower (FruitWave.MonsterID)
(4, 'FruitEjector', 1, 2, '1',   0.0, 0.0, 0.0, 50, 0,  0.0, 1, 0.5, 1.0, 0.0, 0, 0,  0,  0, 0, 0, 0, 0, 0, 0, 0, 0, '');
-- the helicopter ("monster99", the model the game calls Helicopter: it flies to its first attack
-- position, drops the paratroopers of its wave, the rows whose SubID names the monster dropped,
-- and leaves by its last attack position), and a paratrooper
INSERT INTO MonsterProps VALUES
(5, 'monster99', 1, 5, '400',    0.0, 3.0, 0.0, 40, 6,  0.1, 5, 0.5, 2.0, 1.0, 1, 50, 50, 5, 2, 0, 3, 2, 2, 2, 2, 0, ''),
(6, 'monster04', 1, 0, '80',     1.0, 2.0, 3.0, 30, 5,  0.2, 3, 0.5, 2.0, 1.5, 0, 12, 12, 1, 1, 0, 2, 2, 2, 2, 1, 0, '');
-- a rope ("rope", the model the game calls RopeMonster: hung at its spawn point by a wave, or
-- lowered by a helicopter at its post, it lets the rows of its wave whose SubID names a monster
-- slide down it), and a hostage ("hostage": it stands where its WaveID 0 row puts it, and is
-- neither a target nor counted)
INSERT INTO MonsterProps VALUES
(7, 'rope',      1, 0, '1',      0.0, 0.0, 0.0, 0,  0,  0.0, 0, 1.0, 0.0, 0.0, 0, 0,  0,  0, 0, 0, 0, 0, 0, 0, 0, 0, ''),
(8, 'hostage',   1, 0, '1',      0.0, 0.0, 0.0, 0,  0,  0.0, 0, 0.0, 0.0, 0.0, 0, 0,  0,  0, 0, 0, 0, 0, 0, 0, 0, 0, '');

-- MonsterWaves: the story levels' waves, keyed by ChapterID/LevelID/BranchID (the map's chapter,
-- UnLockIndex and Branch). WaveID 0 stands at its first position from the start (patrolling
-- when several are named); WaveID 1, 2... come in turn, their rows spread over FinishTime
-- seconds. A last wave of one row waits for the field to be clear. Position names are the
-- children of the level scene's "...PathFinder" object.
CREATE TABLE MonsterWaves (
    Grade INTEGER, ChapterID INTEGER, LevelID INTEGER, BranchID INTEGER, WaveID INTEGER,
    WaveDuration REAL, FinishTime REAL, MonsterID INTEGER, SubID INTEGER, SubInterval REAL,
    SpawnPosition TEXT, AttackPosition TEXT, PresetAnimation INTEGER);
INSERT INTO MonsterWaves VALUES
(1, 1, 1, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 1, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 1, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 2, 0, 0, 0, 0, 1, 0, 0, 'Patrol01,Patrol02', 'Attack01', 0),
(1, 1, 2, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 2, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 2, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 3, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 3, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 3, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 4, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 4, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 4, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 5, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 5, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 5, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 6, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 6, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 6, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 7, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 7, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 7, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 8, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 8, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 8, 0, 2, 20, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 1, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 1, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 1, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 2, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 2, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 2, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 3, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 3, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 3, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 4, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 4, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 4, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 5, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 5, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 5, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 6, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 6, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 6, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 7, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 7, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 7, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(2, 2, 8, 0, 1, 20, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(2, 2, 8, 0, 1, 20, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(2, 2, 8, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(3, 3, 1, 0, 1, 20, 5, 2, 0, 0, 'Spawn01', 'Attack01', 0),
(3, 3, 1, 0, 1, 20, 5, 2, 0, 0, 'Spawn02', 'Attack02', 0),
(3, 3, 1, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(3, 3, 2, 0, 1, 20, 5, 2, 0, 0, 'Spawn01', 'Attack01', 0),
(3, 3, 2, 0, 1, 20, 5, 2, 0, 0, 'Spawn02', 'Attack02', 0),
(3, 3, 2, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(3, 3, 3, 0, 1, 20, 5, 2, 0, 0, 'Spawn01', 'Attack01', 0),
(3, 3, 3, 0, 1, 20, 5, 2, 0, 0, 'Spawn02', 'Attack02', 0),
(3, 3, 3, 0, 2, 20, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0);
-- Map2-7 ends with a helicopter dropping two paratroopers, 2 s apart.
INSERT INTO MonsterWaves VALUES
(2, 2, 7, 0, 3, 20, 0, 5, 0, 0, 'Spawn03', 'Cross,Spawn03', 0),
(2, 2, 7, 0, 3, 20, 0, 5, 6, 2, 'Spawn03', 'Attack01', 0),
(2, 2, 7, 0, 3, 20, 0, 5, 6, 2, 'Spawn03', 'Attack02', 0);
-- Map2-5 ends with a rope at Spawn03 that two soldiers slide down, 2 s apart; Map2-3 holds a
-- hostage at Cross.
INSERT INTO MonsterWaves VALUES
(2, 2, 5, 0, 3, 20, 0, 7, 0, 0, 'Spawn03', 'Cross', 0),
(2, 2, 5, 0, 3, 20, 0, 7, 6, 2, 'Spawn03', 'Attack01', 0),
(2, 2, 5, 0, 3, 20, 0, 7, 6, 2, 'Spawn03', 'Attack02', 0),
(2, 2, 3, 0, 0, 0, 0, 8, 0, 0, 'Cross', '', 0);

-- InfinityWave: the endless levels' waves (read as MonsterWaves rows). Grade of the first row is
-- the starting monster level. After the last wave the game loops back up to 11 waves, so each
-- level has 12.
CREATE TABLE InfinityWave (
    Grade INTEGER, ChapterID INTEGER, LevelID INTEGER, BranchID INTEGER, WaveID INTEGER,
    WaveDuration REAL, FinishTime REAL, MonsterID INTEGER, SubID INTEGER, SubInterval REAL,
    SpawnPosition TEXT, AttackPosition TEXT, PresetAnimation INTEGER);
INSERT INTO InfinityWave VALUES
(1, 1, 1, 0, 1, 15, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 1, 0, 2, 15, 5, 2, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 1, 0, 3, 15, 5, 1, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 1, 0, 4, 15, 5, 3, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 1, 0, 5, 15, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 1, 0, 6, 15, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 1, 0, 7, 15, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 1, 0, 8, 15, 5, 3, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 1, 0, 9, 15, 5, 1, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 1, 0, 10, 15, 5, 2, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 1, 0, 11, 15, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 1, 0, 12, 15, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 10, 0, 1, 15, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 10, 0, 2, 15, 5, 2, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 10, 0, 3, 15, 5, 1, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 10, 0, 4, 15, 5, 3, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 10, 0, 5, 15, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 10, 0, 6, 15, 5, 2, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 10, 0, 7, 15, 5, 1, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 10, 0, 8, 15, 5, 3, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 10, 0, 9, 15, 5, 1, 0, 0, 'Spawn03', 'Attack03', 0),
(1, 1, 10, 0, 10, 15, 5, 2, 0, 0, 'Spawn01', 'Attack01', 0),
(1, 1, 10, 0, 11, 15, 5, 1, 0, 0, 'Spawn02', 'Attack02', 0),
(1, 1, 10, 0, 12, 15, 5, 3, 0, 0, 'Spawn03', 'Attack03', 0);

-- Fruit mode. FruitSegment holds the throw patterns: each grade has segments 1, 2, 3..., each
-- segment a few throws. PositionX / 100 is the thrower (child of the scene's "FruitMonsters"),
-- PositionY / Height the moment within the segment, Type the fruit (prefab fruit0..fruit7,
-- 9 = star box). Joined as FruitData: FruitSegment.GradeID = FruitGrades.ID,
-- FruitSegment.Type = FruitProps.ID. A segment lasts Height * Difficulty seconds.
CREATE TABLE FruitSegment (
    GradeID INTEGER, SegmentID INTEGER, Width INTEGER, Height INTEGER, Type INTEGER,
    PositionX INTEGER, PositionY INTEGER);
INSERT INTO FruitSegment VALUES
(1, 1, 300, 100, 1,  50, 10), (1, 1, 300, 100, 2, 150, 40), (1, 1, 300, 100, 3, 250, 70),
(1, 2, 300, 100, 1, 250, 10), (1, 2, 300, 100, 9, 150, 50), (1, 2, 300, 100, 2,  50, 80),
(1, 3, 300, 100, 0, 150, 20), (1, 3, 300, 100, 3,  50, 50), (1, 3, 300, 100, 1, 250, 80),
(2, 1, 300, 100, 2,  50, 10), (2, 1, 300, 100, 3, 150, 30), (2, 1, 300, 100, 1, 250, 50), (2, 1, 300, 100, 0, 150, 70),
(2, 2, 300, 100, 3, 250, 10), (2, 2, 300, 100, 9, 150, 40), (2, 2, 300, 100, 2,  50, 60), (2, 2, 300, 100, 1, 150, 80),
(2, 3, 300, 100, 1,  50, 10), (2, 3, 300, 100, 1, 250, 30), (2, 3, 300, 100, 0, 150, 50), (2, 3, 300, 100, 3, 150, 70);

CREATE TABLE FruitGrades (ID INTEGER, Difficulty REAL);
INSERT INTO FruitGrades VALUES (1, 0.10), (2, 0.08);

-- Points and coins grow by the increment per grade above 1; drops (star box only) in percent.
CREATE TABLE FruitProps (
    ID INTEGER, Point INTEGER, PointIncrement INTEGER, Coin INTEGER, CoinIncrement INTEGER,
    DiamondDrop REAL, GatlingDrop REAL, ReviveDrop REAL, HealthDrop REAL, DecelerateDrop REAL,
    EpinephrineDrop REAL, C4Drop REAL, InvincibleDrop REAL);
INSERT INTO FruitProps VALUES
(0, 5,  0,  0, 0, 0,  0, 0, 0,  0,  0,  0,  0),
(1, 10, 5,  1, 1, 0,  0, 0, 0,  0,  0,  0,  0),
(2, 20, 5,  2, 1, 0,  0, 0, 0,  0,  0,  0,  0),
(3, 30, 10, 3, 2, 0,  0, 0, 0,  0,  0,  0,  0),
(9, 50, 10, 5, 2, 10, 0, 0, 20, 20, 20, 15, 15);

-- FruitWave: which grades a fruit level plays, in order, and how many segments of each.
CREATE TABLE FruitWave (
    ChapterID INTEGER, LevelID INTEGER, BranchID INTEGER, MonsterID INTEGER, GradeID INTEGER,
    SegmentCount INTEGER);
INSERT INTO FruitWave VALUES (1, 1, 0, 4, 1, 3), (1, 1, 0, 4, 2, 3);

-- Guns (GunModel). Type is the equipped slot. The store lists a type's guns in this order; the
-- gold guns (zhuqiang14 Gold AK-47, Gatling, fuqiang06 Gold M82A1) come last, zhuqiang14 just
-- before Gatling, and show only once bought. The name without spaces and hyphens (CName) is
-- the promotion / IAP key: Frostwolf, Thor, GoldAK47, Halo, GoldM82A1, AT4CS. The "...Column"
-- values are the first-launch state: M4A1, M24 and RPG-7 owned and equipped.
CREATE TABLE Guns (
    ID TEXT, Name TEXT, Type TEXT, CashPrice INTEGER, UnlockLevel INTEGER, Scale INTEGER,
    MaxLevel INTEGER, Damage REAL, FrequencyPerMin REAL, Range REAL, UpgradeParameter REAL,
    EffectiveRange REAL, Spread REAL, Count INTEGER, ProjectileBulletName TEXT, Impuls REAL,
    BulletSpeed REAL, MaxAmmo INTEGER, ReloadDuration REAL, AOE REAL, Scope1 TEXT, Scope2 TEXT,
    CriticalRating REAL,
    IsPurchasedColumn TEXT, IsEquipedColumn TEXT, SaleAbleColumn TEXT, TrialAbleColumn TEXT);
INSERT INTO Guns VALUES
('zhuqiang03', 'M4A1',       'PrimaryWeapon',   2000,   1, 300, 10, 20,  600,  300, 2,  100, 1.0, 1, 'ProjectileBulletTrail',  1500, 300, 30,  2.0, 0, '',   '',   0.05, 'True',  'True',  'False', 'False'),
('zhuqiang02', 'AK-47',      'PrimaryWeapon',   8000,   2, 300, 10, 28,  600,  300, 4,  100, 1.2, 1, 'ProjectileBulletTrail',  1500, 300, 30,  2.2, 0, '',   '',   0.05, 'False', 'False', 'True',  'True'),
('zhuqiang11', 'Frostwolf',  'PrimaryWeapon',   30000,  5, 300, 12, 40,  700,  350, 6,  120, 1.0, 1, 'ProjectileBulletTrail',  1500, 320, 40,  2.0, 0, '',   '',   0.08, 'False', 'False', 'True',  'True'),
('zhuqiang13', 'Thor',       'PrimaryWeapon',   60000,  8, 300, 12, 55,  750,  350, 8,  120, 0.9, 1, 'ProjectileBulletTrail',  1800, 320, 45,  2.0, 0, '',   '',   0.10, 'False', 'False', 'False', 'True'),
('zhuqiang14', 'Gold AK-47', 'PrimaryWeapon',   90000,  1, 300, 15, 70,  800,  400, 10, 150, 0.8, 1, 'ProjectileBulletTrail',  2000, 350, 50,  1.8, 0, '',   '',   0.15, 'False', 'False', 'False', 'False'),
('Gatling',    'Gatling',    'PrimaryWeapon',   120000, 1, 300, 15, 60,  1000, 400, 10, 150, 0.8, 1, 'ProjectileBulletTrailMulti', 2000, 300, 200, 4.0, 0, '', '', 0.20, 'False', 'False', 'False', 'False'),
('fuqiang01',  'M24',        'SecondaryWeapon', 2000,   1, 300, 10, 120, 40,   800, 2,  400, 0.2, 1, 'ProjectileBulletTrail',  3000, 600, 5,   3.0, 0, 'x4', '',   0.30, 'True',  'True',  'False', 'False'),
('fuqiang02',  'SVD',        'SecondaryWeapon', 10000,  3, 300, 10, 160, 50,   800, 4,  400, 0.2, 1, 'ProjectileBulletTrail',  3000, 600, 8,   3.0, 0, 'x4', '',   0.30, 'False', 'False', 'True',  'True'),
('fuqiang05',  'Halo',       'SecondaryWeapon', 50000,  6, 300, 12, 240, 55,   900, 7,  450, 0.1, 1, 'ProjectileBulletTrail',  3500, 700, 8,   2.8, 0, 'x4', 'x8', 0.35, 'False', 'False', 'False', 'True'),
('fuqiang06',  'Gold M82A1', 'SecondaryWeapon', 90000,  1, 300, 15, 320, 60,   1000, 10, 500, 0.1, 1, 'ProjectileBulletTrail', 4000, 800, 10,  2.5, 0, 'x4', 'x8', 0.40, 'False', 'False', 'False', 'False'),
('hjt01',      'RPG-7',      'RPG',             3000,   1, 300, 10, 300, 20,   400, 3,  200, 0.5, 1, 'ProjectileRocketBullet', 5000, 60,  3,   4.0, 5, '',   '',   0.00, 'True',  'True',  'False', 'False'),
('hjt03',      'AT4-CS',     'RPG',             40000,  6, 300, 12, 450, 24,   450, 7,  220, 0.4, 1, 'ProjectileRocketBullet', 6000, 70,  4,   3.5, 7, '',   '',   0.00, 'False', 'False', 'True',  'True');

-- Items (ItemModel): the consumables, by their ItemModel.ItemName names. The store browses all
-- but the last row (Revive is only bought when dying).
CREATE TABLE Items (ID TEXT, Name TEXT, CashPrice INTEGER, UnlockLevel INTEGER, Scale INTEGER);
INSERT INTO Items VALUES
('Health',      'Health',      1000, 1, 100),
('Decelerate',  'Decelerate',  1500, 1, 100),
('Epinephrine', 'Epinephrine', 1500, 1, 100),
('C4',          'C4',          2500, 1, 100),
('Invincible',  'Invincible',  2500, 1, 100),
('Gatling',     'Gatling',     5000, 1, 100),
('Revive',      'Revive',      5000, 1, 100);

-- Allies. An ally of the store (AllyModel) is its AllyProps row (ID, name, price, size), the
-- upgrade steps of the AllyLevels row of the same ID and the buffs of its AllySkills row.
-- Ally 8 is the one sold by the UnlockAlly8 IAP; prefabs are Prefabs/ally01, ui_ally01...
-- HitRate is in percent, buffs in percent.
CREATE TABLE AllyProps (
    ID INTEGER, Name TEXT, SkillID INTEGER, WalkSpeed REAL, AttackMode INTEGER, HP REAL,
    HitRate REAL, Damage REAL, BulletInterval REAL, Bullets INTEGER, AttackPrepare REAL,
    AttackInterval REAL, HideTime REAL, AttackRange REAL, PriceWeight REAL, Diamonds INTEGER,
    CashPrice INTEGER, Scale INTEGER);
INSERT INTO AllyProps VALUES
(1, 'Jack',   1, 3.0, 0, 300, 60, 15, 0.15, 5, 0.5, 2.0, 1.5, 30, 2, 0,  5000,  96),
(2, 'Anna',   2, 3.0, 0, 250, 55, 12, 0.15, 4, 0.5, 2.0, 1.5, 30, 3, 0,  8000,  96),
(3, 'Viktor', 3, 2.5, 0, 450, 70, 30, 0.50, 2, 0.8, 2.5, 1.0, 10, 5, 0,  20000, 96),
(8, 'Ghost',  4, 3.5, 0, 350, 80, 60, 0.00, 1, 1.0, 3.0, 2.0, 40, 8, 60, 60000, 96);

-- MaxLevel of the ally; HP is added per level, Damage multiplies per level (x (1 + Damage * level)).
CREATE TABLE AllyLevels (ID INTEGER, MaxLevel INTEGER, HP INTEGER, Damage REAL);
INSERT INTO AllyLevels VALUES (1, 10, 30, 0.10), (2, 10, 25, 0.10), (3, 12, 50, 0.08), (8, 15, 40, 0.12);

-- Skills: buffs to the player (AttackBuff...) and to the ally itself (Self...), in percent;
-- RestoreHP every RestoreFrequency seconds.
CREATE TABLE AllySkills (
    ID INTEGER, Name TEXT, AttackBuff REAL, SelfAttackBuff REAL, CriticalBuff REAL,
    SelfCriticalBuff REAL, AmmoBuff REAL, SelfAmmoBuff REAL, RestoreFrequency REAL,
    RestoreHP REAL, SelfRestoreFrequency REAL, SelfRestoreHP REAL);
INSERT INTO AllySkills VALUES
(1, 'Marksman', 10, 0,  0,  0,  0,  0, 0,  0,  0,  0),
(2, 'Medic',    0,  0,  0,  0,  0,  0, 10, 20, 10, 10),
(3, 'Supplier', 0,  10, 0,  0,  20, 0, 0,  0,  0,  0),
(4, 'Ghost',    15, 20, 15, 10, 0,  0, 0,  0,  0,  0);

-- Maps (GameMapModel). Infinity is the MapMode (Chapter = story, Fruit, Infinity), LevelMode
-- the rules (Normal, Hard, Trial: the recommended gun is offered on trial, Zombie: head shots
-- only, FruitTime/FruitHP, Infinity: endless waves). Chapter is "ChapterN", UnLockIndex the
-- level in the chapter (story chapters run 1..count with Branch 0; 8 levels in chapters 1 and
-- 2, since level 8 of chapter 1 opens the fruit mode and of chapter 2 the infinity mode). ID is
-- the map's name key and save key. RecommendGun is a Guns ID; ForcibleWeapon the slot the
-- level starts with; Reward the coins a star; Mission1/2 GameMissionType names with their
-- targets; ChatKeys "who|key" lines of the opening talk (0 player, 1 assistant, 2 ghost).
-- The maps of LevelMode Infinity are the elevator's floors too; it takes those whose
-- UnLockIndex is 10 or more (Infinity1-10 is only a floor: the map screen skips it).
CREATE TABLE Maps (
    ID TEXT, Chapter TEXT, Infinity TEXT, LevelMode TEXT, Scene TEXT, Icon TEXT,
    UnLockIndex INTEGER, Branch INTEGER, RecommendGun TEXT, ForcibleWeapon TEXT, Reward INTEGER,
    Mission1 TEXT, Target1 INTEGER, Mission2 TEXT, Target2 INTEGER, ChatKeys TEXT,
    StartAttackColumn TEXT);
INSERT INTO Maps VALUES
('Map1-1', 'Chapter1', 'Chapter', 'Normal', 'Level1-1', 'level', 1, 0, 'zhuqiang03', 'PrimaryWeapon',   100, 'CommonDead',   3,   'HeroVitality',  50,  '1|chat-1-1-1,0|chat-1-1-2', 'False'),
('Map1-2', 'Chapter1', 'Chapter', 'Normal', 'Level1-2', 'level', 2, 0, 'zhuqiang03', 'PrimaryWeapon',   120, 'CommonDead',   4,   'TimeCostLess',  120, '', 'False'),
('Map1-3', 'Chapter1', 'Chapter', 'Normal', 'Level1-3', 'level', 3, 0, 'fuqiang01',  'SecondaryWeapon', 140, 'CommonDead',   3,   'HeroVitality',  60,  '', 'False'),
('Map1-4', 'Chapter1', 'Chapter', 'Normal', 'Level1-4', 'level', 4, 0, 'zhuqiang02', 'PrimaryWeapon',   160, 'CommonDead',   3,   'TimeCostLess',  100, '', 'False'),
('Map1-5', 'Chapter1', 'Chapter', 'Normal', 'Level1-5', 'level', 5, 0, 'zhuqiang02', 'PrimaryWeapon',   180, 'CommonDead',   3,   'HeroVitality',  60,  '', 'False'),
('Map1-6', 'Chapter1', 'Chapter', 'Trial',  'Level1-6', 'level', 6, 0, 'zhuqiang11', 'PrimaryWeapon',   200, 'CommonDead',   3,   'TimeCostLess',  100, '', 'False'),
('Map1-7', 'Chapter1', 'Chapter', 'Hard',   'Level1-7', 'level', 7, 0, 'fuqiang02',  'SecondaryWeapon', 220, 'CommonDead',   3,   'HeroVitality',  70,  '', 'False'),
('Map1-8', 'Chapter1', 'Chapter', 'Hard',   'Level1-8', 'level', 8, 0, 'zhuqiang11', 'PrimaryWeapon',   250, 'BossDead',     1,   'TimeCostLess',  90,  '', 'False'),
('Map2-1', 'Chapter2', 'Chapter', 'Normal', 'Level2-1', 'level', 1, 0, 'zhuqiang11', 'PrimaryWeapon',   300, 'CommonDead',   3,   'HeroVitality',  50,  '', 'False'),
('Map2-2', 'Chapter2', 'Chapter', 'Normal', 'Level2-2', 'level', 2, 0, 'zhuqiang11', 'PrimaryWeapon',   320, 'CommonDead',   3,   'TimeCostLess',  120, '', 'False'),
('Map2-3', 'Chapter2', 'Chapter', 'Normal', 'Level2-3', 'level', 3, 0, 'fuqiang02',  'SecondaryWeapon', 340, 'CommonDead',   3,   'HeroVitality',  60,  '', 'False'),
('Map2-4', 'Chapter2', 'Chapter', 'Zombie', 'Level2-4', 'level', 4, 0, 'zhuqiang11', 'PrimaryWeapon',   360, 'CommonDead',   3,   'TimeCostLess',  100, '', 'False'),
('Map2-5', 'Chapter2', 'Chapter', 'Normal', 'Level2-5', 'level', 5, 0, 'hjt03',      'RPG',             380, 'CommonDead',   3,   'HeroVitality',  60,  '', 'False'),
('Map2-6', 'Chapter2', 'Chapter', 'Trial',  'Level2-6', 'level', 6, 0, 'zhuqiang13', 'PrimaryWeapon',   400, 'CommonDead',   3,   'TimeCostLess',  100, '', 'False'),
('Map2-7', 'Chapter2', 'Chapter', 'Hard',   'Level2-7', 'level', 7, 0, 'fuqiang05',  'SecondaryWeapon', 420, 'CommonDead',   3,   'HeroVitality',  70,  '', 'False'),
('Map2-8', 'Chapter2', 'Chapter', 'Hard',   'Level2-8', 'level', 8, 0, 'zhuqiang13', 'PrimaryWeapon',   450, 'BossDead',     1,   'TimeCostLess',  90,  '', 'False'),
('Map3-1', 'Chapter3', 'Chapter', 'Normal', 'Level3-1', 'level', 1, 0, 'zhuqiang13', 'PrimaryWeapon',   500, 'CommonDead',   3,   'HeroVitality',  50,  '', 'False'),
('Map3-2', 'Chapter3', 'Chapter', 'Normal', 'Level3-2', 'level', 2, 0, 'fuqiang05',  'SecondaryWeapon', 520, 'CommonDead',   3,   'TimeCostLess',  120, '', 'False'),
('Map3-3', 'Chapter3', 'Chapter', 'Hard',   'Level3-3', 'level', 3, 0, 'hjt03',      'RPG',             550, 'BossDead',     1,   'HeroVitality',  60,  '', 'False'),
('Fruit1-1',     'Chapter1', 'Fruit',    'FruitTime', 'Fruit1',     'fruit',    1,  0, 'zhuqiang03', 'PrimaryWeapon', 0, 'CommonRoundCompleted', 0, 'TimeCostLess', 60, '', 'False'),
('Infinity1-1',  'Chapter1', 'Infinity', 'Infinity',  'Infinity1',  'infinity', 1,  0, 'zhuqiang11', 'PrimaryWeapon', 0, 'CommonDead', 20, 'HeroVitality', 50, '', 'False'),
('Infinity1-10', 'Chapter1', 'Infinity', 'Infinity',  'Infinity10', 'infinity', 10, 0, 'zhuqiang11', 'PrimaryWeapon', 0, 'CommonDead', 20, 'HeroVitality', 50, '', 'True');

-- Chapters 3 to 8 run to level 8 like chapters 1 and 2: 64 story maps, enough stars for the
-- chapter prices' star targets (68 to 144) and the Gold Gatling (174).
INSERT INTO Maps VALUES
('Map3-4', 'Chapter3', 'Chapter', 'Normal', 'Level3-4', 'level', 4, 0, 'zhuqiang14', 'PrimaryWeapon', 880, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map3-5', 'Chapter3', 'Chapter', 'Normal', 'Level3-5', 'level', 5, 0, 'hjt03', 'RPG', 900, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map3-6', 'Chapter3', 'Chapter', 'Trial', 'Level3-6', 'level', 6, 0, 'zhuqiang14', 'PrimaryWeapon', 920, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map3-7', 'Chapter3', 'Chapter', 'Hard', 'Level3-7', 'level', 7, 0, 'fuqiang06', 'SecondaryWeapon', 940, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map3-8', 'Chapter3', 'Chapter', 'Hard', 'Level3-8', 'level', 8, 0, 'zhuqiang14', 'PrimaryWeapon', 960, 'BossDead', 1, 'TimeCostLess', 100, '', 'False'),
('Map4-1', 'Chapter4', 'Chapter', 'Normal', 'Level4-1', 'level', 1, 0, 'zhuqiang13', 'PrimaryWeapon', 920, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map4-2', 'Chapter4', 'Chapter', 'Normal', 'Level4-2', 'level', 2, 0, 'zhuqiang13', 'PrimaryWeapon', 940, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map4-3', 'Chapter4', 'Chapter', 'Normal', 'Level4-3', 'level', 3, 0, 'fuqiang05', 'SecondaryWeapon', 960, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map4-4', 'Chapter4', 'Chapter', 'Normal', 'Level4-4', 'level', 4, 0, 'zhuqiang14', 'PrimaryWeapon', 980, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map4-5', 'Chapter4', 'Chapter', 'Normal', 'Level4-5', 'level', 5, 0, 'hjt03', 'RPG', 1000, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map4-6', 'Chapter4', 'Chapter', 'Trial', 'Level4-6', 'level', 6, 0, 'zhuqiang14', 'PrimaryWeapon', 1020, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map4-7', 'Chapter4', 'Chapter', 'Hard', 'Level4-7', 'level', 7, 0, 'fuqiang06', 'SecondaryWeapon', 1040, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map4-8', 'Chapter4', 'Chapter', 'Hard', 'Level4-8', 'level', 8, 0, 'zhuqiang14', 'PrimaryWeapon', 1060, 'BossDead', 1, 'TimeCostLess', 100, '', 'False'),
('Map5-1', 'Chapter5', 'Chapter', 'Normal', 'Level5-1', 'level', 1, 0, 'zhuqiang13', 'PrimaryWeapon', 1020, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map5-2', 'Chapter5', 'Chapter', 'Normal', 'Level5-2', 'level', 2, 0, 'zhuqiang13', 'PrimaryWeapon', 1040, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map5-3', 'Chapter5', 'Chapter', 'Normal', 'Level5-3', 'level', 3, 0, 'fuqiang05', 'SecondaryWeapon', 1060, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map5-4', 'Chapter5', 'Chapter', 'Normal', 'Level5-4', 'level', 4, 0, 'zhuqiang14', 'PrimaryWeapon', 1080, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map5-5', 'Chapter5', 'Chapter', 'Normal', 'Level5-5', 'level', 5, 0, 'hjt03', 'RPG', 1100, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map5-6', 'Chapter5', 'Chapter', 'Trial', 'Level5-6', 'level', 6, 0, 'zhuqiang14', 'PrimaryWeapon', 1120, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map5-7', 'Chapter5', 'Chapter', 'Hard', 'Level5-7', 'level', 7, 0, 'fuqiang06', 'SecondaryWeapon', 1140, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map5-8', 'Chapter5', 'Chapter', 'Hard', 'Level5-8', 'level', 8, 0, 'zhuqiang14', 'PrimaryWeapon', 1160, 'BossDead', 1, 'TimeCostLess', 100, '', 'False'),
('Map6-1', 'Chapter6', 'Chapter', 'Normal', 'Level6-1', 'level', 1, 0, 'zhuqiang13', 'PrimaryWeapon', 1120, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map6-2', 'Chapter6', 'Chapter', 'Normal', 'Level6-2', 'level', 2, 0, 'zhuqiang13', 'PrimaryWeapon', 1140, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map6-3', 'Chapter6', 'Chapter', 'Normal', 'Level6-3', 'level', 3, 0, 'fuqiang05', 'SecondaryWeapon', 1160, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map6-4', 'Chapter6', 'Chapter', 'Normal', 'Level6-4', 'level', 4, 0, 'zhuqiang14', 'PrimaryWeapon', 1180, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map6-5', 'Chapter6', 'Chapter', 'Normal', 'Level6-5', 'level', 5, 0, 'hjt03', 'RPG', 1200, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map6-6', 'Chapter6', 'Chapter', 'Trial', 'Level6-6', 'level', 6, 0, 'zhuqiang14', 'PrimaryWeapon', 1220, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map6-7', 'Chapter6', 'Chapter', 'Hard', 'Level6-7', 'level', 7, 0, 'fuqiang06', 'SecondaryWeapon', 1240, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map6-8', 'Chapter6', 'Chapter', 'Hard', 'Level6-8', 'level', 8, 0, 'zhuqiang14', 'PrimaryWeapon', 1260, 'BossDead', 1, 'TimeCostLess', 100, '', 'False'),
('Map7-1', 'Chapter7', 'Chapter', 'Normal', 'Level7-1', 'level', 1, 0, 'zhuqiang13', 'PrimaryWeapon', 1220, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map7-2', 'Chapter7', 'Chapter', 'Normal', 'Level7-2', 'level', 2, 0, 'zhuqiang13', 'PrimaryWeapon', 1240, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map7-3', 'Chapter7', 'Chapter', 'Normal', 'Level7-3', 'level', 3, 0, 'fuqiang05', 'SecondaryWeapon', 1260, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map7-4', 'Chapter7', 'Chapter', 'Normal', 'Level7-4', 'level', 4, 0, 'zhuqiang14', 'PrimaryWeapon', 1280, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map7-5', 'Chapter7', 'Chapter', 'Normal', 'Level7-5', 'level', 5, 0, 'hjt03', 'RPG', 1300, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map7-6', 'Chapter7', 'Chapter', 'Trial', 'Level7-6', 'level', 6, 0, 'zhuqiang14', 'PrimaryWeapon', 1320, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map7-7', 'Chapter7', 'Chapter', 'Hard', 'Level7-7', 'level', 7, 0, 'fuqiang06', 'SecondaryWeapon', 1340, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map7-8', 'Chapter7', 'Chapter', 'Hard', 'Level7-8', 'level', 8, 0, 'zhuqiang14', 'PrimaryWeapon', 1360, 'BossDead', 1, 'TimeCostLess', 100, '', 'False'),
('Map8-1', 'Chapter8', 'Chapter', 'Normal', 'Level8-1', 'level', 1, 0, 'zhuqiang13', 'PrimaryWeapon', 1320, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map8-2', 'Chapter8', 'Chapter', 'Normal', 'Level8-2', 'level', 2, 0, 'zhuqiang13', 'PrimaryWeapon', 1340, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map8-3', 'Chapter8', 'Chapter', 'Normal', 'Level8-3', 'level', 3, 0, 'fuqiang05', 'SecondaryWeapon', 1360, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map8-4', 'Chapter8', 'Chapter', 'Normal', 'Level8-4', 'level', 4, 0, 'zhuqiang14', 'PrimaryWeapon', 1380, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map8-5', 'Chapter8', 'Chapter', 'Normal', 'Level8-5', 'level', 5, 0, 'hjt03', 'RPG', 1400, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map8-6', 'Chapter8', 'Chapter', 'Trial', 'Level8-6', 'level', 6, 0, 'zhuqiang14', 'PrimaryWeapon', 1420, 'CommonDead', 3, 'TimeCostLess', 100, '', 'False'),
('Map8-7', 'Chapter8', 'Chapter', 'Hard', 'Level8-7', 'level', 7, 0, 'fuqiang06', 'SecondaryWeapon', 1440, 'CommonDead', 3, 'HeroVitality', 60, '', 'False'),
('Map8-8', 'Chapter8', 'Chapter', 'Hard', 'Level8-8', 'level', 8, 0, 'zhuqiang14', 'PrimaryWeapon', 1460, 'BossDead', 1, 'TimeCostLess', 100, '', 'False');

-- The story maps without waves of their own (chapters 3 to 8) play chapter 1's two waves.
INSERT INTO MonsterWaves
SELECT 1, substr(Maps.Chapter, 8), Maps.UnLockIndex, Maps.Branch, w.WaveID, 20, 5, w.MonsterID, 0, 0, w.SpawnPosition, w.AttackPosition, 0
FROM Maps, (SELECT 1 AS WaveID, 1 AS MonsterID, 'Spawn01' AS SpawnPosition, 'Attack01' AS AttackPosition
    UNION ALL SELECT 1, 1, 'Spawn02', 'Attack02' UNION ALL SELECT 2, 2, 'Spawn03', 'Attack03') w
WHERE Maps.Infinity = 'Chapter' AND NOT EXISTS (SELECT 1 FROM MonsterWaves m
    WHERE m.ChapterID = substr(Maps.Chapter, 8) AND m.LevelID = Maps.UnLockIndex AND m.BranchID = Maps.Branch);
