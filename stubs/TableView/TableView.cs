// Stand-in for the Tacticsoft-style TableView: a vertical list on a ScrollRect that asks its data source for rows, heights and cells, builds the visible rows and reuses cells.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public interface ITableViewDataSource
{
    int GetNumberOfRowsForTableView(TableView tableView);
    float GetHeightForRowInTableView(TableView tableView, int row);
    TableViewCell GetCellForRowInTableView(TableView tableView, int row);
}

public class TableView : MonoBehaviour
{
    // Rows built at most when the viewport's height or the rows' heights are unknown (0).
    private const int MaxRowsWithoutViewport = 64;

    private ITableViewDataSource _dataSource;
    private bool _requiresReload;
    private bool _building;
    private bool _requiresRefresh;

    private ScrollRect _scrollRect;
    private RectTransform _content;
    private GameObject _reusableCellContainer;

    private float[] _rowHeights = new float[0];
    private float[] _rowTops = new float[0];
    private float _contentHeight;
    private float m_scrollY; // named as the game reflects it (UIUtils.SetTabelViewScrollY)
    private float _lastContentY;

    private readonly Dictionary<int, TableViewCell> _visibleCells = new Dictionary<int, TableViewCell>();
    private readonly List<TableViewCell> _reusableCells = new List<TableViewCell>();

    // Setting a data source (again) reloads the table on the next frame.
    public ITableViewDataSource dataSource
    {
        get { return _dataSource; }
        set
        {
            _dataSource = value;
            _requiresReload = true;
        }
    }

    // How far the content is scrolled down from its top, in pixels.
    public float scrollY
    {
        get { return m_scrollY; }
        set
        {
            EnsureParts();
            m_scrollY = ClampScrollY(value);
            if (_content != null)
            {
                Vector2 position = _content.anchoredPosition;
                position.y = m_scrollY;
                _content.anchoredPosition = position;
                _lastContentY = m_scrollY;
            }
            RefreshVisibleRows();
        }
    }

    // A cell put aside with this reuse identifier, or null if there is none.
    public TableViewCell GetReusableCell(string reuseIdentifier)
    {
        for (int i = 0; i < _reusableCells.Count; i++)
        {
            TableViewCell cell = _reusableCells[i];
            if (cell == null)
            {
                _reusableCells.RemoveAt(i);
                i--;
                continue;
            }
            if (cell.reuseIdentifier == reuseIdentifier)
            {
                _reusableCells.RemoveAt(i);
                EnsureParts();
                cell.transform.SetParent(_content != null ? _content : transform, false);
                return cell;
            }
        }
        return null;
    }

    // Asks the data source for the row count and every row's height, and builds the visible rows anew.
    public void ReloadData()
    {
        _requiresReload = false;
        EnsureParts();
        foreach (TableViewCell cell in _visibleCells.Values)
        {
            PutAside(cell);
        }
        _visibleCells.Clear();

        int rows = _dataSource != null ? _dataSource.GetNumberOfRowsForTableView(this) : 0;
        if (rows < 0)
        {
            rows = 0;
        }
        _rowHeights = new float[rows];
        _rowTops = new float[rows];
        for (int row = 0; row < rows; row++)
        {
            _rowHeights[row] = _dataSource.GetHeightForRowInTableView(this, row);
        }
        UpdateLayout();
        m_scrollY = ClampScrollY(m_scrollY);
        RefreshVisibleRows();
    }

    // Asks the data source again for the row's height and moves the rows below it.
    public void NotifyCellDimensionsChanged(int row)
    {
        if (_dataSource == null || row < 0 || row >= _rowHeights.Length)
        {
            return;
        }
        _rowHeights[row] = _dataSource.GetHeightForRowInTableView(this, row);
        UpdateLayout();
        foreach (KeyValuePair<int, TableViewCell> pair in _visibleCells)
        {
            Place(pair.Value, pair.Key);
        }
        RefreshVisibleRows();
    }

    // The cell shown for the row, or null when the row is not built.
    public TableViewCell GetCellAtRow(int row)
    {
        TableViewCell cell;
        if (_visibleCells.TryGetValue(row, out cell) && cell != null)
        {
            return cell;
        }
        return null;
    }

    // The scrollY that shows the row at the top of the viewport (above) or at its bottom.
    public float GetScrollYForRow(int row, bool above)
    {
        if (_rowTops.Length == 0)
        {
            return 0f;
        }
        if (row < 0)
        {
            row = 0;
        }
        if (row >= _rowTops.Length)
        {
            row = _rowTops.Length - 1;
        }
        if (above)
        {
            return _rowTops[row];
        }
        float y = _rowTops[row] + _rowHeights[row] - ViewportHeight();
        return y > 0f ? y : 0f;
    }

    void Awake()
    {
        EnsureParts();
    }

    void Update()
    {
        if (_requiresReload)
        {
            ReloadData();
            return;
        }
        // The content may have been moved directly rather than through the ScrollRect.
        if (_content != null && _content != transform && _content.anchoredPosition.y != _lastContentY)
        {
            _lastContentY = _content.anchoredPosition.y;
            m_scrollY = ClampScrollY(_lastContentY);
            _requiresRefresh = true;
        }
        if (_requiresRefresh)
        {
            RefreshVisibleRows();
        }
    }

