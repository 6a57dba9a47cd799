/*
 * Loads the named scene through SceneManager.LoadScene, in the default single mode.
 */
using UnityEngine.SceneManagement;

public static class SceneLoader
{
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
