/*
 * Loads the scene named by the SceneToLoad field whenever LoadScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public string SceneToLoad;
    public void LoadScene()
    {
        SceneManager.LoadScene(SceneToLoad);
    }

    private void Update()
    {
    }
}
