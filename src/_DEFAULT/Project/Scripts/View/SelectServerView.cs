/*
 * Lets the player pick a game server from a two-column table built from a server list. RefreshData
 * expands the list so that a server appears once for each player the account has on it, or once if
 * it has none. It keeps a dictionary from each copy to its player and sorts the copies. The view
 * then acts as the TableView data source. Row 0 shows the recommended and most recently used
 * servers, and each later row shows two consecutive entries of the sorted list. ServerCell holds
 * two ServerItem widgets, which hide themselves when given no server and show a player head only
 * when given a player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Widget for one server slot; Init must run before Refresh, because Refresh writes to the texts
/// and head card that Init binds.
/// </summary>
internal class ServerItem : MonoBehaviour
{
    public Text titleText { get; private set; }
    public MSServer server { get; private set; }

    private Text _nameText;
    private Text _idText;
    private PlayerHeadCard _playerHead;

    public void Init()
    {
        var c = gameObject.GetComponent<UIComponents>();
        _nameText = c.texts[0];
        _idText = c.texts[1];
        titleText = c.texts[2];
        _playerHead = c.objs[0].AddComponent<PlayerHeadCard>();
        _playerHead.Initialize();
    }

    public void Refresh(MSServer server, MSPlayer player = null)
    {
        this.server = server;
        // A null server hides the whole slot, which is how the right-hand slot of an odd last row
        // stays empty.
        gameObject.SetActive(server != null);
        _playerHead.gameObject.SetActive(player != null);
        if (server != null)
        {
            _nameText.text = server.name;
            _idText.text = string.Format("Server Id: {0}", server.id);
            if (_playerHead != null && player != null)
            {
                _playerHead.UpdatePrefab(player.face, player.title, player.level);
            }
        }
    }
}

internal class ServerCell : TableViewCell
{
    public ServerItem item1 { get; private set; }
    public ServerItem item2 { get; private set; }
    public Image cutLine { get; private set; }

    /// <summary>
    /// Reads the cell GameObject's UIComponents for the divider image and the two slot objects,
    /// then attaches and initialises a ServerItem on each slot.
    /// </summary>
    public void Init(GameObject cell)
    {
        var c = cell.GetComponent<UIComponents>();
        cutLine = c.images[0];
        item1 = c.objs[0].AddComponent<ServerItem>();
        item2 = c.objs[1].AddComponent<ServerItem>();
        item1.Init();
        item2.Init();
    }

    public void Refresh(MSServer sa, MSPlayer pa, MSServer sb, MSPlayer pb)
    {
        item1.Refresh(sa, pa);
        item2.Refresh(sb, pb);
    }
}

public class SelectServerView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "SelectServerPanel";

    ScrollRect _scrollRect;
    TableView _tableView;
    ServerCell _serverCell;
    Button _closeButton;
    Text _titleText;


    MSServer _recommendServer;
    MSServer _recentlyServer;
    List<MSServer> _servers;
    Dictionary<MSServer, MSPlayer> _serverPlayerDict;

    LoginViewModel _viewModel;

    public SelectServerView()
    {
    }

    public override void Init()
    {
        base.Init();
        InitCompnent();
        _viewModel = APIGame.viewModelManager.loginViewModel;
    }

    void InitCompnent()
    {
        _closeButton = uiComponents.buttons[0];
        // The cell template stays under this view and inactive; only the clones made in
        // GetCellForRowInTableView are shown.
        _serverCell = uiComponents.objs[0].AddComponent<ServerCell>();
        _serverCell.transform.SetParent(transform);
        _serverCell.gameObject.SetActive(false);
        _scrollRect = uiComponents.scrollRects[0];
        _tableView = _scrollRect.gameObject.GetComponent<TableView>();

        _titleText = uiComponents.texts[0];
        _titleText.text = APIGame.LOC_TEXT("SELECT_SERVER_004");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        var serverList = data as MSServerList;
        _servers = new List<MSServer>();
        _serverPlayerDict = new Dictionary<MSServer, MSPlayer>();

        foreach (var kv in serverList.servers)
        {
            // A fresh clone per player gives each list entry its own dictionary key, tying one
            // entry to one player. Example: a server with two players yields two entries and two
            // dictionary pairs, and a server with none yields one entry and no pair.
            var players = serverList.GetPlayers(kv.Value.id);
            if (Utils.IsEmpty(players))
            {
                var server = kv.Value.Clone() as MSServer;
                _servers.Add(server);
            }
            else
            {
                foreach (var player in players)
                {
                    var server = kv.Value.Clone() as MSServer;
                    _servers.Add(server);
                    _serverPlayerDict.Add(server, player);
                }
            }
        }

        var myRegion = GameData.msInitData.gameUser.lastLoginRegion;
        // Ascending comparer. Entries without a player come before those with one. Among ties,
        // entries outside the last login region come first. After that, entries are ordered by
        // ascending recommend value, so entries that have a player and are in the player's region
        // end up last.
        _servers.Sort((a, b) =>
        {
            var pa = _serverPlayerDict.SafeGet(a);
            var pb = _serverPlayerDict.SafeGet(b);
            if (pa != null && pb == null)
            {
                return 1;
            }
            if (pa == null && pb != null)
            {
                return -1;
            }
            if (a.region == myRegion && b.region != myRegion)
            {
                return 1;
            }
            if (a.region != myRegion && b.region == myRegion)
            {
                return -1;
            }
            return a.recommend.CompareTo(b.recommend);
        });

        var lastPlayer = GameData.msInitData.GetLastPlayer();
        // Find returns the first match in sorted order, so when the last server was expanded into
        // several copies, the earliest copy and its dictionary player are the ones shown in the
        // header row.
        _recentlyServer = lastPlayer == null ? null : _servers.Find(s => s.id == lastPlayer.server.id);
        _recommendServer = _servers.Find(s => s.id == serverList.GetRecommendServer().id);

        // Assigning the data source is what makes the table query the row count, heights and cells
        // below.
        _tableView.dataSource = this;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // One header row plus half the entries, rounded up. Example: 5 entries give 5/2 + 5%2 + 1
        // = 2 + 1 + 1 = 4 rows, which are the header and three pair rows, the last holding only
        // entry 4.
        return _servers.Count / 2 + _servers.Count % 2 + 1;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // The header row is 128 high, row 1 is 110 because it also shows a title above its items,
        // and every later row is 80.
        return (row == 0) ? 128 : ((row == 1) ? 110 : 80);
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a cell the table has released when one exists; otherwise it clones the inactive
        // template under the scroll content and binds its widgets once.
        var cell = tableView.GetReusableCell(_serverCell.reuseIdentifier) as ServerCell;
        if (cell == null)
        {
            cell = GameObject.Instantiate(_serverCell, _scrollRect.content.transform, false);
            cell.gameObject.SetActive(true);
            cell.transform.localScale = Vector3.one;
            cell.Init(cell.gameObject);
        }

        MSServer sa = null;
        MSServer sb = null;

        if (row == 0)
        {
            cell.item1.titleText.text = "    " + APIGame.LOC_TEXT("SELECT_SERVER_001");
            cell.item2.titleText.text = "    " + APIGame.LOC_TEXT("SELECT_SERVER_002");
            sa = _recommendServer;
            sb = _recentlyServer;
        }
        else
        {
            cell.item1.titleText.text = "    " + APIGame.LOC_TEXT("SELECT_SERVER_003");
            cell.item2.titleText.text = string.Empty;
            // Row r shows entries 2(r-1) and 2(r-1)+1; for example, row 3 shows entries 4 and 5.
            // On an odd count the second index is past the end and goes through SafeGet, and a
            // null result hides that slot.
            var i = (row - 1) * 2;
            var j = (row - 1) * 2 + 1;
            sa = _servers.SafeGet(i);
            sb = _servers.SafeGet(j);
        }

        cell.Refresh(sa, sa == null ? null : _serverPlayerDict.SafeGet(sa),
            sb, sb == null ? null : _serverPlayerDict.SafeGet(sb));

        // Cells are reused between rows, so every per-row visibility is set on each call: the
        // divider only on the header row, and the titles only on rows 0 and 1.
        cell.cutLine.gameObject.SetActive(row == 0);
        cell.item1.titleText.gameObject.SetActive(row <= 1);
        cell.item2.titleText.gameObject.SetActive(row <= 1);

        UIEventTriggerInScrollRect.Get(cell.item1.gameObject).onClick = OnServerItemClick;
        UIEventTriggerInScrollRect.Get(cell.item2.gameObject).onClick = OnServerItemClick;

        return cell;
    }

    void OnServerItemClick(GameObject go)
    {
    }
}
