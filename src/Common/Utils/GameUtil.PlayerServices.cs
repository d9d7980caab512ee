using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Game-wide helpers of the player services: going where a task or a notice points, renaming, sharing and
/// screenshots, the platform's leaderboards and achievements, and the device facts they need.
/// </summary>
public static partial class GameUtil
{
    private const string PREFS_KEY_FACEBOOK_LIKE_VISITED = "PREFS_KEY_FACEBOOK_LIKE_VISITED_";
    private const string PATH_FACEBOOK_LIKE = "openFacebookLike";
    private const string PATH_BIND_FACEBOOK = "bindFacebook";
    private const string MEDIA_LINK_FACEBOOK = "facebook";
    private const string CAPTURE_SCREEN_FOLDER = "Screenshots";
    private const string IN_APP_RESOURCE_PATH = "/inappresource";

    // The Facebook tasks reported in this session (each once).
    private static readonly HashSet<string> _reportedFacebookTasks = new HashSet<string>();

    // Android's PackageManager.PERMISSION_GRANTED.
    private const int PERMISSION_GRANTED = 0;

    #region Paths

    /// <summary>
    /// Goes where a path points ("openEntrust", "openShop;6", "openMembership;2" …: the key, then an argument):
    /// the paths of the tasks (Task.path), of the locked functions and of the local notifications.
    /// taskId is the task the path comes from (the share tasks open their own preview).
    /// </summary>
    public static void GoToPath(string path, int taskId = 0)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        // Only the text before the first ';' selects the target, and only the part after it is
        // passed on as the argument.
        string[] parts = path.Split(';');
        string key = parts[0];
        string argument = parts.Length > 1 ? parts[1] : null;
        // This may be null off the main city, and then the entries that need it do nothing.
        MainCityView mainCity = APIGame.viewManager.GetView<MainCityView>();

