/*
 * Drives one character through Animator triggers for idle and teaching poses, the Facemodle for
 * idle and talk faces, iTween scale and move tweens, and a tap reaction. Start looks up the main
 * camera and the PlayUI player, registering this object as its Play target. It also finds an
 * object named Arrow, whose mesh is shown only while this model is off-screen.
 */
using System.Collections;
using UnityEngine;

//控制模型动作与表情的接口
public class ModelCtrl : MonoBehaviour
{
    Animator animator;
    public Facemodle Face;
    public Camera MainCam;
    UIPlayer uiPlayer;
    public  GameObject Arrow;
    // Use this for initialization
    void Start()
    {
        animator = this.gameObject.GetComponent<Animator>();
        MainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        Face.IdleFace();
        uiPlayer = GameObject.Find("PlayUI").GetComponent<UIPlayer>();
        uiPlayer.Play = this.gameObject;
        
        Arrow = GameObject.Find("Arrow");
    }

    // Update is called once per frame
    void Update()
    {
        // Raycasts from the pointer every frame. A click on an object named Boy or Girl fires Kiss
        // only while layer 0 is in the Idle state, so taps during other states are ignored.
        Ray ray = MainCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            GameObject hitGameObject = hit.transform.gameObject;

            if (Input.GetMouseButtonDown(0) && animator != null)
            {
                if (hitGameObject.transform.name == "Boy" || hitGameObject.transform.name == "Girl")
                {
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
                    {
                        animator.SetTrigger("Kiss");
                    }
                }
            }
        }
    }
    //默认待机
    public void Idle()
    {
        // Clearing the other pending trigger keeps a stale one from firing a transition after this
        // one.
        animator.ResetTrigger("Teching");
        animator.SetTrigger("Idle");
    }
    //开始讲解
    public void Talk()
    {
        animator.ResetTrigger("Idle");
        animator.SetTrigger("Teching");
    }
    //表情重置
    public void IdleFace()
    {
        Face.ResetFaceAnim();
    }

    //开始讲话
    public void TalkFace()
    {
        Face.TalkFace(0);
    }
    //SayHello动画
    public void StartAnim()
    {
        Hashtable hash = new Hashtable();
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("x", 1f);
        hash.Add("y", 1f);
        hash.Add("z", 1f);
        hash.Add("time", 2f);
        iTween.ScaleTo(this.gameObject, hash);
    }

    public void EndAnim()
    {
        print("done");
        iTween.MoveTo(gameObject, iTween.Hash("x", -0.143f, "y", -0.238, "time", 2f, "easetype",iTween.EaseType.linear));
    }

    /// <summary>
    /// Unity sends these when this object's renderer stops being visible to any camera and when it
    /// becomes visible again.
    /// </summary>
    private void OnBecameInvisible()
    {
        Arrow.GetComponent<MeshRenderer>().enabled = true;
    }

    private void OnBecameVisible()
    {
        Arrow.GetComponent<MeshRenderer>().enabled = false;
    }
}
