/*
 * Persistent singleton that changes scene through a loading scene. It shows the loading scene,
 * starts loading the target in the background with activation held back, and lets it activate only
 * once loading is ready and at least m_durationMinLoading seconds have passed. The operation and
 * elapsed time are public statics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.brirorex.spear;
using UnityEngine.UI;

public class LoadAsyncManager : MonoBehaviour
{
    private static LoadAsyncManager _instance;
    public static LoadAsyncManager Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private string m_loadSceneName = "LoadScene";

    [SerializeField]
    private float m_durationMinLoading = 5;

    [SerializeField]
    private Text m_textPercentage;

    public static AsyncOperation m_AsyncOperation;
    public static float m_ElapsedTime;

    private void Awake()
    {
        // A second instance destroys itself, so the first one and its running coroutine survive
        // scene loads.
        if (_instance)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;

        DontDestroyOnLoad(gameObject);
    }

    public void PreLoadScene(string sceneName)
    {
        SceneManager.LoadScene(m_loadSceneName);
        StartCoroutine(C_PreLoadScene(sceneName));
    }
    
    private IEnumerator C_PreLoadScene(string sceneName)
    {
        // SceneManager.LoadScene takes effect on the next frame, so waiting one frame lets the
        // loading scene come up before the target starts loading.
        yield return null;

        m_ElapsedTime = 0;
        m_AsyncOperation = SceneManager.LoadSceneAsync(sceneName);

        m_AsyncOperation.allowSceneActivation = false;

        while(true)
        {
            m_ElapsedTime += Time.deltaTime;
            // Unity holds progress at 0.9 while activation is blocked, so 0.9 means loaded.
            // Example: a load that is ready in 2 seconds still waits until the 5 second minimum.
            if (m_AsyncOperation.progress >= 0.9f && m_ElapsedTime >= m_durationMinLoading)
            {
                m_AsyncOperation.allowSceneActivation = true;
                break;
            }
            yield return null;
        }
    }
}
