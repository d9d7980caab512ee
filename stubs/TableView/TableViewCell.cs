// Stand-in for the Tacticsoft-style TableView: the base of a table's cells; cells with one reuse identifier are interchangeable.
using UnityEngine;

public class TableViewCell : MonoBehaviour
{
    public virtual string reuseIdentifier
    {
        get { return GetType().Name; }
    }
}
