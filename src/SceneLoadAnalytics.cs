/*
 * Loads scene 1 once startup may continue. It loads from Start when no GDPR handler is set, or
 * otherwise from the handler's FirstSetGDPR event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadAnalytics : MonoBehaviour 
{
	[SerializeField]
	private HandlerGDPR gdpr;

	private bool isLoad;
	private bool m_SetLoad;

	private void Awake()
	{
		GameObject.DontDestroyOnLoad (gameObject);

        if (gdpr != null)
        {
            gdpr.FirstSetGDPR += OnSetGDPR;
        }
        else
        {
            isLoad = true;
        }
	}

	private void OnSetGDPR()
	{
		// Unsubscribing stops a later FirstSetGDPR from loading scene 1 again.
		gdpr.FirstSetGDPR -= OnSetGDPR;

        isLoad = true;
        m_SetLoad = true;
        SceneLoad(1);
	}

	private void Start()
    {
        // Skipped when consent already loaded the scene, or while still waiting for it.
        if (isLoad && !m_SetLoad)
        {  
            SceneLoad(1);
        }
    }

    static public AsyncOperation SceneLoadAsync(int index)
    {
        return SceneManager.LoadSceneAsync(index);
    }

    static public void SceneLoad(int index)
    {
        SceneManager.LoadScene(index);
    }
}
