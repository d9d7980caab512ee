/*
 * A table cell that takes its logo template from the first object in the given object's
 * UIComponents, attaches a UserLogoItem to it and reserves an array of five item slots.
 */
using UnityEngine;

namespace game.views.customComponent.cell
{
    public class UserLogoCell : TableViewCell
    {
        public GameObject logoPrefab;

        public UserLogoItem[] logoItems;

        public UserLogoCell()
            : base()
        {
        }

        public void Init(GameObject obj)
        {
            logoPrefab = obj.GetComponent<UIComponents>().objs[0];
            logoPrefab.gameObject.AddComponent<UserLogoItem>();
            logoItems = new UserLogoItem[5];
        }
    }
}
