// Stand-in for UnityEngine: AssetBundleCreateRequest, an asynchronous bundle load that completes on the next frame.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly string m_Path;
        private AssetBundle m_AssetBundle;

        internal AssetBundleCreateRequest(string path)
        {
            m_Path = path;
            FramePump.Add(Load);
        }

        private bool Load()
        {
            m_AssetBundle = AssetBundle.LoadFromFile(m_Path);
            SetDone();
            return true;
        }

        // The loaded bundle; null until isDone.
        public AssetBundle assetBundle
        {
            get { return m_AssetBundle; }
        }
    }
}