        switch (key)
        {
            case "openSite":
                APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryModule_show", null);
                break;
            case "openChallenge":
                APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsModule_advance_show");
                break;
            case "openBasicTraining":
                APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsModule_show", null);
                break;
            case "openLadder":
                if (mainCity != null)
                {
                    mainCity.OpenArena(null);
                }
                break;
            case "openEndless":
                APIGame.viewModelManager.endlessWarModel.OpenEndlessWar(true);
                break;
            case "openShop":
                // With no argument, -1 is passed to OpenShop; "openShop;6" passes 6.
                OpenShop(argument != null ? Utils.CheckInt(argument) : -1, true);
                break;
            case PATH_FACEBOOK_LIKE:
                OpenFacebookPage();
                break;
            case PATH_BIND_FACEBOOK:
                // A successful connect satisfies the bind task at once, so it is reported without
                // waiting for another check.
                FacebookSdk.Connect(connected =>
                {
                    if (connected)
                    {
                        FixFacebookTask();
                    }
                });
                break;
            case "openProfile":
                APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", "PlayerInfoModule_show", null);
                break;
            case "openEntrust":
                if (mainCity != null)
                {
                    mainCity.OpenEntrust(null);
                }
                break;
            case "openMine":
                if (mainCity != null)
                {
                    mainCity.OpenMine(null);
                }
                break;
            case "openGuild":
                if (mainCity != null)
                {
                    mainCity.OpenGuild(null);
                }
                break;
            case "openGuildBoss":
                // Without a guild there is no expedition to open, so the guild screen is opened
                // instead.
                if (GameData.actor.guild != null)
                {
                    APIGame.viewModelManager.guildViewModel.OpenGuildExpedition(null);
                }
                else if (mainCity != null)
                {
                    mainCity.OpenGuild(null);
                }
                break;
            case "openTrial":
                OpenTrialTower();
                break;
            case "openEnterEmailDialog":
                APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_EmailDressView_show", null);
                break;
            case "openSharePreview":
            case "openShareTask":
                StartShare(taskId);
                break;
            case "openMembership":
                // With no argument, 0 is passed to the subscription view.
                APIGame.viewManager.ShowView<SubscriptionView>(argument != null ? Utils.CheckInt(argument) : 0);
                break;
            default:
                Log.Warn("GoToPath: unknown path", path);
                break;
        }
    }

    // The game's Facebook page (the media link of the player's language, else the default one); the visit is
    // remembered, so that FixFacebookTask reports the like task.
    private static void OpenFacebookPage()
    {
        MediaLink page = null;
        List<MediaLink> links = DataHelper.GetMediaLinks();
        if (links != null)
        {
            foreach (MediaLink link in links)
            {
                if (link.code != MEDIA_LINK_FACEBOOK)
                {
                    continue;
                }
                // An exact language match wins and ends the search. Otherwise the first "default"
                // link is kept as the fallback.
                if (link.language == APIGame.languageManager.language)
                {
                    page = link;
                    break;
                }
                if (link.language == "default" && page == null)
                {
                    page = link;
                }
            }
        }
        if (page == null || string.IsNullOrEmpty(page.url))
        {
            Log.Warn("GoToPath: no Facebook page");
            return;
        }
        // The flag is stored per actor before the page opens, so the visit counts even if the
        // player never returns to the game. FixFacebookTask reads this flag.
        PlayerPrefs.SetInt(PREFS_KEY_FACEBOOK_LIKE_VISITED + GameData.actorId, 1);
        PlayerPrefs.Save();
        Application.OpenURL(page.url);
    }

    /// <summary>
    /// The Facebook tasks are done outside the game (the page visited, the account connected), so the server
    /// cannot see them: an accepted one whose step is done is reported to it once a session (ClientAction with
    /// the task's path), and the task list is refreshed.
    /// </summary>
    public static void FixFacebookTask()
    {
        if (GameData.actor == null || GameData.actor.tasks == null)
        {
            return;
        }
        foreach (IntJsonMap<ActorTask> tasksOfType in GameData.actor.tasks.Values)
        {
            if (tasksOfType == null)
            {
                continue;
            }
            foreach (ActorTask actorTask in tasksOfType.Values)
            {
                // Only accepted tasks are checked, because finished or unaccepted ones need no
                // report.
                if (actorTask.status != GameConstant.TASK_STATUS_ACCEPT || actorTask.task == null || actorTask.task.task == null)
                {
                    continue;
                }
                string path = actorTask.task.task.path;
                // The key is the path's text before ';', as in GoToPath.
                string key = string.IsNullOrEmpty(path) ? string.Empty : path.Split(';')[0];
                bool done = false;
                if (key == PATH_FACEBOOK_LIKE)
                {
                    done = PlayerPrefs.GetInt(PREFS_KEY_FACEBOOK_LIKE_VISITED + GameData.actorId, 0) == 1;
                }
                else if (key == PATH_BIND_FACEBOOK)
                {
                    done = FacebookSdk.LocalConnectStatus == FacebookSdk.ConnectStatus.Connected;
                }
                if (done)
                {
                    ReportFacebookTask(key);
                }
            }
        }
    }

    private static void ReportFacebookTask(string key)
    {
        // The actor id is part of the key, so another actor in the same session still reports. The
        // entry is added before the request, so a task goes out at most once a session, whatever
        // the reply.
        if (!_reportedFacebookTasks.Add(GameData.actorId + key))
        {
            return;
        }
        GameService.ClientAction(key, response =>
        {
            if (CheckResponse(response, false))
            {
                if (key == PATH_FACEBOOK_LIKE)
                {
                    // Once the server accepts the like, the flag is cleared so it is not reported
                    // again in later sessions.
                    PlayerPrefs.DeleteKey(PREFS_KEY_FACEBOOK_LIKE_VISITED + GameData.actorId);
                    PlayerPrefs.Save();
                }
                GameData.actor.Notify("TASK_DAILY_REFRESH", null);
            }
        });
    }

    #endregion

    #region Name

    /// <summary>
    /// Renames the actor (the in-game rename of the PvP screens); an empty name is refused at once. On success
    /// the open profile screens are told, then the callback.
    /// </summary>
    public static void SendRenameRequest(string name, Action callback)
    {
        // A null name or one of only blanks is treated as empty.
        string newName = name == null ? string.Empty : name.Trim();
        if (newName.Length == 0)
        {
            Toast.Show(APIGame.LOC_TEXT("CHANGE_NAME_003"), 0.8f, UITextStyleType.Style_red);
            return;
        }
        HUDView.Show();
        GameService.ChangeName(newName, response =>
        {
            // The HUD is removed on every reply, whether success or failure.
            HUDView.Remove();
            if (CheckResponse(response, checkBadNameResult: true, netErrorToast: true))
            {
                // Profile screens are told before the callback runs.
                APIGame.moduleManager.DispaterEventToModule("PlayerInfoModule", EventConst.PlayerInfoModule_change_name, null);
                Utils.SafeInvoke(callback);
            }
        });
    }

    #endregion

    #region Share and screenshots

    /// <summary>
    /// Opens the share preview of the share task.
    /// </summary>
    public static void StartShare(int taskId)
    {
        APIGame.viewManager.ShowView<SharePreviewView>(taskId);
    }

    public static bool CheckInstanceWechat()
    {
        return ShareTool.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    public static bool CheckInstanceFacebook()
    {
        return ShareTool.IsClientValid(cn.sharesdk.unity3d.PlatformType.Facebook);
    }

    /// <summary>
    /// Renders the cameras (each with its culling mask) into a texture of width × height, copies the rect of it
    /// into a texWidth × texHeight picture at (destX, destY), and saves the picture (SaveCaptureScreen).
    /// </summary>
    public static Texture2D CaptureScreen(int width, int height, int depth, Camera[] cameras, int[] cullingMasks,
        int texWidth, int texHeight, Rect rect, int destX, int destY)
    {
        RenderTexture renderTexture = new RenderTexture(width, height, depth);
        // Cameras render into the same texture in array order, so later ones draw over earlier
        // ones.
        for (int i = 0; i < cameras.Length; i++)
        {
            Camera camera = cameras[i];
            if (camera == null)
            {
                continue;
            }
            int cullingMask = camera.cullingMask;
            // When cullingMasks is null or shorter than cameras, the remaining cameras keep their
            // own masks.
            if (cullingMasks != null && i < cullingMasks.Length)
            {
                camera.cullingMask = cullingMasks[i];
            }
            camera.targetTexture = renderTexture;
            camera.Render();
            // The camera's target texture and mask are restored right after its render, so it
            // draws to the screen as before.
            camera.targetTexture = null;
            camera.cullingMask = cullingMask;
        }

        // ReadPixels reads from the active render texture, so this must be set before reading and
        // cleared afterwards.
        RenderTexture.active = renderTexture;
        Texture2D picture = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
        picture.ReadPixels(rect, destX, destY);
        // Apply uploads the read pixels to the GPU.
        picture.Apply();
        RenderTexture.active = null;
        renderTexture.Release();
        UnityEngine.Object.Destroy(renderTexture);

        // Every capture is also written to disk.
        SaveCaptureScreen(picture);
        return picture;
    }

    /// <summary>
    /// Saves the picture as a PNG file in the device's screenshot folder; returns the file's path.
    /// </summary>
    public static string SaveCaptureScreen(Texture2D picture)
    {
        if (picture == null)
        {
            return null;
        }
        string folder = Path.Combine(Application.persistentDataPath, CAPTURE_SCREEN_FOLDER);
        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(folder);
        // The milliseconds in the name keep captures taken within the same second apart.
        string path = Path.Combine(folder, "capture_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
        File.WriteAllBytes(path, picture.EncodeToPNG());
        Log.Debug("SaveCaptureScreen:", path);
        return path;
    }

    #endregion

    #region Platform

    /// <summary>
    /// Asks the platform whether the app holds the permission; the callback gets the answer (0: granted).
    /// </summary>
    public static void CheckPermission(string permission, Action<int> callback)
    {
        int state = PERMISSION_GRANTED;
        // With no current activity, the permission is reported as granted.
        if (APIGame.currentActivity != null)
        {
            state = APIGame.currentActivity.Call<int>("hasGrantedPermission", new object[] { permission });
        }
        Log.Debug("CheckPermission:", permission, state);
        // The callback runs at once, on the calling thread.
        Utils.SafeInvoke(callback, state);
    }

    /// <summary>
    /// The in-app resources are served by the channel's resource server: such an url gets that server's host.
    /// </summary>
    public static string SelectHostName(string url)
    {
        // Only urls containing the in-app resource path are rewritten, and the match is
        // case-sensitive.
        if (string.IsNullOrEmpty(url) || url.IndexOf(IN_APP_RESOURCE_PATH, StringComparison.Ordinal) < 0)
        {
            return url;
        }
        Uri resourceServer;
        Uri target;
        // If either url does not parse as absolute, the url is returned unchanged.
        if (!Uri.TryCreate(GameConfig.Channel.resourceServer, UriKind.Absolute, out resourceServer)
            || !Uri.TryCreate(url, UriKind.Absolute, out target))
        {
            return url;
        }
        UriBuilder builder = new UriBuilder(target);
        builder.Scheme = resourceServer.Scheme;
        builder.Host = resourceServer.Host;
        // A port of -1 makes UriBuilder leave the port out of the url. The path and query of the
        // original url are kept.
        builder.Port = resourceServer.IsDefaultPort ? -1 : resourceServer.Port;
        return builder.Uri.AbsoluteUri;
    }

    /// <summary>
    /// The advertising id the platform layer reports (empty where there is none).
    /// </summary>
    public static string GetADID()
    {
        return CallActivityString("getADID");
    }

    /// <summary>
    /// The Google advertising id the platform layer reports (empty where there is none).
    /// </summary>
    public static string GetGAID()
    {
        return CallActivityString("getGAID");
    }

    private static string CallActivityString(string method)
    {
        if (APIGame.currentActivity == null)
        {
            return string.Empty;
        }
        // A null from the native layer becomes an empty string.
        return APIGame.currentActivity.Call<string>(method) ?? string.Empty;
    }

    /// <summary>
    /// Shows the platform's leaderboards (Game Center, Google Play Games).
    /// </summary>
    public static void ShowLeaderboardUI()
    {
        CallSocialSDK("ShowLeaderboardUI", null);
    }

    /// <summary>
    /// Shows the platform's achievements (Game Center, Google Play Games).
    /// </summary>
    public static void ShowAchievementUI()
    {
        CallSocialSDK("ShowAchievementUI", null);
    }

    /// <summary>
    /// A call to the platform's social service (the channel's game-center code names it) through the native
    /// layer's onCallSDK, as the store calls go.
    /// </summary>
    internal static void CallSocialSDK(string method, Dictionary<string, string> parameters)
    {
        if (APIGame.currentActivity == null)
        {
            return;
        }
        Dictionary<string, string> call = new Dictionary<string, string>();
        // With no game-center code, an empty name is sent.
        call.Add("name", GameConfig.Channel.gameCenterCode ?? string.Empty);
        call.Add("method", method);
        // The parameters travel as a JSON string inside the JSON call; null parameters are sent as
        // an empty object.
        call.Add("params", JSON.Encode(parameters ?? new Dictionary<string, string>()));
        Log.Debug("CallSocialSDK:", method);
        APIGame.currentActivity.Call("onCallSDK", JSON.Encode(call));
    }

    #endregion
}
