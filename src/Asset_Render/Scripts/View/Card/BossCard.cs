/*
 * Wraps a MonsterCard on the boss item and tracks whether the boss is still alive.
 * UpdatePrafab(BossVO) stores the data, draws the monster, and sets the kill tag and the active
 * flag from hp. The parameterless overload blanks the card, and ChangeGrey greys it for a dead
 * boss.
 */
using UnityEngine;

using UnityEngine.UI;

    public class BossCard : CustormComponent {
        public Image killTag;
        public GameObject bossItem;
        public MonsterCard monsterCard;
        public BossVO bossVO;
        //修改新手引导打开编队界面  
        public System.Action<FormationVO> Callback;
        protected bool _active;
        /// <summary>
        ///     It is called when components added
        /// </summary>
        protected override void InitComponent()
        {
            this.killTag = this.uiComponents.images[0];
            this.bossItem = this.uiComponents.objs[0];
            this.monsterCard = this.bossItem.AddComponent<MonsterCard>();
            this.monsterCard.Initialize();
            this.killTag.gameObject.SetActive(false);
        }

        public virtual void UpdatePrafab(BossVO vo)
        {
            this.bossVO = vo;
            this.monsterCard.UpdatePrafab(vo.boss);
            // An hp of zero or below counts as killed: active becomes false and the kill tag
            // shows. Any positive hp clears both.
            if (vo.hp <= 0)
            {
                _active = false;
                this.killTag.gameObject.SetActive(true);
            }
            else
            {
                this._active = true;
                this.killTag.gameObject.SetActive(false);
            }
        }
        /// <summary>  
        ///  只设置显示为“未知状态”则自己所有的数据都抹掉  用于“排兵布阵的布局”
        /// </summary>  
        public void UpdatePrafab()
        {
            // Leaves bossVO and the active flag as they were, so active still reports the last
            // boss drawn.
            this.monsterCard.Hide();
            this.killTag.gameObject.SetActive(false);
        }
        public void ChangeGrey()
        {
            // Reads bossVO, so this needs an earlier UpdatePrafab(BossVO) call.
            if (bossVO.hp <= 0)
            {
                monsterCard.Grey();
            }
        }
        public bool active {
            get { return this._active; }
        }
    }
