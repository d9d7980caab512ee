/*
 * Keeps the grid of CombatTile cells for one combat, built from a semicolon-separated tile string.
 * It tracks the living role on each tile and the dead roles stacked there. Roles are found by
 * roleData.id and placed by roleData.x and roleData.y, so those values must be current before a
 * sync. InitMap must run before any other method, because tiles stays null until it does.
 */
using System.Collections.Generic;
using System;

public class CombatMap
{
    public int id;
    public string data;
    public CombatTile[,] tiles;
    /// <summary>
    /// The 9 by 7 defaults are replaced by the map data's size in InitMap.
    /// </summary>
    public int w = 9;
    public int h = 7;

    public CombatMap()
    {
    }

    public void InitMap(CombatInitMapVO mapVO)
    {
        id = mapVO.id;
        data = mapVO.data;
        w = mapVO.width;
        h = mapVO.height;
        tiles = new CombatTile[w, h];
        InitTiles(mapVO.data);
    }

    /// <summary>
    /// Entries are read row by row at index y * w + x, so with w = 9 the tile (2, 1) is entry 11. A
    /// value of 0 blocks the tile and any other number leaves it open. Fewer than w * h entries, or
    /// an entry that is not a number, makes this throw.
    /// </summary>
    public void InitTiles(string mapData){
        String[] arrData = mapData.Split(';');
        for (int y = 0; y < h; y++){
            for (int x = 0; x < w; x++){
                int index = y * w + x;
                int tileValue = Convert.ToInt32(arrData[index]);

                CombatTile tile = new CombatTile();
                tile.x = x;
                tile.y = y;
                tile.xy = x + "," + y;

                if(tileValue == 0){
                    tile.blocked = true;
                }
                else{
                    tile.blocked = false;
                }
                tiles[x, y] = tile;
            }
        }
    }
    /// <summary>
    /// Clears every tile holding a role with the same id, then places the role at its roleData
    /// position, so after the call the role occupies exactly one tile.
    /// </summary>
    public void SyncRoleOnTile(RoleObject role)
    {
        for (int y = 0; y < h; y++){
            for (int x = 0; x < w; x++){
                CombatTile tile = tiles[x, y];
                if (tile.role != null && tile.role.roleData.id == role.roleData.id){
                    tiles[x, y].role = null;
                }
            }
        }

        tiles[role.roleData.x, role.roleData.y].role = role;
    }

    public void AddDieRole(RoleObject role)
    {
        CombatTile tile = tiles[role.roleData.x, role.roleData.y];
        tile.AddDieRoleToTile(role);
    }

    public void RemoveRoleOnTile(int x, int y, RoleObject role)
    {
        CombatTile tile = tiles[x, y];
        // The id check means that a different role already standing on this tile is not removed.
        if (tile.role != null && tile.role.roleData.id == role.roleData.id){
            tile.role = null;
        }
    }
    public void RemoveDieRoleOnTile(int x, int y, RoleObject role)
    {
        CombatTile tile = tiles[x, y];
        tile.deadRoles.RemoveAll((RoleObject dRole) => {
                return dRole.roleData.id == role.roleData.id;
        });
    }

    public RoleObject GetRoleOnTile(int x, int y)
    {
        CombatTile tile = tiles[x, y];
        if (tile != null)
        {
            return tile.role;
        }
        return null;
    }

    public void RemoveDieRole(RoleObject role)
    {
        // Removes whichever dead role is on top at the role's current tile, without matching it by
        // id.
        CombatTile tile = tiles[role.roleData.x, role.roleData.y];
        tile.RemoveLastDieRoleInTile();
    }

    public RoleObject GetTopDeadRoleByXY(int x, int y)
    {
        CombatTile tile = tiles[x, y];
        return tile.GetLastDieRoleInTile();
    }

	public List<ICoord> GetTilesWithAliveRole(){
		List<ICoord> result = new List<ICoord> ();
		for (int y = 0; y < h; y++){
			for (int x = 0; x < w; x++){
				CombatTile tile = tiles[x, y];
				if (tile.role != null){
					result.Add(new ICoord(x, y));
				} 
			}
		}

		return result;
	}
}
