// Stand-in for the deltaDNA analytics SDK: the DDNA singleton with the user id it made up on first use (no deltaDNA service is reached).
using System;

namespace DeltaDNA
{
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }

    public class DDNA : Singleton<DDNA>
    {
        // Like the SDK when the game names no user: an id generated once and kept.
        private readonly string _userId = Guid.NewGuid().ToString();

        /// <summary>
        /// This stub makes a new id on each run, while the SDK stores its generated id across
        /// sessions.
        /// </summary>
        public string UserID
        {
            get { return _userId; }
        }
    }
}
