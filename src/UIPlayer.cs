using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared play and pause controls: PlayPause asks comm to play or pause sound, and SetPlay and
/// SetPause update the button sprite, its spin and isPlaying.
/// </summary>
public class UIPlayer : MonoBehaviour
{
    public GameObject Play;
    public Image Playimage;
    public CommInterface comm;
    public bool isPlaying;
   
    //共用的UI 行為

    public void PlayPause()
    {
        // isPlaying changes only in SetPlay and SetPause, so this choice follows their last call,
        // not the last click.
        if (isPlaying)
        {
            comm.SoundPause();
        }
        else
        {
            comm.SoundPlay();
           

        }
    }
    public void SetPlay()
    {
        Playimage.sprite = Resources.Load<GameObject>("Sprite/Pause1.0").GetComponent<SpriteRenderer>().sprite;
        // Rotation is reset before the looping spin starts; -360 over 60 seconds with linear
        // easing gives one steady turn per minute.
        Playimage.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        iTween.RotateAdd(Playimage.gameObject, iTween.Hash("z", -360f, "time", 60f, "loopType", "loop", "easeType", iTween.EaseType.linear));
        isPlaying = true;
    }
    public void SetPause()
    {
        Playimage.sprite = Resources.Load<GameObject>("Sprite/Play1.0").GetComponent<SpriteRenderer>().sprite;
        iTween.Stop(Playimage.gameObject);
        Playimage.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        isPlaying = false;
    }
    public void Idle()
    {
        // Play must carry a ModelCtrl when set.
        if(Play!=null)
        {
            Play.GetComponent<ModelCtrl>().Idle();
        }
    }
    public void Teching()
    {
        if(Play!= null)
        {
            Play.GetComponent<ModelCtrl>().Talk();
        }
    }
    public void ScreenShot()
    {
        comm.CaptureCamera();

    }
	void Start ()
    {
      
    }
	
	// Update is called once per frame
	void Update ()
    {

    }
}
