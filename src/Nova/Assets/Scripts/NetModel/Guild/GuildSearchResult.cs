/*
 * Guild search results plus an int-keyed appliedGuilds map.
 */
using System.Collections.Generic;

public class GuildSearchResult
{
	public GuildSearchResult()
	{
	}

	public List<Guild> guilds { get; set; }

	public IntJsonMap<int> appliedGuilds { get; set; }	
}
