// Stand-in for animatorFactoty: loads animator controllers by name through Resources (missing ones are blank placeholders) and caches them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace animatorFactoty
{
    public class AnimatorFactory
    {
        private static AnimatorFactory _instance;

        public static AnimatorFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnimatorFactory();
                }
                return _instance;
            }
        }

        private readonly Dictionary<string, RuntimeAnimatorController> _controllers = new Dictionary<string, RuntimeAnimatorController>();

        // Loads the named controller (cached) and hands it to the callback at once.
        public void GetAnimator(string name, Action<RuntimeAnimatorController> callBack)
        {
            RuntimeAnimatorController controller;
            if (!_controllers.TryGetValue(name, out controller) || controller == null)
            {
                controller = Resources.Load<RuntimeAnimatorController>(name);
                _controllers[name] = controller;
            }
            if (callBack != null)
            {
                callBack(controller);
            }
        }
    }
}
