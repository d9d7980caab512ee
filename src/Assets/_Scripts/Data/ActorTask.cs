/*
 * Represents a task the player accepted, with its status, progress text and optional random award.
 * GetAwards prefers a non-empty random award, then the task's own awards, then an empty list.
 * GetPreviewAward takes the first entry.
 */
using System.Collections.Generic;
using System.Linq;

public class ActorTask
{
	
	public long id { get; set; }
	
	public long actorId { get; set; }
	
	public TaskVO task { get; set; }
	
	public int status { get; set; }

	public int taskId
	{
	    // taskId and tasksn need task to be set.
	    get { return task.id; }
	}

	public int tasksn
	{
	    get { return task.task.sn; }
	}
	
	public string progress { get; set; }
	
	public long acceptTime { get; set; }

	public ActorTaskAward randomAward { get; set; }

	public Acquisition GetPreviewAward() {
		return Utils.First (GetAwards ());
	}

	public List<Acquisition> GetAwards() {
		if ((this.randomAward != null)
		    	&& (this.randomAward.awards != null)
		    	&& !Utils.IsEmpty(this.randomAward.awards.awards)) {
			return this.randomAward.awards.awards.Values.ToList();
		}
		if ((this.task.awards != null)
		    && !Utils.IsEmpty(this.task.awards.awards)) {
			return this.task.awards.awards.Values.ToList();
		}
		return new List<Acquisition>();
	}

}
