/*
 * Loads game data tables from CSV text into typed lookup collections. Each public Load method
 * names a table, gives an optional column map that renames headers and converts cell text, and
 * passes a handler that files each built row into the dictionary or list it returns. Text comes
 * from a file resolved against Hotfix.downloadedPath, from a Unity TextAsset, or from
 * Hotfix.ReadTextFromDataPath, and all of it reaches the ReadCsv that takes parsed rows. That
 * method treats the first row as headers, creates one T per row, fills it as a string dictionary
 * or through CModel.SetValueForKey, and hands it to the handler. Errors while reading from a file
 * are logged rather than thrown, so a file-based table that fails comes back empty or partly
 * filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Mono.Csv;

/// <summary>
/// Holds no per-instance state; its only field is the static empty column map, so one instance can
/// serve every loader, and each Load call builds fresh collections.
/// </summary>
public class CsvLoader
{
    /// <summary>
    /// Parses CSV already held in memory, such as TextAsset text or text read from the data path,
    /// and passes the rows to the row builder. Unlike the file overload it has no try/catch, so a
    /// parse error or an exception thrown by itemHandler reaches the caller.
    /// </summary>
    void ReadCsvFromString<T>(string csvContent, Dictionary<string, CsvColumn> columns, CsvItemHandler<T> itemHandler)
        where T : class
    {
        var data = CsvFileReader.ReadAll(csvContent);

        ReadCsv(data, columns, itemHandler);
    }

    /// <summary>
    /// Reads every row from an already open reader before any item is built. The caller owns the
    /// reader and disposes it, as the path overload does with its using block.
    /// </summary>
    void ReadCsv<T>(StreamReader stream, Dictionary<string, CsvColumn> columns, CsvItemHandler<T> itemHandler)
        where T : class
    {
        var data = CsvFileReader.ReadAll(stream);

        ReadCsv(data, columns, itemHandler);
    }

    /// <summary>
    /// Builds one T per data row and passes it to itemHandler in file order. T is fixed by the
    /// handler's parameter type at each call site. Dictionary&lt;string, string&gt; collects cells
    /// as text, and other types are filled only if they are CModel.
    /// Activator.CreateInstance&lt;T&gt; needs a public parameterless constructor.
    /// </summary>
    void ReadCsv<T>(List<List<string>> data, Dictionary<string, CsvColumn> columns, CsvItemHandler<T> itemHandler)
        where T : class
    {
        // A null or empty table builds nothing and never calls the handler, so callers get back
        // their still-empty collections.
        if (data == null || data.Count == 0)
        {
            Log.Warn("ReadCsv: argument 'data' is empty:");
            return;
        }

        // 首行是字段名
        var header = data[0];
        // Removing the header from the same list makes the loop below start at the first data row,
        // and it also leaves the list passed in without its header row.
        data.RemoveAt(0);

        // Checked once per table rather than per cell. Only the exact Dictionary<string, string>
        // type takes the text path, so a subclass would not match.
        var isDic = typeof(T).Equals(typeof(Dictionary<string, string>));

        for (var i = 0; i < data.Count; ++i)
        {
            var row = data[i];
            // A fresh instance is made for each row, so the handler can keep the reference and
            // rows never share an object.
            var item = Activator.CreateInstance<T>();

            // Cells are matched to headers by position. A row with more cells than the header
            // makes header[j] throw. A shorter row leaves the remaining model fields at their
            // defaults, or leaves those keys absent from a dictionary.
            for (var j = 0; j < row.Count; j++)
            {
                var key = header[j];
                object value = row[j];

                // Convert字段名称，如果有特殊需要
                CsvColumn csvColumn;
                // The lookup uses the raw header text, so column maps are keyed by the CSV
                // spelling. Example: header "resource_code" mapped by new
                // CsvColumn("resourceCode") reaches the model as key "resourceCode". A header
                // missing from the map passes through unchanged, with its text value.
                if (columns.TryGetValue(key, out csvColumn))
                {
                    // A column created with only a converter keeps its header name, and one
                    // created with only a name keeps its text value. Transform receives the cell
                    // text, not an object.
                    key = csvColumn.name == null ? key : csvColumn.name;
                    value = csvColumn.Transform == null ? value : csvColumn.Transform(value.ToString());
                }

                // Every value is turned back into text here, so a value converted by ToInt32 is
                // stored in its ToString form. Add throws if two headers resolve to the same key.
                if (isDic)
                {
                    (item as Dictionary<string, string>).Add(key, value.ToString());
                }
                else if (item is CModel)
                {
                    (item as CModel).SetValueForKey(key, value);
                }
                else
                {
                    // An unsupported type is not skipped. The item is still passed to itemHandler
                    // below, with one warning for each of its cells.
                    Log.Warn("Unsupported Model.", item);
                }
            }

            // The handler runs before the next row is built, so an exception it throws stops the
            // remaining rows. Through the file overload, that exception ends in the catch there.
            itemHandler(item);
        }
    }

    /// <summary>
    /// Entry point for table names such as "data/currency". A relative name is joined to
    /// Hotfix.downloadedPath and opened as UTF-8 exactly as given, with no extension added here.
    /// Any exception from opening, parsing, building or the handler is logged and swallowed, so the
    /// caller keeps whatever rows were already added.
    /// </summary>
    void ReadCsv<T>(string csvFile, Dictionary<string, CsvColumn> columns, CsvItemHandler<T> itemHandler)
        where T : class
    {
        try
        {
            // A rooted path, such as the debug local-text path when Hotfix.downloadedDataPath is
            // rooted, is used as is.
            if (!Path.IsPathRooted(csvFile))
            {
                csvFile = Path.Combine(Hotfix.downloadedPath, csvFile);
            }

            // The using block disposes the reader whether all rows finish or an exception leaves
            // early.
            using (var streamReader = new StreamReader(csvFile, System.Text.Encoding.UTF8))
            {
                ReadCsv(streamReader, columns, itemHandler);
            }
        }
        catch (Exception ex)
        {
            Log.Error("Read csv file got exception: " + ex.ToString());
        }
    }

    /// <summary>
    /// A static map shared by every table whose headers already match the model keys. Many loaders
    /// pass it, so adding entries to it would change all of them.
    /// </summary>
    static readonly Dictionary<string, CsvColumn> EMPTY_COLUMN = new Dictionary<string, CsvColumn>();

    /// <summary>
    /// Each row's value goes through ConfigValue.ValueTransform together with its key, so the type
    /// of each stored object depends on that method. Add throws on a repeated key, which ends the
    /// load at that row and keeps the earlier entries.
    /// </summary>
    public Dictionary<string, object> LoadConfigValue()
    {
        const string name = "data/client_config";

        var dict = new Dictionary<string, object>();
        // The lambda's parameter type fixes T as ConfigValue, which decides how ReadCsv fills each
        // row.
        ReadCsv(name, EMPTY_COLUMN, (ConfigValue model) =>
        {
            dict.Add(model.key, ConfigValue.ValueTransform(model.key, model.value));
        });
        return dict;
    }

    public Dictionary<string, LocalText> LoadLocalText()
    {
        // In DEBUG builds the table comes from local.csv under Hotfix.downloadedDataPath.
        // Otherwise it comes from the name "data/local", resolved under Hotfix.downloadedPath.
        var csvPath = GameConfig.DEBUG ? Path.Combine(Hotfix.downloadedDataPath, "local.csv") : $"data/local";
        var dict = new Dictionary<string, LocalText>();
        ReadCsv(csvPath, EMPTY_COLUMN, (LocalText model) =>
        {
            // A duplicate key is logged together with the key and then rethrown. The rethrow stops
            // at the catch in the path overload of ReadCsv, so this method still returns the
            // entries read before the duplicate.
            try
            {
                dict.Add(model.key, model);
            }
            catch (System.Exception exc)
            {
                Log.Error(exc.Message + ">" + model.key);
                throw;
            }
        });
        return dict;
    }

    /// <summary>
    /// No model type is used here; rows arrive as string dictionaries. The code is parsed by
    /// ToInt32, turned back into text by the row builder, and parsed again by CheckInt.
    /// </summary>
    public Dictionary<int, string> LoadErrorMessage()
    {
        const string name = "data/error_message";

        var dict = new Dictionary<int, string>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"code", new CsvColumn(CsvColumn.ToInt32)}
        };
        ReadCsv(name, columns, (Dictionary<string, string> model) =>
        {
            // A table without a "message" header makes the indexer throw, which ends the load
            // through the catch in ReadCsv.
            dict.Add(model["code"].CheckInt(), model["message"]);
        });
        return dict;
    }

    /// <summary>
    /// Keyed by id, with resource_code delivered to the model as resourceCode. A repeated id throws
    /// in Add and ends the load at that row.
    /// </summary>
    public Dictionary<int, Currency> LoadCurrency()
    {
        const string name = "data/currency";

        var dict = new Dictionary<int, Currency>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode")}
        };
        ReadCsv(name, columns, (Currency model) =>
        {
            dict.Add(model.id, model);
        });
        return dict;
    }

    /// <summary>
    /// type is converted like id but is not used as a key; only id indexes the result.
    /// </summary>
    public Dictionary<int, Face> LoadFace()
    {
        const string name = "data/face";

        var dict = new Dictionary<int, Face>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"type", new CsvColumn(CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode")}
        };
        ReadCsv(name, columns, (Face model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    public Dictionary<int, Title> LoadTitle()
    {
        const string name = "data/title";

        var dict = new Dictionary<int, Title>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode")}
        };
        ReadCsv(name, columns, (Title model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    /// <summary>
    /// Keyed by the code column, which has no entry in the map and so reaches the model under its
    /// own header name as text.
    /// </summary>
    public Dictionary<string, Resource> LoadResource()
    {
        const string name = "data/resource";

        var dict = new Dictionary<string, Resource>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"tiny_icon", new CsvColumn("tinyIcon")},
        };
        ReadCsv(name, columns, (Resource model) =>
        {
            dict.Add(model.code, model);
        });

        return dict;
    }

    /// <summary>
    /// unlock_level is both renamed and converted by a single CsvColumn. The other mapped columns
    /// are only renamed and stay text.
    /// </summary>
    public Dictionary<string, GameFunction> LoadGameFunction()
    {
        const string name = "data/game_function";

        var dict = new Dictionary<string, GameFunction>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"unlock_level", new CsvColumn("unlockLevel", CsvColumn.ToInt32)},
            {"unlock_dialog_trigger", new CsvColumn("unlockDialogTrigger")},
            {"close_message", new CsvColumn("closeMessage")},
            {"unlock_message", new CsvColumn("unlockMessage")},
        };
        ReadCsv(name, columns, (GameFunction model) =>
        {
            dict.Add(model.code, model);
        });

        return dict;
    }

    /// <summary>
    /// Keyed by level rather than by an id, so each level may appear only once; a repeated level
    /// throws in Add.
    /// </summary>
    public Dictionary<int, ActorLevel> LoadActorLevel()
    {
        const string name = "data/actor_level";

        var dict = new Dictionary<int, ActorLevel>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"level", new CsvColumn(CsvColumn.ToInt32)},
            {"exp", new CsvColumn(CsvColumn.ToInt32)},
            {"fitness", new CsvColumn(CsvColumn.ToInt32)},
            {"level_fitness_bonus", new CsvColumn("levelFitnessBonus", CsvColumn.ToInt32)},
            {"award_code", new CsvColumn("awardCode")},
            {"max_mercenary_level", new CsvColumn("maxMercenaryLevel", CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (ActorLevel model) =>
        {
            dict.Add(model.level, model);
        });

        return dict;
    }

    /// <summary>
    /// Keyed by id. Headers not in the map reach the model as text under their CSV names.
    /// </summary>
    public Dictionary<int, ActorAttribute> LoadActorAttribute()
    {
        const string name = "data/actor_attribute";

        var dict = new Dictionary<int, ActorAttribute>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (ActorAttribute model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    public Dictionary<int, MercenaryAttribute> LoadMercenaryAttribute()
    {
        const string name = "data/mercenary_attribute";

        var dict = new Dictionary<int, MercenaryAttribute>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (MercenaryAttribute model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    public Dictionary<int, MonthlyCardAttribute> LoadMonthlyCardAttribute()
    {
        const string name = "data/monthly_card_attribute";

        var dict = new Dictionary<int, MonthlyCardAttribute>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (MonthlyCardAttribute model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    /// <summary>
    /// Returns chapters by id and, through chaptersByType, by type then sn. Example: rows (id 101,
    /// type 1, sn 1) and (id 102, type 1, sn 2) give chaptersByType[1][1] and chaptersByType[1][2].
    /// The out value is assigned after reading even when the read failed, so it is never left
    /// unset.
    /// </summary>
    public Dictionary<int, Chapter> LoadChapter(out Dictionary<int, Dictionary<int, Chapter>> chaptersByType)
    {
        const string name = "data/chapter";

        var dict = new Dictionary<int, Chapter>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"type", new CsvColumn(CsvColumn.ToInt32)},
            {"sn", new CsvColumn(CsvColumn.ToInt32)},
            {"required_level", new CsvColumn("requiredLevel", CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        var chapters = new Dictionary<int, Dictionary<int, Chapter>>();
        ReadCsv(name, columns, (Chapter model) =>
        {
            dict.Add(model.id, model);

            // An inner dictionary is created the first time a type appears. A repeated sn within
            // one type overwrites the earlier chapter silently. A repeated id throws in Add first,
            // so that row never reaches this grouping.
            if (!chapters.ContainsKey(model.type))
            {
                chapters[model.type] = new Dictionary<int, Chapter>();
            }
            chapters[model.type][model.sn] = model;
        });
        chaptersByType = chapters;

        return dict;
    }

    /// <summary>
    /// Same shape as LoadChapter, but groups sites by chapterId then sn. fitness_cost, client_check
    /// and hidden_component are renamed only and stay text.
    /// </summary>
    public Dictionary<int, Site> LoadSite(out Dictionary<int, Dictionary<int, Site>> sitesByChapter)
    {
        const string name = "data/site";

        var dict = new Dictionary<int, Site>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"chapter_id", new CsvColumn("chapterId", CsvColumn.ToInt32)},
            {"sn", new CsvColumn(CsvColumn.ToInt32)},
            {"type", new CsvColumn(CsvColumn.ToInt32)},
            {"required_level", new CsvColumn("requiredLevel", CsvColumn.ToInt32)},
            {"fitness_cost", new CsvColumn("fitnessCost") },
            {"init_fitness_cost", new CsvColumn("initFitnessCost", CsvColumn.ToInt32)},
            {"attacker_team_id", new CsvColumn("attackerTeamId", CsvColumn.ToInt32)},
            {"attacker_member_limit", new CsvColumn("attackerMemberLimit", CsvColumn.ToInt32)},
            {"defender_team_id", new CsvColumn("defenderTeamId", CsvColumn.ToInt32)},
            {"defender_member_limit", new CsvColumn("defenderMemberLimit", CsvColumn.ToInt32)},
            {"map_id", new CsvColumn("mapId", CsvColumn.ToInt32)},
            {"challenge_chance", new CsvColumn("challengeChance", CsvColumn.ToInt32)},
            {"round_limit", new CsvColumn("roundLimit", CsvColumn.ToInt32)},
            {"star_round_limit", new CsvColumn("starRoundLimit", CsvColumn.ToInt32)},
            {"client_check", new CsvColumn("clientCheck")},
            {"hidden_component", new CsvColumn("hiddenComponent")},
        };
        var chapterSites = new Dictionary<int, Dictionary<int, Site>>();
        ReadCsv(name, columns, (Site model) =>
        {
            dict.Add(model.id, model);

            if (!chapterSites.ContainsKey(model.chapterId))
            {
                chapterSites[model.chapterId] = new Dictionary<int, Site>();
            }
            chapterSites[model.chapterId][model.sn] = model;
        });
        sitesByChapter = chapterSites;

        return dict;
    }

    /// <summary>
    /// width and height become Int32, while attacker_base and defender_base stay text under their
    /// new names.
    /// </summary>
    public Dictionary<int, SiteMap> LoadSiteMap()
    {
        const string name = "data/site_map";

        var dict = new Dictionary<int, SiteMap>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"width", new CsvColumn(CsvColumn.ToInt32)},
            {"height", new CsvColumn(CsvColumn.ToInt32)},
            {"attacker_base", new CsvColumn("attackerBase")},
            {"defender_base", new CsvColumn("defenderBase")},
            {"resource_code", new CsvColumn("resourceCode")},
        };
        ReadCsv(name, columns, (SiteMap model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    /// <summary>
    /// The params header is renamed to parameters before it reaches the model.
    /// </summary>
    public Dictionary<int, Origin> LoadOrigin()
    {
        const string name = "data/origin";

        var dict = new Dictionary<int, Origin>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"type", new CsvColumn(CsvColumn.ToInt32)},
            {"params", new CsvColumn("parameters")},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (Origin model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    /// <summary>
    /// Several rows share one award code, so rows are collected into one list per code in file
    /// order. sn is converted but does not reorder the list.
    /// </summary>
    public Dictionary<string, List<Award>> LoadAward()
    {
        const string name = "data/award";

        var dict = new Dictionary<string, List<Award>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"sn", new CsvColumn(CsvColumn.ToInt32)},
            {"target_type", new CsvColumn("targetType", CsvColumn.ToInt32)},
            {"target_id", new CsvColumn("targetId", CsvColumn.ToInt32)},
            {"amount", new CsvColumn(CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (Award model) =>
        {
            if (!dict.ContainsKey(model.code))
            {
                dict[model.code] = new List<Award>();
            }
            dict[model.code].Add(model);
        });

        return dict;
    }

    /// <summary>
    /// Uses indexer assignment, so a repeated id replaces the earlier row instead of throwing as
    /// the Add-based loaders do.
    /// </summary>
    public Dictionary<int, Tag> LoadTag()
    {
        const string name = "data/tag";

        var dict = new Dictionary<int, Tag>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32) },
            {"resource_code", new CsvColumn("resourceCode") },
            {"visible", new CsvColumn(CsvColumn.ToBoolean) },
        };
        ReadCsv(name, columns, (Tag model) =>
        {
            dict[model.id] = model;
        });

        return dict;
    }

    /// <summary>
    /// As in LoadTag, a later row with the same id replaces the earlier one.
    /// </summary>
    public Dictionary<int, Skill> LoadSkill()
    {
        const string name = "data/skill";

        var dict = new Dictionary<int, Skill>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"type", new CsvColumn(CsvColumn.ToInt32)},
            {"params", new CsvColumn("parameters") },
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (Skill model) =>
        {
            dict[model.id] = model;
        });

        return dict;
    }

    /// <summary>
    /// Every stat column is converted to Int32, while loot_money is only renamed and stays text.
    /// </summary>
    public Dictionary<int, Monster> LoadMonster()
    {
        const string name = "data/monster";

        var dict = new Dictionary<int, Monster>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"role_type", new CsvColumn("roleType", CsvColumn.ToInt32)},
            {"attack_type", new CsvColumn("attackType", CsvColumn.ToInt32)},
            {"damage_type", new CsvColumn("damageType", CsvColumn.ToInt32)},
            {"rarity", new CsvColumn(CsvColumn.ToInt32)},
            {"level", new CsvColumn(CsvColumn.ToInt32)},
            {"hp", new CsvColumn(CsvColumn.ToInt32)},
            {"dmg", new CsvColumn(CsvColumn.ToInt32)},
            {"def_phy", new CsvColumn("defPhy", CsvColumn.ToInt32)},
            {"def_mag", new CsvColumn("defMag", CsvColumn.ToInt32)},
            {"speed", new CsvColumn(CsvColumn.ToInt32)},
            {"move", new CsvColumn(CsvColumn.ToInt32)},
            {"ap_init", new CsvColumn("apInit", CsvColumn.ToInt32)},
            {"crit", new CsvColumn(CsvColumn.ToInt32)},
            {"dodge", new CsvColumn(CsvColumn.ToInt32)},
            {"hit", new CsvColumn(CsvColumn.ToInt32)},
            {"pierce_def", new CsvColumn("pierceDef", CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode") },
            {"loot_money", new CsvColumn("lootMoney") },
        };
        ReadCsv(name, columns, (Monster model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    /// <summary>
    /// name and intro are mapped to their own names with no converter, so those entries leave the
    /// keys and values unchanged.
    /// </summary>
    public Dictionary<int, MonsterTemplate> LoadMonsterTemplate()
    {
        const string name = "data/monster_template";

        var dict = new Dictionary<int, MonsterTemplate>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"name", new CsvColumn("name")},
            {"intro", new CsvColumn("intro")},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (MonsterTemplate model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    /// <summary>
    /// hidden keeps its own name and is converted to Int32.
    /// </summary>
    public Dictionary<int, Mercenary> LoadMercenary()
    {
        const string name = "data/mercenary";

        var dict = new Dictionary<int, Mercenary>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"id", new CsvColumn(CsvColumn.ToInt32)},
            {"rarity", new CsvColumn(CsvColumn.ToInt32)},
            {"attack_type", new CsvColumn("attackType", CsvColumn.ToInt32)},
            {"damage_type", new CsvColumn("damageType", CsvColumn.ToInt32)},
            {"hidden", new CsvColumn("hidden", CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (Mercenary model) =>
        {
            dict.Add(model.id, model);
        });

        return dict;
    }

    /// <summary>
    /// Returns per-mercenary level tables as dict[mercenaryId][level]. A repeated pair of
    /// mercenaryId and level overwrites the earlier row.
    /// </summary>
    public Dictionary<int, Dictionary<int, MercenaryLevel>> LoadMercenaryLevel()
    {
        const string name = "data/mercenary_level";

        var dict = new Dictionary<int, Dictionary<int, MercenaryLevel>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"mercenary_id", new CsvColumn("mercenaryId", CsvColumn.ToInt32)},
            {"level", new CsvColumn(CsvColumn.ToInt32)},
            {"hp", new CsvColumn(CsvColumn.ToInt32)},
            {"dmg", new CsvColumn(CsvColumn.ToInt32)},
            {"def_phy", new CsvColumn("defPhy", CsvColumn.ToInt32)},
            {"def_mag", new CsvColumn("defMag", CsvColumn.ToInt32)},
            {"speed", new CsvColumn(CsvColumn.ToInt32)},
            {"move", new CsvColumn(CsvColumn.ToInt32)},
            {"ap_init", new CsvColumn("apInit", CsvColumn.ToInt32)},
            {"crit", new CsvColumn(CsvColumn.ToInt32)},
            {"dodge", new CsvColumn(CsvColumn.ToInt32)},
            {"hit", new CsvColumn(CsvColumn.ToInt32)},
            {"pierce_def", new CsvColumn("pierceDef", CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (MercenaryLevel model) =>
        {
            if (!dict.ContainsKey(model.mercenaryId))
            {
                dict[model.mercenaryId] = new Dictionary<int, MercenaryLevel>();
            }
            dict[model.mercenaryId][model.level] = model;
        });

        return dict;
    }

    /// <summary>
    /// Same two-level shape, keyed by rarity then level; later duplicates replace earlier ones.
    /// </summary>
    public Dictionary<int, Dictionary<int, RarityLevel>> LoadRarityLevel()
    {
        const string name = "data/rarity_level";

        var dict = new Dictionary<int, Dictionary<int, RarityLevel>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"rarity", new CsvColumn(CsvColumn.ToInt32)},
            {"level", new CsvColumn(CsvColumn.ToInt32)},
            {"consume", new CsvColumn(CsvColumn.ToInt32)},
            {"exp", new CsvColumn(CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (RarityLevel model) =>
        {
            if (!dict.ContainsKey(model.rarity))
            {
                dict[model.rarity] = new Dictionary<int, RarityLevel>();
            }
            dict[model.rarity][model.level] = model;
        });

        return dict;
    }

    /// <summary>
    /// Groups team members by teamId in file order. instance_id, monster_id, x and y are converted
    /// to Int32.
    /// </summary>
    public Dictionary<int, List<CombatTeamMember>> LoadCombatTeamMember()
    {
        const string name = "data/combat_team_member";

        var dict = new Dictionary<int, List<CombatTeamMember>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"team_id", new CsvColumn("teamId", CsvColumn.ToInt32)},
            {"instance_id", new CsvColumn("instanceId", CsvColumn.ToInt32)},
            {"monster_id", new CsvColumn("monsterId", CsvColumn.ToInt32)},
            {"x", new CsvColumn(CsvColumn.ToInt32)},
            {"y", new CsvColumn(CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (CombatTeamMember model) =>
        {
            if (!dict.ContainsKey(model.teamId))
            {
                dict[model.teamId] = new List<CombatTeamMember>();
            }
            dict[model.teamId].Add(model);
        });

        return dict;
    }

    /// <summary>
    /// Headers reach HTCondition unchanged. Models are keyed by code, and later duplicates replace
    /// earlier ones.
    /// </summary>
    public Dictionary<string, HTCondition> LoadCondition()
    {
        const string name = "data/client_check";

        var dict = new Dictionary<string, HTCondition>();
        ReadCsv(name, EMPTY_COLUMN, (HTCondition model) =>
        {
            dict[model.code] = model;
        });

        return dict;
    }

    public Dictionary<int, Dictionary<int, Dictionary<int, CheckIn>>> LoadCheckIn()
    {
        const string name = "data/check_in";

        Dictionary<int, Dictionary<int, Dictionary<int, CheckIn>>> dict = new Dictionary<int, Dictionary<int, Dictionary<int, CheckIn>>>();

        return dict;
    }

    /// <summary>
    /// Chest rows are read first, and LoadChestConfig then fills each chest's mercenaries from a
    /// second table, so the order of these two steps matters. money_min, money_max, bonus_min and
    /// bonus_max are renamed only and stay text.
    /// </summary>
    public Dictionary<string, Chest> LoadChest()
    {
        const string name = "data/chest";

        var dict = new Dictionary<string, Chest>();

        var columns = new Dictionary<string, CsvColumn>
        {
            {"code", new CsvColumn("chestCode")},
            {"money_min", new CsvColumn("moneyMin")},
            {"money_max", new CsvColumn("moneyMax")},
            {"bonus_min", new CsvColumn("bonusMin")},
            {"bonus_max", new CsvColumn("bonusMax")},
            {"total_mercenary_amount", new CsvColumn("totalMercenaryAmount", CsvColumn.ToInt32)},
            {"special_mercenary", new CsvColumn("specialMercenary", CsvColumn.ToInt32)},
            {"resource_code", new CsvColumn("resourceCode") },
        };
        ReadCsv(name, columns, (Chest model) =>
        {
            dict[model.code] = model;
        });

        LoadChestConfig(dict);

        return dict;
    }

    /// <summary>
    /// Reads rows as string dictionaries and writes only into chests that already exist. A config
    /// row whose chest code is not a key of chests is ignored.
    /// </summary>
    void LoadChestConfig(Dictionary<string, Chest> chests)
    {
        const string name = "data/chest_config";

        ReadCsv(name, EMPTY_COLUMN, (Dictionary<string, string> model) =>
        {
            string itemString;
            // Missing headers fall back to null and 0. A null chest code makes TryGetValue throw
            // ArgumentNullException, which ends the read through the catch in ReadCsv.
            var chestCode = model.TryGetValue("chest_code", out itemString) ? itemString : null;
            var rarity = model.TryGetValue("mercenary_rarity", out itemString) ? itemString.CheckInt() : 0;
            var amount = model.TryGetValue("amount_base", out itemString) ? itemString.CheckInt() : 0;

            Chest chest = null;
            if (chests.TryGetValue(chestCode, out chest))
            {
                // Example: a row with chest_code "c1", mercenary_rarity "3" and amount_base "2"
                // sets chests["c1"].mercenaries[3] to 2. A later row for the same chest and rarity
                // replaces that amount.
                chest.mercenaries[rarity] = amount;
            }
        });
    }

    /// <summary>
    /// Keyed by ranking; a later row with the same ranking replaces the earlier one.
    /// </summary>
    public Dictionary<int, ArenaRankingChest> LoadArenaRankingChest()
    {
        const string name = "data/arena_ranking_chest";

        Dictionary<int, ArenaRankingChest> dict = new Dictionary<int, ArenaRankingChest>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "ranking", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "chest_code", new CsvColumn("chestCode")
            }
        };
        ReadCsv(name, columns, (ArenaRankingChest model) =>
        {
            dict[model.ranking] = model;
        });

        return dict;
    }
    /// <summary>
    /// Two levels, chapterId then bossSlain, with later duplicates replacing earlier ones.
    /// </summary>
    public Dictionary<int, Dictionary<int, EndlessChest>> LoadEndlessChest()
    {
        const string name = "data/endless_chest";

        Dictionary<int, Dictionary<int, EndlessChest>> dict = new Dictionary<int, Dictionary<int, EndlessChest>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "chapter_id", new CsvColumn("chapterId", CsvColumn.ToInt32)
            },
            {
                "boss_slain", new CsvColumn("bossSlain", CsvColumn.ToInt32)
            },
            {
                "chest_code", new CsvColumn("chestCode")
            }
        };
        ReadCsv(name, columns, (EndlessChest model) =>
        {
            if (!dict.ContainsKey(model.chapterId))
            {
                dict[model.chapterId] = new Dictionary<int, EndlessChest>();
            }
            dict[model.chapterId][model.bossSlain] = model;
        });

        return dict;
    }

    /// <summary>
    /// Lists per rarity keep file order; index is converted but is not used to sort.
    /// </summary>
    public Dictionary<int, List<ShopMercenaryPrice>> LoadShopMercenaryPrice()
    {
        const string name = "data/shop_mercenary_price";

        Dictionary<int, List<ShopMercenaryPrice>> dict = new Dictionary<int, List<ShopMercenaryPrice>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "rarity", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "index", new CsvColumn(CsvColumn.ToInt32)
            },
        };
        ReadCsv(name, columns, (ShopMercenaryPrice model) =>
        {
            if (!dict.ContainsKey(model.rarity))
            {
                dict[model.rarity] = new List<ShopMercenaryPrice>();
            }
            dict[model.rarity].Add(model);
        });

        return dict;
    }

    /// <summary>
    /// Groups shop chests per slot in file order; min_actor_level is converted to Int32.
    /// </summary>
    public Dictionary<int, List<ShopChest>> LoadShopChest()
    {
        const string name = "data/shop_chest";

        Dictionary<int, List<ShopChest>> dict = new Dictionary<int, List<ShopChest>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "slot", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "chest_code", new CsvColumn("chestCode")
            },
            {
                "min_actor_level", new CsvColumn("minActorLevel", CsvColumn.ToInt32)
            },
        };
        ReadCsv(name, columns, (ShopChest model) =>
        {
            if (!dict.ContainsKey(model.slot))
            {
                dict[model.slot] = new List<ShopChest>();
            }
            dict[model.slot].Add(model);
        });

        return dict;
    }

    /// <summary>
    /// One entry per slot, with the last row for a slot winning.
    /// </summary>
    public Dictionary<int, ShopMoney> LoadShopMoney()
    {
        const string name = "data/shop_money";

        Dictionary<int, ShopMoney> dict = new Dictionary<int, ShopMoney>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "slot", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "resource_code", new CsvColumn("resourceCode")
            },
        };
        ReadCsv(name, columns, (ShopMoney model) =>
        {
            dict[model.slot] = model;
        });

        return dict;
    }

    /// <summary>
    /// Returns rows in file order with no keying, so repeated ids are all kept. accept_coupon is
    /// converted with ToBoolean.
    /// </summary>
    public List<IapMoney> LoadIapMoney()
    {
        const string name = "data/iap_money";

        List<IapMoney> list = new List<IapMoney>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "id", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "sn", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "resource_code", new CsvColumn("resourceCode")
            },
            {
                "open_condition", new CsvColumn("openCondition")
            },
            {
                "open_check", new CsvColumn("openCheck")
            },
            {
                "accept_coupon", new CsvColumn("acceptCoupon", CsvColumn.ToBoolean)
            },
        };
        ReadCsv(name, columns, (IapMoney model) =>
        {
            list.Add(model);
        });

        return list;
    }

    /// <summary>
    /// Same list shape as LoadIapMoney. duration becomes Int32, while reward_per_day is renamed and
    /// stays text.
    /// </summary>
    public List<IapMonthlyCard> LoadIapMonthlyCard()
    {
        const string name = "data/iap_monthly_card";

        List<IapMonthlyCard> list = new List<IapMonthlyCard>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "id", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "sn", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "resource_code", new CsvColumn("resourceCode")
            },
            {
                "open_condition", new CsvColumn("openCondition")
            },
            {
                "open_check", new CsvColumn("openCheck")
            },
            {
                "reward_per_day", new CsvColumn("rewardPerDay")
            },
            {
                "duration", new CsvColumn(CsvColumn.ToInt32)
            },
        };
        ReadCsv(name, columns, (IapMonthlyCard model) =>
        {
            list.Add(model);
        });

        return list;
    }

    /// <summary>
    /// Only id and sn are converted; every other header reaches the model as text.
    /// </summary>
    public List<IapPromotion> LoadIapPromotion()
    {
        const string name = "data/iap_promotion";

        List<IapPromotion> list = new List<IapPromotion>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "id", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "sn", new CsvColumn(CsvColumn.ToInt32)
            },
        };
        ReadCsv(name, columns, (IapPromotion model) =>
        {
            list.Add(model);
        });

        return list;
    }

    /// <summary>
    /// Groups guides per siteId in file order.
    /// </summary>
    public Dictionary<int, List<Guide>> LoadGuide()
    {
        const string name = "data/guide";

        Dictionary<int, List<Guide>> dict = new Dictionary<int, List<Guide>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "site_id", new CsvColumn("siteId", CsvColumn.ToInt32)
            },
            {
                "sn", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "type", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "resource_code", new CsvColumn("resourceCode")
            },
        };
        ReadCsv(name, columns, (Guide model) =>
        {
            if (!dict.ContainsKey(model.siteId))
            {
                dict[model.siteId] = new List<Guide>();
            }
            dict[model.siteId].Add(model);
        });

        return dict;
    }

    /// <summary>
    /// Keyed by ranking, with the last row for a ranking winning.
    /// </summary>
    public Dictionary<int, LadderSeasonChest> LoadLadderSeasonChest()
    {
        const string name = "data/ladder_season_chest";

        Dictionary<int, LadderSeasonChest> dict = new Dictionary<int, LadderSeasonChest>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "ranking", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "chest_code", new CsvColumn("chestCode")
            }
        };
        ReadCsv(name, columns, (LadderSeasonChest model) =>
        {
            dict[model.ranking] = model;
        });

        return dict;
    }

    /// <summary>
    /// Keyed by score rather than ranking, with the last row for a score winning.
    /// </summary>
    public Dictionary<int, LadderWeeklyChest> LoadLadderWeeklyChest()
    {
        const string name = "data/ladder_weekly_chest";

        Dictionary<int, LadderWeeklyChest> dict = new Dictionary<int, LadderWeeklyChest>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {
                "score", new CsvColumn(CsvColumn.ToInt32)
            },
            {
                "chest_code", new CsvColumn("chestCode")
            }
        };
        ReadCsv(name, columns, (LadderWeeklyChest model) =>
        {
            dict[model.score] = model;
        });

        return dict;
    }

    /// <summary>
    /// Reads the "data/role_audio" table and groups clips per resourceCode in file order.
    /// start_time is converted with ToSingle, and cut_off and loop with ToInt32.
    /// </summary>
    public Dictionary<string, List<ActorAudio>> LoadActorAudio()
    {
        const string name = "data/role_audio";

        var audioDict = new Dictionary<string, List<ActorAudio>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"resource_code", new CsvColumn("resourceCode")},
            {"anim_name", new CsvColumn("animName")},
            {"sn", new CsvColumn("sn", CsvColumn.ToInt32)},
            {"audio_name", new CsvColumn("audioName")},
            {"start_time", new CsvColumn("startTime", CsvColumn.ToSingle)},
            {"cut_off", new CsvColumn("cutOff", CsvColumn.ToInt32)},
            {"loop", new CsvColumn("loop", CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (ActorAudio model) =>
        {
            if (!audioDict.ContainsKey(model.resourceCode))
            {
                audioDict[model.resourceCode] = new List<ActorAudio>();
            }
            audioDict[model.resourceCode].Add(model);
        });

        return audioDict;
    }

    /// <summary>
    /// Same grouping as LoadActorAudio, but keyed by effectConfigName.
    /// </summary>
    public Dictionary<string, List<EffectAudio>> LoadEffectAudio()
    {
        const string name = "data/effect_audio";

        var audioDict = new Dictionary<string, List<EffectAudio>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"effect_config_name", new CsvColumn("effectConfigName")},
            {"sn", new CsvColumn("sn", CsvColumn.ToInt32)},
            {"audio_name", new CsvColumn("audioName")},
            {"start_time", new CsvColumn("startTime", CsvColumn.ToSingle)},
            {"cut_off", new CsvColumn("cutOff", CsvColumn.ToInt32)},
            {"loop", new CsvColumn("loop", CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (EffectAudio model) =>
        {
            if (!audioDict.ContainsKey(model.effectConfigName))
            {
                audioDict[model.effectConfigName] = new List<EffectAudio>();
            }
            audioDict[model.effectConfigName].Add(model);
        });

        return audioDict;
    }

    /// <summary>
    /// Returns two maps: Item1 maps an asset name to its types and their paths, and Item2 maps each
    /// path back to its asset name. The source is assetPath.csv under Hotfix.downloadedPath. The
    /// column map renames each header to itself, so it changes nothing.
    /// </summary>
    public Tuple<Dictionary<string, Dictionary<string, string>>, Dictionary<string, string>> LoadAssetPath()
    {
        var dict = new Dictionary<string, Dictionary<string, string>>();
        var reversedDict = new Dictionary<string, string>();

        var localAssetPath = Path.Combine(Hotfix.downloadedPath, "assetPath.csv");
        var columns = new Dictionary<string, CsvColumn>
        {
            {"asset", new CsvColumn("asset")},
            {"type", new CsvColumn("type")},
            {"path", new CsvColumn("path")},
        };
        // Example: the row "hero,prefab,Assets/Hero.prefab" gives dict["hero"]["prefab"] =
        // "Assets/Hero.prefab" and reversedDict["Assets/Hero.prefab"] = "hero". A second row with
        // the same asset and type, or any repeated path, throws in Add and stops the load there,
        // keeping earlier rows.
        CsvItemHandler<Dictionary<string, string>> csvItemHandler = _asset =>
        {
            Dictionary<string, string> typeMap;
            string assetName = _asset["asset"];
            string assetType = _asset["type"];
            string assetPath = _asset["path"];
            if (dict.ContainsKey(assetName))
            {
                typeMap = dict[assetName];
            }
            else
            {
                typeMap = new Dictionary<string, string>();
                dict.Add(assetName, typeMap);
            }
            typeMap.Add(assetType, assetPath);
            reversedDict.Add(assetPath, assetName);
        };
        ReadCsv(localAssetPath, columns, csvItemHandler);

        return new Tuple<Dictionary<string, Dictionary<string, string>>, Dictionary<string, string>>(dict, reversedDict);
    }

    /// <summary>
    /// Groups tips per condition text in file order; weight is converted to Int32.
    /// </summary>
    public Dictionary<string, List<LoadingTip>> LoadTip()
    {
        const string name = "data/tip";

        var dict = new Dictionary<string, List<LoadingTip>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"condition", new CsvColumn("condition")},
            {"sn", new CsvColumn("sn", CsvColumn.ToInt32)},
            {"tip", new CsvColumn("tip")},
            {"weight", new CsvColumn("weight", CsvColumn.ToInt32)},
        };
        ReadCsv(name, columns, (LoadingTip model) =>
        {
            if (!dict.ContainsKey(model.condition))
            {
                dict[model.condition] = new List<LoadingTip>();
            }
            dict[model.condition].Add(model);
        });

        return dict;
    }

    /// <summary>
    /// Groups campaign chests per chapterId in file order; required_star is converted to Int32.
    /// </summary>
    public Dictionary<int, List<CampaignChest>> LoadCampaignChest()
    {
        const string name = "data/campaign_chest";

        Dictionary<int, List<CampaignChest>> dict = new Dictionary<int, List<CampaignChest>>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"chapter_id", new CsvColumn("chapterId", CsvColumn.ToInt32)},
            {"sn", new CsvColumn("sn", CsvColumn.ToInt32)},
            {"required_star", new CsvColumn("requiredStar", CsvColumn.ToInt32)},
            {"chest_code", new CsvColumn("chestCode")},
        };
        ReadCsv(name, columns, (CampaignChest model) =>
        {
            if (!dict.ContainsKey(model.chapterId))
            {
                dict[model.chapterId] = new List<CampaignChest>();
            }
            dict[model.chapterId].Add(model);
        });

        return dict;
    }

    /// <summary>
    /// Reads from Unity Resources under a folder chosen by the current language, so the path has no
    /// extension. Returns null rather than an empty dictionary when the asset is missing. Parse and
    /// handler errors propagate, because the string overload does not catch them.
    /// </summary>
    public Dictionary<int, VideoSubtitle> LoadVideoSubtitle()
    {
        var csvPath = $"data_{APIGame.languageManager.language}/video_subtitle";

        var textAsset = Resources.Load<TextAsset>(csvPath);
        if (textAsset == null)
        {
            Log.Error("File not found in Resources:", csvPath);
            return null;
        }

        var dict = new Dictionary<int, VideoSubtitle>();
        var columns = new Dictionary<string, CsvColumn>
        {
            {"sn", new CsvColumn("sn", CsvColumn.ToInt32)},
            {"start", new CsvColumn("start", CsvColumn.ToInt32)},
            {"end", new CsvColumn("end", CsvColumn.ToInt32)},
        };
        ReadCsvFromString(textAsset.text, columns, (VideoSubtitle model) =>
        {
            dict[model.sn] = model;
        });

        return dict;
    }

    /// <summary>
    /// Text comes from Hotfix.ReadTextFromDataPath for the current language, and a null read gives
    /// null here. Duplicate keys replace earlier ones, whereas LoadLocalText throws on them.
    /// </summary>
    public Dictionary<string, LocalText> LoadBaseLocalText()
    {
        var csvContent = Hotfix.ReadTextFromDataPath("base_local.csv", APIGame.languageManager.language);
        if (csvContent == null)
        {
            Log.Error("LoadBaseLocalText - Read file failed.");
            return null;
        }

        var dict = new Dictionary<string, LocalText>();
        ReadCsvFromString(csvContent, EMPTY_COLUMN, (LocalText item) =>
        {
            dict[item.key] = item;
        });

        return dict;
    }
}
