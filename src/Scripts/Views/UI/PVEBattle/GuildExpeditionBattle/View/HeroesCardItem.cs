/*
 * A table row holding several card slots. Init grows the row to the wanted slot count by cloning
 * its first child and binds a click on every child. Refresh fills slots by index from a card list
 * and hides the rest. A click finds the slot's index and passes the matching card to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroesCardItem : TableViewCell {
    private List<GameObject> _cardObjs;

    private List<MahjongCard> _datas;

    private Action<MahjongCard> callback;


    public HeroesCardItem() {
    }

    /// <summary>
    /// Clones start inactive: with one child and lineCount 5, four clones are added. A row that
    /// already has more children keeps them all as slots.
    /// </summary>
    public void Init(Action<MahjongCard> callback, float lineCount) {
        while (gameObject.transform.childCount < lineCount)
            Instantiate(gameObject.transform.GetChild(0).gameObject, gameObject.transform).SetActive(false);

        _cardObjs = TransFormUtil.GetChildrenObjects(gameObject.transform);
        this.callback = callback;
        for (var i = 0; i < _cardObjs.Count; i++) UIEventTriggerInScrollRect.Get(_cardObjs[i]).onClick = OnClick;
    }

    private void OnClick(GameObject go) {
        if (callback == null) return;

        for (var i = 0; i < _cardObjs.Count; i++)
            if (_cardObjs[i] == go)
                callback(_datas[i]);
    }

    public void Refresh(List<MahjongCard> datas) {
        _datas = datas;
        for (var i = 0; i < _cardObjs.Count; i++)
            if (datas.Count <= i) {
                _cardObjs[i].SetActive(false);
            }
            else {
                var uiComponents = _cardObjs[i].GetComponent<UIComponents>();
                var headImg = uiComponents.images[0];
                var frameImg = uiComponents.images[1];
                var numText = uiComponents.texts[0];
                var nameText = uiComponents.texts[1] as UIText;
                // A king card shows its icon in the frame image, with the head image and number
                // hidden. Other cards show icon, frame, number and name.
                if (_datas[i].bKing == false) {
                    headImg.SetSprite(_datas[i].resource.icon);
                    frameImg.SetSprite(_datas[i].frameImg1);
                    numText.text = _datas[i].pokeNumber;
                    nameText.text = _datas[i].name;
                    headImg.enabled = true;
                    numText.gameObject.SetActive(true);
                }
                else {
                    frameImg.SetSprite(_datas[i].resource.icon);
                    nameText.text = _datas[i].name;
                    headImg.enabled = false;
                    numText.gameObject.SetActive(false);
                }

                nameText.StyleType = _datas[i].nameTextStyle;
                _cardObjs[i].SetActive(true);
            }
    }
}
