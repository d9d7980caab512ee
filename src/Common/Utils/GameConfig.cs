/*
 * Defines GameChannel, the per-channel settings: server addresses, store source, payment, links
 * and many feature switches that other code reads as flags. Several computed properties derive
 * further flags from source and isDeltaDNALive, so changing source alone updates isGoogle,
 * isApple, isSteam, isBraleza and the AppsFlyer and ShareSDK switches together. Private static
 * helpers copy a directory tree and patch the Android manifest on disk; none of them reads or
 * writes instance state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GameChannel
{
	/// <summary>
	/// ad is set to Ad.NULL, and fullPackage and fullLanguages start true. The three explicit false
	/// assignments match the default, and every other bool starts false, references null and enums
	/// at their zero value.
	/// </summary>
	public GameChannel ()
	{
		this.ad = GameConfig.Ad.NULL;
        this.fullPackage = true;
        this.fullLanguages = true;
        facebookLogin = false;
        isFacebookAnalytics = false;
        loveAndPeace = false;
	}
	//渠道名字
	public string name { get; set; }

	public GameConfig.Source source { get; set; }

	public GameConfig.Payment payment { get; set; }
	//渠道版本号
	public string version { get; set; }
	//显示渠道版本号
	public string showVersion { get; set; }
	//支付平台
	public string paymentGateway { get; set; }
	
	public string[] paymentMethods { get; set; }

	public string userServer { get; set; }

	public string mainServer { get; set; }

	public string resourceServer { get; set; }

	public string announceServer { get; set; }

	public string supportEmailAddress { get; set; }

    public Dictionary<string ,string> addition { get; set; }
    
    public bool isDeltaDNALive { get; set; }

	public bool fullPackage { get; set; }

    public bool fullLanguages { get; set; }

    public string helpShiftWebUrl { get; set; }

    public string guideScoreWebUrl { get; set; }

    public string gameCenterCode { get; set; }

    public bool showRecordingBt { get; set; }

    public string privacyUrl { get; set; }

    public string userTermUrl { get; set; }

	public string prefixGameId { get; set; }
	//是否打开字数
	public bool showWords { get; set; }

    /// <summary>
    /// IOS change game icon
    /// </summary>
    public bool changeGameIcon { get; set; }

    public string newVersionAlertKey { get; set; }

    public int[] activityConfig { get; set; }

    public bool closeHelpshiftNotification { get; set; }
	
	public GameConfig.Ad ad { get; set; }

	public bool readPhoneState { get; set; }

    public bool isFacebookAnalytics { get; set; }

    public bool facebookLogin { get; set; }

    public bool disabledHelpShift { get; set; }

    public GameConfig.ShopCrystalStyle ShopCrystalStyle { get; set; }
    //直接连接到媒体
    public bool showMediaLink { get; set; }
    //绑定钻石方式
    public bool showBind { get; set; }

    public bool showGiftCode { get; set; }
	//是否显示好战士被动技能
	public bool isAutoUlt { get; set; }
	//是否显示战士预测死亡
	public bool isDeadPredict { get; set; }
	//是否显示主角被动技能法阵
	public bool isPassiveEffect { get; set; }
	//是否打开操作失误提示
	public bool isMisoperation { get; set; }
	//每日充值奖励
	public bool isDailyTopupReward { get; set; }

    public bool watchGameCG { get; set; }

	public bool loveAndPeace { get; set; }	
	//是否拆分包
	public bool splitAndroidPackage { get; set; }

	//是否需要打开delta dna统计
	public bool isRecordEvent {
		// Read-only alias of isDeltaDNALive with no setter of its own, so set isDeltaDNALive to
		// change it.
		get {
			return isDeltaDNALive;
		}
	}
	
	public bool isBraleza
	{
		get {
			return source == GameConfig.Source.BRALEZA;
		}
	}

	public bool isGoogle
	{
		get {
			return source == GameConfig.Source.GOOGLE;
		}
	}

	public bool isApple 
	{
		get {
			return source == GameConfig.Source.APPLE;
		}
	}

	public bool isSteam
	{
		get {
			return source == GameConfig.Source.STEAM;
		}
	}

	/// <summary>
	/// This and enabledShareSDK are true for every source except BRALEZA, including an unset source
	/// at the enum's zero value.
	/// </summary>
	public bool enabledAppsFlyer
	{
		get {
			return !isBraleza;
		}
	}

	public bool enabledShareSDK
	{
		get {
			return !isBraleza;
		}
	}

    public void PreparePackage()
    {
    }

    /// <summary>
    /// Copies the files directly in sPath into dPath, creating dPath if needed. It then handles
    /// each subdirectory: the target is dPath plus "/" plus the subdirectory name, which is
    /// created, filled with that subdirectory's files and passed back into CopyDirectory so deeper
    /// levels are reached by recursion.
    /// </summary>
    private static void CopyDirectory(string sPath, string dPath)
    {
        if (!Directory.Exists(dPath))
        {
            Directory.CreateDirectory(dPath);//目标目录不存在则创建
        }
        DirectoryInfo sourceDirInfo = new DirectoryInfo(sPath);
        DirectoryInfo[] subDirInfoArray = sourceDirInfo.GetDirectories();
        CopyFile(sourceDirInfo, dPath);
        if (subDirInfoArray.Length > 0)
        {
            foreach (DirectoryInfo subDirInfo in subDirInfoArray)
            {
                string sourceDirFullName = subDirInfo.FullName;
                string destDirFullName = dPath + "/" + subDirInfo.Name;//M 把目标文件夹连起来
                if (!Directory.Exists(destDirFullName))
                {
                    Directory.CreateDirectory(destDirFullName);
                }
                CopyFile(subDirInfo, destDirFullName);
                CopyDirectory(sourceDirFullName, destDirFullName);
            }
        }
    }

    /// <summary>
    /// Copies only the files directly inside path, not subfolders. Each target is built by
    /// replacing every occurrence of the source folder's full path in the file's full name: sPath
    /// /a/src, file /a/src/x.txt and desPath /b give /b/x.txt. Overwrite is true, so an existing
    /// target file is replaced.
    /// </summary>
    private static void CopyFile(DirectoryInfo path, string desPath)
    {
        string sPath = path.FullName;
        FileInfo[] sourceFileInfoArray = path.GetFiles();
        foreach (FileInfo sourceFileInfo in sourceFileInfoArray)
        {
            string FullName = sourceFileInfo.FullName;
            string destFileFullName = FullName.Replace(sPath, desPath);

            UnityEngine.Debug.Log("sourceFileFullName:" + FullName + "    destFileFullName:" + destFileFullName);
            sourceFileInfo.CopyTo(destFileFullName, true);//复制文件
        }
    }

    #region copy Amazon

    /// <summary>
    /// Rewrites Plugins/Android/AndroidManifest.xml under Application.dataPath by inserting the
    /// Amazon in-app purchase response receiver just before the last closing application tag.
    /// </summary>
    private static void UpdateAmazon()
	{
		string file = Path.Combine (Application.dataPath,
			"Plugins/Android/AndroidManifest.xml");
		string content = File.ReadAllText (file);
		    
		// Using the last occurrence places the receiver as the final child inside the application
		// element.
		var index = content.LastIndexOf ("</application>");
    
		string messageBox = "<receiver android:name=\"com.amazon.device.iap.ResponseReceiver\"><intent-filter><action android:name=\"com.amazon.inapp.purchasing.NOTIFY\" android:permission=\"com.amazon.inapp.purchasing.Permission.NOTIFY\"/></intent-filter></receiver>";
    
		// With no closing tag there is no insertion point, so the error is logged and the file is
		// left unchanged.
		if (index == -1) {
			Log.Error("添加Amazon清单权限时异常：找不到插入位置");
			return;
		}
    
		string result = content.Insert (index, messageBox); 
		File.WriteAllText (file, result);
	}

	#endregion

}
