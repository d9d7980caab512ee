/*
 * A big dialog listing free stamina rewards. Init sets the title and a bottom line built from the
 * hour of the first three fitness icon entries in the prize view model. RefreshData stores the
 * dashboard passed in and rebuilds the icons from the view model list. The close button closes the
 * dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrizeFreeStaminaView : BigDialog
{
    public const string UI_RES_NAME = "PrizeFreeStaminaPanel";

    private Button _closeButton;
    private Text _titleText;
    private Text _bottomText;
    private GameObject _layoutGroup;
    private GameObject _fitnessIconObj;
    private FitnessIcon _fitnessIcon;
    private List<FitnessIcon> _fitnessIconList;
    private ActorPrizeDashboard _actorPrizeDashboard;
    private PrizeViewModel _viewModel;


    public override void Init()
    {
        base.Init();
        InitComponent();
        _titleText.text = APIGame.LOC_TEXT("PRIZE_003");
        _viewModel = APIGame.viewModelManager.prizeViewModel;
        // The list is indexed at 0, 1 and 2, so it must hold at least three entries when Init
        // runs.
        _bottomText.text = StringUtils.fmt(APIGame.LOC_TEXT("PRIZE_STAMINA_001"), _viewModel.GetFitnessIconList()[0].hour, _viewModel.GetFitnessIconList()[1].hour, _viewModel.GetFitnessIconList()[2].hour);
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0];
        _titleText = uiComponents.texts[0];
        _bottomText = uiComponents.texts[1];
        _layoutGroup = uiComponents.objs[0];
        _fitnessIconObj = uiComponents.objs[1];
        // The template gets its FitnessIcon here, so clones instantiated from it in
        // CreateFitnessIcons carry the component along.
        _fitnessIcon = _fitnessIconObj.AddComponent<FitnessIcon>();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _actorPrizeDashboard = (ActorPrizeDashboard) data;
        CreateFitnessIcons();
    }

    private void CreateFitnessIcons()
    {
        var fitnessIconList = _viewModel.GetFitnessIconList();
        Log.Debug(fitnessIconList);
        var root = _layoutGroup;
        var childCount = root.transform.childCount;
        int index = 0;
        foreach (var fitnessIconVo in fitnessIconList)
        {
            if(fitnessIconVo == null) continue;
            // Existing children of the layout group are reused by position, and the template is
            // cloned only when the list outgrows them. For example, with 2 children and 3 non-null
            // entries, children 0 and 1 are refreshed and one clone is added. Null entries are
            // skipped without advancing index, so they leave no gap.
            var obj = index >= childCount ? Object.Instantiate(_fitnessIconObj, root.transform).gameObject : root.transform.GetChild(index).gameObject;
            var item = obj.GetComponent<FitnessIcon>();
            // A reused child may lack the component, so it is added when needed.
            if (item == null)
                item = obj.AddComponent<FitnessIcon>();
            item.Initialize();
            item.RefreshFitnessIcon(fitnessIconVo);
            index++;
        }

        Log.Debug(index);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }


}
