using Assets.Scripts.game.views.vo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One free-stamina time of the day: its hour, and whether it is past, to come, or open now; a click on an open
/// one collects the stamina (PrizeViewModel.GetFreeFitNess).
/// </summary>
public class FitnessIcon : CustormComponent
{
    // FitnessIconVO.status (PrizeViewModel.GetIconStatus)
    private const int STATUS_OPEN = 0;
    private const int STATUS_COMING = 1;
    private const int STATUS_PAST = -1;

    private Text _hourText;
    private Image _iconImage;
    private GameObject _openMark;
    private GameObject _pastMark;
    private FitnessIconVO _fitnessIconVO;

    protected override void InitComponent()
    {
        _hourText = uiComponents.texts[0];
        _iconImage = uiComponents.images[0];
        _openMark = uiComponents.objs[0];
        _pastMark = uiComponents.objs[1];
        UIEventTrigger.Get(gameObject).onClick = OnClickIcon;
    }

    public void RefreshFitnessIcon(FitnessIconVO fitnessIconVO)
    {
        _fitnessIconVO = fitnessIconVO;
        _hourText.text = fitnessIconVO.hour.ToString("00") + ":00";
        _openMark.SetActive(fitnessIconVO.status == STATUS_OPEN);
        _pastMark.SetActive(fitnessIconVO.status == STATUS_PAST);
        if (fitnessIconVO.status == STATUS_COMING)
        {
            GreyImage(_iconImage);
        }
        else
        {
            UnGreyImage(_iconImage);
        }
    }

    private void OnClickIcon(GameObject go)
    {
        if (_fitnessIconVO == null || _fitnessIconVO.status != STATUS_OPEN)
        {
            return;
        }
        APIGame.viewModelManager.prizeViewModel.GetFreeFitNess();
    }
}
