/*
 * Shows a special reward as a category card with fixed localized labels. Clicking the card asks
 * the mercenary detail module to open for the card that was last passed to UpdatePrafab.
 */
using UnityEngine;

using UnityEngine.UI;
namespace game.views.customComponent {
    public class SpecialAwardBox: CustormComponent {
        public UIText _exclusivelyText;
        public UIText _describeText;
        private CategoryCard _categoryCard;
        private GameObject _categoryItem;
        private CategoryCardVO _cardVo;
		protected override void InitComponent()
		{			
			this._exclusivelyText = this.uiComponents.texts[0] as UIText;
			this._describeText = this.uiComponents.texts[1] as UIText;
			this._categoryItem = this.uiComponents.objs[0];
           
             // The CategoryCard is added at runtime to the first object and initialized here, so
             // UpdatePrafab relies on InitComponent having run first.
             this._categoryCard = this._categoryItem.AddComponent<CategoryCard>();
			this._categoryCard.Initialize();
            InitDefaultLabel();
            UIEventTrigger.Get(this._categoryCard).onClick = OpenMercenaryCardDetail;
             
			
		}
        private void OpenMercenaryCardDetail( GameObject go){
          APIGame.moduleManager.DispaterEventToModule("MercenaryDetailModule", "MercenaryDetailModule_show", _cardVo.id);  
        } 
        //初始化默认的描述  
        void InitDefaultLabel() {
            this._exclusivelyText.text = APIGame.LOC_TEXT("ARENA_TEXT_17");
            this._describeText.text = APIGame.LOC_TEXT("ARENA_TEXT_18");
        }
        /// <summary> 
        /// 选取显示对应的奖励的类别，更新
        /// </summary>
        /// <param name="cardVo"></param>
        public void UpdatePrafab(CategoryCardVO cardVo ){                                                       
            // Stored for the click handler, which sends this card's id to the mercenary detail
            // module.
            _cardVo = cardVo;
            this._categoryCard.UpdatePrafab( cardVo);          
        }
	}
}
