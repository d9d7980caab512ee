/*
 * Holds a server-list response: source and game values, player records, and servers keyed by id.
 * The nested JsonConverter turns the incoming servers array into that dictionary. Players are
 * grouped by serverId lazily on the first GetPlayers call, and that grouping is reused afterwards.
 * Both orderings read the last login region from GameData.msInitData, so that data must be loaded
 * before either is called.
 */
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class MSServerList
{
    public MSValue source { get; set; }
    public MSValue game { get; set; }
    public List<MSPlayer> players { get; set; }
    public Dictionary<int, MSServer> servers { get; set; }

    /// <summary>
    /// Built once from players and reused, so later edits to players do not reach it.
    /// </summary>
    private Dictionary<int, List<MSPlayer>> _playersDict;

    private Dictionary<int, List<MSPlayer>> GetPlayersDict()
    {
        if (_playersDict != null)
            return _playersDict;

        _playersDict = new Dictionary<int, List<MSPlayer>>();
        foreach (var player in players)
        {
            if (!_playersDict.ContainsKey(player.serverId))
                _playersDict.Add(player.serverId, new List<MSPlayer>());
            _playersDict[player.serverId].Add(player);
        }

        return _playersDict;
    }

    public List<MSPlayer> GetPlayers(int serverId)
    {
        List<MSPlayer> result;
        // Returns null when no player has that serverId.
        return GetPlayersDict().TryGetValue(serverId, out result) ? result : null;
    }

    public MSServer GetServer(int serverId)
    {
        MSServer result;
        return servers.TryGetValue(serverId, out result) ? result : null;
    }

    /// <summary>
    /// The comparator puts servers in myRegion after the others and orders each group by ascending
    /// recommend. The end of the list therefore holds the highest-recommend server in that region,
    /// or the highest overall if none match, and that list is what Utils.Last receives.
    /// </summary>
    public MSServer GetRecommendServer()
    {
        string myRegion = GameData.msInitData.gameUser.lastLoginRegion;
        List<MSServer> serverSorted = new List<MSServer>(servers.Values);
        serverSorted.Sort(delegate(MSServer a, MSServer b)
        {
            if (a.region == myRegion && b.region != myRegion)
                return 1;
            if (a.region != myRegion && b.region == myRegion)
                return -1;
            return a.recommend.CompareTo(b.recommend);
        });

        return Utils.Last(serverSorted);
    }

    public List<MSServer> GetSortedServers()
    {
        string myRegion = GameData.msInitData.gameUser.lastLoginRegion;
        List<MSServer> serverSorted = new List<MSServer>(servers.Values);
        // Having players outranks region, which outranks recommend, and every key sorts ascending.
        // For example, A with players sorts after B in myRegion without players. List.Sort is
        // unstable, so tied servers come out in no fixed order.
        serverSorted.Sort(delegate(MSServer a, MSServer b)
        {
            List<MSPlayer> playerA = GetPlayers(a.id);
            List<MSPlayer> playerB = GetPlayers(b.id);
            if (!Utils.IsEmpty(playerA) && Utils.IsEmpty(playerB))
                return 1;
            if (Utils.IsEmpty(playerA) && !Utils.IsEmpty(playerB))
                return -1;

            if (a.region == myRegion && b.region != myRegion)
                return 1;
            if (a.region != myRegion && b.region == myRegion)
                return -1;
            return a.recommend.CompareTo(b.recommend);
        });
        return serverSorted;
    }

    private class JsonConverter : ModelConverter<MSServerList>
    {
        protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref MSServerList model,
            string propName)
        {
            fsResult result = fsResult.Success;
            fsData propertyData = null;
            // A missing or null property is skipped and leaves the model's value unchanged.
            if (!data.TryGetValue(propName, out propertyData) || propertyData == null || propertyData.IsNull)
                return result;

            switch (propName)
            {
                case "servers":
                    // servers arrives as a list; each entry is re-keyed by its id, and a later
                    // duplicate id overwrites the earlier one.
                    List<MSServer> list = JSON.Decode<List<MSServer>>(propertyData);
                    model.servers = new Dictionary<int, MSServer>();
                    foreach (MSServer server in list)
                        model.servers[server.id] = server;

                    break;
                default:
                    result += base.DeSerializeProperty(data, ref model, propName);
                    break;
            }

            return result;
        }
    }
}
