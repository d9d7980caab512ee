/*
 * Holds a coded integer attribute with a relative time and an absolute time.
 */
using System;


public class ActorTimeAttribute : Model
{
		public string code { get; set; }
		
		public Int64 time { get; set; }
		
		public Int64 absoluteTime { get; set; }
		
		public int value { get; set; }

}
