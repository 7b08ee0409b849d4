using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Loads build index 1 straight away, so this scene must come before it in the build order.
        SceneManager.LoadScene(1);
    }
}
