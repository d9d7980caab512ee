/*
 * Builds and queries the battle's hex grid. CreateMap lays out cells row by row, keeps those
 * inside a fixed cube-coordinate area, and passes them to a HexMesh child. Cells are looked up by
 * cube coordinates, by game coordinates, by a tile record, or by a world position converted
 * through the layout. Reset methods go through the cells' setters, and Clear drops the list and
 * destroys the cell objects so CreateMap can run again.
 */
using System;
using System.Collections.Generic;
using gameObjectFactory;
using Tools.Hexagon;
using UnityEngine;

using UnityEngine.EventSystems;


public class HexMap : MonoBehaviour
{

	[HideInInspector]
	public HexMetrics.HexGridType hexGridType = HexMetrics.HexGridType.odd_r;
	[HideInInspector]
	public int gridWidth = 1;
	[HideInInspector]
	public int gridHeight = 1;
	public float cellWidth = 0.72f;
	public float cellHeight = 0.54f;
	public float gap = 0.1f;
	public Layout pointy;
	
	private HexMesh _touchMesh;
	
	private Transform _fightCellContainer;
	
	public List<HexCell> _cellsList;

	private HexMesh TouchMesh
	{
		get
		{

			if (_touchMesh==null)
			{
				_touchMesh = GetComponentInChildren<HexMesh>();
			}

			return _touchMesh;
		}
	}

	public Transform fightCellContainer
	{
		get
		{

			if (_fightCellContainer==null)
			{
				_fightCellContainer = transform.Find("FightMap");
			}

			return _fightCellContainer;
		}
	}
    
    public void CreateMap (int mapWidth, int mapHeight,string data)
	{
		
		// A map is built only once; CreateMap does nothing until Clear sets the list back to null.
		if (_cellsList != null)
		{
			return;
		}
		_cellsList = new List<HexCell>();
		gridWidth = mapWidth;
		gridHeight = mapHeight;
 
		var p_x = 0;
		var p_y = 0;

		pointy = new Layout(Layout.pointy, new Point(cellWidth, cellHeight), new Point(0, 0),gap);
			
		var i = 0;
		var p_index = 0;
		for (; i < gridHeight; i++)
		{
			for (var j = 0; j < gridWidth; j++)
			{
				CreateCell(p_x + j, p_y + i,p_index++);//生成地图cell
			}
		}

		// The touch mesh is built from the finished cell list, and only if a HexMesh child is
		// found.
		if (TouchMesh)
		{
			TouchMesh.CreateMesh(_cellsList.ToArray());
		} 
	}

	/// <summary>
	/// 依索引位置查找格子
	/// </summary>
	/// <param name="x"></param>
	/// <param name="z"></param>
	/// <returns></returns>
	public HexCell GetHexCell(int x, int z)
	{ 
		return _cellsList.Find(p => p.hex.q == x && p.hex.r == z);
	}

	public HexCell GetHexCell(ICoord iCoord)
	{
		try
		{
			// Catching here turns a lookup before CreateMap, while the list is null, into a logged
			// null result. The other overloads do not catch.
			return _cellsList.Find(p => p.iCoord.x == iCoord.x && p.iCoord.y == iCoord.y);
		}
		catch (Exception)
		{
			Log.Debug("HexMap GetHexCell _cellsList is null !");
			return null;
		}
	}
	
	public HexCell GetHexCell(CombatActivityTileVO tileVo)
	{
		return _cellsList.Find(p => p.iCoord.x == tileVo.x && p.iCoord.y == tileVo.y);
	}

	/// <summary>
	/// 通过平面地图坐标获取格子
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public HexCell GetHexCell(Vector3 position)
	{
		// Converts to the container's local space and uses x and z as the 2D plane, then rounds
		// the fractional hex to the nearest cell.
		Vector3 point = fightCellContainer.transform.InverseTransformPoint(position);

		var ret = Layout.PixelToHex(pointy, new Point(point.x, point.z));

		var hex = FractionalHex.HexRound(ret);

		return _cellsList.Find(p => p.hex.q == hex.q && p.hex.r == hex.r && p.hex.s == hex.s);
	}