    void OnDestroy()
    {
        if (_scrollRect != null)
        {
            _scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
        }
    }

    private void EnsureParts()
    {
        if (_scrollRect == null)
        {
            _scrollRect = GetComponent<ScrollRect>();
            if (_scrollRect != null)
            {
                _scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
            }
        }
        if (_content == null)
        {
            _content = _scrollRect != null && _scrollRect.content != null ? _scrollRect.content : transform as RectTransform;
        }
        if (_reusableCellContainer == null)
        {
            _reusableCellContainer = new GameObject("ReusableCells", typeof(RectTransform));
            _reusableCellContainer.transform.SetParent(transform, false);
            _reusableCellContainer.SetActive(false);
        }
    }

    private void OnScrollValueChanged(Vector2 position)
    {
        if (_content != null)
        {
            _lastContentY = _content.anchoredPosition.y;
            m_scrollY = ClampScrollY(_lastContentY);
        }
        RefreshVisibleRows();
    }

    private float ViewportHeight()
    {
        RectTransform viewport = null;
        if (_scrollRect != null)
        {
            viewport = _scrollRect.viewport;
            if (viewport == null)
            {
                viewport = _scrollRect.transform as RectTransform;
            }
        }
        if (viewport == null)
        {
            viewport = transform as RectTransform;
        }
        return viewport != null ? viewport.rect.height : 0f;
    }

    private float ClampScrollY(float y)
    {
        float max = _contentHeight - ViewportHeight();
        if (y > max)
        {
            y = max;
        }
        return y > 0f ? y : 0f;
    }

    // Row tops from the heights, and the content's height.
    private void UpdateLayout()
    {
        float top = 0f;
        for (int row = 0; row < _rowHeights.Length; row++)
        {
            _rowTops[row] = top;
            top += _rowHeights[row];
        }
        _contentHeight = top;
        if (_content != null && _content != transform)
        {
            Vector2 size = _content.sizeDelta;
            size.y = _contentHeight;
            _content.sizeDelta = size;
        }
    }

    // Builds the rows that came into view and puts aside the cells of rows that left it.
    private void RefreshVisibleRows()
    {
        if (_building)
        {
            _requiresRefresh = true;
            return;
        }
        _building = true;
        try
        {
            do
            {
                _requiresRefresh = false;
                int first;
                int last;
                VisibleRange(out first, out last);

                List<int> leaving = new List<int>();
                foreach (KeyValuePair<int, TableViewCell> pair in _visibleCells)
                {
                    if (pair.Key < first || pair.Key > last || pair.Value == null)
                    {
                        leaving.Add(pair.Key);
                    }
                }
                foreach (int row in leaving)
                {
                    PutAside(_visibleCells[row]);
                    _visibleCells.Remove(row);
                }

                for (int row = first; row <= last && _dataSource != null; row++)
                {
                    if (_visibleCells.ContainsKey(row))
                    {
                        continue;
                    }
                    TableViewCell cell = _dataSource.GetCellForRowInTableView(this, row);
                    if (cell == null)
                    {
                        continue;
                    }
                    _reusableCells.Remove(cell);
                    cell.transform.SetParent(_content != null ? _content : transform, false);
                    if (!cell.gameObject.activeSelf)
                    {
                        cell.gameObject.SetActive(true);
                    }
                    _visibleCells[row] = cell;
                    Place(cell, row);
                }
            }
            while (_requiresRefresh);
        }
        finally
        {
            _building = false;
        }
    }

    // The rows that overlap the viewport; all rows (at most 64) when the viewport has no height.
    private void VisibleRange(out int first, out int last)
    {
        int rows = _rowHeights.Length;
        first = 0;
        last = -1;
        if (rows == 0)
        {
            return;
        }
        float height = ViewportHeight();
        if (height <= 0f || _contentHeight <= 0f)
        {
            last = System.Math.Min(rows, MaxRowsWithoutViewport) - 1;
            return;
        }
        float bottom = m_scrollY + height;
        first = rows - 1;
        for (int row = 0; row < rows; row++)
        {
            if (_rowTops[row] + _rowHeights[row] > m_scrollY)
            {
                first = row;
                break;
            }
        }
        last = first;
        for (int row = first + 1; row < rows && _rowTops[row] < bottom; row++)
        {
            last = row;
        }
    }

    // Puts the cell at its row's top in the content, as tall as the row.
    private void Place(TableViewCell cell, int row)
    {
        if (cell == null)
        {
            return;
        }
        RectTransform rect = cell.transform as RectTransform;
        if (rect == null)
        {
            return;
        }
        Vector2 position = rect.anchoredPosition;
        position.y = -_rowTops[row];
        rect.anchoredPosition = position;
        Vector2 size = rect.sizeDelta;
        size.y = _rowHeights[row];
        rect.sizeDelta = size;
    }

    private void PutAside(TableViewCell cell)
    {
        if (cell == null)
        {
            return;
        }
        cell.transform.SetParent(_reusableCellContainer.transform, false);
        if (!_reusableCells.Contains(cell))
        {
            _reusableCells.Add(cell);
        }
    }
}
