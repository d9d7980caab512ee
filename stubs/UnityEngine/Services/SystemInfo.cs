// Stand-in for UnityEngine: SystemInfo, fixed plain facts about a headless Linux machine (its device id UNITY_DEVICE_ID when set).
namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3,
    }

    public enum NPOTSupport
    {
        None = 0,
        Restricted = 1,
        Full = 2,
    }

    /// <summary>
    /// Every value here is fixed except the device id, whereas Unity reads these facts from the
    /// actual device and its graphics hardware.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Device"; } }
        public static string deviceName { get { return "standin"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        // The device's id: UNITY_DEVICE_ID when set (another device), else the stand-in machine's.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string configured = System.Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                // Without UNITY_DEVICE_ID every process reports the same id, whereas Unity derives
                // it from the device itself.
                return string.IsNullOrEmpty(configured) ? "5f0c1d2e3a4b5c6d7e8f90a1b2c3d4e5f6a7b8c9" : configured;
            }
        }
        public static string operatingSystem { get { return "Linux (stand-in)"; } }
        public static string processorType { get { return "StandIn CPU"; } }
        public static int processorCount { get { return 4; } }
        public static int systemMemorySize { get { return 4096; } }

        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 4096; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 1; } }

        public static bool supports3DTextures { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsRenderToCubemap { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static int supportsStencil { get { return 0; } }
        public static bool supportsVertexPrograms { get { return false; } }
        public static bool supportsVibration { get { return false; } }
    }
}
