/*
 * Shows batches of rewards as animated cells in a tips-style modal window, one batch at a time.
 * RefreshData only queues each payload; once the enter transition completes, GoNext dequeues a
 * batch, CreateDataCell turns it into ItemReward cells, and HandlePlayAnimation fades them in and
 * out with a DOTween sequence. The sequence's last callback destroys the cells and either starts
 * the next queued batch or sends a hide event to MailModule. The nested ItemReward builds each
 * cell by cloning the template objects that InitComponent stores in static fields, so Init must
 * run before any cell is created.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ItemRewardView : BaseView
{
    public const string UI_RES_NAME = "ItemRewardPanel";

    private List<ItemReward> _itemRewards;

    /// <summary>
    /// Holds raw payloads in arrival order. Data passed to RefreshData while a batch is animating
    /// waits here and is picked up by that batch's final callback.
    /// </summary>
    private Queue<object> _queueList = new Queue<object>();

    /// <summary>
    /// Templates are static so the nested ItemReward, which holds no reference to the view, can
    /// clone them. Every view instance shares them, and the latest InitComponent call overwrites
    /// them.
    /// </summary>
    private static GameObject _obj_element_diamond;

    private static GameObject _obj_element_food;

    private static GameObject _obj_element_gold;

    private static GameObject _obj_element_hero;

    private static GameObject _obj_cell;

    private static GameObject _container;

    private static GameObject _obj_element_exp;

    private static GameObject _obj_element_guildPoint;

    private static GameObject _obj_element_tickets;

    private void Start()
    {
    }
    
    private void Update()
    {
    }

    public override void Init()
    {
        base.Init();
        
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;

        InitComponent();
    }

    private void InitComponent()
    {
        // The indices fix the order of uiComponents.objs: 0 diamond, 1 food, 2 gold, 3 hero, 4
        // cell, 5 container, 6 exp, 7 guild point, 8 tickets. Reordering that list in the prefab
        // swaps which template every cell clones.
        _obj_element_diamond = uiComponents.objs[0];
        _obj_element_food = uiComponents.objs[1];
        _obj_element_gold = uiComponents.objs[2];
        _obj_element_hero = uiComponents.objs[3];
        _obj_cell = uiComponents.objs[4];
        _container = uiComponents.objs[5];
        _obj_element_exp = uiComponents.objs[6];
        _obj_element_guildPoint = uiComponents.objs[7];
        _obj_element_tickets = uiComponents.objs[8];
    }
    
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Nothing is built here. Cells are created only when GoNext dequeues this payload, so
        // calling RefreshData before the window has entered is fine.
        _queueList.Enqueue(data);
    }
    
    private void CreateDataCell(object data)
    {
        // A fresh list is made for each batch. Payloads matching none of the six list types leave
        // it empty. An empty batch still runs the 1.3 s of fixed intervals in HandlePlayAnimation
        // before finishing.
        _itemRewards = new List<ItemReward>();
         if (data is List<MailAttachment>)
         {
             // MailAttachment, Award and PrizeCheckInReward items go through an explicit cast to
             // Acquisition, so they share the targetType/targetId overload of CreateObjCell.
             List<MailAttachment> list = data as List<MailAttachment>;
             ItemReward itemReward = null;
             for (int i = 0; i < list.Count; i++)
             {
                 itemReward = new ItemReward();
                 itemReward.CreateObjCell((Acquisition)list[i]); 
                 _itemRewards.Add(itemReward);
             }
         } 
         else if(data is List<Award>)
         {
             List<Award> list = data as List<Award>;
             ItemReward itemReward = null;
             for (int i = 0; i < list.Count; i++)
             {
                 itemReward = new ItemReward();
                 itemReward.CreateObjCell((Acquisition)list[i]); 
                 _itemRewards.Add(itemReward);
             }
         }
         else if(data is List<Acquisition>)
         {
             List<Acquisition> list = data as List<Acquisition>;
             ItemReward itemReward = null;
             for (int i = 0; i < list.Count; i++)
             {
                 itemReward = new ItemReward();
                 itemReward.CreateObjCell(list[i]); 
                 _itemRewards.Add(itemReward);
             }
         }
         else if (data is List<ItemRewardCustomVo>)
         {
             // Custom entries and expedition tickets have their own CreateObjCell overloads rather
             // than going through Acquisition.
             List<ItemRewardCustomVo> list = data as List<ItemRewardCustomVo>;
             ItemReward itemReward = null;
             for (int i = 0; i < list.Count; i++)
             {
                 itemReward = new ItemReward();
                 itemReward.CreateObjCell(list[i]); 
                 _itemRewards.Add(itemReward);
             }
         }
         else if (data is List<PrizeCheckInReward>)
         {
             List<PrizeCheckInReward> list = data as List<PrizeCheckInReward>;
             ItemReward itemReward = null;
             for (int i = 0; i < list.Count; i++)
             {
                 itemReward = new ItemReward();
                 itemReward.CreateObjCell((Acquisition)list[i]); 
                 _itemRewards.Add(itemReward);
             }
         }
         else if (data is List<BuyExpeditionTicket>)
         {
             List<BuyExpeditionTicket> list = data as List<BuyExpeditionTicket>;
             ItemReward itemReward = null;
             for (int i = 0; i < list.Count; i++)
             {
                 itemReward = new ItemReward();
                 itemReward.CreateObjCell(list[i]); 
                 _itemRewards.Add(itemReward);
             }
         }
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // The first batch starts only after the enter transition, so cells never animate while the
        // window is still opening.
        GoNext();
    }

    private void GoNext()
    {
        // With an empty queue this returns without building anything or raising the hide event.
        if (_queueList.Count > 0)
        {
            CreateDataCell(_queueList.Dequeue());
            HandlePlayAnimation(_itemRewards);
        }
    }

    private void HandlePlayAnimation(List<ItemReward> itemRewards)
    {
        // Timeline for n cells is 0.3 + 0.3n + 0.3 + 0.3n + 0.7 seconds. For n = 3: fade-ins at
        // 0.3, 0.6 and 0.9; fade-outs at 1.5, 1.8 and 2.1; cleanup at 3.1.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.3f);
        // The callbacks share this counter instead of capturing i. A C# for-loop variable is a
        // single variable, so every closure would see its final value, itemRewards.Count. Because
        // the callbacks fire in order, the counter reaches item 0, 1, 2… in turn.
        int fadeInIndex = 0;
        for (int i = 0; i < itemRewards.Count; i++)
        {
            sequence.AppendCallback(() =>
            {
                // FadeIn does nothing when the cell has no background animator.
                itemRewards[fadeInIndex++].FadeIn();
            }); 
            sequence.AppendInterval(0.3f);
        }

        sequence.AppendInterval(0.3f);
        // This is a separate counter so the fade-out pass restarts at item 0 after the fade-in
        // pass has run the first counter up to Count.
        int fadeOutIndex = 0;
        for (int j = 0; j < itemRewards.Count; j++)
        {
            sequence.AppendCallback(() =>
            {
                itemRewards[fadeOutIndex++].FadeOut();
            }); 
            sequence.AppendInterval(0.3f);
        }

        // The 0.7 s gap gives the last fade-out time to play before its object is destroyed.
        sequence.AppendInterval(0.7f);
        sequence.AppendCallback((() =>
        {
            // itemRewards is the list captured for this batch. Its objects are destroyed before
            // GoNext builds the next batch into the same container, so two batches are never on
            // screen together.
            for (int i = 0; i < itemRewards.Count; i++)
            {
                GameObject.DestroyImmediate(itemRewards[i].gameObject);
            }

            if (_queueList.Count > 0)
            {
                GoNext();
            }
            else
            {
                // Only the final batch reaches this branch. It asks MailModule to hide the panel
                // and then runs the promotion-box check.
                APIGame.moduleManager.DispaterEventToModule(
                    "MailModule",
                    "MailModule_ItemReward_hide", null);
                GameUtil.CheckPromotionBox();
            }
        }));
    }

    /// <summary>
    /// One reward cell is a clone of the cell template under the container, plus a clone of an
    /// element template reparented onto the cell's "Img_bg" child. Both carry Animators that the
    /// sequence drives. itemRewardComponents is overwritten by whichever CreateElement call ran
    /// last and is read immediately afterwards to fill in its texts and images.
    /// </summary>
    internal class ItemReward
    {
        public GameObject gameObject;

        private Animator _imgAnimator;

        private Animator _elementAnimator;

        private UIComponents itemRewardComponents;

        public ItemReward()
        {
            
        }

        /// <summary>
        /// The CreateElement overloads differ only in which static template they clone. The clone
        /// is activated but left without a parent until CreateObjCell reparents it.
        /// </summary>
        private GameObject CreateElementDiamond(Acquisition vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_diamond);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementFood(Acquisition vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_food);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementGold(Acquisition vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_gold);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementHero(Acquisition vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_hero);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementGuildPoint(Acquisition vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_guildPoint);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }
        
        private GameObject CreateElementTicket(BuyExpeditionTicket vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_tickets);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }
        
        private GameObject CreateElementDiamond(ItemRewardCustomVo vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_diamond);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementFood(ItemRewardCustomVo vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_food);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementGold(ItemRewardCustomVo vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_gold);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementExp(ItemRewardCustomVo vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_exp);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementGuildPoint(ItemRewardCustomVo vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_guildPoint);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        private GameObject CreateElementHero(ItemRewardCustomVo vo)
        {
            GameObject contentObj = GameObject.Instantiate(_obj_element_hero);
            itemRewardComponents = contentObj.GetComponent<UIComponents>();
            contentObj.SetActive(true);
            return contentObj;
        }

        /// <summary>
        /// The branch is chosen from targetType and targetId: 5 gives a guild-point element, 1 a
        /// hero element with border and icon sprites, 4 with id 91 or 92 gold or diamond, and 2
        /// with id 4 food. Any other combination instantiates nothing, leaving gameObject and both
        /// animators null.
        /// </summary>
        public void CreateObjCell(Acquisition vo)
        {
            if (vo.targetType == 5)
            {
                GameObject imgContent = GameObject.Instantiate(_obj_cell, _container.transform);
                gameObject = imgContent;
                // The "Img_bg" child must exist on the cell template and carry an Animator, since
                // FadeIn and FadeOut drive it and the element is parented under its transform.
                _imgAnimator = imgContent.transform.Find("Img_bg").GetComponent<Animator>();
                imgContent.SetActive(true);
                GameObject contentObj = null;
                contentObj = CreateElementGuildPoint(vo);
                // Sets the amount label, so an amount of 250 shows as "+ 250".
                itemRewardComponents.texts[0].text = String.Format("+ {0}", vo.amount.ToString());
                // SetParent without a second argument keeps the world position. The next two lines
                // reset local scale and position so the element sits centred on Img_bg at template
                // size.
                contentObj.transform.SetParent(_imgAnimator.transform);
                contentObj.transform.localScale = Vector3.one;
                contentObj.transform.localPosition = Vector3.zero;
                _elementAnimator = contentObj.GetComponent<Animator>();
            }

            if (vo.targetType == 1) //hero
            {
                GameObject imgContent = GameObject.Instantiate(_obj_cell, _container.transform);
                gameObject = imgContent;
                _imgAnimator = imgContent.transform.Find("Img_bg").GetComponent<Animator>();
                imgContent.SetActive(true);
                GameObject contentObj = null;
                contentObj = CreateElementHero(vo);
                itemRewardComponents.texts[0].text = String.Format("+ {0}", vo.amount.ToString());
                UIUtils.SetSprite(itemRewardComponents.images[0], vo.border);
                UIUtils.SetSprite(itemRewardComponents.images[1], vo.resource.icon);
                contentObj.transform.SetParent(_imgAnimator.transform);
                contentObj.transform.localScale = Vector3.one;
                contentObj.transform.localPosition = Vector3.zero;
                _elementAnimator = contentObj.GetComponent<Animator>();
            }

            // Inside this branch, targetType 2 selects food. Otherwise targetId 91 selects gold
            // and 92 selects diamond. For example, type 4 with id 92 clones the diamond template.
            if ((vo.targetType == 4 && (vo.targetId == 91 || vo.targetId == 92)) || (vo.targetType == 2 && vo.targetId == 4))
            {
                GameObject imgContent = GameObject.Instantiate(_obj_cell, _container.transform);
                gameObject = imgContent;
                _imgAnimator = imgContent.transform.Find("Img_bg").GetComponent<Animator>();
                imgContent.SetActive(true);
                GameObject contentObj = null;
                contentObj = vo.targetType == 2 ? CreateElementFood(vo) : vo.targetId == 91 ? CreateElementGold(vo) : CreateElementDiamond(vo);
                itemRewardComponents.texts[0].text = String.Format("+ {0}", vo.amount.ToString());
                contentObj.transform.SetParent(_imgAnimator.transform);
                contentObj.transform.localScale = Vector3.one;
                contentObj.transform.localPosition = Vector3.zero;
                _elementAnimator = contentObj.GetComponent<Animator>();
            }
        }
        
        /// <summary>
        /// Tickets always produce a cell, using the tickets template.
        /// </summary>
        public void CreateObjCell(BuyExpeditionTicket vo)
        {
            GameObject imgContent = GameObject.Instantiate(_obj_cell, _container.transform);
            gameObject = imgContent;
            _imgAnimator = imgContent.transform.Find("Img_bg").GetComponent<Animator>();
            imgContent.SetActive(true);
            GameObject contentObj = null;
            contentObj = CreateElementTicket(vo);
            itemRewardComponents.texts[0].text = String.Format("+ {0}", vo.amount.ToString());
            contentObj.transform.SetParent(_imgAnimator.transform);
            contentObj.transform.localScale = Vector3.one;
            contentObj.transform.localPosition = Vector3.zero;
            _elementAnimator = contentObj.GetComponent<Animator>();
        }

        public void CreateObjCell(ItemRewardCustomVo vo)
        {
            // For hero entries, the border sprite name is built from the mercenary looked up by
            // id. A rarity of 3 gives "hero_card_border_3".
            if (vo.itemRewardCustomType == ItemRewardCustomType.hero) //hero
            {
                GameObject imgContent = GameObject.Instantiate(_obj_cell, _container.transform);
                gameObject = imgContent;
                _imgAnimator = imgContent.transform.Find("Img_bg").GetComponent<Animator>();
                imgContent.SetActive(true);
                GameObject contentObj = null;
                
                contentObj = CreateElementHero(vo);
                
                itemRewardComponents.texts[0].text = String.Format("+ {0}", vo.amount.ToString());
                Mercenary mercenary = DataHelper.GetMercenary(vo.mercenaryId);
                UIUtils.SetSprite(itemRewardComponents.images[0], "hero_card_border_"+mercenary.rarity);
                UIUtils.SetSprite(itemRewardComponents.images[1], mercenary.resource.icon);
                contentObj.transform.SetParent(_imgAnimator.transform);
                contentObj.transform.localScale = Vector3.one;
                contentObj.transform.localPosition = Vector3.zero;
                _elementAnimator = contentObj.GetComponent<Animator>();
            }

            // This condition excludes hero, which was handled above, and lotteryToken, which
            // builds no cell and leaves this ItemReward without a game object or animators.
            if (vo.itemRewardCustomType != ItemRewardCustomType.hero && vo.itemRewardCustomType != ItemRewardCustomType.lotteryToken)
            {
                GameObject imgContent = GameObject.Instantiate(_obj_cell, _container.transform);
                gameObject = imgContent;
                _imgAnimator = imgContent.transform.Find("Img_bg").GetComponent<Animator>();
                imgContent.SetActive(true);
                GameObject contentObj = null;
                // The switch lists five custom types, and each picks the template of the same
                // name.
                switch (vo.itemRewardCustomType)
                {
                    case ItemRewardCustomType.gold: contentObj = CreateElementGold(vo); break;
                    case ItemRewardCustomType.diamond: contentObj = CreateElementDiamond(vo); break;
                    case ItemRewardCustomType.exp: contentObj = CreateElementExp(vo); break;
                    case ItemRewardCustomType.guildPoint: contentObj = CreateElementGuildPoint(vo); break;
                    case ItemRewardCustomType.food: contentObj = CreateElementFood(vo); break;
                }
                itemRewardComponents.texts[0].text = String.Format("+ {0}", vo.amount.ToString());
                contentObj.transform.SetParent(_imgAnimator.transform);
                contentObj.transform.localScale = Vector3.one;
                contentObj.transform.localPosition = Vector3.zero;
                _elementAnimator = contentObj.GetComponent<Animator>();
            }
        }

        public void FadeIn()
        {
            if (_imgAnimator != null)
            {
                _imgAnimator.SetTrigger("fadeIn");    
            }
        }

        /// <summary>
        /// Fade-out triggers both the background and the element animators, while FadeIn triggers
        /// only the background. Each trigger is skipped when its animator was never assigned.
        /// </summary>
        public void FadeOut()
        {
            if (_imgAnimator != null)
            {
                _imgAnimator.SetTrigger("fadeOut");    
            }
            if (_elementAnimator != null)
            {
                _elementAnimator.SetTrigger("fadeOut");    
            }
            
        }
    }
}
