/*
 * Base class for configuration models stored through the SQLite IModel interface. It sets public
 * properties by name using reflection.
 */
using System;
using System.Reflection;

public abstract class CModel : Model , SQLite4Unity3d.IModel
{
    public virtual void SetValueForKey(string key,object val){
        PropertyInfo pi = null;
        pi = this.GetType().GetProperty(key);
        // A key with no matching public property is silently ignored.
        if((object)pi == null)
        {
            return;
        }
        // A failed assignment is logged with type, key and value instead of being thrown.
        try{
            pi.SetValue(this,val,null);
        } catch (Exception e) {
			Log.Error (GetType ().Name, key, val.ToString ());
			Log.Error(e);
		}
    }
}
