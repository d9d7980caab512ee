/*
 * Flattens a rival player, or the local player, into one display record: id, name, level, ranking,
 * avatar and border image names, flag icon, country and guild. Each static Initialize overload
 * maps one source shape into that record. Some overloads read face, title and country objects that
 * are already resolved; others resolve numeric ids and country codes through DataHelper. When
 * there is no guild, guildName falls back to the localized ARENA_TEXT_44 text. The three
 * race-actor overloads return null for null input; the others dereference their source at once.
 */
using UnityEngine;
public class RivalVO{
	public long id{get;set;}

	public int level{get;set;}

	public int ranking{get;set;}

	public string name{get;set;}

	public string headerImage{get;set;}
	
	public string borderImage{get;set;}

	public string flagImage{get;set;}

	public string guildName { get; set; }

	public string guildIcon{get;set;}

	public int face{get; set;}

	public int title{get; set;}

	public string country{get; set;}

	public GuildInfoVO guild{get; set;}

	/// <summary>
	/// ActorInfo has no ranking, so the caller supplies it; guildIcon is left null here.
	/// </summary>
	public static RivalVO Initialize(ActorInfo actorInfo, int ranking){
		GuildInfoVO guild = actorInfo.guild;
		return new RivalVO{
			id = actorInfo.id,
			name = actorInfo.name,

			level = actorInfo.level,

			ranking = ranking,

			headerImage = actorInfo.face.resource.icon,

			borderImage = actorInfo.title.resource.icon,

			flagImage = actorInfo.country.icon,

			guildName = guild == null ? APIGame.LOC_TEXT("ARENA_TEXT_44") : guild.name,

			face = actorInfo.face.id,

			title = actorInfo.title.id,

			country = actorInfo.country.countryCode,

			guild = actorInfo.guild
						
		};
	}

	/// <summary>
	/// ActorInfoVO holds face and title as numbers and country as a code, so the image names are
	/// looked up through DataHelper; ranking is never set here and stays 0.
	/// </summary>
	public static RivalVO Initialize(ActorInfoVO actorInfo){
		GuildInfoVO guild = actorInfo.guild;
		return new RivalVO{
			id = actorInfo.id,
			name = actorInfo.name,
			
			level = actorInfo.level,
			
			headerImage = DataHelper.GetFace(Utils.CheckInt(actorInfo.face)).resource.icon,
			
			borderImage = DataHelper.GetTitle(Utils.CheckInt(actorInfo.title)).resource.icon,
			
			flagImage = DataHelper.GetCountry(actorInfo.country).icon,

			guildName = guild == null ? APIGame.LOC_TEXT("ARENA_TEXT_44") : guild.name,

			face = actorInfo.face,
			
			title = actorInfo.title,
			
			country = actorInfo.country,
			
			guild = actorInfo.guild
		};
	}

	/// <summary>
	/// Describes the local player from GameData.actor with a ranking given by the caller; the flag
	/// comes from actorCountry, while country takes the actor's country field.
	/// </summary>
	public static RivalVO Initialize(int ranking){
		Actor myself = GameData.actor;
		GuildInfoVO guild = GameData.actor.guild;

		return new RivalVO{
			id = myself.id,

			name = myself.name,
			
			level = myself.level,
			
			ranking = ranking,
			
			headerImage = myself.face.resource.icon,
			
			borderImage = myself.title.resource.icon,
			
			flagImage = myself.actorCountry.icon,
			
			guildName = guild == null ? APIGame.LOC_TEXT("ARENA_TEXT_44") : guild.name,
			
			face = myself.face.id,
			
			title = myself.title.id,
			
			country = myself.country,

			guild = guild
		};
	}

	/// <summary>
	/// Race sources carry image names directly, and their score is stored as ranking; a null or
	/// empty guildName gets the localized fallback.
	/// </summary>
	public static RivalVO Initialize(RaceActorVO raceActorVo)
	{
		if(raceActorVo == null)
		{
			return null;
		}

		return new RivalVO
		{
			id = raceActorVo.id,
			name = raceActorVo.name,
			level = raceActorVo.level,
			borderImage = raceActorVo.borderImage,
			headerImage = raceActorVo.headerImage,
			ranking = raceActorVo.score,
			flagImage = DataHelper.GetCountry(raceActorVo.country).icon,
			guildName = string.IsNullOrEmpty(raceActorVo.guildName) ?  APIGame.LOC_TEXT("ARENA_TEXT_44") : raceActorVo.guildName,

			face = raceActorVo.face,
			title = raceActorVo.title,
			
			country = raceActorVo.country,

			guild = raceActorVo.guild
		};
	}

	public static RivalVO Initialize(RaceActorVOString raceActorVo)
	{
		if(raceActorVo == null)
		{
			return null;
		}
		
		return new RivalVO
		{
			id = long.Parse(raceActorVo.id),
			name = raceActorVo.name,
			level = raceActorVo.level,
			borderImage = raceActorVo.borderImage ?? "arena_head_frame",
			headerImage = raceActorVo.headerImage ?? "arena_head_mask",
			ranking = raceActorVo.score,
			flagImage = DataHelper.GetCountry(raceActorVo.country).icon,
			guildName = string.IsNullOrEmpty(raceActorVo.guildName) ?  APIGame.LOC_TEXT("ARENA_TEXT_44") : raceActorVo.guildName,
			
			face = raceActorVo.face,
			title = raceActorVo.title,
			
			country = raceActorVo.country,
			
			guild = raceActorVo.guild
		};
	}

	/// <summary>
	/// The only overload that sets guildIcon, using an empty string when the race actor has no
	/// guild icon; the face and title ids are resolved through DataHelper to get the image names.
	/// </summary>
	public static RivalVO Initialize(RaceActor raceActor)
	{
		if (raceActor == null)
		{
			return null;
		}

		Face face = DataHelper.GetFace(raceActor.face);
		Title title = DataHelper.GetTitle(raceActor.title);
		return new RivalVO
		{
			id = long.Parse(raceActor.id),
			name = raceActor.name,
			level = raceActor.level,
			borderImage = title.resource.icon,
			headerImage = face.resource.icon,
			ranking = raceActor.score,
			flagImage = raceActor.actorCountry.icon,
			guildName = string.IsNullOrEmpty(raceActor.guildName) ? APIGame.LOC_TEXT("ARENA_TEXT_44") : raceActor.guildName,
			guildIcon = raceActor.GuildIcon == null ? string.Empty : raceActor.GuildIcon.icon,
			face = raceActor.face,
			title = raceActor.title,
			country = raceActor.country,
			guild = raceActor.guildInfoVo
		};
	}
}
