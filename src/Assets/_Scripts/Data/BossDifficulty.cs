/*
 * A configuration row for a boss difficulty with its name and resource code.
 */
using System;

public class BossDifficulty : CModel {
    public int difficulty { get; set; }

		public String name { get; set; }

		public String resourceCode { get; set; }
}
