/*
 * Loads a scene by name with SceneManager, which replaces every scene currently loaded.
 */
using UnityEngine.SceneManagement;

public class TransitionManager : CustomUnitySingletonPersistent<TransitionManager>
{
    public void navigateToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
