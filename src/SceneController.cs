using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index; one instance stays across scene loads.
/// </summary>
public class SceneController : MonoBehaviour
{
    public static SceneController instance { get; private set; }

    private void Awake()
    {
        // The main menu holds one too, so coming back to it would make a second copy; that copy
        // removes itself and the first stays the instance.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void GoToScene(int buildIndex)
    {
        Debug.Log($"Loading scene {buildIndex}");
        SceneManager.LoadScene(buildIndex);
    }
}
