/*
 * Blocking dialog that asks the player to download the extension resource packages. OnEnter totals
 * the package sizes from the view data for the prompt. The button hands the same list to Hotfix
 * and swaps the button for a progress slider. Because Close is overridden to do nothing, the
 * dialog leaves only on completion, through base.Close, and then dispatches EVENT_NAME.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ExtensionDownloadView : SmallDialog
{
    public const string UI_RES_NAME = "ExtensionDownloadPanel";
    public const string EVENT_NAME = "ExtensionDownloadView_over";

	private Text _contentText;
	private Button _downloadButton;
	private Text _downloadButtonText;
	private Slider _downloadSlider;
	private Text _downloadSliderText;

	public override void Init()
	{
		base.Init();
		InitComponent();
	}

	private void InitComponent()
	{
		this._contentText = this.uiComponents.texts[0];
		this._downloadButton = this.uiComponents.buttons[0];
		this._downloadButtonText = this.uiComponents.texts[1];
		this._downloadSlider = this.uiComponents.sliders[0];
		this._downloadSliderText = this.uiComponents.texts[2];
    }

    public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(this._downloadButton).onClick = this.OnDownloadButtonClicked;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
        UIEventTrigger.Get(this._downloadButton).onClick = null;
    }

	public override void OnEnter()
	{
		base.OnEnter();

        _downloadSlider.value = 0;
        _downloadSlider.maxValue = 1;

		_downloadButtonText.text = APIGame.LOC_TEXT("DOWNLOAD_TEXT");
        _downloadSliderText.text = string.Empty;

		_downloadButton.gameObject.SetActive(true);
        _downloadSlider.gameObject.SetActive(false);

		List<ResourcePackage> rpList = this.data as List<ResourcePackage>;
		if (rpList != null)
		{
			long totalSize = 0L;
			// Sums fileSize across all packages. The total is shown as a readable size in the
			// prompt.
			Utils.Each(rpList, (ResourcePackage rp) => { totalSize += rp.fileSize; });
			this._contentText.text = APIGame.LOC_TEXT("EXTENSION_DOWNLOAD_TIPS", Utils.ReadableSize(totalSize));
		}

		APIGame.ddnaManager.SendGameFlow("GAMEFLOW_EXTENSION_PACKAGE", "ALERT", string.Empty, string.Empty);
    }

	/// <summary>
	/// Since this override is empty, OnDownloadAllCompleted calls base.Close directly.
	/// </summary>
	public override void Close(GameObject closeBtnGo = null)
	{
		// Close it is not allowed.
	}

	public override void OnBackKeyHandler()
	{
		// Disabled BackKey
		APIGame.Instance().ExitConfrim();
	}

    private void OnDownloadButtonClicked(GameObject go)
    {	
		Log.Debug("Download...");

		this._contentText.text = APIGame.LOC_TEXT("EXTENSION_DOWNLOADING");

		this._downloadButton.gameObject.SetActive(false);
		this._downloadSlider.gameObject.SetActive(true);

		Hotfix.DownloadResourcePackages(this.data as List<ResourcePackage>,
                                        this.OnDownloadPackageProgress,
                                        this.OnDownloadAllCompleted);

		APIGame.ddnaManager.SendGameFlow("GAMEFLOW_EXTENSION_PACKAGE", "START", string.Empty, string.Empty);
    }

    private void OnDownloadPackageProgress(int total, int index, float singleProgress)
    {
		// Each package gets an equal share of the bar. Example: total 4, index 1 and
		// singleProgress 0.5 give 0.25 + 0.125 = 0.375, and the text shows package 2 of 4.
		float singleWeight = 1.0f / total;

		float weight = index * singleWeight + singleProgress * singleWeight;

		this._downloadSlider.value = weight;

		this._downloadSliderText.text = APIGame.LOC_TEXT("MAIN_LOADING_002", index + 1, total );
    }

    private void OnDownloadAllCompleted(bool restartRequired, bool reloadDataRequired, IList<string> abNames)
    {
        Log.Debug("Extension packages download finished.");

		base.Close();

		APIGame.ddnaManager.SendGameFlow("GAMEFLOW_EXTENSION_PACKAGE", "END", string.Empty, string.Empty);
		
		// Listeners for EVENT_NAME on the game object learn that the download is finished. The
		// restart and reload flags are not used here.
		superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, ExtensionDownloadView.EVENT_NAME);
    }
}