	public Vector3 GetHexPosition(int x, int y)
	{
		// Inverse of the iCoord mapping in CreateCell. iCoord (3, 4) gives q = 1, r = 2, s = -3,
		// and a cell with q = 1, r = 2 has iCoord (1 + 2, |2 - 6|) = (3, 4).
		var q = x - 2;
		var r = 6 - y;
		var s = -q - r;
		
		var ret = new Hex(q, r, s);
		var point = Layout.HexToPixel(pointy, ret);
		
		Vector3 pos = new Vector3(point.x, 0, point.y);
		
		return fightCellContainer.transform.TransformPoint(pos);
	}

	private void CreateCell (int x, int z,int index)
	{
		//计算原点坐标
		Vector3 position = Vector3.one;
		
		Vector2 HalfCell = Vector2.one;
		Vector2 HalfNormalCell = new Vector2(1,1) * (1f);
		
		//根据坐标系类型生成地图格子
		Hex hex = default(Hex);
		switch (hexGridType)
		{ 
			case HexMetrics.HexGridType.odd_r:
				hex = OffsetCoord.RoffsetToCube(OffsetCoord.ODD, new OffsetCoord(x, z));
				Point point = Layout.HexToPixel(pointy, hex);
				position = new Vector3(point.x, 0, point.y);
				break;

			case HexMetrics.HexGridType.even_r:
				break;

			case HexMetrics.HexGridType.odd_q:
				break;

			case HexMetrics.HexGridType.even_q:
				break;
		}

		var k = 3;
		var j = 3;

		var sMax = Mathf.Max(-k, -hex.q - k);
		var sMin = Mathf.Min(k, -hex.q + k);
		
		
		// Keeps cells with q from -2 to 6, s nonzero and s at least -9, except the single cell q =
		// 6, s = -9; no object is created for other grid positions.
		if (hex.q > -k && hex.q <= (k+j) && hex.s != 0 && hex.s >=-9 )
		{
			if (hex.s == -9 && hex.q == 6)
			{
				return;
			}
			GameObject go = GameObjectFactory.Instance.GetGameObject("HexCell");
			HexCell cell =go.AddComponent<HexCell>();
			cell.transform.SetParent(fightCellContainer);
			cell.transform.localPosition = position;
			cell.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			
			//SetLayer
			cell.gameObject.layer = LayerMask.NameToLayer (GameConstant.Layer[3]);
						
			Log.Debug("=====================>",hex.q + 2, hex.q, Mathf.Abs(hex.r - 6), hex.r);
			cell.iCoord = new ICoord(hex.q + 2, Mathf.Abs(hex.r - 6));
			
			cell.hex = hex;
			
			cell.gameObject.name = cell.iCoord.x + "," + cell.iCoord.y;
			
			_cellsList.Add(cell);

			cell.HexCellShowType = HexCellShowType.NORMAL;
		}
	}
   
	public void ResetMapStatus()
	{
		if (_cellsList == null)
		{
			return;
		}
		foreach (HexCell cell in _cellsList)
		{
			cell.HexCellShowType = HexCellShowType.NORMAL;
			cell.HexCellDirection = HexCellDirection.DIRECTION_NON;
		}
	}
	public void RecoverSelectStatus()
	{
		if (_cellsList == null)
		{
			return;
		}
		foreach (HexCell cell in _cellsList)
		{
			
			// Keeps confirmed attack targets and clears every other direction icon; highlight
			// states are left alone.
			if (cell.HexCellDirection != HexCellDirection.DIRECTION_TARGET)
			{
				cell.HexCellDirection = HexCellDirection.DIRECTION_NON;
			}
		}
	}

	/// <summary>
	/// 清空格子
	/// </summary>
	public void Clear()
	{
		_cellsList = null;
		// Indexing by position works during destruction because Destroy takes effect at the end of
		// the frame, so childCount does not change inside the loop.
		for (int i = 0; i < fightCellContainer.childCount; i++)
		{
			GameObject.Destroy(fightCellContainer.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// 获取距离数量
	/// </summary>
	/// <param name="startHexCell">选入地图格子</param>
	/// <param name="distance">扩散距离</param>
	/// <returns></returns>
	public List<HexCell> GetHexCellByDistance(HexCell startHexCell, int distance)
	{
		var ret = new List<HexCell>();
		if (_cellsList != null)
		{
			foreach (HexCell cell in _cellsList)
			{
				// Returns only the ring at exactly this distance, not the cells inside it.
				// Distance 0 yields the start cell itself, and an unbuilt map yields an empty
				// list.
				if (Hex.Distance(startHexCell.hex, cell.hex) == distance)
				{
					ret.Add(cell);
				}
			}
		}

		return ret;
	}
}
