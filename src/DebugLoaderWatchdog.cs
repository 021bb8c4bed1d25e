using UnityEngine;

/// <summary>
/// Survives scene loads and counts elapsed time and frames until Kill is called.
/// </summary>
public class DebugLoaderWatchdog : MonoBehaviour 
{
	float time = 0;
	int frameCount = 0;
	
	// Use this for initialization
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	private void Update()
	{
		time += Time.deltaTime;
		frameCount++;
	}
	
	public void Kill()
	{
		Destroy(gameObject);
	}
	
	private void OnDestroy()
	{
	}
	
	private string GetTag()
	{
		return "[LoaderWatchdog] ";
	}

}
