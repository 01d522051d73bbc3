/*
 * Keeps one persistent instance of T across scene loads. Awake destroys the GameObject of any
 * duplicate; otherwise it marks this object DontDestroyOnLoad and publishes it through Instance.
 */
using UnityEngine;

public class AlvitroSingleton<T> : MonoBehaviour where T : Component
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                // Stays null until the first surviving Awake has run, so callers that run earlier
                // get null.
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (FindObjectsOfType(typeof(T)).Length > 1)//保证场景只有一个实例
            {
                
                Destroy(gameObject);//多余的进行销毁
                return;
            }
            DontDestroyOnLoad(gameObject);//保证切换场景也不会销毁
            hideFlags = HideFlags.DontSave;
            _instance = this as T;

        }
    }
