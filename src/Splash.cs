using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		// Goes to LoadingFirst on the first frame. The splash scene does nothing else.
		SceneManager.LoadScene("LoadingFirst");
	}

	// Update is called once per frame
	void Update()
	{

	}
}
