using UnityEngine;
using UnityEngine.SceneManagement;

public class UIARKit : UICtrl
{
  
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    /// <summary>
    /// The scene is loaded by name, so it must be listed in the build.
    /// </summary>
    public void ToMain()
    {
        SceneManager.LoadScene("ARCommentary");
    }
}
