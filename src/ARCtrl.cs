/*
 * Base AR controller: LoadModel instantiates the Boy or Girl prefab from Resources according to
 * the static CommInterface.sex, then hands it to the CommInterface instance. ToMain resets that
 * model, closes AR and loads ARCommentary.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class ARCtrl : MonoBehaviour {
    public GameObject Player;
    public CommInterface comm;
    // Use this for initialization
    void Start()
    {
     
    }
    // Update is called once per frame
    void Update () {
		
	}

    public void LoadModel()
    {
        Debug.Log("load");
        // Only sex 1 picks Boy; every other value, including 0, picks Girl.
        if (CommInterface.sex==1)
        {
            Player = Instantiate(Resources.Load("Model/Boy")) as GameObject;
        }
        else
        {
            Player = Instantiate(Resources.Load("Model/Girl")) as GameObject;
        }
        comm.ModelLoaded();
        // comm.Player is set only after ModelLoaded returns.
        comm.Player = Player;
    }

    public void ToMain()
    {
        comm.ResetModel();
        comm.CloseAR();
        SceneManager.LoadScene("ARCommentary");
    }
}
