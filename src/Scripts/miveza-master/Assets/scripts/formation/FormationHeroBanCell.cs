/*
 * A table row holding three MercenaryCard slots on objs 0 to 2, each filled or hidden by
 * UpdatePrafab. A card's own callback is routed to CardClickCallback, together with the card that
 * raised it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FormationHeroBanCell : TableViewCell
{
    private UIComponents _components;

    private readonly List<MercenaryCard> _heroItems = new List<MercenaryCard>();

    private MercenaryCard _heroItem0;
    private MercenaryCard _heroItem1;
    private MercenaryCard _heroItem2;

    public Action<MercenaryCard> CardClickCallback;

    private FormationViewModel _viewModel;

    /// <summary>
    /// The null check on _components makes repeated calls harmless, so the card components are
    /// added only once.
    /// </summary>
    public void Initialize(GameObject go)
    {
        if (_components == null)
        {
            _components = go.GetComponent<UIComponents>();
            _viewModel = APIGame.viewModelManager.formationViewModel;
            this.InitComponets();
        }
    }

    protected void InitComponets()
    {
        _heroItem0 = this.InitializeMercenaryCard(0);
        _heroItem1 = this.InitializeMercenaryCard(1);
        _heroItem2 = this.InitializeMercenaryCard(2);

        _heroItems.Add(_heroItem0);
        _heroItems.Add(_heroItem1);
        _heroItems.Add(_heroItem2);
    }

    private MercenaryCard InitializeMercenaryCard(int index)
    {
        var heroItem = _components.objs[index].AddComponent<MercenaryCard>();
        heroItem.Initialize();
        heroItem.Callback = this.DisableCard;
        return heroItem;
    }

    /// <summary>
    /// index picks one of the three slots, 0 to 2. A null mercenary hides the slot; otherwise the
    /// card is filled and its disable flag chooses DisableCard or UnDisableCard.
    /// </summary>
    public void UpdatePrafab(RaceMercenaryVO mercenaryVo, int index)
    {
        if (mercenaryVo != null)
        {
            _heroItems[index].UpdatePrafab(mercenaryVo);
            _heroItems[index].gameObject.SetActive(true);

            if (mercenaryVo.disable)
            {
                _heroItems[index].DisableCard();
            }
            else
            {
                _heroItems[index].UnDisableCard();
            }
        }
        else
        {
            _heroItems[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Forwards the card that raised the callback; with no CardClickCallback set, nothing happens.
    /// </summary>
    private void DisableCard(MercenaryCard mercenaryCard, RaceMercenaryVO mercenaryVo)
    {
        if (this.CardClickCallback != null)
        {
            this.CardClickCallback(mercenaryCard);
        }
    }

}
