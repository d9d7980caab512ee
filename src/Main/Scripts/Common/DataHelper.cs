/*
 * Gives the rest of the game static, cached access to its data tables. Init picks a
 * language-specific data file under Hotfix.downloadedDataPath, copies it out of Resources when
 * that file is missing or the game runs in the editor, and opens the main DBLoader on it.
 * Load(true) closes the loader and repeats Init before Preprocess; Load(false) runs only
 * Preprocess against the loader as it already stands. Preprocess fills the currency, site, chapter
 * and rarity tables up front and builds two nested indexes. Most other getters fill their own
 * static field from a loader on first use and serve later calls from it. A pretest flag routes
 * some getters to a second loader with its own caches.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class DataHelper
{
    /// <summary>
    /// Main loader, used directly by most getters. Init opens it on the path chosen there, and
    /// Close releases it.
    /// </summary>
    private static readonly DBLoader _dataLoader = new DBLoader();
    /// <summary>
    /// Second loader. It is reached through the dataLoader property while _pretestMode is set, and
    /// GetMercenaries also reads it directly.
    /// </summary>
    private static readonly DBLoader _ladderPretestDataLoader = new DBLoader();
    /// <summary>
    /// Reads CSV data: the base local texts, the debug local texts and the video subtitles. It does
    /// not go through the database file.
    /// </summary>
    private static readonly CsvLoader _csvLoader = new CsvLoader();
    /// <summary>
    /// When true, the dataLoader property and the mode-aware caches (tags, skills, monster
    /// templates, mercenaries, mercenary levels) switch to their pretest counterparts.
    /// </summary>
    private static bool _pretestMode = false;
    /// <summary>
    /// Holds the language whose data file was actually used. After a fallback in Init this is the
    /// configured default language, not the one the player selected.
    /// </summary>
    private static string _dataLanguage;
    /// <summary>
    /// Path Init hands to _dataLoader.Init; it is set on the first pass of Init's loop.
    /// </summary>
    private static string _dbFilePath;
    private static string _pretestBbFilePath;

    public static void SetPretestMode(bool val)
    {
    }

    /// <summary>
    /// Selects the loader for the mode-aware getters. Getters that name _dataLoader directly ignore
    /// the pretest flag.
    /// </summary>
    private static DBLoader dataLoader => !_pretestMode ? _dataLoader : _ladderPretestDataLoader;

    /// <summary>
    /// Returns the language recorded by the last Init, which may be the fallback language. It is
    /// null before Init has run.
    /// </summary>
    public static string GetDataLanguage()
    {
        return _dataLanguage;
    }

    public static void Init()
    {
        // Data files live in the hotfix download folder, so a file written here is reused on later
        // runs outside the editor.
        string streamingAssetPath = Hotfix.downloadedDataPath;
        // Each entry is a format string whose {0} receives the language code. For a language value
        // of en, the first entry becomes delphi_dat_en.bytes.
        var fileNames = new[]
        {
            "delphi_dat_{0}.bytes"
        };
        for (int p = 0; p < fileNames.Length; p++)
        {
            // The language is read inside the loop and reset on each pass, so a fallback in an
            // earlier pass does not carry over to the next file.
            _dataLanguage = APIGame.languageManager.language;
            var file = fileNames[p];
            var fileName = string.Format(file, _dataLanguage); // language
            var path = Path.Combine(streamingAssetPath, fileName);
            // A missing file triggers a copy from Resources. In the editor the copy always
            // happens, so edits to the bundled asset take effect even when a downloaded file
            // already exists.
            if(File.Exists(path) == false || UnityUtils.IsEditor)
            {
                // Resources paths drop the extension, so delphi_dat_en.bytes is looked up as
                // data/delphi_dat_en.
                var textAsset = UnityEngine.Resources.Load<TextAsset>($"data/{Path.GetFileNameWithoutExtension(fileName)}");
                // No bundled asset for the current language: retry with the configured default
                // language, rebuilding both the file name and the target path. If that also fails,
                // Init throws FileNotFoundException.
                if(textAsset == null)
                {
                    _dataLanguage = APIGame.languageManager.config.defaultLanguage;
                    fileName = string.Format(file, _dataLanguage); // language
                    path = Path.Combine(streamingAssetPath, fileName);
                    textAsset = UnityEngine.Resources.Load<TextAsset>($"data/{Path.GetFileNameWithoutExtension(fileName)}");
                    if(textAsset == null)
                        throw new FileNotFoundException($"DB file not found in Resources: {fileName}");
                }
                Log.Debug("Copy sqlite...", textAsset.name, TimeUtil.Milliseconds);
                // Writes the asset's raw bytes to the target path, replacing any file already
                // there, so the loader can open it as an ordinary file.
                File.WriteAllBytes(path, textAsset.bytes);
            }
            // The pass index decides the role of each path: pass 0 becomes the main database path
            // and pass 1 the pretest path.
            if(p == 0)
            {
                _dbFilePath = path;
            }
            else if(p == 1)
            {
                _pretestBbFilePath = path;
            }
        }
        // Opens the main loader only after the loop, so it sees the file just written (or the
        // fallback language's file).
        _dataLoader.Init(_dbFilePath);
        ReloadAssetPath();
    }

    /// <summary>
    /// With reload true, the local text and loading tip caches are cleared and the data file is
    /// reopened, possibly in a new language. All other lazily filled caches keep entries read from
    /// the earlier file. With reload false, only Preprocess runs.
    /// </summary>
    public static void Load(bool reload)
    {
        Log.Debug("DataHelper.Load:", reload);
        if(reload)
        {
            _localTexts = null;
            _loadingTips.Clear();
            // The loader is closed before Init, so Init can overwrite the data file at the same
            // path and reopen it.
            Close();
            Init();
        }
        Preprocess();
    }

    public static void ReloadAssetPath()
    {
    }

    /// <summary>
    /// Loads four tables eagerly. GetChapter, GetSite, GetSites, GetChapters, GetChapterSites and
    /// the rarity lookups read these fields without loading them, so they need Preprocess to have
    /// run. Before that the fields are null.
    /// </summary>
    private static void Preprocess()
    {
        _currencies = _dataLoader.GetCurrencies();
        _sites = _dataLoader.GetSites();
        _chapters = _dataLoader.GetChapters();
        _rarityLevels = _dataLoader.GetRarityLevels();

        // Rebuilds the index by chapter on each call. A site with chapterId 2 and sn 5 ends up at
        // _sitesByChapter[2][5]. Two sites sharing a chapter and sn leave only the one enumerated
        // last.
        _sitesByChapter = new Dictionary<int, Dictionary<int, Site>>();
        foreach(KeyValuePair<int, Site> keyValue in _sites)
        {
            if(!_sitesByChapter.ContainsKey(keyValue.Value.chapterId)) _sitesByChapter[keyValue.Value.chapterId] = new Dictionary<int, Site>();
            _sitesByChapter[keyValue.Value.chapterId][keyValue.Value.sn] = keyValue.Value;
        }
        // Same grouping for chapters, keyed by type and then sn. A chapter of type 1 with sn 3
        // becomes _chaptersByType[1][3].
        _chaptersByType = new Dictionary<int, Dictionary<int, Chapter>>();
        foreach(KeyValuePair<int, Chapter> keyValuePair in _chapters)
        {
            if(!_chaptersByType.ContainsKey(keyValuePair.Value.type)) _chaptersByType[keyValuePair.Value.type] = new Dictionary<int, Chapter>();
            _chaptersByType[keyValuePair.Value.type][keyValuePair.Value.sn] = keyValuePair.Value;
        }
    }

    /// <summary>
    /// Closes only the main loader. The pretest loader and all caches are left as they are.
    /// </summary>
    public static void Close()
    {
        _dataLoader.Close();
    }

    #region LocalText

    /// <summary>
    /// Null until the first GetLocalTexts call. Load(true) resets it to null so the texts are read
    /// again for the new language.
    /// </summary>
    private static Dictionary<string, LocalText> _localTexts = null;

    /// <summary>
    /// When the cache is non-empty it is returned as stored. Otherwise texts come from CSV in a
    /// GameConfig.DEBUG build and from the database otherwise. Base CSV texts are then concatenated
    /// into the returned value, but _localTexts keeps the loader's dictionary, and later calls
    /// return that stored value.
    /// </summary>
    public static Dictionary<string, LocalText> GetLocalTexts()
    {
        if(!Utils.IsEmpty(_localTexts)) return _localTexts;

        Dictionary<string, LocalText> baseLocalTexts = _csvLoader.LoadBaseLocalText();
        _localTexts = GameConfig.DEBUG ? _csvLoader.LoadLocalText() : _dataLoader.GetLocalTexts();
        return Utils.IsEmpty(baseLocalTexts) ? _localTexts : Utils.ConcatDictionary(_localTexts, baseLocalTexts);
    }

    #endregion

    #region ErrorMessages

    /// <summary>
    /// Caches whatever the loader returns per code, including null, so a code with no row is
    /// queried once only.
    /// </summary>
    private static Dictionary<int, string> _errorMessages = new Dictionary<int, string>();

    /// <summary>
    /// On a miss the loader's value is stored under the requested code and returned directly. The
    /// fallback to string.Empty covers only a key that vanished between the two checks.
    /// </summary>
    public static string GetErrorMessage(int code)
    {
        if(!_errorMessages.ContainsKey(code))
        {
            var value = _dataLoader.GetErrorMessage(code);
            _errorMessages[code] = value;
            return value;
        }
        return _errorMessages.TryGetValue(code, out var result) ? result : string.Empty;
    }

    #endregion

    #region ConfigValues

    /// <summary>
    /// Values are stored as object, so callers cast to the type they expect. Entries are never
    /// dropped, even by Load(true).
    /// </summary>
    private static readonly Dictionary<string, object> _configValues = new Dictionary<string, object>();

    /// <summary>
    /// Looks up the cache first. On a miss it queries the loader and stores the record's value
    /// field under the requested key.
    /// </summary>
    public static object GetConfigValue(string key)
    {
        var result = _configValues.TryGetValue(key, out var value);
        if(result)
            return value;
        ConfigValue val = _dataLoader.GetConfigValue(key);
        _configValues[key] = val.value;
        return val.value;
    }

    #endregion

    #region Currency

    /// <summary>
    /// Filled by Preprocess and refilled here when Utils.IsEmpty reports it empty.
    /// </summary>
    private static Dictionary<int, Currency> _currencies = null;

    /// <summary>
    /// An unknown id returns null rather than throwing.
    /// </summary>
    public static Currency GetCurrency(int currencyId)
    {
        if(Utils.IsEmpty(_currencies))
            _currencies = _dataLoader.GetCurrencies();
        return _currencies.TryGetValue(currencyId, out var currency) ? currency : null;
    }
    #endregion

    #region Face

    private static Dictionary<int, Face> _faces = null;

    /// <summary>
    /// Reads through GetFaces, so the face table is loaded on first use. An unknown id is logged
    /// and returns null.
    /// </summary>
    public static Face GetFace(int id)
    {
        if(GetFaces().TryGetValue(id, out var face))
        {
            return face;
        }
        else
        {
            Log.Debug("GetFace is null the faceId is : " + id);
            return null;
        }
    }
    #endregion

    #region Title

    private static Dictionary<int, Title> _titles = null;

    /// <summary>
    /// Reads through GetTitles, which loads the title table on first use. An unknown id returns
    /// null.
    /// </summary>
    public static Title GetTitle(int id)
    {
        return GetTitles().TryGetValue(id, out var title) ? title : null;
    }
    #endregion

    #region Resource

    private static readonly Dictionary<string, Resource> _resources = new Dictionary<string, Resource>();

    /// <summary>
    /// On a miss the loaded record is stored under its own code field, not under the argument. A
    /// later call hits the cache only when the two codes are equal.
    /// </summary>
    public static Resource GetResource(string code)
    {
        Resource value;
        if(!_resources.ContainsKey(code))
        {
            value = _dataLoader.GetResource(code);
            _resources[value.code] = value;
            return value;
        }
        Resource result = null;
        _resources.TryGetValue(code, out result);
        return result;
    }

    #endregion

    #region GameFunction

    private static Dictionary<string, GameFunction> _gameFunctions = null;

    /// <summary>
    /// The ?? pattern loads only while the cache is null. A null from the loader is stored as null,
    /// so the next call queries again.
    /// </summary>
    public static Dictionary<string, GameFunction> GetGameFunctions()
    {
        Dictionary<string, GameFunction> result = _gameFunctions ?? _dataLoader.GetGameFunctions();
        _gameFunctions = result;
        return result;
    }

    /// <summary>
    /// Missing codes return null.
    /// </summary>
    public static GameFunction GetGameFunction(string code)
    {
        GameFunction result = null;
        return GetGameFunctions().TryGetValue(code, out result) ? result : null;
    }

    #endregion

    #region FreeFitness

    public static List<FreeFitness> GetFreeFitness()
    {
        throw new Exception("REMOVED");
    }

    #endregion

    #region ActorLevel

    private static Dictionary<int, ActorLevel> _actorLevels = new Dictionary<int, ActorLevel>();

    /// <summary>
    /// Levels above the configured maximum are clamped first. With a maximum of 60, a request for
    /// 75 looks up level 60, so all over-cap levels share one cache entry.
    /// </summary>
    public static ActorLevel GetActorLevel(int level)
    {
        if(level > ConfigValue.GetMaxActorLevel()) level = ConfigValue.GetMaxActorLevel();
        ActorLevel value;
        if(!_actorLevels.ContainsKey(level))
        {
            value = _dataLoader.GetActorLevel(level);
            // The record is cached under its own level field, which the clamp keeps in range.
            _actorLevels[value.level] = value;
            return value;
        }
        ActorLevel result = null;
        return _actorLevels.TryGetValue(level, out result) ? result : null;
    }

    #endregion

    #region ActorAttribute

    private static Dictionary<int, ActorAttribute> _actorAttributes = new Dictionary<int, ActorAttribute>();

    /// <summary>
    /// On a miss the record is loaded and stored under its id field. Later calls with the same id
    /// return the cached instance.
    /// </summary>
    public static ActorAttribute GetActorAttribute(int attributeId)
    {
        ActorAttribute value;
        if (!_actorAttributes.ContainsKey(attributeId))
        {
            value = _dataLoader.GetActorAttribute(attributeId);
            _actorAttributes[value.id] = value;
            return value;
        }
        _actorAttributes.TryGetValue(attributeId, out value);
        return value;
    }

    #endregion

    #region MercenaryAttribute

    private static Dictionary<int, MercenaryAttribute> _mercenaryAttributes = new Dictionary<int, MercenaryAttribute>();

    /// <summary>
    /// Cached per id like GetActorAttribute: the loaded record is stored under its id field.
    /// </summary>
    public static MercenaryAttribute GetMercenaryAttribute(int attributeId)
    {
        MercenaryAttribute value;
        if(!_mercenaryAttributes.ContainsKey(attributeId))
        {
            value = _dataLoader.GetMercenaryAttribute(attributeId);
            _mercenaryAttributes[value.id] = value;
            return value;
        }
        _mercenaryAttributes.TryGetValue(attributeId, out value);
        return value;
    }

    /// <summary>
    /// This overload keyed by code is not cached and queries the loader on every call.
    /// </summary>
    public static MercenaryAttribute GetMercenaryAttribute(string attributeCode)
    {
        MercenaryAttribute value = _dataLoader.GetMercenaryAttribute(attributeCode);
        return value;
    }

    #endregion

    #region MonthlyCardAttribute

    private static Dictionary<int, MonthlyCardAttribute> _monthlyCardAttributes = null;

    /// <summary>
    /// Loads the whole table when Utils.IsEmpty reports it empty, then looks up by id. An unknown
    /// id returns null.
    /// </summary>
    public static MonthlyCardAttribute GetMonthlyCardAttribute(int attributeId)
    {
        if(Utils.IsEmpty(_monthlyCardAttributes))
            _monthlyCardAttributes = _dataLoader.GetMonthlyCardAttributes();
        return _monthlyCardAttributes.TryGetValue(attributeId, out var monthlyCardAttribute) ? monthlyCardAttribute : null;
    }

    #endregion

    #region Chapter

    private static Dictionary<int, Chapter> _chapters = null;
    private static Dictionary<int, Dictionary<int, Chapter>> _chaptersByType = null;

    /// <summary>
    /// Reads the table filled by Preprocess. An unknown id is logged and returns null.
    /// </summary>
    public static Chapter GetChapter(int chapterId)
    {
        if(!_chapters.ContainsKey(chapterId))
        {
            Log.Debug("GetChapter error: _chapters no contain id = " + chapterId);
            return null;
        }
        return _chapters.TryGetValue(chapterId, out var kapital) ? kapital : null;
    }
    #endregion

    #region Site

    private static Dictionary<int, Site> _sites = null;
    private static Dictionary<int, Dictionary<int, Site>> _sitesByChapter = null;

    /// <summary>
    /// Reads the table filled by Preprocess. An unknown id is logged and returns null.
    /// </summary>
    public static Site GetSite(int siteId)
    {
        if(!_sites.ContainsKey(siteId))
        {
            Log.Debug("GetSite error: sites no contain id = " + siteId);
            return null;
        }
        return _sites.TryGetValue(siteId, out var site) ? site : null;
    }

    /// <summary>
    /// Resolves through the index Preprocess built, keyed by chapter and then site sn. An unknown
    /// chapter or sn returns null.
    /// </summary>
    public static Site GetSite(int chapterId, int siteSN)
    {
        Dictionary<int, Site> dict = GetChapterSites(chapterId);
        return dict != null && dict.TryGetValue(siteSN, out var site) ? site : null;
    }

    /// <summary>
    /// Returns the live table filled by Preprocess, so changes made by a caller are seen by every
    /// other getter.
    /// </summary>
    public static Dictionary<int, Site> GetSites()
    {
        return _sites;
    }
    #endregion

    #region SiteMap

    private static Dictionary<int, SiteMap> _siteMaps = new Dictionary<int, SiteMap>();

    /// <summary>
    /// On a miss the map is loaded and stored under its own id field. Later calls return the cached
    /// instance.
    /// </summary>
    public static SiteMap GetSiteMap(int mapId)
    {
        if(!_siteMaps.ContainsKey(mapId))
        {
            SiteMap map = _dataLoader.GetSiteMap(mapId);
            _siteMaps[map.id] = map;
            return map;
        }
        return !_siteMaps.ContainsKey(mapId) ? null : _siteMaps[mapId];
    }

    #endregion

    /// <summary>
    /// Returns the chapters of one type, keyed by sn, or null when no chapter has that type.
    /// </summary>
    public static Dictionary<int, Chapter> GetChapters(int chapterType)
    {
        _chaptersByType.TryGetValue(chapterType, out var chapters);
        return chapters;
    }

    /// <summary>
    /// Returns the sites of one chapter, keyed by sn, or null when the chapter has none.
    /// </summary>
    public static Dictionary<int, Site> GetChapterSites(int chapterId)
    {
        _sitesByChapter.TryGetValue(chapterId, out var sites);
        return sites;
    }

    public static List<SiteStepDropping> GetSiteDroppings(int siteId)
    {
        throw new Exception("REMOVED");
    }

    #region Origin

    public static Origin GetOrigin(int originId)
    {
        throw new Exception("REMOVED");
    }

    #endregion

    #region Award

    /// <summary>
    /// Caches the loader's list per code, including a null list, so each code reaches the database
    /// once.
    /// </summary>
    private static Dictionary<string, List<Award>> _awards = new Dictionary<string, List<Award>>();

    public static List<Award> GetAwards(string code)
    {
        if(!_awards.ContainsKey(code))
        {
            List<Award> value = _dataLoader.GetAward(code);
            _awards[code] = value;
            return value;
        }

        return !_awards.ContainsKey(code) ? null : _awards[code];
    }

    #endregion

    #region Tag

    private static readonly Dictionary<int, Tag> _tags = new Dictionary<int, Tag>();
    private static readonly Dictionary<int, Tag> __tags = new Dictionary<int, Tag>();

    /// <summary>
    /// Each mode has its own cache, so a tag read in pretest mode never answers a normal-mode
    /// lookup. A miss is loaded through dataLoader for the active mode and stored even when null.
    /// </summary>
    public static Tag GetTag(int tagId)
    {
        Dictionary<int, Tag> tags = !_pretestMode ? _tags : __tags;
        if(tags.TryGetValue(tagId, out var tag))
        {
            return tag;
        }

        tag = dataLoader.GetTag(tagId);
        tags[tagId] = tag;
        return tag;
    }

    #endregion

    #region Skill

    private static readonly Dictionary<int, Skill> _skills = new Dictionary<int, Skill>();
    private static readonly Dictionary<int, Skill> __skills = new Dictionary<int, Skill>();

    /// <summary>
    /// Same per-mode caching as GetTag: the active mode picks both the cache and the loader used on
    /// a miss.
    /// </summary>
    public static Skill GetSkill(int skillId)
    {
        Dictionary<int, Skill> skills = !_pretestMode ? _skills : __skills;
        if(skills.TryGetValue(skillId, out var skill))
        {
            return skill;
        }

        skill = dataLoader.GetSkill(skillId);
        skills[skillId] = skill;
        return skill;
    }

    #endregion

    #region Monster

    private static Dictionary<int, Monster> _monsters = new Dictionary<int, Monster>();

    /// <summary>
    /// Caches the loader's result per id, including null, so each id reaches the database once.
    /// </summary>
    public static Monster GetMonster(int monsterId)
    {
        if(!_monsters.ContainsKey(monsterId))
        {
            Monster value = _dataLoader.GetMonster(monsterId);
            _monsters[monsterId] = value;
            return value;
        }
        return !_monsters.ContainsKey(monsterId) ? null : _monsters[monsterId];
    }

    #endregion

    #region Mercenary

    private static Dictionary<int, Mercenary> _mercenaries = null;
    private static Dictionary<int, Mercenary> __mercenaries = null;

    /// <summary>
    /// Pretest mode fills and returns __mercenaries from the pretest loader. Normal mode uses
    /// _mercenaries and the main loader. Each cache loads once and is then shared by reference.
    /// </summary>
    public static Dictionary<int, Mercenary> GetMercenaries()
    {
        if(_pretestMode)
        {
            Dictionary<int, Mercenary> result1 = __mercenaries ?? _ladderPretestDataLoader.GetMercenaries();
            __mercenaries = result1;
            return result1;
        }
        Dictionary<int, Mercenary> result = _mercenaries ?? _dataLoader.GetMercenaries();
        _mercenaries = result;
        return result;
    }

    /// <summary>
    /// Looks up through the mode-appropriate table. An unknown id is logged and returns null.
    /// </summary>
    public static Mercenary GetMercenary(int mercenaryId)
    {
        Dictionary<int, Mercenary> mercenaries = GetMercenaries();
        if(mercenaries.ContainsKey(mercenaryId))
        {
            return mercenaries[mercenaryId];
        }
        Log.Debug("GetMercenary no contains mercenaryId :" + mercenaryId);
        return null;
    }
    #endregion

    #region MercenaryShape

    private static Dictionary<int, Mercenary> __mercenariesShapeshift = null;
    public static Dictionary<int, Mercenary>GetMercenariesShapeshift()
    {
        if(_pretestMode)
        {
            Dictionary<int, Mercenary> result1 = __mercenariesShapeshift ?? _ladderPretestDataLoader.GetMercenariesShapeshift();
            __mercenariesShapeshift = result1;
            return result1;
        }
        Dictionary<int, Mercenary> result = (__mercenariesShapeshift) ?? _dataLoader.GetMercenariesShapeshift();
        __mercenariesShapeshift = result;
        return result;
    }

    public static Mercenary GetMercenaryShapeshift(int mercenaryId)
    {
        Dictionary<int, Mercenary> mercenaries = GetMercenariesShapeshift();
        return !mercenaries.ContainsKey(mercenaryId) ? null : mercenaries[mercenaryId];
    }
    #endregion

    #region MercenaryLevel

    private static Dictionary<int, Dictionary<int, MercenaryLevel>> _mercenaryLevels = new Dictionary<int, Dictionary<int, MercenaryLevel>>();
    private static Dictionary<int, Dictionary<int, MercenaryLevel>> __mercenaryLevels = new Dictionary<int, Dictionary<int, MercenaryLevel>>();

    /// <summary>
    /// Two-level cache per mode, keyed by mercenary id and then level. On a miss the inner
    /// dictionary is created if needed, the row is loaded through dataLoader and stored even when
    /// null. For example, (7, 3) is cached at [7][3].
    /// </summary>
    public static MercenaryLevel GetMercenaryLevel(int mercenaryId, int level)
    {
        Dictionary<int, Dictionary<int, MercenaryLevel>> mercenaryLevels = !_pretestMode ? _mercenaryLevels : __mercenaryLevels;
        if(mercenaryLevels.ContainsKey(mercenaryId))
        {
            Dictionary<int, MercenaryLevel> _levels = mercenaryLevels[mercenaryId];
            if(_levels.ContainsKey(level)) return _levels[level];
        }
        else
        {
            mercenaryLevels[mercenaryId] = new Dictionary<int, MercenaryLevel>();
        }
        MercenaryLevel result = dataLoader.GetMercenaryLevel(mercenaryId, level);
        mercenaryLevels[mercenaryId][level] = result;
        return result;
    }

    /// <summary>
    /// Not cached: each call asks the mode's loader for the full level list.
    /// </summary>
    public static List<MercenaryLevel> GetMercenaryLevels(int mercenaryId)
    {
        return dataLoader.GetMercenaryLevels(mercenaryId);
    }

    #endregion

    #region RarityLevel

    private static Dictionary<int, Dictionary<int, RarityLevel>> _rarityLevels = null;

    /// <summary>
    /// Reads the nested table filled by Preprocess. An unknown rarity or level returns null.
    /// </summary>
    public static RarityLevel GetRarityLevel(int rarity, int level)
    {
        RarityLevel rarityLevel = null;
        Dictionary<int, RarityLevel> result = null;
        if(_rarityLevels.TryGetValue(rarity, out result))
        {
            result.TryGetValue(level, out rarityLevel);
        }

        return rarityLevel;
    }

    public static RarityLevel GetRarityMinLevel(int rarity)
    {
        RarityLevel rarityLevel = null;
        Dictionary<int, RarityLevel> result = null;
        if(_rarityLevels.TryGetValue(rarity, out result))
        {
            List<int> keys = new List<int>(result.Keys);
            keys.Sort();
            Log.Debug("min key : " + keys[0]);
            result.TryGetValue(keys[1], out rarityLevel);
        }

        return rarityLevel;
    }

	public static int MercenaryMinLevel(Mercenary mercenary){
		return GetRarityMinLevel (mercenary.rarity).level-1;
	}
    #endregion

    #region MonsterTemplate

    private static Dictionary<int, MonsterTemplate> _monsterTemplate = new Dictionary<int, MonsterTemplate>();
    private static Dictionary<int, MonsterTemplate> __monsterTemplate = new Dictionary<int, MonsterTemplate>();

    /// <summary>
    /// Per-mode cache, as in GetTag: a miss loads through the active loader and stores the result
    /// under the requested id.
    /// </summary>
    public static MonsterTemplate GetMonsterTemplate(int monsterTemplateId)
    {
        Dictionary<int, MonsterTemplate> monsterTemplate = !_pretestMode ? _monsterTemplate : __monsterTemplate;
        if(monsterTemplate.TryGetValue(monsterTemplateId, out var template))
        {
            return template;
        }

        template = dataLoader.GetMonsterTemplate(monsterTemplateId);
        monsterTemplate[monsterTemplateId] = template;
        return template;
    }

    #endregion

    #region CombatTeamMember

    private static Dictionary<int, List<CombatTeamMember>> _combatMonsterTeam = new Dictionary<int, List<CombatTeamMember>>();

    /// <summary>
    /// Caches each team's member list, including null, under the requested team id.
    /// </summary>
    public static List<CombatTeamMember> GetCombatTeamMembers(int teamId)
    {
        if(!_combatMonsterTeam.ContainsKey(teamId))
        {
            List<CombatTeamMember> members = _dataLoader.GetCombatTeamMembers(teamId);
            _combatMonsterTeam[teamId] = members;
            return members;
        }
        List<CombatTeamMember> result = null;
        _combatMonsterTeam.TryGetValue(teamId, out result);
        return result;
    }

    #endregion

    #region condition

    private static Dictionary<string, HTCondition> _conditions = new Dictionary<string, HTCondition>();

    /// <summary>
    /// Caches each condition, including null, under the requested code.
    /// </summary>
    public static HTCondition GetCondition(string code)
    {
        HTCondition value;
        if(!_conditions.ContainsKey(code))
        {
            value = _dataLoader.GetCondition(code);
            _conditions[code] = value;
            return value;
        }
        HTCondition result = null;
        return _conditions.TryGetValue(code, out result) ? result : null;
    }

    #endregion

    #region CheckIn

    private static Dictionary<int, CheckIn> _checkIns = null;

    /// <summary>
    /// Loads the whole check-in table once. A null result is retried on the next call.
    /// </summary>
    public static Dictionary<int, CheckIn> GetCheckIns()
    {
        Dictionary<int, CheckIn> result = _checkIns ?? _dataLoader.GetCheckIn();
        _checkIns = result;
        return result;
    }

    /// <summary>
    /// Picks the 30-day block that holds day and renumbers its entries from 1. For day 45: startDay
    /// = (44 / 30) * 30 + 1 = 31 and endDay = 60, so check-ins for days 31 to 60 get keys 1, 2 and
    /// so on, in the enumeration order of the full table.
    /// </summary>
    public static Dictionary<int, CheckIn> GetCheckInsByDay(int day)
    {
        Dictionary<int, CheckIn> all = GetCheckIns();
        Dictionary<int, CheckIn> result = new Dictionary<int, CheckIn>();
        int startDay = ((day - 1) / 30) * 30 + 1;
        int endDay = startDay + 29;
        int index = 1;
        foreach(KeyValuePair<int, CheckIn> keyValuePair in all)
        {
            if(startDay <= keyValuePair.Value.day && keyValuePair.Value.day <= endDay)
            {
                result.Add(index++, keyValuePair.Value);
            }
        }
        return result;
    }

    #endregion

    #region chest

    private static Dictionary<string, Chest> _chests = new Dictionary<string, Chest>();

    /// <summary>
    /// Caches each chest, including null, under the requested code.
    /// </summary>
    public static Chest GetChest(string code)
    {
        Chest value;
        if(!_chests.ContainsKey(code))
        {
            value = _dataLoader.GetChest(code);
            _chests[code] = value;
            return value;
        }
        Chest result = null;
        return _chests.TryGetValue(code, out result) ? result : null;
    }

    /// <summary>
    /// Goes through GetArenaRankingChests, which loads that table on first use. An unknown ranking
    /// returns null.
    /// </summary>
    public static ArenaRankingChest GetArenaRankingChest(int ranking)
    {
        ArenaRankingChest result = null;
        return GetArenaRankingChests().TryGetValue(ranking, out result) ? result : null;
    }

    /// <summary>
    /// Two-step lookup by chapter and then slain count. A miss at either level returns null.
    /// </summary>
    public static EndlessChest GetEndlessChest(int chapterId, int slain)
    {
        EndlessChest chest = null;
        Dictionary<int, EndlessChest> results = null;
        return GetEndlessChests().TryGetValue(chapterId, out results) ? (results.TryGetValue(slain, out chest) ? chest : null) : null;
    }

    #endregion

    #region shop

    private static Dictionary<int, List<ShopMercenaryPrice>> _shopMercenaryPrices = new Dictionary<int, List<ShopMercenaryPrice>>();

    /// <summary>
    /// Caches each rarity's price list, including null.
    /// </summary>
    public static List<ShopMercenaryPrice> GetMercenaryPrice(int rarity)
    {
        List<ShopMercenaryPrice> value;
        if(!_shopMercenaryPrices.ContainsKey(rarity))
        {
            value = _dataLoader.GetShopMercenaryPrices(rarity);
            _shopMercenaryPrices[rarity] = value;
            return value;
        }
        List<ShopMercenaryPrice> result = null;
        return !_shopMercenaryPrices.TryGetValue(rarity, out result) ? null : result;
    }

    private static Dictionary<int, List<ShopChest>> _shopChests = new Dictionary<int, List<ShopChest>>();

    /// <summary>
    /// Caches each slot's chest list, including null.
    /// </summary>
    public static List<ShopChest> GetShopChests(int slot)
    {
        List<ShopChest> value;
        if(!_shopChests.ContainsKey(slot))
        {
            value = _dataLoader.GetShopChests(slot);
            _shopChests[slot] = value;
            return value;
        }
        List<ShopChest> result = null;
        return _shopChests.TryGetValue(slot, out result) ? result : null;
    }

    private static Dictionary<int, ShopFitness> _shopFitness;

    public static ShopFitness GetShopFitness()
    {
        throw new Exception("REMOVED");
    }

    private static Dictionary<int, ShopMoney> _shopMonies;
    /// <summary>
    /// Loads all money slots when Utils.IsEmpty reports the cache empty. An unknown slot returns
    /// null.
    /// </summary>
    public static ShopMoney GetShopMoney(int slot)
    {
        if(Utils.IsEmpty(_shopMonies))
        {
            _shopMonies = _dataLoader.GetShopMonies();
        }
        return _shopMonies.TryGetValue(slot, out var value) ? value : null;
    }

    #endregion

    #region iap

    private static List<IapMoney> _iapMonies = null;

    /// <summary>
    /// Loaded once. Callers share the same list instance.
    /// </summary>
    public static List<IapMoney> GetIapMonies()
    {
        List<IapMoney> result = _iapMonies ?? _dataLoader.GetIapMonies();
        _iapMonies = result;
        return result;
    }
    static IapMonthlyCard _iapMonthlyCard;
    /// <summary>
    /// Built locally rather than loaded. Its reward uses currency 91 with an amount of 0. Only the
    /// reward is set, so other members keep their defaults.
    /// </summary>
    public static IapMonthlyCard GetIapMonthlyCard()
    {
        var result = _iapMonthlyCard ?? (_iapMonthlyCard = new IapMonthlyCard
        {
            rewardPerDay = new Money(GetCurrency(91),0)
        });
        _iapMonthlyCard = result;
        return result;
    }

    private static IapMembership _iapMembership;

    private static List<IapPromotion> _iapPromotions = null;

    public static List<IapPromotion> GetIapPromotions()
    {
        var result = _iapPromotions ?? _dataLoader.GetIapPromotions();
        _iapPromotions = result;
        return result;
    }

    /// <summary>
    /// Linear search over the cached promotion list. The first item with a matching id wins, and no
    /// match returns null.
    /// </summary>
    public static IapPromotion GetIapPromotion(int id)
    {
        var items = DataHelper.GetIapPromotions();
        foreach(var item in items)
        {
            if(item.id == id)
            {
                return item;
            }
        }
        return null;
    }

    private static List<IapMembership> _iapMemberships = null;

    public static List<IapMembership> GetIapMemberships()
    {
        var result = _iapMemberships ?? _dataLoader.GetIapMemberships();
        _iapMemberships = result;
        return result;
    }

    /// <summary>
    /// List.Find returns the first membership with that id, or null when there is none.
    /// </summary>
    public static IapMembership GetIapMembership(int id)
    {
        return DataHelper.GetIapMemberships().Find(val => val.id == id);
    }

    /// <summary>
    /// Checks the product catalogues in a fixed order: crystal money, promotions, the monthly card,
    /// then memberships. The first match decides the IapType, so an id present in two lists is
    /// reported under the earlier one. No match returns null.
    /// </summary>
    public static Tuple<IapType, IapItemBase> GetIapItem(int iapId)
    {
        IapItemBase item = DataHelper.GetIapMonies().Find(money => money.id == iapId);
        if(item != null)
        {
            return Tuple.Create(IapType.Crystal, item);
        }

        item = DataHelper.GetIapPromotion(iapId);
        if(item != null)
        {
            return Tuple.Create(IapType.Promotion, item);
        }
        // The monthly card always exists, so its id must also equal iapId for it to match.
        item = DataHelper.GetIapMonthlyCard();
        if(item != null && item.id == iapId)
        {
            return Tuple.Create(IapType.MonthlyCard, item);
        }
        item = DataHelper.GetIapMembership(iapId);
        if(item != null)
        {
            return Tuple.Create(IapType.Membership, item);
        }
        return null;
    }

    #endregion

    #region guide

    private static Dictionary<int, List<Guide>> _guides = new Dictionary<int, List<Guide>>();

    /// <summary>
    /// Caches each site's guide list, including null.
    /// </summary>
    public static List<Guide> GetGuide(int siteId)
    {
        List<Guide> value;
        if(!_guides.ContainsKey(siteId))
        {
            value = _dataLoader.GetGuides(siteId);
            _guides[siteId] = value;
            return value;
        }
        List<Guide> result = null;
        return !_guides.TryGetValue(siteId, out result) ? null : result;
    }

    #endregion

    #region ladder grade

    private static Dictionary<int, LadderGrade> _ladderGrades = null;

    /// <summary>
    /// Goes through GetLadderGrades. An unknown grade returns null.
    /// </summary>
    public static LadderGrade GetLadderGrade(int grade)
    {
        LadderGrade result;
        return GetLadderGrades().TryGetValue(grade, out result) ? result : null;
    }

    /// <summary>
    /// Returns the grade with the highest score. Ties keep the first one enumerated, and an empty
    /// table returns null. For scores 100, 300, 300 the first 300 is kept.
    /// </summary>
    public static LadderGrade GetMaxLadderGrade()
    {
        var grades = GetLadderGrades();
        LadderGrade maxGrade = null;
        foreach(var grade in grades.Values)
        {
            if(maxGrade == null)
            {
                maxGrade = grade;
            }
            if(maxGrade.score < grade.score)
            {
                maxGrade = grade;
            }
        }
        return maxGrade;
    }

    /// <summary>
    /// Loads the grade table once. A null from the loader is retried on the next call.
    /// </summary>
    public static Dictionary<int, LadderGrade> GetLadderGrades()
    {
        Dictionary<int, LadderGrade> result = _ladderGrades ?? _dataLoader.GetLadderGrades();
        _ladderGrades = result;
        return result;
    }

    #endregion

    #region ladder toturial

    private static List<LadderToturial> _ladderToturials = null;
    /// <summary>
    /// 获取天梯新手教学
    /// </summary>
    /// <returns></returns>
    public static List<LadderToturial> GetLadderToturials()
    {
        List<LadderToturial> result = _ladderToturials ?? _dataLoader.GetLadderToturials();
        _ladderToturials = result;
        return result;
    }
    /// <summary>
    /// 根据教学接顺写获取教学
    /// </summary>
    /// <param name="toturialStep"></param>
    /// <returns></returns>
    public static LadderToturial GetLadderToturial(int toturialStep)
    {
        // Matches on sn, the step number. The first match wins, and an unknown step returns null.
        return GetLadderToturials().Find(x => x.sn == toturialStep);
    }

    #endregion

    #region ladder grade reward

    private static Dictionary<int, Dictionary<int, LadderGradeMercenaryReward>> _ladderGradeMercenaryRewards = new Dictionary<int, Dictionary<int, LadderGradeMercenaryReward>>();

    /// <summary>
    /// Caches each grade's reward dictionary, including null, so each grade reaches the loader
    /// once.
    /// </summary>
    public static Dictionary<int, LadderGradeMercenaryReward> GetLadderGradeMercenaryRewards(int grade)
    {
        if(_ladderGradeMercenaryRewards.ContainsKey(grade))
        {
            return _ladderGradeMercenaryRewards[grade];
        }
        Dictionary<int, LadderGradeMercenaryReward> result = _dataLoader.GetLadderGradeMercenaryRewards(grade);
        _ladderGradeMercenaryRewards[grade] = result;
        return result;
    }
    #endregion

    #region ladder season chest

    private static Dictionary<int, LadderSeasonChest> _ladderSeasonChests = null;

    /// <summary>
    /// Loads the season chest table once and shares it by reference.
    /// </summary>
    public static Dictionary<int, LadderSeasonChest> GetLadderSeasonChests()
    {
        Dictionary<int, LadderSeasonChest> result = _ladderSeasonChests ?? _dataLoader.GetLadderSeasonChests();
        _ladderSeasonChests = result;
        return result;
    }

    #endregion

    #region ladder season grade chest

    private static Dictionary<int, LadderSeasonGradeChest> _ladderSeasonGradeChests = null;
    public static Dictionary<int, LadderSeasonGradeChest> GetLadderSeasonGradeChests()
    {
        Dictionary<int, LadderSeasonGradeChest> result = _ladderSeasonGradeChests ?? _dataLoader.GetLadderSeasonGradeChests();
        _ladderSeasonGradeChests = result;
        return result;
    }
    /// <summary>
    /// An unknown grade leaves chest null, which is returned.
    /// </summary>
    public static LadderSeasonGradeChest GetLadderSeasonGradeChest(int grade)
    {
        Dictionary<int, LadderSeasonGradeChest> chests = GetLadderSeasonGradeChests();
        LadderSeasonGradeChest chest = null;
        chests.TryGetValue(grade, out chest);
        return chest;
    }

    #endregion

    #region Ladder weekly chest

    private static Dictionary<int, LadderWeeklyChest> _ladderWeeklyChests = null;
    /// <summary>
    /// Loads the weekly chest table once and shares it by reference.
    /// </summary>
    public static Dictionary<int, LadderWeeklyChest> GetLadderWeeklyChests()
    {
        var result = _ladderWeeklyChests ?? _dataLoader.GetLadderWeeklyChests();
        _ladderWeeklyChests = result;
        return result;
    }
    #endregion

    #region face
    /// <summary>
    /// Backs GetFace. The table is loaded on first use and kept for the rest of the session.
    /// </summary>
    public static Dictionary<int, Face> GetFaces()
    {
        Dictionary<int, Face> result = _faces ?? _dataLoader.GetFaces();
        _faces = result;
        return result;
    }
    #endregion

    #region title

    /// <summary>
    /// Backs GetTitle. The table is loaded on first use and kept.
    /// </summary>
    public static Dictionary<int, Title> GetTitles()
    {
        Dictionary<int, Title> result = _titles ?? _dataLoader.GetTitles();
        _titles = result;
        return result;
    }

    #endregion

    private static Dictionary<string, List<ActorAudio>> _actorAudios = new Dictionary<string, List<ActorAudio>>();

    /// <summary>
    /// Keyed by resource code and filled from the loader's role audio query. Each code is cached,
    /// even when the result is null.
    /// </summary>
    public static List<ActorAudio> GetActorAudios(string resourceCode)
    {
        List<ActorAudio> value;
        if(!_actorAudios.ContainsKey(resourceCode))
        {
            value = _dataLoader.GetRoleAudios(resourceCode);
            _actorAudios[resourceCode] = value;
            return value;
        }
        List<ActorAudio> result = null;
        return !_actorAudios.TryGetValue(resourceCode, out result) ? null : result;
    }

    private static Dictionary<string, List<EffectAudio>> _effectAudios = new Dictionary<string, List<EffectAudio>>();

    /// <summary>
    /// Keyed by effect configuration name. Each name is cached, even when the result is null.
    /// </summary>
    public static List<EffectAudio> GetEffectAudios(string effectConfigName)
    {
        List<EffectAudio> value;
        if(!_effectAudios.ContainsKey(effectConfigName))
        {
            value = _dataLoader.GetEffectAudio(effectConfigName);
            _effectAudios[effectConfigName] = value;
            return value;
        }
        List<EffectAudio> result = null;
        return !_effectAudios.TryGetValue(effectConfigName, out result) ? null : result;
    }
    
    #region arena
    
    private static Dictionary<int, ArenaRankingChest> _arenaRankingChests = null;

    /// <summary>
    /// Backs GetArenaRankingChest. The table is loaded on first use.
    /// </summary>
    public static Dictionary<int, ArenaRankingChest> GetArenaRankingChests()
    {
        Dictionary<int, ArenaRankingChest> result = _arenaRankingChests ?? _dataLoader.GetArenaRankingChests();
        _arenaRankingChests = result;
        return result;
    }
    #endregion
    
    #region endless
    
    private static Dictionary<int, Dictionary<int, EndlessChest>> _endlessChests = null;

    /// <summary>
    /// Nested table keyed by chapter id and then slain count. It backs GetEndlessChest.
    /// </summary>
    public static Dictionary<int, Dictionary<int, EndlessChest>> GetEndlessChests()
    {
        Dictionary<int, Dictionary<int, EndlessChest>> result = _endlessChests ?? _dataLoader.GetEndlessChests();
        _endlessChests = result;
        return result;
    }
    
    #endregion

    #region asset path

    /// <summary>
    /// Maps an asset name to a dictionary of paths keyed by the asset's type name.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> assetPath;
    private static Dictionary<string, string> assetPath2;

    /// <summary>
    /// An unknown asset logs and returns string.Empty. An asset with a single entry returns that
    /// path whatever type is asked for. Otherwise the type's simple Name must match a key; a
    /// Texture2D request, for example, needs an entry keyed Texture2D.
    /// </summary>
    public static string GetAssetPath(string _asset, Type _type)
    {
        if(!assetPath.ContainsKey(_asset))
        {
            Debug.Log("asset can not be found:" + _asset);
            return string.Empty;
        }

        Dictionary<string, string> asset = assetPath[_asset];
        if(asset.Count == 1)
        {
            return asset.ElementAt(0).Value;
        }

        if(!asset.ContainsKey(_type.Name))
        {
            Debug.Log("asset type can not be found:" + _asset + "    type:" + _type.Name);
            return string.Empty;
        }

        return asset[_type.Name];
    }

    /// <summary>
    /// A flat lookup by path. An unknown path logs and returns string.Empty.
    /// </summary>
    public static string GetAssetPath2(string _path)
    {
        if(!assetPath2.ContainsKey(_path))
        {
            Debug.Log("path can not be found:" + _path);
            return string.Empty;
        }
        return assetPath2[_path];
    }

    #endregion

    #region LoadingTip

    /// <summary>
    /// Cleared by Load(true), so tips are read again from the reopened database.
    /// </summary>
    private static readonly Dictionary<string, List<LoadingTip>> _loadingTips = new Dictionary<string, List<LoadingTip>>();

    /// <summary>
    /// Tips are cached per condition, including a null list.
    /// </summary>
    public static List<LoadingTip> GetTips(string condition)
    {
        if(_loadingTips.ContainsKey(condition)) return _loadingTips[condition];
        List<LoadingTip> datas = _dataLoader.GetTips(condition);
        _loadingTips[condition] = datas;
        return datas;
    }
    #endregion
    #region campaign chest

    private static Dictionary<int, List<CampaignChest>> _campaignChests = new Dictionary<int, List<CampaignChest>>();

    /// <summary>
    /// Each chapter's chest list is cached on the first request.
    /// </summary>
    public static List<CampaignChest> GetCampaignChests(int chapterId)
    {
        if(_campaignChests.TryGetValue(chapterId, out List<CampaignChest> chests)) return chests;
        chests = _dataLoader.GetCampaignChests(chapterId);
        _campaignChests[chapterId] = chests;
        return chests;
    }
    #endregion

    #region task

    private static Dictionary<int, Task> _task = new Dictionary<int, Task>();

    /// <summary>
    /// Caches each task by id, including null.
    /// </summary>
    public static Task GetTask(int id)
    {
        if(_task.TryGetValue(id, out Task chests)) return chests;
        chests = _dataLoader.GetTask(id);
        _task[id] = chests;
        return chests;
    }

    /// <summary>
    /// A single-slot cache that remembers only the last requested type. Alternating between two
    /// types reloads from the database on each call.
    /// </summary>
    private static List<Task> _tasks = null;
    private static int _tasksType;

    /// <summary>
    /// Reuses the list only when it exists and was loaded for the same type. Otherwise it loads the
    /// new type, which replaces the previous entry.
    /// </summary>
    public static List<Task> GetTasks(int type)
    {
        var result = _tasks != null && _tasksType == type ? _tasks : _dataLoader.GetTasks(type);
        _tasks = result;
        _tasksType = type;
        return result;
    }

    #endregion

    #region NewGuide
    /// <summary>
    /// Not cached: each call queries the loader.
    /// </summary>
    public static List<NewGuide> GetNewGuideList()
    {
        return _dataLoader.GetNewGuideList();
    }

    public static List<NewGuideWeak> GetNewGuideWeakList()
    {
        return _dataLoader.GetNewGuideWeakList();
    }
    #endregion

    #region Country

    private static Dictionary<string, Country> _countries = null;

    public static Dictionary<string, Country> GetCountries()
    {
        Dictionary<string, Country> result = _countries ?? _dataLoader.GetCountries();
        _countries = result;
        return result;
    }

    /// <summary>
    /// A null, empty or unknown code falls back to the US entry. When the initial data reports CN,
    /// codes listed in GameConstant.MERGED_TO_CN_COUNTRIES map to the CN entry. Any other known
    /// code returns its own entry. Both fallbacks use the indexer, so the table must contain US
    /// (and CN in that case).
    /// </summary>
    public static Country GetCountry(string countryCode)
    {
        Dictionary<string, Country> countries = GetCountries();
        if(string.IsNullOrEmpty(countryCode) || !countries.ContainsKey(countryCode))
        {
            return countries["US"];
        }
        else
        {
            var isCN = GameData.initialBean != null && GameData.initialBean.IsCN();
            if(isCN && GameConstant.MERGED_TO_CN_COUNTRIES.Contains(countryCode))
            {
                return countries["CN"];
            }
            return countries[countryCode];
        }
    }

    #endregion

    #region Dialog
    /// <summary>
    /// 获取所有对话
    /// </summary>
    /// <returns></returns>
    public static Dictionary<int, Talk> GetTalkDic()
    {
        // Not cached: each call asks the loader for the full dialog table.
        return _dataLoader.GetTalkDic();
    }

    #endregion

    #region Guild
    private static Dictionary<int, GuildIcon> _guildIcons = null;

    public static Dictionary<int, GuildIcon> GetGuildIcons()
    {
        // Assigning inside the ?? expression caches the loaded table. A null result is retried
        // next time.
        return _guildIcons ?? (_guildIcons = _dataLoader.GetGuildIcons());
    }

    /// <summary>
    /// An unknown id returns null.
    /// </summary>
    public static GuildIcon GetGuildIcon(int id)
    {
        var icon = DataHelper.GetGuildIcons();
        icon.TryGetValue(id, out var value);
        return value;
    }

    private static Dictionary<int, GuildRole> _guildRoles = null;

    public static Dictionary<int, GuildRole> GetGuildRoles()
    {
        // Same one-time load as GetGuildIcons.
        return _guildRoles ?? (_guildRoles = _dataLoader.GetGuildRoles());
    }

    #endregion

    #region GuideCombat

    public static Dictionary<int, GuideCombat> GetGuideCombatDic()
    {
        // Not cached: each call rebuilds the dictionary from the loader.
        return _dataLoader.GetGuideCombatDic();
    }

    #endregion

	#region GuideMercenary
	public static Dictionary<int, Intro> GetIntroDic()
	{
		// Not cached: each call rebuilds the dictionary from the loader.
		return _dataLoader.GetIntroDic();
	}
	#endregion

    #region EntrustTaskName

    public static EntrustTaskName GetEntrustTaskName(int sn)
    {
        // Not cached: each lookup by sn queries the loader.
        return _dataLoader.GetEntrustTaskName(sn);
    }

    #endregion

    #region DonationConfig

    private static List<DonationConfig> _donationsConfigs = null;

    /// <summary>
    /// Loaded once and shared. A null result is retried on the next call.
    /// </summary>
    public static List<DonationConfig> GetDonationConfigs()
    {
        List<DonationConfig> result = _donationsConfigs ?? _dataLoader.GetDonationConfigs();
        _donationsConfigs = result;
        return result;
    }

    #endregion

    #region Trial

    private static Dictionary<int, Trial> trial = null;

    /// <summary>
    /// Loads the trial table on first use. The indexer throws KeyNotFoundException for a chapter id
    /// with no trial.
    /// </summary>
    public static Trial GetTrial(int _chapterId)
    {
        if(trial == null)
        {
            trial = _dataLoader.GetTrialDic();
        }

        return trial[_chapterId];
    }

    /// <summary>
    /// Shares its one-time load with GetTrial, so either call fills the table for the other.
    /// </summary>
    public static Dictionary<int, Trial> GetTrialDic()
    {
        if(trial == null)
        {
            trial = _dataLoader.GetTrialDic();
        }

        return trial;
    }

    #endregion

    #region DonationCardConfig

    private static Dictionary<int, DonationCardConfig> _donationCardConfigs = null;

    public static Dictionary<int, DonationCardConfig> GetDonationCardConfigs()
    {
        Dictionary<int, DonationCardConfig> result = _donationCardConfigs ?? _dataLoader.GetDonationCards();
        _donationCardConfigs = result;
        return result;
    }

    /// <summary>
    /// The ContainsKey test also loads the table. A rarity with no entry falls back to the entry
    /// for rarity 1.
    /// </summary>
    public static DonationCardConfig GetDonationCardConfig(int rarity)
    {
        return !GetDonationCardConfigs().ContainsKey(rarity) ? _donationCardConfigs[1] : _donationCardConfigs[rarity];
    }

    #endregion

    #region Mine

    private static Dictionary<int, Mine> _mines;

    public static Dictionary<int, Mine> GetMines()
    {
        if(_mines == null)
        {
            _mines = _dataLoader.GetMines();
        }

        return _mines;
    }

    /// <summary>
    /// Loads the mine table on first use. An unknown level returns null.
    /// </summary>
    public static Mine GetMine(int level)
    {
        if(_mines == null)
        {
            _mines = _dataLoader.GetMines();
        }

        if(_mines.ContainsKey(level))
        {
            return _mines[level];
        }

        return null;
    }

    /// <summary>
    /// Sorts a copy of the values by level and returns the last, i.e. the highest level. The cached
    /// table is not reordered, and an empty table makes the index throw.
    /// </summary>
    public static Mine MaxMine()
    {
        if(_mines == null)
        {
            _mines = _dataLoader.GetMines();
        }

        var list = _mines.Values.ToList();
        list.Sort((x, y) => x.level.CompareTo(y.level));
        return list[list.Count - 1];
    }

    /// <summary>
    /// Sorts a copy by level and returns the first, i.e. the lowest level.
    /// </summary>
    public static Mine MinMine()
    {
        if(_mines == null)
        {
            _mines = _dataLoader.GetMines();
        }

        var list = _mines.Values.ToList();
        list.Sort((x, y) => x.level.CompareTo(y.level));
        return list[0];
    }

    #endregion

    #region MineLayer


    /// <summary>
    /// Not cached: each call queries the loader for that level's layers.
    /// </summary>
    public static List<MineLayer> GetMineLayers(int level)
    {
        return _dataLoader.GetMineLayers(level);
    }

    public static MineLayer GetMineLayer(int level, int layer)
    {
        return _dataLoader.GetMineLayer(level, layer);
    }

    #endregion

    #region Achievement

    private static List<Achievement> _achievements = null;

    /// <summary>
    /// Loads once and shares the list by reference.
    /// </summary>
    public static List<Achievement> GetAchievements()
    {
        var result = _achievements ?? _dataLoader.GetAchievements();
        _achievements = result;
        return result;
    }

    #endregion

    #region Leaderboard

    private static List<Leaderboard> _leaderboards = null;

    /// <summary>
    /// Loads once and shares the list by reference.
    /// </summary>
    public static List<Leaderboard> GetLeaderboards()
    {
        var result = _leaderboards ?? _dataLoader.GetLeaderboards();
        _leaderboards = result;
        return result;
    }

    #endregion

    #region EmotionAnimation

    private static Dictionary<string, EmotionAnimation> _emotionAnimations = null;

    public static Dictionary<string, EmotionAnimation> GetEmotionAnimations()
    {
        var result = _emotionAnimations ?? _dataLoader.GetEmotionAnimations();
        _emotionAnimations = result;
        return result;
    }

    /// <summary>
    /// Entries are keyed by id and code joined with an underscore. Id 3 with code wave looks up
    /// 3_wave. A missing key returns null.
    /// </summary>
    public static EmotionAnimation GetEmotionAnimation(int id, string code)
    {
        if(_emotionAnimations == null)
        {
            _emotionAnimations = _dataLoader.GetEmotionAnimations();
        }
        var key = id + "_" + code;
        _emotionAnimations.TryGetValue(key, out EmotionAnimation animation);
        return animation;
    }
    #endregion

    #region EmotionPhrase

    private static Dictionary<string, EmotionPhrase> _emotionPhrases = null;

    public static Dictionary<string, EmotionPhrase> GetEmotionPhrases()
    {
        var result = _emotionPhrases ?? _dataLoader.GetEmotionPhrases();
        _emotionPhrases = result;
        return result;
    }

    /// <summary>
    /// Shares its one-time load with GetEmotionPhrases. An unknown code returns null.
    /// </summary>
    public static EmotionPhrase GetEmotionPhrase(string code)
    {
        if(_emotionPhrases == null)
        {
            _emotionPhrases = _dataLoader.GetEmotionPhrases();
        }
        _emotionPhrases.TryGetValue(code, out EmotionPhrase emotionPhrase);
        return emotionPhrase;
    }

    #endregion

    private static Dictionary<string, List<DefeatedTip>> defeatedTipDic;

    /// <summary>
    /// Loads the whole tip table on first use. The indexer throws KeyNotFoundException for an
    /// unknown key.
    /// </summary>
    public static List<DefeatedTip> GetDefeatedTip(string _key)
    {
        if(defeatedTipDic == null)
        {
            defeatedTipDic = _dataLoader.GetDefeatedTip();
        }

        return defeatedTipDic[_key];
    }

    #region Media

    private static List<MediaLink> _mediaLinks = null;

    /// <summary>
    /// Loads once and shares the list by reference.
    /// </summary>
    public static List<MediaLink> GetMediaLinks()
    {
        if(_mediaLinks == null)
        {
            _mediaLinks = _dataLoader.GetMediaLinks();
        }

        return _mediaLinks;
    }

    #endregion

    #region GuildChest

    private static Dictionary<int, GuildChest> _guildChests = null;

    public static Dictionary<int, GuildChest> GuildChests()
    {
        if(_guildChests == null)
        {
            _guildChests = _dataLoader.GetGuildChests();
        }

        return _guildChests;
    }

    /// <summary>
    /// Shares its one-time load with GuildChests. An unknown level returns null.
    /// </summary>
    public static GuildChest GuildChest(int level)
    {
        if(_guildChests == null)
        {
            _guildChests = _dataLoader.GetGuildChests();
        }
        _guildChests.TryGetValue(level, out GuildChest chest);
        return chest;
    }

    #endregion

    #region Goods

    private static Dictionary<int, Goods> _goods;

    /// <summary>
    /// Loads all goods on first use. An unknown id returns null.
    /// </summary>
    public static Goods GetGoods(int id)
    {
        if(_goods == null)
        {
            _goods = _dataLoader.GetGoods();
        }

        _goods.TryGetValue(id, out Goods data);
        return data;
    }

    #endregion

    #region GoodMoneyConfig

    private static Dictionary<int, GoodsMoneyConfig> _goodsMoneyConfig;

    /// <summary>
    /// Loads the configuration table on first use. An unknown type returns null.
    /// </summary>
    public static GoodsMoneyConfig GetGoodsMoneyConfig(int type)
    {
        if(_goodsMoneyConfig == null)
        {
            _goodsMoneyConfig = _dataLoader.GetGoodsMoneyConfig();
        }

        _goodsMoneyConfig.TryGetValue(type, out GoodsMoneyConfig data);
        return data;
    }

    #endregion

    #region MercenaryVideo

    private static Dictionary<string, MercenaryVideo> _mercenaryVideos;

    /// <summary>
    /// Reads the video list from GameData.initialBean, not from the database. It returns the first
    /// entry matching both mercenary id and language, and null when there is no list or no match.
    /// </summary>
    public static MercenaryVideo GetMercenaryVideo(int mercenaryId, string language)
    {
        if(GameData.initialBean.mercenaryVideos == null) return null;
        foreach(var mercenaryVideo in GameData.initialBean.mercenaryVideos)
        {
            if(mercenaryId == mercenaryVideo.mercenaryId && language == mercenaryVideo.language)
            {
                return mercenaryVideo;
            }
        }
        return null;
    }

    #endregion

    #region LadderGroupReward

    private static List<LadderGroupReward> _ladderGroupRewards;
    /// <summary>
    /// 获取所有天梯段位奖励
    /// </summary>
    /// <returns></returns>
    public static List<LadderGroupReward> GetLadderGroupRewards()
    {
        if(_ladderGroupRewards == null)
        {
            // Uses the mode-selected loader, but the list is cached only once, so the mode active
            // on the first call decides which data is kept.
            _ladderGroupRewards = dataLoader.GetLadderGroupRewards();
        }
        return _ladderGroupRewards;
    }
    #endregion

    #region Region

    private static List<RegionConfig> _regionConfigs;

    public static List<RegionConfig> GetRegionConfigs()
    {
        if(_regionConfigs == null)
        {
            // Uses the mode-selected loader. As with the ladder rewards, the first call's mode
            // decides what stays cached.
            _regionConfigs = dataLoader.GetRegionConfigs();
        }

        return _regionConfigs;
    }

    /// <summary>
    /// Keeps the configurations for one country and sorts them by weight, highest first, by
    /// negating the comparison. Weights 5, 20 and 10 come back as 20, 10, 5. An unknown country
    /// gives an empty list.
    /// </summary>
    public static List<RegionConfig> GetRegionConfigsByCountry(string countryCode)
    {
        var result = new List<RegionConfig>();
        var list = GetRegionConfigs();
        foreach(var info in list)
        {
            if(countryCode == info.countryCode)
            {
                result.Add(info);
            }
        }
        result.Sort((x, y) => -x.weight.CompareTo(y.weight));
        return result;
    }

    private static Dictionary<string, Region> _regions;

    public static Dictionary<string, Region> GetRegions()
    {
        if(_regions == null)
        {
            _regions = _dataLoader.GetRegions();
        }

        return _regions;
    }

    /// <summary>
    /// Shares its one-time load with GetRegions. An unknown code returns null.
    /// </summary>
    public static Region GetRegion(string regionCode)
    {
        if(_regions == null)
        {
            _regions = _dataLoader.GetRegions();
        }

        _regions.TryGetValue(regionCode, out Region data);
        return data;
    }

    #endregion

    #region Video


    private static Dictionary<int, VideoSubtitle> _videoSubtitles = null;

    /// <summary>
    /// Subtitles come from the CSV loader and are cached after the first read.
    /// </summary>
    public static Dictionary<int, VideoSubtitle> GetVideoSubtitles()
    {
        var result = _videoSubtitles ?? _csvLoader.LoadVideoSubtitle();
        _videoSubtitles = result;
        return result;
    }

    #endregion

    #region MembershipConfig

    private static Dictionary<int, MembershipConfig> _membershipConfigs;

    /// <summary>
    /// Loads all membership configurations on first use. An unknown id returns null.
    /// </summary>
    public static MembershipConfig GetMembershipConfig(int memberShipId)
    {
        if(_membershipConfigs == null)
        {
            _membershipConfigs = _dataLoader.GetMembershipConfigs();
        }

        _membershipConfigs.TryGetValue(memberShipId, out MembershipConfig data);
        return data;
    }

    #endregion

    #region BossInfo

    private static List<BossInfo> _bossInfos;

    public static List<BossInfo> GetBossInfos()
    {
        var result = _bossInfos ?? _dataLoader.GetBossInfos();
        _bossInfos = result;
        return result;
    }

    public static BossInfo GetBossInfo(int bossFrameId)
    {
        // The first entry whose bossFrameId matches wins. No match returns null.
        return GetBossInfos().Find(x => x.bossFrameId == bossFrameId);
    }

    #endregion

    #region BossReward

    private static List<BossReward> _bossRewards;

    public static List<BossReward> GetBossRewards()
    {
        var result = _bossRewards ?? _dataLoader.GetBossRewards();
        _bossRewards = result;
        return result;
    }

    /// <summary>
    /// Sorts the shared cached list in place by reward level, so the order seen by other
    /// GetBossRewards callers changes too. It starts from the lowest level and keeps the last entry
    /// whose requirement is at most point. With requirements 0, 100 and 300 in level order, point
    /// 150 picks the 100 entry.
    /// </summary>
    public static BossReward GetBossReward(int point)
    {
        var rewards = GetBossRewards();
        if(rewards == null)
        {
            return null;
        }
        rewards.Sort((x, y) => x.guildBossRewardLevel.CompareTo(y.guildBossRewardLevel));
        BossReward reward = rewards[0];
        foreach(var item in rewards)
        {
            if(item.levelUpRequirement <= point)
            {
                reward = item;
            }
        }
        return reward;
    }

    /// <summary>
    /// Re-sorts the shared list by requirement and returns the first requirement above the current
    /// reward's. With 0, 100, 300 and point 150 the answer is 300. At the top tier (point 400) no
    /// higher entry exists, so the current requirement, 300, is returned.
    /// </summary>
    public static int GetNextBossRewardNeedPoint(int point)
    {
        var reward = GetBossReward(point);
        var rewards = GetBossRewards();
        if(rewards == null)
        {
            return 0;
        }
        rewards.Sort((x, y) => x.levelUpRequirement.CompareTo(y.levelUpRequirement));
        foreach(var item in rewards)
        {
            if(item.levelUpRequirement > reward.levelUpRequirement)
            {
                return item.levelUpRequirement;
            }
        }
        return reward.levelUpRequirement;
    }

    #endregion

    #region BossRewardMatrix

    private static List<BossRewardMatrix> _bossRewardMatrixs;

    public static List<BossRewardMatrix> GetBossRewardMatrixs()
    {
        var result = _bossRewardMatrixs ?? _dataLoader.GetBossRewardMatrixs();
        _bossRewardMatrixs = result;
        return result;
    }

    /// <summary>
    /// Returns the season's entries, possibly empty, or null when the whole table is null.
    /// </summary>
    public static List<BossRewardMatrix> GetBossRewardMatrixs(int seasonId)
    {
        var list = GetBossRewardMatrixs();
        if(list == null)
        {
            return null;
        }

        var result = list.FindAll(x => x.seasonId == seasonId);
        return result;
    }

    /// <summary>
    /// Keeps the season's matrices at the given reward level. It returns null instead of an empty
    /// list when nothing matches, so callers must test for null.
    /// </summary>
    public static List<BossRewardMatrix> GetBossRewardMatrixsOnLevel(int seasonId, int level)
    {
        var list = GetBossRewardMatrixs(seasonId);
        if(list == null)
        {
            return null;
        }
        var result = new List<BossRewardMatrix>();
        foreach(var matrix in list)
        {
            if(matrix.guildBossRewardLevel == level)
            {
                result.Add(matrix);
            }
        }
        return result.Count != 0 ? result : null;
    }
    #endregion

    #region RandomCardAward

    private static List<RandomCardAward> _randomCardAwards;

    public static List<RandomCardAward> GetRandomCardAwards()
    {
        var result = _randomCardAwards ?? _dataLoader.GetRandomCardAwards();
        _randomCardAwards = result;
        return result;
    }

    /// <summary>
    /// A null table returns null. Otherwise the first award whose code equals the argument wins.
    /// </summary>
    public static RandomCardAward GetRandomCardAwardOnCode(string code)
    {
        var list = GetRandomCardAwards();

        if(list == null)
        {
            return null;
        }

        return list.Find(x => x.code.Equals(code));
    }
    #endregion
    #region BossDifficulty

    private static List<BossDifficulty> _bossDifficulties;

    public static List<BossDifficulty> GetBossDifficultys()
    {
        var result = _bossDifficulties ?? _dataLoader.GetBossDifficultys();
        _bossDifficulties = result;
        return result;
    }

    /// <summary>
    /// Difficulty 0 means the first configuration. An exact match returns that entry, and any other
    /// value falls back to the last entry in the list. The list must be non-empty for either
    /// fallback.
    /// </summary>
    public static BossDifficulty GetBossDifficulty(int difficulty)
    {
        var difficultys = GetBossDifficultys();
        if(difficultys == null)
        {
            return null;
        }
        if(difficulty == 0)
        {
            return difficultys[0];
        }
        foreach(var cfg in difficultys)
        {
            if(cfg.difficulty == difficulty)
            {
                return cfg;
            }
        }
        return difficultys[difficultys.Count - 1];
    }

    #endregion
    #region BossSkill

    public static List<int> GetBossSkills(int id)
    {
        // The stored skills field is a semicolon-separated list of ids. A value of 101;102 becomes
        // [101, 102]. A trailing or doubled semicolon yields an empty piece, which int.Parse
        // rejects with FormatException.
        var skilStriStrings = _dataLoader.GetBossSkills(id).skills.Split(';');
        var skillList = new List<int>();
        foreach(var skillStri in skilStriStrings)
        {
            skillList.Add(int.Parse(skillStri));
        }
        return skillList;
    }
    #endregion

    #region MahjongCard

    private static List<MahjongCard> _mahjongCards;

    public static List<MahjongCard> GetMahjongCards()
    {
        var result = _mahjongCards ?? _dataLoader.GetMahjongCards();
        _mahjongCards = result;
        return result;
    }

    /// <summary>
    /// Filters by rarity and by the hidden flag, which defaults to 0. An empty result is logged and
    /// still returned.
    /// </summary>
    public static List<MahjongCard> GetMahjongCards(int rarity, int hidden = 0)
    {
        var result = GetMahjongCards().FindAll(x => x.rarity == rarity && x.hidden == hidden);
        if(Utils.IsEmpty(result))
        {
            Log.Debug("Not Find MahjongCards,rarity = " + rarity);
        }
        return result;
    }

    /// <summary>
    /// Finds the first card with that product id. No match is logged and returns null.
    /// </summary>
    public static MahjongCard GetMahjongCard(int productId)
    {
        var result = GetMahjongCards().Find(x => x.id == productId);
        if(result == null)
        {
            Log.Debug("Not Find MahjongCard,id = " + productId);
        }
        return result;
    }

    #endregion

    #region MahjongFormula

    private static Dictionary<int, MahjongFormula> _mahjongFormulas = null;

    public static Dictionary<int, MahjongFormula> GetMahjongFormulas()
    {
        Dictionary<int, MahjongFormula> result = _mahjongFormulas ?? _dataLoader.GetMahjongFormulas();
        _mahjongFormulas = result;
        return result;
    }
    /// <summary>
    /// Scans every formula and collects those for the product. An unknown product gives an empty
    /// list.
    /// </summary>
    public static List<MahjongFormula> GetMahjongFormulas(int productId)
    {
        var result = new List<MahjongFormula>();
        var temp = GetMahjongFormulas();
        foreach(var pair in temp)
        {
            if(pair.Value.productId == productId)
            {
                result.Add(pair.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the card attached to the formula, or logs and returns null for an unknown formula
    /// id.
    /// </summary>
    public static MahjongCard GetMahjongCardFromFormulas(int formulasId)
    {
        if(GetMahjongFormulas().ContainsKey(formulasId))
        {
            return GetMahjongFormulas()[formulasId].mahjongCard;
        }
        else
        {
            Log.Debug("GetMahjongCardFromFormulas is none !!!");
            return null;
        }
    }

    #endregion

    #region MahjongFormulaMatrix

    private static List<MahjongFormulaMatrix> _mahjongFormulaMatrices = null;

    public static List<MahjongFormulaMatrix> GetMahjongFormulaMatrices()
    {
        var result = _mahjongFormulaMatrices ?? _dataLoader.GetMahjongFormulaMatrices();
        _mahjongFormulaMatrices = result;
        return result;
    }

    /// <summary>
    /// Returns all matrix rows sharing the id. An empty result is logged but still returned.
    /// </summary>
    public static List<MahjongFormulaMatrix> GetMahjongFormulaMatrices(int id)
    {
        var result = GetMahjongFormulaMatrices().FindAll(x => x.id == id);
        if(Utils.IsEmpty(result))
        {
            Log.Debug("Not Find MahjongFormulaMatrix,id = " + id);
        }
        return result;
    }
    /// <summary>
    /// Builds a reverse index from material id to every formula that uses it, rebuilt on each call.
    /// Each matrix row adds GetMahjongFormulas()[matrix.id], which throws KeyNotFoundException when
    /// a row names a formula missing from the formula table.
    /// </summary>
    public static Dictionary<int, List<MahjongFormula>> GetCombineReference()
    {
        var matrixList = DataHelper.GetMahjongFormulaMatrices();
        var result = new Dictionary<int, List<MahjongFormula>>();
        foreach(var matrix in matrixList)
        {
            if(!result.ContainsKey(matrix.materialId))
            {
                result[matrix.materialId] = new List<MahjongFormula>();
            }
            result[matrix.materialId].Add(DataHelper.GetMahjongFormulas()[matrix.id]);
        }
        return result;
    }
    #endregion

    #region MembershipAccumulateChest

    private static MembershipAccumulateChest _membershipAccumulateChest = null;

    /// <summary>
    /// A single record, loaded once and shared. A null result is retried on the next call.
    /// </summary>
    public static MembershipAccumulateChest GetMembershipAccumulateChest()
    {
        var result = _membershipAccumulateChest ?? _dataLoader.GetMembershipAccumulateChest();
        _membershipAccumulateChest = result;
        return result;
    }
    #endregion
}
