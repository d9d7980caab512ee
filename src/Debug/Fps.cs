/*
 * Measures frame rate in a Unity component and draws it as an on-screen label. Update adds up
 * per-frame rates over one interval, then stores their mean as formatted text that OnGUI shows.
 * GetSystemInfo separately returns a labelled multi-line dump of SystemInfo device and graphics
 * properties.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    private float _accum;
    private int _frames;
    private float _timeLeft;
    /// <summary>
    /// Length in seconds of each averaging window. It is copied into _timeLeft at Start and again
    /// each time a window closes, so a change takes effect from the next window.
    /// </summary>
    private float _updateInterval = 1.0F;
    private string _fpsFormat;

    // Use this for initialization
    void Start()
    {
        _timeLeft = _updateInterval;
    }

    // Update is called once per frame
    void Update()
    {
        _timeLeft -= Time.deltaTime;
        // Adds each frame's instantaneous rate, scaled by timeScale. Example: at deltaTime 0.02
        // and timeScale 1, each frame adds 50, so 50 frames in one second sum to 2500 and the mean
        // below is 50.00. At timeScale 0.5 the same frames report 25.00.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;
        if (_timeLeft <= 0.0)
        {
            // The mean is taken over the frame count rather than elapsed time, so slightly
            // overshooting the interval does not skew it.
            var fps = _accum / _frames;
            _fpsFormat = string.Format("{0:F2}", fps);
            _timeLeft = _updateInterval;
            _accum = 0.0F;
            _frames = 0;
        }
    }

    void OnGUI()
    {
        // Until the first window closes the text is null, which concatenates as empty, so the
        // label reads just "fps:".
        GUILayout.Label("fps:" + _fpsFormat);
    }



    ///<summary>
    ///获取当前系统的基础信息
    ///</summary>
    public string GetSystemInfo()
    {
        // Builds one string with a title line and one labelled line per SystemInfo property,
        // joined by newlines. Values are read fresh on every call.
        return "Title:当前系统基础信息：" + "\n设备模型：" + SystemInfo.deviceModel + "\n设备名称：" + SystemInfo.deviceName +
            "\n设备类型：" + SystemInfo.deviceType + "\n设备唯一标识符：" + SystemInfo.deviceUniqueIdentifier + "\n显卡标识符：" + SystemInfo.graphicsDeviceID +
            "\n显卡设备名称：" + SystemInfo.graphicsDeviceName + "\n显卡厂商：" + SystemInfo.graphicsDeviceVendor + "\n显卡厂商ID:" + SystemInfo.graphicsDeviceVendorID +
            "\n显卡支持版本:" + SystemInfo.graphicsDeviceVersion + "\n显存（M）：" + SystemInfo.graphicsMemorySize + "\n显卡像素填充率(百万像素/秒)，-1未知填充率：" + SystemInfo.graphicsPixelFillrate +
            "\n显卡支持Shader层级：" + SystemInfo.graphicsShaderLevel + "\n支持最大图片尺寸：" + SystemInfo.maxTextureSize + "\nnpotSupport：" + SystemInfo.npotSupport +
            "\n操作系统：" + SystemInfo.operatingSystem + "\nCPU处理核数：" + SystemInfo.processorCount + "\nCPU类型：" + SystemInfo.processorType +
            "\nsupportedRenderTargetCount：" + SystemInfo.supportedRenderTargetCount + "\nsupports3DTextures：" + SystemInfo.supports3DTextures + "\nsupportsAccelerometer：" + SystemInfo.supportsAccelerometer +
            "\nsupportsComputeShaders：" + SystemInfo.supportsComputeShaders + "\nsupportsGyroscope：" + SystemInfo.supportsGyroscope + "\nsupportsImageEffects：" + SystemInfo.supportsImageEffects +
            "\nsupportsInstancing：" + SystemInfo.supportsInstancing + "\nsupportsLocationService：" + SystemInfo.supportsLocationService + "\nsupportsRenderTextures：" + SystemInfo.supportsRenderTextures +
            "\nsupportsRenderToCubemap：" + SystemInfo.supportsRenderToCubemap + "\nsupportsShadows：" + SystemInfo.supportsShadows + "\nsupportsSparseTextures：" + SystemInfo.supportsSparseTextures +
            "\nsupportsStencil：" + SystemInfo.supportsStencil + "\nsupportsVertexPrograms：" + SystemInfo.supportsVertexPrograms + "\nsupportsVibration：" + SystemInfo.supportsVibration + "\n内存大小：" + SystemInfo.systemMemorySize;
    }
}
