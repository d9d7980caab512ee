/*
 * An announcement with channel, title, locked flag, language and content.
 */
using System;

public class Announce
{
    
    public String channel { get; set; }
    
    public String title { get; set; }
    
    public Boolean locked { get; set; }
    
    public String language { get; set; }
    
    public String content { get; set; }
}
