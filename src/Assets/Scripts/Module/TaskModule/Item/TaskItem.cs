/*
 * Drives one row of the task list: it binds its widgets from the prefab's component arrays and
 * fills them from an ActorTask. A tap on the row either claims the reward or opens a view that
 * explains how to finish the task. UpdatePrefab is the per-row entry point: it stores the task,
 * sets the replace buttons, then fills the award and the status. The widget fields are filled only
 * in InitComponent, so that must run before UpdatePrefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : CustormComponent
{
    public UIButton canReplaceButton;
    public UIButton canNotReplaceButton;
    public UIText rewardText;
    public UIText taskNameText;
    public UIText taskDescribeText;
    public UIText prizeNumText;
    public UIText scoreNumText;
    public UIText progressNumText;
    public Image cardImage;
    public Image taskScoreImage;
    public UIText ticketNum;
    public Image ticketImage;
    public GameObject complete;
    public GameObject cardGameObject;
    public GameObject taskGameObject;
    public GameObject ticketGameObject;
    public Slider progress;

    /// <summary>
    /// Task currently shown; set by UpdatePrefab and read by the click handlers here and by
    /// DailyTaskView's replace handler.
    /// </summary>
    public ActorTask actorTask;
    /// <summary>
    /// Awards of the current task, reloaded on every RefreshTaskAward.
    /// </summary>
    public List<Acquisition> awards;

    protected override void InitComponent()
    {
        // Every widget is taken by fixed index from the uiComponents arrays, so the prefab's array
        // order must match these indices.
        canReplaceButton = uiComponents.buttons[0] as UIButton;
        canNotReplaceButton = uiComponents.buttons[1] as UIButton;
        taskNameText = uiComponents.texts[0] as UIText;
        rewardText = uiComponents.texts[1] as UIText;
        taskDescribeText = uiComponents.texts[2] as UIText;
        progressNumText = uiComponents.texts[3] as UIText;
        prizeNumText = uiComponents.texts[4] as UIText;
        scoreNumText = uiComponents.texts[5] as UIText;
        ticketNum = uiComponents.texts[6] as UIText;
        cardImage = uiComponents.images[0];
        taskScoreImage = uiComponents.images[1];
        ticketImage = uiComponents.images[2];
        // Text slot 1 gets one fixed localized caption here, not a per-task value.
        rewardText.text = APIGame.LOC_TEXT("TASK_TEXT_009");
        progress = uiComponents.sliders[0];
        complete = uiComponents.objs[0];
        cardGameObject = uiComponents.objs[1];
        taskGameObject = uiComponents.objs[2];
        ticketGameObject = uiComponents.objs[3];
        UIEventTriggerInScrollRect.Get(this).onClick = OnClickTaskItem;
    }

    public void UpdatePrefab(ActorTask actorTask, bool canReplace)
    {
        this.actorTask = actorTask;
        taskNameText.text = actorTask.task.task.name;
        taskDescribeText.text = actorTask.task.task.description;
        // Only random daily tasks show a replace button, and canReplace chooses between the active
        // and the inactive one. Every other type shows neither.
        if (actorTask.task.task.type == GameConstant.TASK_TYPE_RANDOM_DAILY)
        {
            canReplaceButton.gameObject.SetActive(canReplace);
            canNotReplaceButton.gameObject.SetActive(!canReplace);
        }
        else
        {
            canReplaceButton.gameObject.SetActive(false);
            canNotReplaceButton.gameObject.SetActive(false);
        }
        RefreshTaskAward();
        // Runs after the button setup above, so a completed task always ends with both replace
        // buttons hidden.
        RefreshTaskStatus();
    }


    private void RefreshTaskAward()
    {
        awards = actorTask.GetAwards();
        // Both award slots are hidden first and each matching award turns its own slot back on. A
        // task with no matching award shows neither, and if two awards match the card slot, the
        // later one in the list wins.
        cardGameObject.SetActive(false);
        ticketGameObject.SetActive(false);
        if (awards != null && awards.Count != 0)
        {
            for (int i = 0; i < awards.Count; i++)
            {
                Acquisition acquisition = awards[i];
                // targetType 1 shows a card picture picked by rarity: rarity 3, for example, loads
                // the sprite "arena_card_3". targetType 4 uses the award resource's tiny icon
                // instead.
                if (acquisition.targetType == 1)
                {
                    cardGameObject.SetActive(true);
                    prizeNumText.text = acquisition.amount.ToString();
                    int rarity = acquisition.rarity;
                    UIUtils.SetSprite(cardImage, "arena_card_" + rarity);
                }
                else if (acquisition.targetType == 4)
                {
                    cardGameObject.SetActive(true);
                    prizeNumText.text = acquisition.amount.ToString();
                    UIUtils.SetSprite(cardImage, acquisition.resource.tinyIcon);
                }
                else if (acquisition.targetType == 2 && acquisition.targetId == 11)
                {
                    ticketGameObject.SetActive(true);
                    ticketNum.text = acquisition.amount.ToString();
                }
            }
        }
        // The score label comes from the task's credit, whatever the awards are.
        scoreNumText.text = actorTask.task.task.credit;
    }

    private void RefreshTaskStatus()
    {
        int status = actorTask.status;
        // A completed task shows the completion marker and the localized done text in place of the
        // progress numbers.
        if (status == GameConstant.TASK_STATUS_COMPLETED)
        {
            complete.gameObject.SetActive(true);
            canReplaceButton.gameObject.SetActive(false);
            canNotReplaceButton.gameObject.SetActive(false);
            progressNumText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_003");
            // With no progress string the bar is set to one of one.
            if (actorTask.progress != null)
            {
                progress.maxValue = actorTask.task.task.progressRequirement;
                // int.Parse needs progress to hold an integer string, or it throws.
                progress.value = int.Parse(actorTask.progress);
            }
            else
            {
                progress.value = 1;
                progress.maxValue = progress.value;
            }

        }
        else
        {
            complete.gameObject.SetActive(false);
            // The label fills the task's progressTemplate with the raw progress string.
            progressNumText.text = StringUtils.fmt(actorTask.task.task.progressTemplate, actorTask.progress);
            progress.maxValue = actorTask.task.task.progressRequirement;
            // A task that needs a single step shows an empty bar until it is completed, without
            // parsing progress.
            if (actorTask.task.task.progressRequirement == 1)
            {
                progress.value = 0;
            }
            else
            {
                progress.value = int.Parse(actorTask.progress);
            }
        }
    }

    private void RefreshCloseButton()
    {
        // Normal tasks hide both replace buttons; every other type shows the active one whatever
        // the replace count is.
        if (actorTask.task.task.type == GameConstant.TASK_TYPE_NORMAL)
        {
            canReplaceButton.gameObject.SetActive(false);
            canNotReplaceButton.gameObject.SetActive(false);
        }
        else
        {
            canReplaceButton.gameObject.SetActive(true);
            canNotReplaceButton.gameObject.SetActive(false);
        }
    }

    private void OnClickTaskItem(GameObject go)
    {
        // Status is read from the TaskItem on the tapped object, while the award call gets this
        // row's task and this row's world position.
        TaskItem item = go.GetComponent<TaskItem>();
        if (item.actorTask.status == GameConstant.TASK_STATUS_COMPLETED)
        {
            APIGame.viewModelManager.taskViewModel.OpenTaskAward(actorTask, transform.position);
        }
        else
        {
            OpenUncompletedPanel();
        }
    }

    private void OpenUncompletedPanel()
    {
        // The task definition is looked up again by id to read its path.
        Task task = DataHelper.GetTask(actorTask.task.id);

        // Only the part of the path before the first ';' picks the view: "openShop;x" gives
        // "openShop". A path without ';' is used whole, and a key not listed below opens nothing.
        string[] taskArray = task.path.Split(new char[] { ';' });
        string key = taskArray[0];
        switch (key)
        {
            case "openSite":
            case "openChallenge":
            case "openBasicTraining":
            case "openLadder":
            case "openEndless":
            case "openShop":
            case "openFacebookLike":
            case "bindFacebook":
            case "openProfile":
            case "openEntrust":
            case "openMine":
            case "openGuild":
            case "openGuildBoss":
            case "openTrial":
            case "openEnterEmailDialog":
            case "openSharePreview":
            case "openShareTask":
                APIGame.viewManager.ShowView<TaskUncompletedView>(actorTask);
                break;
            case "showTip":
                APIGame.viewManager.ShowView<TaskUncompletedView2>(actorTask);
                break;
        }
    }
}
